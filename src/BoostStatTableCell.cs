/*
 * Holds the icon and the title and count labels for one boost row in the stats list.
 */
using UnityEngine;

public class BoostStatTableCell : MonoBehaviour
{
	public GameObject icon;
	public SpriteText title;
	public SpriteText basicText;
}
