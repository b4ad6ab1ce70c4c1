/*
 * Exercises the Shoutcast ripper against a local server run by the Recorder fixture. The tests
 * cover saving and reloading ripper settings, length cuts, moving temp files and expiring old
 * ones, the copy queue, the durations list written when a stream ends, recovery from an unwritable
 * folder, and restarts by the connection monitor. Each test makes its own folder with
 * Recorder.NewFolder, adds or creates a ripper on it, and polls with Recorder.WaitFor. It then
 * checks file names, durations.vpr entries and the recorded bytes against the fixture's Source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Serialization;
using RenlaNia.Data;
using Xunit;

namespace RenlaNia.Tests
{
    public class ShoutcastTests : IClassFixture<Recorder>
    {
        readonly Recorder _recorder;
        readonly string _url;

        public ShoutcastTests(Recorder recorder)
        {
            _recorder = recorder;
            _url = "http://127.0.0.1:" + recorder.Port + "/";
        }

        /// <summary>
        /// Returns one line per listed recording, or an empty array while durations.vpr does not
        /// exist yet, so waits can poll it early; folder must end with a separator because the name
        /// is appended directly.
        /// </summary>
        static string[] Durations(string folder)
        {
            string file = folder + "durations.vpr";
            return File.Exists(file) ? File.ReadAllLines(file) : new string[0];
        }

        [Fact]
        public void RipperTypesAreFoundAndSavedRippersLoadAgain()
        {
            Assert.Contains(StreamerInfoManager.RipperTypes, t => t.Name == "Shoutcast");

            // The trailing values are the cutting strategy parameters, which must come back from
            // the saved file as Minutes and 15.
            _recorder.Add("saved", "Shoutcast", _url, "/tmp/saved/", "", "CuttingStrategyPeriod", "Minutes", 15);
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Rippers.xml");
            // Rippers.xml is written off the test thread; waiting until it mentions "saved"
            // ensures Load reads the new entry.
            Recorder.WaitFor(() => File.Exists(file) && File.ReadAllText(file).Contains("saved"), 5);

            StreamerInfoManager.Load();
            IRenlaNiaRipper loaded = StreamerInfoManager.Rippers.Single(r => r.Name == "saved");
            Assert.Equal("Shoutcast Ripper", loaded.Type);
            Assert.Equal(_url, loaded.Info.URL);
            Assert.Equal(new object[] { "Minutes", 15 }, loaded.Info.CuttingStrategyParams);
        }

        [Fact]
        public void RecordsTheStreamWithoutMetadataIntoFilesCutByLength()
        {
            string output = Recorder.NewFolder("recorded");
            // Seeding durations.vpr with a file numbered 00004 makes the ripper continue at 00005,
            // as the name check expects; the seed stays as the first line, hence files.Length + 1
            // entries.
            File.WriteAllText(output + "durations.vpr", "00004-20261201000000.mp3,     1000\r\n");
            IRenlaNiaRipper ripper = _recorder.Add("recorded", "Shoutcast", _url, output, "", "CuttingStrategyLength", 1);

            Recorder.RecordAndStop(ripper, output, ".mp3", 3);

            string[] files = Recorder.Recordings(output, ".mp3");
            for (int i = 0; i < files.Length; i++)
                Assert.Matches("^" + (5 + i).ToString("00000") + @"-\d{14}\.mp3$", files[i]);

            // The recordings joined in order must repeat the source from its start; the index
            // wraps by the source length, so a stream longer than one pass of the file still
            // matches.
            byte[] audio = files.SelectMany(f => File.ReadAllBytes(output + f)).ToArray();
            for (int i = 0; i < audio.Length; i++)
                Assert.True(audio[i] == _recorder.Source[i % _recorder.Source.Length], "byte " + i + " is not the source's");
            // The last file is left out because Stop can end it short.
            foreach (string f in files.Take(files.Length - 1))
                Assert.InRange(new FileInfo(output + f).Length, 16384, 24576);   // cut at the first metadata block (every 8192 bytes) after 1 s

            string[] durations = Durations(output);
            Assert.Equal(files.Length + 1, durations.Length);
            // Each entry is the name, a comma, five spaces and the size in bytes divided by 16, so
            // a 20480-byte file is listed with 1280.
            for (int i = 0; i < files.Length; i++)
                Assert.Equal(files[i] + ",     " + new FileInfo(output + files[i]).Length / 16, durations[i + 1]);

            string log = File.ReadAllText(output + "ripping.log");
            // The log holds response headers such as icy-br and each StreamTitle with a timestamp
            // ending in three digits.
            Assert.Contains("[icy-br]: 128", log);
            Assert.Matches(@"\d{4}-\d\d-\d\d \d\d-\d\d-\d\d \d{3}: StreamTitle='source.mp3 #2';", log);
        }

        [Fact]
        public void TempFilesAreMovedToTheOutputAndExpiredOnesDeleted()
        {
            string output = Recorder.NewFolder("moved");
            string temp = Recorder.NewFolder("moving");
            // The file dated 2000 is expected to be deleted as expired, while the six-day-old one
            // must be kept.
            File.WriteAllText(output + "00000-20000101000000.mp3", "expired");
            File.WriteAllText(output + "00001-" + DateTime.Now.AddDays(-6).ToString("yyyyMMddHHmmss") + ".mp3", "kept");
            IRenlaNiaRipper ripper = _recorder.Add("moved", "Shoutcast", _url, output, temp, "CuttingStrategyLength", 1);

            Recorder.RecordAndStop(ripper, temp, ".mp3", 2);
            // An empty temp folder plus at least three durations entries shows that the recordings
            // were moved to the output folder.
            Recorder.WaitFor(() => Recorder.Recordings(temp, ".mp3").Length == 0 && Durations(output).Length >= 3, 15);

            Assert.Empty(Recorder.Recordings(temp, ".mp3"));
            Assert.True(File.Exists(temp + "ripping.log"));
            string[] files = Recorder.Recordings(output, ".mp3");
            Assert.DoesNotContain("00000-20000101000000.mp3", files);
            Assert.Contains(files, f => f.StartsWith("00001-"));
            string[] durations = Durations(output);
            // The pre-existing kept file has no entry, so at least one output file goes unlisted.
            Assert.InRange(durations.Length, 3, files.Length - 1);
            foreach (string entry in durations)
                Assert.Contains(entry.Substring(0, 24), files);
        }

        [Fact]
        public void TheCopyQueueMovesAFileWholeAndKeepsOneItCannotMove()
        {
            string folder = Recorder.NewFolder("queue");
            List<string> log = new List<string>();
            // The second destination's folder does not exist, so that move must fail, leaving its
            // temp file and logging "Copy error: ".
            foreach (string dest in new[] { folder + "moved.mp3", folder + "missing/kept.mp3" })
            {
                CopyFilesParam param = new CopyFilesParam();
                param.SourceFile = folder + "temp-" + Path.GetFileName(dest);
                param.DestFile = dest;
                param.CopyThrottling = 0;   // taken as the least rate, not as a buffer of no bytes
                // The callback may run off the test thread, hence the lock; the wait expects one
                // line per queued file.
                param._copyLog = delegate(string line) { lock (log) log.Add(line); };
                File.WriteAllBytes(param.SourceFile, _recorder.Source);
                RenlaNiaCopy.AddNew(param);
            }
            Recorder.WaitFor(() => log.Count == 2, 10);

            Assert.Equal(_recorder.Source, File.ReadAllBytes(folder + "moved.mp3"));
            Assert.False(File.Exists(folder + "temp-moved.mp3"));
            Assert.True(File.Exists(folder + "temp-kept.mp3"));
            Assert.Contains(log, l => l.StartsWith("Copy error: "));
        }

        [Fact]
        public void TheLastTrackIsListedWhenTheStreamEnds()
        {
            // A server of its own on a free port, with arguments port, file and 128, so killing it
            // leaves the shared server for other tests.
            int port = Recorder.FreePort();
            Process server = Recorder.StartServer(port + " " + Recorder.Folder + "source.mp3 128");
            string output = Recorder.NewFolder("ended");
            IRenlaNiaRipper ripper = _recorder.Add("ended", "Shoutcast", "http://127.0.0.1:" + port + "/", output, "", "CuttingStrategyLength", 600);
            ripper.Start();
            Recorder.WaitFor(() => Recorder.Recordings(output, ".mp3").Length == 1, 5);
            // The extra second lets audio reach the file before the stream ends.
            Thread.Sleep(1000);

            server.Kill();
            // Ending the stream must make the ripper list its single open file, sized the same way
            // as by a cut.
            Recorder.WaitFor(() => Durations(output).Length == 1, 15);
            string file = Recorder.Recordings(output, ".mp3").Single();
            Assert.Equal(new[] { file + ",     " + new FileInfo(output + file).Length / 16 }, Durations(output));
        }

        [Fact]
        public void RecordingGoesOnOnceAFileThatCouldNotBeCreatedCanBe()
        {
            string output = Recorder.NewFolder("blocked");
            IRenlaNiaRipper ripper = Recorder.Create("Shoutcast", _url, output, "", 1);
            List<string> log = new List<string>();
            ripper.OnLog += delegate(object sender, string line) { lock (log) log.Add(line); };
            ripper.Start();
            Recorder.WaitFor(() => Recorder.Recordings(output, ".mp3").Length == 1, 5);

            // a file where the folder was: the next files cannot be created
            Directory.Delete(output, true);
            // A plain file under the folder's name makes each new output file impossible to
            // create; the test waits for at least four such log lines.
            File.WriteAllText(output.TrimEnd('/'), "");
            Recorder.WaitFor(() => log.Count(l => l.Contains("create new output file")) >= 4, 10);
            // Once the file is gone, the folder must reappear with a recording, showing the ripper
            // went on instead of stopping.
            File.Delete(output.TrimEnd('/'));
            Recorder.WaitFor(() => Directory.Exists(output) && Recorder.Recordings(output, ".mp3").Length > 0, 10);
            // IsStarted is read before Stop, so the assertion sees the state while recording.
            bool recording = ripper.IsStarted;
            ripper.Stop();

            Assert.True(recording);
            Assert.NotEmpty(Recorder.Recordings(output, ".mp3"));
        }

        [Fact]
        public void MonitorRestartsARipperWhoseStreamStalls()
        {
            string output = Recorder.NewFolder("stalled");
            IRenlaNiaRipper ripper = _recorder.Add("stalled", "Shoutcast", _url, output, "", "CuttingStrategyLength", 600);
            ripper.Start();
            Recorder.WaitFor(() => Recorder.Recordings(output, ".mp3").Length == 1, 5);

            // STOP freezes the shared server so the stream stalls without closing, and the ripper
            // closes and lists its file; CONT then resumes it.
            Recorder.Signal(_recorder.Server, "STOP");
            Recorder.WaitFor(() => Durations(output).Length == 1, 15);
            Recorder.Signal(_recorder.Server, "CONT");
            // Up to 40 seconds are allowed for the monitor to reconnect and open a second file,
            // which must then grow past 16000 bytes.
            Recorder.WaitFor(() => Recorder.Recordings(output, ".mp3").Length == 2, 40);
            Recorder.WaitFor(() => new FileInfo(output + Recorder.Recordings(output, ".mp3").Last()).Length > 16000, 5);
            bool recording = ripper.IsStarted;
            ripper.Stop();

            // The monitor must reconnect on its first try, with no third file.
            Assert.Contains("Connection monitor trying to reconnect stalled, 0 time(s)", _recorder.MonitorLog);
            Assert.Equal(2, Recorder.Recordings(output, ".mp3").Length);
            Assert.True(recording);
        }
    }
}
