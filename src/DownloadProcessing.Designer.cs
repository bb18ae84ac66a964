namespace V1Installer
{
    partial class DownloadProcessing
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadProcessing));
            this.lblStatus = new System.Windows.Forms.Label();
            this.TORNEREXLogo = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.TORNEREXLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(29, 81);
            this.lblStatus.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(248, 68);
            this.lblStatus.TabIndex = 0;
            this.lblStatus.Text = "Please Wait ...";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // TORNEREXLogo
            // 
            this.TORNEREXLogo.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.TORNEREXLogo.Image = ((System.Drawing.Image)(resources.GetObject("TORNEREXLogo.Image")));
            this.TORNEREXLogo.Location = new System.Drawing.Point(87, 23);
            this.TORNEREXLogo.Margin = new System.Windows.Forms.Padding(0);
            this.TORNEREXLogo.Name = "TORNEREXLogo";
            this.TORNEREXLogo.Size = new System.Drawing.Size(120, 47);
            this.TORNEREXLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.TORNEREXLogo.TabIndex = 12;
            this.TORNEREXLogo.TabStop = false;
            // 
            // DownloadProcessing
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 163);
            this.Controls.Add(this.TORNEREXLogo);
            this.Controls.Add(this.lblStatus);
            this.Margin = new System.Windows.Forms.Padding(1);
            this.Name = "DownloadProcessing";
            this.Text = "DownloadProcessing";
            this.Load += new System.EventHandler(this.DownloadProcessing_Load);
            ((System.ComponentModel.ISupportInitialize)(this.TORNEREXLogo)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.PictureBox TORNEREXLogo;
    }
}
