namespace RenlaNia
{
    partial class frmAddchannel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblType = new System.Windows.Forms.Label();
            this.cboType = new System.Windows.Forms.ComboBox();
            this.lblURL = new System.Windows.Forms.Label();
            this.txtURL = new System.Windows.Forms.TextBox();
            this.lblOutput = new System.Windows.Forms.Label();
            this.txtOutput = new System.Windows.Forms.TextBox();
            this.lblTemp = new System.Windows.Forms.Label();
            this.txtTemp = new System.Windows.Forms.TextBox();
            this.lblArchive = new System.Windows.Forms.Label();
            this.numArchive = new System.Windows.Forms.NumericUpDown();
            this.lblBitrate = new System.Windows.Forms.Label();
            this.cboBitrate = new System.Windows.Forms.ComboBox();
            this.btnBitrates = new DevExpress.XtraEditors.SimpleButton();
            this.lblStrategy = new System.Windows.Forms.Label();
            this.cboStrategy = new System.Windows.Forms.ComboBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.pnlStrategy = new System.Windows.Forms.Panel();
            this.lblMessage = new System.Windows.Forms.Label();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.numArchive)).BeginInit();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(135, 20);
            this.lblName.Text = "Name:";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(150, 12);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(280, 21);
            this.txtName.TabIndex = 0;
            // 
            // lblType
            // 
            this.lblType.Location = new System.Drawing.Point(12, 45);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(135, 20);
            this.lblType.Text = "Ripper type:";
            // 
            // cboType
            // 
            this.cboType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboType.Location = new System.Drawing.Point(150, 42);
            this.cboType.Name = "cboType";
            this.cboType.Size = new System.Drawing.Size(280, 21);
            this.cboType.TabIndex = 1;
            this.cboType.SelectedIndexChanged += new System.EventHandler(this.cboType_SelectedIndexChanged);
            // 
            // lblURL
            // 
            this.lblURL.Location = new System.Drawing.Point(12, 75);
            this.lblURL.Name = "lblURL";
            this.lblURL.Size = new System.Drawing.Size(135, 20);
            this.lblURL.Text = "URL:";
            // 
            // txtURL
            // 
            this.txtURL.Location = new System.Drawing.Point(150, 72);
            this.txtURL.Name = "txtURL";
            this.txtURL.Size = new System.Drawing.Size(280, 21);
            this.txtURL.TabIndex = 2;
            // 
            // lblOutput
            // 
            this.lblOutput.Location = new System.Drawing.Point(12, 105);
            this.lblOutput.Name = "lblOutput";
            this.lblOutput.Size = new System.Drawing.Size(135, 20);
            this.lblOutput.Text = "Output folder:";
            // 
            // txtOutput
            // 
            this.txtOutput.Location = new System.Drawing.Point(150, 102);
            this.txtOutput.Name = "txtOutput";
            this.txtOutput.Size = new System.Drawing.Size(280, 21);
            this.txtOutput.TabIndex = 3;
            // 
            // lblTemp
            // 
            this.lblTemp.Location = new System.Drawing.Point(12, 135);
            this.lblTemp.Name = "lblTemp";
            this.lblTemp.Size = new System.Drawing.Size(135, 20);
            this.lblTemp.Text = "Temp folder:";
            // 
            // txtTemp
            // 
            this.txtTemp.Location = new System.Drawing.Point(150, 132);
            this.txtTemp.Name = "txtTemp";
            this.txtTemp.Size = new System.Drawing.Size(280, 21);
            this.txtTemp.TabIndex = 4;
            // 
            // lblArchive
            // 
            this.lblArchive.Location = new System.Drawing.Point(12, 165);
            this.lblArchive.Name = "lblArchive";
            this.lblArchive.Size = new System.Drawing.Size(135, 20);
            this.lblArchive.Text = "Archive lifetime (days):";
            // 
            // numArchive
            // 
            this.numArchive.Maximum = new decimal(new int[] { 3650, 0, 0, 0 });
            this.numArchive.Location = new System.Drawing.Point(150, 162);
            this.numArchive.Name = "numArchive";
            this.numArchive.Size = new System.Drawing.Size(80, 21);
            this.numArchive.TabIndex = 5;
            // 
            // lblBitrate
            // 
            this.lblBitrate.Location = new System.Drawing.Point(12, 195);
            this.lblBitrate.Name = "lblBitrate";
            this.lblBitrate.Size = new System.Drawing.Size(135, 20);
            this.lblBitrate.Text = "Bitrate (Kb/s):";
            // 
            // cboBitrate
            // 
            this.cboBitrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboBitrate.Location = new System.Drawing.Point(150, 192);
            this.cboBitrate.Name = "cboBitrate";
            this.cboBitrate.Size = new System.Drawing.Size(170, 21);
            this.cboBitrate.TabIndex = 6;
            // 
            // btnBitrates
            // 
            this.btnBitrates.Location = new System.Drawing.Point(330, 191);
            this.btnBitrates.Name = "btnBitrates";
            this.btnBitrates.Size = new System.Drawing.Size(100, 23);
            this.btnBitrates.TabIndex = 7;
            this.btnBitrates.Text = "Get bitrates";
            this.btnBitrates.ToolTip = "Ask the stream at the URL for its bitrates";
            this.btnBitrates.Click += new System.EventHandler(this.btnBitrates_Click);
            // 
            // lblStrategy
            // 
            this.lblStrategy.Location = new System.Drawing.Point(12, 225);
            this.lblStrategy.Name = "lblStrategy";
            this.lblStrategy.Size = new System.Drawing.Size(135, 20);
            this.lblStrategy.Text = "Cutting strategy:";
            // 
            // cboStrategy
            // 
            this.cboStrategy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboStrategy.Location = new System.Drawing.Point(150, 222);
            this.cboStrategy.Name = "cboStrategy";
            this.cboStrategy.Size = new System.Drawing.Size(280, 21);
            this.cboStrategy.TabIndex = 8;
            this.cboStrategy.SelectedIndexChanged += new System.EventHandler(this.cboStrategy_SelectedIndexChanged);
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new System.Drawing.Point(12, 252);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(418, 30);
            // 
            // pnlStrategy
            // 
            this.pnlStrategy.Location = new System.Drawing.Point(12, 285);
            this.pnlStrategy.Name = "pnlStrategy";
            this.pnlStrategy.Size = new System.Drawing.Size(418, 35);
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(12, 325);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(418, 20);
            this.lblMessage.ForeColor = System.Drawing.Color.Red;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(274, 352);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 9;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(355, 352);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Cancel";
            // 
            // frmAddchannel
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(442, 387);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblType);
            this.Controls.Add(this.cboType);
            this.Controls.Add(this.lblURL);
            this.Controls.Add(this.txtURL);
            this.Controls.Add(this.lblOutput);
            this.Controls.Add(this.txtOutput);
            this.Controls.Add(this.lblTemp);
            this.Controls.Add(this.txtTemp);
            this.Controls.Add(this.lblArchive);
            this.Controls.Add(this.numArchive);
            this.Controls.Add(this.lblBitrate);
            this.Controls.Add(this.cboBitrate);
            this.Controls.Add(this.btnBitrates);
            this.Controls.Add(this.lblStrategy);
            this.Controls.Add(this.cboStrategy);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.pnlStrategy);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "frmAddchannel";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add new ripper";
            ((System.ComponentModel.ISupportInitialize)(this.numArchive)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblType;
        private System.Windows.Forms.ComboBox cboType;
        private System.Windows.Forms.Label lblURL;
        private System.Windows.Forms.TextBox txtURL;
        private System.Windows.Forms.Label lblOutput;
        private System.Windows.Forms.TextBox txtOutput;
        private System.Windows.Forms.Label lblTemp;
        private System.Windows.Forms.TextBox txtTemp;
        private System.Windows.Forms.Label lblArchive;
        private System.Windows.Forms.NumericUpDown numArchive;
        private System.Windows.Forms.Label lblBitrate;
        private System.Windows.Forms.ComboBox cboBitrate;
        private DevExpress.XtraEditors.SimpleButton btnBitrates;
        private System.Windows.Forms.Label lblStrategy;
        private System.Windows.Forms.ComboBox cboStrategy;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Panel pnlStrategy;
        private System.Windows.Forms.Label lblMessage;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
    }
}
