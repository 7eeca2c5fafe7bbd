/*
 * Fades a PackedSprite's color toward a target over real time. SetOn and SetOff run a single fade
 * lasting clampDuration. Fever mode restarts a fade toward the next stripe's target every
 * feverDuration. Awake must run before any Set call, because InitColorChange reads the sprite.
 */
using UnityEngine;

public class StripeController : MonoBehaviour {
	
	public UnityEngine.Color onColor = Color.white;
	public UnityEngine.Color offColor = Color.white;
	public float clampDuration = 1f;
	public float feverDuration = 0.5f;
	
	public StripeController nextStripe;
	
	private UnityEngine.Color _currentColor;
	private UnityEngine.Color _targetColor;
	
	private float _startTime;
	
	private bool isChanging;
	private bool isFeverMode;
	private float _duration;
	
	private PackedSprite sprite;
	
	public UnityEngine.Color targetColor {
		get {
			return _targetColor;
		}
	}
	
	public UnityEngine.Color currentColor {
		get {
			return _currentColor;
		}
	}
	
	private void Awake() {
		this.sprite = this.GetComponent<PackedSprite>();
	}
	
	private void Update() {
		if(this.isChanging) {
			// Real time ignores Time.timeScale; e.g. 0.25 s into a 0.5 s fever fade gives progress
			// 0.5.
			var progress = (Time.realtimeSinceStartup - this._startTime) / this._duration;
			if(isFeverMode) {
				if(progress > 1) {
					progress = 0;
					InitColorChange();
					// Taking the next stripe's target passes colors along the stripe chain, so
					// nextStripe must be set before fever mode.
					_targetColor = this.nextStripe.targetColor;
				}
			}
			else if(progress > 1) {
				progress = 1;
				this.isChanging = false;
			}
			
			// Lerping from a _currentColor that is overwritten every frame makes the fade ease out
			// instead of moving linearly.
			var targetColor = Color.Lerp(this._currentColor, this._targetColor, progress);
			sprite.Color = targetColor;
			this._currentColor = targetColor;
		}
	}
	
	public void SetOn() {
		_duration = clampDuration;
		InitColorChange();
		this._targetColor = this.onColor;
	}	
	
	public void SetOff() {
		isFeverMode = false;
		_duration = clampDuration;
		InitColorChange();
		this._targetColor = this.offColor;
	}
	
	public void SetFeverModeOn() {
		// Returning early keeps a fade already running from being restarted by repeated calls.
		if(isFeverMode) {
			return;
		}
		
		_duration = feverDuration;
		this._targetColor = this.onColor;
		
		InitColorChange();
		this.isChanging = true;
		this.isFeverMode = true;
	}
	
	private void InitColorChange() {
		this.isChanging = true;
		this._startTime = Time.realtimeSinceStartup;
		this._currentColor = sprite.Color;
	}	
}
