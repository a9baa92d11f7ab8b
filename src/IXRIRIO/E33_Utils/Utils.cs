using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace IXRIRIO.E33_Utils
{
    /// <summary>
    /// Lines of a command or a listing; ToString joins them with Trenner.
    /// </summary>
    public class StrList : List<string>
    {
        private string m_Trenner = "\n";

        public StrList()
        {
        }

        public StrList(string trenner)
        {
            m_Trenner = trenner;
        }

        public string Trenner
        {
            get { return m_Trenner; }
            set { m_Trenner = value; }
        }

        public override string ToString()
        {
            return string.Join(m_Trenner, ToArray());
        }
    }

    /// <summary>
    /// A list of datapoint ids, e.g. the points the user collected for the datapoint list.
    /// </summary>
    public class IdListe : List<uint>
    {
    }

    public static class ListUtils
    {
        /// <summary>The entries of an ArrayList as texts.</summary>
        public static List<string> MakeGenericList(ArrayList list)
        {
            List<string> result = new List<string>();
            if (list == null) return result;
            foreach (object o in list) result.Add(o == null ? "" : o.ToString());
            return result;
        }
    }

    public static class SystemSettings
    {
        /// <summary>
        /// The screen's DPI; true when it could be read.
        /// </summary>
        public static bool GetSystemDPIScaling(out int dpiX, out int dpiY)
        {
            dpiX = dpiY = 96;
            try
            {
                using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                {
                    dpiX = (int)g.DpiX;
                    dpiY = (int)g.DpiY;
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Trace channels; a message goes to the trace listeners with the channel's name.
    /// </summary>
    public class Trace
    {
        public class Channel
        {
            private readonly string m_Name;

            public Channel(string name)
            {
                m_Name = name;
            }

            public void Send(string text)
            {
                System.Diagnostics.Trace.WriteLine(text, m_Name);
            }
        }

        public static readonly Channel GProTraceTimer = new Channel("Timer");

        public class GProTraceMsg
        {
            public static readonly Channel Debug = new Channel("Debug");
        }
    }
}
