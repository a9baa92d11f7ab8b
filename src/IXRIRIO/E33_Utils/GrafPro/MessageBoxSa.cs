using System.Windows.Forms;

namespace IXRIRIO.E33_Utils.GrafPro
{
    /// <summary>
    /// A plain message of the program, under the program's title.
    /// </summary>
    public static class MessageBoxSa
    {
        public static DialogResult Show(string text)
        {
            return MessageBox.Show(text, LangUtils.Translate("GrafPro.FullTitle"));
        }
    }
}
