/*
 * Fades a renderer's alpha from 1 to 0 while scaling it from startScale to endScale over fadeTime
 * seconds, driven by update(dt).
 */
using UnityEngine;

public class GameObjectFadeAndScaleCommand
{
	private GameObject 	_object;
	private float		_fadeTime;
	private float		_startScale;
	private float		_endScale;
	
	private float		_timeElapsed;
	private bool		_completed;

	public GameObjectFadeAndScaleCommand (GameObject obj, float fadeTime, float startScale, float endScale)
	{
		_object = obj;
		_fadeTime = fadeTime;
		_startScale = startScale;
		_endScale = endScale;
		
		_timeElapsed = 0.0f;
		_completed = false;
		
		_object.renderer.transform.localScale = new Vector3(_startScale, _startScale, _startScale);
	}
	
	public void update(float dt)
	{
		_timeElapsed += dt;
		_completed = _timeElapsed >= _fadeTime;
		
		// With fadeTime 0.53 and 0.265 elapsed, pct is 0.5, so alpha is 0.5 and the 0.1 to 0.8
		// scale is 0.45; a fadeTime of 0 completes on the first update without dividing.
		float pct = _completed ? 1.0f : _timeElapsed / _fadeTime;
		
		Color color = _object.renderer.material.color;
		color.a = 1.0f - pct;
		
		_object.renderer.material.color = color;
		
		float scale = Mathf.Lerp(_startScale, _endScale, pct);
		_object.renderer.transform.localScale = new Vector3(scale, scale, scale);
	}
	
	public bool isCompleted()
	{
		return _completed;
	}
}
