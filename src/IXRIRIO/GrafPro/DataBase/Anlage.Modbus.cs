using System;
using System.Collections.Generic;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.DataBase
{
    public partial class Anlage
    {
        private readonly List<ModbusDpkt> m_ModbusReg = new List<ModbusDpkt>();

        /// <summary>
        /// The Modbus register table: the registers of the project's Modbus devices that are
        /// datapoints (see HwUtils.SaHwTabUtils).
        /// </summary>
        public List<ModbusDpkt> ModbusReg
        {
            get { return m_ModbusReg; }
        }
    }
}
