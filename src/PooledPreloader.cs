/*
 * When the scene starts, it warms the object pool for each assigned prefab. It preloads the
 * prefab, spawns one instance at this object's position, and returns that instance to the pool at
 * the end of the frame. Null entries are skipped.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PooledPreloader : MonoBehaviour
{
	public GameObject[] preloadObjects;
	
	// Use this for initialization
	void Start ()
	{
		foreach (GameObject go in preloadObjects)
		{
			if (go != null)
			{
                ObjectPoolController.Preload(go);
                GameObject initializeGO = ObjectPoolController.Instantiate(go, this.transform.position, Quaternion.identity);
                StartCoroutine(DelayedDestroy(initializeGO));
			}
		}
	}

    private IEnumerator DelayedDestroy(GameObject ob)
    {
        yield return new WaitForEndOfFrame();
        ObjectPoolController.Destroy(ob);
    }
}
