using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BrideLin.Common.Components;
using BrideLin.Common.Styles;

namespace BrideLin.Common.Forms
{
  public partial class ChannelWindow : Form
  {
    public IrcInputBox uxInputBox;
    private Splitter uxSplitterVertical;
    private Splitter uxSplitterTopicChatBox;
    public IrcChatBox uxIrcChatBox;
    public PictureBox uxLogoPictureBox;
    public IrcNickListBox uxNickList;
    private Panel uxPanelLogoNickList;
    public IrcChatBox uxIrcTopicBox;
    private Splitter uxSplitterLogoNickList;

    #region Windows Form Designer generated code
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        StyleManager.Instance.StyleChanged -= new StyleManager.StyleChangedEventHandler(OnStyleChanged);
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      BrideLin.Common.Components.HorizontalDividerStyle horizontaldividerstyle1 = new BrideLin.Common.Components.HorizontalDividerStyle();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelWindow));
      BrideLin.Common.Components.HorizontalDividerStyle horizontaldividerstyle2 = new BrideLin.Common.Components.HorizontalDividerStyle();
      this.uxSplitterLogoNickList = new System.Windows.Forms.Splitter();
      this.uxIrcTopicBox = new BrideLin.Common.Components.IrcChatBox();
      this.uxPanelLogoNickList = new System.Windows.Forms.Panel();
      this.uxNickList = new BrideLin.Common.Components.IrcNickListBox();
      this.uxLogoPictureBox = new System.Windows.Forms.PictureBox();
      this.uxIrcChatBox = new BrideLin.Common.Components.IrcChatBox();
      this.uxSplitterTopicChatBox = new System.Windows.Forms.Splitter();
      this.uxSplitterVertical = new System.Windows.Forms.Splitter();
      this.uxInputBox = new BrideLin.Common.Components.IrcInputBox();
      this.uxPanelLogoNickList.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.uxLogoPictureBox)).BeginInit();
      this.SuspendLayout();
      // 
      // uxSplitterLogoNickList
      // 
      this.uxSplitterLogoNickList.Cursor = System.Windows.Forms.Cursors.HSplit;
      this.uxSplitterLogoNickList.Dock = System.Windows.Forms.DockStyle.Top;
      this.uxSplitterLogoNickList.Enabled = false;
      this.uxSplitterLogoNickList.Location = new System.Drawing.Point(0, 100);
      this.uxSplitterLogoNickList.Name = "uxSplitterLogoNickList";
      this.uxSplitterLogoNickList.Size = new System.Drawing.Size(128, 4);
      this.uxSplitterLogoNickList.TabIndex = 19;
      this.uxSplitterLogoNickList.TabStop = false;
      // 
      // uxIrcTopicBox
      // 
      this.uxIrcTopicBox.AutoScroll = true;
      this.uxIrcTopicBox.AutoScrollMinSize = new System.Drawing.Size(0, 101);
      this.uxIrcTopicBox.BackColor = System.Drawing.Color.Black;
      this.uxIrcTopicBox.Cursor = System.Windows.Forms.Cursors.Default;
      this.uxIrcTopicBox.Dock = System.Windows.Forms.DockStyle.Top;
      this.uxIrcTopicBox.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.uxIrcTopicBox.ForeColor = System.Drawing.Color.White;
      horizontaldividerstyle1.DividerColor = System.Drawing.Color.Gray;
      horizontaldividerstyle1.DividerLength = 623;
      this.uxIrcTopicBox.HorizontalDivider = horizontaldividerstyle1;
      this.uxIrcTopicBox.Location = new System.Drawing.Point(0, 0);
      this.uxIrcTopicBox.MaxLines = 500;
      this.uxIrcTopicBox.Name = "uxIrcTopicBox";
      this.uxIrcTopicBox.Size = new System.Drawing.Size(640, 100);
      this.uxIrcTopicBox.TabIndex = 25;
      this.uxIrcTopicBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FocusInputBox);
      // 
      // uxPanelLogoNickList
      // 
      this.uxPanelLogoNickList.Controls.Add(this.uxNickList);
      this.uxPanelLogoNickList.Controls.Add(this.uxSplitterLogoNickList);
      this.uxPanelLogoNickList.Controls.Add(this.uxLogoPictureBox);
      this.uxPanelLogoNickList.Dock = System.Windows.Forms.DockStyle.Right;
      this.uxPanelLogoNickList.Location = new System.Drawing.Point(640, 0);
      this.uxPanelLogoNickList.Name = "uxPanelLogoNickList";
      this.uxPanelLogoNickList.Size = new System.Drawing.Size(128, 463);
      this.uxPanelLogoNickList.TabIndex = 27;
      // 
      // uxNickList
      // 
      this.uxNickList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
      this.uxNickList.BackColor = System.Drawing.Color.Black;
      this.uxNickList.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.uxNickList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.uxNickList.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.uxNickList.ForeColor = System.Drawing.Color.White;
      this.uxNickList.Location = new System.Drawing.Point(1, 104);
      this.uxNickList.Name = "uxNickList";
      this.uxNickList.OwnNick = null;
      this.uxNickList.Size = new System.Drawing.Size(126, 364);
      this.uxNickList.TabIndex = 18;
      this.uxNickList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FocusInputBox);
      // 
      // uxLogoPictureBox
      // 
      this.uxLogoPictureBox.BackColor = System.Drawing.Color.Black;
      this.uxLogoPictureBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("uxLogoPictureBox.BackgroundImage")));
      this.uxLogoPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
      this.uxLogoPictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
      this.uxLogoPictureBox.Dock = System.Windows.Forms.DockStyle.Top;
      this.uxLogoPictureBox.Location = new System.Drawing.Point(0, 0);
      this.uxLogoPictureBox.Name = "uxLogoPictureBox";
      this.uxLogoPictureBox.Size = new System.Drawing.Size(128, 100);
      this.uxLogoPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.uxLogoPictureBox.TabIndex = 16;
      this.uxLogoPictureBox.TabStop = false;
      this.uxLogoPictureBox.Click += new System.EventHandler(this.uxLogoPictureBox_Click);
      // 
      // uxIrcChatBox
      // 
      this.uxIrcChatBox.AutoScroll = true;
      this.uxIrcChatBox.AutoScrollMinSize = new System.Drawing.Size(0, 360);
      this.uxIrcChatBox.BackColor = System.Drawing.Color.Black;
      this.uxIrcChatBox.Cursor = System.Windows.Forms.Cursors.Default;
      this.uxIrcChatBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.uxIrcChatBox.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
      this.uxIrcChatBox.ForeColor = System.Drawing.Color.White;
      horizontaldividerstyle2.DividerColor = System.Drawing.Color.Gray;
      horizontaldividerstyle2.DividerLength = 620;
      this.uxIrcChatBox.HorizontalDivider = horizontaldividerstyle2;
      this.uxIrcChatBox.Location = new System.Drawing.Point(0, 104);
      this.uxIrcChatBox.MaxLines = 500;
      this.uxIrcChatBox.Name = "uxIrcChatBox";
      this.uxIrcChatBox.Size = new System.Drawing.Size(637, 359);
      this.uxIrcChatBox.TabIndex = 26;
      this.uxIrcChatBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FocusInputBox);
      // 
      // uxSplitterTopicChatBox
      // 
      this.uxSplitterTopicChatBox.Dock = System.Windows.Forms.DockStyle.Top;
      this.uxSplitterTopicChatBox.Location = new System.Drawing.Point(0, 100);
      this.uxSplitterTopicChatBox.Name = "uxSplitterTopicChatBox";
      this.uxSplitterTopicChatBox.Size = new System.Drawing.Size(637, 4);
      this.uxSplitterTopicChatBox.TabIndex = 29;
      this.uxSplitterTopicChatBox.TabStop = false;
      // 
      // uxSplitterVertical
      // 
      this.uxSplitterVertical.Dock = System.Windows.Forms.DockStyle.Right;
      this.uxSplitterVertical.Location = new System.Drawing.Point(637, 100);
      this.uxSplitterVertical.Name = "uxSplitterVertical";
      this.uxSplitterVertical.Size = new System.Drawing.Size(3, 363);
      this.uxSplitterVertical.TabIndex = 28;
      this.uxSplitterVertical.TabStop = false;
      // 
      // uxInputBox
      // 
      this.uxInputBox.AssignedChannel = null;
      this.uxInputBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(64)))), ((int)(((byte)(128)))));
      this.uxInputBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.uxInputBox.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.uxInputBox.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.uxInputBox.ForeColor = System.Drawing.Color.White;
      this.uxInputBox.Location = new System.Drawing.Point(0, 463);
      this.uxInputBox.Name = "uxInputBox";
      this.uxInputBox.Size = new System.Drawing.Size(768, 23);
      this.uxInputBox.TabIndex = 30;
      // 
      // ChannelWindow
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(768, 486);
      this.Controls.Add(this.uxIrcChatBox);
      this.Controls.Add(this.uxSplitterTopicChatBox);
      this.Controls.Add(this.uxSplitterVertical);
      this.Controls.Add(this.uxIrcTopicBox);
      this.Controls.Add(this.uxPanelLogoNickList);
      this.Controls.Add(this.uxInputBox);
      this.DoubleBuffered = true;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "ChannelWindow";
      this.Text = "ChannelWindow";
      this.Activated += new System.EventHandler(this.ChannelWindowActivated);
      this.uxPanelLogoNickList.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.uxLogoPictureBox)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
