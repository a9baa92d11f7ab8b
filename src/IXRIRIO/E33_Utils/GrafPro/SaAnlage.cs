using System;

namespace IXRIRIO.E33_Utils.GrafPro
{
    /// <summary>
    /// The plant a CPU holds, from its plant section [0x01000000] (items NAME, DATUM, STATION).
    /// </summary>
    public class SaAnlage
    {
        public SaAnlage(SaProperty prop)
        {
            AnlagenName = prop.GetItemString("NAME");
            ProjektDatum = prop.GetItemString("DATUM");
            Station = prop.GetItemString("STATION");
        }

        public string AnlagenName { get; private set; }
        public string ProjektDatum { get; private set; }
        public string Station { get; private set; }
    }
}
