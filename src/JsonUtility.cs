/*
 * Converts between user-data fields held as ObscuredInt, ObscuredString and ObscuredBool and
 * SimpleJson objects. Every public reader fetches the raw value through TryGetObject, which treats
 * a missing key, a null value and null arguments alike. The readers then coerce the value with
 * TryToInt or TryToBool, so numbers may arrive as long, double, numeric string or ObscuredInt. The
 * writers turn each obscured value back into a plain int or string before storing it, so their
 * output reads back through the readers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJson;

namespace Garvibex
{
    /// <summary>
    /// Readers and writers between the user data blocks and SimpleJson objects. Numbers come from
    /// the parser as long or double; every reader returns true only when the key was found and read.
    /// </summary>
    public static class JsonUtility
    {
        #region Read

        /// <summary>
        /// Delegates to the private int reader. defaultValue fills value only on failure, so a
        /// missing key with defaultValue 5 gives value 5 and returns false.
        /// </summary>
        public static bool TryGetInt(JsonObject data, string key, out ObscuredInt value, int defaultValue = 0)
        {
            int result;
            bool ok = TryGetInt(data, key, out result);
            value = ok ? result : defaultValue;
            return ok;
        }

        public static bool TryGetString(JsonObject data, string key, out ObscuredString value)
        {
            object obj;
            if (TryGetObject(data, key, out obj))
            {
                // Any non-null value is accepted and turned into text with invariant culture, so
                // the number 1.5 reads as "1.5" whatever the device locale.
                value = Convert.ToString(obj, CultureInfo.InvariantCulture);
                return true;
            }
            value = string.Empty;
            return false;
        }

        public static bool TryGetBool(JsonObject data, string key, out ObscuredBool value)
        {
            object obj;
            bool result;
            // Returns false when the key is missing or the value can't be read as a bool;
            // TryToBool decides which forms are accepted.
            if (TryGetObject(data, key, out obj) && TryToBool(obj, out result))
            {
                value = result;
                return true;
            }
            value = false;
            return false;
        }

        /// <summary>
        /// Appends the ints of the array under key to list; the list is not cleared first.
        /// </summary>
        public static bool AnalysisIntList(JsonObject data, string key, List<ObscuredInt> list)
        {
            object obj;
            List<object> array;
            // A missing key, or a value that isn't a List<object>, returns false and leaves list
            // untouched.
            if (!TryGetObject(data, key, out obj) || (array = obj as List<object>) == null)
            {
                return false;
            }
            for (int i = 0; i < array.Count; i++)
            {
                int value;
                // Elements that don't read as ints are skipped without failing, so [1, "x", 3]
                // appends 1 and 3 and still returns true.
                if (TryToInt(array[i], out value))
                {
                    list.Add(value);
                }
            }
            return true;
        }

        /// <summary>
        /// Appends the strings of the array under key to list; the list is not cleared first.
        /// </summary>
        public static bool AnalysisStringList(JsonObject data, string key, List<ObscuredString> list)
        {
            object obj;
            List<object> array;
            if (!TryGetObject(data, key, out obj) || (array = obj as List<object>) == null)
            {
                return false;
            }
            for (int i = 0; i < array.Count; i++)
            {
                // Null elements are dropped, and every other element is converted to text.
                if (array[i] != null)
                {
                    list.Add(Convert.ToString(array[i], CultureInfo.InvariantCulture));
                }
            }
            return true;
        }

        /// <summary>
        /// Reads an object of "id": count pairs under key into dic, replacing equal keys.
        /// </summary>
        public static bool AnalysisIntDic(JsonObject data, string key, Dictionary<ObscuredInt, ObscuredInt> dic)
        {
            object obj;
            IDictionary<string, object> map;
            if (!TryGetObject(data, key, out obj) || (map = obj as IDictionary<string, object>) == null)
            {
                return false;
            }
            foreach (KeyValuePair<string, object> pair in map)
            {
                int id;
                int value;
                // Keys that don't parse as integers, and values that don't read as ints, are
                // skipped; {"1001": 3, "a": 2} stores only 1001 → 3.
                if (int.TryParse(pair.Key, NumberStyles.Integer, CultureInfo.InvariantCulture, out id) && TryToInt(pair.Value, out value))
                {
                    dic[id] = value;
                }
            }
            return true;
        }

        #endregion

        #region Write

        public static JsonArray AddListToJsonArray(List<ObscuredInt> list)
        {
            JsonArray array = new JsonArray();
            for (int i = 0; i < list.Count; i++)
            {
                // The cast unwraps each obscured value, so the JSON holds plain numbers.
                array.Add((int)list[i]);
            }
            return array;
        }

        public static JsonArray AddListToJsonArray(List<ObscuredString> list)
        {
            JsonArray array = new JsonArray();
            for (int i = 0; i < list.Count; i++)
            {
                array.Add((string)list[i]);
            }
            return array;
        }

        public static JsonObject AddDicToJsonObject(Dictionary<ObscuredInt, ObscuredInt> dic)
        {
            JsonObject obj = new JsonObject();
            foreach (KeyValuePair<ObscuredInt, ObscuredInt> pair in dic)
            {
                // Keys are written as invariant decimal text, the form AnalysisIntDic parses back.
                obj[((int)pair.Key).ToString(CultureInfo.InvariantCulture)] = (int)pair.Value;
            }
            return obj;
        }

        /// <summary>
        /// A new JSON object holding what the block writes to file.
        /// </summary>
        public static JsonObject AddTToJsonObject<T>(T data) where T : IUserData
        {
            JsonObject obj = new JsonObject();
            // A null block yields an empty object rather than null.
            if (data != null)
            {
                data.WriteToFile(obj);
            }
            return obj;
        }

        #endregion

        #region Convert

        private static bool TryGetObject(JsonObject data, string key, out object value)
        {
            value = null;
            // A key that is present with a null value counts as missing.
            return data != null && key != null && data.TryGetValue(key, out value) && value != null;
        }

        private static bool TryGetInt(JsonObject data, string key, out int value)
        {
            object obj;
            value = 0;
            return TryGetObject(data, key, out obj) && TryToInt(obj, out value);
        }

        private static bool TryToInt(object obj, out int value)
        {
            value = 0;
            try
            {
                // Numeric strings are parsed as double first, so "7" and "7.0" both read as 7.
                if (obj is string)
                {
                    double d;
                    if (!double.TryParse((string)obj, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    {
                        return false;
                    }
                    obj = d;
                }
                else if (obj is ObscuredInt)
                {
                    value = (ObscuredInt)obj;
                    return true;
                }
                else if (obj is bool || !(obj is IConvertible))
                {
                    return false;
                }
                // Convert.ToInt32 rounds to the nearest value with ties to even, so 2.5 gives 2
                // and 3.5 gives 4. A value outside the int range, such as 3000000000 or NaN,
                // throws OverflowException, which ends in false.
                value = Convert.ToInt32(obj, CultureInfo.InvariantCulture);
                return true;
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        private static bool TryToBool(object obj, out bool value)
        {
            value = false;
            if (obj is bool)
            {
                value = (bool)obj;
                return true;
            }
            if (obj is ObscuredBool)
            {
                value = (ObscuredBool)obj;
                return true;
            }
            if (obj is string)
            {
                // A string is settled here and never reaches the number path, so "true" or "False"
                // parse but "1" gives false.
                return bool.TryParse((string)obj, out value);
            }
            int number;
            // Any other value that reads as an int counts as true when nonzero: 2 gives true and 0
            // gives false.
            if (TryToInt(obj, out number))
            {
                value = number != 0;
                return true;
            }
            return false;
        }

        #endregion
    }
}
