using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using BrideLin.Common.IRC;
using BrideLin.Common.Styles;

namespace BrideLin.Common.Components
{
    /// <summary>
    /// Displays the nicknames in an channel
    /// </summary>
    public class IrcNickListBox : ListBox
    {
        private ArrayList _colorlist;
        private Color _backgroundColor;

        private String _ownNick;

        private Channel _assignedChannel;

        /// <summary>
        /// Get and set the own nickname. From the nicknickname the color is differs from other nicknames.
        /// </summary>
        public String OwnNick
        {
            set { _ownNick = value; }
            get { return _ownNick; }
        }
        /// <summary>
        /// Get and set the channel to which the list box should belong to.
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)
        ]
        public Channel AssignedChannel
        {
            set { _assignedChannel = value; }
            get { return _assignedChannel; }
        }

        // Here are custom events, can be used by other objects. 
        //So by clicking on a speciefic listbox item you can trigger a p0p1 event

        /// <summary>
        /// Represents a DoubleClickEvent for an object of type IrcNickListBox
        /// </summary>
        public event DoubleClickEventHandler DoubleClick;

        /// <summary>
        /// Represents a DoubleClickEvent EventHandler for an object of type IrcNickListBox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="item"></param>
        public delegate void DoubleClickEventHandler(object sender, Nick item);

        private int compareNicks(Nick nick1, Nick nick2)
        {
            iSupport info = AssignedChannel.ParentIrcSession.isupport;
            uint prio1 = info.ModePrefixPriority(info.HighestPrefix(AssignedChannel.ModePrefixes[nick1]));
            uint prio2 = info.ModePrefixPriority(info.HighestPrefix(AssignedChannel.ModePrefixes[nick2]));

            if (prio1 < prio2) return 1;
            if (prio1 > prio2) return -1;

            return nick1.Short.CompareTo(nick2.Short);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public IrcNickListBox()
        {
            _colorlist = new ArrayList();

            DrawMode = DrawMode.OwnerDrawFixed;
            DrawItem += new DrawItemEventHandler(DrawItems);

            _colorlist.Add(Color.White);
            _colorlist.Add(Color.MediumTurquoise);
            _colorlist.Add(Color.DarkOrange);
            _colorlist.Add(Color.Lime);
            _colorlist.Add(Color.MediumVioletRed);
            _colorlist.Add(Color.Red);

            _backgroundColor = Color.Black;
            BackColor = _backgroundColor;

            StyleManager.Instance.StyleChanged += new StyleManager.StyleChangedEventHandler(OnStyleChanged);
            if (StyleManager.Instance.IsStyleLoaded) OnStyleChanged(this);
        }

        protected override void Dispose(bool disposing)
        {
            StyleManager.Instance.StyleChanged -= new StyleManager.StyleChangedEventHandler(OnStyleChanged);
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sort list of objects in a list-box. Objects are sorted by OP status and name
        /// </summary>
        public void SortList()
        {
            BeginUpdate();
            try
            {
                DataSource = null;
                // Sort the nicks
                AssignedChannel.Nicks.Sort(compareNicks);

                // Mono keeps the list's old position (out of range once the list shrank) unless refreshed
                ((CurrencyManager)BindingContext[AssignedChannel.Nicks]).Refresh();
                DataSource = AssignedChannel.Nicks;
            }
            finally
            {
                EndUpdate();
            }
        }

        //Owner Draw, to add our colors and everything
        // Draws the items
        /// <summary>
        /// Draws the objects in the box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DrawItems(object sender, DrawItemEventArgs e)
        {
            // Our Item-Values
            e.DrawBackground();

            if (AssignedChannel == null) return;
            if (e.Index < 0 || e.Index > AssignedChannel.Nicks.Count - 1) return;

            Nick toDraw = AssignedChannel.Nicks[e.Index];

            string Prefix = AssignedChannel.ParentIrcSession.isupport.HighestPrefix(AssignedChannel.ModePrefixes[toDraw]);

            char cPrefix;
            if (Prefix == "") cPrefix = ' '; else cPrefix = Prefix[0];

            // Draw the text
            Color nickcolor = Color.Empty;

            try
            {
                if (toDraw.ToString() == _ownNick)
                    nickcolor = StyleManager.Instance.CurrentStyle.GetPrefixColor(' ', Style.PrefixStates.Self);
                else if (!(toDraw.IsOffNick))
                    nickcolor = StyleManager.Instance.CurrentStyle.GetPrefixColor(cPrefix, Style.PrefixStates.Normal);
                else
                    nickcolor = StyleManager.Instance.CurrentStyle.GetPrefixColor(cPrefix, Style.PrefixStates.Offnick);
            }
            catch { }

            // Use default if empty
            if (nickcolor == Color.Empty) nickcolor = ForeColor;

            using (SolidBrush nickBrush = new SolidBrush(nickcolor))
                e.Graphics.DrawString(Prefix + toDraw.Short, Font, nickBrush, e.Bounds, StringFormat.GenericDefault);
        }

        //Here the custom events are fired.
        /// <summary>
        /// Gets executed when the user double clicks an entry in the list-box
        /// </summary>
        /// <param name="e"></param>
        [EditorBrowsable]
        protected override void OnDoubleClick(EventArgs e)
        {
            if (DoubleClick != null && SelectedIndex >= 0)
            {
                DoubleClick(this, _assignedChannel.Nicks[SelectedIndex]);
            }
            base.OnDoubleClick(e);
        }

        /// <summary>
        /// Reacts on style-changes
        /// </summary>
        /// <param name="sender"></param>
        public void OnStyleChanged(object sender)
        {
            ForeColor = StyleManager.Instance.CurrentStyle.NickListFontColor;
            Font = StyleManager.Instance.CurrentStyle.NickListFont;
            _backgroundColor = StyleManager.Instance.CurrentStyle.NickListBackgroundColor;
            BackColor = _backgroundColor;
            Invalidate();
        }
    }
}
