using UnityEngine;

public class TimedPooledAutoDestruct : MonoBehaviour
{
    
    private float _elapsedTime;
    public float lifeTime = 10.0f;
    
	// Use this for initialization
	void Start ()
    {
        _elapsedTime = 0;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Counts scaled time, so the timer stops while timeScale is 0; after lifeTime the object
        // goes back to the pool.
        _elapsedTime += Time.deltaTime;
        if (_elapsedTime >= lifeTime)
        {
            ObjectPoolController.Destroy(gameObject);
        }
	}
}
