namespace RenlaNia.CuttingStrategy.Forms
{
    partial class frmPeriod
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
            this.pnlSettings = new System.Windows.Forms.Panel();
            this.lblLength = new System.Windows.Forms.Label();
            this.txtLength = new System.Windows.Forms.TextBox();
            this.cboIntervalType = new System.Windows.Forms.ComboBox();
            this.pnlSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlSettings
            // 
            this.pnlSettings.Controls.Add(this.lblLength);
            this.pnlSettings.Controls.Add(this.txtLength);
            this.pnlSettings.Controls.Add(this.cboIntervalType);
            this.pnlSettings.Location = new System.Drawing.Point(0, 0);
            this.pnlSettings.Name = "pnlSettings";
            this.pnlSettings.Size = new System.Drawing.Size(300, 30);
            this.pnlSettings.TabIndex = 0;
            // 
            // lblLength
            // 
            this.lblLength.Location = new System.Drawing.Point(3, 6);
            this.lblLength.Name = "lblLength";
            this.lblLength.Size = new System.Drawing.Size(70, 20);
            this.lblLength.TabIndex = 0;
            this.lblLength.Text = "Cut every:";
            // 
            // txtLength
            // 
            this.txtLength.Location = new System.Drawing.Point(80, 3);
            this.txtLength.Name = "txtLength";
            this.txtLength.Size = new System.Drawing.Size(60, 20);
            this.txtLength.TabIndex = 1;
            // 
            // cboIntervalType
            // 
            this.cboIntervalType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboIntervalType.Location = new System.Drawing.Point(150, 3);
            this.cboIntervalType.Name = "cboIntervalType";
            this.cboIntervalType.Size = new System.Drawing.Size(100, 21);
            this.cboIntervalType.TabIndex = 2;
            // 
            // frmPeriod
            // 
            this.ClientSize = new System.Drawing.Size(300, 30);
            this.Controls.Add(this.pnlSettings);
            this.Name = "frmPeriod";
            this.Text = "Cut by interval";
            this.pnlSettings.ResumeLayout(false);
            this.pnlSettings.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlSettings;
        private System.Windows.Forms.Label lblLength;
        private System.Windows.Forms.TextBox txtLength;
        private System.Windows.Forms.ComboBox cboIntervalType;
    }
}
