using System;

namespace IXRIRIO.GrafPro.Ftp
{
    /// <summary>Receives the protocol lines of an FTP transfer (commands sent and replies), one per call.</summary>
    public interface IWriteFtpResult
    {
        void FtpResult(string strMessage);
    }
}
