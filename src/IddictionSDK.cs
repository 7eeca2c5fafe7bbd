/*
 * Wraps a native promotions library through P/Invoke. Most public static methods forward straight
 * to one exported function. Callbacks follow a fixed pattern: the caller's managed handler goes
 * into a static field, native code receives a static proxy delegate, and the proxy calls the
 * stored handler if one is set. Each kind of callback has a single slot, so a later call replaces
 * the handler stored by an earlier one. The context pointer is always passed as IntPtr.Zero and
 * ignored on return.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using AOT;


public class IddictionSDK {

#region Enums

	/// <summary>
	/// The values are implicit, counting from 0 in declaration order, and must match the numbers
	/// native code sends. Reordering or inserting members changes that mapping.
	/// </summary>
	public enum PromotionsEventType : uint {
		PromotionWillOpen,
		PromotionDidOpen,
		PromotionWillClose,
		PromotionDidClose,
		PromotionWillLoad,
		PromotionDidLoad,
		PromotionDidFailLoading,	
		PromotionGridWillOpen,
		PromotionGridDidOpen,
		PromotionGridWillClose,
		PromotionGridDidClose,
		PromotionGridWillShowHandle,
		PromotionGridDidShowHandle,
		PromotionGridWillHideHandle,
		PromotionGridDidHideHandle,
		PromotionGridWillLoad,
		PromotionGridDidLoad,
		PromotionGridDidFailLoading,
		PromotionGridWillBeginDragging,
		PromotionGridDidEndDragging,
	}

#endregion
	
#region PInvoke Declarations

	/// <summary>
	/// Library name used by every import below.
	/// </summary>
	private const string __DLLNAME = "IddictionSDK";

	/// <summary>
	/// These private delegates mirror the native callback signatures that native code calls back
	/// through.
	/// </summary>
	private delegate void idd_completion_callback_t(IntPtr context);
	private delegate void idd_error_callback_t(string error, IntPtr context);
	private delegate void idd_event_callback_t(PromotionsEventType eventType, IntPtr context);

	/// <summary>
	/// LPStr marshals the id and secret as null-terminated narrow strings. The callback is passed
	/// as a raw function pointer.
	/// </summary>
	[DllImport(__DLLNAME)] static extern void IDDInitialize([In, MarshalAs(UnmanagedType.LPStr)] string appID, [In, MarshalAs(UnmanagedType.LPStr)] string appSecret, [In, MarshalAs(UnmanagedType.FunctionPtr)] idd_error_callback_t callback, IntPtr context);
	[DllImport(__DLLNAME)] [return: MarshalAs(UnmanagedType.LPStr)] static extern string IDDGetAppID();
	[DllImport(__DLLNAME)] [return: MarshalAs(UnmanagedType.LPStr)] static extern string IDDGetAppSecret();
	[DllImport(__DLLNAME)] [return: MarshalAs(UnmanagedType.LPStr)] static extern string IDDGetSessionID();
	/// <summary>
	/// U1 reads the result as a single byte, matching a one-byte C bool rather than the four-byte
	/// default.
	/// </summary>
	[DllImport(__DLLNAME)] [return: MarshalAs(UnmanagedType.U1)] static extern bool IDDIsInitialized();
	[DllImport(__DLLNAME)] [return: MarshalAs(UnmanagedType.LPStr)] static extern string IDDInitializationError();
	
	[DllImport(__DLLNAME)] static extern void IDDSetPromotionsEventHandler([In, MarshalAs(UnmanagedType.FunctionPtr)] idd_event_callback_t callback, IntPtr context);
	[DllImport(__DLLNAME)] static extern void IDDDefaultPromotions();
	[DllImport(__DLLNAME)] static extern void IDDInitializePromotions();
	[DllImport(__DLLNAME)] static extern void IDDPresentInterstitial([In, MarshalAs(UnmanagedType.FunctionPtr)] idd_completion_callback_t callback, IntPtr context);
	[DllImport(__DLLNAME)] static extern void IDDDismissInterstitial();
	[DllImport(__DLLNAME)] [return: MarshalAs(UnmanagedType.U1)] static extern bool IDDIsInterstitialOpen();
	[DllImport(__DLLNAME)] [return: MarshalAs(UnmanagedType.U1)] static extern bool IDDIsInterstitialAvailable();
	
	[DllImport(__DLLNAME)] static extern void IDDPresentPullableGrid([In, MarshalAs(UnmanagedType.U1)] bool openAutomatically, [In, MarshalAs(UnmanagedType.FunctionPtr)] idd_completion_callback_t callback, IntPtr context);
	[DllImport(__DLLNAME)] static extern void IDDPresentGrid([In, MarshalAs(UnmanagedType.FunctionPtr)] idd_completion_callback_t callback, IntPtr context);
	[DllImport(__DLLNAME)] static extern void IDDDismissGrid();
	[DllImport(__DLLNAME)] static extern void IDDShowGridPullHandle([In, MarshalAs(UnmanagedType.U1)] bool bounce);
	[DllImport(__DLLNAME)] static extern void IDDHideGridPullHandle();
	[DllImport(__DLLNAME)] [return: MarshalAs(UnmanagedType.U1)] static extern bool IDDIsGridOpen();
	[DllImport(__DLLNAME)] [return: MarshalAs(UnmanagedType.U1)] static extern bool IDDIsGridVisible();
	[DllImport(__DLLNAME)] [return: MarshalAs(UnmanagedType.U1)] static extern bool IDDIsGridAvailable();

#endregion
	
#region Delegates

	public delegate void ErrorCompletionHandler(string error);
	public delegate void GenericCompletionHandler();
	public delegate void PromotionsEventHandler(PromotionsEventType eventType);

#endregion
	
#region Core
	
	/// <summary>
	/// Single slot for the handler that the proxy below forwards to.
	/// </summary>
	private static ErrorCompletionHandler _pinvoke_Initialize_completionHandler;

	[MonoPInvokeCallback(typeof(idd_error_callback_t))]
	private static void _pinvoke_proxy_Initialize_completionHandler(string error, IntPtr context) {
	    if(_pinvoke_Initialize_completionHandler != null) {
	    	_pinvoke_Initialize_completionHandler(error);
		}
	}
	
	// Each delegate handed to native code is kept in a static field, so it is not collected while
	// native code may still call it.
	private static readonly idd_error_callback_t _pinvoke_Initialize_callback = new idd_error_callback_t(_pinvoke_proxy_Initialize_completionHandler);

	/// <summary>
	/// The handler is stored before the native call, so a callback made during IDDInitialize still
	/// finds it.
	/// </summary>
	public static void Initialize(string appID, string appSecret, ErrorCompletionHandler completionHandler) {
		_pinvoke_Initialize_completionHandler = completionHandler;
		IDDInitialize(appID, appSecret, _pinvoke_Initialize_callback, IntPtr.Zero);
    }
	
	public static string GetAppID() { return IDDGetAppID(); }
	public static string GetAppSecret() { return IDDGetAppSecret(); }
	public static string GetSessionID() { return IDDGetSessionID(); }
	public static bool IsInitialized() { return IDDIsInitialized(); }
	public static string InitializationError() { return IDDInitializationError(); }
	
#endregion
	
#region Promotions

	/// <summary>
	/// Single slot for the promotions event handler. Setting a new one replaces the old one.
	/// </summary>
	private static PromotionsEventHandler _pinvoke_SetPromotionsEventHandler_eventHandler;

	[MonoPInvokeCallback(typeof(idd_event_callback_t))]
	private static void _pinvoke_proxy_SetPromotionsEventHandler_eventHandler(PromotionsEventType eventType, IntPtr context) {
	    if(_pinvoke_SetPromotionsEventHandler_eventHandler != null) {
	    	_pinvoke_SetPromotionsEventHandler_eventHandler(eventType);
		}
	}
	
	private static readonly idd_event_callback_t _pinvoke_SetPromotionsEventHandler_callback = new idd_event_callback_t(_pinvoke_proxy_SetPromotionsEventHandler_eventHandler);

	/// <summary>
	/// Every event type is routed through the same proxy into this one handler.
	/// </summary>
	public static void SetPromotionsEventHandler(PromotionsEventHandler eventHandler) {
		_pinvoke_SetPromotionsEventHandler_eventHandler = eventHandler;
		IDDSetPromotionsEventHandler(_pinvoke_SetPromotionsEventHandler_callback, IntPtr.Zero);
    }
	
	/// <summary>
	/// Returns the managed handler stored here, not anything read back from native code.
	/// </summary>
	public static PromotionsEventHandler GetPromotionsEventHandler() { return _pinvoke_SetPromotionsEventHandler_eventHandler; }
	
	public static void DefaultPromotions() { IDDDefaultPromotions(); }
	public static void InitializePromotions() { IDDInitializePromotions(); }
	
	/// <summary>
	/// Single slot for the interstitial's dismiss handler.
	/// </summary>
	private static GenericCompletionHandler _pinvoke_PresentInterstitial_dismissCompletionHandler;

	[MonoPInvokeCallback(typeof(idd_completion_callback_t))]
	private static void _pinvoke_proxy_PresentInterstitial_dismissCompletionHandler(IntPtr context) {
	    if(_pinvoke_PresentInterstitial_dismissCompletionHandler != null) {
	    	_pinvoke_PresentInterstitial_dismissCompletionHandler();
		}
	}
	
	private static readonly idd_completion_callback_t _pinvoke_PresentInterstitial_callback = new idd_completion_callback_t(_pinvoke_proxy_PresentInterstitial_dismissCompletionHandler);

	/// <summary>
	/// If this is called again before the first interstitial is dismissed, the first caller's
	/// handler is replaced and never runs.
	/// </summary>
	public static void PresentInterstitial(GenericCompletionHandler dismissCompletionHandler) {
		_pinvoke_PresentInterstitial_dismissCompletionHandler = dismissCompletionHandler;
		IDDPresentInterstitial(_pinvoke_PresentInterstitial_callback, IntPtr.Zero);
    }
	
	public static void DismissInterstitial() { IDDDismissInterstitial(); }
	public static bool IsInterstitialOpen() { return IDDIsInterstitialOpen(); }
	public static bool IsInterstitialAvailable() { return IDDIsInterstitialAvailable(); }
	
	private static GenericCompletionHandler _pinvoke_PresentPullableGrid_dismissCompletionHandler;

	[MonoPInvokeCallback(typeof(idd_completion_callback_t))]
	private static void _pinvoke_proxy_PresentPullableGrid_dismissCompletionHandler(IntPtr context) {
	    if(_pinvoke_PresentPullableGrid_dismissCompletionHandler != null) {
	    	_pinvoke_PresentPullableGrid_dismissCompletionHandler();
		}
	}
	
	private static readonly idd_completion_callback_t _pinvoke_PresentPullableGrid_callback = new idd_completion_callback_t(_pinvoke_proxy_PresentPullableGrid_dismissCompletionHandler);

	/// <summary>
	/// The grid presented here has its own handler slot, separate from the interstitial's and
	/// PresentGrid's.
	/// </summary>
	public static void PresentPullableGrid(bool openAutomatically, GenericCompletionHandler dismissCompletionHandler) {
		_pinvoke_PresentPullableGrid_dismissCompletionHandler = dismissCompletionHandler;
		IDDPresentPullableGrid(openAutomatically, _pinvoke_PresentPullableGrid_callback, IntPtr.Zero);
    }

	private static GenericCompletionHandler _pinvoke_PresentGrid_dismissCompletionHandler;

	[MonoPInvokeCallback(typeof(idd_completion_callback_t))]
	private static void _pinvoke_proxy_PresentGrid_dismissCompletionHandler(IntPtr context) {
	    if(_pinvoke_PresentGrid_dismissCompletionHandler != null) {
	    	_pinvoke_PresentGrid_dismissCompletionHandler();
		}
	}
	
	private static readonly idd_completion_callback_t _pinvoke_PresentGrid_callback = new idd_completion_callback_t(_pinvoke_proxy_PresentGrid_dismissCompletionHandler);

	/// <summary>
	/// This works the same way as PresentPullableGrid, but without the automatic-open flag.
	/// </summary>
	public static void PresentGrid(GenericCompletionHandler dismissCompletionHandler) {
		_pinvoke_PresentGrid_dismissCompletionHandler = dismissCompletionHandler;
		IDDPresentGrid(_pinvoke_PresentGrid_callback, IntPtr.Zero);
    }
	
	public static void DismissGrid() { IDDDismissGrid(); }
	public static void ShowGridPullHandle(bool bounce) { IDDShowGridPullHandle(bounce); }
	public static void HideGridPullHandle() { IDDHideGridPullHandle(); }
	public static bool IsGridOpen() { return IDDIsGridOpen(); }
	public static bool IsGridVisible() { return IDDIsGridVisible(); }
	public static bool IsGridAvailable() { return IDDIsGridAvailable(); }

#endregion
}
