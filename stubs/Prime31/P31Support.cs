// Stand-in for the Prime31 plug-ins' shared parts: P31Error (namespace Prime31), the P31RestKit namespace, and the helpers the stand-ins share (call log, next-frame answers, data-folder JSON).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
	/// <summary>The error a plug-in's failure event carries.</summary>
	public class P31Error
	{
		public string message;

		public P31Error( string message )
		{
			this.message = message;
		}

		public override string ToString()
		{
			return message;
		}
	}


	/// <summary>Logs each plug-in call as one line: Class.method(args).</summary>
	internal static class P31Log
	{
		internal static void call( string name, params object[] args )
		{
			var parts = new List<string>();
			foreach( var arg in args )
				parts.Add( format( arg ) );
			Debug.Log( name + "(" + string.Join( ", ", parts ) + ")" );
		}

		static readonly Dictionary<string, string> _lastAnswers = new Dictionary<string, string>();

		/// <summary>
		/// For state queries the game polls every frame (isSessionValid, isPlayerAuthenticated ...): logs
		/// "Class.method() -> answer" only when the answer differs from the last one logged. Returns the answer.
		/// </summary>
		internal static T query<T>( string name, T answer )
		{
			string text = format( answer );
			string last;
			if( !_lastAnswers.TryGetValue( name, out last ) || last != text )
			{
				_lastAnswers[name] = text;
				Debug.Log( name + "() -> " + text );
			}
			return answer;
		}

		static string format( object o )
		{
			if( o == null ) return "null";
			if( o is string s ) return s;
			if( o is bool b ) return b ? "true" : "false";
			if( o is byte[] bytes ) return "byte[" + bytes.Length + "]";
			if( o is IDictionary dict )
			{
				var parts = new List<string>();
				foreach( DictionaryEntry e in dict )
					parts.Add( format( e.Key ) + ": " + format( e.Value ) );
				return "{" + string.Join( ", ", parts ) + "}";
			}
			if( o is IEnumerable list )
			{
				var parts = new List<string>();
				foreach( var item in list )
					parts.Add( format( item ) );
				return "[" + string.Join( ", ", parts ) + "]";
			}
			return Convert.ToString( o, CultureInfo.InvariantCulture );
		}
	}


	/// <summary>
	/// Runs plug-in answers on the next frame, as the native side does (callers such as
	/// LoginManager subscribe only after the call).
	/// </summary>
	internal class P31Dispatcher : MonoBehaviour
	{
		static P31Dispatcher _instance;
		static readonly List<Action> _queue = new List<Action>();

		internal static void later( Action action )
		{
			if( _instance == null )
			{
				var go = new GameObject( "Prime31Dispatcher" );
				DontDestroyOnLoad( go );
				_instance = go.AddComponent<P31Dispatcher>();
			}
			_queue.Add( action );
		}

		void Update()
		{
			if( _queue.Count == 0 )
				return;
			var batch = _queue.ToArray();
			_queue.Clear();
			foreach( var action in batch )
				action();
		}
	}


	/// <summary>JSON conversion shared by MiniJSON and the data-folder files (facebook.json, gamecenter.json).</summary>
	internal static class P31Json
	{
		/// <summary>legacy: objects become Hashtable and arrays ArrayList (MiniJSON); otherwise Dictionary&lt;string, object&gt; and List&lt;object&gt; (Facebook results).</summary>
		internal static object decode( string json, bool legacy )
		{
			if( json == null )
				return null;
			try
			{
				using( var doc = JsonDocument.Parse( json ) )
					return convert( doc.RootElement, legacy );
			}
			catch( JsonException )
			{
				return null;
			}
		}

		static object convert( JsonElement e, bool legacy )
		{
			switch( e.ValueKind )
			{
				case JsonValueKind.Object:
					if( legacy )
					{
						var table = new Hashtable();
						foreach( var p in e.EnumerateObject() )
							table[p.Name] = convert( p.Value, legacy );
						return table;
					}
					var dict = new Dictionary<string, object>();
					foreach( var p in e.EnumerateObject() )
						dict[p.Name] = convert( p.Value, legacy );
					return dict;
				case JsonValueKind.Array:
					if( legacy )
					{
						var array = new ArrayList();
						foreach( var item in e.EnumerateArray() )
							array.Add( convert( item, legacy ) );
						return array;
					}
					var list = new List<object>();
					foreach( var item in e.EnumerateArray() )
						list.Add( convert( item, legacy ) );
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		internal static string dataFilePath( string fileName )
		{
			return Path.Combine( Application.persistentDataPath, fileName );
		}

		/// <summary>The file's top object, or null when the file is missing or not a JSON object.</summary>
		internal static Dictionary<string, object> readDataFile( string fileName )
		{
			string path = dataFilePath( fileName );
			if( !File.Exists( path ) )
				return null;
			return decode( File.ReadAllText( path ), false ) as Dictionary<string, object>;
		}
	}
}


namespace P31RestKit
{
	// FacebookTournament.cs imports this namespace but uses nothing from it; this type only makes the namespace exist.
	internal static class P31RestKitNamespace
	{
	}
}
