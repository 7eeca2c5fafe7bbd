// Stand-in for the Prime31 Twitter plug-in for Android: logs the calls.
using Prime31;

public class TwitterAndroid
{
	public static void init( string consumerKey, string consumerSecret )
	{
		P31Log.call( "TwitterAndroid.init", consumerKey, consumerSecret );
	}


	public static void postUpdateWithImage( string update, byte[] image )
	{
		P31Log.call( "TwitterAndroid.postUpdateWithImage", update, image );
	}
}
