using UnityEngine;

/// <summary>
/// What the device is and can do. This build runs on a desktop host: an Android-like platform
/// with a fast, working network, and the screen size of UnityEngine.Screen.
/// </summary>
public static class Device
{
	public static DevicePlatform platform
	{
		get { return DevicePlatform.ANDROID; }
	}

	public static float screenWidth
	{
		get { return Screen.width; }
	}

	public static float screenHeight
	{
		get { return Screen.height; }
	}

	/// <summary>
	/// Width over height: 640x960 gives 0.667.
	/// </summary>
	public static float aspectRatio
	{
		get { return screenWidth / screenHeight; }
	}

	/// <summary>
	/// True when the shorter screen side has 768 pixels or more.
	/// </summary>
	public static bool isTablet()
	{
		return Mathf.Min(Screen.width, Screen.height) >= 768;
	}

	/// <summary>
	/// True when the shorter screen side has 640 pixels or more.
	/// </summary>
	public static bool isRetina()
	{
		return Mathf.Min(Screen.width, Screen.height) >= 640;
	}

	public static bool isCPUBound()
	{
		return false;
	}

	public static bool isSlowLoading()
	{
		return false;
	}

	/// <summary>
	/// Whether the device may use the internet at all.
	/// </summary>
	public static bool isInternetCapable()
	{
		return true;
	}

	public static bool isInternetConnected()
	{
		return true;
	}

	/// <summary>
	/// Whether the connection state is known yet.
	/// </summary>
	public static bool isInternetDetermined()
	{
		return true;
	}

	public static bool isInternetFast()
	{
		return true;
	}
}
