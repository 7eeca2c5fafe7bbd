/*
 * Provides one Properties bag that survives scene loads. It is created on first access through
 * instance, on a new GameObject kept across loads.
 */
using UnityEngine;

public class SceneProperties : MonoBehaviour
{
    public const string MESSAGE = "SceneLoadedWithProperties";

    // Singleton
    public static SceneProperties _instance;
    
    // The scene properties.
    public Properties properties;

	public static SceneProperties instance
	{
		get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject();
                _instance = go.AddComponent<SceneProperties>();
                DontDestroyOnLoad(go);
            }

			return _instance;
		}
	}

    private void Awake()
    {
        // Awake runs inside AddComponent, so properties already exists when instance returns.
        properties = new Properties();
    }

    public void Clear()
    {
        this.properties.Clear();
    }
}
