/// <summary>
/// Wraps a bool as a Value that reads as true/false, as 1/0, or as the text "True"/"False". The
/// &amp; and | operators combine two wrappers into a new one and leave both operands unchanged.
/// </summary>
public class BooleanValue : Value
{
    protected bool value;

    public BooleanValue(bool value)
    {
        this.value = value;
    }

    // Value Overrides

    public override bool boolValue
    {
        get { return value; }
    }

    public override int intValue
    {
        get { return value ? 1 : 0; }
    }

    // Special Methods

    public override string ToString()
    {
        return value ? "True" : "False";
    }

    // Implicit Conversions

    public static implicit operator BooleanValue(bool value)
    {
        return new BooleanValue(value);
    }

    // Operators

    public static BooleanValue operator &(BooleanValue one, BooleanValue two)
    {
        // Builds a fresh wrapper from the two stored bools, so neither operand is modified.
        return new BooleanValue(one.value && two.value);
    }

    public static BooleanValue operator |(BooleanValue one, BooleanValue two)
    {
        return new BooleanValue(one.value || two.value);
    }
}
