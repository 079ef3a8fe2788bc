/*
 * Wraps a core FTP server so that a caller can start it on a given port of every local address and
 * receive the string carried by each file-transfer event through one callback. Start replaces the
 * underlying server on every call. Instance gives a lazily created shared object.
 */
using ObdeNix.FTPServer.Core;
using System;
using System.Linq;
using System.Net;

namespace ObdeNix.ALPR.FtpServer
{
    public class VirtualFTPServer
    {
        ObdeNix.FTPServer.Core.FtpServer _ftpServer;
        Action<string> _newFileTransfer;

        static VirtualFTPServer _instance;

        public VirtualFTPServer()
        {
            this._ftpServer = new ObdeNix.FTPServer.Core.FtpServer(true);

            // The event is static, so this handler hears transfers from any core server, including
            // the replacements that Start creates.
            ObdeNix.FTPServer.Core.FtpServer.NewFileTransfer += FtpServer_NewFileTransfer;
        }

        private void FtpServer_NewFileTransfer(object sender, string e)
        {
            // Transfer events raised before Start supplies a callback are dropped.
            if (this._newFileTransfer != null)
            {
                this._newFileTransfer.Invoke(e);
            }
        }

        public void Start(int ftpPort, Action<string> newFileTransfer)
        {
            this._newFileTransfer = newFileTransfer;

            try
            {
                // Disposes the server made by the constructor or by an earlier Start, so each
                // Start listens on a new server instance.
                this.Stop();
                this._ftpServer = new ObdeNix.FTPServer.Core.FtpServer(true);

                this._ftpServer.Start(IPAddress.Any, ftpPort);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void Stop()
        {
            this._ftpServer.Dispose();
        }

        public static VirtualFTPServer Instance
        {
            get
            {
                if (VirtualFTPServer._instance == null)
                {
                    VirtualFTPServer._instance = new VirtualFTPServer();
                }
                return VirtualFTPServer._instance;
            }
        }
    }
}
