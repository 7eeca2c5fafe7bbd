/// <summary>
/// Wraps an int as a Value that can be read as a bool, int or float, and any nonzero number counts
/// as true. Sums and differences of two wrappers are plain ints, while an int on the left produces
/// a new wrapper.
/// </summary>
public class IntegerValue : Value
{
    protected int value;

    public IntegerValue(int value)
    {
        this.value = value;
    }

    // Value Overrides

    public override bool boolValue
    {
        get
        {
            // This is a nonzero test, so -1 and 5 are both true and only 0 is false.
            return this.value != 0;
        }
    }

    public override int intValue
    {
        get { return this.value; }
    }

    public override float floatValue
    {
        // Widening to float can lose precision above 2^24; for example, 16777217 reads back as
        // 16777216.
        get { return this.value; }
    }

    // Special Methods

    public override string ToString()
    {
        return value.ToString();
    }

    // Implicit Conversions

    public static implicit operator IntegerValue(int value)
    {
        return new IntegerValue(value);
    }

    // Operators

    public static int operator +(IntegerValue one, IntegerValue two)
    {
        return one.value + two.value;
    }

    public static IntegerValue operator +(int one, IntegerValue two)
    {
        return new IntegerValue(one + two.value);
    }

    public static int operator -(IntegerValue one, IntegerValue two)
    {
        return one.value - two.value;
    }

    public static IntegerValue operator -(int one, IntegerValue two)
    {
        return new IntegerValue(one - two.value);
    }
}
