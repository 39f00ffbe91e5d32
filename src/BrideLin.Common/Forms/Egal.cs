using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrideLin.Common.Components;
using BrideLin.Common.IRC;
using BrideLin.Common.Styles;
using eXirc.Configuration;

namespace BrideLin.Common.Forms
{
    /// <summary>
    /// The session and window manager: owns the settings, the IRC session and the status, channel, query and
    /// debug windows with their tree nodes, and shows every event of the session in the right window.
    /// </summary>
    public class Egal
    {
        /// <summary>
        /// A channel with its window.
        /// </summary>
        public class EgalChannel
        {
            public Channel Channel;
            public ChannelWindow Window;
            /// <summary>Whether we are in the channel (false after a kick or a disconnect).</summary>
            public bool InChannel;
            /// <summary>Whether to join again into the same window when our part arrives (/hop).</summary>
            public bool Rejoin;
        }

        /// <summary>
        /// A private conversation with its window.
        /// </summary>
        public class EgalQuery
        {
            public ChatWindow Window;
            public Nick QueryNick;
        }

        #region Private Member
        private Form _mainForm;
        private PingGraph _pingGraph;
        private ScriptEngine _scriptEngine;
        private ChatWindow _statusWindow;
        private ChatWindow _debugWindow;
        private List<EgalQuery> _queries = new List<EgalQuery>();
        private Image _logo;
        private string _logoTargetUrl;
        /// <summary>Whether the window closing now closes with the main window (then the quit, not a part, leaves its channel).</summary>
        private bool _closingWithMainForm;
        #endregion

        #region Public Member
        public Settings Settings;
        public IrcSession IrcSession;
        /// <summary>The status node; its tag is the status window.</summary>
        public eXircTreeNode TreeNode;
        /// <summary>True when there was no settings file to load.</summary>
        public bool FirstRun;
        /// <summary>Quit message and about text.</summary>
        public string VersionString { get; set; }
        public List<EgalChannel> Channels = new List<EgalChannel>();

        /// <summary>
        /// The active MDI child window.
        /// </summary>
        public Form ActiveWindow
        {
            get { return _mainForm.ActiveMdiChild; }
        }
        #endregion

