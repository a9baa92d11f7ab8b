using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace IXRIRIO.ResourceManager
{
    /// <summary>
    /// The texts of one language, read from a plain text file: one "key=text" per line, "#"
    /// starts a comment, "\n" in a text is a line break.
    /// </summary>
    public class CLanguageResourceManager
    {
        private readonly Dictionary<string, string> m_Texte = new Dictionary<string, string>();

        public CLanguageResourceManager(string file)
        {
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int pos = line.IndexOf('=');
                if (pos <= 0) continue;
                m_Texte[line.Substring(0, pos).Trim()] = line.Substring(pos + 1).Replace("\\n", "\n");
            }
        }

        /// <summary>The text of the key, or null when the language has none.</summary>
        public string this[string key]
        {
            get
            {
                string text;
                if (key != null && m_Texte.TryGetValue(key, out text)) return text;
                return null;
            }
        }

        public bool Contains(string key)
        {
            return key != null && m_Texte.ContainsKey(key);
        }

        /// <summary>
        /// Puts the language's texts into a form: a control whose name is a key, or whose text
        /// is a key, gets that key's text; the form itself likewise.
        /// </summary>
        public void initForm(Control form)
        {
            TranslateControl(form);
        }

        private void TranslateControl(Control ctrl)
        {
            string text = this[ctrl.Name] ?? this[ctrl.Text];
            if (text != null) ctrl.Text = text;
            foreach (Control child in ctrl.Controls) TranslateControl(child);
        }
    }
}
