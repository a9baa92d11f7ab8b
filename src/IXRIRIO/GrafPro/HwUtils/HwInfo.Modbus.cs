using System;
using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.HwUtils
{
    public partial class HwInfo
    {
        /// <summary>The Modbus devices polled by the CPU (IdGeraet of its central device).</summary>
        public static List<XML_ModbusGeraet> GetModbusGeraete(uint cpuUID)
        {
            List<XML_ModbusGeraet> liste = new List<XML_ModbusGeraet>();
            foreach (Automationsstation a in Stationen())
            {
                foreach (XML_Geraet g in a.Geraete)
                {
                    XML_ModbusGeraet mb = g as XML_ModbusGeraet;
                    if (mb != null && mb.CpuID == cpuUID) liste.Add(mb);
                }
            }
            return liste;
        }

        /// <summary>
        /// The Modbus datapoint of the plan object: Upper32 its ID, Lower32 the number of registers;
        /// 0 when the object has none.
        /// </summary>
        public static uiUnion Modbus_GetDpktID(uint adminId)
        {
            uiUnion ret = new uiUnion();
            Hashtable tab = Daten.CurrentProjekt.FbCfg.AdminObj.CreateTabModbusObjects();
            ItemModbusObject o = tab[adminId] as ItemModbusObject;
            if (o != null)
            {
                ret.Upper32 = o.DpktID;
                ret.Lower32 = o.Len;
            }
            return ret;
        }

        #region Links of the datapoints to plan objects
        /// <summary>
        /// Sets each point's IDLink from the plan objects (adminObjekte, by default the project's
        /// FbCfg.AdminObj.CreateTabModbusObjects()) and returns the list.
        /// </summary>
        public static ModbusHoldingList CheckFb(ModbusHoldingList liste, Hashtable adminObjekte)
        {
            Hashtable admin = adminObjekte ?? Daten.CurrentProjekt.FbCfg.AdminObj.CreateTabModbusObjects();
            foreach (ModbusHolding d in liste.Values) d.IDLink = LinkID(d, admin);
            return liste;
        }

        public static ModbusCoilList CheckFb(ModbusCoilList liste, Hashtable adminObjekte)
        {
            Hashtable admin = adminObjekte ?? Daten.CurrentProjekt.FbCfg.AdminObj.CreateTabModbusObjects();
            foreach (ModbusCoil d in liste.Values) d.IDLink = LinkID(d, admin);
            return liste;
        }

        /// <summary>The device's holdings that a plan object uses.</summary>
        public static ModbusHoldingList GetLinkedHoldingList(XML_ModbusGeraet dev, Hashtable adminObjekte)
        {
            ModbusHoldingList liste = new ModbusHoldingList();
            foreach (ModbusHolding d in CheckFb(SaHwTabUtils.ModbusHoldingListe(dev), adminObjekte).Values)
            {
                if (d.IDLink != 0) liste.Add(d.Register, d);
            }
            return liste;
        }

        /// <summary>The device's coils that a plan object uses.</summary>
        public static ModbusCoilList GetLinkedCoilList(XML_ModbusGeraet dev, Hashtable adminObjekte)
        {
            ModbusCoilList liste = new ModbusCoilList();
            foreach (ModbusCoil d in CheckFb(SaHwTabUtils.ModbusCoilListe(dev), adminObjekte).Values)
            {
                if (d.IDLink != 0) liste.Add(d.Register, d);
            }
            return liste;
        }

        /// <summary>
        /// The plan object using the point: the one whose datapoint it is, or whose register list
        /// (Len registers from its datapoint on) holds it. 0 when none.
        /// </summary>
        internal static uint LinkID(ModbusDpkt d, Hashtable adminObjekte)
        {
            foreach (ItemModbusObject o in adminObjekte.Values)
            {
                ModbusDpkt erster = SaHwTabUtils.GetModbusDpkt(o.DpktID);
                if (erster != null && erster.IDGeraet == d.IDGeraet
                    && d.Register >= erster.Register && d.Register < erster.Register + Math.Max(o.Len, 1))
                    return o.IdAdmin;
            }
            return 0;
        }
        #endregion
    }
}
