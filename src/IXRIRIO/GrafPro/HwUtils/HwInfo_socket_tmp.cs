using System;
using System.Collections.Generic;

// TEMPORARY (branch socket): the smallest CPU lookup the socket layer needs until the hardware
// model (HwInfo/CpuInfo from the project) lands; it is replaced by that model at merge.
namespace IXRIRIO.GrafPro.HwUtils
{
    public class CpuInfo
    {
        public uint Station { get; set; }
        public string IpAdr { get; set; }
    }

    public class HwInfo
    {
        /// <summary>Station -> IP address of its CPU; filled by the tests.</summary>
        public static readonly Dictionary<uint, string> IpAdressen = new Dictionary<uint, string>();

        /// <summary>The CPU with that station (LogAdr), or null.</summary>
        public static CpuInfo FindCpuByAdr(uint station)
        {
            string ip;
            lock (IpAdressen)
            {
                if (!IpAdressen.TryGetValue(station, out ip)) return null;
            }
            return new CpuInfo { Station = station, IpAdr = ip };
        }
    }
}
