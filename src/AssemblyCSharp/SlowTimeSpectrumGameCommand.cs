/*
 * Slows time rather than freezing it. begin scales the physics step, tile fall speed and music
 * pitch by timeFactor, and end restores the values saved in begin.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class SlowTimeSpectrumGameCommand : PauseSpectrumGameCommand
	{
		private float _fixedDeltaTime;
		private float _tileFalleRate;
		private float _tileFallDelay;

		public float timeFactor = 0.45f;
		public float timeLimit = 15.0f;

		public float pitchFactor = 0.55f;
		public float pitchTime = 1.5f;
		
		public SlowTimeSpectrumGameCommand ()
		{
		}
		
		public override void begin ()
		{
			// These must be set before base.begin, which applies the time scale and counts against
			// the limit.
			setTimeScale(timeFactor);
			setTimeLimit(timeLimit);
			base.begin ();

			_fixedDeltaTime = Time.fixedDeltaTime;
			_tileFalleRate = SpectrumGlobalRules.instance.fallRate;
			_tileFallDelay = SpectrumGlobalRules.instance.fallDelay;
			
			// With factor 0.45, a 0.02 fixed step becomes 0.009, fallRate 10 becomes about 22.2,
			// and fallDelay 1 becomes 0.45.
			Time.fixedDeltaTime = _fixedDeltaTime * timeFactor;
			SpectrumGlobalRules.instance.fallRate = _tileFalleRate / timeFactor;
			SpectrumGlobalRules.instance.fallDelay = _tileFallDelay * timeFactor;

			AudioObject music = AudioManager.GetCurrentMusic();
			music.FadePitch(pitchFactor, pitchTime);
			AudioManager.globalPitch = pitchFactor;

			_game.playSlowDownTimeEffect ();
		}
		
		public override void end ()
		{
			base.end ();
			
			SpectrumGlobalRules.instance.fallRate = _tileFalleRate;
			SpectrumGlobalRules.instance.fallDelay = _tileFallDelay;
			Time.fixedDeltaTime = _fixedDeltaTime;

			AudioObject music = AudioManager.GetCurrentMusic();
			music.FadePitch(1.0f, pitchTime);
			AudioManager.globalPitch = 1.0f;

			_game.stopSlowDownTimeEffect ();
			
		}
	}
}
