namespace RenlaNia.CuttingStrategy.Forms
{
    partial class frmLength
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
            this.lblValue = new System.Windows.Forms.Label();
            this.txtValue = new System.Windows.Forms.TextBox();
            this.pnlSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlSettings
            // 
            this.pnlSettings.Controls.Add(this.lblValue);
            this.pnlSettings.Controls.Add(this.txtValue);
            this.pnlSettings.Location = new System.Drawing.Point(0, 0);
            this.pnlSettings.Name = "pnlSettings";
            this.pnlSettings.Size = new System.Drawing.Size(300, 30);
            this.pnlSettings.TabIndex = 0;
            // 
            // lblValue
            // 
            this.lblValue.Location = new System.Drawing.Point(3, 6);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(120, 20);
            this.lblValue.TabIndex = 0;
            this.lblValue.Text = "Length (seconds):";
            // 
            // txtValue
            // 
            this.txtValue.Location = new System.Drawing.Point(130, 3);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(80, 20);
            this.txtValue.TabIndex = 1;
            // 
            // frmLength
            // 
            this.ClientSize = new System.Drawing.Size(300, 30);
            this.Controls.Add(this.pnlSettings);
            this.Name = "frmLength";
            this.Text = "Cut by length";
            this.pnlSettings.ResumeLayout(false);
            this.pnlSettings.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlSettings;
        protected System.Windows.Forms.Label lblValue;
        private System.Windows.Forms.TextBox txtValue;
    }
}
