using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace VeltaLor.Tests
{
    /// <summary>
    /// Starts MarkerStandIn.exe (under mono where the tests run on Mono) on a free loopback port
    /// and ends it when disposed.
    /// </summary>
    public sealed class StandInProcess : IDisposable
    {
        private readonly Process process;

        public ushort Port { get; }

        public StandInProcess()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = (ushort)((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // In the test assembly's build folder (its code base), also when the tests run from a shadow copy.
            string exe = Path.Combine(Path.GetDirectoryName(new Uri(typeof(StandInProcess).Assembly.CodeBase).LocalPath), "MarkerStandIn.exe");
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo psi = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + Port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            process = Process.Start(psi);
            // The stand-in prints one line once it listens.
            string line = process.StandardOutput.ReadLine();
            if (line == null || !line.Contains("listening")) throw new InvalidOperationException("stand-in did not start: " + line);
        }

        public void Dispose()
        {
            if (!process.HasExited) process.Kill();
            process.WaitForExit(5000);
            process.Dispose();
        }
    }
}
