/*
 * Scores the current build when Space is pressed and adds the result to the static running total
 * CURRENT_SCORE. Points come from each placed item, from each pairing of a blueprint with a match
 * it accepts, and from a time penalty.
 */
using UnityEngine;

public class ScoreChecker : MonoBehaviour
{
	public static ScoreChecker instance;

	public int pointsPerTime = -10;
	public int secondsPerTime = 10;
	public int pointsPerItem = 10;
	public int pointsPerBlueprint = 30;

	public static int CURRENT_SCORE = 0;

	/// <summary>
	/// Clears the total, which is static and so survives scene reloads.
	/// </summary>
	public static void ResetStatic()
	{
		CURRENT_SCORE = 0;
	}


	public void Awake()
	{
		instance = this;
	}

	public void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			CheckScore();
		}
	}

	public int CheckScore()
	{
		int score = 0;

		// check items used
		var items = ItemsController.instance.placedItems;
		foreach (var item in items)
		{
			score += pointsPerItem;
		}

		// check patterns
		var currentMatches = ItemsController.instance.currentMatches;
		var blueprints = BlueprintsController.instance.blueprints;
		foreach (var bp in blueprints)
		{
			foreach (var cm in currentMatches)
			{
				// A match accepted by several blueprints scores once for each of them.
				if (bp.CheckMatchingItems(cm))
				{
					score += pointsPerBlueprint;
				}
			}
		}


		// time
		score += (int)(GameObject.FindObjectOfType<TimeCounter>().elapsedTime * pointsPerTime / secondsPerTime);

		// With the defaults, the time term costs 1 point per second, truncated. For example, 3
		// items, one accepted match and 25 s give 30 + 30 - 25 = 35.
		CURRENT_SCORE += score;

		return score;
	}
}
