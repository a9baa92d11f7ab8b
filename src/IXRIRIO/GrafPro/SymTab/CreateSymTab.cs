using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.SymTab
{
    /// <summary>
    /// Converts the symbol tables a CPU sends into GrafPro's form: one property per symbol, named
    /// by its id ("0x01010001"), with the item Name.
    /// </summary>
    public static class CreateSymTab
    {
        /// <summary>
        /// The static table: section [SYMTAB] with one "id=name" line per symbol. A line without a
        /// valid id or name is reported in lines and makes the result false; the others are kept.
        /// </summary>
        public static bool ConvertStaticSymTabToGP(List<string> lines, ref SaPropertyList result, byte[] data)
        {
            result = null;
            SaProperty tab = new SaPropertyList(GpConvert.FromByteArray(data), "\n").Find("SYMTAB");
            if (tab == null)
            {
                lines.Add(LangUtils.Translate("SymTab.KeineTabelle"));
                return false;
            }
            bool ok = true;
            result = new SaPropertyList();
            foreach (SaPropertyItem item in tab.Items)
            {
                if (!Add(result, item.Name, item.Wert))
                {
                    lines.Add(LangUtils.Translate("SymTab.FehlerhafterEintrag", item.Name + "=" + item.Wert));
                    ok = false;
                }
            }
            return ok;
        }

        /// <summary>
        /// The dynamic table: XML &lt;DynSymTab station=".."&gt; with &lt;Symbol id=".." name=".." /&gt;.
        /// Text that is no such XML, or a symbol without a valid id or name, is described in
        /// xmlMessage and makes the result false; the symbols read are kept.
        /// </summary>
        public static bool ConvertDynamicSymTabToGP(ref string xmlMessage, ref SaPropertyList result, byte[] data)
        {
            result = null;
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(GpConvert.FromByteArray(data));
            }
            catch (XmlException ex)
            {
                xmlMessage = ex.Message;
                return false;
            }
            if (doc.DocumentElement.Name != "DynSymTab")
            {
                xmlMessage = LangUtils.Translate("SymTab.KeineTabelle");
                return false;
            }
            bool ok = true;
            result = new SaPropertyList();
            foreach (XmlElement sym in doc.DocumentElement.GetElementsByTagName("Symbol"))
            {
                if (!Add(result, sym.GetAttribute("id"), sym.GetAttribute("name")))
                {
                    xmlMessage = LangUtils.Translate("SymTab.FehlerhafterEintrag", sym.OuterXml);
                    ok = false;
                }
            }
            return ok;
        }

        private static bool Add(SaPropertyList result, string id, string name)
        {
            uint uiId = GpConvert.ToUInt(id);
            if (uiId == 0 || name.Trim().Length == 0) return false;
            SaProperty prop = new SaProperty(GpConvert.ToHex(uiId));
            prop.SetItemString("Name", name.Trim());
            result.Add(prop);
            return true;
        }
    }

    /// <summary>
    /// The symbol tables of the plant's stations: the checksum the CPU reports for its table and
    /// the checksum of the table the project gives the station. Both are the CRC-32 (IEEE) of
    /// the symbol lines "0x&lt;id&gt;=&lt;name&gt;\n" in ascending id order (Latin-1).
    /// </summary>
    public class AnlagenSymtabs
    {
        private readonly Dictionary<uint, uint> m_CrcOnline = new Dictionary<uint, uint>();

        /// <summary>The checksum the station's CPU last reported; 0 when none was read.</summary>
        public uint CRC_Online(uint station)
        {
            uint crc;
            lock (m_CrcOnline) return m_CrcOnline.TryGetValue(station, out crc) ? crc : 0;
        }

        public void SetCRC_Online(uint station, uint crc)
        {
            lock (m_CrcOnline) m_CrcOnline[station] = crc;
        }

        /// <summary>The checksum of the named channels of the station's devices in the project.</summary>
        public uint CRC_Cfg(uint station)
        {
            SortedDictionary<uint, string> symbole = new SortedDictionary<uint, string>();
            foreach (XML_Geraet geraet in HwInfo.FindGeraeteListe(station))
            {
                foreach (XML_EA ea in geraet.EaListe)
                {
                    if (ea.Eigenname.Trim().Length > 0) symbole[ea.PIO] = ea.Eigenname.Trim();
                }
            }
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<uint, string> sym in symbole) sb.Append(GpConvert.ToHex(sym.Key)).Append('=').Append(sym.Value).Append('\n');
            return Crc32(GpConvert.ToByteArr(sb.ToString()));
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }
}
