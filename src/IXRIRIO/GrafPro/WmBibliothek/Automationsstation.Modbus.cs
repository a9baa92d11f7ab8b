using System;
using System.Collections.Generic;

namespace IXRIRIO.GrafPro.WmBibliothek
{
    public partial class Automationsstation
    {
        /// <summary>Station addresses on a Modbus line run from 1 to this.</summary>
        public const int MaxModbusAdr = 247;

        /// <summary>
        /// The Modbus station addresses that no other Modbus device of the same CPU in this station
        /// uses (so the device's own one is among them), in ascending order.
        /// </summary>
        public List<int> GetFreeModbusAdresses(XML_ModbusGeraet dev)
        {
            List<uint> belegt = new List<uint>();
            foreach (XML_Geraet g in Geraete)
            {
                XML_ModbusGeraet mb = g as XML_ModbusGeraet;
                if (mb != null && mb != dev && mb.CpuID == dev.CpuID) belegt.Add(mb.StationsNrUInt);
            }
            List<int> frei = new List<int>();
            for (int adr = 1; adr <= MaxModbusAdr; adr++)
            {
                if (!belegt.Contains((uint)adr)) frei.Add(adr);
            }
            return frei;
        }
    }
}
