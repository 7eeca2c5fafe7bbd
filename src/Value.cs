/*
 * Base class for the wrapper types. Each accessor returns a neutral default (false, 0, 0.0, an
 * empty string or null) unless a subclass overrides it. The operators let any Value be used
 * directly in conditions or assigned to a bool, int, float or string.
 */
using System;

public class Value
{
    public Value()
    {
    }

    public virtual bool boolValue
    {
        get { return false; }
    }

    public virtual int intValue
    {
        get { return 0; }
    }

    public virtual float floatValue
    {
        get { return 0.0f; }
    }

    public virtual String stringValue
    {
        get { return string.Empty; }
    }

    public override String ToString()
    {
        // Subclasses that override only stringValue print through it, while the base class prints
        // an empty string.
        return stringValue;
    }

    public virtual object objectValue
    {
        get { return null; }
    }

    // Implicit Conversions

    public static bool operator true(Value value)
    {
        return value.boolValue;
    }

    public static bool operator false(Value value)
    {
        return !value.boolValue;
    }

    public static implicit operator bool(Value value)
    {
        return value.boolValue;
    }

    public static implicit operator int(Value value)
    {
        return value.intValue;
    }

    public static implicit operator float(Value value)
    {
        return value.floatValue;
    }

    public static implicit operator String(Value value)
    {
        return value.stringValue;
    }
}
