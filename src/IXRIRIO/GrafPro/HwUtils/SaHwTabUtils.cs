using System;
using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.HwUtils
{
    /// <summary>
    /// The current project's hardware tables: its devices, its channel index and its Modbus
    /// register table (Anlage.ModbusReg), i.e. the device registers that are datapoints, one
    /// entry per device and register. The lists handed out are new lists of the table's entries,
    /// with IDLink set from the plan objects.
    /// </summary>
    public static class SaHwTabUtils
    {
        private static List<ModbusDpkt> Tabelle
        {
            get { return Daten.CurrentProjekt.ModbusReg; }
        }

        /// <summary>Rebuilds the channel index XML_EA.eaTab after channels were moved or reset.</summary>
        public static void ClearEaTable()
        {
            XML_EA.eaTab.Clear();
            foreach (XML_Geraet g in Daten.CurrentProjekt.AlleGeraete())
            {
                foreach (XML_EA ea in g.EaListe) XML_EA.eaTab[ea.PIO] = ea;
            }
        }

        /// <summary>The device with that IdGeraet, or null.</summary>
        public static XML_Geraet FindXmlGeraet(uint id)
        {
            Automationsstationen liste = Globals.AS_Liste as Automationsstationen;
            if (liste == null) return null;
            foreach (Automationsstation a in liste)
            {
                foreach (XML_Geraet g in a.Geraete)
                {
                    if (g.IdGeraet == id) return g;
                }
            }
            return null;
        }

        public static XML_ModbusGeraet GetModbusGeraet(uint idGeraet)
        {
            return FindXmlGeraet(idGeraet) as XML_ModbusGeraet;
        }

        /// <summary>The Modbus devices of the CPU (IdGeraet of its central device).</summary>
        public static List<XML_ModbusGeraet> FindModbusList(uint cpuId)
        {
            return HwInfo.GetModbusGeraete(cpuId);
        }

        #region Register lists
        /// <summary>The device's datapoints by register.</summary>
        public static ModbusDpktRegList ModbusDpktRegListe(XML_ModbusGeraet dev)
        {
            Hashtable admin = Daten.CurrentProjekt.FbCfg.AdminObj.CreateTabModbusObjects();
            ModbusDpktRegList liste = new ModbusDpktRegList();
            foreach (ModbusDpkt d in Tabelle)
            {
                if (d.IDGeraet != dev.IdGeraet) continue;
                d.IDLink = HwInfo.LinkID(d, admin);
                liste.Add(d.Register, d);
            }
            return liste;
        }

        public static ModbusDpktRegList SortedModbusDpktRegList(XML_ModbusGeraet dev)
        {
            return ModbusDpktRegListe(dev);
        }

        /// <summary>
        /// The datapoints for an object of that type (binary types get coils, the others holdings);
        /// with showAll also the template registers that are no datapoints yet (ID 0).
        /// </summary>
        public static ModbusDpktRegList ModbusDpktRegListe(XML_ModbusGeraet dev, string typ, bool showAll)
        {
            bool binaer = typ.Contains("BINARY");
            ModbusDpktRegList liste = new ModbusDpktRegList();
            foreach (ModbusDpkt d in ModbusDpktRegListe(dev).Values)
            {
                if (d.IsBinary == binaer) liste.Add(d.Register, d);
            }
            if (!showAll || dev.IsRomutec) return liste;

            IEnumerable<ModbusDpkt> vorlagen = binaer ? (IEnumerable<ModbusDpkt>)dev.st_Coils.Values : dev.st_Holdings.Values;
            foreach (ModbusDpkt v in vorlagen)
            {
                if (!liste.ContainsKey(v.Register)) liste.Add(v.Register, Neu(dev, v));
            }
            return liste;
        }

        public static ModbusHoldingList ModbusHoldingListe(XML_ModbusGeraet dev)
        {
            ModbusHoldingList liste = new ModbusHoldingList();
            foreach (ModbusDpkt d in ModbusDpktRegListe(dev).Values)
            {
                if (d is ModbusHolding) liste.Add(d.Register, (ModbusHolding)d);
            }
            return liste;
        }

        public static ModbusCoilList ModbusCoilListe(XML_ModbusGeraet dev)
        {
            ModbusCoilList liste = new ModbusCoilList();
            foreach (ModbusDpkt d in ModbusDpktRegListe(dev).Values)
            {
                if (d is ModbusCoil) liste.Add(d.Register, (ModbusCoil)d);
            }
            return liste;
        }
        #endregion

        #region Registers
        /// <summary>Removes the datapoint from the register table.</summary>
        public static void ClearModbusReg(uint id)
        {
            Tabelle.RemoveAll(d => d.ID == id);
        }

        /// <summary>
        /// Adds the point to the register table, with a new ID from the IdMgr if it has none.
        /// False when the device's register is a datapoint already.
        /// </summary>
        public static bool AddModbusReg(ModbusDpkt dpkt)
        {
            if (dpkt.m_Modbus == null) dpkt.m_Modbus = GetModbusGeraet(dpkt.IDGeraet);
            if (GetModbusDpkt(dpkt.m_Modbus, dpkt.Register) != null) return false;
            if (dpkt.ID == 0)
                dpkt.ID = Daten.CurrentProjekt.IdMgr.GetId(dpkt.IsAnalog ? IDKenner.ModuleModbusAnalog : IDKenner.ModuleModbusBinaer);
            dpkt.IDGeraet = dpkt.m_Modbus.IdGeraet;
            Tabelle.Add(dpkt);
            return true;
        }

        /// <summary>Makes the template register of the device a datapoint; false when it is one already or the template has no such register.</summary>
        public static bool AddModbusReg(XML_ModbusGeraet dev, uint reg)
        {
            ModbusDpkt v = dev.FindVorlage(reg, dev.IsBinaryReg(reg), "", "");
            return v != null && AddModbusReg(Neu(dev, v));
        }

        public static ModbusDpkt GetModbusDpkt(uint id)
        {
            return Tabelle.Find(d => d.ID == id);
        }

        public static ModbusDpkt GetModbusDpkt(XML_ModbusGeraet dev, uint reg)
        {
            return Tabelle.Find(d => d.IDGeraet == dev.IdGeraet && d.Register == reg);
        }

        /// <summary>A point of the device made from its template register, without ID.</summary>
        private static ModbusDpkt Neu(XML_ModbusGeraet dev, ModbusDpkt vorlage)
        {
            ModbusDpkt d = vorlage.IsBinary ? (ModbusDpkt)new ModbusCoil(vorlage) : new ModbusHolding(vorlage);
            d.IDGeraet = dev.IdGeraet;
            d.m_Modbus = dev;
            return d;
        }
        #endregion
    }
}
