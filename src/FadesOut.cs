/*
 * Fades an object's alpha from 1 to 0 over duration, optionally after a delay. At the same time it
 * moves local position, rotation and scale toward targets relative to their values in the first
 * Awake. The color is read and written through SpriteRoot, then SpriteText, then the renderer's
 * material, whichever exists first. At the end it either destroys the object, notifying
 * destructionEventReceiver first and going through the pool when poolable, or hides the renderer.
 * FadeOut can be called directly when fadeOnStart is off.
 */
using UnityEngine;

public class FadesOut : MonoBehaviour 
{
	public bool poolable;
	public bool fadeOnStart;
	public float duration = 2;
	public Vector3 translation = Vector3.zero;
	public Quaternion rotation = Quaternion.identity;
	public Vector3 scale = Vector3.one;
	public float delay = 0;
	public bool destroys = true;
	public GameObject destructionEventReceiver;
	
	private Transform _cachedTransform;
	private Color _color;
	private bool _hasTranslation;
	private Vector3 _translationOrigin;
	private bool _hasRotation;
	private Quaternion _rotationOrigin;
	private bool _hasScale;
	private Vector3 _scaleOrigin;
	private bool _fading;
	private bool _delaying;
	private float _delayStartedAt;
	private float _startedAt;
	private SpriteRoot _sprite;
	private SpriteText _spriteText;
	private bool _initialized;
	
	private void Awake() 
	{
		// If Awake runs again on this instance, the color saved the first time is restored, so a
		// reused object doesn't begin at the last faded alpha.
		if (_initialized) {
			color = _color;
		} else {
			_initialized = true;
			_cachedTransform= transform;
			_sprite = GetComponent<SpriteRoot>();
			_spriteText = GetComponent<SpriteText>();
			_color = color;
			// These flags skip channels left at their neutral defaults, so the fade never
			// overwrites a transform that other code controls.
			_hasTranslation = !translation.Equals(Vector3.zero);
			_translationOrigin = _cachedTransform.localPosition;
			_hasRotation = !rotation.Equals(Quaternion.identity);
			_rotationOrigin = _cachedTransform.localRotation;
			_hasScale = !scale.Equals(Vector3.one);
			_scaleOrigin = _cachedTransform.localScale;
		}
	}
	
	private void Start()
	{
		if (fadeOnStart) {
			if (delay > 0) {
				_delaying = true;
				_delayStartedAt = Time.time;
			} else {
				FadeOut();
			}
		}
    }
	
	public void FadeOut() 
	{
		_startedAt = Time.time;
		_fading = true;
		// The renderer is re-enabled because a fade that doesn't destroy ends by disabling it.
		if (renderer) {
			renderer.enabled = true;
		}
	}
	
	private void LateUpdate()
	{
		if (_delaying) {
			if ((Time.time - _delayStartedAt) >= delay) {
				_delaying = false;
				FadeOut();
			}
		} else if (_fading) {
			// Example: duration 2, elapsed 0.5 gives progress 0.25 and alpha 0.75.
			float elapsed = Time.time - _startedAt;
	        float progress = elapsed / this.duration;
	        // Once elapsed reaches duration, no final alpha is written; the object is destroyed or
	        // its renderer hidden instead.
	        if (elapsed >= this.duration) {
				_fading = false;
				if (destroys) {
					if (destructionEventReceiver) {
						destructionEventReceiver.SendMessage("OnFadeOutDestroy", null, SendMessageOptions.DontRequireReceiver);
					}
					if (poolable) {
						ObjectPoolController.Destroy(gameObject);
					} else {
		            	Destroy(gameObject);
					}
				} else if (renderer) {
					renderer.enabled = false;
				}
	        } else {
	            // Only the saved RGB is reused, so alpha starts at 1 whatever the original alpha
	            // was.
	            color = new Color(_color.r, _color.g, _color.b, 1 - progress);
	            if (_hasTranslation) {
	            	_cachedTransform.localPosition = Vector3.Lerp(_translationOrigin, _translationOrigin + translation, progress);
	            }
	            if (_hasRotation) {
	            	_cachedTransform.localRotation = Quaternion.Slerp(_rotationOrigin, _rotationOrigin * rotation, progress);
	            }
	            if (_hasScale) {
	            	// The scale target multiplies each component: origin (2,2,1) with scale
	            	// (0.5,0.5,1) ends at (1,1,1).
	            	_cachedTransform.localScale = Vector3.Lerp(_scaleOrigin, Vector3.Scale(_scaleOrigin, scale), progress);
	            }
	        }
		}
	}
	
	public Color color {
		get {
			if (_sprite) {
				return _sprite.color;
			} else if (_spriteText) {
				return _spriteText.color;
			} else if (renderer && renderer.material) {
				return renderer.material.color;
			}
			// With no colorable component, the getter reports opaque black.
			return new Color(0, 0, 0, 1);
		}
		set {
			if (_sprite) {
				_sprite.SetColor(value);
			} else if (_spriteText) {
				_spriteText.SetColor(value);
			} else if (renderer && renderer.material) {
				renderer.material.color = value;
			}
		}
	}
}
