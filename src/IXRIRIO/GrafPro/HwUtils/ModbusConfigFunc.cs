using System;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.HwUtils
{
    /// <summary>
    /// The Modbus mode of a CPU (property Schnittstelle3): "0" none, "1" RTU master, "2" RTU
    /// slave, "3" TCP client, "256" extended configuration.
    /// </summary>
    public static class ModbusConfigFunc
    {
        /// <summary>
        /// The mode code of a stored value or of a mode text shown in the dialog ("-", "Modbus RTU
        /// Master", "Modbus RTU Slave", "Modbus TCP Client", "aktiv"); 256 and above give "256".
        /// </summary>
        public static string ExtractModusValue(string strWert)
        {
            string s = (strWert ?? "").Trim();
            switch (s)
            {
                case "":
                case "-": return "0";
                case "Modbus RTU Master": return "1";
                case "Modbus RTU Slave": return "2";
                case "Modbus TCP Client": return "3";
                case "aktiv": return "256";
            }
            uint code = GpConvert.ToUInt(s);
            return code >= 256 ? "256" : code.ToString();
        }
    }

    /// <summary>
    /// How a station reaches the BACnet network: USB without a modem, MODEM through the
    /// station's modem, LTE_BACNET through an LTE modem of that type.
    /// </summary>
    public enum ModemTyp
    {
        USB,
        MODEM,
        LTE_BACNET,
    }
}
