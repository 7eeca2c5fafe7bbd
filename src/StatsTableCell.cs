/*
 * Adds a label and an icon to the number text cell used for each stats row.
 */
using UnityEngine;

public class StatsTableCell : TextTableCell
{
	public SpriteText label;
	public GameObject icon;
}
