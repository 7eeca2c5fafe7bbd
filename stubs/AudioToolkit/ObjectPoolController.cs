// Stand-in for the ClockStone Audio Toolkit's ObjectPoolController. The toolkit pools only prefabs
// that carry its PoolableObject component, which no prefab here has, so every call is the plain
// Object.Instantiate / Object.Destroy that the toolkit falls back to.
using UnityEngine;

public static class ObjectPoolController
{
	public static GameObject Instantiate(GameObject prefab)
	{
		return (GameObject)Object.Instantiate(prefab);
	}

	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion quaternion)
	{
		return (GameObject)Object.Instantiate(prefab, position, quaternion);
	}

	public static void Destroy(GameObject obj)
	{
		Object.Destroy(obj);
	}

	/// <summary>Nothing to pre-create without a pool.</summary>
	public static void Preload(GameObject prefab)
	{
	}
}
