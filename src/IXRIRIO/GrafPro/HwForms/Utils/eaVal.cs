using System;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.MSGrid;

namespace IXRIRIO.GrafPro.HwForms.Utils
{
    /// <summary>
    /// A channel shown online in a channel grid: its datapoint ids and the grid cells that show
    /// its live value, status and manual value.
    /// </summary>
    public class eaVal
    {
        public XML_EA m_ea;
        /// <summary>The standard point (present value).</summary>
        public uint stdID;
        /// <summary>The calculated value.</summary>
        public uint calcID;
        /// <summary>The forced (manual) value.</summary>
        public uint zwhID;
        /// <summary>The raw count of a counter: PIO | 0x3000, after internID and zwangshandID; 0 for other channels.</summary>
        public uint rawcntID;

        public CGridCell value_cell;
        public CGridCell status_cell;
        public CGridCell hand_cell;

        public eaVal(XML_EA ea)
        {
            m_ea = ea;
            stdID = ea.PIO;
            calcID = ea.internID;
            zwhID = ea.zwangshandID;
            rawcntID = ea.IsCounter ? ea.PIO | 0x3000 : 0;
        }
    }
}
