/*
 * Adds a ripper: name, ripper type, URL, folders, archive lifetime, bitrate (for types whose
 * rippers offer several) and cutting strategy with its own settings. OK builds a StreamerInfo and
 * hands it to StreamerInfoManager.AddNew, within the licence's limits.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RenlaNia.CuttingStrategy.Factory;
using RenlaNia.Data;

namespace RenlaNia
{
    public partial class frmAddchannel : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// The type combo is filled from _types and the strategy combo from _builders, in the same
        /// order, so each SelectedIndex indexes its list directly.
        /// </summary>
        List<Type> _types = StreamerInfoManager.RipperTypes;
        List<CuttingStrategyBuilder> _builders = new List<CuttingStrategyBuilder>(CuttingStrategyFactory.Factory.GetAllBuilders());
        /// <summary>
        /// _strategy and _config are replaced on each strategy selection, and OK reads from them.
        /// </summary>
        IRenlaNiaCuttingStrategy _strategy;
        IRenlaNiaCuttingStrategyConfig _config;
        /// <summary>
        /// The last ripper asked for bitrates is kept so that its handler can be removed when the
        /// form closes.
        /// </summary>
        IRenlaNiaRipper _bitrateRipper;

        public frmAddchannel()
        {
            InitializeComponent();
            foreach (Type type in _types)
            {
                // The ripper type's name is shown when the class carries a RenlaNiaAttribute, and
                // the class name when it does not.
                RenlaNiaAttribute attribute = (RenlaNiaAttribute)Attribute.GetCustomAttribute(type, typeof(RenlaNiaAttribute));
                cboType.Items.Add(attribute != null ? attribute.Type : type.Name);
            }
            foreach (CuttingStrategyBuilder builder in _builders)
                cboStrategy.Items.Add(builder.DisplayName);

            RenlaNiaOptions options = RenlaNiaOptionsManager.Options;
            txtOutput.Text = options.OutputDir;
            txtTemp.Text = options.TempDir;
            numArchive.Value = options.ArchiveLifeTime;

            // Selecting the first entries raises the SelectedIndexChanged handlers, which fill the
            // bitrate list and put the first strategy's settings control into the panel.
            if (cboType.Items.Count > 0)
                cboType.SelectedIndex = 0;
            if (cboStrategy.Items.Count > 0)
                cboStrategy.SelectedIndex = 0;
        }

        /// <summary>
        /// Why the licence refuses one more ripper of this type, or null when it allows it: no more
        /// than StreamLimit rippers, and without MultipleStreamTypes only the type already there.
        /// </summary>
        internal static string LicenseRefusal(string typeName)
        {
            List<IRenlaNiaRipper> rippers = StreamerInfoManager.Rippers;
            License license = License.Instance;
            if (rippers.Count >= license.StreamLimit)
                return "The licence allows no more than " + license.StreamLimit + " rippers.";
            // Only the first ripper's TypeName is compared. The message names that ripper's Type.
            if (!license.MultipleStreamTypes && rippers.Count > 0 && rippers[0].Info.TypeName != typeName)
                return "The licence allows one stream type only: " + rippers[0].Type + ".";
            return null;
        }

        private void cboType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This instance is created only to read MultipleBitrates. Resetting the list to
            // "Highest" drops any bitrates fetched for an earlier type.
            IRenlaNiaRipper ripper = (IRenlaNiaRipper)Activator.CreateInstance(_types[cboType.SelectedIndex]);
            btnBitrates.Enabled = cboBitrate.Enabled = ripper.MultipleBitrates;
            cboBitrate.Items.Clear();
            cboBitrate.Items.Add("Highest");
            cboBitrate.SelectedIndex = 0;
        }

        private void btnBitrates_Click(object sender, EventArgs e)
        {
            // Each click makes a new ripper for the URL as it is typed now. The answer arrives
            // through OnBitrate, which may run on another thread.
            _bitrateRipper = (IRenlaNiaRipper)Activator.CreateInstance(_types[cboType.SelectedIndex]);
            _bitrateRipper.Info.URL = txtURL.Text;
            _bitrateRipper.OnBitrate += new OnBitrateHandler(Ripper_OnBitrate);
            lblMessage.Text = "Asking the stream for its bitrates...";
            _bitrateRipper.GetAvailableBitrates();
        }

        /// <summary>
        /// The answer is marshalled to the UI thread first. A null array counts as empty and rates
        /// of zero or below are skipped, so {128, 0, 64} gives Highest, 128, 64.
        /// </summary>
        void Ripper_OnBitrate(object sender, int[] bitrate)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new OnBitrateHandler(Ripper_OnBitrate), sender, bitrate);
                return;
            }
            cboBitrate.Items.Clear();
            cboBitrate.Items.Add("Highest");
            foreach (int rate in bitrate ?? new int[0])
                if (rate > 0)
                    cboBitrate.Items.Add(rate);
            cboBitrate.SelectedIndex = 0;
            lblMessage.Text = cboBitrate.Items.Count > 1 ? "" : "The stream offers no bitrates.";
        }

        private void cboStrategy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each selection builds a fresh strategy, and the panel's old settings control is
            // replaced by the new one.
            CuttingStrategyBuilder builder = _builders[cboStrategy.SelectedIndex];
            _strategy = builder.Build();
            _config = _strategy.GetConfiguration();
            lblDescription.Text = builder.Descriptor.Description;
            pnlStrategy.Controls.Clear();
            pnlStrategy.Controls.Add(_config.GetControl());
        }

        /// <summary>
        /// Three checks run in this order: required fields, strategy settings, then licence. The
        /// first check that fails shows its message and keeps the form open.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (txtName.Text.Trim().Length == 0 || txtURL.Text.Trim().Length == 0 || cboType.SelectedIndex < 0)
            {
                lblMessage.Text = "Name, ripper type and URL must be given.";
                return;
            }
            if (!_config.IsValid())
            {
                lblMessage.Text = "The cutting strategy's settings need a whole number above zero.";
                return;
            }
            Type type = _types[cboType.SelectedIndex];
            // type.Name is also the TypeName stored below, so the licence compares the same kind
            // of value as the rippers' Info.TypeName.
            string refusal = LicenseRefusal(type.Name);
            if (refusal != null)
            {
                lblMessage.Text = refusal;
                return;
            }

            StreamerInfo info = new StreamerInfo();
            info.Name = txtName.Text;
            info.TypeName = type.Name;
            info.URL = txtURL.Text;
            info.OutputDirectory = txtOutput.Text;
            info.TempDirectory = txtTemp.Text;
            info.ArchiveLifeTime = (int)numArchive.Value;
            // Index 0, "Highest", is stored as 0. Any other item is an int rate that was added by
            // Ripper_OnBitrate.
            info.Bitrate = cboBitrate.SelectedIndex > 0 ? (int)cboBitrate.SelectedItem : 0;
            info.CuttingStrategyType = _builders[cboStrategy.SelectedIndex].Type;
            // Params come from the strategy built at the last strategy selection.
            info.CuttingStrategyParams = _strategy.Params;
            StreamerInfoManager.AddNew(info);

            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // A new delegate for the same method and target removes the earlier subscription, so a
            // bitrate answer after closing no longer calls into this form.
            if (_bitrateRipper != null)
                _bitrateRipper.OnBitrate -= new OnBitrateHandler(Ripper_OnBitrate);
            base.OnFormClosed(e);
        }
    }
}
