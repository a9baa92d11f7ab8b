using System;
using System.Globalization;
using System.Text;

namespace IXRIRIO.E33_Utils
{
    /// <summary>
    /// Conversions between the texts of property lists and controller replies and numbers.
    /// Numbers are read as decimal or as "0x" hex; a text that is no number gives 0.
    /// </summary>
    public static class GpConvert
    {
        public static uint ToUInt(string s)
        {
            ulong val;
            return ParseInteger(s, out val) ? (uint)val : 0;
        }

        public static int ToInt(string s)
        {
            if (s == null) return 0;
            string t = s.Trim();
            bool neg = t.StartsWith("-");
            ulong val;
            if (!ParseInteger(neg ? t.Substring(1) : t, out val)) return 0;
            return neg ? -(int)val : (int)val;
        }

        public static float ToFloat(string s)
        {
            if (s == null) return 0;
            float f;
            if (float.TryParse(s.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
            return ToInt(s);
        }

        public static float ToSingle(string s)
        {
            return ToFloat(s);
        }

        /// <summary>"1", "true", "yes", "ja" and "on" are true, everything else false.</summary>
        public static bool ToBool(string s)
        {
            if (s == null) return false;
            switch (s.Trim().ToLowerInvariant())
            {
                case "true":
                case "yes":
                case "ja":
                case "on":
                    return true;
            }
            return ToInt(s) != 0;
        }

        /// <summary>Eight hex digits with "0x": 0x400 gives "0x00000400".</summary>
        public static string ToHex(uint val)
        {
            return "0x" + val.ToString("X8");
        }

        /// <summary>The header line of a command section: "0x84000000" gives "[0x84000000]".</summary>
        public static string ToSection(string hex)
        {
            return "[" + hex + "]";
        }

        /// <summary>The text in the code page of the controller (Latin-1).</summary>
        public static byte[] ToByteArr(string s)
        {
            return Encoding.GetEncoding(28591).GetBytes(s ?? "");
        }

        /// <summary>A controller text back to a string; a closing NUL ends it.</summary>
        public static string FromByteArray(byte[] data)
        {
            if (data == null) return "";
            int len = Array.IndexOf(data, (byte)0);
            if (len < 0) len = data.Length;
            return Encoding.GetEncoding(28591).GetString(data, 0, len);
        }

        private static bool ParseInteger(string s, out ulong val)
        {
            val = 0;
            if (s == null) return false;
            string t = s.Trim();
            if (t.StartsWith("0x") || t.StartsWith("0X"))
                return ulong.TryParse(t.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out val);
            return ulong.TryParse(t, NumberStyles.None, CultureInfo.InvariantCulture, out val);
        }
    }
}
