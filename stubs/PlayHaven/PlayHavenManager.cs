// Stand-in for the PlayHaven SDK's PlayHavenManager (cross-promotion content). The service is not
// rebuilt: a content request is logged and answered with "no content", so nothing is shown.
using UnityEngine;

namespace PlayHaven
{
	public class PlayHavenManager : MonoBehaviour
	{
		static PlayHavenManager _instance;

		/// <summary>The manager in the scene, created (and kept across scenes) on first use if there is none.</summary>
		public static PlayHavenManager instance
		{
			get
			{
				if (_instance == null)
					_instance = (PlayHavenManager)FindObjectOfType(typeof(PlayHavenManager));
				if (_instance == null)
				{
					GameObject go = new GameObject("PlayHavenManager");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<PlayHavenManager>();
				}
				return _instance;
			}
		}

		void Awake()
		{
			if (_instance == null)
				_instance = this;
		}

		public void ContentRequest(string placement)
		{
			Debug.Log("PlayHaven: content request \"" + placement + "\": no content");
		}
	}
}
