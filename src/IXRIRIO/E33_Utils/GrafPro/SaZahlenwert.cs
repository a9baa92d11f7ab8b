using System;
using System.Collections.Generic;
using System.Globalization;

namespace IXRIRIO.E33_Utils.GrafPro
{
    /// <summary>
    /// A property value with its format and limits, as the property grids edit it. It is a copy
    /// of the property (PropertyRef is the original), so a rejected value never reaches the
    /// property list. Everything lives in items:
    ///   Pos        grid position ("1" first tab, "2" second tab)
    ///   Minwert, Maxwert   limits of the value (empty = none), tested by TestBereich
    ///   NkStelle   decimal places ToString formats a number with (empty = as entered)
    ///   MaxLen     longest text (empty or 0 = no limit)
    ///   Min, Max, Dim      sMin/sMax/sDim: the range a measured value spans and its unit
    ///   Vorlage, Bedingung a template ("Messbereich") and a condition ("&lt;= Sollwert")
    ///   Operator, RefVal   the condition once resolved: the value must satisfy "Wert Operator RefVal"
    /// </summary>
    public class SaZahlenwert : SaProperty
    {
        private SaProperty m_PropertyRef;
        private string m_Status = "";
        private bool m_ValueChanged;

        public SaZahlenwert(SaProperty prop) : base(prop ?? new SaProperty())
        {
            m_PropertyRef = prop;
        }

        public SaZahlenwert(SaZahlenwert src) : base(src ?? new SaProperty())
        {
            if (src != null) m_PropertyRef = src.m_PropertyRef;
        }

        /// <summary>A number with the given decimal places, e.g. for showing a live value.</summary>
        public SaZahlenwert(string value, uint decimals)
        {
            Wert = value;
            SetItemValue("NkStelle", decimals.ToString());
        }

        #region Items
        public string Pos
        {
            get { return GetItemString("Pos"); }
        }

        public string Minwert
        {
            get { return GetItemString("Minwert"); }
            set { SetItemValue("Minwert", value); }
        }

        public string Maxwert
        {
            get { return GetItemString("Maxwert"); }
            set { SetItemValue("Maxwert", value); }
        }

        public string MaxLen
        {
            get { return GetItemString("MaxLen"); }
            set { SetItemValue("MaxLen", value); }
        }

        public string sMin
        {
            get { return GetItemString("Min"); }
            set { SetItemValue("Min", value); }
        }

        public string sMax
        {
            get { return GetItemString("Max"); }
            set { SetItemValue("Max", value); }
        }

        public string sDim
        {
            get { return GetItemString("Dim"); }
            set { SetItemValue("Dim", value); }
        }

        /// <summary>The unit as stored; callers translate it for display.</summary>
        public string Dimension
        {
            get { return sDim; }
        }

        public string Vorlage
        {
            get { return GetItemString("Vorlage"); }
        }

        public string Bedingung
        {
            get { return GetItemString("Bedingung"); }
        }

        public string Operator
        {
            get { return GetItemString("Operator"); }
            set { SetItemValue("Operator", value); }
        }

        public string RefVal
        {
            get { return GetItemString("RefVal"); }
            set { SetItemValue("RefVal", value); }
        }
        #endregion

        /// <summary>The property this value was made from (null for a value made from a number).</summary>
        public SaProperty PropertyRef
        {
            get { return m_PropertyRef; }
        }

        /// <summary>Set by a dialog when the user changed the value in the grid.</summary>
        public bool ValueChanged
        {
            get { return m_ValueChanged; }
            set { m_ValueChanged = value; }
        }

        /// <summary>Why the last TestBereich (or GpFormat.Format) refused the value; "" when it passed.</summary>
        public string Status
        {
            get { return m_Status; }
        }

        /// <summary>
        /// Tests the value: against Minwert/Maxwert and the condition (then it must be a number)
        /// and against MaxLen. 0 = in range; otherwise Status says why.
        /// </summary>
        public int TestBereich()
        {
            m_Status = "";
            string wert = Wert;
            bool hasLimits = Minwert != "" || Maxwert != "" || (Operator != "" && RefVal != "");
            if (hasLimits)
            {
                double v;
                if (!TryNumber(wert, out v))
                {
                    m_Status = LangUtils.Translate("SaZahlenwert.KeineZahl", wert);
                    return 1;
                }
                double limit;
                if (TryNumber(Minwert, out limit) && v < limit)
                {
                    m_Status = LangUtils.Translate("SaZahlenwert.Minimum", wert, Minwert);
                    return 2;
                }
                if (TryNumber(Maxwert, out limit) && v > limit)
                {
                    m_Status = LangUtils.Translate("SaZahlenwert.Maximum", wert, Maxwert);
                    return 3;
                }
                if (Operator != "" && TryNumber(RefVal, out limit) && !Compare(v, Operator, limit))
                {
                    m_Status = LangUtils.Translate("SaZahlenwert.Bedingung", wert, Operator, RefVal);
                    return 4;
                }
            }
            int maxLen = GpConvert.ToInt(MaxLen);
            if (maxLen > 0 && wert.Length > maxLen)
            {
                m_Status = LangUtils.Translate("SaZahlenwert.Laenge", maxLen.ToString());
                return 5;
            }
            return 0;
        }

