/*
 * Tests DBSynchronizer against a real database file and a live FTP server from the shared fixture.
 * The splash-status test walks three cases: a missing file, a file that is not a database, and a
 * freshly built catalog. The download tests check which remote URLs come back for a cutoff date
 * and a local root folder. They also check what comes back when the login is refused.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using BLL_MELRONIXClient;
using Xunit;

namespace MELRONIXPro.Tests
{
    /// <summary>
    /// IClassFixture makes xUnit start one FTP server for the whole class, and every test here
    /// shares it and its root folder.
    /// </summary>
    public class DBSynchronizerTests : IClassFixture<FtpServerFixture>
    {
        private readonly FtpServerFixture _ftp;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own log path from the
        /// GUID.
        /// </summary>
        private readonly string _log = Path.Combine(Path.GetTempPath(), "melronix-sync-" + Guid.NewGuid().ToString("N") + ".log");

        public DBSynchronizerTests(FtpServerFixture ftp) { _ftp = ftp; }

        [Fact]
        public void UpdateSplashStatus_GivesNullWithoutAReadableDatabaseAndBothDatesWithIt()
        {
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            Assert.Null(new DBSynchronizer("Data Source=" + missing, _log, missing).UpdateSplashStatus());
            // The call must not create the missing database file as a side effect.
            Assert.False(File.Exists(missing));

            string broken = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            File.WriteAllText(broken, "not a database");
            Assert.Null(new DBSynchronizer("Data Source=" + broken, _log, broken).UpdateSplashStatus());

            string db = TestDatabase.Create();
            ArrayList dates = new DBSynchronizer("Data Source=" + db, _log, db).UpdateSplashStatus();
            Assert.Equal(2, dates.Count);
            // The first entry is trimmed before parsing and the second is parsed as is;
            // DateTime.Parse throws if either is not a date, and that fails the test.
            DateTime.Parse(dates[0].ToString().Trim());
            DateTime.Parse(dates[1].ToString());

            File.Delete(broken);
            File.Delete(db);
        }

        [Fact]
        public void DownLoadFile_ListsTheFilesNewerThanTheDateOrMissingLocally()
        {
            string remote = Path.Combine(_ftp.Root, "MelronixDocument");
            Directory.CreateDirectory(Path.Combine(remote, "Images"));
            File.WriteAllText(Path.Combine(remote, "MELRONIX.db"), "db");
            File.WriteAllText(Path.Combine(remote, "Images", "Dryer.jpg"), "jpg");
            string db = _ftp.Host + "MelronixDocument/MELRONIX.db";
            string image = _ftp.Host + "MelronixDocument/Images/Dryer.jpg";
            // The database arguments are left empty, since these calls only work against the FTP
            // listing.
            DBSynchronizer sync = new DBSynchronizer("", _log, "");

            // The files were just written, so both are newer than one minute ago. OrderBy makes
            // the comparison independent of listing order, and the "Images/…" URL sorts before
            // "MELRONIX.db".
            Assert.Equal(new[] { image, db }, sync.DownLoadFile(_ftp.Host, "MelronixDocument", _ftp.Root, FtpServerFixture.User, FtpServerFixture.Password, DateTime.Now.AddMinutes(-1)).OrderBy(u => u));
            // With a cutoff in the future, nothing is newer. The local root is the server folder
            // itself, so no file is missing locally either.
            Assert.Empty(sync.DownLoadFile(_ftp.Host, "MelronixDocument", _ftp.Root, FtpServerFixture.User, FtpServerFixture.Password, DateTime.Now.AddMinutes(1)));

            string local = Path.Combine(Path.GetTempPath(), "melronix-local-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(local, "MelronixDocument"));
            File.WriteAllText(Path.Combine(local, "MelronixDocument", "MELRONIX.db"), "db");
            // Only MELRONIX.db exists under the new local root, so Dryer.jpg is listed as missing
            // even though the cutoff is in the future.
            Assert.Equal(new[] { image }, sync.DownLoadFile(_ftp.Host, "MelronixDocument", local, FtpServerFixture.User, FtpServerFixture.Password, DateTime.Now.AddMinutes(1)));
            Directory.Delete(local, true);
        }

        [Fact]
        public void DownLoadFile_GivesAnEmptyListWhenTheServerRefusesTheLogin()
        {
            // A refused login yields an empty list here, unlike FTPHelper.DownloadFiles, which
            // lets the WebException through.
            Assert.Empty(new DBSynchronizer("", _log, "").DownLoadFile(_ftp.Host, "MelronixDocument", _ftp.Root, FtpServerFixture.User, "wrong", DateTime.Now.AddMinutes(-1)));
        }
    }
}
