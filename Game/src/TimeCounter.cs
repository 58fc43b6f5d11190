/*
 * Counts the seconds since Start and shows them with one decimal. ScoreChecker reads elapsedTime
 * for its time penalty.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeCounter : MonoBehaviour
{
	public Text text;

	public float elapsedTime;

	void Start()
	{
		elapsedTime = 0f;
	}

	void Update()
	{
		elapsedTime += Time.deltaTime;

		text.text = "Time: " + elapsedTime.ToString("0.0");
	}
}