        #region Constructor
        public Egal(Form mainForm, eXircTreeNode treeNode, PingGraph pingGraph, string settingsFilename)
        {
            _mainForm = mainForm;
            _pingGraph = pingGraph;
            TreeNode = treeNode;

            // Load keeps the file name before reading, so on the first run Save() writes this file.
            Settings = new Settings();
            // Only a missing file counts as a first run. Any other load error propagates out of
            // the constructor.
            try { Settings.Load(settingsFilename); }
            catch (FileNotFoundException) { FirstRun = true; }

            IrcSession = new IrcSession();
            _scriptEngine = new ScriptEngine(this);

            _statusWindow = new ChatWindow(mainForm, treeNode);
            _statusWindow.Text = "Status";
            // The user cannot close the status window. Closing the main window still closes it,
            // because that close reason is MdiFormClosing.
            _statusWindow.FormClosing += delegate(object sender, FormClosingEventArgs e) { e.Cancel = e.CloseReason == CloseReason.UserClosing; };
            showWindow(_statusWindow, _statusWindow.uxIrcChatBox, _statusWindow.uxInputBox);

            _pingGraph.AddSession(IrcSession, Color.Lime);
            // A lag value is cast to uint for the graph. The graph must already have the session,
            // which AddSession above registers.
            IrcSession.LagCheck += onUiThread<IrcLagCheckEventArgs>(e => _pingGraph.AddData(IrcSession, (uint)e.Lag));
            IrcSession.ConnectStateChanged += onUiThread<IrcConnectStateChangedEventArgs>(onConnectStateChanged);
            IrcSession.Disconnected += onUiThread<IrcDisconnectedEventArgs>(onDisconnected);
            IrcSession.Reconnecting += onUiThread<EventArgs>(e => showStatus(Style.EventTypes.Information, "$msg", "Reconnecting..."));
            IrcSession.Error += onUiThread<IrcErrorEventArgs>(e => showStatus(Style.EventTypes.Error, "$msg", e.IrcError + ": " + e.Message));
            IrcSession.ServerErrorMessage += onUiThread<IrcMessageEventArgs>(e => showStatus(Style.EventTypes.ServerError, "$msg", e.Message));
            IrcSession.UnhandledIrcEvent += onUiThread<IrcEventEventArgs>(e => showStatus(Style.EventTypes.ServerMessage, "$msg", e.MessageParamString));
            IrcSession.OwnMode += onUiThread<IrcOwnModeEventArgs>(onOwnMode);
            IrcSession.NickInUse += onUiThread<IrcNickInUseEventArgs>(e => showStatus(Style.EventTypes.Error, "$msg", "Nick " + e.Nick + " is already in use"));
            // An invite marks the status node as having a new message, unlike the other status
            // lines.
            IrcSession.Invite += onUiThread<IrcJoinEventArgs>(e => show(_statusWindow, Style.EventTypes.Invite, true, false, "$nick", Nick.ExtractShort(e.FullNick), "$channel", e.Channel));
            IrcSession.WhoisReply += onUiThread<WhoisReplyEventArgs>(e => showStatus(Style.EventTypes.Whois, "$nick", e.Nick, "$type", e.Type, "$msg", e.Message));
            IrcSession.QueryCtcp += onUiThread<IrcPrivateMessageEventArgs>(e => onCtcp(_statusWindow, Style.EventTypes.Ctcp, e.FullNick, e.Message, ""));
            // A channel CTCP for a channel that has no window is shown in the status window.
            IrcSession.ChannelCtcp += onUiThread<IrcChannelMessageEventArgs>(e => onCtcp(channelWindow(e.Channel), Style.EventTypes.ChannelCtcp, e.FullNick, e.Message, e.Channel));
            IrcSession.CtcpReply += onUiThread<IrcPrivateMessageEventArgs>(e => showStatus(Style.EventTypes.CtcpReply, "$nick", Nick.ExtractShort(e.FullNick), "$msg", e.Message));
            IrcSession.ChannelMessage += onUiThread<IrcChannelMessageEventArgs>(e => showMessage(channelWindow(e.Channel), e.FullNick, e.Message, Style.EventTypes.Text, Style.EventTypes.HighlightText));
            IrcSession.ChannelAction += onUiThread<IrcChannelMessageEventArgs>(e => showMessage(channelWindow(e.Channel), e.FullNick, e.Message, Style.EventTypes.Action, Style.EventTypes.HighlightAction));
            IrcSession.ChannelNotice += onUiThread<IrcChannelMessageEventArgs>(e => showMessage(channelWindow(e.Channel), e.FullNick, e.Message, Style.EventTypes.Notice, Style.EventTypes.HighlightNotice));
            // A private message or action opens a query window if none is open yet.
            IrcSession.QueryMessage += onUiThread<IrcPrivateMessageEventArgs>(e => showMessage(openQuery(e.FullNick).Window, e.FullNick, e.Message, Style.EventTypes.Text, Style.EventTypes.HighlightText));
            IrcSession.QueryAction += onUiThread<IrcPrivateMessageEventArgs>(e => showMessage(openQuery(e.FullNick).Window, e.FullNick, e.Message, Style.EventTypes.Action, Style.EventTypes.HighlightAction));
            // A private notice never opens a window. It goes to an open query for that nick, or
            // else to the status window.
            IrcSession.QueryNotice += onUiThread<IrcPrivateMessageEventArgs>(e => showMessage(findQuery(Nick.ExtractShort(e.FullNick))?.Window ?? _statusWindow, e.FullNick, e.Message, Style.EventTypes.Notice, Style.EventTypes.HighlightNotice));
            IrcSession.UserJoin += onUiThread<IrcJoinEventArgs>(onUserJoin);
            IrcSession.UserPart += onUiThread<IrcPartEventArgs>(onUserPart);
            IrcSession.UserKick += onUiThread<IrcKickEventArgs>(onUserKick);
            IrcSession.UserQuit += onUiThread<IrcQuitEventArgs>(onUserQuit);
            IrcSession.NickChange += onUiThread<IrcNickChangeEventArgs>(onNickChange);
            IrcSession.Names += onUiThread<IrcNamesEventArgs>(onNames);
            IrcSession.ChannelMode += onUiThread<IrcChannelModeEventArgs>(onChannelMode);
            IrcSession.Topic += onUiThread<IrcTopicEventArgs>(onTopic);
            IrcSession.TopicWhoTime += onUiThread<IrcTopicWhoTimeEventArgs>(onTopicWhoTime);
            IrcSession.TopicChanged += onUiThread<IrcTopicChangedEventArgs>(onTopicChanged);
            IrcSession.RawReceive += onUiThread<IrcMessageEventArgs>(e => showRaw("<- " + e.Message));
            IrcSession.RawSend += onUiThread<IrcMessageEventArgs>(e => showRaw("-> " + e.Message));
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the channel record of a channel window, or null.
        /// </summary>
        public EgalChannel FindChannel(ChannelWindow window)
        {
            return Channels.Find(c => c.Window == window);
        }

        /// <summary>
        /// Parts a channel; its window closes when the server confirms.
        /// </summary>
        public void PartChannel(string name)
        {
            // The window is not closed here. onUserPart closes it when the server confirms our
            // part.
            IrcSession.Part(name);
        }

        public void PartChannel(string name, string message)
        {
            IrcSession.Part(name, message);
        }

        /// <summary>
        /// Opens the query window for a nick, or finds the open one, and activates it.
        /// </summary>
        public EgalQuery ActivateQuery(string nick)
        {
            EgalQuery query = openQuery(nick);
            ActivateMdiChild(query.Window);
            return query;
        }

        /// <summary>
        /// Returns the query record of a query window, or null.
        /// </summary>
        public EgalQuery FindQuery(ChatWindow window)
        {
            return _queries.Find(q => q.Window == window);
        }

        public void ActivateMdiChild(Form form)
        {
            form.Activate();
        }

        /// <summary>
        /// Shows an event with the current style in the window's chat box.
        /// </summary>
        /// <param name="window">A ChannelWindow or ChatWindow.</param>
        /// <param name="e">The event.</param>
        /// <param name="notify">Whether to mark the window's node as having a new message.</param>
        /// <param name="highlight">Whether that mark is a highlight.</param>
        public void AddStyleEvent(Form window, StyleEvent e, bool notify, bool highlight)
        {
            string line = e.ToString(StyleManager.Instance.CurrentStyle);
            ChannelWindow channelWindow = window as ChannelWindow;
            // The window must be a ChannelWindow or a ChatWindow; any other Form throws
            // InvalidCastException on the cast below.
            if (channelWindow != null)
            {
                channelWindow.uxIrcChatBox.AppendLine(line);
                if (notify) channelWindow.NotifyNewMessage(highlight);
            }
            else
            {
                ((ChatWindow)window).uxIrcChatBox.AppendLine(line);
                if (notify) ((ChatWindow)window).NotifyNewMessage(highlight);
            }
        }

        /// <summary>
        /// Shows an event in the active window, else in the status window.
        /// </summary>
        public void AddStyleEvent(StyleEvent e)
        {
            // ActiveMdiChild is null when no child is active, and then the status window is used.
            AddStyleEvent(ActiveWindow ?? _statusWindow, e, false, false);
        }

        public void ShowInfo(string text, Form window)
        {
            show(window, Style.EventTypes.Information, false, false, "$msg", text);
        }

        public void ShowError(string text, Form window)
        {
            show(window, Style.EventTypes.Error, false, false, "$msg", text);
        }

        /// <summary>
        /// Opens (or activates) the window that shows every raw line sent and received.
        /// </summary>
        public void ShowDebugWindow()
        {
            // There is at most one debug window. onWindowClosed sets this field back to null, so
            // the next call creates a fresh one.
            if (_debugWindow == null)
            {
                _debugWindow = new ChatWindow(_mainForm, TreeNode.AddNode("Debug", null, "Debug"));
                _debugWindow.Text = "Debug";
                showWindow(_debugWindow, _debugWindow.uxIrcChatBox, _debugWindow.uxInputBox);
            }
            ActivateMdiChild(_debugWindow);
        }

        /// <summary>
        /// Sets the community logo of all channel windows, present and future.
        /// </summary>
        public void SetLogo(Image image, string targetUrl)
        {
            _logo = image;
            _logoTargetUrl = targetUrl;
            // Channels opened later get the logo from openChannel. A null image leaves the logos
            // already shown in place, because showLogo returns early.
            Channels.ForEach(c => showLogo(c.Window));
        }

        /// <summary>
        /// Quits IRC with the message (the version string when empty) and closes the main window.
        /// </summary>
        public void ExitApplication(string message)
        {
            // A null or empty message quits with VersionString.
            IrcSession.Quit(string.IsNullOrEmpty(message) ? VersionString : message);
            // Closing the main window closes every child with MdiFormClosing. onWindowClosed then
            // sends no part, and the quit above leaves the channels.
            _mainForm.Close();
        }
        #endregion

        #region Windows
        private void showWindow(Form window, IrcChatBox chatBox, IrcInputBox inputBox)
        {
            // The line limit is read once, when the window is created. A later change to the
            // setting does not reach windows that are already open.
            chatBox.MaxLines = Settings.Chat.MaxChatLines;
            inputBox.EnterEvent += onInputEnter;
            // FormClosing always comes before FormClosed of the same window, so onWindowClosed
            // reads the value set by this window's own closing.
            window.FormClosing += (sender, e) => _closingWithMainForm = e.CloseReason == CloseReason.MdiFormClosing;
            window.FormClosed += onWindowClosed;
            window.Show();
        }

        private void showLogo(ChannelWindow window)
        {
            if (_logo == null) return;
            window.uxLogoPictureBox.BackgroundImage = _logo;
            window.LogoTargetUrl = _logoTargetUrl;
        }

        private EgalChannel openChannel(string name)
        {
            EgalChannel chan = new EgalChannel();
            chan.Channel = new Channel(IrcSession, name);
            chan.Window = new ChannelWindow(_mainForm, TreeNode.AddNode(name, null, "Channel"), name);
            chan.Window.Text = name;
            chan.Window.uxNickList.AssignedChannel = chan.Channel;
            // This is only the nick at the time of opening. onNickChange keeps it up to date after
            // that.
            chan.Window.uxNickList.OwnNick = IrcSession.NickName;
            chan.Window.uxNickList.DoubleClick += (sender, nick) => ActivateQuery(nick.Short);
            chan.Window.uxInputBox.AssignedChannel = chan.Channel;
            showLogo(chan.Window);
            Channels.Add(chan);
            showWindow(chan.Window, chan.Window.uxIrcChatBox, chan.Window.uxInputBox);
            return chan;
        }

        private EgalQuery openQuery(string fullNick)
        {
            string shortNick = Nick.ExtractShort(fullNick);
            // An open query is matched by short nick, ignoring case, and reused.
            EgalQuery query = findQuery(shortNick);
            if (query != null) return query;
            query = new EgalQuery();
            // The Nick object from a shared channel is reused, because onNickChange finds queries
            // by reference and renames their windows.
            query.QueryNick = findNick(shortNick) ?? new Nick(IrcSession, fullNick);
            query.Window = new ChatWindow(_mainForm, TreeNode.AddNode(shortNick, null, "Queries"));
            query.Window.Text = shortNick;
            _queries.Add(query);
            showWindow(query.Window, query.Window.uxIrcChatBox, query.Window.uxInputBox);
            return query;
        }

        /// <summary>
        /// A channel window closed by itself parts the channel; every closed window leaves its node.
        /// </summary>
        private void onWindowClosed(object sender, FormClosedEventArgs e)
        {
            EgalChannel chan = Channels.Find(c => c.Window == sender);
            // chan is null for query, status and debug windows. A part is sent only while still
            // joined and not closing with the main window. onUserPart sets InChannel to false
            // before its Close, so the server's part is never answered with a second part.
            if (chan != null && chan.InChannel && !_closingWithMainForm) IrcSession.Part(chan.Channel.PrefixedName);
            // List.Remove does nothing when chan is null or not in the list.
            Channels.Remove(chan);
            _queries.RemoveAll(q => q.Window == sender);
            if (sender == _debugWindow) _debugWindow = null;
            TreeNode.eXircTreeview.Remove(sender);
        }

        /// <summary>
        /// A typed line: "/command" goes to the script engine, any other line is said in the window.
        /// </summary>
        private void onInputEnter(object sender, IrcInputBoxEnterEventArgs e)
        {
            Form window = ((Control)sender).FindForm();
            // "/join #x" becomes "join #x", and "hello" becomes "say hello".
            ScriptError result = _scriptEngine.Process(e.Argument.StartsWith("/") ? e.Argument.Substring(1) : "say " + e.Argument);
            if (result.IsError)
                ShowError(result.ErrorMessage, window);
            else if (!result.FoundCommand)
                ShowError("Unknown command: " + result.Command, window);
        }
        #endregion

        #region Session Events
        /// <summary>
        /// Wraps a handler so that it runs on the UI thread (the session raises its events on socket and timer threads).
        /// Lines still arriving after the main window closed are dropped.
        /// </summary>
        private EventHandler<T> onUiThread<T>(Action<T> handler) where T : EventArgs
        {
            return delegate(object sender, T e)
            {
                // Before the main window has a handle, or after it is gone, events are dropped.
                // Invoke is synchronous, so the session thread waits until the handler has
                // finished.
                if (_mainForm.IsHandleCreated && !_mainForm.InvokeRequired)
                    handler(e);
                else if (_mainForm.IsHandleCreated)
                    _mainForm.Invoke((MethodInvoker)delegate { handler(e); });
            };
        }

        private void onConnectStateChanged(IrcConnectStateChangedEventArgs e)
        {
            // The status node is named after the server once commands can be sent.
            if (e.ConnState == IrcSession.ConnectState.CanSendCommands)
                _statusWindow.SetTreeNodeText(IrcSession.ServerName);
            // The Disconnected state is not shown here, because onDisconnected writes its own line
            // with the reason.
            if (e.ConnState != IrcSession.ConnectState.Disconnected)
                showStatus(Style.EventTypes.Information, "$msg", (e.ConnState + " " + e.Param).Trim());
        }

        private void onDisconnected(IrcDisconnectedEventArgs e)
        {
            _statusWindow.SetTreeNodeText("Not connected");
            // After a disconnect every channel window stays open, with InChannel false and an
            // empty nick list.
            Channels.ForEach(leaveChannel);
            showStatus(Style.EventTypes.Information, "$msg", "Disconnected: " + e.Message);
        }

        private void onOwnMode(IrcOwnModeEventArgs e)
        {
            foreach (IrcSession.ModeParam mode in e.ModeParams)
                showStatus(mode.modifier == '+' ? Style.EventTypes.ModeOwnAdd : Style.EventTypes.ModeOwnRemove, "$mode", mode.mode.ToString());
        }

        private void onCtcp(Form window, Style.EventTypes type, string fullNick, string message, string channel)
        {
            // Only a CTCP that is exactly "VERSION" gets a reply. Every CTCP is shown, and its
            // window is marked as having a new message.
            if (message == "VERSION")
                IrcSession.SendCtcpReply(Nick.ExtractShort(fullNick), "VERSION", VersionString);
            show(window, type, true, false, "$nick", Nick.ExtractShort(fullNick), "$msg", message, "$channel", channel);
        }

        private void onUserJoin(IrcJoinEventArgs e)
        {
            EgalChannel chan = findChannel(e.Channel);
            // Our own join opens a window, or reuses the one left after a kick, a disconnect or a
            // /hop, and it ends a pending rejoin.
            if (isOwnNick(e.FullNick))
            {
                chan = chan ?? openChannel(e.Channel);
                chan.InChannel = true;
                chan.Rejoin = false;
            }
            // A join by someone else into a channel with no window is ignored.
            if (chan == null) return;
            // The mode prefix is empty here; prefixes come from NAMES and MODE.
            getNick(e.FullNick).JoinChannel(chan.Channel, "");
            chan.Window.uxNickList.SortList();
            show(chan.Window, Style.EventTypes.Join, false, false, "$nick", Nick.ExtractShort(e.FullNick), "$channel", e.Channel);
        }

        private void onUserPart(IrcPartEventArgs e)
        {
            EgalChannel chan = findChannel(e.Channel);
            if (chan == null) return;
            show(chan.Window, Style.EventTypes.Part, false, false, "$nick", Nick.ExtractShort(e.FullNick), "$channel", e.Channel, "$msg", e.PartMessage);
            // For our own part, a /hop keeps the window and joins again. Otherwise InChannel is
            // cleared before Close, so that onWindowClosed does not part again.
            if (!isOwnNick(e.FullNick))
                partNick(chan, getNick(e.FullNick));
            else if (chan.Rejoin)
            {
                // The nick list is emptied before the join, so the NAMES reply of the new join
                // fills it from scratch.
                leaveChannel(chan);
                IrcSession.Join(chan.Channel.PrefixedName);
            }
            else
            {
                chan.InChannel = false;
                chan.Window.Close();
            }
        }

        private void onUserKick(IrcKickEventArgs e)
        {
            EgalChannel chan = findChannel(e.Channel);
            if (chan == null) return;
            // Being kicked ourselves marks the window with a highlight. The window stays open, but
            // we are no longer in the channel.
            bool own = isOwnNick(e.TargetShortNick);
            show(chan.Window, Style.EventTypes.Kick, own, own, "$nick", Nick.ExtractShort(e.FullNick), "$target", e.TargetShortNick, "$channel", e.Channel, "$msg", e.KickMessage);
            if (own)
                leaveChannel(chan);
            else
                partNick(chan, getNick(e.TargetShortNick));
        }

        private void onUserQuit(IrcQuitEventArgs e)
        {
            // A quit by a nick that is in no channel or query of ours shows nothing.
            Nick nick = findNick(Nick.ExtractShort(e.FullNick));
            if (nick == null) return;
            // The windows are collected before nick.Quit() is called.
            foreach (Form window in windowsOf(nick))
                show(window, Style.EventTypes.Quit, false, false, "$nick", nick.Short, "$msg", e.QuitMessage);
            nick.Quit();
            Channels.ForEach(c => c.Window.uxNickList.SortList());
        }

        private void onNickChange(IrcNickChangeEventArgs e)
        {
            string oldNick = Nick.ExtractShort(e.OldNickFull);
            Nick nick = findNick(oldNick);
            List<Form> windows = nick == null ? new List<Form>() : windowsOf(nick);
            // Our own nick change is also shown in the status window, even when no channel or
            // query knows the nick.
            if (isOwnNick(oldNick))
            {
                windows.Add(_statusWindow);
                Channels.ForEach(c => c.Window.uxNickList.OwnNick = e.NewNickShort);
            }
            foreach (Form window in windows)
                show(window, Style.EventTypes.NickChange, false, false, "$nick", oldNick, "$newnick", e.NewNickShort);
            // The nick is renamed after the lines are shown, so each line still names the old
            // nick.
            if (nick == null) return;
            nick.ChangeNick(e.NewNickShort);
            // Queries are matched by reference, so only queries that share this Nick object are
            // renamed.
            foreach (EgalQuery query in _queries.Where(q => q.QueryNick == nick))
            {
                query.Window.Text = e.NewNickShort;
                query.Window.SetTreeNodeText(e.NewNickShort);
            }
            Channels.ForEach(c => c.Window.uxNickList.SortList());
        }

        /// <summary>
        /// The users of a channel (353/366), each with the mode prefixes the server sent.
        /// </summary>
        private void onNames(IrcNamesEventArgs e)
        {
            EgalChannel chan = findChannel(e.Channel);
            if (chan == null) return;
            foreach (string name in e.Names)
            {
                string shortNick = IrcSession.isupport.ModelessNick(name);
                // ModelessNick has to return the end of name, and the part before it is taken as
                // the mode prefix. For example, "@+alice" gives "alice" with the prefix "@+".
                getNick(shortNick).JoinChannel(chan.Channel, name.Substring(0, name.Length - shortNick.Length));
            }
            chan.Window.uxNickList.SortList();
        }

        private void onChannelMode(IrcChannelModeEventArgs e)
        {
            EgalChannel chan = findChannel(e.Channel);
            if (chan == null) return;
            foreach (IrcSession.ModeParam mode in e.ModeParams)
            {
                bool add = mode.modifier == '+';
                Style.EventTypes type = add ? Style.EventTypes.ModeAdd : Style.EventTypes.ModeRemove;
                // Only channel user modes change a nick's mode, using mode.param as the nick.
                // Other modes are just shown.
                if (IrcSession.isupport.IsChannelUserMode(mode.mode))
                {
                    type = add ? Style.EventTypes.ModeUserAdd : Style.EventTypes.ModeUserRemove;
                    if (add)
                        chan.Channel.AddModeToNick(mode.param, mode.mode.ToString());
                    else
                        chan.Channel.RemoveModeFromNick(mode.param, mode.mode.ToString());
                }
                show(chan.Window, type, false, false, "$nick", Nick.ExtractShort(e.FullNick), "$channel", e.Channel, "$mode", mode.mode.ToString(), "$param", mode.param);
            }
            // The list is sorted once, after all modes of the line have been applied.
            chan.Window.uxNickList.SortList();
        }

        private void onTopic(IrcTopicEventArgs e)
        {
            EgalChannel chan = findChannel(e.Channel);
            if (chan == null) return;
            setTopic(chan, e.Topic);
            show(chan.Window, Style.EventTypes.TopicHeading, false, false, "$channel", e.Channel, "$msg", e.Topic);
        }

        private void onTopicWhoTime(IrcTopicWhoTimeEventArgs e)
        {
            EgalChannel chan = findChannel(e.Channel);
            if (chan == null) return;
            chan.Channel.TopicCreatedBy = e.CreatedBy;
            chan.Channel.TopicCreatedAt = e.CreatedAt;
            // The creation time is shown in local time.
            show(chan.Window, Style.EventTypes.TopicSet, false, false, "$nick", Nick.ExtractShort(e.CreatedBy), "$channel", e.Channel, "$time", e.CreatedAt.ToLocalTime().ToString());
        }

        private void onTopicChanged(IrcTopicChangedEventArgs e)
        {
            EgalChannel chan = findChannel(e.Channel);
            if (chan == null) return;
            setTopic(chan, e.Topic);
            show(chan.Window, Style.EventTypes.Topic, false, false, "$nick", Nick.ExtractShort(e.FullNick), "$channel", e.Channel, "$msg", e.Topic);
        }
        #endregion

        #region Private Helpers
        /// <summary>
        /// Shows a style event built from "$variable", value pairs.
        /// </summary>
        private void show(Form window, Style.EventTypes type, bool notify, bool highlight, params string[] variables)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // variables holds "$name", value pairs, so its length must be even; an odd count
            // throws IndexOutOfRangeException. If a name appears twice, the later value wins.
            for (int i = 0; i < variables.Length; i += 2)
                parameters[variables[i]] = variables[i + 1];
            AddStyleEvent(window, new StyleEvent(DateTime.Now, type, parameters), notify, highlight);
        }

