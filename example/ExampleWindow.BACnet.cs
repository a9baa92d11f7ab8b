/*
 * Serves two requests of the BACnet page from the host window: a semicolon-separated text file
 * becomes a PDF of the same name, and a modal dialog built in code edits texts. A non-null
 * tabCalendarName makes the dialog a schedule editor with four text rows and a list of the known
 * calendars. Otherwise it shows one row holding the calendar's date list, read from the current
 * project. Values reach the caller through the ref parameters only when the dialog closes with OK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Snippets.Font;
using SaInterface;

namespace IXRIRIO.GrafPro.HwForms.Example
{
    /// <summary>
    /// The host's part for the BACnet page: a PDF of a CSV list and the schedule/calendar editor.
    /// </summary>
    public partial class ExampleWindow : IAppFormFunc
    {
        /// <summary>Writes the CSV file's lines as a PDF beside it (PDFsharp), 50 lines a page.</summary>
        public bool MakePDFfromCSVfile(string strKind, string strCSVfilename, CSVTyp typ)
        {
            if (!File.Exists(strCSVfilename)) return false;
            List<string> zeilen = new List<string>();
            // The title line and a blank line always come first, so the list holds at least two
            // lines and the first page is always created.
            zeilen.Add(strKind + " " + typ);
            zeilen.Add("");
            foreach (string z in File.ReadAllLines(strCSVfilename)) zeilen.Add(z.Replace(";", "   "));

            // The font resolver is process-wide, so one is installed only when none is set yet.
            if (GlobalFontSettings.FontResolver == null) GlobalFontSettings.FontResolver = new FailsafeFontResolver();
            PdfDocument pdf = new PdfDocument();
            XFont font = new XFont("Arial", 10);
            XGraphics g = null;
            for (int i = 0; i < zeilen.Count; i++)
            {
                if (i % 50 == 0) g = XGraphics.FromPdfPage(pdf.AddPage());
                g.DrawString(zeilen[i], font, XBrushes.Black, 40, 40 + 14 * (i % 50));
            }
            string datei = Path.ChangeExtension(strCSVfilename, ".pdf");
            pdf.Save(datei);
            Console.WriteLine("PDF=" + datei);
            return true;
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
            // Only a calendar reads from the project; when no object comes back, the date list
            // stays empty.
            CSaGPItemBACnetObject calendar = schedule ? null : Daten.CurrentProjekt.BACnet.GetBACnetObject(uiID);
            if (calendar != null) calendar.GetObjectProperties(out dateList, "DateList");
            string[] werte = schedule ? new string[] { strEffectivePeriod, strWeeklySchedule, strExceptionSchedule, strScheduleDefault } : new string[] { dateList };

            using (Form dlg = new Form())
            {
                dlg.Text = strName + " 0x" + uiID.ToString("X8");
                dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
                // Height grows with the rows: a schedule with two known calendars gets 60 + 120 +
                // 40 = 220, and a calendar gets 90.
                dlg.ClientSize = new Size(620, 60 + 30 * namen.Length + (schedule ? 20 * tabCalendarName.Count : 0));
                TextBox[] boxen = new TextBox[namen.Length];
                for (int i = 0; i < namen.Length; i++)
                {
                    dlg.Controls.Add(new Label { Text = namen[i], Location = new Point(10, 13 + 30 * i), AutoSize = true });
                    boxen[i] = new TextBox { Name = "tb" + namen[i], Text = werte[i], Bounds = new Rectangle(140, 10 + 30 * i, 470, 20) };
                    dlg.Controls.Add(boxen[i]);
                }
                // The buttons go below the last text row and the calendar lines.
                int y = 10 + 30 * namen.Length;
                if (schedule)
                {
                    // Hashtable enumeration has no defined order, so the calendars may appear in
                    // any order.
                    foreach (DictionaryEntry cal in tabCalendarName)
                    {
                        // A key missing from the date-list table shows nothing after the colon.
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
                // On cancel the ref values are left untouched and false is returned.
                if (dlg.ShowDialog() != DialogResult.OK) return false;

                // OK hands the box texts back: the four schedule texts in order, or for a calendar
                // the date list in strCalendar.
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
