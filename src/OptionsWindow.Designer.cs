using System.Windows.Forms;

namespace BrideLin.eXircMini
{
    partial class OptionsWindow
    {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsWindow));
            this.uxAutoConnect = new System.Windows.Forms.CheckBox();
            this.uxUserGroupBox = new System.Windows.Forms.GroupBox();
            this.uxUserNameTextBox = new System.Windows.Forms.TextBox();
            this.uxUserNameLabel = new System.Windows.Forms.Label();
            this.uxRealNameTextBox = new System.Windows.Forms.TextBox();
            this.uxRealNameLabel = new System.Windows.Forms.Label();
            this.uxNickNameTextBox = new System.Windows.Forms.TextBox();
            this.uxNickNameLabel = new System.Windows.Forms.Label();
            this.uxOkButton = new System.Windows.Forms.Button();
            this.uxCancelButton = new System.Windows.Forms.Button();
            this.uxStyleGroupBox = new System.Windows.Forms.GroupBox();
            this.uxDescriptionLabel = new System.Windows.Forms.Label();
            this.uxDescriptionCaption = new System.Windows.Forms.Label();
            this.uxStyleListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.uxHintLabel = new System.Windows.Forms.Label();
            this.uxMaxChatLines = new System.Windows.Forms.NumericUpDown();
            this.uxMaxChatLinesCaptionLabel = new System.Windows.Forms.Label();
            this.uxUserGroupBox.SuspendLayout();
            this.uxStyleGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxMaxChatLines)).BeginInit();
            this.SuspendLayout();
            // 
            // uxAutoConnect
            // 
            this.uxAutoConnect.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.uxAutoConnect.Location = new System.Drawing.Point(202, 18);
            this.uxAutoConnect.Name = "uxAutoConnect";
            this.uxAutoConnect.Size = new System.Drawing.Size(188, 24);
            this.uxAutoConnect.TabIndex = 0;
            this.uxAutoConnect.Text = "Automatic connection on startup";
            this.uxAutoConnect.UseVisualStyleBackColor = true;
            // 
            // uxUserGroupBox
            // 
            this.uxUserGroupBox.Controls.Add(this.uxUserNameTextBox);
            this.uxUserGroupBox.Controls.Add(this.uxUserNameLabel);
            this.uxUserGroupBox.Controls.Add(this.uxRealNameTextBox);
            this.uxUserGroupBox.Controls.Add(this.uxRealNameLabel);
            this.uxUserGroupBox.Controls.Add(this.uxNickNameTextBox);
            this.uxUserGroupBox.Controls.Add(this.uxNickNameLabel);
            this.uxUserGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.uxUserGroupBox.Location = new System.Drawing.Point(3, 2);
            this.uxUserGroupBox.Name = "uxUserGroupBox";
            this.uxUserGroupBox.Size = new System.Drawing.Size(193, 155);
            this.uxUserGroupBox.TabIndex = 1;
            this.uxUserGroupBox.TabStop = false;
            this.uxUserGroupBox.Text = "User";
            // 
            // uxUserNameTextBox
            // 
            this.uxUserNameTextBox.Location = new System.Drawing.Point(12, 123);
            this.uxUserNameTextBox.Name = "uxUserNameTextBox";
            this.uxUserNameTextBox.Size = new System.Drawing.Size(170, 20);
            this.uxUserNameTextBox.TabIndex = 5;
            // 
            // uxUserNameLabel
            // 
            this.uxUserNameLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.uxUserNameLabel.Location = new System.Drawing.Point(12, 107);
            this.uxUserNameLabel.Name = "uxUserNameLabel";
            this.uxUserNameLabel.Size = new System.Drawing.Size(68, 13);
            this.uxUserNameLabel.TabIndex = 4;
            this.uxUserNameLabel.Text = "Username *";
            // 
            // uxRealNameTextBox
            // 
            this.uxRealNameTextBox.Location = new System.Drawing.Point(12, 76);
            this.uxRealNameTextBox.Name = "uxRealNameTextBox";
            this.uxRealNameTextBox.Size = new System.Drawing.Size(170, 20);
            this.uxRealNameTextBox.TabIndex = 3;
            // 
            // uxRealNameLabel
            // 
            this.uxRealNameLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.uxRealNameLabel.Location = new System.Drawing.Point(12, 60);
            this.uxRealNameLabel.Name = "uxRealNameLabel";
            this.uxRealNameLabel.Size = new System.Drawing.Size(68, 13);
            this.uxRealNameLabel.TabIndex = 2;
            this.uxRealNameLabel.Text = "Real name *";
            // 
            // uxNickNameTextBox
            // 
            this.uxNickNameTextBox.Location = new System.Drawing.Point(12, 32);
            this.uxNickNameTextBox.Name = "uxNickNameTextBox";
            this.uxNickNameTextBox.Size = new System.Drawing.Size(170, 20);
            this.uxNickNameTextBox.TabIndex = 1;
            // 
            // uxNickNameLabel
            // 
            this.uxNickNameLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.uxNickNameLabel.Location = new System.Drawing.Point(12, 16);
            this.uxNickNameLabel.Name = "uxNickNameLabel";
            this.uxNickNameLabel.Size = new System.Drawing.Size(68, 13);
            this.uxNickNameLabel.TabIndex = 0;
            this.uxNickNameLabel.Text = "Nickname";
            // 
            // uxOkButton
            // 
            this.uxOkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOkButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.uxOkButton.Location = new System.Drawing.Point(77, 517);
            this.uxOkButton.Name = "uxOkButton";
            this.uxOkButton.Size = new System.Drawing.Size(75, 23);
            this.uxOkButton.TabIndex = 2;
            this.uxOkButton.Text = "&OK";
            this.uxOkButton.UseVisualStyleBackColor = true;
            this.uxOkButton.Click += new System.EventHandler(this.UxOkButtonClick);
            // 
            // uxCancelButton
            // 
            this.uxCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.uxCancelButton.Location = new System.Drawing.Point(230, 517);
            this.uxCancelButton.Name = "uxCancelButton";
            this.uxCancelButton.Size = new System.Drawing.Size(75, 23);
            this.uxCancelButton.TabIndex = 3;
            this.uxCancelButton.Text = "&Cancel";
            this.uxCancelButton.UseVisualStyleBackColor = true;
            this.uxCancelButton.Click += new System.EventHandler(this.UxCancelButtonClick);
            // 
            // uxStyleGroupBox
            // 
            this.uxStyleGroupBox.Controls.Add(this.uxDescriptionLabel);
            this.uxStyleGroupBox.Controls.Add(this.uxDescriptionCaption);
            this.uxStyleGroupBox.Controls.Add(this.uxStyleListView);
            this.uxStyleGroupBox.Location = new System.Drawing.Point(3, 163);
            this.uxStyleGroupBox.Name = "uxStyleGroupBox";
            this.uxStyleGroupBox.Size = new System.Drawing.Size(389, 348);
            this.uxStyleGroupBox.TabIndex = 5;
            this.uxStyleGroupBox.TabStop = false;
            this.uxStyleGroupBox.Text = "Style";
            // 
            // uxDescriptionLabel
            // 
            this.uxDescriptionLabel.Location = new System.Drawing.Point(9, 283);
            this.uxDescriptionLabel.Name = "uxDescriptionLabel";
            this.uxDescriptionLabel.Size = new System.Drawing.Size(374, 54);
            this.uxDescriptionLabel.TabIndex = 2;
            // 
            // uxDescriptionCaption
            // 
            this.uxDescriptionCaption.Location = new System.Drawing.Point(6, 267);
            this.uxDescriptionCaption.Name = "uxDescriptionCaption";
            this.uxDescriptionCaption.Size = new System.Drawing.Size(143, 14);
            this.uxDescriptionCaption.TabIndex = 1;
            this.uxDescriptionCaption.Text = "Description:";
            // 
            // uxStyleListView
            // 
            this.uxStyleListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.uxStyleListView.HideSelection = false;
            this.uxStyleListView.Location = new System.Drawing.Point(6, 16);
            this.uxStyleListView.MultiSelect = false;
            this.uxStyleListView.Name = "uxStyleListView";
            this.uxStyleListView.Size = new System.Drawing.Size(377, 248);
            this.uxStyleListView.TabIndex = 0;
            this.uxStyleListView.TileSize = new System.Drawing.Size(250, 50);
            this.uxStyleListView.UseCompatibleStateImageBehavior = false;
            this.uxStyleListView.View = System.Windows.Forms.View.Tile;
            this.uxStyleListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.UxStyleListViewItemSelectionChanged);
            this.uxStyleListView.DoubleClick += new System.EventHandler(this.UxStyleListViewDoubleClick);
            // 
            // uxHintLabel
            // 
            this.uxHintLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.uxHintLabel.ForeColor = System.Drawing.SystemColors.GrayText;
            this.uxHintLabel.Location = new System.Drawing.Point(202, 125);
            this.uxHintLabel.Name = "uxHintLabel";
            this.uxHintLabel.Size = new System.Drawing.Size(188, 32);
            this.uxHintLabel.TabIndex = 7;
            this.uxHintLabel.Text = "* Changes take effect after next reconnect to the server.";
            // 
            // uxMaxChatLines
            // 
            this.uxMaxChatLines.Location = new System.Drawing.Point(202, 61);
            this.uxMaxChatLines.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.uxMaxChatLines.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.uxMaxChatLines.Name = "uxMaxChatLines";
            this.uxMaxChatLines.Size = new System.Drawing.Size(100, 20);
            this.uxMaxChatLines.TabIndex = 9;
            this.uxMaxChatLines.Value = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            // 
            // uxMaxChatLinesCaptionLabel
            // 
            this.uxMaxChatLinesCaptionLabel.Location = new System.Drawing.Point(202, 45);
            this.uxMaxChatLinesCaptionLabel.Name = "uxMaxChatLinesCaptionLabel";
            this.uxMaxChatLinesCaptionLabel.Size = new System.Drawing.Size(100, 16);
            this.uxMaxChatLinesCaptionLabel.TabIndex = 10;
            this.uxMaxChatLinesCaptionLabel.Text = "Maximum chat lines";
            // 
            // OptionsWindow
            // 
            this.AcceptButton = this.uxOkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancelButton;
            this.ClientSize = new System.Drawing.Size(394, 544);
            this.Controls.Add(this.uxMaxChatLinesCaptionLabel);
            this.Controls.Add(this.uxMaxChatLines);
            this.Controls.Add(this.uxHintLabel);
            this.Controls.Add(this.uxStyleGroupBox);
            this.Controls.Add(this.uxCancelButton);
            this.Controls.Add(this.uxOkButton);
            this.Controls.Add(this.uxUserGroupBox);
            this.Controls.Add(this.uxAutoConnect);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            this.uxUserGroupBox.ResumeLayout(false);
            this.uxUserGroupBox.PerformLayout();
            this.uxStyleGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uxMaxChatLines)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
