/*
 * Shows CURRENT_SCORE every frame, with the prefix "Money: " when alsoShowText is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreText : MonoBehaviour
{
	public Text text;

	public bool alsoShowText = true;

	void Update()
	{
		text.text = ScoreChecker.CURRENT_SCORE.ToString("0");
		if( alsoShowText )
		{
			text.text = "Money: " + text.text;
		}
	}

}
