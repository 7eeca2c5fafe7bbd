/*
 * Holds a boost, its icon object and whether it is equipped.
 */
using UnityEngine;

public class BoostScreenBoostIcon : MonoBehaviour {

	public GameObject icon;

	public Boost boost;

	public bool equipped;

	void Update() {
	
	}
}
