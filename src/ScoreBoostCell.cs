/*
 * Holds the icon and background objects of one boost cell so ScoreBoostList can set them.
 */
using UnityEngine;

public class ScoreBoostCell : MonoBehaviour {
	public GameObject icon, bg;
}
