// Stand-in for the EZ GUI plug-in: panels, the panel manager and the scroll list. Transitions finish at once; a panel shown is active and slid to the centre (x 0), a panel dismissed is inactive and slid back to where it came from.
using System.Collections.Generic;
using UnityEngine;

public class EZTransition
{
}

public class EZAnimation
{
	public enum EASING_TYPE
	{
		Cubic_EaseInOut
	}
}

public abstract class UIPanelBase : MonoBehaviour, IUIObject
{
	public delegate void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition);

	List<TransitionCompleteDelegate> tempTransitionDelegates = new List<TransitionCompleteDelegate>();

	// The manager that last brought this panel in (else the nearest one above it).
	internal UIPanelManager owner;

	// Where the panel stood off centre before it was brought in.
	float awayX;

	// Called once, when the next transition of this panel completes.
	public void AddTempTransitionDelegate(TransitionCompleteDelegate del)
	{
		tempTransitionDelegates.Add(del);
	}

	public virtual void BringIn()
	{
		Vector3 p = transform.localPosition;
		if (p.x != 0f)
			awayX = p.x;
		p.x = 0f;
		transform.localPosition = p;
		gameObject.SetActive(true);
		UIPanelManager mgr = Manager();
		if (mgr != null)
			mgr.current = this;
		TransitionDone();
	}

	public virtual void Dismiss()
	{
		Vector3 p = transform.localPosition;
		p.x = awayX;
		transform.localPosition = p;
		gameObject.SetActive(false);
		UIPanelManager mgr = Manager();
		if (mgr != null && mgr.current == this)
			mgr.current = null;
		TransitionDone();
	}

	UIPanelManager Manager()
	{
		if (owner == null)
			owner = UIPanelManager.FindAbove(transform);
		return owner;
	}

	void TransitionDone()
	{
		if (tempTransitionDelegates.Count == 0)
			return;
		TransitionCompleteDelegate[] dels = tempTransitionDelegates.ToArray();
		tempTransitionDelegates.Clear();
		EZTransition transition = new EZTransition();
		foreach (TransitionCompleteDelegate del in dels)
			del(this, transition);
	}
}

public class UIPanel : UIPanelBase
{
}

public class UIPanelManager : MonoBehaviour, IUIObject
{
	internal UIPanelBase current;

	public UIPanelBase CurrentPanel
	{
		get { return current; }
	}

	// Dismisses the current panel and brings in the panel of that name.
	public void BringIn(string panelName)
	{
		UIPanelBase panel = FindPanel(panelName);
		if (panel == null)
			return;
		if (current != null && current != panel)
			current.Dismiss();
		panel.owner = this;
		panel.BringIn();
	}

	public void BringInImmediate(string panelName)
	{
		BringIn(panelName);
	}

	// A panel of that name under this manager (active or not), else anywhere in the scene.
	internal UIPanelBase FindPanel(string panelName)
	{
		UIPanelBase found = FindBelow(transform, panelName);
		if (found != null)
			return found;
		foreach (GameObject go in EngineHost.SceneObjects())
		{
			if (go.name != panelName)
				continue;
			UIPanelBase p = go.GetComponent<UIPanelBase>();
			if (p != null)
				return p;
		}
		return null;
	}

	static UIPanelBase FindBelow(Transform t, string panelName)
	{
		foreach (Transform child in t)
		{
			if (child.name == panelName)
			{
				UIPanelBase p = child.GetComponent<UIPanelBase>();
				if (p != null)
					return p;
			}
			UIPanelBase below = FindBelow(child, panelName);
			if (below != null)
				return below;
		}
		return null;
	}

	internal static UIPanelManager FindAbove(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			UIPanelManager mgr = t.GetComponent<UIPanelManager>();
			if (mgr != null)
				return mgr;
		}
		return null;
	}

	// The manager above t, else any in the scene.
	internal static UIPanelManager FindFor(Transform t)
	{
		UIPanelManager mgr = FindAbove(t);
		if (mgr == null)
			mgr = Object.FindObjectOfType(typeof(UIPanelManager)) as UIPanelManager;
		return mgr;
	}
}

public class UIManager : MonoBehaviour
{
}

public class UIScrollList : MonoBehaviour, IUIObject
{
	List<GameObject> items = new List<GameObject>();
	// Index of the item last scrolled to (no scrolling happens).
	int scrolledTo = -1;

	public int Count
	{
		get { return items.Count; }
	}

	public void AddItem(IUIListObject item)
	{
		Component c = item as Component;
		if (c != null)
			AddItem(c.gameObject);
	}

	public void AddItem(GameObject itemGO)
	{
		if (itemGO == null)
			return;
		// placed in the list (no layout), wherever the list stands
		itemGO.transform.parent = transform;
		itemGO.transform.localPosition = Vector3.zero;
		items.Add(itemGO);
	}

	public void ClearList(bool destroy)
	{
		if (destroy)
		{
			foreach (GameObject go in items)
			{
				if (go != null)
					Object.Destroy(go);
			}
		}
		items.Clear();
	}

	public void ScrollToItem(int index, float scrollTime, EZAnimation.EASING_TYPE easing)
	{
		scrolledTo = index;
	}
}
