/*
 * Shows the difficulty as a level number, so difficulty 0 reads "Level: 1".
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelText : MonoBehaviour
{
	public Text text;

	void Update()
	{
		text.text = "Level: " + (1 + DifficultyController.CURRENT_DIFFICULTY).ToString("0");
	}

}
