/*
 * Wraps a string as a Value that can be read as text or as an object. Joining two wrappers gives a
 * plain string, while a string on the left gives a new wrapper.
 */
using System;

public class StringValue : Value
{
    protected String value = string.Empty;

    public StringValue(String value)
    {
        // Passing null replaces the empty-string default, so stringValue can return null.
        this.value = value;
    }

    // Value Overrides

    public override String stringValue
    {
        get { return this.value; }
    }

    public override object objectValue
    {
        get { return this.value; }
    }

    // Implicit Conversions

    public static implicit operator StringValue(String value)
    {
        return new StringValue(value);
    }

    // Operators

    public static String operator +(StringValue one, StringValue two)
    {
        return one.value + two.value;
    }

    public static StringValue operator +(String one, StringValue two)
    {
        return new StringValue(one + two.value);
    }
}
