using System;
using System.Collections;
using System.Windows.Forms;
using IXRIRIO.GrafPro.HwForms;

namespace IXRIRIO.GrafPro.HwForms.Example
{
    /// <summary>
    /// The one short example: does the host program's part and opens the dialog named on the
    /// command line. HwFormsExample.exe &lt;Dialog&gt; [args]
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("HwFormsExample.exe <Dialog> [args]");
                return 1;
            }
            Application.EnableVisualStyles();

            switch (args[0])
            {
                case "AdrAuswahl":
                    return ShowAdrAuswahl(args);
            }
            Console.WriteLine("unknown dialog " + args[0]);
            return 1;
        }

        /// <summary>AdrAuswahl &lt;addr&gt;... [--nummer N]: the addresses are the list, N the preselection.</summary>
        private static int ShowAdrAuswahl(string[] args)
        {
            ArrayList liste = new ArrayList();
            string nummer = "";
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--nummer" && i + 1 < args.Length) nummer = args[++i];
                else liste.Add(args[i]);
            }
            using (AdrAuswahl dlg = new AdrAuswahl())
            {
                dlg.Liste = liste;
                dlg.Nummer = nummer;
                dlg.ShowDialog();
                Console.WriteLine("Nummer=" + dlg.Nummer);
            }
            return 0;
        }
    }
}