        /// <summary>
        /// The value as it is stored and shown: a decimal number with NkStelle decimal places
        /// (point as separator), anything else (text, hex, no NkStelle) as it is.
        /// </summary>
        public override string ToString()
        {
            string wert = Wert;
            string nk = GetItemString("NkStelle");
            double v;
            if (nk == "" || IsHex(wert) || !TryNumber(wert, out v)) return wert;
            return v.ToString("F" + GpConvert.ToUInt(nk), CultureInfo.InvariantCulture);
        }

        /// <summary>Takes limits, decimals and unit from a template, e.g. the channel's measuring range.</summary>
        public void CopyVorlage(SaZahlenwert vorlage)
        {
            if (vorlage == null) return;
            Minwert = vorlage.sMin;
            Maxwert = vorlage.sMax;
            sDim = vorlage.sDim;
            string nk = vorlage.GetItemString("NkStelle");
            if (nk != "") SetItemValue("NkStelle", nk);
        }

        /// <summary>The Werteliste entry whose (translated) text is shown; the text itself if none.</summary>
        public string GetUntranslatedValueFromWerteliste(string text)
        {
            foreach (string entry in Werteliste)
            {
                if (entry == text || LangUtils.TranslateCond(entry) == text) return entry;
            }
            return text;
        }

        #region Number helpers
        private static bool IsHex(string s)
        {
            return s != null && (s.StartsWith("0x") || s.StartsWith("0X"));
        }

        /// <summary>Reads a decimal number (point or comma) or a "0x" hex number.</summary>
        internal static bool TryNumber(string s, out double v)
        {
            v = 0;
            if (s == null) return false;
            string t = s.Trim();
            if (IsHex(t))
            {
                uint u;
                if (!uint.TryParse(t.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out u)) return false;
                v = u;
                return true;
            }
            return double.TryParse(t.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out v);
        }

        private static bool Compare(double v, string op, double refVal)
        {
            switch (op)
            {
                case "<":
                case "LT": return v < refVal;
                case "<=":
                case "LE": return v <= refVal;
                case ">":
                case "GT": return v > refVal;
                case ">=":
                case "GE": return v >= refVal;
                case "=":
                case "==":
                case "EQ": return v == refVal;
                case "<>":
                case "!=":
                case "NE": return v != refVal;
            }
            return true;
        }
        #endregion
    }

    /// <summary>
    /// The process value of a channel: a value with range and unit; ChangeDim "No" fixes the unit.
    /// </summary>
    public class SaProzesswert : SaZahlenwert
    {
        public SaProzesswert(SaProzesswert src) : base(src)
        {
        }

        public SaProzesswert(SaProperty prop) : base(prop)
        {
        }

        public string ChangeDim
        {
            get { return GetItemString("ChangeDim"); }
        }
    }

    /// <summary>
    /// Maps the stored value of an "Enum" property to the text shown: the value is the position
    /// in Werteliste (0, 1, ...), the text the (translated) entry.
    /// </summary>
    public class SaWerteliste
    {
        private readonly List<string> m_Liste;

        public SaWerteliste(SaZahlenwert zw)
        {
            m_Liste = zw != null ? zw.Werteliste : new List<string>();
        }

        /// <summary>The position of the text in the list; unknown texts come back unchanged.</summary>
        public string TextToValue(string text)
        {
            for (int i = 0; i < m_Liste.Count; i++)
            {
                if (m_Liste[i] == text || LangUtils.TranslateCond(m_Liste[i]) == text) return i.ToString();
            }
            return text;
        }

        /// <summary>The text at the value's position; a value outside the list comes back unchanged.</summary>
        public string ValueToText(string value)
        {
            uint i;
            if (uint.TryParse(value, out i) && i < m_Liste.Count) return LangUtils.TranslateCond(m_Liste[(int)i]);
            return value;
        }
    }

    /// <summary>Formats values the way SaZahlenwert stores them.</summary>
    public static class GpFormat
    {
        /// <summary>
        /// The value formatted with fmt's decimals and cut to fmt's MaxLen. fmt takes the value,
        /// and its Status tells when it is out of range or too long.
        /// </summary>
        public static string Format(string value, SaZahlenwert fmt)
        {
            fmt.Wert = value ?? "";
            string s = fmt.ToString();
            fmt.Wert = s;
            fmt.TestBereich();
            int maxLen = GpConvert.ToInt(fmt.MaxLen);
            if (maxLen > 0 && s.Length > maxLen) s = s.Substring(0, maxLen);
            return s;
        }
    }
}
