/*
 * Plays sounds by name. Each child AudioSource is registered under its GameObject's name, and
 * PlaySfx plays the one that matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class SfxController : MonoBehaviour
{
	public static SfxController instance;
	private Dictionary<string, AudioSource> innerDict = new Dictionary<string, AudioSource>();

	void Awake()
	{
		instance = this;

		var audios = gameObject.GetComponentsInChildren<AudioSource>();
		foreach (var audio in audios)
		{
			// A later source with the same object name replaces the earlier one.
			innerDict[audio.gameObject.name] = audio;
		}
	}

	public void PlaySfx(string name)
	{
		// Unknown names are silently ignored, so "in", "drop" and special sounds only play if
		// children with those names exist.
		if (innerDict.ContainsKey(name))
		{
			innerDict[name].Play();
		}
	}
}
