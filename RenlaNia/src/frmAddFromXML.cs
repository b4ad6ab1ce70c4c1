/*
 * Adds the rippers of an XML file in the Rippers.xml format (a StreamerInfoList), each through
 * StreamerInfoManager.AddNew while the licence allows it, and says how many were added and why any
 * were left out.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using RenlaNia.Data;

namespace RenlaNia
{
    public partial class frmAddFromXML : DevExpress.XtraEditors.XtraForm
    {
        public frmAddFromXML()
        {
            InitializeComponent();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (dlgOpen.ShowDialog(this) == DialogResult.OK)
                txtFile.Text = dlgOpen.FileName;
        }

        /// <summary>
        /// The whole file is read before anything is added, so a missing file or a file that does
        /// not deserialize as a StreamerInfoList shows the exception's message and adds nothing.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            StreamerInfoList infos;
            try
            {
                using (StreamReader reader = new StreamReader(txtFile.Text))
                    infos = (StreamerInfoList)new XmlSerializer(typeof(StreamerInfoList)).Deserialize(reader);
            }
            catch (Exception ex)
            {
                lblResult.Text = "The file cannot be read: " + ex.Message;
                return;
            }

            int added = 0;
            // One line per refused entry is collected here and appended under the total.
            string leftOut = string.Empty;
            foreach (StreamerInfo info in infos)
            {
                // The licence is checked against the current ripper count, which grows as entries
                // are added, so with StreamLimit 3, two rippers present and four entries in the
                // file, the first entry is added and the other three are refused.
                string refusal = frmAddchannel.LicenseRefusal(info.TypeName);
                // The count is taken before AddNew; the code treats an unchanged count afterwards
                // as a type name that matched no ripper type.
                int count = StreamerInfoManager.Rippers.Count;
                if (refusal == null)
                {
                    StreamerInfoManager.AddNew(info);
                    if (StreamerInfoManager.Rippers.Count == count)
                        refusal = "no ripper type " + info.TypeName + ".";
                }
                if (refusal == null)
                    added++;
                else
                    leftOut += "\r\n" + info.Name + " left out: " + refusal;
            }
            // For example, five entries with three added gives "3 of 5 ripper(s) added." followed
            // by one line for each entry left out.
            lblResult.Text = added + " of " + infos.Count + " ripper(s) added." + leftOut;
        }
    }
}
