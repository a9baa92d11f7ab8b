using System;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.Datenpunkte
{
    /// <summary>
    /// A datapoint value record as the CPU sends it: name "0x&lt;id&gt;", items v (value), s (status
    /// bits) and t (unix time of the value). A null record gives an empty one (Name "").
    /// </summary>
    public class CpsDpkt : SaProperty
    {
        /// <summary>The module of the point cannot be reached.</summary>
        public const uint STATUS_KOMM_FEHLER = 0x00000001;
        /// <summary>The module of the point reports a fault.</summary>
        public const uint STATUS_MODUL_FEHLER = 0x00000002;
        /// <summary>The value is forced by hand.</summary>
        public const uint STATUS_HAND = 0x00000400;

        public CpsDpkt(SaProperty dp)
            : base(dp ?? new SaProperty())
        {
        }

        public string sValue
        {
            get { return GetItemString("v"); }
        }

        /// <summary>The value as a whole number ("1" gives 1, "12.7" gives 12).</summary>
        public int iValue
        {
            get { return (int)GpConvert.ToFloat(sValue); }
        }

        public uint uiStatus
        {
            get { return GetItemUInt("s"); }
        }

        /// <summary>Local time of the value; DateTime.MinValue when the record has none.</summary>
        public DateTime TimeStamp
        {
            get
            {
                if (GetItemString("t").Length == 0) return DateTime.MinValue;
                return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(GetItemUInt("t")).ToLocalTime();
            }
        }

        public string sTime
        {
            get { return TimeStamp == DateTime.MinValue ? "" : TimeStamp.ToString("dd.MM.yyyy HH:mm:ss"); }
        }

        public bool Status_Komm_Fehler
        {
            get { return (uiStatus & STATUS_KOMM_FEHLER) != 0; }
        }

        public bool Status_Modul_Fehler
        {
            get { return (uiStatus & STATUS_MODUL_FEHLER) != 0; }
        }

        /// <summary>
        /// Value, status bits and status text of the point. True when the value is valid; false
        /// without a record or with a communication or module fault (the text names it).
        /// </summary>
        public bool ExtValue(ref long bits, ref string value, ref string status)
        {
            bits = uiStatus;
            value = sValue;
            status = "";
            if (Name.Length == 0) return false;
            if (Status_Komm_Fehler)
            {
                status = LangUtils.Translate("Dpkt.Komm_Fehler");
                return false;
            }
            if (Status_Modul_Fehler)
            {
                status = LangUtils.Translate("Dpkt.Modul_Fehler");
                return false;
            }
            if ((uiStatus & STATUS_HAND) != 0) status = LangUtils.Translate("Dpkt.Hand");
            return true;
        }
    }
}
