/*
 * Drives the program's forms and helpers: licence defaults and the splash screen, plugin loading,
 * options, uptime formatting, the add-ripper dialogs and the main window. Each test instance sets
 * the licence and options files aside through KeptAside. It also resets the shared ripper list,
 * the options and the ripper-added delegate, so every test starts from the default tier with no
 * saved options. Controls are found by name at any depth and buttons are pressed with
 * PerformClick, so the forms' own handlers run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RenlaNia.CuttingStrategy.Factory;
using RenlaNia.Data;
using Xunit;

namespace RenlaNia.Tests
{
    /// <summary>
    /// The window's own classes, shown under Xvfb and driven through their controls.
    /// </summary>
    public class WindowTests : IDisposable
    {
        /// <summary>
        /// Path of the saved options under the user's application data folder, joined with a
        /// backslash.
        /// </summary>
        static readonly string OptionsFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\RenlaNia\Options.xml";
        /// <summary>
        /// A field initializer runs before the constructor body, so both files are set aside before
        /// any reset and stay so until Dispose.
        /// </summary>
        readonly KeptAside _kept = new KeptAside(KeptAside.LicenseFile, OptionsFile);

        public WindowTests()
        {
            Recorder.InitializeStrategies();
            // A null Options makes the next read load them again, which OptionsAreSavedAndReadBack
            // relies on.
            RenlaNiaOptionsManager.Options = null;
            // Clears any ripper-added delegate left by an earlier test.
            StreamerInfoManager.SetRipperAddedDelegate(null);
            // RipperTypes must be filled, or choosing a type in the dialogs finds nothing.
            Assert.NotEmpty(StreamerInfoManager.RipperTypes);
            StreamerInfoManager.Rippers = new List<IRenlaNiaRipper>();
        }

        public void Dispose()
        {
            _kept.Dispose();
            RenlaNiaOptionsManager.Options = null;
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            // Searches child controls recursively; Single throws when the name is missing or used
            // twice, which fails the test.
            return (T)form.Controls.Find(name, true).Single();
        }

        static void Click(Form form, string button)
        {
            Find<Button>(form, button).PerformClick();
        }

        static void Choose(Form form, string combo, string item)
        {
            ComboBox box = Find<ComboBox>(form, combo);
            // IndexOf returns -1 for an absent item, which clears the selection instead of
            // throwing.
            box.SelectedIndex = box.Items.IndexOf(item);
        }

        [Fact]
        public void DefaultTierWithoutAKeyAndTheSplashSavesAKeyForTheNextStart()
        {
            // Without a licence file the default tier applies: 3 streams, an hour limit of 2, one
            // stream type and no service mode.
            Assert.Equal(3, License.Instance.StreamLimit);
            Assert.Equal(2, License.Instance.HourLimit);
            Assert.False(License.Instance.MultipleStreamTypes);
            Assert.False(License.Instance.AllowService);

            using (SplashScreen splash = new SplashScreen())
            {
                splash.Show();
                Assert.Contains("at most 3 streams", Find<Label>(splash, "lblLimits").Text);
                Find<TextBox>(splash, "txtKey").Text = "not-a-key";
                // The typed text is saved to the licence file as it stands, even though it is no
                // valid key, and the tier stays at its default.
                Click(splash, "btnSaveKey");
            }

            Assert.Equal("not-a-key", File.ReadAllText(KeptAside.LicenseFile));
            Assert.Equal(3, License.Instance.StreamLimit);
        }

        [Fact]
        public void LoggerPluginsAreSoughtPastANativeLibrary()
        {
            string native = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "native.dll");
            // A DLL that is not an assembly sits beside the plugins; Init must pass over it
            // without throwing, the only check in this test.
            File.WriteAllBytes(native, new byte[512]);
            try
            {
                GlobalEventHooks.Init();
            }
            finally
            {
                // Deleted in finally, so later tests never load past it.
                File.Delete(native);
            }
        }

        [Fact]
        public void OptionsAreSavedAndReadBack()
        {
            using (frmOptions options = new frmOptions())
            {
                options.Show();
                // With no options file, the grid refresh starts at 5.
                Assert.Equal(5, (int)Find<NumericUpDown>(options, "numGridRefresh").Value);
                Find<TextBox>(options, "txtOutput").Text = "/tmp/options/";
                Find<NumericUpDown>(options, "numArchive").Value = 3;
                Find<NumericUpDown>(options, "numGridRefresh").Value = 2;
                Find<NumericUpDown>(options, "numTransferRate").Value = 4;
                Click(options, "btnOK");
            }

            // Dropping the in-memory options forces the values to be read back from the saved
            // file.
            RenlaNiaOptionsManager.Options = null;
            RenlaNiaOptions read = RenlaNiaOptionsManager.Options;
            Assert.Equal("/tmp/options/", read.OutputDir);
            Assert.Equal(3, read.ArchiveLifeTime);
            Assert.Equal(2, read.GridRefresh);
            Assert.Equal(4, read.MaxTransferRate);
        }

        [Fact]
        public void UptimeShowsAsHoursMinutesSecondsWithDaysInFront()
        {
            TimeSpanFormat format = new TimeSpanFormat();
            // TS shows hours, minutes and seconds; days go in front with a dot and milliseconds
            // are dropped, so 2 days 1:02:03.400 gives 2.01:02:03.
            Assert.Equal("01:02:03", string.Format(format, "{0:TS}", new TimeSpan(0, 1, 2, 3)));
            Assert.Equal("2.01:02:03", string.Format(format, "{0:TS}", new TimeSpan(2, 1, 2, 3, 400)));
            // A value that is not a TimeSpan is formatted as usual.
            Assert.Equal("5", string.Format(format, "{0:TS}", 5));
        }

        /// <summary>
        /// Opens the add-ripper dialog and fills every field with a length cut of 90, leaving OK to
        /// the caller; nothing listens on port 1.
        /// </summary>
        frmAddchannel FillAddNew(string name, string type)
        {
            frmAddchannel dialog = new frmAddchannel();
            dialog.Show();
            Find<TextBox>(dialog, "txtName").Text = name;
            Choose(dialog, "cboType", type);
            Find<TextBox>(dialog, "txtURL").Text = "http://127.0.0.1:1/";
            Find<TextBox>(dialog, "txtOutput").Text = "/tmp/added/";
            Choose(dialog, "cboStrategy", "Cut by length");
            Find<TextBox>(dialog, "txtValue").Text = "90";
            return dialog;
        }

        [Fact]
        public void AddNewAddsARipperAndRefusesAnEmptyNameAndASecondType()
        {
            using (frmAddchannel dialog = FillAddNew("", "Shoutcast Ripper"))
            {
                // An empty name must add nothing and show a message.
                Click(dialog, "btnOK");
                Assert.Empty(StreamerInfoManager.Rippers);
                Assert.Contains("must be given", Find<Label>(dialog, "lblMessage").Text);
            }
            using (frmAddchannel dialog = FillAddNew("first", "Shoutcast Ripper"))
                Click(dialog, "btnOK");

            StreamerInfo info = StreamerInfoManager.Rippers.Single().Info;
            Assert.Equal("first", info.Name);
            // The dialog's "Shoutcast Ripper" is stored as type name Shoutcast, and the text 90 as
            // an integer parameter.
            Assert.Equal("Shoutcast", info.TypeName);
            Assert.Equal("/tmp/added/", info.OutputDirectory);
            Assert.Equal(0, info.Bitrate);
            Assert.Equal("CuttingStrategyLength", info.CuttingStrategyType);
            Assert.Equal(new object[] { 90 }, info.CuttingStrategyParams);

            using (frmAddchannel dialog = FillAddNew("second", "WMA Ripper"))
            {
                // The default tier allows one stream type, so a WMA ripper after a Shoutcast one
                // is refused.
                Click(dialog, "btnOK");
                Assert.Single(StreamerInfoManager.Rippers);
                Assert.Contains("one stream type only", Find<Label>(dialog, "lblMessage").Text);
            }
        }

        /// <summary>
        /// Writes rippers named ripper0, ripper1... of these types in the Rippers.xml format.
        /// </summary>
        static void SaveRippers(string file, params string[] types)
        {
            StreamerInfoList infos = new StreamerInfoList();
            foreach (string type in types)
            {
                StreamerInfo info = new StreamerInfo();
                // Names come from the list's count, so each number equals the ripper's position.
                info.Name = "ripper" + infos.Count;
                info.TypeName = type;
                info.URL = "http://127.0.0.1:1/";
                info.OutputDirectory = Recorder.Folder;
                info.CuttingStrategyType = "CuttingStrategyLength";
                info.CuttingStrategyParams = new object[] { 60 };
                infos.Add(info);
            }
            using (StreamWriter writer = new StreamWriter(file))
                new System.Xml.Serialization.XmlSerializer(typeof(StreamerInfoList)).Serialize(writer, infos);
        }

        [Fact]
        public void AddFromXmlAddsWhatTheLicenceAllows()
        {
            string file = Recorder.NewFolder("xml") + "rippers.xml";
            // Traced: ripper0 has an unknown type; ripper1, ripper3 and ripper4 are added; ripper2
            // is a second type; ripper5 would exceed the 3-ripper limit.
            SaveRippers(file, "Unknown", "Shoutcast", "Wma", "Shoutcast", "Shoutcast", "Shoutcast");

            using (frmAddFromXML dialog = new frmAddFromXML())
            {
                dialog.Show();
                Find<TextBox>(dialog, "txtFile").Text = file;
                Click(dialog, "btnAdd");
                string result = Find<Label>(dialog, "lblResult").Text;
                Assert.StartsWith("3 of 6 ripper(s) added.", result);
                Assert.Contains("ripper0 left out: no ripper type Unknown.", result);
                Assert.Contains("ripper2 left out: The licence allows one stream type only: Shoutcast Ripper.", result);
                Assert.Contains("ripper5 left out: The licence allows no more than 3 rippers.", result);
            }
            Assert.Equal(new[] { "ripper1", "ripper3", "ripper4" }, StreamerInfoManager.Rippers.Select(r => r.Name));
        }

        [Fact]
        public void TheWindowLoadsTheSavedRippersIntoItsGridAndOpensTheirFolder()
        {
            string saved = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Rippers.xml");
            // Rippers.xml is saved on threads of its own: the saves of the tests before this one end first
            DateTime written;
            // Loops until the file's write time stays unchanged for a full second.
            do
            {
                written = File.GetLastWriteTimeUtc(saved);
                System.Threading.Thread.Sleep(1000);
            } while (File.GetLastWriteTimeUtc(saved) != written);
            // Two Shoutcast rippers, so the grid should show two rows.
            SaveRippers(saved, "Shoutcast", "Shoutcast");

            // the window registers the cutting strategies itself, once a run
            CuttingStrategyFactory.AttachFactory(new CBaseFactory<IRenlaNiaCuttingStrategy, CuttingStrategyBuilder>());
            using (frmMain window = new frmMain())
            {
                window.Show();
                DataGridView grid = Find<DataGridView>(window, "ripperGrid");
                Assert.Equal(2, grid.Rows.Count);
                // A ripper never started shows Disconnected, a zero uptime and -1 in the last
                // column.
                Assert.Equal(new object[] { "ripper0", "Shoutcast Ripper", "Disconnected", "00:00:00", "-1" }, grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
                Assert.Equal("ripper1", grid.Rows[1].Cells[0].Value);

                // Open Folder starts explorer.exe, the stand-in of stubs/bin, on the selected ripper's output folder
                string path = Environment.GetEnvironmentVariable("PATH");
                // Uses a colon separator, as on Unix, and restores PATH after the click so later
                // tests find their usual programs.
                Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../stubs/bin")) + ":" + path);
                grid.Rows[1].Selected = true;
                window.Controls.OfType<ToolStrip>().SelectMany(strip => strip.Items.Cast<ToolStripItem>()).Single(item => item.Text == "Open Folder").PerformClick();
                Environment.SetEnvironmentVariable("PATH", path);
                window.Close();
            }
            // Removes the file so later tests and runs do not load these rippers.
            File.Delete(saved);
        }
    }
}
