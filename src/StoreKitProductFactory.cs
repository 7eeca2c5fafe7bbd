/// <summary>
/// Builds a StoreKitProduct from a Properties record, reading sku, title, description and price and
/// leaving the currency symbol empty.
/// </summary>
public class StoreKitProductFactory {
	public StoreKitProductFactory() {
	}
	public StoreKitProduct FromProperties(Properties properties) {
		return new StoreKitProduct {
			productIdentifier = properties.GetString("sku"),
			title = properties.GetString("title"),
			description = properties.GetString("description"),
			currencySymbol = string.Empty,
			price = properties.GetString("price")
		};
	}
}
