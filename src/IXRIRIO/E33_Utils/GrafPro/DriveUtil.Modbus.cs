using System.IO;

namespace IXRIRIO.E33_Utils.GrafPro
{
    /// <summary>
    /// Folders and files of the program and the current project.
    /// </summary>
    public static partial class DriveUtil
    {
        /// <summary>The folder of the project's Modbus Pro device descriptions, a subfolder of the project folder.</summary>
        public static string ModbusProjPath()
        {
            return Path.Combine(Daten.CurrentProjekt.Pfad, "ModbusPro");
        }

        /// <summary>The project's Modbus Pro configuration: the list of its device descriptions.</summary>
        public static string XMLModbusProHwConfig()
        {
            return Path.Combine(ModbusProjPath(), "hwconfig_mod.xml");
        }
    }
}
