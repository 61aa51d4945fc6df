using System;
using System.Globalization;

namespace MMO.Framework
{
    /// <summary>
    /// Conversions for GTStringArrayHelper's columns. An empty or unreadable column gives the
    /// type's default (0 or false), as a column past the end does.
    /// </summary>
    public static class GTStringHelper
    {
        public static Int16 ToInt16(this string str)
        {
            Int16 value;
            return Int16.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (Int16)0;
        }

        public static Int32 ToInt32(this string str)
        {
            Int32 value;
            return Int32.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public static Int64 ToInt64(this string str)
        {
            Int64 value;
            return Int64.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public static UInt16 ToUInt16(this string str)
        {
            UInt16 value;
            return UInt16.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (UInt16)0;
        }

        public static UInt32 ToUInt32(this string str)
        {
            UInt32 value;
            return UInt32.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public static UInt64 ToUInt64(this string str)
        {
            UInt64 value;
            return UInt64.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public static float ToFloat(this string str)
        {
            float value;
            return float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
        }

        /// <summary>
        /// "1" and "true" (any case) are true; anything else, the empty column included, is false.
        /// </summary>
        public static bool ToBool(this string str)
        {
            return str == "1" || string.Equals(str, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