        private void showStatus(Style.EventTypes type, params string[] variables)
        {
            show(_statusWindow, type, false, false, variables);
        }

        /// <summary>
        /// Shows a message; one that contains the own nick is a highlight.
        /// </summary>
        private void showMessage(Form window, string fullNick, string message, Style.EventTypes type, Style.EventTypes highlightType)
        {
            // The own nick is searched as a substring, ignoring case, so with the nick "bob" the
            // word "Bobby" also highlights. Messages always mark the window as new.
            bool highlight = message.IndexOf(IrcSession.NickName, StringComparison.OrdinalIgnoreCase) >= 0;
            show(window, highlight ? highlightType : type, true, highlight, "$nick", Nick.ExtractShort(fullNick), "$msg", message);
        }

        private void showRaw(string line)
        {
            // Raw lines are only shown while the debug window is open. Earlier lines are not kept.
            if (_debugWindow != null)
                show(_debugWindow, Style.EventTypes.Custom, false, false, "$msg", line);
        }

        private void setTopic(EgalChannel chan, string topic)
        {
            chan.Channel.Topic = topic;
            // The topic box only ever holds the current topic.
            chan.Window.uxIrcTopicBox.Clear();
            chan.Window.uxIrcTopicBox.AppendLine(topic);
        }

        /// <summary>
        /// Marks a channel as not joined and empties its nick list; the window stays.
        /// </summary>
        private void leaveChannel(EgalChannel chan)
        {
            chan.InChannel = false;
            chan.Channel.Clear();
            chan.Window.uxNickList.SortList();
        }

