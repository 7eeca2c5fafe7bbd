using System.Collections.Generic;
using UnityEngine;

public class MultiStageEtceteraActivityView
{
	private struct _tEtceteraActivityViewStage
	{
		public string _message;

		public float _timeElapsedTrigger;
	}

	private float _elapsedTime;

	private int _currentIndex;

	private bool _fireAndForget;

	private List<_tEtceteraActivityViewStage> _stages;

	/// <summary>
	/// The persists argument sets fire-and-forget, so when true the stages are cleared once the
	/// last one fires.
	/// </summary>
	public MultiStageEtceteraActivityView(bool persists)
	{
		_fireAndForget = persists;
		reset();
		_stages = new List<_tEtceteraActivityViewStage>();
	}

	public void addActivityViewStage(string message, float startTime)
	{
		_tEtceteraActivityViewStage tEtceteraActivityViewStage = default(_tEtceteraActivityViewStage);
		tEtceteraActivityViewStage._message = message;
		tEtceteraActivityViewStage._timeElapsedTrigger = startTime;
		_stages.Add(tEtceteraActivityViewStage);
		// Stages are kept sorted by trigger time, so update only ever needs to check the next one.
		_stages.Sort((_tEtceteraActivityViewStage i1, _tEtceteraActivityViewStage i2) => i1._timeElapsedTrigger.CompareTo(i2._timeElapsedTrigger));
	}

	public void reset()
	{
		_currentIndex = 0;
		_elapsedTime = 0f;
	}

	public void update(float dt)
	{
		if (_currentIndex >= _stages.Count)
		{
			return;
		}
		_tEtceteraActivityViewStage tEtceteraActivityViewStage = _stages[_currentIndex];
		// Time only accumulates while stages remain, and elapsed time is not reset between stages,
		// so triggers are measured from reset.
		_elapsedTime += dt;
		if (!(tEtceteraActivityViewStage._timeElapsedTrigger <= _elapsedTime))
		{
			return;
		}
		if (++_currentIndex >= _stages.Count)
		{
			Debug.Log("ALERT OVER");
			if (_fireAndForget)
			{
				_stages.Clear();
			}
			return;
		}
		_tEtceteraActivityViewStage tEtceteraActivityViewStage2 = _stages[_currentIndex];
		Debug.Log("UPDATING ALERT: " + tEtceteraActivityViewStage2._message);
	}
}
