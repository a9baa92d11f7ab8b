using System;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.HwUtils
{
    public partial class CpuInfo
    {
        /// <summary>The CPU's Modbus mode: 0, 1, 2, 3 or 256 (see ModbusConfigFunc).</summary>
        public uint ModbusStateUI
        {
            get { return GpConvert.ToUInt(ModbusConfigFunc.ExtractModusValue(m_Geraet.m_PropListStd.GetValue("Schnittstelle3"))); }
        }

        /// <summary>How Schnittstelle3 stores a mode given as text or code: its code.</summary>
        public string ModbusStateDbString(string strModus)
        {
            return ModbusConfigFunc.ExtractModusValue(strModus);
        }
    }

    public partial class HwInfo
    {
        /// <summary>
        /// Fills the CPU's Modbus slave table with the channels of its station: binary channels
        /// become coils, all others holding registers, each numbered on from 1 in channel order.
        /// bNeu starts a new table; otherwise entries keep their registers and missing channels
        /// are added.
        /// </summary>
        public void InitModbusSlaveTable(CpuInfo cpu, bool bNeu)
        {
            SaPropertyList tab = ((XML_Geraet)cpu.Geraet).m_ModbusSlaveTab;
            if (bNeu) tab.Clear();
            foreach (XML_Geraet g in FindGeraeteListe(cpu.Station))
            {
                foreach (XML_EA ea in g.EaListe)
                {
                    string name = GpConvert.ToHex(ea.PIO);
                    if (tab.Find(name) != null) continue;
                    string typ = ea.IsBinary ? "Coil" : "Holding";
                    uint register = 0;
                    foreach (SaProperty e in tab)
                    {
                        if (e.GetItemString("Typ") == typ) register = Math.Max(register, e.GetItemUInt("Register"));
                    }
                    SaProperty entry = new SaProperty(name);
                    entry.SetItemValue("Register", (register + 1).ToString());
                    entry.SetItemValue("Typ", typ);
                    tab.Add(entry);
                }
            }
        }

        public void ClearModbusSlaveTable(CpuInfo cpu)
        {
            ((XML_Geraet)cpu.Geraet).m_ModbusSlaveTab.Clear();
        }

        /// <summary>How the station of the central device (IdGeraet) reaches BACnet: through its modem, else USB.</summary>
        public static ModemTyp GetBACnetModemTyp(uint cpuId)
        {
            CpuInfo cpu = FindCpuByGeraeteId(cpuId);
            if (cpu == null) return ModemTyp.USB;
            foreach (XML_Geraet g in FindGeraeteListe(cpu.Station))
            {
                if (g is XML_Modem) return g.Geraetetyp == "LTE_BACNET" ? ModemTyp.LTE_BACNET : ModemTyp.MODEM;
            }
            return ModemTyp.USB;
        }
    }
}
