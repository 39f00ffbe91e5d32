namespace BrideLin.eXircMini
{
    partial class ProgressForm
    {
        public System.Windows.Forms.ProgressBar uxPogressBar;
        public System.Windows.Forms.Label uxStatusLabel;
        
        /// <summary>
        /// Designer variable used to keep track of non-visual components.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// Disposes resources used by the form.
        /// </summary>
        /// <param name="disposing">true if managed resources should be
        /// disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressForm));
            this.uxStatusLabel = new System.Windows.Forms.Label();
            this.uxPogressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // uxStatusLabel
            // 
            this.uxStatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uxStatusLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.uxStatusLabel.Location = new System.Drawing.Point(12, 9);
            this.uxStatusLabel.Name = "uxStatusLabel";
            this.uxStatusLabel.Size = new System.Drawing.Size(333, 31);
            this.uxStatusLabel.TabIndex = 0;
            this.uxStatusLabel.Text = "Loading...";
            this.uxStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // uxPogressBar
            // 
            this.uxPogressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uxPogressBar.Location = new System.Drawing.Point(12, 43);
            this.uxPogressBar.Name = "uxPogressBar";
            this.uxPogressBar.Size = new System.Drawing.Size(334, 23);
            this.uxPogressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.uxPogressBar.TabIndex = 1;
            this.uxPogressBar.Value = 100;
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(357, 74);
            this.Controls.Add(this.uxPogressBar);
            this.Controls.Add(this.uxStatusLabel);
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "eXirc.mini - Loading...";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProgressFormFormClosing);
            this.ResumeLayout(false);
        }
    }
}
