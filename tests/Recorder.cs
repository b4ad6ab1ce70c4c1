/*
 * Helpers for recording tests. A Recorder registers the strategies once per process, deletes
 * Rippers.xml and CopyQue.xml in the base folder before StreamerInfoManager.Load, logs from every
 * added ripper's monitor into MonitorLog, writes 32000 seeded random bytes as source.mp3 and
 * starts StreamServer.exe under mono on a free loopback port to serve it; Dispose kills that
 * server. Static helpers make rippers, poll conditions, list recordings in ordinal order, record
 * until a file count is passed and send Unix signals. KeptAside deletes files for a test and
 * restores their old contents on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using RenlaNia.CuttingStrategy;
using RenlaNia.Data;

namespace RenlaNia.Tests
{
    /// <summary>
    /// Joins the rippers as the window does (strategies, a ConnectionMonitor for each added
    /// ripper, StreamerInfoManager.Load) and runs the stand-in stream server on a free port.
    /// </summary>
    public class Recorder : IDisposable
    {
        /// <summary>
        /// Read and set only under the lock on typeof(Recorder), so
        /// CuttingStrategyManager.Initialize runs once per process even when two callers come first
        /// together.
        /// </summary>
        static bool _strategies;
        /// <summary>
        /// Ends with "/" so file and folder names can be appended by plain concatenation, as in
        /// Folder + "source.mp3".
        /// </summary>
        public static readonly string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "recordings") + "/";
        public readonly List<string> MonitorLog = new List<string>();
        public readonly byte[] Source = new byte[32000];
        public readonly Process Server;
        public readonly int Port;

        public static void InitializeStrategies()
        {
            lock (typeof(Recorder))
            {
                if (!_strategies)
                    CuttingStrategyManager.Initialize();
                _strategies = true;
            }
        }

        public Recorder()
        {
            InitializeStrategies();
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Rippers.xml"));
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CopyQue.xml"));
            StreamerInfoManager.SetRipperAddedDelegate(delegate(IRenlaNiaRipper ripper)
            {
                IRenlaNiaConnectionMonitor monitor = new ConnectionMonitor.ConnectionMonitor();
                monitor.Open();
                // Each add takes the lock on MonitorLog; code reading the list while rippers run
                // should take the same lock.
                monitor.Log += delegate(object sender, string log) { lock (MonitorLog) MonitorLog.Add(log); };
                monitor.Ripper = ripper;
            });
            StreamerInfoManager.Load();

            // Seed 7 gives the same 32000 bytes on every run, so the content of source.mp3 does
            // not change between runs.
            new Random(7).NextBytes(Source);
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(Folder + "source.mp3", Source);
            // FreePort binds port 0 so the system picks an unused loopback port, then stops the
            // listener so the server can bind that number.
            Port = FreePort();
            Server = StartServer(Port + " " + Folder + "source.mp3 128");
        }

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static Process StartServer(string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamServer.exe") + " " + arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            Process server = Process.Start(info);
            // Returns only after the server has written one line to standard output; a server that
            // never writes one blocks the caller here.
            server.StandardOutput.ReadLine();
            return server;
        }

        public static string NewFolder(string name)
        {
            string folder = Folder + name + "/";
            // Any earlier contents are removed, so each caller starts with an empty folder.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            return folder;
        }

        static StreamerInfo NewInfo(string name, string typeName, string url, string output, string temp, string strategy, object[] strategyParams)
        {
            StreamerInfo info = new StreamerInfo();
            info.Name = name;
            info.TypeName = typeName;
            info.URL = url;
            info.OutputDirectory = output;
            info.TempDirectory = temp;
            info.ArchiveLifeTime = 7;
            info.CuttingStrategyType = strategy;
            info.CuttingStrategyParams = strategyParams;
            return info;
        }

        public IRenlaNiaRipper Add(string name, string typeName, string url, string output, string temp, string strategy, params object[] strategyParams)
        {
            StreamerInfoManager.AddNew(NewInfo(name, typeName, url, output, temp, strategy, strategyParams));
            // Takes the last entry of Rippers as the one AddNew has just added.
            return StreamerInfoManager.Rippers[StreamerInfoManager.Rippers.Count - 1];
        }

        /// <summary>
        /// A ripper cut by length, outside the ripper list and with no monitor to restart it.
        /// </summary>
        public static IRenlaNiaRipper Create(string typeName, string url, string output, string temp, int seconds)
        {
            // Single throws unless exactly one known ripper type has that name.
            IRenlaNiaRipper ripper = (IRenlaNiaRipper)Activator.CreateInstance(StreamerInfoManager.RipperTypes.Single(t => t.Name == typeName));
            ripper.Info = NewInfo(typeName, typeName, url, output, temp, "CuttingStrategyLength", new object[] { seconds });
            return ripper;
        }

        public static void WaitFor(Func<bool> condition, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            // Polls every 100 ms and returns on success or timeout alike without saying which, so
            // callers check the condition again themselves.
            while (!condition() && DateTime.Now < end)
                Thread.Sleep(100);
        }

        /// <summary>
        /// The names of the recordings in the folder, in order.
        /// </summary>
        public static string[] Recordings(string folder, string extension)
        {
            string[] files = Directory.GetFiles(folder, "*" + extension);
            for (int i = 0; i < files.Length; i++)
                files[i] = Path.GetFileName(files[i]);
            // Ordinal sorting gives the same order on any culture and whatever order GetFiles
            // returns.
            Array.Sort(files, StringComparer.Ordinal);
            return files;
        }

        /// <summary>
        /// Records until more than the given number of files stand in the folder, then stops.
        /// </summary>
        public static void RecordAndStop(IRenlaNiaRipper ripper, string folder, string extension, int files)
        {
            ripper.Start();
            // With files = 2 it waits up to 15 s for a third file, stops the ripper, then waits up
            // to 5 s for IsStarted to turn false; neither timeout raises an error.
            WaitFor(() => Recordings(folder, extension).Length > files, 15);
            ripper.Stop();
            WaitFor(() => !ripper.IsStarted, 5);
        }

        public static void Signal(Process process, string signal)
        {
            // Runs the kill command, e.g. signal "STOP" on process 1234 runs "kill -STOP 1234",
            // and waits only for that command to exit, not for the target to react.
            Process.Start("kill", "-" + signal + " " + process.Id).WaitForExit();
        }

        public void Dispose()
        {
            // Kills only the server this Recorder started.
            Server.Kill();
        }
    }

    /// <summary>
    /// Moves files aside for a test and puts them back after it.
    /// </summary>
    public class KeptAside : IDisposable
    {
        /// <summary>
        /// Built from the common application data folder, for tests to pass to KeptAside.
        /// </summary>
        public static readonly string LicenseFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\RenlaNia\License.dat";
        readonly string[] _files;
        readonly Dictionary<string, byte[]> _kept = new Dictionary<string, byte[]>();

        public KeptAside(params string[] files)
        {
            _files = files;
            foreach (string file in files)
                if (File.Exists(file))
                {
                    // Contents are kept in memory; a file that does not exist is only remembered
                    // in _files.
                    _kept[file] = File.ReadAllBytes(file);
                    File.Delete(file);
                }
        }

        public void Dispose()
        {
            foreach (string file in _files)
            {
                // Whatever the test left at each path is deleted first; the kept bytes are then
                // written back, so a file that did not exist before ends up absent.
                File.Delete(file);
                if (_kept.ContainsKey(file))
                    File.WriteAllBytes(file, _kept[file]);
            }
        }
    }
}
