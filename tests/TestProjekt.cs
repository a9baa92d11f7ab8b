/*
 * Copies the sample project, found four folders above the test binaries, into a new temp folder
 * per call and opens that copy with Online and OnlineBetrieb cleared first, so tests never change
 * the sample itself.
 */
using System;
using System.IO;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;

namespace GProHwForms.Tests
{
    /// <summary>
    /// A fresh copy of the sample project in a temp folder, opened as the current project.
    /// </summary>
    public static class TestProjekt
    {
        public static readonly string Quelle = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../example/Projekt"));

        public static Anlage Open()
        {
            string pfad = Path.Combine(Path.GetTempPath(), "GProHwFormsTest_" + Guid.NewGuid().ToString("N"));
            CopyDir(Quelle, pfad);
            Globals.Online = Globals.OnlineBetrieb = false;
            return Daten.OpenProjekt(pfad);
        }

        private static void CopyDir(string src, string dst)
        {
            Directory.CreateDirectory(dst);
            // Recursive copy; File.Copy needs no overwrite because each target folder is new.
            foreach (string f in Directory.GetFiles(src)) File.Copy(f, Path.Combine(dst, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(src)) CopyDir(d, Path.Combine(dst, Path.GetFileName(d)));
        }
    }
}
