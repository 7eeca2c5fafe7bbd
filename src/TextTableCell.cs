/*
 * Base table cell that holds one text field, which stats rows use for their number.
 */
using UnityEngine;

public class TextTableCell : MonoBehaviour
{
	public SpriteText text;
}
