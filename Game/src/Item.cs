/*
 * A piece of the built object that snaps onto pieces already placed, through its male and female
 * connectors. When a mouse drag or rotation starts, the piece is detached, and so is every piece
 * attached under it, one after another. When the drag ends, the piece's connectors are tested
 * against each placed piece. On a connection the piece is aligned and a parent/child link and a
 * Match are recorded in ItemsController, and the piece turns white. Tweens carry the instance id,
 * so detaching can stop them.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Item : MonoBehaviour
{
	[Range(1,6)] public int minLevel;

	[Range(1,3)] public int rarity = 1;
	public Sprite blueprintSprite;

	public string specialSound = string.Empty;

	public ConnectorMale[] maleConnectors;
	public ConnectorFemale[] femaleConnectors;

	public string itemName = "TEST";

	private bool activated;

	/// <summary>
	/// Items that connected onto this one. ResetPlacement walks this list to detach them as well.
	/// </summary>
	protected List<Item> childrenItems = new List<Item>();
	public GameObject animationGo;
	public GameObject endGameObject;

	/// <summary>
	/// The item this one was last connected to; Connect sets it.
	/// </summary>
	protected Item parentItem;

	public void Awake()
	{
		if (endGameObject)
			endGameObject.SetActive(false);

		Deactivate();

		// Both kinds of drag detach at the start and retest at the end, so every move or rotation
		// re-snaps from scratch.
		GetComponent<DragWithMouse>().startDragAction += ResetPlacement;
		GetComponent<RotateWithMouse>().startDragAction += ResetPlacement;

		GetComponent<DragWithMouse>().endDragAction += CheckPlacement;
		GetComponent<RotateWithMouse>().endDragAction += CheckPlacement;

		// These are gathered here, so any arrays set in the inspector are replaced.
		maleConnectors = gameObject.GetComponentsInChildren<ConnectorMale>();
		femaleConnectors = gameObject.GetComponentsInChildren<ConnectorFemale>();
	}

	private void Deactivate()
	{
		activated = false;
		GetComponent<Image>().color = Color.grey;

		if( animationGo != null )
		{
			animationGo.SetActive( false );
		}
	}

	private void Activate()
	{
		activated = true;
		GetComponent<Image>().color = Color.white;

		if( animationGo != null )
		{
			animationGo.SetActive( true );
		}
	}

	public void ResetPlacement()
	{
		Deactivate();

		// Kills the tweens tagged with this id so that an entrance or throw doesn't pull the item
		// away after it has been picked up.
		DG.Tweening.DOTween.Kill(GetInstanceID());
				
		foreach (var c in maleConnectors)
			c.Disconnect();

		foreach (var f in femaleConnectors)
			f.Disconnect();

		ItemsController.instance.RemovePlacedItem(this);

		// The loop runs backwards because each child's ResetPlacement calls RemoveFromChildren on
		// this item, which shrinks the list during the loop.
		for (int i = childrenItems.Count - 1; i >= 0; i--)
		{
			var item = childrenItems[i];
			item.ResetPlacement();
		}

		if (parentItem)
			parentItem.RemoveFromChildren(this);
	}

	public void PlaceAsStarting()
	{
		// Needs a scene object named HandleImage. It is reparented onto this starting item with
		// zero local rotation.
		var handleGo = GameObject.Find("HandleImage");
		var handleTransform = handleGo.transform;
		handleTransform.SetParent(transform);
		handleTransform.localEulerAngles = Vector3.zero;

		ItemsController.instance.AddPlacedItem(this);

		Activate();

		// The starting piece is the fixed base, so dragging and rotating are turned off.
		GetComponent<DragWithMouse>().enabled = false;
		GetComponent<RotateWithMouse>().enabled = false;

		GameObject.FindObjectOfType<BuiltText>().UpdateName(ItemsController.instance.placedItems);
	}

	public void CheckPlacement()
	{
		bool anyMatch = false;
		// The list is copied because Connect calls AddPlacedItem, which would change placedItems
		// while it is being enumerated.
		var list = new List<Item>(ItemsController.instance.placedItems);
		foreach (var item in list)
		{
			if (item != this)
			{
				// The loop doesn't stop at a match, so one drop can connect to several placed
				// items.
				if (CheckConnections(this, item))
				{
					anyMatch = true;
				}
			}
		}

		if (anyMatch)
		{
			Activate();
		}
		else
		{
			Deactivate();
			SfxController.instance.PlaySfx("drop");
		}

		GameObject.FindObjectOfType<BuiltText>().UpdateName(ItemsController.instance.placedItems);
	}

	/// <summary>
	/// Tries every male of i1 against every female of i2, then every female of i1 against every
	/// male of i2. i1 is always the item that gets moved and parented.
	/// </summary>
	public static bool CheckConnections(Item i1, Item i2)
	{
		bool success = false;
		foreach (var c1male in i1.maleConnectors)
		{
			foreach (var c2female in i2.femaleConnectors)
			{
				if (Connector.Connect(c1male, c2female))
				{
					Connect(i1, i2, c1male, c2female);
					success = true;
				}
			}
		}
		
		foreach (var c1from in i1.femaleConnectors)
		{
			foreach (var c2to in i2.maleConnectors)
			{
				if (Connector.Connect(c1from, c2to))
				{
					Connect(i1, i2, c1from, c2to);
					success = true;
				}
			}
		}

		return success;
	}

	public void AddToChildren(Item i)
	{
		if (childrenItems.Contains(i))
			return;

		childrenItems.Add(i);
	}

	public void RemoveFromChildren(Item i)
	{
		childrenItems.Remove(i);
	}

	public void SetAsParent(Item i)
	{
		parentItem = i;
	}

	public static void Connect(Item iFrom, Item iTo, Connector cFrom, Connector cTo)
	{
		// Items with no special sound play "in".
		var s = iFrom.specialSound;
		if (s == string.Empty)
			s = "in";
		SfxController.instance.PlaySfx(s);

		ItemsController.instance.AddPlacedItem(iFrom);

		iTo.AddToChildren(iFrom);
		iFrom.SetAsParent(iTo);

		// Turns iFrom so that its connector faces cTo. For example, cTo at local z 90, cFrom at 0
		// and iTo at 30 give 90 - 0 + 180 + 30 = 300 degrees.
		iFrom.transform.localEulerAngles = new Vector3(0, 0, cTo.transform.localEulerAngles.z - cFrom.transform.localEulerAngles.z + 180 + iTo.transform.localEulerAngles.z);

		// The pivot-to-connector offset is measured after the rotation, so subtracting it from
		// cTo's position places cFrom exactly on cTo.
		var dif = cFrom.transform.position - iFrom.transform.position;
		var pos = cTo.transform.position;

		iFrom.transform.position = pos - dif;

		// The male side takes iTo's sibling index, which pushes iTo one later so it draws above
		// iFrom. The female side goes just after iTo, so it draws on top.
		if (cFrom.Type == ConnectorType.MALE)
		{
			iFrom.transform.SetSiblingIndex(iTo.transform.GetSiblingIndex());
		}
		else
		{
			iFrom.transform.SetSiblingIndex(iTo.transform.GetSiblingIndex() + 1);
		}

		var m = new Match();
		m.i1 = iFrom;
		m.i2 = iTo;
		m.c1 = cFrom;
		m.c2 = cTo;
		ItemsController.instance.AddMatch(m);

	}
	
	
	public void EndAnimation()
	{
		EndAction();
	}

	/// <summary>
	/// By default this only shows endGameObject. ShootingItem overrides it.
	/// </summary>
	public virtual void EndAction()
	{
		if (endGameObject)
			endGameObject.SetActive(true);
	}

	public void AnimateStartingEntrance()
	{
		// Starts 400 units higher at five times the scale, then tweens back after 0.25 s.
		float delay = 0.25f;

		var posOrig = transform.position;
		transform.position = posOrig + Vector3.up * 400;
		transform.DOMove(posOrig, 0.75f).SetId(GetInstanceID()).SetDelay(delay);

		var oldScale = transform.localScale;
		transform.localScale = oldScale * 5;
		transform.DOScale(oldScale, 0.75f).SetEase(Ease.OutBounce).SetId(GetInstanceID()).SetDelay(delay);
	}


	public void AnimateEntrance(float delay)
	{
		var posOrig = transform.position;
		transform.position = posOrig + Vector3.down * 100 + Vector3.left * 20;
		transform.DOMove(posOrig, 0.5f).SetId(GetInstanceID()).SetDelay(delay);
	}

	public void Throw(Vector3 dir)
	{
		// The item moves 400 units along dir.
		var posDst = transform.position + dir * 400;
		transform.DOMove(posDst, 0.5f).SetId(GetInstanceID());
	}
}
