/*
 * Per-cell state for grouping tiles into lines: whether a cell is aggregated or central, a size,
 * and a step (dx, dy) whose signs give the line direction.
 */
using UnityEngine;

public enum AggregatedDirection
{
    Invalid,
    Horizontal,
    Vertical,
    Slash,
    Backslash
}

public struct AggregatorState
{
    public bool aggregated;
    public bool center;
    public int size;
    public int dx;
    public int dy;

    public void Reset()
    {
        aggregated = false;
        center = false;
        size = 1;
        dx = 0;
        dy = 0;
    }

    public AggregatedDirection direction
    {
        get
        {
            if (dx == 0 && dy != 0)
                return AggregatedDirection.Vertical;
            if (dx != 0 && dy == 0)
                return AggregatedDirection.Horizontal;
            if (dx > 0 && dy > 0)
                return AggregatedDirection.Slash;
            if (dx < 0 && dy > 0)
                return AggregatedDirection.Backslash;
            // Examples: (0,2) is Vertical, (1,1) is Slash and (-1,1) is Backslash, while (0,0),
            // (1,-1) and (-1,-1) fall through to Invalid.
            return AggregatedDirection.Invalid;
        }
    }
}
