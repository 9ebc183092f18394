/*
 * Runs the stub app server under mono as a child process on one port and stops it by closing its
 * input. Inicia can run again after Dispose to restart the server at the same address.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace KSoIndicBD.Tests
{
    /// <summary>El servidor de aplicaciones (stubs/AppServer, con Mono) en net.tcp://localhost:puerto/KSoIndicWCF.</summary>
    public class Servidor : IDisposable
    {
        public const String Servicio = "KSoIndicWCF";
        public readonly String Direccion;
        Process proceso;

        public Servidor() : this(8531) { }

        internal Servidor(int puerto)
        {
            Direccion = "net.tcp://localhost:" + puerto + "/";
            Inicia();
        }

        public void Inicia()
        {
            String exe = typeof(Servidor).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "AppServer").Value;
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + Direccion + " " + Servicio);
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            proceso = Process.Start(info);
            // Blocks until the server prints its first line, which it does after the host opens,
            // so no test connects too early.
            proceso.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            // Ends the server's input read so it closes its host, and waiting for exit frees the
            // port for a restart.
            proceso.StandardInput.Close();
            proceso.WaitForExit();
        }
    }
}
