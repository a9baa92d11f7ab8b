using System;

namespace IXRIRIO.E33_Utils.GrafPro
{
    public static partial class Globals
    {
        /// <summary>
        /// Datapoint IDs (an IdListe) the hardware dialogs collected for the host's datapoint
        /// list; the host takes them on the hint AddHwLink/CPU110.
        /// </summary>
        public static object Dpkt_ID_Liste;
    }
}
