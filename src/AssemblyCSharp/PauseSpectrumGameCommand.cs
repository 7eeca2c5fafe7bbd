/*
 * Slows or freezes game time for a boost. begin saves Time.timeScale and applies the value given
 * to setTimeScale. execute then counts real time toward the setTimeLimit value, leaving out time
 * the game spends paused, and end restores the saved scale. The setters must run before begin,
 * because begin reads _timeScale.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class PauseSpectrumGameCommand : SpectrumGameCommand
	{
		protected 	float 					_initialTime;
		protected 	float 					_timeScale;
		protected 	float 					_oldTimeScale;
		protected	FullScreenBoostEffect	_boostEffect;
		protected	bool					_isGamePaused;

		public		float					_timeCounter = 5.0f;
		protected	float					_prevTime;
	
	
		public PauseSpectrumGameCommand ()
		{
		}
	
		public void setTimeScale(float scale)
		{
			_timeScale = scale;
		}
	
		public void setTimeLimit(float time)
		{
			_timeCounter = time;
		}
	
		public void setBoostEffect(FullScreenBoostEffect effect)
		{
			_boostEffect = effect;
		}
	
	
		// Inherited methods ---------------------------------
		public override void begin ()
		{	
			AudioManager.Play("boost_freeze_time");

			_game._turnStartedAt = Time.time;
			_initialTime = Time.realtimeSinceStartup;
			_oldTimeScale = Time.timeScale;
			Time.timeScale =  _timeScale;

			_complete = false;
		
			if( _boostEffect )
			{
				_boostEffect.show();
			}
		
			_isGamePaused = false;
		}
	
		public override void execute ()
		{
			_isGamePaused = _game.isPaused();
		
			if(_isGamePaused)
			{
				// While paused, the real time since the last unpaused frame is added to the start,
				// so elapsed time stays put; elapsed 2.0 before a 1 s pause is still 2.0
				// afterwards.
				float currentTime = Time.realtimeSinceStartup - _initialTime;
				currentTime -= _prevTime;
				_initialTime += currentTime;
				return;
			}
		
			else if(!_isGamePaused)
			{
				if(((Time.realtimeSinceStartup - _initialTime) >= _timeCounter))
				{
					_complete = true;
				}
			}
		
			_prevTime = Time.realtimeSinceStartup - _initialTime;
		}
	
		public override void end ()
		{
			base.end ();
			AudioManager.Play ("boost_freeze_time_resume");

			Time.timeScale = _oldTimeScale;
		
			if( _boostEffect )
			{
				_boostEffect.hide();
			}
		}
		
		public override bool shelf (BoostTypes type)
		{
			switch(type)
			{
				case BoostTypes.ACTIVE_COLORBOMB:
				{
					// A zero start makes elapsed time equal to time since startup, so the
					// countdown ends on the next unpaused execute once that passes the limit.
					_initialTime = 0.0f;
					return true;
				}
			}
		
			return false;
		}
	}
}
