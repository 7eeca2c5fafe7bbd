// Stand-in for the ClockStone Audio Toolkit: AudioObject, the component on each playing sound.
// No sound is produced: volume and pitch are plain values on the GameObject's AudioSource.
using UnityEngine;

public class AudioObject : MonoBehaviour
{
	float _volume = 1f;
	bool _isMusic;
	float _endTime;            // Time.time at which a non-music sound has finished (no clip: after its delay)
	float _fadeFrom, _fadeTo, _fadeStart, _fadeLength;
	bool _fading;

	public string audioID { get; private set; }

	public float volume
	{
		get { return _volume; }
		set
		{
			_volume = value;
			if (audio != null)
				audio.volume = value;
		}
	}

	/// <summary>Moves the pitch to targetPitch over fadeTime seconds of real time.</summary>
	public void FadePitch(float targetPitch, float fadeTime)
	{
		if (fadeTime <= 0f)
		{
			_fading = false;
			if (audio != null)
				audio.pitch = targetPitch;
			return;
		}
		_fadeFrom = audio != null ? audio.pitch : 1f;
		_fadeTo = targetPitch;
		_fadeStart = Time.realtimeSinceStartup;
		_fadeLength = fadeTime;
		_fading = true;
	}

	internal void Init(string id, float itemVolume, float delay, bool isMusic)
	{
		audioID = id;
		_isMusic = isMusic;
		_endTime = Time.time + delay;
		volume = itemVolume;
	}

	void Update()
	{
		if (_fading && audio != null)
		{
			float t = (Time.realtimeSinceStartup - _fadeStart) / _fadeLength;
			if (t >= 1f)
			{
				t = 1f;
				_fading = false;
			}
			audio.pitch = Mathf.Lerp(_fadeFrom, _fadeTo, t);
		}
		// With no clip a sound effect is over once its delay has passed; music plays until stopped.
		if (!_isMusic && Time.time >= _endTime)
			AudioController.Stop(this);
	}

	void OnDestroy()
	{
		AudioController.Forget(this);
	}
}
