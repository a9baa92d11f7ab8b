using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using IXRIRIO.ResourceManager;

namespace IXRIRIO.E33_Utils.GrafPro
{
    /// <summary>
    /// Translates the keys of the dialogs with the German text file Resources\Texte_de.txt
    /// beside the library. Placeholders {0}, {1}, ... take the arguments.
    /// </summary>
    public static class LangUtils
    {
        private static CLanguageResourceManager m_Manager;

        public static CLanguageResourceManager Manager
        {
            get
            {
                if (m_Manager == null)
                {
                    string dir = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                    m_Manager = new CLanguageResourceManager(Path.Combine(Path.Combine(dir, "Resources"), "Texte_de.txt"));
                }
                return m_Manager;
            }
        }

        /// <summary>The key's text; a key the language lacks comes back unchanged.</summary>
        public static string Translate(string key)
        {
            return Manager[key] ?? key;
        }

        public static string Translate(string key, params string[] args)
        {
            string text = Translate(key);
            for (int i = 0; i < args.Length; i++) text = text.Replace("{" + i + "}", args[i]);
            return text;
        }

        /// <summary>A stored value as shown; mode 2 is a substitute text (a key is translated, a plain text stays).</summary>
        public static string Translate(string value, int mode)
        {
            return TranslateCond(value);
        }

        /// <summary>All entries of a substitute text list as shown.</summary>
        public static List<string> Translate(Ersatztexte list, int mode)
        {
            return list.GetTranslatedErsatztexte(null);
        }

        /// <summary>
        /// Translates only a key: a text that starts with "$" or that the language knows.
        /// Anything else, such as a name the user typed, stays as it is.
        /// </summary>
        public static string TranslateCond(this string text)
        {
            if (text == null) return "";
            if (text.StartsWith("$") || Manager.Contains(text)) return Translate(text);
            return text;
        }

        /// <summary>The text of a message box; "\n" in the text file becomes a line break.</summary>
        public static string TranslateMsgBoxText(string key)
        {
            return Translate(key);
        }
    }
}
