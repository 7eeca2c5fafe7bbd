// Stand-in for the ClockStone Audio Toolkit: AudioController, which plays audio items by ID.
// There are no clips or speakers: each Play makes a GameObject with an AudioSource and an AudioObject
// holding the values, and logs one line.
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
	static readonly List<AudioObject> playing = new List<AudioObject>();
	static AudioObject currentMusic;

	public static AudioObject Play(string audioID)
	{
		return Play(audioID, 1f, 0f, 0f);
	}

	public static AudioObject Play(string audioID, float volume, float delay = 0f, float startTime = 0f)
	{
		Debug.Log("AudioController.Play " + audioID);
		return Create(audioID, volume, delay, false);
	}

	/// <summary>Plays audioID as the music track, stopping the previous one.</summary>
	public static AudioObject PlayMusic(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
	{
		Debug.Log("AudioController.PlayMusic " + audioID);
		StopMusic();
		currentMusic = Create(audioID, volume, delay, true);
		Object.DontDestroyOnLoad(currentMusic.gameObject);
		return currentMusic;
	}

	/// <summary>The playing music track, or null.</summary>
	public static AudioObject GetCurrentMusic()
	{
		return currentMusic;
	}

	/// <summary>Stops every playing instance of audioID; false when none was playing. Fades end at once.</summary>
	public static bool Stop(string audioID, float fadeOut = 0f)
	{
		bool found = false;
		foreach (AudioObject obj in playing.ToArray())
		{
			if (obj.audioID == audioID)
			{
				Stop(obj);
				found = true;
			}
		}
		return found;
	}

	public static bool StopMusic(float fadeOut = 0f)
	{
		if (currentMusic == null)
			return false;
		Stop(currentMusic);
		return true;
	}

	public static void StopAll(float fadeOut = 0f)
	{
		foreach (AudioObject obj in playing.ToArray())
			Stop(obj);
	}

	internal static void Stop(AudioObject obj)
	{
		Forget(obj);
		if (obj != null)
			Object.Destroy(obj.gameObject);
	}

	/// <summary>Drops obj from the playing list (on stop, or when its GameObject is destroyed).</summary>
	internal static void Forget(AudioObject obj)
	{
		playing.Remove(obj);
		if (ReferenceEquals(currentMusic, obj))
			currentMusic = null;
	}

	static AudioObject Create(string audioID, float volume, float delay, bool isMusic)
	{
		GameObject go = new GameObject("AudioObject:" + audioID);
		go.AddComponent<AudioSource>();
		AudioObject obj = go.AddComponent<AudioObject>();
		obj.Init(audioID, volume, delay, isMusic);
		playing.Add(obj);
		return obj;
	}
}
