/*
 * Keeps the first instance alive across scene loads and destroys any later copies.
 */
using UnityEngine;

public class KeepForever : MonoBehaviour
{
	public static KeepForever instance;

	void Start()
	{
		if (instance == null)
		{
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}

}
