/*
 * Builds the ranked list of computer opponents for the solo tournament from the remote config list
 * "fakeusers". Awake maps image names to the eight face textures, creates one
 * SinglePlayerTournamentUser per config entry, and sorts the users by score, highest first.
 * GetBadgeForPosition returns the medal textures for the top three places.
 */
using UnityEngine;
using System.Collections.Generic;

public class SinglePlayerTournamentListBuilder : MonoBehaviour {
	
	private List<SinglePlayerTournamentUser> _users;
	
	public Texture2D face_1, face_2, face_3, face_4, face_5, face_6, face_7, face_8, 
		face_player;
	
	public List<SinglePlayerTournamentUser> users {
		get {
			return _users;
		}
	}
	
	public Texture2D badge_gold, badge_bronze, badge_silver, badge_default;
	Dictionary<string, Texture2D> _images;
	
	private void Awake() {
		_users = new List<SinglePlayerTournamentUser>();
		_images = new Dictionary<string, Texture2D>();
		_images.Add("face_1", face_1);
		_images.Add("face_2", face_2);
		_images.Add("face_3", face_3);
		_images.Add("face_4", face_4);
		_images.Add("face_5", face_5);
		_images.Add("face_6", face_6);
		_images.Add("face_7", face_7);
		_images.Add("face_8", face_8);
		
		// Each entry needs "name", "score" and "image" keys, and "image" must be one of face_1 to
		// face_8.
		List<Properties> fakeUserData = RemoteConfig.config.GetList<Properties>("fakeusers");
		// use this data to create the list . . . 
		if (null == fakeUserData) {
			Debug.LogError("FAKE USER DATA NOT FOUND!");
			return;
		}
		foreach (Properties prop in fakeUserData) {
			string name = prop.GetString("name");
			int score = prop.GetInt("score");
			string image = prop.GetString("image");
			SinglePlayerTournamentUser user = new SinglePlayerTournamentUser();
			user.name = name;
			user.score = score;
			// An image name that is not in _images throws KeyNotFoundException, which stops Awake
			// before the list is sorted.
			user.texture = _images[image];
			_users.Add(user);
		}
		
		// Negating CompareTo reverses the order: scores 300 and 500 come out as 500 then 300.
		// List.Sort is not stable, so users with equal scores may swap.
		_users.Sort(delegate(SinglePlayerTournamentUser i1, SinglePlayerTournamentUser i2) { 
			return i1.score.CompareTo(i2.score) * - 1;
		});
	}

	/// <summary>
	/// Positions count from 1: 1 gives gold, 2 silver, 3 bronze and anything above 3 gives null.
	/// Zero or negative values also return gold.
	/// </summary>
	public Texture2D GetBadgeForPosition(int position) {
		if (position > 3) {
			return null;
		}
		if (position == 3) return badge_bronze;
		if (position == 2) return badge_silver;
		return badge_gold;
	}
}
