using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using BrideLin.Common.Components;
using BrideLin.Common.Styles;

namespace BrideLin.Common.Forms
{
  /// <summary>
  /// Channel window form.
  /// </summary>
  public partial class ChannelWindow : Form
  {
    /// <summary>
    /// Gets or sets the logo link URL.
    /// </summary>
    /// <value>The logo target URL.</value>
    public string LogoTargetUrl
    {
      get { return _logoTargeturl; }
      // Only an absolute http or https URL is kept. Anything else, including null or a relative
      // path, stores "" and so disables the logo click.
      set
      {
        Uri uri;
        if (Uri.TryCreate(value, UriKind.Absolute, out uri)
            && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
            )
          _logoTargeturl = value;
        else
          _logoTargeturl = "";
      }
    }
    eXircTreeNode _treeNode;
    string _channelName;
    string _nodeText;

    /// <summary>
    /// Gets the tree node that is associated with this channel window.
    /// </summary>
    /// <value>The tree node.</value>
    public eXircTreeNode TreeNode
    {
      get { return _treeNode; }
    }
    /// <summary>
    /// Gets the name of the channel in which this window is used.
    /// </summary>
    /// <value>The name of the channel.</value>
    public string ChannelName
    {
      get { return _channelName; }
    }
    /// <summary>
    /// Called when the style has changed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    public void OnStyleChanged(object sender)
    {
      uxSplitterLogoNickList.BackColor = StyleManager.Instance.CurrentStyle.SplitterColor;
      uxSplitterTopicChatBox.BackColor = StyleManager.Instance.CurrentStyle.SplitterColor;
      uxSplitterVertical.BackColor = StyleManager.Instance.CurrentStyle.SplitterColor;
    }
    int _newMessages = 0;
    bool _highlight = false;
    /// <summary>
    /// A field initializer does not go through the LogoTargetUrl setter, so this default is not
    /// checked by it.
    /// </summary>
    string _logoTargeturl = "http://www.chatclient.example/";
    /// <summary>
    /// Initializes a new instance of the <see cref="ChannelWindow"/> class.
    /// </summary>
    /// <param name="parentForm">The parent mdi form.</param>
    /// <param name="assignedTreeNode">The assigned tree node.</param>
    /// <param name="channelName">Name of the channel.</param>
    public ChannelWindow(Form parentForm, eXircTreeNode assignedTreeNode, string channelName)
    {
      this.MdiParent = parentForm;
      _treeNode = assignedTreeNode;
      // The node's Tag points back to this window, so the tree view can find the window from a
      // selected node.
      _treeNode.Tag = this;
      _channelName = channelName;

      //
      // The InitializeComponent() call is required for Windows Forms designer support.
      //
      InitializeComponent();

      // This runs after InitializeComponent because OnStyleChanged sets the splitters that
      // InitializeComponent creates. Subscribing earlier would fail with a null reference when the
      // first style event arrives.
      StyleManager.Instance.StyleChanged += new StyleManager.StyleChangedEventHandler(OnStyleChanged);

      // If a style is already loaded, no StyleChanged event may come, so it is applied once here.
      if (StyleManager.Instance.IsStyleLoaded)
        OnStyleChanged(this);

      // The plain node text is kept apart from the counter, so the "[n]" suffix is always rebuilt
      // from it and never stacks up.
      _nodeText = _treeNode.Text;
    }
    /// <summary>
    /// Sets the text of the associated tree node.
    /// </summary>
    /// <param name="nodeText">The text in form of a string.</param>
    public void SetTreeNodeText(string nodeText)
    {
      // The plain text is stored even while a counter is shown, so the next message and the next
      // activation use the new name. For example, "#chan" with 3 messages and a highlight shows "!
      // #chan [3]".
      _nodeText = nodeText;
      if (_newMessages > 0)
        _treeNode.Text = (_highlight ? "! " : "") + nodeText + " [" + _newMessages.ToString() + "]";
      else
        _treeNode.Text = nodeText;
    }
    /// <summary>
    /// Will set the tree node's text to indicate that there is a new message.
    /// Will only do so, if this window is not activated (brought to front).
    /// </summary>
    /// <param name="highlight">Whether to highlight (i.e. set the important flag) this tree node.</param>
    public void NotifyNewMessage(bool highlight)
    {
      // Messages are counted only while another MDI child is active. This needs MdiParent, which
      // the constructor sets.
      if (MdiParent.ActiveMdiChild != this)
      {
        _newMessages++;

        // A highlight stays set for later plain messages and is cleared only in
        // ChannelWindowActivated.
        if (highlight)
          _highlight = true;

        if (_highlight)
          _treeNode.Text = "! " + _nodeText + " [" + _newMessages.ToString() + "]";
        else
          _treeNode.Text = _nodeText + " [" + _newMessages.ToString() + "]";
      }
    }
    /// <summary>
    /// Handles the MouseUp event of the FocusInputBox control.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
    void FocusInputBox(object sender, MouseEventArgs e)
    {
      uxInputBox.Focus();
    }
    /// <summary>
    /// Handles the Activated event of the ChannelWindow control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    void ChannelWindowActivated(object sender, EventArgs e)
    {
      // Select the node belonging to this window in the tree view.

      _treeNode.eXircTreeview.Selected = _treeNode;
      _treeNode.Selected = true;

      // Clear new message mark

      _newMessages = 0;
      _highlight = false;
      _treeNode.Text = _nodeText;

      // Scroll to the end of this window's chatbox.

      uxIrcChatBox.ScrollToEnd();

      uxInputBox.Focus();
    }
    /// <summary>
    /// When the mouse wheel is moved, send the chat box a fake mouse wheel event.
    /// </summary>
    /// <param name="e">MouseEventArgs.</param>
    [EditorBrowsable()]
    protected override void OnMouseWheel(MouseEventArgs e)
    {
      // The chat box client area is converted to screen coordinates so that it can be compared
      // with Cursor.Position, which is in screen coordinates too.
      Rectangle location = new Rectangle(
        uxIrcChatBox.PointToScreen(uxIrcChatBox.ClientRectangle.Location),
        uxIrcChatBox.ClientSize);

      // The wheel is forwarded only when the cursor is over the chat box and the box does not have
      // focus. This avoids handling the same wheel turn twice.
      if (location.IntersectsWith(
        new Rectangle(Cursor.Position, this.Cursor.Size))
        && (!uxIrcChatBox.Focused)
        )
        uxIrcChatBox.ExternalMouseWheelInput(e);

      base.OnMouseWheel(e);
    }
    /// <summary>
    /// Handles the Click event of the uxLogoPictureBox control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void uxLogoPictureBox_Click(object sender, EventArgs e)
    {
      // "" is the setter's marker for "no link", so a click then does nothing.
      if (_logoTargeturl == "")
        return;

      Uri uri;
      // Process.Start is only ever given an absolute http or https URL.
      if ( Uri.TryCreate(LogoTargetUrl, UriKind.Absolute, out uri)
          && ( uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps )
          )
        Process.Start(LogoTargetUrl);
    }
  }
}
