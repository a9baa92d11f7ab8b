using System;
using System.Collections.Generic;
using System.Xml;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.BACnet
{
    /// <summary>
    /// A BACnet object of the project. A device object belongs to a central device (IdGeraet) and
    /// carries the BACnet device instance (IdDevice).
    /// </summary>
    public partial class CSaGPItemBACnetObject
    {
        public uint IdBACnet { get; set; }
        public uint IdDevice { get; set; }
        /// <summary>The device whose device object this is, 0 for any other object.</summary>
        public uint IdGeraet { get; set; }
        public string ObjectName { get; set; } = "";
        public string ObjectDescription { get; set; } = "";

        public void ReadXml(XmlElement node)
        {
            IdBACnet = GpConvert.ToUInt(node.GetAttribute("IdBACnet"));
            IdDevice = GpConvert.ToUInt(node.GetAttribute("IdDevice"));
            IdGeraet = GpConvert.ToUInt(node.GetAttribute("IdGeraet"));
            ObjectName = node.GetAttribute("ObjectName");
            ObjectDescription = node.GetAttribute("ObjectDescription");
            ReadXmlProperties(node);
        }

        public void WriteXml(XmlElement node)
        {
            node.SetAttribute("IdBACnet", GpConvert.ToHex(IdBACnet));
            node.SetAttribute("IdDevice", IdDevice.ToString());
            node.SetAttribute("IdGeraet", IdGeraet.ToString());
            node.SetAttribute("ObjectName", ObjectName);
            node.SetAttribute("ObjectDescription", ObjectDescription);
            WriteXmlProperties(node);
        }
    }

    /// <summary>
    /// The BACnet objects of a project (Anlage.BACnet).
    /// </summary>
    public partial class CSaGPBACnetManager
    {
        private readonly List<CSaGPItemBACnetObject> m_Objekte = new List<CSaGPItemBACnetObject>();

        public List<CSaGPItemBACnetObject> Objekte
        {
            get { return m_Objekte; }
        }

        public CSaGPItemBACnetObject this[uint idBACnet]
        {
            get { return GetBACnetObject(idBACnet); }
        }

        public CSaGPItemBACnetObject GetBACnetObject(uint idBACnet)
        {
            foreach (CSaGPItemBACnetObject o in m_Objekte)
            {
                if (o.IdBACnet == idBACnet) return o;
            }
            return null;
        }

        /// <summary>The device object of a device, or null.</summary>
        public CSaGPItemBACnetObject GetBACnetObjFromGrafProID(uint idGeraet)
        {
            foreach (CSaGPItemBACnetObject o in m_Objekte)
            {
                if (idGeraet != 0 && o.IdGeraet == idGeraet) return o;
            }
            return null;
        }

        /// <summary>
        /// The IdBACnet of another device object that already has this device instance; 0 when
        /// the instance is free. The object idOwn itself does not count.
        /// </summary>
        public uint CheckValidDeviceID(uint idDevice, uint idOwn)
        {
            foreach (CSaGPItemBACnetObject o in m_Objekte)
            {
                if (o.IdBACnet != idOwn && o.IdGeraet != 0 && o.IdDevice == idDevice) return o.IdBACnet;
            }
            return 0;
        }

        /// <summary>The IdBACnet of another object with this name; 0 when the name is free.</summary>
        public uint CheckValidObjectName(string name, uint idOwn)
        {
            foreach (CSaGPItemBACnetObject o in m_Objekte)
            {
                if (o.IdBACnet != idOwn && string.Equals(o.ObjectName, name, StringComparison.OrdinalIgnoreCase)) return o.IdBACnet;
            }
            return 0;
        }
    }
}
