using System;

namespace IXRIRIO.GrafPro.WmBibliothek
{
    public partial class XML_Geraet
    {
        /// <summary>
        /// The device type (Geraetetyp, e.g. "6610"), by which the hardware library finds the
        /// device's template. It hides object.GetType(); ((object)geraet).GetType() gives the class.
        /// </summary>
        public new string GetType()
        {
            return Geraetetyp;
        }
    }
}
