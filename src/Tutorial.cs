/*
 * Holds the first turn state for the tutorial as a public field; it has no behavior of its own.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

	public CustomTurnState firstTurnState;
}
