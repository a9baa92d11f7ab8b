using System.Collections;
using System.Collections.Generic;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.HwUtils
{
    /// <summary>
    /// The devices of all stations of a project, as they are at the time of enumeration.
    /// </summary>
    public class HwGeraete : IEnumerable<HwGeraeteItem>
    {
        private readonly Anlage m_Anlage;

        public HwGeraete(Anlage anlage)
        {
            m_Anlage = anlage;
        }

        public IEnumerator<HwGeraeteItem> GetEnumerator()
        {
            foreach (XML_Geraet g in m_Anlage.AlleGeraete()) yield return new HwGeraeteItem(g);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class HwGeraeteItem
    {
        public HwGeraeteItem(XML_Geraet geraet)
        {
            Geraet = geraet;
        }

        public XML_Geraet Geraet { get; private set; }
    }
}
