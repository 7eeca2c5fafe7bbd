/*
 * Shows the local player's statistics in a scroll list and switches between a general stats page
 * and a boosts page. Awake parses the saved stats JSON from PlayerData, or uses an empty
 * PlayerStatistics, then builds both page builders and fills the list. nextStatsSet flips the page
 * flag and refills the list. The builders call back into instantiateItem to create cells.
 * Separately, OnCurrentUserLoaded starts a coroutine that downloads the Facebook profile picture
 * into the local user icon.
 */
using UnityEngine;
using System.Collections;

public class PlayerStatsScreen : MonoBehaviour
{
	public UIScrollList scrollList;
	public SpriteText userName;
	public FlowManager flowManager;
	public GameObject statsCellPrefab;
	public GameObject boostsCellPrefab;
	public Texture2D totalGamesTexture, highScoreTexture, averageScoreTexture;
	public BoostsStatsScrollViewBuilderHelper boostsStatshelper;

	public GameObject localUserIcon;
	public GameObject remoteUserIcon;
	
	private PlayerStatisticsBuilder _playerStatsBuilder;
	private PlayerStatistics _playerStats;
	private StatsScrollViewBuilder _statsScrollBuilder;
	private BoostsStatsScrollViewBuilder _boostScrollBuilder;
	private bool _displayingBoosts;
	
	/// <summary>
	/// Awake sets this without a guard, so the most recently awakened screen wins; it stays null
	/// until one awakes.
	/// </summary>
	private static PlayerStatsScreen _instance;
	
	public static PlayerStatsScreen instance {
		get {
			return _instance;
		}
	}
	
	private void Awake() {
		_instance = this;
		_playerStats = null;
		PlayerStatisticsBuilder builder = new PlayerStatisticsBuilder();
		if (null != PlayerData.instance.playerStatisticsData) {
			_playerStats = builder.buildStatisticsObjectWithJSONString(PlayerData.instance.playerStatisticsData);
		}
		// Covers both a missing stored string and a parse that returned null.
		if (null == _playerStats) {
			_playerStats = new PlayerStatistics();
		}
		_statsScrollBuilder = new StatsScrollViewBuilder(statsCellPrefab, this);
		_boostScrollBuilder = new BoostsStatsScrollViewBuilder(boostsCellPrefab, this);
		_displayingBoosts = false;
		selectedLocalPlayer();
	}
	
	/// <summary>
	/// Lets the plain-class builders, which are not MonoBehaviours, create scene objects through
	/// Object.Instantiate.
	/// </summary>
	public GameObject instantiateItem(GameObject prefab) {
		GameObject itemObj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		return itemObj;
	}
	
	/// <summary>
	/// Rebuilds the list with whichever page _displayingBoosts selects, which is why nextStatsSet
	/// calls it after toggling.
	/// </summary>
	public void selectedLocalPlayer() {
		if (!_displayingBoosts) {
			_statsScrollBuilder.populateScrollListWithStats(scrollList, _playerStats);
		} else {
			_boostScrollBuilder.populateScrollListWithStats(scrollList, _playerStats);
		}
		
	}
	
	public void selectedRemotePlayer() {
		
	}
	
	public void nextStatsSet() {
		_displayingBoosts = !_displayingBoosts;
		selectedLocalPlayer();
	}

	public void OnCurrentUserLoaded(object obj) {
		// Throws NullReferenceException if obj is not the user dictionary the Facebook plug-in gives.
		System.Collections.Generic.Dictionary<string, object> ht = obj as System.Collections.Generic.Dictionary<string, object>;
		if (ht.ContainsKey("id")) {
			string id = (string)ht["id"];
			string url;

			// Asks for the larger "normal" picture only when the connection is known and fast;
			// otherwise it gets the default size.
			if (Device.isInternetDetermined() && Device.isInternetFast()) {
				url = "http://graph.facebook.com/" + id + "/picture?type=normal";
			} else {
				url = "http://graph.facebook.com/" + id + "/picture";
			}
			// The coroutine is started by name, so it can also be stopped by name with
			// StopCoroutine.
			StartCoroutine("loadImage", url);
		} else {
			Debug.Log("FACEBOOK INFO NOT FOUND: " + ht.ToString());
		}
	}
	
	private IEnumerator loadImage(string url) {
		WWW www = new WWW(url);
		// Polls every 0.3 s for at most 10 s measured in Time.time, so time scaling affects the
		// deadline.
		float stop = Time.time + 10f;
		while (!www.isDone && (stop > Time.time)) {
			yield return new WaitForSeconds(0.3f);
		}
		// The else branch runs both when the 10 s deadline passes and when the request reports an
		// error.
		if ((null != www) && (www.isDone) && (null == www.error)) {
			// The 50x50 size is only a starting point, because LoadImageIntoTexture resizes the
			// texture to the downloaded image.
			Texture2D tex = new Texture2D(50, 50, TextureFormat.ARGB32, false);
			tex.wrapMode = TextureWrapMode.Clamp;
			www.LoadImageIntoTexture(tex);
			localUserIcon.renderer.material.mainTexture = tex;
			www.Dispose();
		} else {
			Debug.LogWarning("timeout when trying to load texture from url: " + url);
			www.Dispose();
		}
	}
}
