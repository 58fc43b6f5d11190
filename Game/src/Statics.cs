/*
 * Holds scene references, here the WeaponGrid, behind a static instance set in Awake.
 */
using UnityEngine;

public class Statics : MonoBehaviour
{
	public static Statics instance;

	public WeaponGrid weaponGrid;

	private void Awake()
	{
		instance = this;
	}
}
