/*
 * Edits the options held by RenlaNiaOptionsManager; OK saves them to Options.xml, Cancel keeps the
 * old values.
 */
using System;

namespace RenlaNia
{
    public partial class frmOptions : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Copies the shared options into the controls. A NumericUpDown throws when given a value
        /// outside its range, so a stored GridRefresh of 0 (minimum 1) or an archive lifetime above
        /// 3650 fails here.
        /// </summary>
        public frmOptions()
        {
            InitializeComponent();
            RenlaNiaOptions options = RenlaNiaOptionsManager.Options;
            txtOutput.Text = options.OutputDir;
            txtTemp.Text = options.TempDir;
            numArchive.Value = options.ArchiveLifeTime;
            numGridRefresh.Value = options.GridRefresh;
            numTransferRate.Value = options.MaxTransferRate;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The shared object is changed in place, so readers of RenlaNiaOptionsManager.Options
            // see the new values at once. Save then persists them.
            RenlaNiaOptions options = RenlaNiaOptionsManager.Options;
            options.OutputDir = txtOutput.Text;
            options.TempDir = txtTemp.Text;
            options.ArchiveLifeTime = (int)numArchive.Value;
            options.GridRefresh = (int)numGridRefresh.Value;
            options.MaxTransferRate = (int)numTransferRate.Value;
            RenlaNiaOptionsManager.Save();
            Close();
        }
    }
}
