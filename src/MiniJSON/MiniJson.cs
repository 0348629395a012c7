/*
 * Wraps a string-keyed Dictionary<string, object> so values can be added and read back by type,
 * and turned to or from JSON text through Json.Serialize and Json.Deserialize. Vectors and
 * quaternions are stored as nested dictionaries with x, y, z and w entries, and the getters
 * rebuild them from that shape, so a value written with AddVector3 reads back with GetVector3.
 * Every getter returns its default when the key is absent. The getters rely on MiniJSONUtility to
 * turn boxed values, whether added directly or produced by parsing, into the requested type
 * without throwing.
 */
using System.Collections.Generic              ;

namespace MiniJSON
{
	/// <summary>
	/// 辞書クラス.
	/// JSONはserverの辞書クラスをガワだけglobalに真似て作ってみました。
	/// </summary>
	public class MiniJsonDictionary
	{
		public MiniJsonDictionary()
		{
			data = new Dictionary<string, object>();
		}

		public MiniJsonDictionary( int capacity )
		{
			data = new Dictionary<string, object>(capacity);
		}

		public MiniJsonDictionary(Dictionary<string,object> dictionary)
		{
			// Copies the entries into a new dictionary, so adding or removing keys later does not
			// affect the caller's dictionary, but nested lists and dictionaries are still shared.
			data = new Dictionary<string, object>(dictionary);
		}

		public MiniJsonDictionary(string json)
		{
			// Only Deserialize sets data here, so if the text's root is not a JSON object, data
			// ends up null and every later Add or Get call depends on that.
			Deserialize(json);
		}

		/// <summary>
		/// The getter returns the live dictionary, so callers can change it directly, and every
		/// getter and Add method works on whatever is there.
		/// </summary>
		public Dictionary<string, object> data
		{
			get;
			private set;
		}

		// Add Methods

		public void AddBool( string key, bool value )
		{
			// Each Add method uses Dictionary.Add, so a key that already exists throws
			// ArgumentException instead of replacing the value.
			data.Add(key,value);
		}

		public void AddInt( string key, int value )
		{
			data.Add(key,value);
		}

		public void AddFloat( string key, float value )
		{
			data.Add(key,value);
		}

		public void AddString( string key, string value )
		{
			data.Add(key,value);
		}

		public void AddVector2( string key, UnityEngine.Vector2 value )
		{
			// Stored as a nested dictionary keyed "x" and "y" so it serializes as a JSON object
			// and GetVector2 can read it back; e.g. (1.5, -2) becomes {"x":1.5,"y":-2}.
			Dictionary<string, object> vecValue = new Dictionary<string, object>();
			vecValue.Add("x", value.x);
			vecValue.Add("y", value.y);
			data.Add(key, vecValue);
		}

		public void AddVector3( string key, UnityEngine.Vector3 value )
		{
			Dictionary<string, object> vecValue = new Dictionary<string, object>();
			vecValue.Add("x", value.x);
			vecValue.Add("y", value.y);
			vecValue.Add("z", value.z);
			data.Add(key, vecValue);
		}

		public void AddVector4( string key, UnityEngine.Vector4 value )
		{
			Dictionary<string, object> vecValue = new Dictionary<string, object>();
			vecValue.Add("x", value.x);
			vecValue.Add("y", value.y);
			vecValue.Add("z", value.z);
			vecValue.Add("w", value.w);
			data.Add(key, vecValue);
		}

		public void AddQuaternion( string key, UnityEngine.Quaternion value )
		{
			Dictionary<string, object> vecValue = new Dictionary<string, object>();
			vecValue.Add("x", value.x);
			vecValue.Add("y", value.y);
			vecValue.Add("z", value.z);
			vecValue.Add("w", value.w);
			data.Add(key, vecValue);
		}

		// LIST
		public void AddList( string key, List<object> value )
		{
			data.Add(key, value);
		}

		public void AddDictionary( string key, MiniJsonDictionary value )
		{
			// Stores the inner dictionary itself rather than a copy, so later changes to value
			// still show up here and in the serialized output.
			data.Add(key, value.data);
		}


		// Get

