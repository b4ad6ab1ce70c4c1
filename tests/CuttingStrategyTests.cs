/*
 * Checks the three cutting strategies made by the factory: when ShouldCut turns true and that it
 * turns false again after a cut, that a 2-second Period cuts only on even seconds, how Params and
 * GetInfo read, that each settings control rejects bad input and writes good input back into
 * Params, and that the factory knows exactly three types. Each access to Factory registers the
 * strategies if that has not happened yet, so any test may run first. Tests in the assembly run
 * one at a time, which keeps the wall-clock checks and the shared static registration from
 * overlapping.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RenlaNia.CuttingStrategy;
using RenlaNia.CuttingStrategy.Factory;
using RenlaNia.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenlaNia.Tests
{
    public class CuttingStrategyTests
    {
        static IBaseFactory<IRenlaNiaCuttingStrategy, CuttingStrategyBuilder> Factory
        {
            get
            {
                Recorder.InitializeStrategies();
                return CuttingStrategyFactory.Factory;
            }
        }

        static void WaitForNextSecond()
        {
            // Wakes 50 ms past the next whole second: at 12.300 s it sleeps 1000 - 300 + 50 = 750
            // ms and wakes at 13.050.
            Thread.Sleep(1000 - DateTime.Now.Millisecond + 50);
        }

        [Fact]
        public void EachStrategyCutsOnlyOnceItsIntervalHasPassed()
        {
            // Period cuts on clock multiples of its interval (see the next test), so starting just
            // after a boundary leaves nearly a second before its first cut and keeps the first
            // three checks false.
            WaitForNextSecond();
            IRenlaNiaCuttingStrategy period = Factory.Create("CuttingStrategyPeriod");
            period.Open(new object[] { "Seconds", 1, 128 });
            IRenlaNiaCuttingStrategy length = Factory.Create("CuttingStrategyLength");
            length.Open(new object[] { 1, 128 });
            IRenlaNiaCuttingStrategy size = Factory.Create("CuttingStrategyFilesize");
            size.Open(new object[] { 16, 128 });   // 128 kbit/s writes 16 Kb a second

            Assert.False(period.ShouldCut);
            Assert.False(length.ShouldCut);
            Assert.False(size.ShouldCut);

            // 1.1 s covers one interval for all three: Length's 1 s, Period's next second
            // boundary, and 16 Kb at 16 Kb a second for Filesize.
            Thread.Sleep(1100);
            Assert.True(period.ShouldCut);
            Assert.True(length.ShouldCut);
            Assert.True(size.ShouldCut);

            // each starts a new interval after a cut
            Assert.False(period.ShouldCut);
            Assert.False(length.ShouldCut);
            Assert.False(size.ShouldCut);
        }

        [Fact]
        public void PeriodCutsOnlyAtMultiplesOfItsInterval()
        {
            IRenlaNiaCuttingStrategy period = Factory.Create("CuttingStrategyPeriod");
            period.Open(new object[] { "Seconds", 2 });
            int cuts = 0;
            // Any 4.5 s window holds 2 or 3 even-second boundaries: from 10.6 s to 15.1 s it
            // passes 12 and 14, from 9.9 s to 14.4 s it passes 10, 12 and 14.
            DateTime end = DateTime.Now.AddSeconds(4.5);
            while (DateTime.Now < end)
            {
                if (period.ShouldCut)
                {
                    cuts++;
                    // Polling every 50 ms finds a cut within the same second it falls due, so the
                    // second seen here must be even.
                    Assert.Equal(0, DateTime.Now.Second % 2);
                }
                Thread.Sleep(50);
            }
            Assert.InRange(cuts, 2, 3);

            // a length that does not parse cuts every second, and throws no DivideByZeroException
            period.Open(new object[] { "Seconds", "" });
            // Open starts the strategy anew, so no cut is due at once; after 1.1 s a second
            // boundary has passed.
            Assert.False(period.ShouldCut);
            Thread.Sleep(1100);
            Assert.True(period.ShouldCut);
        }

        [Fact]
        public void ParamsAndInfoDescribeEachStrategy()
        {
            IRenlaNiaCuttingStrategy period = Factory.Create("CuttingStrategyPeriod");
            period.Params = new object[] { "Minutes", "15" };
            // A length given as the string "15" comes back from Params as the int 15.
            Assert.Equal(new object[] { "Minutes", 15 }, period.Params);
            Assert.Equal("Cut at period of 15 Minutes.", period.GetInfo());

            IRenlaNiaCuttingStrategy length = Factory.Create("CuttingStrategyLength");
            length.Params = new object[] { 600 };
            Assert.Equal("Cut at length of 600 Seconds.", length.GetInfo());

            IRenlaNiaCuttingStrategy size = Factory.Create("CuttingStrategyFilesize");
            size.Params = new object[] { 2048 };
            Assert.Equal("Cut at file size of 2048 Kb.", size.GetInfo());
        }

        [Theory]
        [InlineData("CuttingStrategyLength")]
        [InlineData("CuttingStrategyFilesize")]
        public void SettingsControlAcceptsOnlyAWholeNumberAboveZero(string type)
        {
            IRenlaNiaCuttingStrategy strategy = Factory.Create(type);
            strategy.Params = new object[] { 30 };
            IRenlaNiaCuttingStrategyConfig config = strategy.GetConfiguration();
            // Single fails the test unless the control holds exactly one TextBox, and that box
            // shows the current Params value.
            TextBox value = config.GetControl().Controls.OfType<TextBox>().Single();
            Assert.Equal("30", value.Text);

            // Zero, negatives, decimals, letters and empty text all fail IsValid; a failed check
            // leaves Params[0] at 30, as the line after the loop shows.
            foreach (string wrong in new[] { "0", "-5", "1.5", "abc", "" })
            {
                value.Text = wrong;
                Assert.False(config.IsValid());
            }
            Assert.Equal(30, strategy.Params[0]);

            // IsValid itself writes a valid value into Params; there is no separate apply step.
            value.Text = "45";
            Assert.True(config.IsValid());
            Assert.Equal(45, strategy.Params[0]);
        }

        [Fact]
        public void PeriodSettingsWriteTypeAndLengthBack()
        {
            IRenlaNiaCuttingStrategy strategy = Factory.Create("CuttingStrategyPeriod");
            strategy.Params = new object[] { "Minutes", 10 };
            IRenlaNiaCuttingStrategyConfig config = strategy.GetConfiguration();
            Control control = config.GetControl();
            ComboBox type = control.Controls.OfType<ComboBox>().Single();
            TextBox length = control.Controls.OfType<TextBox>().Single();
            // The combo box and text box start from Params: "Minutes" and 10 shown as "10".
            Assert.Equal("Minutes", type.SelectedItem);
            Assert.Equal("10", length.Text);

            type.SelectedItem = "Hours";
            length.Text = "0";
            // Params is checked only after both fields are valid; IsValid then writes the type and
            // the length back together as "Hours" and 2.
            Assert.False(config.IsValid());
            length.Text = "2";
            Assert.True(config.IsValid());
            Assert.Equal(new object[] { "Hours", 2 }, strategy.Params);
        }

        [Fact]
        public void FactoryBuildsEachRegisteredTypeAndRefusesOthers()
        {
            // Registered names are the class names of the strategies.
            Assert.IsType<CuttingStrategyPeriod>(Factory.Create("CuttingStrategyPeriod"));
            Assert.IsType<CuttingStrategyLength>(Factory.Create("CuttingStrategyLength"));
            Assert.IsType<CuttingStrategyFilesize>(Factory.Create("CuttingStrategyFilesize"));
            Assert.Equal(3, Factory.GetAllBuilders().Count);

            // Both an unknown name and a second builder for an already registered type throw
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => Factory.Create("CuttingStrategyUnknown"));
            Assert.Throws<InvalidOperationException>(() => Factory.AddBuilder(new CuttingStrategyLengthBuilder()));
        }
    }
}
