using System;

namespace IXRIRIO.E33_Utils.GrafPro
{
    public static partial class Globals
    {
        /// <summary>The channels cut for moving (List&lt;XML_EA&gt;); null when none.</summary>
        public static object CopyListe;
    }
}
