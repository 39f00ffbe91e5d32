/*
 * A Windows Forms window for a one-to-one conversation. The chat box fills the form, the input box
 * is docked at the bottom, and two splitters sit at the top and right edges. Its only logic is
 * holding the partner's nick in QueryNick and handing it back through TabEvent.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BrideLin.Common;
using BrideLin.Common.IRC;
using BrideLin.Common.Components;

namespace BrideLin.Common.Forms
{
	/// <summary>
	/// Zusammenfassung für QueryWindow.
	/// </summary>
	public class QueryWindow : System.Windows.Forms.Form
    {
        #region Private Member
        private IrcInputBox uxInputBox;
        private System.Windows.Forms.Splitter uxSplitterVertical;
        private System.Windows.Forms.Splitter uxSplitterTopicChatBox;
        private IrcChatBox uxIrcChatBox;
        private System.Windows.Forms.Timer timer1;

        private string _QueryNick   = "";
        #endregion
        #region public Member
		public string QueryNick
		{
			get
			{
				return _QueryNick;
			}
			set
			{
				_QueryNick	= value;
			}
		}

		/// <summary>
		/// event - to get tab key press
		/// </summary>
		/// <param name="Sender"></param>
		/// <param name="Param"></param>
		/// <param name="result"></param>
		public void	TabEvent( object Sender, string Param, ref string result)
		{
			// Sender and Param are ignored, so every tab press yields the same nick. It is an
			// empty string until QueryNick is set.
			result	= _QueryNick;
		}
        #endregion


		#region Windows Form Designer generierte Member
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Konstruktoren
		public QueryWindow()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung.
			//
			InitializeComponent();
        }
		#endregion

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Die benutzten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components owns timer1, so disposing it also stops and releases the timer.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
            HorizontalDividerStyle horizontalDividerStyle1 = new HorizontalDividerStyle();
            this.uxIrcChatBox = new IrcChatBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.uxSplitterTopicChatBox = new System.Windows.Forms.Splitter();
            this.uxSplitterVertical = new System.Windows.Forms.Splitter();
            this.uxInputBox = new IrcInputBox();
            this.SuspendLayout();
            // 
            // uxIrcChatBox
            // 
            this.uxIrcChatBox.AutoScroll = true;
            this.uxIrcChatBox.AutoScrollMinSize = new System.Drawing.Size(0, 381);
            this.uxIrcChatBox.BackColor = System.Drawing.Color.Black;
            this.uxIrcChatBox.Cursor = System.Windows.Forms.Cursors.Default;
            this.uxIrcChatBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uxIrcChatBox.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.uxIrcChatBox.ForeColor = System.Drawing.Color.White;
            horizontalDividerStyle1.DividerColor = System.Drawing.Color.Gray;
            horizontalDividerStyle1.DividerLength = 0;
            this.uxIrcChatBox.HorizontalDivider = horizontalDividerStyle1;
            this.uxIrcChatBox.Location = new System.Drawing.Point(0, 4);
            this.uxIrcChatBox.Name = "uxIrcChatBox";
            this.uxIrcChatBox.Size = new System.Drawing.Size(716, 389);
            this.uxIrcChatBox.TabIndex = 32;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 3000;
            // 
            // uxSplitterTopicChatBox
            // 
            this.uxSplitterTopicChatBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.uxSplitterTopicChatBox.Location = new System.Drawing.Point(0, 0);
            this.uxSplitterTopicChatBox.Name = "uxSplitterTopicChatBox";
            this.uxSplitterTopicChatBox.Size = new System.Drawing.Size(716, 4);
            this.uxSplitterTopicChatBox.TabIndex = 35;
            this.uxSplitterTopicChatBox.TabStop = false;
            // 
            // uxSplitterVertical
            // 
            this.uxSplitterVertical.Dock = System.Windows.Forms.DockStyle.Right;
            this.uxSplitterVertical.Location = new System.Drawing.Point(716, 0);
            this.uxSplitterVertical.Name = "uxSplitterVertical";
            this.uxSplitterVertical.Size = new System.Drawing.Size(3, 393);
            this.uxSplitterVertical.TabIndex = 34;
            this.uxSplitterVertical.TabStop = false;
            // 
            // uxInputBox
            // 
            this.uxInputBox.AssignedChannel = null;
            this.uxInputBox.BackColor = System.Drawing.Color.FromArgb(0, 64, 128);
            this.uxInputBox.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.uxInputBox.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uxInputBox.ForeColor = System.Drawing.Color.White;
            this.uxInputBox.Location = new System.Drawing.Point(0, 393);
            this.uxInputBox.Name = "uxInputBox";
            this.uxInputBox.Size = new System.Drawing.Size(719, 23);
            this.uxInputBox.TabIndex = 36;
            // 
            // QueryWindow
            // 
            this.ClientSize = new System.Drawing.Size(719, 416);
            this.Controls.Add(this.uxIrcChatBox);
            this.Controls.Add(this.uxSplitterTopicChatBox);
            this.Controls.Add(this.uxSplitterVertical);
            this.Controls.Add(this.uxInputBox);
            this.Name = "QueryWindow";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		#endregion
	}
}
