/*
 * Sets up the level's pieces. All child Items are hidden and shuffled,
 * BlueprintsController.ChooseItems picks from them, and the chosen ones are shown with random
 * tilts of up to 30 degrees. In Start, the first chosen item becomes the fixed starting piece
 * under BuiltObject. The others are lined up from startPivot with staggered entrances.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickingPool : MonoBehaviour
{
	public static PickingPool instance;

	public static int MAX_ITEMS = 3;

	public List<Item> items;

	public Transform startPivot;

	public Vector3 span = Vector3.right;

	private void Awake()
	{
		instance = this;

		// Difficulty 0 gives 3 and difficulty 2 gives 5.
		MAX_ITEMS = DifficultyController.CURRENT_DIFFICULTY + 3;

		items = new List<Item>(gameObject.GetComponentsInChildren<Item>());
		for (int i = 0; i < items.Count; i++)
		{
			items[i].gameObject.SetActive(false);
		}

		Shuffle(items);

		items = BlueprintsController.instance.ChooseItems(items);
		if( items == null )
		{
			return;
		}

		for (int i = 0; i < items.Count; i++)
		{
			items[i].gameObject.SetActive(true);
			items[i].transform.localEulerAngles = new Vector3(0f, 0f, Random.Range(-30f, 30f));
		}
	}

	/// <summary>
	/// A Fisher-Yates shuffle: each position from the end is swapped with a random index at or
	/// before it, so every order is equally likely.
	/// </summary>
	public void Shuffle(List<Item> list)
	{
		System.Random rng = new System.Random();
		int n = list.Count;
		while (n > 1)
		{
			n--;
			int k = rng.Next(n + 1);
			Item value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}

	void Start()
	{
		if( items == null )
		{
			return;
		}

		// Assumes that ChooseItems returned at least one item.
		items[0].transform.SetParent(GameObject.Find("BuiltObject").transform, false);
		items[0].transform.localPosition = Vector3.zero;
		items[0].PlaceAsStarting();

		items[0].AnimateStartingEntrance();

		for (int i = 1; i < items.Count; i++)
		{
			// Item i sits at startPivot + span*(i-1), so item 3 is two spans along and starts its
			// entrance 0.6 s late.
			items[i].transform.position = startPivot.position + span * (i-1);
			items[i].AnimateEntrance(i * .2f);
		}
	}
}
