/// <summary>
/// Wraps a float as a Value. intValue truncates toward zero, so 2.9f gives 2 and -2.9f gives -2.
/// Adding or subtracting two wrappers gives a plain float, while a float on the left gives a new
/// wrapper.
/// </summary>
public class FloatValue : Value
{
    protected float value;

    public FloatValue(float value)
    {
        this.value = value;
    }

    // Value Overrides
   
    public override int intValue
    {
        get { return (int)this.value; }
    }

    public override float floatValue
    {
        get { return this.value; }
    }

    // Special Methods

    public override string ToString()
    {
        return value.ToString();
    }

    // Implicit Conversions

    public static implicit operator FloatValue(float value)
    {
        return new FloatValue(value);
    }

    // Operators

    public static float operator +(FloatValue one, FloatValue two)
    {
        return one.value + two.value;
    }

    /// <summary>
    /// With a float on the left the result stays wrapped; for example, 1.5f + new FloatValue(2f)
    /// gives a FloatValue holding 3.5.
    /// </summary>
    public static FloatValue operator +(float one, FloatValue two)
    {
        return new FloatValue(one + two.value);
    }

    public static float operator -(FloatValue one, FloatValue two)
    {
        return one.value - two.value;
    }

    public static FloatValue operator -(float one, FloatValue two)
    {
        return new FloatValue(one - two.value);
    }
}
