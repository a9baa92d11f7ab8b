using System;
using System.Collections.Generic;

namespace IXRIRIO.E33_Utils.GrafPro
{
    /// <summary>
    /// A unit the measuring ranges use (Dim), e.g. "°C". Standard units come with the project,
    /// units the user types in are added with Specification "User". BACnetID is the unit's
    /// number in BACnet.
    /// </summary>
    public class SaDimension
    {
        public uint ID { get; set; }
        public int BACnetID { get; set; }
        public string Text { get; set; }
        public string Specification { get; set; }

        public SaDimension()
        {
            Text = "";
            Specification = "";
        }

        /// <summary>The unit as a range stores it: its text or language key.</summary>
        public string RawString()
        {
            return Text;
        }

        /// <summary>The unit as shown.</summary>
        public override string ToString()
        {
            return LangUtils.TranslateCond(Text);
        }
    }

    /// <summary>
    /// The units of the project (Globals.DimensionList).
    /// </summary>
    public class SaDimensionListe : List<SaDimension>
    {
        public List<string> GetStringList(bool translated)
        {
            List<string> list = new List<string>();
            foreach (SaDimension dim in this) list.Add(translated ? dim.ToString() : dim.RawString());
            return list;
        }

        /// <summary>The unit with that text, raw or as shown; null if there is none.</summary>
        public SaDimension Find(string text)
        {
            foreach (SaDimension dim in this)
            {
                if (dim.RawString() == text || dim.ToString() == text) return dim;
            }
            return null;
        }
    }

    /// <summary>
    /// The characters and the length a kind of text may have in the station, e.g. ZS_ERSATZTEXT
    /// for substitute texts and ZS_DIMENSION for units.
    /// </summary>
    public class SaZeichensatz
    {
        private readonly string m_Zeichen;

        public SaZeichensatz(string name, string zeichen, int maxLen)
        {
            Name = name;
            m_Zeichen = zeichen ?? "";
            MaxLen = maxLen;
        }

        public string Name { get; private set; }

        public int MaxLen { get; private set; }

        public char[] ToCharArr()
        {
            return m_Zeichen.ToCharArray();
        }
    }

    public class SaZeichensatzListe : List<SaZeichensatz>
    {
        /// <summary>The character set of that name, or null.</summary>
        public SaZeichensatz this[string name]
        {
            get
            {
                foreach (SaZeichensatz zs in this)
                {
                    if (zs.Name == name) return zs;
                }
                return null;
            }
        }
    }
}
