using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BrideLin.Common;
using BrideLin.Common.Forms;
using BrideLin.Common.IRC;
using BrideLin.Common.Components;

namespace BrideLin.Common.Forms
{
    /// <summary>
    /// Zusammenfassung für ChatWindow.
    /// </summary>
    public class ChatWindow : System.Windows.Forms.Form
    {
        #region Private Member
        private eXircTreeNode _treeNode;
        private string _nodeText;
        private int _newMessages = 0;
        private bool _highlight = false;
        #endregion
        #region Public Member
        public eXircTreeNode TreeNode
        {
            get
            {
                return _treeNode;
            }
        }
        public IrcInputBox uxInputBox;
        public IrcChatBox uxIrcChatBox;
        #endregion

        private delegate void notifyNewMessageCallback(bool highlight);
        private delegate void setTreeNodeCallback(string nodeText);

        #region Windows Form Designer generierte Member
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Konstruktoren
        /// <summary>
        /// MdiParent is set first because NotifyNewMessage reads MdiParent.ActiveMdiChild, and a
        /// null parent would throw there. The node's Tag points back to this window.
        /// </summary>
        public ChatWindow(Form parentForm, eXircTreeNode assignedTreeNode)
        {
            MdiParent = parentForm;

            _treeNode = assignedTreeNode;
            _treeNode.Tag = this;
            _nodeText = _treeNode.Text;

            InitializeComponent();

            // _nodeText is read again once InitializeComponent has run. It holds the undecorated
            // name that every later label is built from.
            _nodeText = _treeNode.Text;
        }
        #endregion

        /// <summary>
        /// This may be called from any thread and re-invokes itself on the UI thread. It stores the
        /// plain name and then decorates it: "#chan" with 3 unread and a highlight shows as "!
        /// #chan [3]".
        /// </summary>
        public void SetTreeNodeText(string nodeText)
        {
            if (this.InvokeRequired)
            {
                  setTreeNodeCallback cb = new setTreeNodeCallback(SetTreeNodeText);
                   this.Invoke(cb, new object[] { nodeText });
            }
            else
            {
                _nodeText = nodeText;
                if(_newMessages > 0) nodeText += " [" + _newMessages.ToString() + "]";
                if(_highlight) nodeText = "! " + nodeText;
                _treeNode.Text = nodeText;
            }
        }
        
        public void NotifyNewMessage(bool highlight)
        {
            if (this.InvokeRequired)
            {
                  notifyNewMessageCallback cb = new notifyNewMessageCallback(NotifyNewMessage);
                  this.Invoke(cb, new object[] { highlight });
            }
            else
            {
                // Unread lines are counted only while another MDI child is active. The highlight
                // flag stays set until the window is activated again.
                if (MdiParent.ActiveMdiChild != this)
                {
                    _newMessages += 1;
                    if(highlight) _highlight = true;
                    if(_highlight) _treeNode.Text = "! " + _nodeText + " [" + _newMessages.ToString() + "]";
                    else _treeNode.Text = _nodeText + " [" + _newMessages.ToString() + "]";
                }
            }
        }

        /// <summary>
        /// A mouse-up in the chat box hands focus back to the input box, so typing continues after
        /// a click.
        /// </summary>
        private void FocusInputBox(object sender, System.EventArgs e)
        {
            uxInputBox.Focus();
        }

        private void ChatWindowActivated(object sender, System.EventArgs e)
        {
            // select in treeview
            _treeNode.eXircTreeview.Selected = _treeNode;
            _treeNode.Selected = true;

            // Activation clears the counter and the highlight and restores the plain name, undoing
            // the decoration from NotifyNewMessage.
            _newMessages = 0;
            _treeNode.Text = _nodeText;
            _highlight = false;

            uxIrcChatBox.ScrollToEnd();
            uxInputBox.Focus();
        }

        [EditorBrowsable]
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // The rectangle starts at the form's client origin. That equals the chat box's corner
            // only while the box is docked to fill at (0,0).
            Rectangle ctrlRect = new Rectangle(PointToScreen(uxIrcChatBox.ClientRectangle.Location), uxIrcChatBox.ClientSize);
            Rectangle cursorRect = new Rectangle(Cursor.Position, Cursor.Size);

            // Wheel input is forwarded only when the cursor is over the chat box and the box lacks
            // focus. This lets the chat scroll while the input box keeps focus.
            if (ctrlRect.IntersectsWith(cursorRect) && !uxIrcChatBox.Focused)
                uxIrcChatBox.ExternalMouseWheelInput(e);

            base.OnMouseWheel(e);
        }

        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Die benutzten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            HorizontalDividerStyle horizontalDividerStyle1 = new HorizontalDividerStyle();
            this.uxIrcChatBox = new IrcChatBox();
            this.uxInputBox = new IrcInputBox();
            this.SuspendLayout();
            // 
            // uxIrcChatBox
            // 
            this.uxIrcChatBox.AutoScroll = true;
            this.uxIrcChatBox.AutoScrollMinSize = new System.Drawing.Size(0, 211);
            this.uxIrcChatBox.BackColor = System.Drawing.Color.Black;
            this.uxIrcChatBox.Cursor = System.Windows.Forms.Cursors.Default;
            this.uxIrcChatBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uxIrcChatBox.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.uxIrcChatBox.ForeColor = System.Drawing.Color.White;
            horizontalDividerStyle1.DividerColor = System.Drawing.Color.Gray;
            horizontalDividerStyle1.DividerLength = 370;
            this.uxIrcChatBox.HorizontalDivider = horizontalDividerStyle1;
            this.uxIrcChatBox.Location = new System.Drawing.Point(0, 0);
            this.uxIrcChatBox.MaxLines = 500;
            this.uxIrcChatBox.Name = "uxIrcChatBox";
            this.uxIrcChatBox.Size = new System.Drawing.Size(387, 210);
            this.uxIrcChatBox.TabIndex = 32;
            this.uxIrcChatBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FocusInputBox);
            // 
            // uxInputBox
            // 
            this.uxInputBox.AssignedChannel = null;
            this.uxInputBox.BackColor = System.Drawing.Color.FromArgb(0, 64, 128);
            this.uxInputBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uxInputBox.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.uxInputBox.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uxInputBox.ForeColor = System.Drawing.Color.White;
            this.uxInputBox.Location = new System.Drawing.Point(0, 210);
            this.uxInputBox.Name = "uxInputBox";
            this.uxInputBox.Size = new System.Drawing.Size(387, 23);
            this.uxInputBox.TabIndex = 36;
            // 
            // ChatWindow
            // 
            this.ClientSize = new System.Drawing.Size(387, 233);
            this.Controls.Add(this.uxIrcChatBox);
            this.Controls.Add(this.uxInputBox);
            this.MinimumSize = new System.Drawing.Size(200, 100);
            this.Name = "ChatWindow";
            this.Activated += new System.EventHandler(this.ChatWindowActivated);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
