using System;

namespace IXRIRIO.E33_Utils.GrafPro
{
    public static partial class Globals
    {
        /// <summary>The symbol tables of the plant's stations (GrafPro.SymTab.AnlagenSymtabs).</summary>
        public static object AnlagenSymtabs = new IXRIRIO.GrafPro.SymTab.AnlagenSymtabs();
    }
}
