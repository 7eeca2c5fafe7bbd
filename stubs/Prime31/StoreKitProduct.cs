// Stand-in for the Prime31 StoreKit plug-in's product model (only the data holder is used).
using System.Globalization;
using System.Text;

public class StoreKitProduct
{
	public string productIdentifier;
	public string title;
	public string description;
	public string price;
	public string currencySymbol;

	/// <summary>The number in price ("$0.99", "0,99 €", "1.99"); 0 when it has none.</summary>
	public float priceFloat
	{
		get
		{
			if( string.IsNullOrEmpty( price ) )
				return 0f;
			// A comma is the decimal mark only when there is no point ("0,99"), else a thousands separator.
			bool commaIsDecimal = price.IndexOf( '.' ) < 0;
			var digits = new StringBuilder();
			foreach( char c in price )
			{
				if( char.IsDigit( c ) || c == '.' )
					digits.Append( c );
				else if( c == ',' && commaIsDecimal )
					digits.Append( '.' );
			}
			float value;
			return float.TryParse( digits.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out value ) ? value : 0f;
		}
	}
}
