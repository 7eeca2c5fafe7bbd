/*
 * Steps through timed message stages as update adds elapsed time. Stages stay sorted by trigger
 * time, and each update checks only the current stage, so at most one stage advances per call.
 * When the current stage's time is reached the index moves on and the new current stage's message
 * is logged; passing the last stage ends the sequence.
 */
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
	/// With fireAndForget true the stages are cleared once the last one fires.
	/// </summary>
	public MultiStageEtceteraActivityView(bool fireAndForget)
	{
		_fireAndForget = fireAndForget;
		// reset sets only the index and timer, so it can run before the list exists without
		// touching _stages.
		reset();
		_stages = new List<_tEtceteraActivityViewStage>();
	}

	public void addActivityViewStage(string message, float startTime)
	{
		_tEtceteraActivityViewStage stage = default(_tEtceteraActivityViewStage);
		stage._message = message;
		stage._timeElapsedTrigger = startTime;
		_stages.Add(stage);
		// Sorting on every add keeps stages in trigger order whatever order they are added in.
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
		_tEtceteraActivityViewStage stage = _stages[_currentIndex];
		_elapsedTime += dt;
		if (!(stage._timeElapsedTrigger <= _elapsedTime))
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
		_tEtceteraActivityViewStage nextStage = _stages[_currentIndex];
		Debug.Log("UPDATING ALERT: " + nextStage._message);
	}
}
