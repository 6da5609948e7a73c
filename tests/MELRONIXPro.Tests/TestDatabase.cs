/*
 * Create runs the catalog SQL script against a new SQLite file in the temp folder and returns that
 * file's path. SourceRoot finds the script's base folder by walking up from this source file's
 * compile-time location.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Data.Sqlite;

namespace MELRONIXPro.Tests
{
    /// <summary>
    /// Builds a temporary database file from the update server's catalog,
    /// stubs/MELRONIXService/MELRONIX.sql.
    /// </summary>
    public static class TestDatabase
    {
        public static string Create()
        {
            string path = Path.Combine(Path.GetTempPath(), "melronix-" + Guid.NewGuid().ToString("N") + ".db");
            string sql = File.ReadAllText(Path.Combine(SourceRoot(), "stubs", "MELRONIXService", "MELRONIX.sql"));
            // Pooling=False releases the file when the connection is disposed, so tests can
            // File.Delete the database afterwards.
            using (var connection = new SqliteConnection("Data Source=" + path + ";Pooling=False"))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    // The whole script runs as one command, and Microsoft.Data.Sqlite executes
                    // each statement in it in turn.
                    command.ExecuteNonQuery();
                }
            }
            return path;
        }

        /// <summary>
        /// CallerFilePath fills in this file's build-time path. If no ancestor holds
        /// MELRONIXPro.slnx, GetDirectoryName eventually returns null and Path.Combine throws.
        /// </summary>
        public static string SourceRoot([CallerFilePath] string file = "")
        {
            string dir = Path.GetDirectoryName(file);
            while (!File.Exists(Path.Combine(dir, "MELRONIXPro.slnx")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }
}
