/*
 * Plays a decaying wobble on the object's local position, rotation and scale. Bounce records the
 * rest transform, works out which of the three channels are active and picks a random first
 * direction. If a bounce is already running, Bounce restores the transform instead and keeps the
 * first origin. Update then drives each active channel with a sine of elapsed time, damped by an
 * exponential envelope, and calls ResetTransform when the duration runs out.
 */
using UnityEngine;

public class Bounces : MonoBehaviour {
    /// <summary>
    /// This is the exponent the envelope reaches at the end of the duration. The damping falls from
    /// 1 to e^-4, about 0.018.
    /// </summary>
    const float DECAY_VALUE = 4f;
    
    public float duration = 4f;
    public bool bounceOnStart = false;

    public Vector3 translation = Vector3.zero;
    public float translationFrequency = 10f;
    public bool allowNegativeTranslation = false;

    public Vector3 rotation = Vector3.zero;
    public float rotationFrequency = 10f;
    public bool allowNegativeRotation = true;

    public Vector3 scale = Vector3.one;
    public float scaleFrequency = 10f;
    public bool allowNegativeScale = true;

    Transform _cachedTransform;

    bool _hasTranslation = false;
    Vector3 _translationOrigin;

    bool _hasRotation = false;
    Quaternion _rotationQuaternion;
    Quaternion _rotationQuaternionNegative;
    Quaternion _rotationOrigin;

    bool _hasScale = false;
    Vector3 _scaleOrigin;

    bool _bouncing = false;
    bool _negated = false;
    float _startedAt = 0f;

    void Awake() {
        _cachedTransform = transform;
    }

	// Use this for initialization
	void Start () {
        if(bounceOnStart) {
            Bounce();
        }
	}

    void ResetTransform()
    {
        if (_hasTranslation)
            { _cachedTransform.localPosition = _translationOrigin; }

        if (_hasRotation)
            { _cachedTransform.localRotation = _rotationOrigin; }

        if (_hasScale)
            { _cachedTransform.localScale = _scaleOrigin; }
    }

    public void Bounce() {
        // Restoring before a restart keeps the origin recorded by the first call. Re-reading the
        // transform here would capture a displaced pose as the new rest pose.
        if (_bouncing) {
            ResetTransform();
        }
        else {
            _translationOrigin = _cachedTransform.localPosition;
            _rotationOrigin = _cachedTransform.localRotation;
            _scaleOrigin = _cachedTransform.localScale;
        }  

        // A zero offset, or a unit scale, turns its channel off. ResetTransform then leaves that
        // property untouched.
        _hasTranslation = !translation.Equals(Vector3.zero);
        _hasRotation = !rotation.Equals(Vector3.zero);

        if (_hasRotation)
        {
            _rotationQuaternion = Quaternion.Euler(rotation);
            _rotationQuaternionNegative = Quaternion.Euler(-rotation);
        }
        
        _hasScale = !scale.Equals(Vector3.one);

        // Negating the sine argument flips the sign of the first swing, because sin(-x) equals
        // -sin(x).
        _negated = Random.value <= 0.5f;

        _startedAt = Time.time;
        _bouncing = true;
    }

	void Update () {
        if(_bouncing) {
            float passedTime = Time.time - _startedAt;

            float negatedFactor = _negated ? -1 : 1;

            // With a duration of zero or less the bounce never ends here, and each channel runs
            // undamped.
            if(duration > 0f && passedTime >= duration) {
                // Stop bouncing
                _bouncing = false;
                ResetTransform();

                return;
            }

            if(_hasTranslation) {
	            float sinTranslation = Mathf.Sin(passedTime * translationFrequency * negatedFactor);
	            if(!allowNegativeTranslation){ sinTranslation = Mathf.Abs(sinTranslation); }

	            // Example with duration 4: at 2 s the factor is 1/e^2, about 0.135, which scales
	            // the sine before it multiplies the offset.
	            float translationDecay = duration > 0f
	                ? 1f / Mathf.Exp((passedTime / duration) * DECAY_VALUE) * sinTranslation
	                : sinTranslation;

	            _cachedTransform.localPosition = _translationOrigin + translation * translationDecay;
	        }

	        if(_hasRotation) {
	            float sinRotation = Mathf.Sin(passedTime * rotationFrequency * negatedFactor);
                if(!allowNegativeRotation){ sinRotation = Mathf.Abs(sinRotation); }

	            float rotationDecay = duration > 0f
	                ? 1f / Mathf.Exp((passedTime / duration) * DECAY_VALUE) * sinRotation
	                : sinRotation;

	            // Quaternion.Slerp clamps its weight to the range 0..1. A negative swing therefore
	            // interpolates toward the opposite rotation, using the positive magnitude.
	            if(rotationDecay >= 0f) {
		            _cachedTransform.localRotation = Quaternion.Slerp(_rotationOrigin, 
		                _rotationOrigin * _rotationQuaternion, rotationDecay);
		        }
		        else {
		            _cachedTransform.localRotation = Quaternion.Slerp(_rotationOrigin, 
		                _rotationOrigin * _rotationQuaternionNegative, -rotationDecay);
		        }
	        }

	        if(_hasScale) {
	            float sinScale = Mathf.Sin(passedTime * scaleFrequency * negatedFactor);
                if(!allowNegativeScale){ sinScale = Mathf.Abs(sinScale); }

	            // Scale decays less than others
	            float scaleDecay = duration > 0f
	                ? 1f / Mathf.Exp((passedTime / duration) * DECAY_VALUE)
	                : 1f;

	            // Scale swings geometrically. A sine of 1 gives scale.x, a sine of -1 gives its
	            // reciprocal, and a sine of 0 gives 1. For example, a scale.x of 2 with a sine of
	            // -1 gives 0.5; the deviation from 1 is then damped and multiplied into the origin
	            // scale.
	            float tempScaleX = (Mathf.Pow(scale.x, sinScale) - 1f) * scaleDecay + 1f;
	            float tempScaleY = (Mathf.Pow(scale.y, sinScale) - 1f) * scaleDecay + 1f;
	            float tempScaleZ = (Mathf.Pow(scale.z, sinScale) - 1f) * scaleDecay + 1f;

	            _cachedTransform.localScale = Vector3.Scale(_scaleOrigin,
	                new Vector3(tempScaleX, tempScaleY, tempScaleZ));
	        }
        }
	}
}
