/*
 * A Hashtable with typed getters and setters for string-keyed data. Getters convert the stored
 * value when they can and otherwise fall back to a default. The object, list and nested-dictionary
 * getters also replace the stored entry with the converted form, so later reads return that same
 * instance. DebugDump logs the whole tree, indented one tab per nesting level.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Properties : Hashtable
{
    public Properties() : base() {}
    public Properties(IDictionary properties) : base(properties) {}

    /** Bool Helpers **/
    public void SetBool(string name, bool value)
    {
        this[name] = value;
    }
    public bool GetBool(string name)
    {
        return this.GetBool(name, false);
    }
    public bool GetBool(string name, bool defaultValue)
    {
        // Hashtable's indexer returns null for a missing key, and null is not IConvertible, so a
        // missing key gives the default. A stored string such as "true" converts, while "yes"
        // throws FormatException.
        object value = this[name];
        return (value is IConvertible) ?
            ((IConvertible)value).ToBoolean(NumberFormatInfo.InvariantInfo) :
            defaultValue ;
    }

    /** Integer Helpers **/
    public void SetInt(string name, int value)
    {
        this[name] = value;
    }
    public int GetInt(string name)
    {
        return this.GetInt(name, 0);
    }
    public int GetInt(string name, int defaultValue)
    {
        object value = this[name];
        // Strings are parsed with invariant culture, so "42" gives 42. A stored double is rounded
        // to the nearest even value, so 2.5 gives 2.
        return (value is IConvertible) ?
            ((IConvertible)value).ToInt32(NumberFormatInfo.InvariantInfo) :
            defaultValue;
    }

    /** Float Helpers **/
    public void SetFloat(string name, float value)
    {
        this[name] = (double)value;
    }
    public float GetFloat(string name)
    {
        return this.GetFloat(name, 0);
    }
    public float GetFloat(string name, float defaultValue)
    {
        object value = this[name];
        return (value is IConvertible) ?
            (float)((IConvertible)value).ToDouble(NumberFormatInfo.InvariantInfo) :
            defaultValue;
    }

    /** String Helpers **/
    public void SetString(string name, string value)
    {
        this[name] = value;
    }
    public string GetString(string name)
    {
        return GetString(name, string.Empty);
    }
    public string GetString(string name, string defaultValue)
    {
        object value = this[name];
        // Only an actual string is returned; a stored number gives the default rather than its
        // text.
        return value is string ? (string)value : defaultValue;
    }

    /** Object Helpers **/
    public void SetObject(string name, object value)
    {
        this[name] = value;
    }
    public T GetObject<T>(string name)
    {
        return this.GetObject<T>(name, default(T));
    }

    private T BuildValue<T>(object value, string name)
    {
        // A plain dictionary requested as Properties gets wrapped. When it came from a named key,
        // the wrapper replaces it, so later reads and edits share one Properties.
        if (typeof(T) == typeof(Properties) && !(value is Properties) && value is IDictionary)
        {
            Properties dictionary = new Properties((IDictionary)value);

            if (name != null)
                this[name] = dictionary;

            return (T)(object)dictionary;
        }

        // Is the type of the value explictly what we are here for
        if (typeof(T).IsAssignableFrom(value.GetType()))
            return (T)value;

        // A value of another type gives default(T) rather than throwing; for example, a long
        // requested as int gives 0.
        return default(T);
    }

    public T GetObject<T>(string name, T defaultValue)
    {
        object value = this[name];
        // A missing key or a null value gives defaultValue, but a present value of the wrong type
        // gives default(T) instead of defaultValue.
        return (value != null) ? BuildValue<T>(value,name) : defaultValue ;
    }

    /** List Helpers **/
    public List<T> GetList<T>(string name)
    {
        IList source = GetObject<IList>(name);
        if (source != null)
        {
            // A list that is already typed is returned as is. Otherwise each element is converted,
            // and the converted list replaces the stored one.
            if (source is List<T>)
                return (List<T>)source;

            List<T> list = new List<T>();
            foreach (object value in source)
            {
                // Passing no name stops nested dictionaries from being written back under the
                // list's key. Elements that cannot be converted become default(T) entries rather
                // than being dropped.
                T o = BuildValue<T>(value,null);
                list.Add(o);
            }
            this[name] = list;
            return list;
        }
        return new List<T>();
    }

    /** Dictionary Helpers **/
    public Dictionary<string,object> GetDictionary(string name)
    {
        Dictionary<string,object> value = GetObject<Dictionary<string,object>>(name);
        if (value != null)
            return value;
        return new Dictionary<string, object>();
    }

    /** Properties Helpers **/  
    public Properties GetProperties(string name)
    {
        // A missing key, or a value that cannot become Properties, logs a warning and returns a
        // fresh Properties that is not stored, so edits to it are lost.
        if (!ContainsKey(name))
        {
            Debug.LogWarning("Attempting to load missing properties. [" + name + "]");
            return new Properties();
        }

        Properties value = GetObject<Properties>(name);
        if (value != null)
        {
            return value;
        }

        Debug.LogWarning("Attempting to load null properties. [" + name + "]");
        return new Properties();
    }

    /** Dump Helpers **/
    public void DebugDump()
    {
        Debug.Log("<-------------------------------->");
        DebugDump(this, 0);
        Debug.Log(">--------------------------------<");
    }

    private void DebugDump(ICollection collection, int tabs)
    {
        string tabString = string.Empty;
        for (int i = 0; i < tabs; i++)
        {
            tabString += "\t";
        }

        if (collection is IDictionary)
        {
            IDictionary dictionary = (IDictionary)collection;
            foreach (string key in dictionary.Keys)
            {
                object value = dictionary[key];
                Debug.Log(tabString + key + ": " + value);
                // Strings are not ICollection, so recursion stops at them; nested dictionaries and
                // lists are printed one tab deeper.
                if (value is ICollection)
                {
                    DebugDump((ICollection)value, tabs + 1);
                }
            }
        }
        else if (collection is IList)
        {
            IList list = (IList)collection;
            for (int i = 0; i < list.Count; i++)
            {
                object value = list[i];
                Debug.Log(tabString + i + ": " + value);
                if (value is ICollection)
                {
                    DebugDump((ICollection)value, tabs + 1);
                }
            }
        }
    }
}
