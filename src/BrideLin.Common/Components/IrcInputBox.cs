/*
 * Text box for typing chat lines that keeps a history of sent lines and completes nicknames from
 * AssignedChannel. Enter trims the line, raises EnterEvent and appends the line to the history,
 * and Up and Down walk that history with wrap-around. Tab is caught in PreProcessMessage, which
 * finds the word at the caret, looks up the next channel nick starting with it (ignoring case) and
 * swaps it in, cycling on repeated Tab. The style follows StyleManager's StyleChanged event until
 * Dispose.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Drawing;
using BrideLin.Common.IRC;
using BrideLin.Common.Styles;

namespace BrideLin.Common.Components
{
    /// <summary>
    /// Represents a Enter event handler for an object of type IrcInputBox
    /// </summary>
    public class IrcInputBoxEnterEventArgs : EventArgs
    {
        private string _line;
        private object _sender;

        /// <summary>
        /// Returns the message which was sent by the user.
        /// </summary>
        public string Argument
        {
            get { return _line; }
        }

        /// <summary>
        /// Returns the IrcInputBox where the message was sent.
        /// </summary>
        public object Sender
        {
            get { return _sender; }
        }

        /// <summary>
        /// Constructs a new IrcInputBoxEnterEventArgs object with the specified arguments.
        /// </summary>
        /// <param name="sender">The sender of the new object</param>
        /// <param name="Arg">The argument of the new object.</param>
        public IrcInputBoxEnterEventArgs(object sender, string Arg)
        {
            _line = Arg;
            _sender = sender;
        }
    }

    /// <summary>
    /// A TextBox with ability to cache lines and to auto-complete Nicks.
    /// </summary>
    public class IrcInputBox : TextBox
    {
        private StringCollection _linesCache = new StringCollection();
        /// <summary>
        /// Position shown by Up/Down; a send sets it to Count, one past the newest line, so the
        /// next Up shows the newest line.
        /// </summary>
        private Int32 _lineCacheIndex = 0;

        private Channel _assignedChannel;

        /// <summary>
        /// Index in AssignedChannel.Nicks of the last completed nick; searchForNick only takes
        /// matches after it, and -1 means search from the start.
        /// </summary>
        private int LastNickIndex;

        /// <summary>
        /// Used as a running character count inside getStringAtCursor, then left holding the index
        /// in SplitText of the word at the caret, for the Tab handler and calculateSelectionStart.
        /// </summary>
        private Int32 IndexSize;

        /// <summary>
        /// A Tab after a Tab keeps the earlier prefix, so repeated presses cycle through matches
        /// instead of searching for the nick just inserted.
        /// </summary>
        private Int32 LastKeyUsed;
        private string LastNickSearchString;

        private String[] SplitText;

        /// <summary>
        /// Hook up this EventHandler and the respectively event works
        /// </summary>
        public event EventHandler<IrcInputBoxEnterEventArgs> EnterEvent;
        
        /// <summary>
        /// Get/Set the assinged channel for the IrcChatBox
        /// </summary>
        public Channel AssignedChannel
        {
            set { _assignedChannel = value; }
            get { return _assignedChannel; }
        }

        /// <summary>
        /// Reacts on style-changes
        /// </summary>
        /// <param name="sender"></param>
        public void OnStyleChanged(object sender)
        {
            this.Font = StyleManager.Instance.CurrentStyle.InputBoxFont;
            this.ForeColor = StyleManager.Instance.CurrentStyle.InputBoxFontColor;
            this.BackColor = StyleManager.Instance.CurrentStyle.InputBoxBackgroundColor;
        }

        /// <summary>
        /// constructer
        /// </summary>
        public IrcInputBox()
        {
            this.BackColor = Color.Black;
            this.ForeColor = Color.White;
            this.LastNickIndex = 0;
            KeyDown += new KeyEventHandler(KeyDownEvent);
            // StyleManager.Instance keeps this handler, so Dispose removes it; the direct call
            // applies a style that was loaded before this control was built.
            StyleManager.Instance.StyleChanged += new StyleManager.StyleChangedEventHandler(OnStyleChanged);
            if (StyleManager.Instance.IsStyleLoaded) OnStyleChanged(this);
        }

        protected override void Dispose(bool disposing)
        {
            StyleManager.Instance.StyleChanged -= new StyleManager.StyleChangedEventHandler(OnStyleChanged);
            base.Dispose(disposing);
        }

        private string getStringAtCursor()
        {
            int curIndex = this.SelectionStart;
            SplitText = Text.Split(' ');
            IndexSize = 0;
            for (int i = 0; i < SplitText.Length; i++)
            {
                // Adds each word's length plus one separator until the total passes the caret. For
                // "hi al" with the caret at 5 the totals are 3, then 6 > 5, so word 1, "al", is
                // returned. All words together total Length + 1, which is above any caret
                // position, so the loop always breaks.
                IndexSize += SplitText[i].Length + 1;
                if (IndexSize > curIndex)
                {
                    IndexSize = i;
                    break;
                }
            }
            return SplitText[IndexSize];
        }

        private int calculateSelectionStart()
        {
            int result = 0;
            for (int i = 0; i <= IndexSize; i++)
            {
                // Ends just past the completed word's separator, and the caller subtracts 1: "hi
                // alice" gives 3 + 6 - 1 = 8, right after the nick.
                result += SplitText[i].Length+1;
            }
            return result;
        }

        private String searchForNick(String nick)
        {
            if (AssignedChannel == null || AssignedChannel.Nicks == null || AssignedChannel.Nicks.Count == 0) return "";
            nick = nick.ToUpper();
            foreach (Nick n in _assignedChannel.Nicks)
            {
                // Case-insensitive prefix test, limited to list positions after LastNickIndex so
                // that each call moves on to the next match.
                if (n.Short.ToUpper().IndexOf(nick) == 0 && AssignedChannel.Nicks.IndexOf(n) - LastNickIndex > 0)
                {
                    LastNickIndex = AssignedChannel.Nicks.IndexOf(n);
                    return n.Short;
                }
            }
            // Nothing after the last match: if this pass began at -1 there is no match at all;
            // otherwise reset and retry once, wrapping around. With alice, Alan, bob and prefix
            // "al" starting from -1, three calls give alice, Alan, alice.
            if (LastNickIndex == -1)
            {
                return "";
            }
            LastNickIndex = -1;
            return searchForNick(nick);
        }

        public override bool PreProcessMessage(ref Message msg)
        {
            // Only message 256 with Tab in WParam on an editable box; returning true marks it
            // handled, so it is not passed on.
            if ((Int32) msg.WParam == (int)Keys.Tab && msg.Msg == 256 && !ReadOnly)
            {
                int curPos = SelectionStart;
                Text.Insert(curPos, " ");
                if (LastKeyUsed != (int)Keys.Tab)
                {
                    LastNickSearchString = getStringAtCursor();
                }
                String result = searchForNick(LastNickSearchString);
                if (result != "")
                {
                    // SplitText and IndexSize still come from the first Tab of the run, so each
                    // completion overwrites the previous one in place.
                    SplitText[IndexSize] = result;
                    Text = String.Join(" ", SplitText);
                    SelectionStart = calculateSelectionStart()-1;
                }
                LastKeyUsed = (int)Keys.Tab;
                return true;
            }
            LastKeyUsed = (Int32) msg.WParam;
            return base.PreProcessMessage(ref msg);
        }

        private void CacheScroll(Int32 LineIndex)
        {
            if (_linesCache.Count == 0)
                return;
            if (LineIndex > _linesCache.Count - 1 || LineIndex < 0)
            {
                if (LineIndex > _linesCache.Count - 1)
                {
                    _lineCacheIndex = 0;
                }
                else
                {
                    _lineCacheIndex = _linesCache.Count - 1;
                }
            }
            Text = _linesCache[_lineCacheIndex];
            SelectionStart = this.Text.Length;
        }

        /// <summary>
        /// This evnet handler is for moving the cache and the input jumps to the start of the word or if word is empty to the next word.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void KeyDownEvent(object sender, KeyEventArgs e)
        {
            if (ReadOnly) return;
            switch (e.KeyCode)
            {
                case Keys.Tab:
                    //Autocomplete happens in PreProcessMessage
                    break;

                case Keys.Up:
                    // Pre-decrement, so the argument equals _lineCacheIndex and CacheScroll
                    // corrects the field itself when it wraps.
                    CacheScroll(--_lineCacheIndex);
                    e.Handled = true;
					break;

                case Keys.Down:
                    CacheScroll(++_lineCacheIndex);
                    break;

                case Keys.Enter:
                    LastNickIndex = -1;
                    // Trailing whitespace is removed before the emptiness check, so a blank line
                    // is neither sent nor cached.
                    Text = Text.TrimEnd(new char[] { ' ', '\t', '\n' });
                    if (Text.Length > 0)
                    {
                        e.SuppressKeyPress = true;
                        fireEnterEvent(new IrcInputBoxEnterEventArgs(this, Text));
                    }
                    else
                    {
                        break;
                    }
                    _linesCache.Add(Text);
                    Text = "";
                    e.Handled = true;
                    if (_linesCache.Count > 100)
                    {
                        _linesCache.RemoveAt(0);
                    }
                    _lineCacheIndex = _linesCache.Count;
                    break;

                case Keys.Back:
                    if (e.Modifiers.Equals(Keys.Control))
                    {
                        int currPos = SelectionStart;
                        // Ctrl+Backspace deletes back to the last space before the caret, that
                        // space included, or to the start if there is none. "hello world" with the
                        // caret at 11 gives jmp 5, leaving "hello".
                        int jmp = currPos > 0 ? Text.LastIndexOf(" ", currPos - 1) : -1;
                        if (jmp == -1)
                        {
                            jmp = 0;
                        }
                        Text = Text.Remove(jmp, currPos - jmp);
                        SelectionStart = jmp;
                    }
                    break;

                case Keys.Right:
                    break;
            }
        }

        /// <summary>
        /// Fires the EventHandler for the enter event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void fireEnterEvent(IrcInputBoxEnterEventArgs e)
        {
            if (EnterEvent != null)
            {
                EnterEvent(this, e);
            }
        }
    }
}
