using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using SaInterface;

namespace IXRIRIO.GrafPro.HwForms.Example
{
    /// <summary>
    /// The host's part for the BACnet page: a PDF of a CSV list and the schedule/calendar editor.
    /// </summary>
    public partial class ExampleWindow : IAppFormFunc
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        /// <summary>Writes the CSV file's lines as a plain PDF beside it, 50 lines a page.</summary>
        public bool MakePDFfromCSVfile(string strKind, string strCSVfilename, CSVTyp typ)
        {
            if (!File.Exists(strCSVfilename)) return false;
            List<string> zeilen = new List<string>();
            zeilen.Add(strKind + " " + typ);
            zeilen.Add("");
            foreach (string z in File.ReadAllLines(strCSVfilename)) zeilen.Add(z.Replace(";", "   "));

            List<string> objekte = new List<string>();
            List<string> seiten = new List<string>();
            for (int i = 0; i < zeilen.Count; i += 50)
            {
                StringBuilder text = new StringBuilder("BT /F1 10 Tf 40 800 Td 14 TL\n");
                for (int j = i; j < Math.Min(i + 50, zeilen.Count); j++)
                    text.Append("(").Append(zeilen[j].Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '\n");
                text.Append("ET\n");
                seiten.Add((objekte.Count + 4) + " 0 R");
                objekte.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (objekte.Count + 5) + " 0 R >>");
                objekte.Add("<< /Length " + Latin1.GetByteCount(text.ToString()) + " >>\nstream\n" + text + "endstream");
            }
            objekte.Insert(0, "<< /Type /Catalog /Pages 2 0 R >>");
            objekte.Insert(1, "<< /Type /Pages /Kids [" + string.Join(" ", seiten.ToArray()) + "] /Count " + seiten.Count + " >>");
            objekte.Insert(2, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");

            Encoding enc = Latin1;
            MemoryStream pdf = new MemoryStream();
            List<long> offsets = new List<long>();
            Schreibe(pdf, enc, "%PDF-1.4\n");
            for (int i = 0; i < objekte.Count; i++)
            {
                offsets.Add(pdf.Length);
                Schreibe(pdf, enc, (i + 1) + " 0 obj\n" + objekte[i] + "\nendobj\n");
            }
            long xref = pdf.Length;
            Schreibe(pdf, enc, "xref\n0 " + (objekte.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long o in offsets) Schreibe(pdf, enc, o.ToString("D10") + " 00000 n \n");
            Schreibe(pdf, enc, "trailer\n<< /Size " + (objekte.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            string datei = Path.ChangeExtension(strCSVfilename, ".pdf");
            File.WriteAllBytes(datei, pdf.ToArray());
            Console.WriteLine("PDF=" + datei);
            return true;
        }

        private static void Schreibe(Stream s, Encoding enc, string text)
        {
            byte[] b = enc.GetBytes(text);
            s.Write(b, 0, b.Length);
        }

        /// <summary>
        /// A plain editor of the texts: the four schedule texts of a schedule, the date list of a
        /// calendar (tabCalendarName null; the editor reads it from the project's calendar of that
        /// id). The known calendars are listed for a schedule.
        /// </summary>
        public bool EditBACnetZpgmObject(uint uiID, string strName, string strDescription, ref string strEffectivePeriod, ref string strWeeklySchedule, ref string strExceptionSchedule, ref string strScheduleDefault, ref string strCalendar, Hashtable tabCalendarName, Hashtable tabCalendarDateList)
        {
            bool schedule = tabCalendarName != null;
            string[] namen = schedule ? new string[] { "EffectivePeriod", "WeeklySchedule", "ExceptionSchedule", "ScheduleDefault" } : new string[] { "DateList" };
            string dateList = "";
            CSaGPItemBACnetObject calendar = schedule ? null : Daten.CurrentProjekt.BACnet.GetBACnetObject(uiID);
            if (calendar != null) calendar.GetObjectProperties(out dateList, "DateList");
            string[] werte = schedule ? new string[] { strEffectivePeriod, strWeeklySchedule, strExceptionSchedule, strScheduleDefault } : new string[] { dateList };

            using (Form dlg = new Form())
            {
                dlg.Text = strName + " 0x" + uiID.ToString("X8");
                dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
                dlg.ClientSize = new Size(620, 60 + 30 * namen.Length + (schedule ? 20 * tabCalendarName.Count : 0));
                TextBox[] boxen = new TextBox[namen.Length];
                for (int i = 0; i < namen.Length; i++)
                {
                    dlg.Controls.Add(new Label { Text = namen[i], Location = new Point(10, 13 + 30 * i), AutoSize = true });
                    boxen[i] = new TextBox { Name = "tb" + namen[i], Text = werte[i], Bounds = new Rectangle(140, 10 + 30 * i, 470, 20) };
                    dlg.Controls.Add(boxen[i]);
                }
                int y = 10 + 30 * namen.Length;
                if (schedule)
                {
                    foreach (DictionaryEntry cal in tabCalendarName)
                    {
                        dlg.Controls.Add(new Label { Text = cal.Value + ": " + tabCalendarDateList[cal.Key], Location = new Point(10, y), AutoSize = true });
                        y += 20;
                    }
                }
                Button ok = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(450, y + 5) };
                Button abbrechen = new Button { Name = "btnAbbrechen", Text = "Abbrechen", DialogResult = DialogResult.Cancel, Location = new Point(535, y + 5) };
                dlg.Controls.Add(ok);
                dlg.Controls.Add(abbrechen);
                dlg.AcceptButton = ok;
                dlg.CancelButton = abbrechen;
                if (dlg.ShowDialog() != DialogResult.OK) return false;

                if (schedule)
                {
                    strEffectivePeriod = boxen[0].Text;
                    strWeeklySchedule = boxen[1].Text;
                    strExceptionSchedule = boxen[2].Text;
                    strScheduleDefault = boxen[3].Text;
                }
                else strCalendar = boxen[0].Text;
            }
            return true;
        }
    }
}
