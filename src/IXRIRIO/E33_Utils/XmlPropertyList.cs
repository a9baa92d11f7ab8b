using System.Xml;

namespace IXRIRIO.E33_Utils
{
    /// <summary>
    /// Property lists in XML: one element per property (see SaProperty(XmlNode)).
    /// </summary>
    public static class XmlPropertyList
    {
        /// <summary>The properties of the child elements named elementName.</summary>
        public static SaPropertyList Read(XmlElement parent, string elementName)
        {
            SaPropertyList list = new SaPropertyList();
            if (parent == null) return list;
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlElement && node.Name == elementName) list.Add(new SaProperty(node));
            }
            return list;
        }

        /// <summary>Writes each property as a child element: attribute Name, then its items.</summary>
        public static void Write(XmlElement parent, string elementName, SaPropertyList list)
        {
            if (list == null) return;
            foreach (SaProperty prop in list) WriteProperty(parent, elementName, prop);
        }

        public static void WriteProperty(XmlElement parent, string elementName, SaProperty prop)
        {
            XmlElement e = parent.OwnerDocument.CreateElement(elementName);
            e.SetAttribute("Name", prop.Name);
            foreach (SaPropertyItem item in prop.Items) e.SetAttribute(item.Name, item.Wert ?? "");
            parent.AppendChild(e);
        }
    }
}