		public bool GetBool( string key, bool defaultValue = false )
		{
            // ContainsKey guards the indexer, which would throw KeyNotFoundException on a missing
            // key; the default is returned only in that case, while a present but non-bool value
            // yields false from ObjectToBool.
            if( data.ContainsKey(key) ) {
                return MiniJSONUtility.ObjectToBool(data[key]);
            }
            return defaultValue;
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            if (data.ContainsKey(key))
            {
                return MiniJSONUtility.ObjectToInt(data[key]);
            }
            return defaultValue;
        }

        public float GetFloat(string key, float defaultValue = 0)
        {
            if (data.ContainsKey(key))
            {
                return MiniJSONUtility.ObjectToFloat(data[key]);
            }
            return defaultValue;
        }

        public string GetString(string key, string defaultValue = "")
        {
            if (data.ContainsKey(key))
            {
                // A present key whose value is not a string gives null from ObjectToString rather
                // than defaultValue.
                return MiniJSONUtility.ObjectToString (data[key]);
            }
            return defaultValue;
        }

        public UnityEngine.Vector2 GetVector2(string key)
        {
            return GetVector2(key, UnityEngine.Vector2.zero);
        }

        public UnityEngine.Vector2 GetVector2(string key, UnityEngine.Vector2 defaultValue)
        {
            if (data.ContainsKey(key))
            {
                // The as-cast yields null for anything that is not a dictionary, and indexing null
                // or a dictionary lacking "x" or "y" throws; the catch turns both into
                // defaultValue. A component that is present but not numeric reads as 0, e.g.
                // {"x":"a","y":2} gives (0, 2).
                Dictionary<string, object> vecValue = data[key] as Dictionary<string, object>;
                UnityEngine.Vector2 result = UnityEngine.Vector2.zero;
                try
                {
                    result.x = MiniJSONUtility.ObjectToFloat(vecValue["x"]);
                    result.y = MiniJSONUtility.ObjectToFloat(vecValue["y"]);
                }
                catch
                {
                    return defaultValue;
                }
                return result;
            }
            return defaultValue;
        }

        public UnityEngine.Vector3 GetVector3(string key)
        {
            return GetVector3(key, UnityEngine.Vector3.zero);
        }

        public UnityEngine.Vector3 GetVector3(string key, UnityEngine.Vector3 defaultValue)
        {
            if (data.ContainsKey(key))
            {
                Dictionary<string, object> vecValue = data[key] as Dictionary<string, object>;
                UnityEngine.Vector3 result = UnityEngine.Vector3.zero;
                try
                {
                    result.x = MiniJSONUtility.ObjectToFloat(vecValue["x"]);
                    result.y = MiniJSONUtility.ObjectToFloat(vecValue["y"]);
                    result.z = MiniJSONUtility.ObjectToFloat(vecValue["z"]);
                }
                catch
                {
                    return defaultValue;
                }
                return result;
            }
            return defaultValue;
        }

        public UnityEngine.Vector4 GetVector4(string key)
        {
            return GetVector4(key, UnityEngine.Vector4.zero);
        }

        public UnityEngine.Vector4 GetVector4(string key, UnityEngine.Vector4 defaultValue)
        {
            if (data.ContainsKey(key))
            {
                Dictionary<string, object> vecValue = data[key] as Dictionary<string, object>;
                UnityEngine.Vector4 result = UnityEngine.Vector4.zero;
                try
                {
                    result.x = MiniJSONUtility.ObjectToFloat(vecValue["x"]);
                    result.y = MiniJSONUtility.ObjectToFloat(vecValue["y"]);
                    result.z = MiniJSONUtility.ObjectToFloat(vecValue["z"]);
                    result.w = MiniJSONUtility.ObjectToFloat(vecValue["w"]);
                }
                catch
                {
                    return defaultValue;
                }
                return result;
            }
            return defaultValue;
        }

        public UnityEngine.Quaternion GetQuaternion(string key)
        {
            // The default is identity rather than zero because an all-zero quaternion is not a
            // valid rotation.
            return GetQuaternion(key, UnityEngine.Quaternion.identity);
        }

