using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace Tl50.Testing
{
    /// <summary>
    /// Starts the light stand-in (stubs/bin/tl50-device) on COM3 in a new temporary folder, its
    /// frame lines going to a file there: the light has written a frame's lines before it replies.
    /// </summary>
    internal sealed class Light : IDisposable
    {
        private readonly Process _process;
        private readonly string _log;

        internal Light()
        {
            Folder = Path.Combine(Path.GetTempPath(), "tl50-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            PortPath = Path.Combine(Folder, "COM3");
            _log = Path.Combine(Folder, "light.log");
            var command = "exec '" + Path.Combine(StubsBin, "tl50-device") + "' '" + PortPath + "' > '" + _log + "'";
            _process = Process.Start(new ProcessStartInfo("/bin/sh") { Arguments = "-c \"" + command + "\"", UseShellExecute = false });
            Wait(() => File.Exists(PortPath), "the light's port");
        }

        /// <summary>stubs/bin, found above the test's output folder.</summary>
        private static string StubsBin
        {
            get
            {
                for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    var bin = Path.Combine(dir.FullName, "stubs", "bin");
                    if (File.Exists(Path.Combine(bin, "tl50-device")))
                    {
                        return bin;
                    }
                }
                throw new FileNotFoundException("stubs/bin/tl50-device: run make -C stubs");
            }
        }

        internal string Folder { get; }

        internal string PortPath { get; }

        /// <summary>The lines printed so far.</summary>
        internal string[] Lines()
        {
            return File.ReadAllLines(_log);
        }

        /// <summary>The frames received ("CC DD ...").</summary>
        internal string[] Received()
        {
            return Lines().Where(l => l.StartsWith("rx ")).Select(l => l.Substring(3)).ToArray();
        }

        /// <summary>The data bytes of the last frame received with this command.</summary>
        internal byte[] LastWrite(string command)
        {
            var frame = Received().Last(f => f.StartsWith(command));
            return frame.Split(' ').Skip(1).Select(b => Convert.ToByte(b, 16)).ToArray();
        }

        private static void Wait(Func<bool> done, string what)
        {
            var sw = Stopwatch.StartNew();
            while (!done())
            {
                if (sw.Elapsed > TimeSpan.FromSeconds(10))
                {
                    throw new TimeoutException("waited in vain for " + what);
                }
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            try { _process.Kill(); } catch (InvalidOperationException) { }
            _process.WaitForExit();
            Directory.Delete(Folder, true);
        }
    }
}
