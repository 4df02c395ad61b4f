using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;

namespace EIOBoardMobile.Tests
{
    /// <summary> The web service stand-in on a free loopback port, seeded anew, with no settings saved yet. </summary>
    sealed class Server : IDisposable
    {
        private Process process;

        public Server()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Sytaria", false);
            Port = FreePort();
            process = Process.Start(new ProcessStartInfo("mono", "WebService.exe " + Port)
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            process.StandardOutput.ReadLine();
        }

        public int Port { get; private set; }

        public string Address
        {
            get { return "127.0.0.1:" + Port; }
        }

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
        }
    }
}
