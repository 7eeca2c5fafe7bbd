// Stand-in for the EZ GUI plug-in: controls (buttons, toggles, slider, progress bar, text field, list item) without rendering; a tap comes from EZGUIHost.Press.
using System.Reflection;
using UnityEngine;

public interface IUIObject
{
}

public interface IUIListObject : IUIObject
{
}

public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		TAP
	}

	public INPUT_EVENT evt;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public delegate void EZValueChangedDelegate(IUIObject obj);

public abstract class ControlBase : MonoBehaviour, IUIObject
{
	// A tap on a control with no delegates or method of its own does nothing.
	internal virtual void Tap()
	{
	}
}

public abstract class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
	// `text` (the serialised field) and `Text` are one value.
	public string text = "";

	EZInputDelegate inputDelegate;
	EZValueChangedDelegate changeDelegate;

	public virtual string Text
	{
		get { return text; }
		set { text = value; }
	}

	public virtual void SetInputDelegate(EZInputDelegate del)
	{
		inputDelegate = del;
	}

	public virtual void RemoveInputDelegate(EZInputDelegate del)
	{
		inputDelegate -= del;
	}

	public virtual void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate = del;
	}

	public virtual void RemoveValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate -= del;
	}

	// A tap: the input delegates see a TAP event, then the control reacts (OnTapped), then
	// the value-changed delegates run.
	internal void Tap()
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
		if (inputDelegate != null)
			inputDelegate(ref ptr);
		OnTapped();
		ValueChanged();
	}

	internal virtual void OnTapped()
	{
	}

	internal void ValueChanged()
	{
		if (changeDelegate != null)
			changeDelegate(this);
	}

	// Calls the parameterless method named `method` on `script` itself (public or not), as the
	// kit does with the method name set in the inspector.
	internal static void InvokeMethod(MonoBehaviour script, string method)
	{
		if (script == null || string.IsNullOrEmpty(method))
			return;
		for (System.Type t = script.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			if (m != null)
			{
				// an exception in the method is logged and the frame goes on, as in Unity
				Engine.Call(script, m, null);
				return;
			}
		}
	}
}

public class UIButton : AutoSpriteControlBase
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";

	internal override void OnTapped()
	{
		InvokeMethod(scriptWithMethodToInvoke, methodToInvoke);
	}
}

public class UIBtnChangePanel : UIButton
{
	public enum ChangeType
	{
		BringIn,
		BringInImmediate,
		Dismiss,
		DismissImmediate
	}

	// Panel manager to use; when unset, the nearest one above the button, else any in the scene.
	public UIPanelManager panelManager;
	public ChangeType changeType = ChangeType.BringIn;
	// Name of the panel to change to (or to dismiss; empty dismisses the current panel).
	public string panel = "";

	public void changePanel()
	{
		UIPanelManager mgr = panelManager;
		if (mgr == null)
			mgr = UIPanelManager.FindFor(transform);
		if (mgr == null)
			return;
		switch (changeType)
		{
		case ChangeType.BringIn:
			mgr.BringIn(panel);
			break;
		case ChangeType.BringInImmediate:
			mgr.BringInImmediate(panel);
			break;
		default:
			UIPanelBase p = string.IsNullOrEmpty(panel) ? mgr.CurrentPanel : mgr.FindPanel(panel);
			if (p != null)
				p.Dismiss();
			break;
		}
	}

	public void buttonPressed()
	{
		InvokeMethod(scriptWithMethodToInvoke, methodToInvoke);
	}

	internal override void OnTapped()
	{
		changePanel();
		buttonPressed();
	}
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
	// The state names, in toggle order.
	public string[] states = new string[] { "On", "Off" };
	int curState;

	public string StateName
	{
		get { return (states == null || states.Length == 0) ? null : states[curState % states.Length]; }
	}

	public void SetToggleState(string stateName)
	{
		int i = System.Array.IndexOf(states, stateName);
		if (i >= 0)
			curState = i;
	}

	internal override void OnTapped()
	{
		if (states != null && states.Length > 0)
			curState = (curState + 1) % states.Length;
	}
}

public class UIProgressBar : AutoSpriteControlBase
{
	float value;

	public float Value
	{
		get { return value; }
		set { this.value = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}

public class UISlider : AutoSpriteControlBase
{
	float value;

	public float Value
	{
		get { return value; }
		set { this.value = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}

public class UITextField : AutoSpriteControlBase
{
	// Called when the text is committed.
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";

	// Puts the typed text in, then commits it (value-changed delegates, then the commit method).
	internal void Commit(string typed)
	{
		Text = typed;
		ValueChanged();
		InvokeMethod(scriptWithMethodToInvoke, methodToInvoke);
	}
}

public class UIListItemContainer : ControlBase, IUIListObject
{
}
