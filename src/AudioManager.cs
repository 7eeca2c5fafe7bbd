/// <summary>
/// The game's sound and music facade: play sounds by id, music with a volume, global pitch and
/// volumes.
/// </summary>
public static class AudioManager
{
	public static float globalPitch
	{
		// TODO(#4)
		get { throw new System.NotImplementedException(); }
		// TODO(#4)
		set { throw new System.NotImplementedException(); }
	}

	public static AudioObject Play(string audioID)
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}

	public static AudioObject PlayDelayed(string audioID, float delay)
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}

	public static AudioObject PlayMusic(string audioID, float volume, float delay, float startTime)
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}

	public static AudioObject GetCurrentMusic()
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}

	public static void Stop(string audioID)
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}

	public static void StopMusic()
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}

	public static void StopAll(float fadeOut)
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}

	public static float GetMusicVolume()
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}

	public static void SetMusicVolume(float volume)
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}

	public static void ResetMusicVolume()
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}

	public static void SetFxVolume(float volume)
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}
}
