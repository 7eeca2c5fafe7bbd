/*
 * Wraps any object as a Value that is true when it is non-null and prints through the object's own
 * ToString. Unity objects convert to it implicitly.
 */
using System;
using UnityEngine;

public class ObjectValue : Value
{
    protected object value;

    public ObjectValue(object value)
    {
        this.value = value;
    }

    // Value Overrides

    public override bool boolValue
    {
        get { return this.value != null; }
    }

    public override String stringValue
    {
        // Throws NullReferenceException when the wrapped object is null.
        get { return this.value.ToString(); }
    }

    // Implicit Conversions

    public static implicit operator ObjectValue(UnityEngine.Object value)
    {
        return new ObjectValue(value);
    }
}
