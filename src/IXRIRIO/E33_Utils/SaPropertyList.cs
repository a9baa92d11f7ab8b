using System;
using System.Collections.Generic;

namespace IXRIRIO.E33_Utils
{
    /// <summary>
    /// An ordered list of properties. Its text form is the one the controller speaks:
    /// "[name]" opens a property, each "key=value" line below it is an item, "[]" closes the
    /// list. A "key=value" line outside a section is a property with that name and value.
    /// </summary>
    public class SaPropertyList : List<SaProperty>
    {
        public SaPropertyList()
        {
        }

        /// <summary>A deep copy: editing the copy leaves the source as it is.</summary>
        public SaPropertyList(SaPropertyList src)
        {
            if (src == null) return;
            foreach (SaProperty prop in src) Add(new SaProperty(prop));
        }

        /// <summary>Parses the text form; lines are split at the separator, "\r" is dropped.</summary>
        public SaPropertyList(string text, string separator)
        {
            SaProperty section = null;
            if (text == null) return;
            foreach (string raw in text.Split(new string[] { separator }, StringSplitOptions.None))
            {
                string line = raw.Trim('\r', '\n', '\0');
                if (line.Trim().Length == 0) continue;
                if (line.StartsWith("[") && line.TrimEnd().EndsWith("]"))
                {
                    string name = line.Trim().Substring(1, line.Trim().Length - 2);
                    if (name.Length == 0)
                        break;
                    section = new SaProperty(name);
                    Add(section);
                    continue;
                }
                int pos = line.IndexOf('=');
                string key = pos < 0 ? line.Trim() : line.Substring(0, pos).Trim();
                string wert = pos < 0 ? "" : line.Substring(pos + 1);
                if (section != null)
                    section.Items.Add(new SaPropertyItem(key, wert));
                else
                {
                    SaProperty prop = new SaProperty(key);
                    prop.Wert = wert;
                    Add(prop);
                }
            }
        }

        /// <summary>The property of that name, or null.</summary>
        public SaProperty this[string name]
        {
            get { return Find(name); }
        }

        public SaProperty Find(string name)
        {
            foreach (SaProperty prop in this)
            {
                if (prop.Name == name) return prop;
            }
            return null;
        }

        /// <summary>The value of the property of that name, or null when there is none.</summary>
        public string GetValue(string name)
        {
            SaProperty prop = Find(name);
            return prop != null ? prop.Wert : null;
        }

        /// <summary>Sets the value, adding the property when the list has none of that name.</summary>
        public void SetValue(string name, string wert)
        {
            SaProperty prop = Find(name);
            if (prop == null)
            {
                prop = new SaProperty(name);
                Add(prop);
            }
            prop.Wert = wert;
        }

        /// <summary>Takes over the values of the properties that both lists hold.</summary>
        public void Update(SaPropertyList src)
        {
            if (src == null) return;
            foreach (SaProperty prop in src)
            {
                SaProperty own = Find(prop.Name);
                if (own != null) own.Wert = prop.Wert;
            }
        }

        /// <summary>The text form, one line per entry, with an empty line after each section.</summary>
        public StrList ToStrList_WithExtraLineAfterSection()
        {
            StrList list = new StrList("\n");
            foreach (SaProperty prop in this)
            {
                list.Add("[" + prop.Name + "]");
                foreach (SaPropertyItem item in prop.Items) list.Add(item.Name + "=" + item.Wert);
                list.Add("");
            }
            return list;
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (SaProperty prop in this) sb.Append(prop.ToString());
            sb.Append("[]\n");
            return sb.ToString();
        }
    }
}
