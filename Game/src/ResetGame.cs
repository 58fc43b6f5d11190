/*
 * Pressing R reloads the scene that is currently loaded.
 */
using UnityEngine;

public class ResetGame : MonoBehaviour
{
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.R))
		{
			Application.LoadLevel(Application.loadedLevel);
		}
	}
}
