using System;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.HwUtils
{
    /// <summary>
    /// One module of a station: as the CPU reports it in its module list, or as the project
    /// configures it.
    /// </summary>
    public class ModulInfo
    {
        /// <summary>HW address on the bus, "0x00020000"; " --- " or "0x00000000" when there is none.</summary>
        public string io_addr = "";
        public string type = "";
        /// <summary>Module number (logical address) as text; "-1" or "" = none, "0" = the CPU.</summary>
        public string nr = "";
        public bool bWink = false;
        /// <summary>Result of the comparison: "0" open, "1" matches, "-1" differs, "2" no module at the address.</summary>
        public string strStatus = "0";
        public string sw = "";
        public string hw = "";

        /// <summary>The number from nr; -1 when the module has none.</summary>
        public int iNum
        {
            get
            {
                int n;
                return int.TryParse(nr.Trim(), out n) && n >= 0 ? n : -1;
            }
        }

        /// <summary>The HW address as a number; 0 when there is none.</summary>
        public uint io_addr_UI
        {
            get { return GpConvert.ToUInt(io_addr); }
        }
    }

    /// <summary>
    /// A module with its name and, for a configured one, its project device.
    /// </summary>
    public class ModulStatus : ModulInfo
    {
        public string Name = "";
        /// <summary>The project device; null for a module the CPU reports.</summary>
        public XML_Geraet geraet = null;

        public ModulStatus()
        {
        }

        /// <summary>A module of the CPU's module list: section name and items io_addr, type, nr, sw, hw, wink.</summary>
        public ModulStatus(SaProperty prop)
        {
            Name = prop.Name;
            io_addr = prop.GetItemString("io_addr");
            type = prop.GetItemString("type");
            nr = prop.GetItemString("nr");
            sw = prop.GetItemString("sw");
            hw = prop.GetItemString("hw");
            bWink = GpConvert.ToBool(prop.GetItemString("wink"));
        }
    }

    public class ModulInfoList : List<ModulInfo>
    {
        /// <summary>The module at that HW address, or null.</summary>
        public ModulInfo FindHw(uint hw)
        {
            return Find(delegate (ModulInfo mi) { return mi.io_addr_UI == hw; });
        }
    }

    public class ModulStatusList : List<ModulStatus>
    {
        /// <summary>Ascending by module number, modules without one last; the CPU ("0") comes first.</summary>
        public void SortLogAdr()
        {
            Sort(delegate (ModulStatus a, ModulStatus b) { return ((uint)a.iNum).CompareTo((uint)b.iNum); });
        }

        public ModulStatus FindHw(uint hw)
        {
            return Find(delegate (ModulStatus mi) { return mi.io_addr_UI == hw; });
        }
    }

    /// <summary>Orders modules by HW address, i.e. by their slot on the bus, then by type.</summary>
    public class CompareModulInfo : IComparer<ModulInfo>
    {
        public int Compare(ModulInfo a, ModulInfo b)
        {
            int c = a.io_addr_UI.CompareTo(b.io_addr_UI);
            return c != 0 ? c : string.CompareOrdinal(a.type, b.type);
        }
    }
}
