/*
 * Toggles mute on the AudioSource of the object named Music, which is looked up again on each
 * click.
 */
using UnityEngine;

public class MusicButtonGUI : MonoBehaviour
{
	private AudioSource musicSource;

	public void Click()
	{
		musicSource = GameObject.Find("Music").GetComponent<AudioSource>();

		if (musicSource.mute == false)
		{
			musicSource.mute = true;
		}
		else
		{
			musicSource.mute = false;
		}
	}
}
