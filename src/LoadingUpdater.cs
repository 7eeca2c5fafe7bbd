/*
 * Fakes load progress from time: elapsed seconds divided by how long the last load with the same
 * id took, as stored in PlayerPrefs. This object's lifetime is saved when it is destroyed and
 * becomes the estimate for next time. Each frame the value is sent to target as OnProgressUpdate.
 */
using UnityEngine;

public class LoadingUpdater : MonoBehaviour
{
	public GameObject target;
	public bool wrapProgress = false;
	public string id = "loading";
	public float slowLoadTime = 12.0f;
	public float fastLoadTime = 6.0f;
	public bool automaticUpdate = true;
	public bool verbose = false;
	
	private float _progress = 0.0f;
	private float _startTime;
	
	private void Awake()
	{
		// Ensures Time.time advances, since progress is measured with it.
		Time.timeScale = 1.0f;
	    _startTime = Time.time; 
	}
	
	private void OnDestroy()
	{
		lastLoadTime = Time.time - _startTime;		
	}
	
	private void Update()
	{
		if(automaticUpdate)
		{
			progress = elapsedTime / lastLoadTime; 
			UpdateVisual();
		}
	}
	
	private float progress
	{
		get { return _progress; }
		set { _progress = value; }
	}	

	private float lastLoadTime
	{
		get 
		{ 
			float result = PlayerPrefs.HasKey(loadTimeKey) ?
				PlayerPrefs.GetFloat(loadTimeKey) :
				defaultLoadTime;
			// Stored or default times outside 0.1 to 30 s are replaced by fastLoadTime and written
			// back.
			if ((result < 0.1f) || (result > 30.0))
			{
				result = lastLoadTime = fastLoadTime;
			}
			return result;
		}
		set { PlayerPrefs.SetFloat(loadTimeKey, value); }
	}	

	private string loadTimeKey
	{
		get { return "lastload_" + id; }
	}

	private float defaultLoadTime
	{
		get 
		{ 
			if (Device.isSlowLoading())
			{
				return slowLoadTime;
			}
			return fastLoadTime;
		}
	}	

	private float elapsedTime
	{
		get { return (Time.time - _startTime); }
	}

	private float visualProgress
	{
		get 
		{ 
			if (wrapProgress)
			{
				// Wrapping repeats the bar, so 1.3 shows as 0.3; otherwise values above 1 clamp to
				// 1.
				return _progress % 1.0f;
			}
			if (_progress > 1.0f)
			{
				return 1.0f;
			}
			return _progress; 
		}
	}
	
	private void UpdateVisual()
	{
		if(target)
		{
			target.SendMessage("OnProgressUpdate", visualProgress, SendMessageOptions.DontRequireReceiver);
		}		
	}
	
	void Log(string msg)
	{
		if (verbose)
		{
			Debug.Log("[LoadingBar]" + msg);
		}
	}
}
