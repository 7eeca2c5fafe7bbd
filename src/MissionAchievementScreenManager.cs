using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The missions screen: shown over the menus and the match, lists the active missions and lets
/// completed ones be claimed.
/// </summary>
public class MissionAchievementScreenManager : MonoBehaviour, GameScreen
{
	public UIScrollList missionList;
	public GameObject cellPrefab;
	// Shown while a completed mission waits to be claimed.
	public GameObject badge;
	// Local y of the screen while hidden; at 0 it is on screen.
	public float hiddenY = 1000f;

	/// <summary>
	/// Brings the screen to y 0, which the back-key handlers take for visible; the list is drawn
	/// only while shown.
	/// </summary>
	public void show()
	{
		refresh();
		missionList.gameObject.SetActive(true);
		Vector3 pos = transform.localPosition;
		pos.y = 0f;
		transform.localPosition = pos;
	}

	public void hide()
	{
		Vector3 pos = transform.localPosition;
		pos.y = hiddenY;
		transform.localPosition = pos;
		missionList.gameObject.SetActive(false);
	}

	/// <summary>
	/// One cell per mission: the ready ones (unclaimed first, those claimable), then the locked
	/// ones in their order.
	/// </summary>
	public void refresh()
	{
		missionList.ClearList(true);
		List<AchievementObject> listed = new List<AchievementObject>();
		foreach (AchievementObject obj in AchievementSystem.instance.getReadyAchievements())
		{
			AchievementTableCell cell = addCell(obj, listed.Count);
			if (AchievementSystem.instance.isAchievementUnclaimed(obj))
			{
				cell.complete();
			}
			listed.Add(obj);
		}
		foreach (AchievementObject obj in AchievementSystem.instance.getLockedAchievements())
		{
			if (listed.Contains(obj))
			{
				continue;
			}
			addCell(obj, listed.Count).locked();
			listed.Add(obj);
		}
		badge.SetActive(missionsClaimable());
	}

	private AchievementTableCell addCell(AchievementObject obj, int index)
	{
		GameObject item = (GameObject)Instantiate(cellPrefab);
		item.name = "Mission " + (index + 1);
		AchievementTableCell cell = item.GetComponent<AchievementTableCell>();
		cell.manager = this;
		cell.setAchievementObject(obj);
		// collect takes an optional argument, so the button reaches it through its delegate.
		cell.claim.SetValueChangedDelegate(delegate(IUIObject control) { cell.collect(); });
		missionList.AddItem(item);
		return cell;
	}

	public bool missionsClaimable()
	{
		return AchievementSystem.instance.getUnclaimedAchievements().Count > 0;
	}

	// As a menu panel it is on screen (y 0) only while served, so BoostManager's back key sees
	// it hidden otherwise.
	public void servePanel()
	{
		show();
	}

	public void unservePanel()
	{
	}

	public void userPressedEscape()
	{
		hide();
		FlowManager.instance.popPanel();
	}

	public void appEnteredForeground()
	{
	}
}
