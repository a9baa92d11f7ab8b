using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.DataBase
{
    public partial class FbKonfiguration
    {
        private FbAdminObjekte m_AdminObj;

        /// <summary>What the plan objects use of the hardware: their Modbus datapoints.</summary>
        public FbAdminObjekte AdminObj
        {
            get
            {
                if (m_AdminObj == null) m_AdminObj = new FbAdminObjekte(this);
                return m_AdminObj;
            }
        }
    }

    /// <summary>
    /// The plan objects that use Modbus datapoints, stored as
    /// &lt;ModbusObjekt ID Kng DpktID Len/&gt; in &lt;FbCfg&gt;; ID is that of the plan object.
    /// </summary>
    public class FbAdminObjekte
    {
        private readonly FbKonfiguration m_FbCfg;

        public FbAdminObjekte(FbKonfiguration fbCfg)
        {
            m_FbCfg = fbCfg;
        }

        public readonly List<ItemModbusObject> ModbusObjekte = new List<ItemModbusObject>();

        /// <summary>The Modbus objects by their plan object's ID (boxed uint), each with its plan.</summary>
        public Hashtable CreateTabModbusObjects()
        {
            Hashtable tab = new Hashtable();
            foreach (ItemModbusObject o in ModbusObjekte)
            {
                IoInfo io = m_FbCfg.Find(o.IdAdmin);
                o.IdPlan = io != null ? (uint)io.PlanID : 0;
                tab[o.IdAdmin] = o;
            }
            return tab;
        }

        public void ReadXml(XmlElement fbCfg)
        {
            ModbusObjekte.Clear();
            foreach (XmlNode node in fbCfg.SelectNodes("ModbusObjekt"))
            {
                XmlElement e = (XmlElement)node;
                ItemModbusObject o = new ItemModbusObject();
                o.IdAdmin = GpConvert.ToUInt(e.GetAttribute("ID"));
                o.Kng = (ItemModbusObject.KNG)Enum.Parse(typeof(ItemModbusObject.KNG), e.GetAttribute("Kng"));
                o.DpktID = GpConvert.ToUInt(e.GetAttribute("DpktID"));
                o.Len = GpConvert.ToUInt(e.GetAttribute("Len"));
                ModbusObjekte.Add(o);
            }
        }

        public void WriteXml(XmlElement fbCfg)
        {
            foreach (ItemModbusObject o in ModbusObjekte)
            {
                XmlElement e = fbCfg.OwnerDocument.CreateElement("ModbusObjekt");
                e.SetAttribute("ID", GpConvert.ToHex(o.IdAdmin));
                e.SetAttribute("Kng", o.Kng.ToString());
                e.SetAttribute("DpktID", GpConvert.ToHex(o.DpktID));
                e.SetAttribute("Len", o.Len.ToString());
                fbCfg.AppendChild(e);
            }
        }
    }

    /// <summary>
    /// A plan object that uses a Modbus datapoint, or Len registers from it on (a register list).
    /// </summary>
    public class ItemModbusObject
    {
        /// <summary>Whether the object reads the datapoint, writes it, or both.</summary>
        public enum KNG
        {
            lesen_schreiben,
            nur_lesen,
            nur_schreiben,
        }

        public uint IdAdmin;
        public uint IdPlan;
        public KNG Kng;
        public uint DpktID;
        public uint Len = 1;
    }
}