        private void partNick(EgalChannel chan, Nick nick)
        {
            nick.PartChannel(chan.Channel);
            chan.Window.uxNickList.SortList();
        }

        private bool isOwnNick(string nick)
        {
            // This comparison is exact and case-sensitive, unlike the channel and query lookups.
            return Nick.ExtractShort(nick) == IrcSession.NickName;
        }

        private EgalChannel findChannel(string name)
        {
            // Channel names are matched ignoring case.
            return Channels.Find(c => string.Equals(c.Channel.PrefixedName, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The window of a channel, or the status window when the channel has none.
        /// </summary>
        private Form channelWindow(string name)
        {
            // The cast gives both sides of ?? the common type Form.
            return (Form)findChannel(name)?.Window ?? _statusWindow;
        }

        private EgalQuery findQuery(string shortNick)
        {
            return _queries.Find(q => string.Equals(q.QueryNick.Short, shortNick, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The one Nick object of a user in the channels and queries, or null.
        /// </summary>
        private Nick findNick(string shortNick)
        {
            // Channels are searched before queries, the first exact match wins, and the search is
            // case-sensitive.
            return Channels.SelectMany(c => c.Channel.Nicks).Concat(_queries.Select(q => q.QueryNick)).FirstOrDefault(n => n.Short == shortNick);
        }

        private Nick getNick(string nick)
        {
            // A new Nick is not stored here. It becomes findable only once it joins a channel or
            // belongs to a query.
            return findNick(Nick.ExtractShort(nick)) ?? new Nick(IrcSession, nick);
        }

        /// <summary>
        /// The channel and query windows in which a user is.
        /// </summary>
        private List<Form> windowsOf(Nick nick)
        {
            // A user who shares several channels gets one window for each, so the line is shown in
            // each of them.
            List<Form> windows = Channels.Where(c => nick.InChannel(c.Channel)).Select(c => (Form)c.Window).ToList();
            windows.AddRange(_queries.Where(q => q.QueryNick == nick).Select(q => (Form)q.Window));
            return windows;
        }
        #endregion
    }
}
