/*
 * Makes the object's renderer flash on and off. Blink starts or restarts a timer, and Update works
 * out from the elapsed time whether the renderer should be shown in the current cycle. ResetBlink
 * leaves the renderer shown whenever a blink restarts or ends.
 */
using UnityEngine;

public class Blinks : MonoBehaviour {
    public bool blinkOnStart = false;
    public float duration = 4f;
    public float rate = 0.5f;
    public float ratio = 0.5f;

    bool _blinking = false;
    float _startedAt = 0f;
    bool _visible = false;

    void Awake() {
        // Do nothing
    }

	// Use this for initialization
	void Start () {
        if(blinkOnStart) {
            Blink();
        }
	}
	
    void ResetBlink() {
        renderer.enabled = true;
        _visible = true;
    }

    public void Blink() {
        if(_blinking) {
            ResetBlink();
        }

        _startedAt = Time.time;
        _blinking = true;
    }

	// Update is called once per frame
	void Update () {
        if(_blinking) {
            float passedTime = Time.time - _startedAt;

            // A duration of zero or less never satisfies this test, so the blinking keeps going
            // until the component stops updating.
            if(duration > 0f && passedTime >= duration) {
                // Stop blinking
                _blinking = false;
                ResetBlink();

                return;
            }

            float period = 1f / rate;
            // Example: a rate of 0.5 gives a 2-second period. At 4.8 s elapsed, currentPeriod is
            // 2, testTime is 0.8 and testValue is 0.4, so with a ratio of 0.5 the renderer is
            // shown for the first half of each period.
            int currentPeriod = Mathf.FloorToInt(passedTime / period);

            float testTime = passedTime - (currentPeriod * period);
            float testValue = testTime / period;

            bool test =  testValue < ratio;

            // The renderer is only written when the visibility actually flips.
            if(_visible != test) {
                _visible = test;

                renderer.enabled = _visible;
            }
        }
	}
}
