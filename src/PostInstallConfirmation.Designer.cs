namespace V1Installer
{
    partial class PostInstallConfirmation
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PostInstallConfirmation));
            this.lblDownloadCompleted = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.TORNEREXLogo = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.TORNEREXLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDownloadCompleted
            // 
            this.lblDownloadCompleted.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDownloadCompleted.AutoSize = true;
            this.lblDownloadCompleted.Location = new System.Drawing.Point(99, 78);
            this.lblDownloadCompleted.Margin = new System.Windows.Forms.Padding(84, 25, 84, 25);
            this.lblDownloadCompleted.Name = "lblDownloadCompleted";
            this.lblDownloadCompleted.Size = new System.Drawing.Size(90, 13);
            this.lblDownloadCompleted.TabIndex = 0;
            this.lblDownloadCompleted.Text = "Install Completed!";
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(69, 117);
            this.btnClose.Margin = new System.Windows.Forms.Padding(1, 1, 1, 13);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(150, 42);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // TORNEREXLogo
            // 
            this.TORNEREXLogo.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.TORNEREXLogo.Image = ((System.Drawing.Image)(resources.GetObject("TORNEREXLogo.Image")));
            this.TORNEREXLogo.Location = new System.Drawing.Point(84, 18);
            this.TORNEREXLogo.Margin = new System.Windows.Forms.Padding(0);
            this.TORNEREXLogo.Name = "TORNEREXLogo";
            this.TORNEREXLogo.Size = new System.Drawing.Size(120, 47);
            this.TORNEREXLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.TORNEREXLogo.TabIndex = 11;
            this.TORNEREXLogo.TabStop = false;
            // 
            // PostInstallConfirmation
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(288, 173);
            this.Controls.Add(this.TORNEREXLogo);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblDownloadCompleted);
            this.Margin = new System.Windows.Forms.Padding(1);
            this.Name = "PostInstallConfirmation";
            this.Text = "PostInstallConfirmation";
            this.Load += new System.EventHandler(this.PostInstallConfirmation_Load);
            ((System.ComponentModel.ISupportInitialize)(this.TORNEREXLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblDownloadCompleted;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.PictureBox TORNEREXLogo;
    }
}
