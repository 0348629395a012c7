/*
 * Wraps a MiniJSON-deserialised object, a string-keyed dictionary, and offers typed lookups by
 * key. Scalar getters return the caller's default when the key is missing, holds null, or its text
 * does not parse. List and dictionary getters return an empty collection when the key is absent,
 * and convert each element through its ToString text. GetField wraps a child dictionary in a new
 * reader, so a document is walked one level at a time. No member changes the wrapped dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

public class AOEJsonReader
{
    /// <summary>
    /// The wrapped object. It is null when the string constructor's root does not deserialise to a
    /// dictionary, or when GetField wrapped a value that is not an object.
    /// </summary>
    private Dictionary<string,System.Object> mJson;
    
    public AOEJsonReader(Dictionary<string,System.Object> json)
    {
        this.mJson = json;
    }
    
    public AOEJsonReader(string jsonString)
    {
        this.mJson = (Json.Deserialize(jsonString) as Dictionary<string,System.Object>);
    }
    
    /// <summary>
    /// Every other member dereferences mJson, so callers check this first.
    /// </summary>
    public bool IsNull
    {
        get
        {
            if (mJson == null)
                return true;
            return false;
        }
    }
    
    public bool HasField(string name)
    {
        return mJson.ContainsKey(name);
    }
    
    /// <summary>
    /// Returns null when the key is missing or holds JSON null. A present value that is not an
    /// object, such as a number or a list, instead yields a reader whose IsNull is true.
    /// </summary>
    public AOEJsonReader GetField(string name)
    {
        if (mJson.ContainsKey(name) && mJson[name] != null)
            return new AOEJsonReader(mJson[name] as Dictionary<string,System.Object>);
        return null;
    }
    
    /// <summary>
    /// A missing key gives a fresh empty list. A present key whose value is not a list, including
    /// JSON null, gives null because of the as cast.
    /// </summary>
    public List<System.Object> GetList(string name)
    {
        if (this.mJson.ContainsKey(name))
            return this.mJson[name] as List<System.Object>;
        
        return new List<System.Object>();
    }
    
    /// <summary>
    /// Each element is parsed from its text, so numbers the deserialiser stored as long or double
    /// and numeric strings both convert. A non-numeric element throws FormatException.
    /// </summary>
    public List<float> GetFloatList(string name)
    {
        List<System.Object> list = this.GetList(name);
        List<float> newList = new List<float>();
        foreach (System.Object val in list)
        {
            newList.Add(float.Parse(val.ToString()));
        }
        
        return newList;
    }
    
    /// <summary>
    /// bool.Parse accepts true or false in any case, so JSON booleans and the strings "true" and
    /// "false" both convert.
    /// </summary>
    public List<bool> GetBoolList(string name)
    {
        List<System.Object> list = this.GetList(name);
        List<bool> newList = new List<bool>();
        foreach (System.Object val in list)
        {
            newList.Add(bool.Parse(val.ToString()));
        }
        
        return newList;
        
    }
    
    /// <summary>
    /// Every value of the child object must parse as an int; a value such as 3.5 or a nested object
    /// throws FormatException.
    /// </summary>
    public Dictionary<string, int> GetDictionaryStringInt(string name)
    {
        Dictionary<string, int> retDict = new Dictionary<string, int>();
        if (mJson.ContainsKey(name) && mJson[name] != null)
        {
            Dictionary<string, System.Object> dict = mJson[name] as Dictionary<string,System.Object>;
            foreach (KeyValuePair<string, System.Object> keyVal in dict)
            {
                retDict.Add(keyVal.Key, int.Parse(keyVal.Value.ToString()));
            }
        }
        
        return retDict;
    }
    
    public Dictionary<string, float> GetDictionaryStringFloat(string name)
    {
        Dictionary<string, float> retDict = new Dictionary<string, float>();
        if (mJson.ContainsKey(name) && mJson[name] != null)
        {
            Dictionary<string, System.Object> dict = mJson[name] as Dictionary<string,System.Object>;
            foreach (KeyValuePair<string, System.Object> keyVal in dict)
            {
                retDict.Add(keyVal.Key, float.Parse(keyVal.Value.ToString()));
            }
        }
        
        return retDict;
    }
    
    public Dictionary<string, string> GetDictionaryStringString(string name)
    {
        Dictionary<string,System.String> retDict = new Dictionary<string, System.String>();
        if (mJson.ContainsKey(name) && mJson[name] != null)
        {
            Dictionary<string, System.Object> dict = mJson[name] as Dictionary<string,System.Object>;
            foreach (KeyValuePair<string, System.Object> keyVal in dict)
            {
                // JSON null values are kept as null entries rather than skipped.
                retDict.Add(keyVal.Key, keyVal.Value != null ? keyVal.Value.ToString() : null);
            }
        }
        
        return retDict;
    }
    
    public Dictionary<int, System.Object> GetDictionaryIntObject(string name)
    {
        Dictionary<int, System.Object> retDict = new Dictionary<int, System.Object>();
        if (mJson.ContainsKey(name) && mJson[name] != null)
        {
            Dictionary<string, System.Object> dict = mJson[name] as Dictionary<string,System.Object>;
            foreach (KeyValuePair<string, System.Object> keyVal in dict)
            {
                // Object keys are parsed as ints, so {"3": x} gives entry 3; a non-numeric key
                // throws.
                retDict.Add(int.Parse(keyVal.Key.ToString()), keyVal.Value);
            }
        }
        
        return retDict;
    }
    
    public List<int> GetIntList(string name)
    {
        List<System.Object> list = this.GetList(name);
        List<int> newList = new List<int>();
        foreach (System.Object val in list)
        {
            newList.Add(int.Parse(val.ToString()));
        }
        
        return newList;
    }
    
    public List<string> GetStringList(string name)
    {
        List<System.Object> list = this.GetList(name);
        List<string> newList = new List<string>();
        foreach (System.Object val in list)
        {
            newList.Add(val.ToString());
        }
        
        return newList;
    }
    
    /// <summary>
    /// Keys come back boxed as objects, in the dictionary's enumeration order.
    /// </summary>
    public List<System.Object> Getkeys()
    {
        List<System.Object> list = new List<System.Object>();
        foreach (string key in mJson.Keys)
        {
            list.Add(key);
        }
        return list;
    }
    
    public string GetString(string name, string defaultValue)
    {
        if (mJson.ContainsKey(name) && mJson[name] != null)
            return mJson[name].ToString();
        return defaultValue;
    }
    
    public bool GetBool(string name, bool defaultValue)
    {
        if (mJson.ContainsKey(name) && mJson[name] != null)
        {
            bool val = false;
            // Parsing the value's text means a JSON true (a boxed bool) and the string "true" both
            // succeed; anything else yields the default.
            if (bool.TryParse(mJson[name].ToString(), out val))
                return val;
            else
                return defaultValue;
        }
        return defaultValue;
    }
    
    public int GetInt(string name, int defaultValue)
    {
        if (mJson.ContainsKey(name) && mJson[name] != null)
        {
            int val = 0;
            // A fractional value such as 3.5 or a number outside int range fails TryParse, and the
            // default comes back instead of a truncated value.
            if (int.TryParse(mJson[name].ToString(), out val))
                return val;
            else
                return defaultValue;
        }
        return defaultValue;
    }    
  	
    public long GetLong(string name, long defaultValue)
    {
        if (mJson.ContainsKey(name) && mJson[name] != null)
        {
            long val = 0;
            // Same rule as GetInt with long range, which covers every integer MiniJSON stores as
            // long.
            if (long.TryParse(mJson[name].ToString(), out val))
                return val;
            else
                return defaultValue;
        }
        return defaultValue;
    }
    
    public float GetFloat(string name, float defaultValue)
    {
        if (mJson.ContainsKey(name) && mJson[name] != null)
        {
            float val = 0.0f;
            // A value stored as double is narrowed through its text, so magnitudes beyond float
            // range fall back to the default.
            if (float.TryParse(mJson[name].ToString(), out val))
                return val;
            else
                return defaultValue;
        }
        return defaultValue;
    }

    public double GetDouble(string name, double defaultValue)
    {
        if (mJson.ContainsKey(name) && mJson[name] != null)
        {
			double val = 0.0;
            if (double.TryParse(mJson[name].ToString(), out val))
                return val;
            else
                return defaultValue;
        }
        return defaultValue;
    }

}
