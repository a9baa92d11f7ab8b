using System;

namespace IXRIRIO.E33_Utils
{
    public static class StrUtil
    {
        /// <summary>True when value is one of the entries of the list separated by sep, e.g. "0x00000004" in "0x00000001,0x00000004".</summary>
        public static bool IsInString(string list, string value, char sep)
        {
            if (list == null || value == null) return false;
            foreach (string s in list.Split(sep))
            {
                if (s.Trim() == value) return true;
            }
            return false;
        }
    }

    public static class TypeCheck
    {
        /// <summary>True for a dotted IPv4 address: four numbers 0..255, digits only, e.g. "192.168.0.10".</summary>
        public static bool IsIpAddr(string text)
        {
            if (text == null) return false;
            string[] teile = text.Split('.');
            if (teile.Length != 4) return false;
            foreach (string t in teile)
            {
                if (t.Length == 0 || t.Length > 3) return false;
                foreach (char c in t)
                {
                    if (c < '0' || c > '9') return false;
                }
                if (int.Parse(t) > 255) return false;
            }
            return true;
        }
    }
}
