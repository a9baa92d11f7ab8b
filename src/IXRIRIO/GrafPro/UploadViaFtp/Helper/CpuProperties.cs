using System;
using IXRIRIO.GrafPro.Ftp;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.UploadViaFtp.Helper
{
    /// <summary>
    /// Properties of a station's CPU that the FTP transfers depend on.
    /// </summary>
    public class CpuProperties
    {
        public class Data
        {
            /// <summary>Device type of the CPU, e.g. "6610"; "" when the station has none.</summary>
            public string Geraetetyp = "";
        }

        /// <summary>
        /// The properties of the station's CPU as the project configures them. The dialogs only
        /// ask for these (bFromCpu false), so nothing is read from the CPU and log stays unused.
        /// </summary>
        public static Data Create(uint station, bool bFromCpu, IWriteFtpResult log)
        {
            Data data = new Data();
            CpuInfo cpu = HwInfo.FindCpuByAdr(station);
            if (cpu != null) data.Geraetetyp = ((XML_Geraet)cpu.Geraet).Geraetetyp;
            return data;
        }
    }
}
