using System;
using System.Collections.Generic;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.HwUtils;
using SaInterface;

namespace IXRIRIO.GrafPro.BACnet
{
    /// <summary>
    /// Type, station and object properties of a BACnet object, and its working copies: the
    /// dialogs edit a copy (CreateWorkingCopy) and write it back (UpdateWithWorkingCopy or
    /// CSaGPBACnetManager.SetBACnetObject). Object properties are stored as Property child
    /// elements (Name, Wert).
    /// </summary>
    public partial class CSaGPItemBACnetObject : IItemBACnetObject
    {
        private SaPropertyList m_Properties = new SaPropertyList();
        /// <summary>The object properties as they were when this working copy was made; null for the project's object.</summary>
        private SaPropertyList m_InitProperties;

        public InterfaceType Typ { get; set; }

        /// <summary>Station number of the automation station that last used the object.</summary>
        public uint LastUsingInStation { get; set; }

        /// <summary>Outputs are commanded with priorities (BACnet commandable objects).</summary>
        public bool IsCommandable
        {
            get { return Typ == InterfaceType.MBS_ANALOG_OUTPUT || Typ == InterfaceType.MBS_BINARY_OUTPUT; }
        }

        public CSaGPItemBACnetObject CreateWorkingCopy()
        {
            CSaGPItemBACnetObject copy = new CSaGPItemBACnetObject();
            copy.UpdateWithWorkingCopy(this);
            copy.m_InitProperties = new SaPropertyList(m_Properties);
            return copy;
        }

        /// <summary>Takes over all data of the working copy.</summary>
        public void UpdateWithWorkingCopy(CSaGPItemBACnetObject copy)
        {
            IdBACnet = copy.IdBACnet;
            IdDevice = copy.IdDevice;
            IdGeraet = copy.IdGeraet;
            ObjectName = copy.ObjectName;
            ObjectDescription = copy.ObjectDescription;
            Typ = copy.Typ;
            LastUsingInStation = copy.LastUsingInStation;
            m_Properties = new SaPropertyList(copy.m_Properties);
        }

        /// <summary>True when the object holds the same data as the other one.</summary>
        public bool IsEqual(CSaGPItemBACnetObject other)
        {
            return other != null && IdBACnet == other.IdBACnet && IdDevice == other.IdDevice && IdGeraet == other.IdGeraet &&
                   ObjectName == other.ObjectName && ObjectDescription == other.ObjectDescription && Typ == other.Typ &&
                   LastUsingInStation == other.LastUsingInStation && m_Properties.ToString() == other.m_Properties.ToString();
        }

        /// <summary>The property's value; "" and false when the object has no such property.</summary>
        public bool GetObjectProperties(out string strValue, string strName)
        {
            return Get(m_Properties, out strValue, strName);
        }

        /// <summary>The property's value when the working copy was made (the current one for the project's object).</summary>
        public bool GetBACnetObjectInitProperties(out string strValue, string strNameProperty)
        {
            return Get(m_InitProperties ?? m_Properties, out strValue, strNameProperty);
        }

        public void SetObjectProperties(string strName, string strValue)
        {
            m_Properties.SetValue(strName, strValue);
        }

        public void RemoveObjectProperties(string strName)
        {
            SaProperty prop = m_Properties.Find(strName);
            if (prop != null) m_Properties.Remove(prop);
        }

        private static bool Get(SaPropertyList list, out string strValue, string strName)
        {
            strValue = list.GetValue(strName);
            if (strValue != null) return true;
            strValue = "";
            return false;
        }

        /// <summary>Attributes Typ (a device object without it: MBS_DEVICE, else MBS_ANALOG_VALUE) and LastUsingInStation, Property children.</summary>
        private void ReadXmlProperties(XmlElement node)
        {
            InterfaceType typ;
            if (!Enum.TryParse(node.GetAttribute("Typ"), out typ))
                typ = IdGeraet != 0 ? InterfaceType.MBS_DEVICE : InterfaceType.MBS_ANALOG_VALUE;
            Typ = typ;
            LastUsingInStation = GpConvert.ToUInt(node.GetAttribute("LastUsingInStation"));
            m_Properties = XmlPropertyList.Read(node, "Property");
        }

