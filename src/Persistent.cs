/*
 * Keeps its GameObject across scene loads and, by default, wraps its name in square brackets.
 */
using UnityEngine;

[AddComponentMenu("ClockStone/Persistent")]
public class Persistent : MonoBehaviour
{
	public bool useNameConventionWithBrackets = true;

	void Awake()
	{
		DontDestroyOnLoad (this.gameObject);

		if (useNameConventionWithBrackets)
		{
			gameObject.name = GetPersistentGameObjectName(this.gameObject);
		}
	}

	public static string GetPersistentGameObjectName(GameObject go)
	{
		// Names already starting with '[' stay; an empty name becomes "[]".
		if (string.IsNullOrEmpty(go.name) || go.name[0] != '[') 
		{
			return string.Format ("[{0}]", go.name);
		}

		return go.name;
	}
}
