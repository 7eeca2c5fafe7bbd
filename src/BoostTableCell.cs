/*
 * Displays one list row for a boost. initialize stores the type and fills in the translated name
 * and formatted cost. A button press raises userSelectedInactiveSlot with that type.
 */
using System;
using UnityEngine;

public class BoostTableCell : MonoBehaviour {
	
	public SpriteText boostName;
	public SpriteText cost;
	public GameObject button;

	BoostTypes _type = BoostTypes.NULL;
	
	public	BoostTypes type { get { return _type; } }
	
	public	event Action<BoostTypes> userSelectedInactiveSlot;
	
	public void initialize(Boost boost) {
		
		_type = boost.type;
		
		// The name label keeps its scene text when no translation exists for the title.
		if (Translations.messages.ContainsKey(boost.title)) {
			boostName.Text = Translations.Xlat(boost.title);
		}
		
		cost.Text = boost.cost.ToString("n0");
		
	}
	
	void userSelectedButton() {
		if (userSelectedInactiveSlot != null) {
			userSelectedInactiveSlot(_type);
		}
	}
}
