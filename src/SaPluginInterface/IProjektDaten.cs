using System;

namespace SaPluginInterface
{
    /// <summary>Project data the host program (its main window, Globals.AppForm) gives the dialogs.</summary>
    public interface IProjektDaten
    {
        /// <summary>IP address of the CPU with that station number; "" when there is none.</summary>
        string GetIpAdrFromLogAdr(uint logAdr);
    }
}
