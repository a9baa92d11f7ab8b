using System;
using System.Collections.Generic;
using IXRIRIO.MSGrid;

namespace IXRIRIO.E33_Utils.GrafPro
{
    /// <summary>
    /// Maps the values a binary channel stores for its off/on state to the texts shown.
    /// </summary>
    public interface IErsatztexteTranslator
    {
        /// <summary>The text shown for a stored value.</summary>
        string GetTextFrom(string value, object context);

        /// <summary>The value to store for a text shown; a text the list lacks becomes a new entry.</summary>
        string AddTranslatedValue(string text);

        /// <summary>All texts of the list as shown.</summary>
        List<string> GetTranslatedErsatztexte(object context);
    }

    /// <summary>
    /// A list of substitute texts for one state of the binary channels; the project keeps one for
    /// the off state (Ersatztexte_0) and one for the on state (Ersatztexte_1). An entry is a plain
    /// text ("zu") or a language key ("$Aus"); a channel stores the entry and shows its text.
    /// </summary>
    public class Ersatztexte : List<string>, IErsatztexteTranslator
    {
        /// <summary>The text of an entry: a key is translated, a plain text stays.</summary>
        public string TranslateItem(string value)
        {
            return LangUtils.TranslateCond(value);
        }

        public string GetTextFrom(string value, object context)
        {
            return TranslateItem(value);
        }

        public string AddTranslatedValue(string text)
        {
            foreach (string entry in this)
            {
                if (TranslateItem(entry) == text) return entry;
            }
            Add(text);
            return text;
        }

        public List<string> GetTranslatedErsatztexte(object context)
        {
            return ConvertAll<string>(TranslateItem);
        }
    }

    /// <summary>
    /// A substitute text list that a host replaces as a whole (Set) instead of refilling it.
    /// </summary>
    public class ErsatztexteExt : Ersatztexte
    {
        public ErsatztexteExt()
        {
        }

        public ErsatztexteExt(ErsatztexteExt src)
        {
            AddRange(src);
        }

        public void Set(ErsatztexteExt src)
        {
            Clear();
            AddRange(src);
        }
    }

    public static class FuncErsatztexte
    {
        /// <summary>Shows a stored value by its text in a combo cell: the combo item of the value becomes the text.</summary>
        public static void UpdateStringListComboBox(string value, string text, CGridCell cell)
        {
            CGridComboBoxCell combo = cell as CGridComboBoxCell;
            if (combo == null) return;
            int i = combo.items.IndexOf(value);
            if (i >= 0) combo.items[i] = text;
            else if (!combo.items.Contains(text)) combo.items.Add(text);
            combo.Value = text;
        }
    }
}
