/*
 * Checks that restarting the shared VirtualFTPServer on a new port closes the old one, that Stop
 * closes the current one, and that only the latest handler sees uploads.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using Xunit;

namespace ObdeNix.ALPR.FtpServer.Tests
{
    public class VirtualFTPServerTests
    {
        static readonly byte[] Data = { 1, 2, 3 };

        static void Upload(int port)
        {
            new WebClient { Credentials = new NetworkCredential("anonymous", "test@example.com") }.UploadData("ftp://127.0.0.1:" + port + "/a.txt", Data);
        }

        [Fact]
        public void UploadsReachTheLatestHandlerUntilStop()
        {
            List<string> paths = new List<string>();
            // A null handler means this first upload goes unrecorded, so paths gets only the
            // upload to 21212, which Assert.Single at the end requires.
            VirtualFTPServer.Instance.Start(21211, null);
            Upload(21211);
            VirtualFTPServer.Instance.Start(21212, paths.Add);
            Upload(21212);
            Assert.Throws<WebException>(() => Upload(21211));
            VirtualFTPServer.Instance.Stop();
            Assert.Throws<WebException>(() => Upload(21212));
            Assert.Equal(Data, File.ReadAllBytes(Assert.Single(paths)));
        }
    }
}
