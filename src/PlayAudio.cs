/*
 * Plays the named sound at Start and again each time the randomized interval passes, then removes
 * this component once count plays are done. A count of zero or less repeats forever.
 */
using UnityEngine;

public class PlayAudio : MonoBehaviour 
{
	public string audioName;
	public float interval = 1;
	public float intervalVariation;
	public int count = -1;
	
	private float _playAt;
	private int _counter;
	
	private void Play()
	{
		_playAt = Time.time + interval + Random.Range(-intervalVariation, intervalVariation);
		AudioManager.Play(audioName);
		_counter++;
	}
	
	private void Start()
	{
		_counter = 0;
		Play();
	}
	
	private void Update()
	{
		// With count 3, Start plays once and Update plays twice more; on the next frame
		// Destroy(this) removes only this component.
		if (count <= 0 || _counter < count) {
			if (Time.time >= _playAt) {
        		Play();
			}
		} else {
			Destroy(this);
		}
	}
}
