/*
 * Shows one achievement row and manages its claim state. setAchievementObject fills the
 * description, the family header and the coin reward. complete, claimedAndFinished and locked then
 * switch the row's look by swapping icon and background textures. Only complete can set the
 * completed flag, and only while the manager reports missions claimable. collect does nothing
 * until that flag is set; after that it plays a sound, claims through AchievementSystem.instance
 * and, by default, asks the manager to refresh.
 */
using UnityEngine;

public class AchievementTableCell : MonoBehaviour {

	public MissionAchievementScreenManager manager;
	
	public GameObject icon;
	public GameObject background;
	public Texture2D claimIconTexture;
	public Texture2D completedIconTexture;
	public Texture2D lockedIconTexture;
	public Texture2D lockedBackgroundTexture;
	public ParticleSystem collectionEmitter;
	public SpriteText text;
	public SpriteText header;
	public SpriteText coinReward;
	public UIButton claim;
	
	protected AchievementObject _achievement;
	
	private bool completed = false;
	
	public void complete() 
    {
		if (manager.missionsClaimable()) 
		{
			completed = true;
			// localPosition returns a struct, so the vector is copied, its z is set to -1, and the
			// whole vector is written back with x and y unchanged.
			Vector3 claim_pos = claim.transform.localPosition;
			claim_pos.z = -1f;
			claim.transform.localPosition = claim_pos;
		}
    	// The icon changes even when missions aren't claimable, but completed then stays false and
    	// collect ignores the tap.
    	icon.renderer.material.mainTexture = claimIconTexture;
	}
	
	public void claimedAndFinished() 
    {
		icon.renderer.material.mainTexture = completedIconTexture;
		collectionEmitter.Play();
	}
	
	public void locked() 
    {
		completed = false;
		coinReward.Text = string.Empty;
		text.Text = string.Empty;
		icon.renderer.material.mainTexture = lockedIconTexture;
		background.renderer.material.mainTexture = lockedBackgroundTexture;
		
		// The header turns to red 1, green 0.23, blue 0, and its existing alpha is kept.
		Color tmpColor = header.Color;
		tmpColor.r = 1f;
		tmpColor.g = .23f;
		tmpColor.b = 0f;
		header.Color = tmpColor;
	}
	
	public void setAchievementObject(AchievementObject achievement)
	{
		_achievement = achievement;
		Debug.Log("setAchievementObject " + _achievement.getDescription() + " - " + _achievement.achievementFamily.getFamilyDescription());
		text.Text = _achievement.getDescription();
		header.Text = _achievement.achievementFamily.getFamilyDescription();
		// "n0" gives group separators and no decimals, for example 12500 becomes "12,500" under an
		// en-US culture.
		coinReward.Text = _achievement.reward().ToString("n0");
	}
	
	public AchievementObject getAchievementObject() {
		return _achievement;		
	}

	public void collect(bool manualRefresh = true)
    {
		if (!completed)
            return;
		AudioManager.Play("mission_collect");
		AchievementSystem.instance.claimAchievement(_achievement);
		// Passing false skips the manager refresh and leaves it to the caller.
		if (manualRefresh)
			manager.refresh();
	}
}
