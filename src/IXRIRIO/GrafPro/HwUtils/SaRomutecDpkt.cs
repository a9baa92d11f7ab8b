using System;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.HwUtils
{
    /// <summary>
    /// A card slot of a Romutec device, i.e. one of its m_Typen properties.
    /// </summary>
    public class RomutecModul
    {
        public RomutecModul(SaProperty slot)
        {
            Steckplatz = slot.Name;
        }

        public string Steckplatz { get; private set; }
    }

    /// <summary>
    /// The points of a Romutec device: each card type of the template has its registers
    /// (template items ModulTyp and Offset); a card in a slot gives them at the slot's Adr + Offset.
    /// </summary>
    public static class SaRomutecDpkt
    {
        /// <summary>The points (without IDs) that a card of that type gives in the slot starting at adr.</summary>
        public static ModbusDpktRegList MakeDpktRegList(XML_ModbusGeraet dev, uint adr, RomutecModul modul, string kartenTyp)
        {
            ModbusDpktRegList liste = new ModbusDpktRegList();
            foreach (ModbusHolding v in dev.st_Holdings.Values)
            {
                if (v.ModulTyp == kartenTyp) Add(liste, new ModbusHolding(v), dev, adr, modul);
            }
            foreach (ModbusCoil v in dev.st_Coils.Values)
            {
                if (v.ModulTyp == kartenTyp) Add(liste, new ModbusCoil(v), dev, adr, modul);
            }
            return liste;
        }

        private static void Add(ModbusDpktRegList liste, ModbusDpkt d, XML_ModbusGeraet dev, uint adr, RomutecModul modul)
        {
            d.Register = adr + d.Xml_Prop.GetItemUInt("Offset");
            d.Steckplatz = modul.Steckplatz;
            d.IDGeraet = dev.IdGeraet;
            d.m_Modbus = dev;
            liste.Add(d.Register, d);
        }

        /// <summary>Removes the points of the slot from the list.</summary>
        public static void RemoveDpkt(ModbusDpktRegList liste, string steckplatz)
        {
            List<uint> weg = new List<uint>();
            foreach (KeyValuePair<uint, ModbusDpkt> kv in liste)
            {
                if (kv.Value.Steckplatz == steckplatz) weg.Add(kv.Key);
            }
            foreach (uint reg in weg) liste.Remove(reg);
        }

        /// <summary>
        /// Makes the device's register lists (m_ListenParameter) from its datapoints: one list per
        /// slot over the card's analog registers, which the CPU reads as one block.
        /// </summary>
        public static void MakeBlockList(XML_ModbusGeraet dev)
        {
            SaPropertyList listen = new SaPropertyList();
            ModbusDpktRegList punkte = SaHwTabUtils.ModbusDpktRegListe(dev);
            foreach (SaProperty slot in dev.m_Typen)
            {
                uint reg = 0, len = 0;
                foreach (ModbusDpkt d in punkte.Values)
                {
                    if (d.Steckplatz != slot.Name || !d.IsAnalog) continue;
                    if (len == 0) reg = d.Register;
                    len++;
                }
                if (len == 0) continue;
                SaProperty liste = new SaProperty(slot.Name, slot.Bezeichnung + " " + slot.Wert);
                liste["Reg"] = reg.ToString();
                liste["Len"] = len.ToString();
                listen.Add(liste);
            }
            dev.m_ListenParameter = listen.Count > 0 ? listen : null;
        }
    }
}
