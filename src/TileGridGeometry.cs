/*
 * Serializable grid layout settings: cell counts, spacing, tile hit radius and board offset.
 */
using System;
using UnityEngine;

[Serializable]
public class TileGridGeometry
{
	public Coord dimensions = new Coord(2,2);
	public Vector2 spacing = new Vector2(40.0f,40.0f);
	public float tileHitRadius = 10.0f;
	
	public Vector3 boardOffset;
}
