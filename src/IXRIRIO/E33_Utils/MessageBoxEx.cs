/*
 * Shows a message box by handing text, caption, buttons, icon and default button straight to
 * Windows Forms.
 */
using System.Windows.Forms;

namespace IXRIRIO.E33_Utils
{
    /// <summary>
    /// The program's message box.
    /// </summary>
    public static class MessageBoxEx
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            // Returns the button the user pressed.
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }
    }
}
