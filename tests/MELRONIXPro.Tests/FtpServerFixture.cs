using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace MELRONIXPro.Tests
{
    /// <summary>
    /// Starts /usr/bin/python3 -m pyftpdlib on a free loopback port over a temporary folder, with
    /// write access for User/Password, and stops it after the tests.
    /// </summary>
    public sealed class FtpServerFixture : IDisposable
    {
        public const string User = "melronix";
        public const string Password = "secret";
        public string Root { get; }
        public string Host { get; }
        private readonly Process _process;

        public FtpServerFixture()
        {
            Root = Path.Combine(Path.GetTempPath(), "melronix-ftp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            // Binding to port 0 lets the OS pick a free port. The listener is stopped right away
            // so pyftpdlib can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Host ends in a slash, so callers append relative paths such as
            // "MelronixDocument/MELRONIX.db".
            Host = "ftp://127.0.0.1:" + port + "/";
            _process = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                $"-m pyftpdlib -i 127.0.0.1 -p {port} -d \"{Root}\" -u {User} -P {Password} -w")
            { RedirectStandardError = true, RedirectStandardOutput = true, UseShellExecute = false });
            // Both redirected streams are drained asynchronously, so the server never blocks on a
            // full pipe.
            _process.ErrorDataReceived += (s, e) => { };
            _process.BeginErrorReadLine();
            _process.BeginOutputReadLine();
            // Polls up to 100 times at 100 ms intervals, about ten seconds, and returns from the
            // constructor on the first successful TCP connect.
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new InvalidOperationException("pyftpdlib did not start");
        }

        public void Dispose()
        {
            // Kill throws InvalidOperationException if the process has already exited; that case
            // is ignored.
            try { _process.Kill(); _process.WaitForExit(); } catch (InvalidOperationException) { }
            // An IOException, for example from a file still in use, leaves the folder in place
            // rather than failing teardown.
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
