using System;

namespace IXRIRIO.E33_Utils
{
    public static class TimeUtils
    {
        /// <summary>Local time of a Unix timestamp (seconds since 1970 UTC, as text); bad input gives 1970.</summary>
        public static DateTime GetWindowsDateTimeFromUnixTimestamp(string unixSeconds)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(GpConvert.ToUInt(unixSeconds)).ToLocalTime();
        }
    }
}
