// Stand-in for MiniJSON as bundled with the Prime31 plug-ins: jsonDecode gives Hashtable / ArrayList / double / string / bool / null; the work is done by System.Text.Json.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using Prime31;

public class MiniJSON
{
	/// <summary>Objects become Hashtable, arrays ArrayList, numbers double; null when the text is not JSON.</summary>
	public static object jsonDecode( string json )
	{
		return P31Json.decode( json, true );
	}


	/// <summary>IDictionary becomes an object (keys by ToString), IList/arrays an array; numbers, strings, bools and null as such; anything else as its ToString.</summary>
	public static string jsonEncode( object json )
	{
		var stream = new MemoryStream();
		var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		using( var writer = new Utf8JsonWriter( stream, options ) )
			write( writer, json );
		return Encoding.UTF8.GetString( stream.ToArray() );
	}


	static void write( Utf8JsonWriter writer, object value )
	{
		switch( value )
		{
			case null:
				writer.WriteNullValue();
				break;
			case string s:
				writer.WriteStringValue( s );
				break;
			case bool b:
				writer.WriteBooleanValue( b );
				break;
			case char c:
				writer.WriteStringValue( c.ToString() );
				break;
			case Enum e:
				writer.WriteStringValue( e.ToString() );
				break;
			case float f:
				if( float.IsFinite( f ) ) writer.WriteNumberValue( f ); else writer.WriteNullValue();
				break;
			case double d:
				if( double.IsFinite( d ) ) writer.WriteNumberValue( d ); else writer.WriteNullValue();
				break;
			case decimal m:
				writer.WriteNumberValue( m );
				break;
			case sbyte or byte or short or ushort or int or uint or long:
				writer.WriteNumberValue( Convert.ToInt64( value ) );
				break;
			case ulong u:
				writer.WriteNumberValue( u );
				break;
			case IDictionary dict:
				writer.WriteStartObject();
				foreach( DictionaryEntry entry in dict )
				{
					writer.WritePropertyName( entry.Key.ToString() );
					write( writer, entry.Value );
				}
				writer.WriteEndObject();
				break;
			case IList list:
				writer.WriteStartArray();
				foreach( var item in list )
					write( writer, item );
				writer.WriteEndArray();
				break;
			default:
				writer.WriteStringValue( value.ToString() );
				break;
		}
	}
}
