/*
 * The scene-wide list of the items that make up the built object, plus the connector Matches
 * between them, reached through the instance set in Awake. Adding an item reparents it under
 * BuiltObject; removing it sends it back under PickingPool.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemsController : MonoBehaviour
{
	public static ItemsController instance;

	public List<Item> placedItems;
	public List<Match> currentMatches;

	private void Awake()
	{
		instance = this;

		placedItems = new List<Item>();
		currentMatches = new List<Match>();
	}

	public void AddPlacedItem(Item i)
	{
		// Duplicates are ignored because Connect calls this once for every connection it makes.
		if (placedItems.Contains(i))
			return;

		placedItems.Add(i);

		// false keeps the local values; RemovePlacedItem passes true to keep the world position.
		i.transform.SetParent(GameObject.Find("BuiltObject").transform, false);
	}

	public void RemovePlacedItem(Item i)
	{
		if (!placedItems.Contains(i))
			return;

		placedItems.Remove(i);

		i.transform.SetParent(GameObject.Find("PickingPool").transform, true);
	}

	public void AddMatch(Match m)
	{
		currentMatches.Add(m);
	}

	public void RemoveMatchesForConnector(Connector c)
	{
		for (int i = currentMatches.Count - 1; i >= 0; i--)
		{
			if (currentMatches[i].c1 == c || currentMatches[i].c2 == c)
			{
				currentMatches.RemoveAt(i);
			}
		}
	}
}
