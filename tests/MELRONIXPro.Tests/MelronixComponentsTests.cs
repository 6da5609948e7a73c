/*
 * Checks FTPHelper downloads and uploads against the shared FTP fixture, reading results straight
 * from the fixture's Root folder that the server serves. Each FTP test uses its own file names
 * because the root folder is shared. ErrorLoggerTests checks that logging creates missing folders.
 */
using System;
using System.IO;
using System.Net;
using MelronixComponents;
using Xunit;

namespace MELRONIXPro.Tests
{
    public class FTPHelperTests : IClassFixture<FtpServerFixture>
    {
        private readonly FtpServerFixture _ftp;

        public FTPHelperTests(FtpServerFixture ftp) { _ftp = ftp; }

        [Fact]
        public void DownloadFiles_OverwritesTheLocalFileWithTheRemoteOne()
        {
            Directory.CreateDirectory(Path.Combine(_ftp.Root, "MelronixDocument"));
            File.WriteAllText(Path.Combine(_ftp.Root, "MelronixDocument", "data.txt"), "new content");
            string local = Path.Combine(_ftp.Root, "local.txt");
            // The old content is longer than the new, so a download that wrote without truncating
            // would leave trailing text and fail the equality check.
            File.WriteAllText(local, "old content that is longer");

            // The second argument is the full remote file URL, and the third is the bare server
            // URL.
            new FTPHelper().DownloadFiles(local, _ftp.Host + "MelronixDocument/data.txt", _ftp.Host, FtpServerFixture.User, FtpServerFixture.Password);

            Assert.Equal("new content", File.ReadAllText(local));
        }

        [Fact]
        public void SendLogs_UploadsTheFile()
        {
            string local = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
            File.WriteAllText(local, "log line");

            // The upload target sits at the server root, which maps to _ftp.Root, so the file is
            // read back from there.
            new FTPHelper().SendLogs(local, _ftp.Host + "user_error.log", FtpServerFixture.User, FtpServerFixture.Password);

            Assert.Equal("log line", File.ReadAllText(Path.Combine(_ftp.Root, "user_error.log")));
            File.Delete(local);
        }

        [Fact]
        public void DownloadFiles_ThrowsForAWrongPassword()
        {
            File.WriteAllText(Path.Combine(_ftp.Root, "any.txt"), "x");
            string local = Path.Combine(_ftp.Root, "never.txt");

            // A 530 login refusal surfaces from the FTP request as a WebException, and
            // DownloadFiles is expected to let it propagate.
            Assert.Throws<WebException>(() => new FTPHelper().DownloadFiles(local, _ftp.Host + "any.txt", _ftp.Host, FtpServerFixture.User, "wrong"));
        }
    }

    public class ErrorLoggerTests
    {
        [Fact]
        public void LogError_WritesTheMessageIntoAFileWhoseFolderDidNotExist()
        {
            // Neither the GUID folder nor MelronixError exists yet, so LogError has to create two
            // levels.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "MelronixError");
            string path = Path.Combine(folder, "error.log");

            ErrorLogger.LogError(new InvalidOperationException("database locked"), path);

            Assert.Contains("database locked", File.ReadAllText(path));
            // Deleting the GUID parent removes both created levels along with the log.
            Directory.Delete(Path.GetDirectoryName(folder), true);
        }
    }
}
