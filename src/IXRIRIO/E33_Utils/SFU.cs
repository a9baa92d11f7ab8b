using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace IXRIRIO.E33_Utils
{
    /// <summary>
    /// Plug-in loading and waiting with the message loop running.
    /// </summary>
    public static class SFU
    {
        /// <summary>
        /// Loads the DLL from the folder and returns a new object of its first public class that
        /// implements the interface (full name); null when the file or such a class is missing.
        /// </summary>
        public static object GetInterfaceFromDLL(string strInterface, string strPfad, string strDll)
        {
            string file = Path.Combine(strPfad ?? "", strDll);
            if (!File.Exists(file)) return null;
            Assembly asm = Assembly.LoadFrom(file);
            foreach (Type t in asm.GetExportedTypes())
            {
                if (t.IsClass && !t.IsAbstract && t.GetInterface(strInterface) != null) return Activator.CreateInstance(t);
            }
            return null;
        }

        /// <summary>Waits the time and lets the message loop run meanwhile.</summary>
        public static void WaitAndDoEvents(int ms)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }
    }
}
