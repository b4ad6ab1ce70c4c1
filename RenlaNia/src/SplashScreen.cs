/*
 * Shown at start for the default licence tier: tells the limits of this copy, read from the licence.
 * OK goes on, Cancel ends the program. A licence key typed here is saved with License.SaveLicense and
 * is in force from the next start.
 */
using System;
using System.Windows.Forms;

namespace RenlaNia
{
    public partial class SplashScreen : DevExpress.XtraEditors.XtraForm
    {
        public SplashScreen()
        {
            InitializeComponent();
            License license = License.Instance;
            lblLimits.Text = "This copy of RenlaNia is limited:\r\n"
                + "  at most " + license.StreamLimit + " streams,\r\n"
                + "  " + license.HourLimit + " hours of recording a session,\r\n"
                + (license.MultipleStreamTypes ? "  several stream types,\r\n" : "  one stream type,\r\n")
                + (license.AllowService ? "  service mode allowed." : "  no service mode.");
        }

        private void btnSaveKey_Click(object sender, EventArgs e)
        {
            License.Instance.SaveLicense(txtKey.Text);
            lblSaved.Text = "The key is saved; it is in force from the next start.";
        }
    }
}
