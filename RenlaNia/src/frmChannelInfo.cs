/*
 * Shows one ripper's settings and state. A ripper builds its cutting strategy when it starts, so
 * until then the strategy is built from the ripper's saved settings to describe it.
 */
using System.Windows.Forms;
using RenlaNia.CuttingStrategy.Factory;
using RenlaNia.Data;

namespace RenlaNia
{
    public partial class frmChannelInfo : DevExpress.XtraEditors.XtraForm
    {
        public frmChannelInfo(IRenlaNiaRipper ripper)
        {
            InitializeComponent();
            StreamerInfo info = ripper.Info;
            IRenlaNiaCuttingStrategy strategy = ripper.Strategy;
            if (strategy == null)
            {
                strategy = CuttingStrategyFactory.Factory.Create(info.CuttingStrategyType);
                strategy.Params = info.CuttingStrategyParams;
            }

            AddRow("Name", ripper.Name);
            AddRow("Type", ripper.Type);
            AddRow("URL", info.URL);
            AddRow("Output folder", info.OutputDirectory);
            AddRow("Temp folder", info.TempDirectory);
            AddRow("Archive lifetime", info.ArchiveLifeTime + " days");
            AddRow("Bitrate", ripper.Bitrate + " Kb/s");
            AddRow("State", ripper.StateString);
            AddRow("Uptime", new TimeSpanFormat().Format("TS", ripper.Uptime, null));
            AddRow("Cutting strategy", strategy.GetInfo());
        }

        private void AddRow(string name, string value)
        {
            lvInfo.Items.Add(new ListViewItem(new string[] { name, value }));
        }
    }
}
