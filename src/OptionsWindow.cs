/*
 * Edits the IRC identity, auto-connect, chat-line limit and style choice held in a Settings object
 * supplied by the caller. The constructor copies the stored values into the controls and fills the
 * style list from StyleManager, selecting the active style. OK writes the controls back into that
 * same object and applies a newly picked style through switchStyle, which also records it as the
 * startup style. A double click applies the style without closing. The selectionChanged flag
 * decides whether any style switch happens.
 */
using System;
using System.Windows.Forms;

using eXirc;
using eXirc.Configuration;

using BrideLin.Common.Styles;

namespace BrideLin.eXircMini
{
    public partial class OptionsWindow : Form
    {
        private Settings _settings;
        private Label uxMaxChatLinesCaptionLabel;
        private NumericUpDown uxMaxChatLines;
        private Label uxDescriptionLabel;
        private Label uxDescriptionCaption;
        private GroupBox uxUserGroupBox;
        private GroupBox uxStyleGroupBox;
        private ListView uxStyleListView;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader1;
        private Label uxHintLabel;
        private Button uxCancelButton;
        private Button uxOkButton;
        private Label uxNickNameLabel;
        private TextBox uxNickNameTextBox;
        private Label uxRealNameLabel;
        private TextBox uxRealNameTextBox;
        private Label uxUserNameLabel;
        private TextBox uxUserNameTextBox;
        private CheckBox uxAutoConnect;

        public OptionsWindow(Settings settings)
        {
            InitializeComponent();

            _settings = settings;

            uxNickNameTextBox.Text = _settings.Irc.NickName;
            uxUserNameTextBox.Text = _settings.Irc.UserName;
            uxRealNameTextBox.Text = _settings.Irc.RealName;
            uxAutoConnect.Checked = _settings.Startup.AutoConnect;
            // NumericUpDown throws ArgumentOutOfRangeException for values outside its range of 2
            // to 1,000,000, so a stored limit outside that range stops construction here.
            uxMaxChatLines.Value = _settings.Chat.MaxChatLines;

            foreach (Style style in StyleManager.Instance.Styles)
            {
                ListViewItem item = uxStyleListView.Items.Add(style.DisplayName);

                // Groups are matched by Name, so styles with the same Group string share one
                // ListViewGroup. For example, two styles grouped as Dark create one group and both
                // items join it, with Group used as both key and header.
                ListViewGroup group = null;

                foreach (ListViewGroup g in uxStyleListView.Groups)
                {
                    if (g.Name == style.Group)
                    {
                        group = g;
                        break;
                    }
                }

                if (group == null)
                {
                    group = uxStyleListView.Groups.Add(style.Group, style.Group);
                }

                item.Group = group;
                item.Tag = style;
                item.SubItems.Add("Version: v" + style.VersionString);
                
                if (style.AuthorMail != "")
                    item.SubItems.Add($"Author: {style.Author} ({style.AuthorMail})");
                else
                    item.SubItems.Add($"Author: {style.Author}");

                if (style == StyleManager.Instance.CurrentStyle)
                {
                    item.Selected = true;
                    UxStyleListViewItemSelectionChanged(this,
                        new ListViewItemSelectionChangedEventArgs(item, item.Index, true));
                }
            }

            // The direct handler call and the selection itself both set selectionChanged, so it is
            // cleared once the list is built; otherwise pressing OK without touching the list
            // would reapply the current style.
            selectionChanged = false;
        }

        private void UxCancelButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Only this flag, not a comparison with the current style, gates switching, and nothing
        /// clears it after construction.
        /// </summary>
        private bool selectionChanged = false;
    		
        void UxStyleListViewItemSelectionChanged(object sender, 
                                                 ListViewItemSelectionChangedEventArgs e)
        {
            selectionChanged = true;

            // Set the style description.
            if (!e.IsSelected)
                uxDescriptionLabel.Text = "";
            else
                uxDescriptionLabel.Text = (e.Item.Tag as Style).Description;
        }
    		
        /// <summary>
        /// Callers first check that an item is selected. Any exception in the try shows an error
        /// box and restores the style that was current before the attempt.
        /// </summary>
        private void switchStyle()
        {
            // Save the style we used before to revert in an error case.
            Style backup = StyleManager.Instance.CurrentStyle;
    			
            try
            {
                // Switch the current style.
                Style style = uxStyleListView.SelectedItems[0].Tag as Style;

                StyleManager.Instance.CurrentStyle = style;

                // This runs only after the style assignment succeeds, so a style whose activation
                // throws is not saved as the startup style.
                this._settings.Startup.StartupStyle = style.Guid;
            }
            catch (Exception ex)
            {
                string text = "Switching style failed, reverting back to last style." +
                          Environment.NewLine + 
                          "Please check whether you got the latest version of the style." +
                          Environment.NewLine + Environment.NewLine +
                          "(" + ex.GetType().Name + ": " + ex.Message + ")";
    				
                string authorInfo = "";

                // When the tag is a Style, the format always yields text containing the
                // parentheses, so the author hint is appended even when the mail address is empty.
                if(uxStyleListView.SelectedItems[0].Tag is Style)
                {
                    Style style = (Style)uxStyleListView.SelectedItems[0].Tag;

                    authorInfo = string.Format("{0} ({1})",
                        style.Author,
                        style.AuthorMail);
                }

                if(authorInfo != "")
                    text += Environment.NewLine + "You could also try to contact the author about it: " + authorInfo;

                MessageBox.Show(
                    text,
                    "Style switch failed",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                StyleManager.Instance.CurrentStyle = backup;
            }
        }
        private void UxOkButtonClick(object sender, EventArgs e)
        {
            // Close sits in finally so the window closes even if storing a value or switching the
            // style throws; the exception still propagates afterward.
            try
            {
                _settings.Irc.NickName = uxNickNameTextBox.Text;
                _settings.Irc.UserName = uxUserNameTextBox.Text;
                _settings.Irc.RealName = uxRealNameTextBox.Text;
                _settings.Startup.AutoConnect = uxAutoConnect.Checked;
                _settings.Chat.MaxChatLines = (int)uxMaxChatLines.Value;

                // Switch the style only if it changed.
                if (selectionChanged && uxStyleListView.SelectedItems.Count > 0)
                    switchStyle();
            }
            finally
            {
                Close();
            }
        }
        void UxStyleListViewDoubleClick(object sender, EventArgs e)
        {
            // Switch the style only if it changed.
            if (selectionChanged && uxStyleListView.SelectedItems.Count > 0)
                switchStyle();
        }
    }
}
