/*
 * Checks that the service, run without the licence file, records nothing and logs why. A ripper is
 * added through the shared Recorder fixture. The test then waits until Rippers.xml beside the
 * assembly names it, so the service finds that ripper when it starts. The service runs for two
 * seconds before the output folder and the last log line are checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using RenlaNia.Data;
using Xunit;

namespace RenlaNia.Tests
{
    public class ServiceTests : IClassFixture<Recorder>
    {
        readonly Recorder _recorder;

        public ServiceTests(Recorder recorder)
        {
            _recorder = recorder;
        }

        [Fact]
        public void WithoutTheUnlimitedKeyTheServiceRecordsNothing()
        {
            using (new KeptAside(KeptAside.LicenseFile))
            {
                string output = Recorder.NewFolder("service");
                string saved = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Rippers.xml");
                // Starts from an empty shared ripper list, so the saved file holds only this
                // test's ripper.
                StreamerInfoManager.Rippers = new List<IRenlaNiaRipper>();
                _recorder.Add("service", "Shoutcast", "http://127.0.0.1:" + _recorder.Port + "/", output, "", "CuttingStrategyLength", 60);
                Recorder.WaitFor(() => File.Exists(saved) && File.ReadAllText(saved).Contains("service"), 5);

                RenlaNiaService service = new RenlaNiaService();
                service.DebugStart();
                Thread.Sleep(2000);
                service.DebugStop();

                // Two seconds is enough for a ripper to open a file, so an empty folder shows that
                // no recording was started.
                Assert.Empty(Directory.GetFiles(output));
                string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RenlaNiaService.log");
                Assert.EndsWith("Only the Unlimited key allows service mode: nothing is recorded.", File.ReadAllLines(log).Last());
            }
        }
    }
}
