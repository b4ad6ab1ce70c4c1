/*
 * Tests the Wma and Wmv2 rippers against local servers, each started with a stream list such as
 * "audio:64,video:256". The servers are tracked and killed in Dispose. Recordings are reopened
 * through WindowsMediaLib's reader, whose callbacks collect stream numbers, bitrates and samples,
 * so the tests can check stream choice, sample flags and payloads against the fixture's Source.
 * The tests cover bitrate probing, stream selection, length cuts, a cut at a clean point, and
 * failures to create output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using RenlaNia.Data;
using WindowsMediaLib;
using Xunit;

namespace RenlaNia.Tests
{
    public class WindowsMediaTests : IClassFixture<Recorder>, IDisposable
    {
        readonly Recorder _recorder;
        readonly List<Process> _servers = new List<Process>();

        public WindowsMediaTests(Recorder recorder)
        {
            _recorder = recorder;
        }

        /// <summary>
        /// Starts a server on a free port serving the given streams and returns its URL; the
        /// process is kept so Dispose can kill it.
        /// </summary>
        string Serve(string streams)
        {
            int port = Recorder.FreePort();
            _servers.Add(Recorder.StartServer(port + " " + Recorder.Folder + "source.mp3 --streams " + streams));
            return "http://127.0.0.1:" + port + "/";
        }

        public void Dispose()
        {
            foreach (Process server in _servers)
                server.Kill();
        }

        /// <summary>
        /// Beyond the shared record-and-stop, waits until durations.vpr has one line per recording,
        /// since entries can land after the files.
        /// </summary>
        static void RecordAndStop(IRenlaNiaRipper ripper, string folder, string extension, int files)
        {
            Recorder.RecordAndStop(ripper, folder, extension, files);
            Recorder.WaitFor(() => File.ReadAllLines(folder + "durations.vpr").Length == Recorder.Recordings(folder, extension).Length, 5);
        }

        /// <summary>
        /// Opens a recording with the stand-in's reader and collects its streams and samples.
        /// </summary>
        class Recording : IWMReaderCallback, IWMReaderCallbackAdvanced
        {
            readonly AutoResetEvent _status = new AutoResetEvent(false);
            public readonly List<short> Streams = new List<short>();
            public readonly List<int> Bitrates = new List<int>();
            public readonly List<Tuple<short, SampleFlag, byte[]>> Samples = new List<Tuple<short, SampleFlag, byte[]>>();

            /// <summary>
            /// Open and Start report back through OnStatus: the first wait is for Opened before the
            /// profile is read, the second for EndOfFile. A timed-out wait is not checked, so the
            /// lists keep whatever arrived.
            /// </summary>
            public Recording(string file)
            {
                IWMReader reader;
                WMUtils.WMCreateReader(IntPtr.Zero, 0, out reader);
                reader.Open(file, this, IntPtr.Zero);
                _status.WaitOne(5000);
                IWMProfile profile = (IWMProfile)reader;
                int count;
                profile.GetStreamCount(out count);
                for (int i = 0; i < count; i++)
                {
                    IWMStreamConfig config;
                    profile.GetStream(i, out config);
                    short number;
                    int bitrate;
                    config.GetStreamNumber(out number);
                    config.GetBitrate(out bitrate);
                    Streams.Add(number);
                    Bitrates.Add(bitrate);
                    ((IWMReaderAdvanced)reader).SetReceiveStreamSamples(number, true);
                }
                reader.Start(0, 0, 1, IntPtr.Zero);
                _status.WaitOne(15000);
                reader.Close();
            }

            public void OnStatus(Status iStatus, int hr, AttrDataType dwType, IntPtr pValue, IntPtr pvContext)
            {
                // One event serves both waits, since Opened comes before EndOfFile and an
                // AutoResetEvent resets after each wait.
                if (iStatus == Status.Opened || iStatus == Status.EndOfFile)
                    _status.Set();
            }

            public void OnStreamSample(short wStreamNum, long cnsSampleTime, long cnsSampleDuration, SampleFlag dwFlags, INSSBuffer pSample, IntPtr pvContext)
            {
                // the stand-in's buffer keeps its bytes in its Data field
                Samples.Add(Tuple.Create(wStreamNum, dwFlags, (byte[])pSample.GetType().GetField("Data").GetValue(pSample)));
            }

            /// <summary>
            /// The callbacks not expected in this reading mode throw, so any call to them shows up
            /// as an error.
            /// </summary>
            public void OnSample(int dwOutputNum, long cnsSampleTime, long cnsSampleDuration, SampleFlag dwFlags, INSSBuffer pSample, IntPtr pvContext) { throw new NotSupportedException(); }
            public void OnTime(long cnsCurrentTime, IntPtr pvContext) { throw new NotSupportedException(); }
            public void OnStreamSelection(short wStreamCount, short[] pStreamNumbers, StreamSelection[] pSelections, IntPtr pvContext) { throw new NotSupportedException(); }
            public void OnOutputPropsChanged(int dwOutputNum, WindowsMediaLib.Defs.AMMediaType pMediaType, IntPtr pvContext) { throw new NotSupportedException(); }
            public void AllocateForStream(short wStreamNum, int cbBuffer, out INSSBuffer ppBuffer, IntPtr pvContext) { throw new NotSupportedException(); }
            public void AllocateForOutput(int dwOutputNum, int cbBuffer, out INSSBuffer ppBuffer, IntPtr pvContext) { throw new NotSupportedException(); }
        }

        [Fact]
        public void WmaListsTheSortedAudioBitratesOfTheStream()
        {
            // Built straight from the registered type, so it is not added to the shared ripper
            // list.
            IRenlaNiaRipper ripper = (IRenlaNiaRipper)Activator.CreateInstance(StreamerInfoManager.RipperTypes.Single(t => t.Name == "Wma"));
            ripper.Info.URL = Serve("audio:64,video:256,audio:32");
            int[] bitrates = null;
            ManualResetEvent reported = new ManualResetEvent(false);
            ripper.OnBitrate += delegate(object sender, int[] rates) { bitrates = rates; reported.Set(); };

            Assert.True(ripper.MultipleBitrates);
            ripper.GetAvailableBitrates();

            Assert.True(reported.WaitOne(5000));
            // Only positive rates are compared: the two audio streams, sorted as 32 then 64, with
            // the video stream's 256 left out.
            Assert.Equal(new[] { 32, 64 }, bitrates.Where(b => b > 0));
        }

        [Fact]
        public void WmaRecordsTheChosenStreamAloneIntoFilesCutByLength()
        {
            string output = Recorder.NewFolder("wma");
            IRenlaNiaRipper ripper = _recorder.Add("wma", "Wma", Serve("audio:64,audio:32"), output, "", "CuttingStrategyLength", 1);
            // Choosing 32 selects the second audio stream, which is stream 2 in the recording.
            ripper.Info.Bitrate = 32;

            RecordAndStop(ripper, output, ".wma", 2);

            string[] files = Recorder.Recordings(output, ".wma");
            Assert.Matches(@"^00000-\d{14}\.wma$", files[0]);
            Recording first = new Recording(output + files[0]);
            Assert.Equal(new short[] { 2 }, first.Streams);
            Assert.Equal(new[] { 32000 }, first.Bitrates);
            // Nine to eleven samples fill a one-second cut, and durations.vpr lists the sample
            // count times 100, so ten samples give 1000.
            Assert.InRange(first.Samples.Count, 9, 11);
            string[] durations = File.ReadAllLines(output + "durations.vpr");
            Assert.Equal(files[0] + ",     " + first.Samples.Count * 100, durations[0]);
            byte[] audio = first.Samples.SelectMany(s => s.Item3).ToArray();
            Assert.True(first.Samples.All(s => s.Item1 == 2));
            // The payload must equal the start of Source, with nothing dropped or reordered.
            Assert.Equal(_recorder.Source.Take(audio.Length), audio);

            // the highest bitrate is that of the audio streams alone
            output = Recorder.NewFolder("wmahighest");
            // With no bitrate chosen, the ripper takes the 64 audio stream, stream 1, over the 256
            // video stream.
            ripper = _recorder.Add("wmahighest", "Wma", Serve("audio:64,video:256"), output, "", "CuttingStrategyLength", 1);
            RecordAndStop(ripper, output, ".wma", 1);
            Recording highest = new Recording(output + Recorder.Recordings(output, ".wma")[0]);
            Assert.Equal(new short[] { 1 }, highest.Streams);
            Assert.True(highest.Samples.All(s => s.Item1 == 1));
        }

        [Theory]
        [InlineData("Wma")]
        [InlineData("Wmv2")]
        public void AFileThatCannotBeCreatedIsReportedAndEndsTheRecording(string type)
        {
            string output = Recorder.NewFolder("unwritable" + type);
            // A plain file named "file" makes output + "file/temp/" impossible as a folder, so the
            // temp output cannot be created.
            File.WriteAllText(output + "file", "");
            IRenlaNiaRipper ripper = Recorder.Create(type, Serve("audio:32"), output, output + "file/temp/", 600);
            List<string> errors = new List<string>();
            ripper.OnError += delegate(object sender, RenlaNia.Data.ErrorEventArgs e) { lock (errors) errors.Add(e.Ex.Message); };

            ripper.Start();
            // Both an error and a stopped ripper are required, not just one of them.
            Recorder.WaitFor(() => errors.Count > 0 && !ripper.IsStarted, 10);

            Assert.NotEmpty(errors);
            Assert.False(ripper.IsStarted);
        }

        [Fact]
        public void WmaSaysWhyItCannotStart()
        {
            string output = Recorder.NewFolder("wmanostart");
            File.WriteAllText(output + "file", "");
            // the durations file cannot be made
            IRenlaNiaRipper ripper = Recorder.Create("Wma", "", output + "file/out/", "", 600);
            List<string> log = new List<string>();
            ripper.OnLog += delegate(object sender, string line) { log.Add(line); };

            ripper.Start();

            // The assertions follow Start with no wait, so the message must be logged and the
            // ripper left stopped within Start itself.
            Assert.Contains(log, l => l.Contains("already exists"));
            Assert.False(ripper.IsStarted);
        }

        [Fact]
        public void WmvRecordsBothStreamsAndCutsAtACleanPoint()
        {
            string output = Recorder.NewFolder("wmv");
            IRenlaNiaRipper ripper = _recorder.Add("wmv", "Wmv2", Serve("audio:32,video:64"), output, "", "CuttingStrategyLength", 1);
            ManualResetEvent probed = new ManualResetEvent(false);
            ripper.OnBitrate += delegate { probed.Set(); };
            ripper.GetAvailableBitrates();   // the probe leaves the ripper ready to start
            Assert.True(probed.WaitOne(5000));

            RecordAndStop(ripper, output, ".wmv", 2);

            string[] files = Recorder.Recordings(output, ".wmv");
            // The second file is numbered 00001, continuing from the first.
            Assert.Matches(@"^00001-\d{14}\.wmv$", files[1]);
            Recording first = new Recording(output + files[0]);
            Recording second = new Recording(output + files[1]);
            Assert.Equal(new short[] { 1, 2 }, first.Streams);
            Assert.Equal(new[] { 32000, 64000 }, first.Bitrates);
            Assert.Contains(first.Samples, s => s.Item1 == 2);
            // The second file must begin with a clean-point sample, showing that the cut waited
            // for one.
            Assert.Equal(SampleFlag.CleanPoint, second.Samples[0].Item2);

            // The video payload of both files joined must be the start of Source, so nothing is
            // lost or repeated at the cut.
            byte[] video = first.Samples.Concat(second.Samples).Where(s => s.Item1 == 2).SelectMany(s => s.Item3).ToArray();
            Assert.Equal(_recorder.Source.Take(video.Length), video);
        }
    }
}
