using System.Collections;
using System.Xml;

namespace IXRIRIO.E33_Utils
{
    public static class XmlUtil
    {
        /// <summary>The direct child elements of that name, in document order.</summary>
        public static ArrayList FindChildren(XmlNode parent, string elementName)
        {
            ArrayList list = new ArrayList();
            if (parent == null) return list;
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlElement && node.Name == elementName) list.Add(node);
            }
            return list;
        }

        /// <summary>The attribute's value, or null when the node has no such attribute.</summary>
        public static string GetAttributeValue(XmlNode node, string attrName)
        {
            XmlAttribute attr = node.Attributes != null ? node.Attributes[attrName] : null;
            return attr != null ? attr.Value : null;
        }
    }
}
