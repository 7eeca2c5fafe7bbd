/*
 * Shows one chosen boost slot: its name, description, use count, cost and lock state, and reports
 * button taps through the userSelectedActiveSlot event. Awake resets the slot to the empty
 * "pickaboost" state. feedBoostData fills it from a Boost, and clearData empties it again. The
 * button is shown or parked by moving its local z: -2 when filled and 1000 when cleared.
 */
using UnityEngine;

public class SelectedBoostSlot : MonoBehaviour {
	
	public SpriteText useCounter;
	public SpriteText boostName;
	public SpriteText boostDescription;
	public GameObject button;
	
	public event System.Action<BoostTypes> userSelectedActiveSlot;
	
	private int _cost;
	
	private BoostTypes _type = BoostTypes.NULL;
	
	private bool _locked = true;
	
	private float _initialButtonZ;
	
	public BoostTypes type {
		get {
			return _type;
		}
	}
	
	public int cost {
		get {
			return _cost;
		}
	}
	
	public bool locked {
		get {
			return _locked;
		}
	}
	
	private void Awake() {
		// This is the z the button returns to when data is fed in.
		_initialButtonZ = -2f;
		clearData();
	}
	
	public void feedBoostData(Boost boost, bool locked) {
		_type = boost.type;
		_cost = boost.cost;
		// When a key has no translation the text is left as it was, so the previous boost's text
		// can remain.
		if (Translations.messages.ContainsKey(boost.title)) {
			boostName.Text = Translations.Xlat(boost.title);
		}
		if (null != boostDescription && Translations.messages.ContainsKey(boost.description)) {
			boostDescription.Text = Translations.Xlat(boost.description);
		}
		if (null != useCounter) {
			useCounter.Text = boost.usedCount.ToString();
		}
		_locked = locked;
		setMainButtonZ(_initialButtonZ);
	}
	
	private void setMainButtonZ(float z) {
		Vector3 localPosition = button.transform.localPosition;
		localPosition.z = z;
		button.transform.localPosition = localPosition;
	}
	
	public void clearData() {
		_locked = true;
		_type = BoostTypes.NULL;
		boostName.Text = Translations.Xlat("pickaboost");
		if (null != boostDescription) {
			boostDescription.Text = " ";
		}
		if (null != useCounter) {
			useCounter.Text = string.Empty;
		}
		_cost = 0;
		// Moves the button far back along z instead of disabling it, so an empty slot shows no
		// usable button.
		setMainButtonZ(1000f);
	}
	
	/// <summary>
	/// Raises the event with the current type, which is BoostTypes.NULL after clearData. Nothing
	/// happens when there are no subscribers.
	/// </summary>
	private void userPushedSlotButton() {
		if (null != userSelectedActiveSlot) {
			userSelectedActiveSlot(_type);
		}
	}
}
