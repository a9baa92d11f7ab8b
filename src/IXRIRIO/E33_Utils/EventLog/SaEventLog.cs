/*
 * Appends timestamped lines to a text log, either through the shared instance that writes
 * GProHwForms.log in the temp folder or through an instance for any other path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using IXRIRIO.E33_Utils.Exception;

namespace IXRIRIO.E33_Utils.EventLog
{
    /// <summary>
    /// The program's event log: one line per entry in a plain text file,
    /// GProHwForms.log in the temp folder.
    /// </summary>
    public class SaEventLog
    {
        public static readonly SaEventLog Do = new SaEventLog(Path.Combine(Path.GetTempPath(), "GProHwForms.log"));

        private readonly string m_File;

        public SaEventLog(string file)
        {
            m_File = file;
        }

        public string FileName
        {
            get { return m_File; }
        }

        public void WriteLog(MethodBase caller, EventLogEntryType type, string text)
        {
            // Without a caller the location part stays empty.
            string where = caller == null ? "" : caller.DeclaringType.Name + "." + caller.Name;
            // The lock keeps appends from different threads on one instance from interleaving.
            lock (this)
            {
                // Each line holds the time, the entry type, Type.Method and the text.
                File.AppendAllText(m_File, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + type + " " + where + ": " + text + Environment.NewLine);
            }
        }

        public void WriteToErrLog(MethodBase caller, GPException ex)
        {
            WriteLog(caller, EventLogEntryType.Error, ex.Message + " " + ex.StackTrace);
        }
    }
}
