using System;

namespace IXRIRIO.GrafPro.SymTab
{
    /// <summary>
    /// A value of a station's symbol table.
    /// </summary>
    public class SymbTabValue
    {
        /// <summary>
        /// Prefixes of the names the symbol table makes itself: "SYS_" for the station's system
        /// points and "DP_" for a datapoint without a name of its own.
        /// </summary>
        private static readonly string[] m_DefaultNames = { "SYS_", "DP_" };

        /// <summary>The default-name prefix the name starts with (case ignored), "" if none; a user name must not start with one.</summary>
        public static string StartsWithDefaultName(string name)
        {
            foreach (string prefix in m_DefaultNames)
            {
                if (name != null && name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) return prefix;
            }
            return "";
        }
    }
}
