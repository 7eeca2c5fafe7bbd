/*
 * Wobbles the local transform around the pose saved when Wobble is called. Each enabled channel
 * swings with a sine at its own frequency, and its amplitude decays exponentially over duration,
 * after which the transform is restored. A duration of zero or less wobbles with no decay and no
 * end. Calling Wobble during a wobble first snaps back to the saved origin and then restarts, so
 * repeated calls never move the rest pose.
 */
using UnityEngine;

public class Wobbles : MonoBehaviour 
{
	/// <summary>
	/// At elapsed equal to duration the decay envelope is e^-4, about 0.018, so stopping and
	/// resetting is barely visible.
	/// </summary>
	private const float DECAY_VALUE = 4;
	public Vector3 translation = Vector3.zero;
	public float translationFrequency = 10;
	public Quaternion rotation = Quaternion.identity;
	public float rotationFrequency = 10;
	public Vector3 scale = Vector3.one;
	public float scaleFrequency = 10;
	public float duration = DECAY_VALUE;
	public bool wobblesOnStart;
	
	private Transform _cachedTransform;
	private bool _hasTranslation;
	private Vector3 _translationOrigin;
	private Vector3 _translationVelocity;
	private bool _hasRotation;
	private Quaternion _rotationOrigin;
	private bool _hasScale;
	private Vector3 _scaleOrigin;
	private bool _wobbling;
	private float _startedAt;
	
	private void Awake()
	{
		_cachedTransform = transform;
	}
	
	private void Start()
	{
		if (wobblesOnStart) {
			Wobble();
		}
	}
	
	/// <summary>
	/// All three channels are restored, including ones that weren't wobbling.
	/// </summary>
	private void ResetTransform()
	{
		_cachedTransform.localPosition = _translationOrigin;
		_cachedTransform.localRotation = _rotationOrigin;
		_cachedTransform.localScale = _scaleOrigin;
	}
	
	public void Wobble()
	{
		if (_wobbling) {
			ResetTransform();
		} else {
			_translationOrigin = _cachedTransform.localPosition;
			_rotationOrigin = _cachedTransform.localRotation;
			_scaleOrigin = _cachedTransform.localScale;
		}
		// The flags are recomputed on every Wobble call, so changes to translation, rotation or
		// scale take effect on the next call.
		_hasTranslation = !translation.Equals(Vector3.zero);
		_hasRotation = !rotation.Equals(Quaternion.identity);
		_hasScale = !scale.Equals(Vector3.one);
		_startedAt = Time.time;
		_wobbling = true;
	}
	
	private void Update()
	{
		if (_wobbling) {
			float elapsed = Time.time - _startedAt;
	        if (this.duration > 0 && elapsed >= this.duration) {
				_wobbling = false;
				ResetTransform();
	        } else {
	            // Position
	            if (_hasTranslation) {
	            	float translationSin = Mathf.Sin(elapsed * translationFrequency);
	            	// With duration 4 and elapsed 1, the envelope is exp(-1), about 0.37,
	            	// multiplied by the sine.
	            	float translationProgress = (this.duration > 0) ? (1 / Mathf.Exp(elapsed / this.duration * DECAY_VALUE)) * translationSin : translationSin;
	            	_cachedTransform.localPosition = _translationOrigin + translation * translationProgress;
	            }
				// Rotation
				if (_hasRotation) {
	            	float rotationSin = Mathf.Sin(elapsed * rotationFrequency);
	            	float rotationProgress = (this.duration > 0) ? (1 / Mathf.Exp(elapsed / this.duration * DECAY_VALUE)) * rotationSin : rotationSin;
	            	_cachedTransform.localRotation = Quaternion.Slerp(_rotationOrigin, _rotationOrigin * rotation, rotationProgress);
	            }
				// Scale
				if (_hasScale) {
					float scaleSin = Mathf.Sin(elapsed * scaleFrequency);
	            	float scaleMult = (this.duration > 0) ? (1 / Mathf.Exp(elapsed / this.duration * DECAY_VALUE)) : 1;
	            	// Scale uses powers, so with scale.x 2 a sine of 1 gives 2 and a sine of -1
	            	// gives 0.5; subtracting 1, applying the envelope and adding 1 back decays the
	            	// result toward 1.
	            	float scaleX = (Mathf.Pow(scale.x, scaleSin) - 1) * scaleMult + 1;
					float scaleY = (Mathf.Pow(scale.y, scaleSin) - 1) * scaleMult + 1;
					float scaleZ = (Mathf.Pow(scale.z, scaleSin) - 1) * scaleMult + 1;
	            	_cachedTransform.localScale = Vector3.Scale(_scaleOrigin, new Vector3(scaleX, scaleY, scaleZ));
	            }
	        }
		}
	}
}
