using System;
using System.Windows.Forms;
using IXRIRIO.GrafPro.BACnet;
using SaInterface;

namespace SaPluginInterface
{
    /// <summary>
    /// The BACnet plug-in (GProFrmBacnetTypSil.dll in the plug-in folder): it makes the BACnet
    /// page of a central device and the editor of one BACnet object.
    /// </summary>
    public interface IFfrmTypBacnet
    {
        /// <summary>The page shown as the device dialog's BACnet tab; the host is that dialog.</summary>
        Form FrmBacnetTyp(IBACnetGrafPro host);

        /// <summary>A modal editor of the container's working copy; DialogResult.Yes takes the changes.</summary>
        Form FrmModalDialogBacnetTyp(SaBACnetGrafProContainer container);
    }
}
