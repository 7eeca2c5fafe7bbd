using System;

/// <summary>
/// A cell of the tile grid (x = column, y = row), also used for grid sizes (columns, rows).
/// Compared by value, so it can key a dictionary; a reference type, so "no coord" is null.
/// </summary>
[Serializable]
public class Coord
{
	public int x;
	public int y;

	/// <summary>
	/// For serialisation; the cell (0,0).
	/// </summary>
	public Coord()
	{
	}

	public Coord(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public Coord(Coord other)
	{
		this.x = other.x;
		this.y = other.y;
	}

	/// <summary>
	/// x, when the coord is a grid size.
	/// </summary>
	public int columns
	{
		get { return x; }
	}

	/// <summary>
	/// y, when the coord is a grid size.
	/// </summary>
	public int rows
	{
		get { return y; }
	}

	public override bool Equals(object obj)
	{
		Coord other = obj as Coord;
		return other != null && other.x == x && other.y == y;
	}

	public override int GetHashCode()
	{
		return x * 397 ^ y;
	}

	public override string ToString()
	{
		return "(" + x + "," + y + ")";
	}
}
