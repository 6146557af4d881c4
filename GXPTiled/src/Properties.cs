/*
 * Holds the custom properties of a tile or object by name. Values start as whatever the Tiled
 * properties carry. Each typed getter parses a string once and writes the parsed value back, so
 * later reads of that key return the stored type directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GXPTiled.Loader;

namespace GXPTiled {

	public class Properties {
		private Dictionary<string, object> dict = new Dictionary<string, object>();

		public Properties(params TiledProperty[] properties) {
			if (properties == null)
				return;

			foreach (TiledProperty prop in properties) {
				// A repeated name keeps the last value.
				dict[prop.name] = prop.value;
			}
		}

		public void Set(string key, object value) {
			// Throws on an existing key because Dictionary.Add is used; Add below checks first and
			// returns false instead.
			dict.Add(key, value);
		}

		public bool Add(string key, object value) {
			if (Has(key)) {
				return false;
			}
			dict.Add(key, value);
			return true;
		}

		public bool Has(string key) => dict.ContainsKey(key);
		/// <summary>
		/// A missing key throws KeyNotFoundException here and in every typed getter; GetString
		/// gives null for a value that is not a string.
		/// </summary>
		public object Get(string key) => dict[key];
		public string GetString(string key) => dict[key] as string;

		public bool GetBoolean(string key) {
			object value = Get(key);
			if (value is string stringValue && Boolean.TryParse(stringValue, out bool bval)) {
				value = bval;
				// Caching means the first getter fixes the type: after GetInt on "3" the key holds
				// int 3, and a later GetFloat on it throws because the value is neither a string
				// nor a float.
				dict[key] = bval;
			}

			// A string that does not parse, e.g. "yes", stays a string and throws here.
			if (!(value is bool))
				throw new Exception("key " + key + " is not of type bool.");

			return (bool)dict[key];
		}

		public int GetInt(string key) {
			object value = Get(key);
			if (value is string stringValue && Int32.TryParse(stringValue, out int val)) {
				value = val;
				dict[key] = val;
			}
			if (!(value is int))
				throw new Exception("key " + key + " is not of type int.");

			return (int)dict[key];
		}

		public float GetFloat(string key) {
			object value = Get(key);
			// Float and double parsing uses the invariant culture, so "2.5" reads as 2.5 on any
			// machine; int and long use the current culture.
			if (value is string stringValue && Single.TryParse(stringValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float val)) {
				value = val;
				dict[key] = val;
			}
			if (!(value is float))
				throw new Exception("key " + key + " is not of type float.");

			return (float)dict[key];
		}

		public long GetLong(string key) {
			object value = Get(key);
			if (value is string stringValue && Int64.TryParse(stringValue, out long val)) {
				value = val;
				dict[key] = val;
			}
			if (!(value is long))
				throw new Exception("key " + key + " is not of type long.");

			return (long)dict[key];
		}

		public double GetDouble(string key) {
			object value = Get(key);
			if (value is string stringValue && Double.TryParse(stringValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double val)) {
				value = val;
				dict[key] = val;
			}
			if (!(value is double))
				throw new Exception("key " + key + " is not of type double.");

			return (double)dict[key];
		}

		public int[] GetIntCSV(string key) {
			object value = Get(key);
			if (value is string strList) {
				string[] split = strList.Split(',').Where(s => !String.IsNullOrEmpty(s)).ToArray();
				int[] val = new int[split.Length];
				for (int i = 0; i < split.Length; i++) {
					// A failed parse leaves 0, so "1,,x,3" yields [1, 0, 3]: empty entries are
					// dropped and unparsable ones become 0.
					Int32.TryParse(split[i], out int v);
					val[i] = v;
				}
				value = val;
				dict[key] = val;
			}

			if (!(value is int[]))
				throw new Exception("key " + key + " is not of type int[].");

			return (int[])dict[key];
		}

		public float[] GetFloatCSV(string key) {
			object value = Get(key);
			if (value is string strList) {
				string[] split = strList.Split(',').Where(s => !String.IsNullOrEmpty(s)).ToArray();
				float[] val = new float[split.Length];
				for (int i = 0; i < split.Length; i++) {
					Single.TryParse(split[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float v);
					val[i] = v;
				}
				value = val;
				dict[key] = val;
			}

			if (!(value is float[]))
				throw new Exception("key " + key + " is not of type float[].");

			return (float[])dict[key];
		}
	}
}
