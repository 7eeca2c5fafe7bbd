using UnityEngine;

/// <summary>
/// The game's sound and music facade: play sounds by id, music with a volume, global pitch and
/// volumes.
/// </summary>
public static class AudioManager
{
	private static float _globalPitch = 1f;
	private static float _musicVolume = 1f;
	private static float _fxVolume = 1f;

	/// <summary>
	/// The pitch sounds start with (slow motion lowers it).
	/// </summary>
	public static float globalPitch
	{
		get { return _globalPitch; }
		set { _globalPitch = value; }
	}

	public static AudioObject Play(string audioID)
	{
		return PlayDelayed(audioID, 0f);
	}

	public static AudioObject PlayDelayed(string audioID, float delay)
	{
		AudioObject sound = AudioController.Play(audioID, _fxVolume, delay);
		if (sound) {
			sound.audio.pitch = _globalPitch;
		}
		return sound;
	}

	public static AudioObject PlayMusic(string audioID, float volume, float delay, float startTime)
	{
		return AudioController.PlayMusic(audioID, volume, delay, startTime);
	}

	public static AudioObject GetCurrentMusic()
	{
		return AudioController.GetCurrentMusic();
	}

	public static void Stop(string audioID)
	{
		AudioController.Stop(audioID);
	}

	public static void StopMusic()
	{
		AudioController.StopMusic();
	}

	public static void StopAll(float fadeOut)
	{
		AudioController.StopAll(fadeOut);
	}

	public static float GetMusicVolume()
	{
		return _musicVolume;
	}

	/// <summary>
	/// Sets the music volume, the playing track's included.
	/// </summary>
	public static void SetMusicVolume(float volume)
	{
		_musicVolume = volume;
		AudioObject music = GetCurrentMusic();
		if (music) {
			music.volume = volume;
		}
	}

	/// <summary>
	/// Back to the player's saved music volume (the options' "MusicVolume"), after a fade.
	/// </summary>
	public static void ResetMusicVolume()
	{
		SetMusicVolume(Persistence.GetFloat("MusicVolume", 0.9f));
	}

	public static void SetFxVolume(float volume)
	{
		_fxVolume = volume;
	}
}
