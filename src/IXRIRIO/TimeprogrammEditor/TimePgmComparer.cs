using System;
using System.Text;

namespace IXRIRIO.TimeprogrammEditor
{
    /// <summary>
    /// Compares schedules in their text form. A weekly schedule holds one parenthesised list of
    /// switching times per day, Monday first, e.g. "((06:00=1,22:00=0),(),(),(),(),(),())||W";
    /// an exception schedule a list of dated entries, e.g. "((24.12.2024,08:00=0))||W". Blanks
    /// do not count, and an empty text is the empty schedule.
    /// </summary>
    public class TimePgmComparer
    {
        public const string EmptyWeeklySchedule = "((),(),(),(),(),(),())||W";
        public const string EmptyExceptionSchedule = "()||W";

        public bool IsEqual_WeeklySchedule(string a, string b)
        {
            return Normalize(a, EmptyWeeklySchedule) == Normalize(b, EmptyWeeklySchedule);
        }

        public bool IsEqual_ExceptionSchedule(string a, string b)
        {
            return Normalize(a, EmptyExceptionSchedule) == Normalize(b, EmptyExceptionSchedule);
        }

        private static string Normalize(string s, string empty)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s ?? "")
            {
                if (!char.IsWhiteSpace(c)) sb.Append(c);
            }
            return sb.Length > 0 ? sb.ToString() : empty;
        }
    }

    /// <summary>
    /// Facts about schedules and calendars in their text form.
    /// </summary>
    public static class ScheduleInfo
    {
        /// <summary>
        /// The number of entries of a calendar's date list: its parenthesised entries, e.g. 2 for
        /// "(24.12.2024),(31.12.2024-01.01.2025)".
        /// </summary>
        public static uint CountItemDateList(string dateList)
        {
            uint n = 0;
            int depth = 0;
            foreach (char c in dateList ?? "")
            {
                if (c == '(')
                {
                    if (depth == 0) n++;
                    depth++;
                }
                else if (c == ')' && depth > 0) depth--;
            }
            return n;
        }
    }
}
