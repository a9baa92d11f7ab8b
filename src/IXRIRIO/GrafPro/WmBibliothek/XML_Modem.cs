using System;
using System.Collections.Generic;
using System.Xml;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.WmBibliothek
{
    /// <summary>
    /// A modem of the station.
    /// </summary>
    public class XML_Modem : XML_Geraet
    {
    }
}
