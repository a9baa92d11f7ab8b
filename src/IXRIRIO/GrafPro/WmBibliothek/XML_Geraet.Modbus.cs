using System;

namespace IXRIRIO.GrafPro.WmBibliothek
{
    public partial class XML_Geraet
    {
        /// <summary>
        /// True when the CPU (a central device) takes the "Zuordnung" of its Modbus devices: its
        /// property "ModbusZuordnung" is "1".
        /// </summary>
        public bool SupportCpuModbusZuordnung
        {
            get { return Std("ModbusZuordnung") == "1"; }
        }
    }
}
