using System;
using System.Drawing;

namespace IXRIRIO.E33_Utils.GrafPro
{
    /// <summary>
    /// The program's settings, each with its default.
    /// </summary>
    public class Registry
    {
        public static readonly Registry Daten = new Registry();

        /// <summary>Wait in ms after a dialog gave its access manager back to the connection.</summary>
        public int WaitAfterDeleteAccessManager = 100;

        /// <summary>Timing traces are written from this level on (0 = none).</summary>
        public uint TraceFlagsAktualisierung = 0;

        /// <summary>Background of a value that differs from the configuration.</summary>
        public Color ColCfgErr = Color.LightCoral;

        /// <summary>Timeout of an FTP transfer to the CPU, in seconds.</summary>
        public int FTPtransmission_Timeout = 30;

        /// <summary>FTP port of the CPUs (their address is the CPU's IpAdr).</summary>
        public int FtpPort = 2121;

        /// <summary>FTP login at the CPUs.</summary>
        public string FtpUser = "gpro";
        public string FtpPassword = "gpro";

        /// <summary>TCP port of the CPU's command and datapoint channel.</summary>
        public int CpuPort = 5700;

        /// <summary>Time in ms a CPU has to connect and to answer a command before it counts as a timeout.</summary>
        public int CpuTimeout = 5000;
    }
}
