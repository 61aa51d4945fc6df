/*
 * Extension methods that read one field from a split string array or list by index and convert it.
 * Each typed getter fetches the text through GetString, which yields an empty string for an index
 * past the end, then hands it to a matching string conversion; GetEnum and the vector getters
 * parse the text here instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MMO.Framework
{
    public static class GTStringArrayHelper
    {
        /// <summary>
        /// Only an index past the end maps to empty; for a 3-element array, index 3 returns ""
        /// rather than throwing.
        /// </summary>
        public static String GetString(this string[] array, int index)
        {
            return index > array.Length - 1 ? string.Empty : array[index];
        }

        public static Int16 GetInt16(this string[] array, int index)
        {
            // Conversion, including of the empty string from a missing field, is left to ToInt16;
            // the other numeric and bool getters follow the same pattern.
            string str = array.GetString(index);
            return str.ToInt16();
        }

        public static Int32 GetInt32(this string[] array, int index)
        {
            string str = array.GetString(index);
            return str.ToInt32();
        }

        public static float GetFloat(this string[] array, int index)
        {
            string str = array.GetString(index);
            return str.ToFloat();
        }

        public static Int64 GetInt64(this string[] array, int index)
        {
            string str = array.GetString(index);
            return str.ToInt64();
        }

        public static UInt16 GetUInt16(this string[] array, int index)
        {
            string str = array.GetString(index);
            return str.ToUInt16();
        }

        public static UInt32 GetUInt32(this string[] array, int index)
        {
            string str = array.GetString(index);
            return str.ToUInt32();
        }

        public static UInt64 GetUInt64(this string[] array, int index)
        {
            string str = array.GetString(index);
            return str.ToUInt64();
        }

        public static bool GetBool(this string[] array, int index)
        {
            string str = array.GetString(index);
            return str.ToBool();
        }

        /// <summary>
        /// An empty or missing field yields default(T), the enum's zero value; otherwise Enum.Parse
        /// matches a name or number and throws ArgumentException on text it cannot parse.
        /// </summary>
        public static T GetEnum<T>(this string[] array, int index)
        {
            string str = array.GetString(index);
            if (string.IsNullOrEmpty(str))
            {
                return default(T);
            }
            return (T)Enum.Parse(typeof(T), str);
        }

        /// <summary>
        /// Same bounds rule as the array overload, using Count.
        /// </summary>
        public static string GetString(this List<string> list, int index)
        {
            return index > list.Count - 1 ? string.Empty : list[index];
        }

        public static Int16 GetInt16(this List<string> list, int index)
        {
            string str = list.GetString(index);
            return str.ToInt16();
        }

        public static Int32 GetInt32(this List<string> list, int index)
        {
            string str = list.GetString(index);
            return str.ToInt32();
        }

        public static float GetFloat(this List<string> list, int index)
        {
            string str = list.GetString(index);
            return str.ToFloat();
        }

        public static Int64 GetInt64(this List<string> list, int index)
        {
            string str = list.GetString(index);
            return str.ToInt64();
        }

        public static UInt16 GetUInt16(this List<string> list, int index)
        {
            string str = list.GetString(index);
            return str.ToUInt16();
        }

        public static UInt32 GetUInt32(this List<string> list, int index)
        {
            string str = list.GetString(index);
            return str.ToUInt32();
        }

        public static UInt64 GetUInt64(this List<string> list, int index)
        {
            string str = list.GetString(index);
            return str.ToUInt64();
        }

        public static bool GetBool(this List<string> list, int index)
        {
            string str = list.GetString(index);
            return str.ToBool();
        }

        /// <summary>
        /// Same rule as the array GetEnum: empty gives default(T).
        /// </summary>
        public static T GetEnum<T>(this List<string> list, int index)
        {
            string str = list.GetString(index);
            if (string.IsNullOrEmpty(str))
            {
                return default(T);
            }
            return (T)Enum.Parse(typeof(T), str);
        }

        /// <summary>
        /// Expects "(x,y,z)": splitting "(1,2,3)" on the three delimiters gives "", "1", "2", "3",
        /// "", five parts, with the numbers at 1 to 3. Any other count, such as a missing field or
        /// four components, returns Vector3.zero.
        /// </summary>
        public static Vector3 GetVector3(this List<string> list, int index)
        {
            string str = list.GetString(index);
            // Spaces are kept, so "(1, 2, 3)" passes " 2" to ToFloat.
            string[] strs = str.Split(new char[] { '(', ',', ')' });
            if (strs.Length == 5)
            {
                return new Vector3(strs[1].ToFloat(), strs[2].ToFloat(), strs[3].ToFloat());
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Same scheme for "(x,y)": "(4,5)" splits into "", "4", "5", "", four parts; otherwise
        /// Vector2.zero.
        /// </summary>
        public static Vector2 GetVector2(this List<string> list, int index)
        {
            string str = list.GetString(index);
            string[] strs = str.Split(new char[] { '(', ',', ')' });
            if (strs.Length == 4)
            {
                return new Vector2(strs[1].ToFloat(), strs[2].ToFloat());
            }
            return Vector2.zero;
        }
    }
}
