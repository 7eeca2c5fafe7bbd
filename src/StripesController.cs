/*
 * Lights the stripes whose index is below level and turns off the rest; a level of 10 or more puts
 * all of them in fever mode.
 */
using UnityEngine;
using System;

[Serializable()]
public class StripesController : MonoBehaviour {
	
	public StripeController[] stripes;
	
	public void SetLevel(int level) {
		int i = 0;
		foreach(StripeController current in this.stripes) {
			if(level >= 10) {
				current.SetFeverModeOn();	
			}			
			else if(level > i) {
				current.SetOn();
			}
			else {
				current.SetOff();
			}
			i++;
		}
	}
}
