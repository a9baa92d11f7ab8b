using System;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.WmBibliothek
{
    public partial class Kanaltyp
    {
        /// <summary>
        /// The type as a property of the channel: Bezeichnung is the caption, item Typlist the bit
        /// patterns the channel may take (comma list; empty = every type of the hardware library).
        /// </summary>
        public SaProperty Property = new SaProperty("Kanaltyp", "m_ctrl_EA_Typ");

        /// <summary>The texts (keys, or translated) of the types the channel may take, in library order.</summary>
        public List<string> ListKanaltypen(bool translated)
        {
            List<string> list = new List<string>();
            string typlist = Property.GetItemString("Typlist");
            foreach (SaProperty typ in Daten.HwLibrary.Kanaltypen)
            {
                if (typlist != "" && !StrUtil.IsInString(typlist, typ.Wert, ',')) continue;
                list.Add(translated ? LangUtils.TranslateCond(typ.Name) : typ.Name);
            }
            return list;
        }

        /// <summary>Takes the type of that text (key, or translated); false when the library has no such type.</summary>
        public bool InitStrTyp(string text, bool translated)
        {
            foreach (SaProperty typ in Daten.HwLibrary.Kanaltypen)
            {
                if ((translated ? LangUtils.TranslateCond(typ.Name) : typ.Name) != text) continue;
                StrTyp = typ.Name;
                Wert = typ.Wert;
                return true;
            }
            return false;
        }
    }

    public partial class XML_EA
    {
        /// <summary>
        /// Sets the channel to the type of that bit pattern: measuring range and process value
        /// start from the type's default range (none for a binary type).
        /// </summary>
        public void InitKanal(string typBits)
        {
            SaProperty typ = Daten.HwLibrary.FindKanaltyp(typBits);
            Kanaltyp.Wert = typBits;
            if (typ != null) Kanaltyp.StrTyp = typ.Name;
            Messbereich = new SaZahlenwert(Bereich("Messbereich", typ));
            Prozesswert = new SaProzesswert(Bereich("Prozesswert", typ));
        }

        /// <summary>
        /// Recomputes the datapoint ids from the channel's place: PIO = 0x01000000 | the device's
        /// Io_Adr | 0x100 for an output | the channel's number among the device's inputs or outputs
        /// (Kanalnummer counts both, outputs after inputs); internID = PIO | 0x1000,
        /// zwangshandID = PIO | 0x2000.
        /// </summary>
        public void UpdatePIO()
        {
            if (Parent == null) return;
            int nr = iKanal - (IsOutput ? Parent.GetMinOutputKanal() : Parent.GetMinInputKanal()) + 1;
            PIO = 0x01000000 | GpConvert.ToUInt(Parent.io_addr) | (IsOutput ? 0x100u : 0u) | (uint)nr;
            internID = PIO | 0x1000;
            zwangshandID = PIO | 0x2000;
        }

        /// <summary>Drops the properties that are not for the channel's type: those whose Typlist lacks the type's bit pattern.</summary>
        public void RemoveUnused()
        {
            m_PropList.RemoveAll(delegate (SaProperty p)
            {
                string typlist = p.GetItemString("Typlist");
                return typlist != "" && !StrUtil.IsInString(typlist, Kanaltyp.Wert, ',');
            });
        }

        private static SaProperty Bereich(string name, SaProperty typ)
        {
            SaProperty p = new SaProperty(name);
            if (typ != null)
            {
                foreach (string item in new string[] { "Min", "Max", "Dim", "NkStelle", "Minwert", "Maxwert" })
                {
                    if (typ[item] != "") p[item] = typ[item];
                }
            }
            p.Change = "Yes";
            return p;
        }
    }
}
