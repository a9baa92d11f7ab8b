using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;

namespace IXRIRIO.GrafPro.HwForms {

    /// <summary>
    /// The help of the BACnet tab.
    /// </summary>
    public partial class FormEdit66xx {

        private void btnHelp_Click(object sender, EventArgs e) {
            ShowHelp(m_oWorkingCopyBACnetDevice != null ? m_oWorkingCopyBACnetDevice.IdBACnet : 0u);
        }

        /// <summary>
        /// Opens the help PDF with the system's viewer. A missing file, or a system without a
        /// viewer, is reported in a message.
        /// </summary>
        private void ShowHelp(string strPdfFile) {
            if (strPdfFile == null || !File.Exists(strPdfFile)) {
                MessageBox.Show(LangUtils.Translate("Hilfe.NichtGefunden", strPdfFile ?? ""), LangUtils.Translate("GrafPro.FullTitle"));
                return;
            }

            try {
                Process.Start(strPdfFile);
            }
            catch (Exception ex) {
                MessageBox.Show(LangUtils.Translate("Hilfe.NichtGeoeffnet", strPdfFile, ex.Message), LangUtils.Translate("GrafPro.FullTitle"));
            }
        }
    }
}
