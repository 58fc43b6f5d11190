/*
 * Lays out an nHorizontal by nVertical grid of pivot prefabs, spaced span apart around this
 * object. Drop snaps a transform to the centre of whichever cell contains it, using the same
 * formula for cell centres.
 */
using UnityEngine;

public class WeaponGrid : MonoBehaviour
{
	public GameObject pivotPrefabGo;
	public int nHorizontal = 10;
	public int nVertical = 5;
	public float span = 50;

	void Start()
	{
		for (int i = 0; i < nHorizontal; i++)
		{
			for (int j = 0; j < nVertical; j++)
			{
				// Integer division halves the count. With 10 columns and a span of 50, i runs from
				// (0-5+0.5)*50 = -225 to 225. With 5 rows, j runs from -75 to 125.
				float xx = (i - (nHorizontal / 2) + 0.5f) * span;
				float yy = (j - (nVertical / 2) + 0.5f) * span;
				var go = Instantiate(pivotPrefabGo);
				go.transform.SetParent(transform, false);
				go.transform.localPosition = new Vector3(xx, yy);
			}
		}
	}

	public void Drop(Transform tr)
	{
		Debug.Log("DROP");

		for (int i = 0; i < nHorizontal; i++)
		{
			for (int j = 0; j < nVertical; j++)
			{
				float xx = (i - (nHorizontal / 2) + 0.5f) * span;
				float yy = (j - (nVertical / 2) + 0.5f) * span;

				xx += transform.position.x;
				yy += transform.position.y;

				// The point must lie strictly inside the cell. The first cell that contains it
				// moves tr to that cell's centre; if no cell contains it, tr stays where it is.
				if (tr.position.x > xx - span / 2 && tr.position.x < xx + span / 2 && tr.position.y > yy - span / 2 && tr.position.y < yy + span / 2)
				{
					tr.position = new Vector3(xx, yy);
					break;
				}
			}
		}
	}
}
