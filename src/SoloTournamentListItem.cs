/*
 * One row of the solo tournament list. It shows a user's name, score and picture, and forwards
 * button taps for stats, taunts and life requests to FacebookTournament or LivesMessageManager
 * with the stored player id. InitializeWithUser must run first, because the callbacks use the id
 * it stores. The request-life button and the badge are hidden by moving them rather than by
 * disabling them.
 */
using UnityEngine;

public class SoloTournamentListItem : MonoBehaviour {
	
	public UIButton backgroundButton;
	public SpriteText userName;
	public SpriteText scoreText;
	public GameObject icon;
	public GameObject badge;
	public GameObject stats;
	public GameObject requestLifeButton;
	public SpriteText position;
	
	public FacebookTournament tournament;
	
	private string _playerId;
	private int _score;
	
	public string playerID {
		get {
			return _playerId;
		}
	}
	
	public int score {
		get {
			return _score;
		}
	}
		
	public void InitializeWithUser(SinglePlayerTournamentUser user) {
		userName.Text = user.name;
		// "n0" adds group separators and no decimals; under an en-US culture 12345 becomes
		// "12,345".
		scoreText.Text = user.score.ToString("n0");
		_score = user.score;
		icon.renderer.material.mainTexture = user.texture;
		// This is null for CPU users, whose constructor leaves userId unset, so the button
		// callbacks then pass null.
		_playerId = user.userId;
	}
	
	// Button Callbacks
	
	public void RequestStats() {
		tournament.showStatsScreenWithRemoteUserId(_playerId);
	}
	
	/// <summary>
	/// Hides the request-life button first and passes the whole row so the tournament can act on
	/// it.
	/// </summary>
	public void AttemptToTaunt() {
		HideRequestLifeButton();
		tournament.attemptToTauntUserWithRemoteUserId(this);
	}
	
	public void RequestLife() {
		LivesMessageManager.instance.RequestLifeFromUser(_playerId);
	}
	
	private void AdjustZAxis(GameObject obj, float amount) {
		Vector3 localPostion = obj.renderer.transform.localPosition;
		localPostion.z = amount;
		obj.renderer.transform.localPosition = localPostion;
	}

	private void HideRequestLifeButton() {
		AdjustZAxis(requestLifeButton, 10f);
	}
	
	public void ShowRequestLifeButton() {
		AdjustZAxis(requestLifeButton, -1f);
	}
	
	// Badges for high score
	// ---------------
	public void SetBadge(Texture2D tex) {
		if (null == tex) {
			// With no badge texture, for example past third place, the badge is moved far out of
			// view.
			badge.transform.localPosition = new Vector3(10000f, 10000f, 10000f);
		} else {
			badge.renderer.material.mainTexture = tex;
		}
	}
}
