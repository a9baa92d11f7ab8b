/*
 * Holds the project's function block objects as IoInfo entries, loads them from the Objekt
 * children of an FbCfg element, writes them back there, and finds one by id. ReadXml appends each
 * Objekt in document order, and WriteXml writes the same four attributes, so a list written and
 * read again gives the same ID, PlanID, Name and Pfad.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.DataBase
{
    /// <summary>
    /// The function block objects of the project's plans (Anlage.FbCfg), which channels link to
    /// by their FB id. Stored as &lt;FbCfg&gt;&lt;Objekt ID PlanID Name Pfad/&gt;&lt;/FbCfg&gt;.
    /// </summary>
    public partial class FbKonfiguration
    {
        private readonly List<IoInfo> m_Objekte = new List<IoInfo>();

        public List<IoInfo> Objekte
        {
            get { return m_Objekte; }
        }

        /// <summary>
        /// Linear search that returns the first object with that id, or null. The uint id is cast
        /// to int the same way ReadXml stores it, so for example 0x80000001 still matches the
        /// negative int stored for it.
        /// </summary>
        public IoInfo Find(uint id)
        {
            foreach (IoInfo io in m_Objekte)
            {
                if (io.ID == (int)id) return io;
            }
            return null;
        }

        public void ReadXml(XmlElement node)
        {
            foreach (XmlNode child in node.SelectNodes("Objekt"))
            {
                XmlElement e = (XmlElement)child;
                IoInfo io = new IoInfo();
                io.ID = (int)GpConvert.ToUInt(e.GetAttribute("ID"));
                io.PlanID = GpConvert.ToInt(e.GetAttribute("PlanID"));
                io.Name = e.GetAttribute("Name");
                io.Pfad = e.GetAttribute("Pfad");
                m_Objekte.Add(io);
            }
        }

        public void WriteXml(XmlElement node)
        {
            foreach (IoInfo io in m_Objekte)
            {
                XmlElement e = node.OwnerDocument.CreateElement("Objekt");
                e.SetAttribute("ID", GpConvert.ToHex((uint)io.ID));
                e.SetAttribute("PlanID", io.PlanID.ToString());
                e.SetAttribute("Name", io.Name);
                e.SetAttribute("Pfad", io.Pfad);
                node.AppendChild(e);
            }
        }
    }
}
