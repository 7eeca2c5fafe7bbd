using System;
using UnityEngine;

/// <summary>
/// Free lives are earned over time up to maxFreeLives; life count and the last grant time are saved
/// in Persistence.
/// </summary>
public class LivesManager : MonoBehaviour
{
	public int maxFreeLives = 5;									// Max num of lives that can be given for free (via time)
	/// <summary>
	/// Seconds; replaced from remote config in Start.
	/// </summary>
	public double timeBetweenFreeLives = 300;						// Time between free lives

	// Private
	private int _lifeCount = 5;					// How many lives do they actually have
	private double _lastLifeGivenTimeUTC;
	private static LivesManager _instance;
	
	// Public Events
	public event Action livesUpdated;

	#region Accessors
	public static LivesManager instance
	{
		get
		{
			return _instance;
		}
	}
	#endregion

	#region Initialization

	void Awake ()
	{
		_instance = this;
	}

	public void Start()
	{
		TimeManager.instance.serverTimeUpdated += OnServerTimeUpdated;

		// Load time
		_lastLifeGivenTimeUTC = Persistence.HasKey("lastLifeGivenTime") ? Persistence.GetDouble("lastLifeGivenTime") : 0;

		Properties propLives = RemoteConfig.config.GetProperties ("lives");
		maxFreeLives = propLives.GetInt("max_lives");
		// Read as an int, so delays under one second cannot be set.
		timeBetweenFreeLives = propLives.GetInt ("free_life_delay");
		
		// Load lives
		if(Persistence.HasKey("lifeCount")) _lifeCount = Persistence.GetInt("lifeCount");
		else	
		{
			// The setter saves to Persistence; the branch above sets only the field because the
			// value came from there.
			lifeCount = propLives.GetInt ("starting_lives");
		}
		
		if(livesUpdated != null) livesUpdated();
	}
	
	public void Update()
	{	
		CheckFreeLives();
	}

	#endregion

	#region Accessors
	public int lifeCount
	{
		get
		{
			return _lifeCount;
		}
		protected set
		{
			Persistence.SetInt("lifeCount", value);
			Persistence.Save();

			_lifeCount = value;
		}
	}
	
	public bool livesFull
	{
		get
		{
			return _lifeCount >= maxFreeLives;
		}
	}
	
	public double lastLifeGivenTimeUTC
	{
		get
		{
			return _lastLifeGivenTimeUTC;
		}
		protected set
		{
			Persistence.SetDouble("lastLifeGivenTime", value);
			Persistence.Save();

			_lastLifeGivenTimeUTC = value;
		}
	}
	#endregion

	#region Logic
	private void CheckFreeLives()
	{
		if(lifeCount < maxFreeLives)
		{
			double deltaTime = TimeManager.instance.time - lastLifeGivenTimeUTC;

			// Verify that the deltaTime is neither infinite nor NaN
			if(deltaTime > timeBetweenFreeLives && !Double.IsInfinity(deltaTime) && !Double.IsNaN(deltaTime))
			{
				// Clamped so a long absence never grants more than maxFreeLives.
				float livesEarned = Mathf.Clamp((float)(deltaTime / timeBetweenFreeLives), 0.0f, (float)maxFreeLives);
				
				// Set our last life given time
				// The part of an interval already run towards the next life is kept, in seconds.
				lastLifeGivenTimeUTC = TimeManager.instance.time - (livesEarned%1) * timeBetweenFreeLives;
				
				// Caps at maxFreeLives; lives above the cap from AddLives are not counted here,
				// because this runs only when below the cap.
				if(lifeCount + Mathf.FloorToInt(livesEarned ) > maxFreeLives) 
				{
					lifeCount = maxFreeLives;
				}
				else
				{
					lifeCount += Mathf.FloorToInt(livesEarned );
				}
				
				if(livesUpdated != null) livesUpdated();
			}
		}
	}
	
	public void AddLives(int count)
	{
		lifeCount += count;
		
		// Restarts the refill timer, so time already running towards the next free life is lost.
		lastLifeGivenTimeUTC = TimeManager.instance.time;
		
		// Fire Event
		if(livesUpdated != null) livesUpdated();
	}
	
	public void RemoveLife()
	{
		// Starts the refill timer only when leaving a full count; below that the running timer
		// carries on.
		if(_lifeCount == maxFreeLives)
		{
			// Save the start of the time loop
			lastLifeGivenTimeUTC = TimeManager.instance.time;
		}
		// Changes only the field, so the new count is saved only by the next setter call; can go
		// below 0.
		_lifeCount --;
		
		if(livesUpdated != null) livesUpdated();
	}
	#endregion

	#region Events
	private void OnServerTimeUpdated()
	{
		// Sets the time on first run, or when the saved time is invalid, so deltaTime is not the
		// whole server time.
		if (!Persistence.HasKey ("lastLifeGivenTime") || Double.IsInfinity (lastLifeGivenTimeUTC) || Double.IsNaN (lastLifeGivenTimeUTC))
		{
			lastLifeGivenTimeUTC = TimeManager.instance.time;
		}

		CheckFreeLives ();
	}
	#endregion
}
