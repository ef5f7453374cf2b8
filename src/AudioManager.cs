/*
 * Plays named sound effects through one AudioSource added in Awake. Each clip is loaded with
 * Utils.LoadAudio on its first request and cached by name for later calls.
 */
using UnityEngine;
using System.Collections.Generic;
using Galrinex.VrPlayer.Internal;

public class AudioManager : Singleton<AudioManager>
{
	private AudioSource source;
	private Dictionary<string, AudioClip> audioDic;

	protected override void Awake()
	{
		base.Awake();
		source = gameObject.AddComponent<AudioSource>();
		audioDic = new Dictionary<string, AudioClip>();
	}

	public void PlayOneShot(string name)
	{
		AudioClip clip = null;
		if (!audioDic.TryGetValue(name, out clip))
		{
			clip = Utils.LoadAudio<AudioClip>(name);
			audioDic[name] = clip;
		}

		source.PlayOneShot(clip);
	}
}
