using UnityEngine;

/// <summary>
/// Forces Time.timeScale to the inspector value every frame. Any other code that sets it while this
/// is active is overridden.
/// </summary>
public class SceneTester : MonoBehaviour
{
	public float timeScale = 1.0f;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		Time.timeScale = timeScale;
	}
}