        private void WriteXmlProperties(XmlElement node)
        {
            node.SetAttribute("Typ", Typ.ToString());
            node.SetAttribute("LastUsingInStation", LastUsingInStation.ToString());
            XmlPropertyList.Write(node, "Property", m_Properties);
        }
    }

    public partial class CSaGPBACnetManager
    {
        public List<IItemBACnetObject> GetListAllBACnetObjects()
        {
            return new List<IItemBACnetObject>(m_Objekte.ToArray());
        }

        public bool SetBACnetObject(CSaGPItemBACnetObject obj)
        {
            return SetBACnetObject(obj, false);
        }

        /// <summary>
        /// Writes a working copy into the project's object of its id (added when the project has
        /// none). True when that changed the project; with bForce also for an object that was
        /// changed in place (the project's own object).
        /// </summary>
        public bool SetBACnetObject(CSaGPItemBACnetObject obj, bool bForce)
        {
            if (obj == null) return false;
            bool bChanged = false;
            CSaGPItemBACnetObject own = GetBACnetObject(obj.IdBACnet);
            if (own == null)
            {
                own = new CSaGPItemBACnetObject();
                own.UpdateWithWorkingCopy(obj);
                m_Objekte.Add(own);
                bChanged = true;
            }
            else if (own != obj && !own.IsEqual(obj))
            {
                own.UpdateWithWorkingCopy(obj);
                bChanged = true;
            }
            return bChanged || bForce;
        }

        /// <summary>
        /// Adds the device object of a device: idBACnet 0 takes a new id; location and PTP
        /// properties are set when given.
        /// </summary>
        public CSaGPItemBACnetObject CreateNewBACnetObj(uint idGeraet, uint idBACnet, uint idDevice, string strName, string strDescription, string strLocation, string strPtpProperties)
        {
            CSaGPItemBACnetObject obj = Neu(InterfaceType.MBS_DEVICE, idBACnet);
            obj.IdGeraet = idGeraet;
            obj.IdDevice = idDevice;
            obj.ObjectName = strName;
            obj.ObjectDescription = strDescription;
            if (strLocation.Length > 0) obj.SetObjectProperties("Location", strLocation);
            if (strPtpProperties.Length > 0) obj.SetObjectProperties("PtpProperties", strPtpProperties);
            CpuInfo cpu = HwInfo.FindCpuByGeraeteId(idGeraet);
            if (cpu != null) obj.LastUsingInStation = cpu.Station;
            return obj;
        }

        /// <summary>Adds a new object of the type with a new id and a free name such as "ANALOG_VALUE_101".</summary>
        public CSaGPItemBACnetObject CreateNewBACnetObj(InterfaceType typ)
        {
            CSaGPItemBACnetObject obj = Neu(typ, 0);
            string name = typ.ToString().Replace("MBS_", "") + "_" + (obj.IdBACnet & 0x00FFFFFF);
            obj.ObjectName = name;
            for (int i = 2; CheckValidObjectName(obj.ObjectName, obj.IdBACnet) != 0; i++) obj.ObjectName = name + "_" + i;
            return obj;
        }

        private CSaGPItemBACnetObject Neu(InterfaceType typ, uint idBACnet)
        {
            CSaGPItemBACnetObject obj = new CSaGPItemBACnetObject();
            obj.IdBACnet = idBACnet != 0 ? idBACnet : ((IdMgr)Globals.IdMgr).GetId(IDKenner.BACnetObjekt);
            obj.Typ = typ;
            m_Objekte.Add(obj);
            return obj;
        }
    }
}