        public UnityEngine.Quaternion GetQuaternion(string key, UnityEngine.Quaternion defaultValue)
        {
            if (data.ContainsKey(key))
            {
                Dictionary<string, object> vecValue = data[key] as Dictionary<string, object>;
                // The identity start value is fully overwritten once all four reads succeed; any
                // failed read returns defaultValue instead of a partly filled result.
                UnityEngine.Quaternion result = UnityEngine.Quaternion.identity;
                try
                {
                    result.x = MiniJSONUtility.ObjectToFloat(vecValue["x"]);
                    result.y = MiniJSONUtility.ObjectToFloat(vecValue["y"]);
                    result.z = MiniJSONUtility.ObjectToFloat(vecValue["z"]);
                    result.w = MiniJSONUtility.ObjectToFloat(vecValue["w"]);
                }
                catch
                {
                    return defaultValue;
                }
                return result;
            }
            return defaultValue;
        }

        public List<object> GetList(string key)
        {
            // A fresh empty list is made on each call, so a caller that adds to the returned
            // default changes no shared state.
            return GetList(key, new List<object>(0));
        }

        public List<object> GetList(string key, List<object> defaultValue)
        {
            if (data.ContainsKey(key))
            {
                try
                {
                    // The default is used only when the key is absent; a present value that is not
                    // a List<object> comes back as null.
                    return data[key] as List<object>;
                }
                catch
                {
                    return defaultValue;
                }
            }
            return defaultValue;
        }

        public Dictionary<string, object> GetDictionary(string key)
        {
            return GetDictionary(key, new Dictionary<string, object>(0));
        }

        public Dictionary<string, object> GetDictionary(string key, Dictionary<string, object> defaultValue)
        {
            if (data.ContainsKey(key))
            {
                try
                {
                    // As in GetList, a present value that is not a Dictionary<string, object>
                    // comes back as null rather than defaultValue.
                    return data[key] as Dictionary<string, object>;
                }
                catch
                {
                    return defaultValue;
                }
            }
            return defaultValue;
        }

        public string Serialize()
        {
            // Serializes the live data, so nested lists and dictionaries added by reference are
            // written with their current contents.
            return Json.Serialize(data);
        }

        public void Deserialize(string json)
        {
            // Replaces data wholesale and drops everything added before; the as-cast leaves data
            // null when the parsed root is not an object.
            data = Json.Deserialize(json) as Dictionary<string, object>;
        }

	} // End of class MiniJsonDictionary

    /// <summary>
    /// MiniJSONクラスの拡張ユーティリティ.
    /// </summary>
    public static class MiniJSONUtility
    {
        /// <summary>
        /// オブジェクトから文字列に変換
        /// </summary>
        /// <param name="obj"></param>
        public static string ObjectToString(object obj)
        {
            try
            {
                // Returns the value only if it is a string; numbers, bools and containers give
                // null, not their text.
                return obj as string;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// オブジェクトからfloatに変換
        /// </summary>
        /// <param name="obj"></param>
        public static float ObjectToFloat(object obj)
        {
            try
            {
                // Parsed JSON numbers are double with a fraction and long without, so a double
                // unbox is tried first and a long unbox as the fallback; for example 3.5 reads as
                // 3.5f and 3 reads as 3f. A float boxed by AddFloat is read as is; an int boxed by
                // AddInt fails the unboxes and gives 0.
                if (obj is float) return (float)obj;
                return (float)(double)obj;
            }
            catch
            {
                try
                {
                    // Widens a boxed long to float, which rounds beyond 2^24; e.g. 16777217 reads
                    // as 16777216f.
                    return (long)obj;
                }
                catch
                {
                }
            }
            return 0;
        }

        /// <summary>
        /// オブジェクトからintに変換
        /// </summary>
        /// <param name="obj"></param>
        public static int ObjectToInt(object obj)
        {
            try
            {
                // A boxed long, a boxed int from AddInt, or a double from parsed JSON (truncated)
                // is read; other values give 0.
                if (obj is int) return (int)obj;
                // The double cast truncates toward zero, so 3.9 gives 3 and -3.9 gives -3.
                if (obj is double) return (int)(double)obj;
                return (int)(long)obj;
            }
            catch
            {
            }
            return 0;
        }

        /// <summary>
        /// オブジェクトからboolに変換
        /// </summary>
        /// <param name="obj"></param>
        public static bool ObjectToBool(object obj)
        {
            try
            {
                // Only a boxed bool unboxes; the string "true" or the number 1 falls through to
                // false.
                return (bool)obj;
            }
            catch
            {
            }
            return false;
        }
    }
	 
}// End of Namespace MiniJSON
