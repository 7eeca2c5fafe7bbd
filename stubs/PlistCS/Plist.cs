// Stand-in for the PlistCS property-list reader: parsing is handed on to the plist-cil package and
// its NSObject tree is turned into plain .NET values.
using System;
using System.Collections.Generic;
using System.Text;
using Claunia.PropertyList;

namespace PlistCS
{
	public static class Plist
	{
		/// <summary>
		/// Parses plist text: dict → Dictionary&lt;string,object&gt;, array → List&lt;object&gt;,
		/// string → string, integer → int (long when out of int range), real → double, true/false → bool,
		/// date → DateTime, data → byte[].
		/// </summary>
		public static object readPlistSource(string source)
		{
			return Convert(PropertyListParser.Parse(Encoding.UTF8.GetBytes(source)));
		}

		static object Convert(NSObject obj)
		{
			if (obj == null)
				return null;
			NSDictionary dict = obj as NSDictionary;
			if (dict != null)
			{
				Dictionary<string, object> result = new Dictionary<string, object>();
				foreach (KeyValuePair<string, NSObject> pair in dict)
					result[pair.Key] = Convert(pair.Value);
				return result;
			}
			NSArray array = obj as NSArray;
			if (array != null)
			{
				List<object> result = new List<object>();
				foreach (NSObject item in array)
					result.Add(Convert(item));
				return result;
			}
			NSNumber number = obj as NSNumber;
			if (number != null)
			{
				if (number.isBoolean())
					return number.ToBool();
				if (number.isInteger())
				{
					long value = number.ToLong();
					if (value >= int.MinValue && value <= int.MaxValue)
						return (int)value;
					return value;
				}
				return number.ToDouble();
			}
			NSString str = obj as NSString;
			if (str != null)
				return str.Content;
			NSDate date = obj as NSDate;
			if (date != null)
				return date.Date;
			NSData data = obj as NSData;
			if (data != null)
				return data.Bytes;
			return obj.ToObject();
		}
	}
}
