// Stand-in for the Prime31 Twitter plug-in for Android: logs the call.
using Prime31;

public class TwitterAndroid
{
	public static void init( string consumerKey, string consumerSecret )
	{
		P31Log.call( "TwitterAndroid.init", consumerKey, consumerSecret );
	}
}
