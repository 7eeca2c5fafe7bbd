// Stand-in for the Prime31 Google In-App Billing (v3) plug-in: logs each call and answers unpaid through GoogleIABManager's events (no purchases owned, purchases fail).
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class GoogleIAB
{
	/// <summary>
	/// Test hook: when true, purchaseProduct answers succeeded. Only a test's own call may set it;
	/// no game, host or stand-in code sets it.
	/// </summary>
	public static bool TestPurchaseSucceeds = false;

	// Purchases made through the test hook and not yet consumed, per data folder (one device each).
	static readonly Dictionary<string, List<GooglePurchase>> _ownedByDevice = new Dictionary<string, List<GooglePurchase>>();

	static List<GooglePurchase> _owned
	{
		get
		{
			List<GooglePurchase> owned;
			if( !_ownedByDevice.TryGetValue( Application.persistentDataPath, out owned ) )
				_ownedByDevice[Application.persistentDataPath] = owned = new List<GooglePurchase>();
			return owned;
		}
	}
	static int _orderCount;


	/// <summary>Answers billingSupportedEvent.</summary>
	public static void init( string publicKey )
	{
		P31Log.call( "GoogleIAB.init", publicKey );
		P31Dispatcher.later( GoogleIABManager.onBillingSupported );
	}


	public static void setAutoVerifySignatures( bool shouldVerify )
	{
		P31Log.call( "GoogleIAB.setAutoVerifySignatures", shouldVerify );
	}


	public static void unbindService()
	{
		P31Log.call( "GoogleIAB.unbindService" );
	}


	/// <summary>Answers queryInventorySucceededEvent with the owned purchases (none unless a test purchase was made) and one GoogleSkuInfo per sku asked for.</summary>
	public static void queryInventory( string[] skus )
	{
		P31Log.call( "GoogleIAB.queryInventory", skus );
		var purchases = new List<GooglePurchase>( _owned );
		var infos = new List<GoogleSkuInfo>();
		foreach( var sku in skus ?? new string[0] )
			infos.Add( new GoogleSkuInfo { productId = sku } );
		P31Dispatcher.later( () => GoogleIABManager.onQueryInventorySucceeded( purchases, infos ) );
	}


	/// <summary>Answers purchaseFailedEvent, or purchaseSucceededEvent when TestPurchaseSucceeds is set.</summary>
	public static void purchaseProduct( string sku )
	{
		P31Log.call( "GoogleIAB.purchaseProduct", sku );
		if( !TestPurchaseSucceeds )
		{
			P31Dispatcher.later( () => GoogleIABManager.onPurchaseFailed( "Billing is not available: no payment made for " + sku ) );
			return;
		}

		_orderCount++;
		string orderId = "test-order-" + _orderCount;
		string token = "test-token-" + _orderCount;
		var purchase = new GooglePurchase
		{
			productId = sku,
			originalJson = MiniJSON.jsonEncode( new System.Collections.Hashtable
			{
				{ "orderId", orderId },
				{ "productId", sku },
				{ "purchaseState", 0 },
				{ "purchaseToken", token },
			} ),
			signature = "test-signature"
		};
		_owned.Add( purchase );
		P31Dispatcher.later( () => GoogleIABManager.onPurchaseSucceeded( purchase ) );
	}


	/// <summary>Answers consumePurchaseSucceededEvent for an owned sku, consumePurchaseFailedEvent otherwise.</summary>
	public static void consumeProduct( string sku )
	{
		P31Log.call( "GoogleIAB.consumeProduct", sku );
		var purchase = _owned.Find( p => p.productId == sku );
		if( purchase == null )
		{
			P31Dispatcher.later( () => GoogleIABManager.onConsumePurchaseFailed( "Item not owned: " + sku ) );
			return;
		}
		_owned.Remove( purchase );
		P31Dispatcher.later( () => GoogleIABManager.onConsumePurchaseSucceeded( purchase ) );
	}
}


/// <summary>Stand-in for the plug-in's event manager; the events are raised by GoogleIAB on the next frame.</summary>
public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void onBillingSupported() { billingSupportedEvent?.Invoke(); }
	internal static void onQueryInventorySucceeded( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus ) { queryInventorySucceededEvent?.Invoke( purchases, skus ); }
	internal static void onPurchaseSucceeded( GooglePurchase purchase ) { purchaseSucceededEvent?.Invoke( purchase ); }
	internal static void onPurchaseFailed( string error ) { purchaseFailedEvent?.Invoke( error ); }
	internal static void onConsumePurchaseSucceeded( GooglePurchase purchase ) { consumePurchaseSucceededEvent?.Invoke( purchase ); }
	internal static void onConsumePurchaseFailed( string error ) { consumePurchaseFailedEvent?.Invoke( error ); }
}


public class GooglePurchase
{
	public string productId;
	public string originalJson;
	public string signature;
}


public class GoogleSkuInfo
{
	public string productId;
}
