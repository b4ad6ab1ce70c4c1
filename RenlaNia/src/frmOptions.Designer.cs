namespace RenlaNia
{
    partial class frmOptions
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
            this.lblOutput = new System.Windows.Forms.Label();
            this.txtOutput = new System.Windows.Forms.TextBox();
            this.lblTemp = new System.Windows.Forms.Label();
            this.txtTemp = new System.Windows.Forms.TextBox();
            this.lblArchive = new System.Windows.Forms.Label();
            this.numArchive = new System.Windows.Forms.NumericUpDown();
            this.lblGridRefresh = new System.Windows.Forms.Label();
            this.numGridRefresh = new System.Windows.Forms.NumericUpDown();
            this.lblTransferRate = new System.Windows.Forms.Label();
            this.numTransferRate = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.numArchive)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numGridRefresh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTransferRate)).BeginInit();
            this.SuspendLayout();
            // 
            // lblOutput
            // 
            this.lblOutput.Location = new System.Drawing.Point(12, 15);
            this.lblOutput.Name = "lblOutput";
            this.lblOutput.Size = new System.Drawing.Size(160, 20);
            this.lblOutput.Text = "Output folder:";
            // 
            // txtOutput
            // 
            this.txtOutput.Location = new System.Drawing.Point(180, 12);
            this.txtOutput.Name = "txtOutput";
            this.txtOutput.Size = new System.Drawing.Size(250, 20);
            this.txtOutput.TabIndex = 0;
            // 
            // lblTemp
            // 
            this.lblTemp.Location = new System.Drawing.Point(12, 45);
            this.lblTemp.Name = "lblTemp";
            this.lblTemp.Size = new System.Drawing.Size(160, 20);
            this.lblTemp.Text = "Temp folder:";
            // 
            // txtTemp
            // 
            this.txtTemp.Location = new System.Drawing.Point(180, 42);
            this.txtTemp.Name = "txtTemp";
            this.txtTemp.Size = new System.Drawing.Size(250, 20);
            this.txtTemp.TabIndex = 1;
            // 
            // lblArchive
            // 
            this.lblArchive.Location = new System.Drawing.Point(12, 75);
            this.lblArchive.Name = "lblArchive";
            this.lblArchive.Size = new System.Drawing.Size(160, 20);
            this.lblArchive.Text = "Archive lifetime (days):";
            // 
            // numArchive
            // 
            this.numArchive.Location = new System.Drawing.Point(180, 72);
            this.numArchive.Maximum = new decimal(new int[] { 3650, 0, 0, 0 });
            this.numArchive.Name = "numArchive";
            this.numArchive.Size = new System.Drawing.Size(80, 20);
            this.numArchive.TabIndex = 2;
            // 
            // lblGridRefresh
            // 
            this.lblGridRefresh.Location = new System.Drawing.Point(12, 105);
            this.lblGridRefresh.Name = "lblGridRefresh";
            this.lblGridRefresh.Size = new System.Drawing.Size(160, 20);
            this.lblGridRefresh.Text = "Grid refresh (seconds):";
            // 
            // numGridRefresh
            // 
            this.numGridRefresh.Location = new System.Drawing.Point(180, 102);
            this.numGridRefresh.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
            this.numGridRefresh.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numGridRefresh.Name = "numGridRefresh";
            this.numGridRefresh.Size = new System.Drawing.Size(80, 20);
            this.numGridRefresh.TabIndex = 3;
            this.numGridRefresh.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // lblTransferRate
            // 
            this.lblTransferRate.Location = new System.Drawing.Point(12, 135);
            this.lblTransferRate.Name = "lblTransferRate";
            this.lblTransferRate.Size = new System.Drawing.Size(160, 20);
            this.lblTransferRate.Text = "Max transfer rate (MB/s):";
            // 
            // numTransferRate
            // 
            this.numTransferRate.Location = new System.Drawing.Point(180, 132);
            this.numTransferRate.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numTransferRate.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numTransferRate.Name = "numTransferRate";
            this.numTransferRate.Size = new System.Drawing.Size(80, 20);
            this.numTransferRate.TabIndex = 4;
            this.numTransferRate.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(274, 165);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(355, 165);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            // 
            // frmOptions
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(442, 200);
            this.Controls.Add(this.lblOutput);
            this.Controls.Add(this.txtOutput);
            this.Controls.Add(this.lblTemp);
            this.Controls.Add(this.txtTemp);
            this.Controls.Add(this.lblArchive);
            this.Controls.Add(this.numArchive);
            this.Controls.Add(this.lblGridRefresh);
            this.Controls.Add(this.numGridRefresh);
            this.Controls.Add(this.lblTransferRate);
            this.Controls.Add(this.numTransferRate);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "frmOptions";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            ((System.ComponentModel.ISupportInitialize)(this.numArchive)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numGridRefresh)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTransferRate)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblOutput;
        private System.Windows.Forms.TextBox txtOutput;
        private System.Windows.Forms.Label lblTemp;
        private System.Windows.Forms.TextBox txtTemp;
        private System.Windows.Forms.Label lblArchive;
        private System.Windows.Forms.NumericUpDown numArchive;
        private System.Windows.Forms.Label lblGridRefresh;
        private System.Windows.Forms.NumericUpDown numGridRefresh;
        private System.Windows.Forms.Label lblTransferRate;
        private System.Windows.Forms.NumericUpDown numTransferRate;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
    }
}
