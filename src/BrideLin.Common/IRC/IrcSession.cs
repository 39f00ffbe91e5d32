using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Timers;
using System.IO;
using System.Collections.Specialized;

namespace BrideLin.Common.IRC {
	[Serializable]
	public partial class IrcSession {
		#region Constants
		
		/// <summary>Current eXirc version.</summary>
		public const string VERSION = "0.4.5b";
		/// <summary>Maximum message length allowed by RFC 1459.</summary>
		public const int MAXMESSAGELEN = 512;
		/// <summary>Maximum number of parameters allowed by RFC 1459.</summary>
		public const int MAXPARAMS = 15;
		/// <summary>Size in bytes of the socket receive buffer.</summary>
		public const int RECEIVEBUFFERSIZE = 2048;
		/// <summary>Maximum timeout in milliseconds to wait when receiving new data.</summary>
		public const int RECEIVETIMEOUT = 500;
		/// <summary>Interval in milliseconds to send pings in.</summary>
		public const int PINGINTERVAL = 5000;
		/// <summary>Maximum size of socket receive buffer - one megabyte</summary>
		public const int MAXBUFFER = 1024000;

		#endregion

		#region Enumerations
		/// <summary>Current state of the socket connection to the server.</summary>
		public enum ConnectState {
			/// <summary>Currently not connected to the server.</summary>
			Disconnected,
			/// <summary>Using the operating system default network interface.</summary>
			UsingDefaultInterface,
			/// <summary>Resolving the common name of the network interface to bind to.</summary>
			ResolvingBindHost,
			/// <summary>Finished resolving the network interface to use.</summary>
			BindHostResolved,
			/// <summary>Binding to the network interface to use.</summary>
			BindingInterface,
			/// <summary>Successfully bound to the network interface requested for use.</summary>
			InterfaceBound,
			/// <summary>Resolving the common name of the server to connect to.</summary>
			ResolvingDns,
			/// <summary>Finished resolving the server to connect to.</summary>
			DnsResolved,
			/// <summary>Connecting to server.</summary>
			Connecting,
			/// <summary>Connected to the IRC server.</summary>
			Connected,
			/// <summary>You can now send IRC commands (but you can't get nicks, etc)</summary>
			CanSendCommands,
			/// <summary>Ready to interact with the connected IRC server.</summary>
			Ready
		};

		/// <summary>Error during IRC operation.</summary>
		public enum IrcError {
			/// <summary>Failed parsing an IRC event.</summary>
			ParsingException,
			/// <summary>Failed handling an IRC event.</summary>
			EventException,
			/// <summary>Failed resolving bind host name.</summary>
			BindHostResolveFailed,
			/// <summary>Failed binding to desired network interface.</summary>
			BindFailed,
			/// <summary>Failed resolving server name.</summary>
			DnsResolveFailed,
			/// <summary>Failed connecting to server.</summary>
			ConnectFailed,
			/// <summary>Exceeded maximum buffer size while receiving data from server.</summary>
			ReceiveBufferOverflow,
			/// <summary>Socket error.</summary>
			SocketError,
			/// <summary>Couldn't get a response to a ping.</summary>
			PingTimeout
		}

		/// <summary>
		/// Each value is a single bit, so they can be combined: WallOps | Invisible = 0x4 | 0x8 =
		/// 0xC (12).
		/// </summary>
		public enum BitModes : uint {
			/// <summary>WALLOPS - allows the user to receive notices from IRC operators</summary>
			WallOps = 0x4,
			/// <summary>INVISIBLE - marks a user as invisible</summary>
			Invisible = 0x8
		}

		/// <summary>Actions to take when a message's length exceeds the limit of <a href="IrcSession.html#MaxMessageLength">MaxMessageLength</a>.</summary>
		public enum SizeExceededActions { 
			/// <summary>Don't take any actions.</summary>
			None, 
			/// <summary>Split the message.</summary>
			Split, 
			/// <summary>Cut (shorten) the message.</summary>
			Cut 
		};
		#endregion
		#region EventHandlers
		#region private EventHandler members
		/// <summary><seealso cref="IrcSession.SimulateSend"/></summary>
		private EventHandler<IrcMessageEventArgs> _simulateSendEvent = null;
		/// <summary><seealso cref="IrcSession.ChannelMessage"/></summary>
		private EventHandler<IrcChannelMessageEventArgs> _channelMessageEvent = null;
		/// <summary><seealso cref="IrcSession.ChannelAction"/></summary>
		private EventHandler<IrcChannelMessageEventArgs> _channelActionEvent = null;
		/// <summary><seealso cref="IrcSession.ChannelNotice"/></summary>
		private EventHandler<IrcChannelMessageEventArgs> _channelNoticeEvent = null;
		/// <summary><seealso cref="IrcSession.ChannelCtcp"/></summary>
		private EventHandler<IrcChannelMessageEventArgs> _channelCtcpEvent = null;

		/// <summary><seealso cref="IrcSession.QueryMessage"/></summary>
		private EventHandler<IrcPrivateMessageEventArgs> _queryMessageEvent = null;
		/// <summary><seealso cref="IrcSession.QueryAction"/></summary>
		private EventHandler<IrcPrivateMessageEventArgs> _queryActionEvent = null;
		/// <summary><seealso cref="IrcSession.QueryNotice"/></summary>
		private EventHandler<IrcPrivateMessageEventArgs> _queryNoticeEvent = null;
		/// <summary><seealso cref="IrcSession.QueryCtcp"/></summary>
		private EventHandler<IrcPrivateMessageEventArgs> _queryCtcpEvent = null;
		/// <summary><seealso cref="IrcSession.CtcpReply"/></summary>
		private EventHandler<IrcPrivateMessageEventArgs> _ctcpReplyEvent = null;

		/// <summary><seealso cref="IrcSession.NickChange"/></summary>
		private EventHandler<IrcNickChangeEventArgs> _nickChangeEvent = null;
		/// <summary><seealso cref="IrcSession.UserJoin"/></summary>
		private EventHandler<IrcJoinEventArgs> _userJoinEvent = null;
		/// <summary><seealso cref="IrcSession.UserPart"/></summary>
		private EventHandler<IrcPartEventArgs> _userPartEvent = null;
		/// <summary><seealso cref="IrcSession.UserKick"/></summary>
		private EventHandler<IrcKickEventArgs> _userKickEvent = null;
		/// <summary><seealso cref="IrcSession.UserQuit"/></summary>
		private EventHandler<IrcQuitEventArgs> _userQuitEvent = null;
		/// <summary><seealso cref="IrcSession.Invite"/></summary>
		private EventHandler<IrcJoinEventArgs> _inviteEvent = null;

		/// <summary><seealso cref="IrcSession.ChannelMode"/></summary>
		private EventHandler<IrcChannelModeEventArgs> _channelModeEvent = null;
		/// <summary><seealso cref="IrcSession.OwnMode"/></summary>
		private EventHandler<IrcOwnModeEventArgs> _ownModeEvent = null;

		/// <summary><seealso cref="IrcSession.Names"/></summary>
		private EventHandler<IrcNamesEventArgs> _namesEvent = null;
		/// <summary><seealso cref="IrcSession.ServerErrorMessage"/></summary>
		private EventHandler<IrcMessageEventArgs> _serverErrorMessageEvent = null;
		/// <summary><seealso cref="IrcSession.ConnectStateChanged"/></summary>
		private EventHandler<IrcConnectStateChangedEventArgs> _connectStateChangedEvent = null;
		/// <summary><seealso cref="IrcSession.Disconnected"/></summary>
		private EventHandler<IrcDisconnectedEventArgs> _disconnectedEvent = null;
		/// <summary><seealso cref="IrcSession.LagCheck"/></summary>
		private EventHandler<IrcLagCheckEventArgs> _lagCheckEvent = null;
		/// <summary><seealso cref="IrcSession.AuthFinished"/></summary>
		private EventHandler<IrcAuthFinishedEventArgs> _authFinishedEvent = null;
		/// <summary><seealso cref="IrcSession.NickInUse"/></summary>
		private EventHandler<IrcNickInUseEventArgs> _nickInUseEvent = null;
		/// <summary><seealso cref="IrcSession.TopicChanged"/></summary>
		private EventHandler<IrcTopicChangedEventArgs> _topicChangedEvent = null;
		/// <summary><seealso cref="IrcSession.ServerTimeZone"/></summary>
		private EventHandler<IrcServerTimeZoneEventArgs> _serverTimeZoneEvent = null;

		/// <summary><seealso cref="IrcSession.Reconnecting"/></summary>
		private EventHandler<EventArgs> _reconnectingEvent = null;
		/// <summary><seealso cref="IrcSession.Topic"/></summary>
		private EventHandler<IrcTopicEventArgs> _topicEvent = null;
		/// <summary><seealso cref="IrcSession.TopicWhoTime"/></summary>
		private EventHandler<IrcTopicWhoTimeEventArgs> _topicWhoTimeEvent = null;
		/// <summary><seealso cref="IrcSession.ChannelModes"/></summary>
		private EventHandler<IrcChannelModesEventArgs> _channelModesEvent = null;
		/// <summary><seealso cref="IrcSession.WhoisReply"/></summary>
		private EventHandler<WhoisReplyEventArgs> _whoisReplyEvent = null;

		/// <summary><seealso cref="IrcSession.RawSend"/></summary>
		private EventHandler<IrcMessageEventArgs> _rawSendEvent = null;
		/// <summary><seealso cref="IrcSession.RawReceive"/></summary>
		private EventHandler<IrcMessageEventArgs> _rawReceiveEvent = null;
		/// <summary><seealso cref="IrcSession.Error"/></summary>
		private EventHandler<IrcErrorEventArgs> _errorEvent = null;
		/// <summary><seealso cref="IrcSession.IrcEvent"/></summary>
		private EventHandler<IrcEventEventArgs> _ircEventEvent = null;
		/// <summary><seealso cref="IrcSession.UnhandledIrcEvent"/></summary>
		private EventHandler<IrcEventEventArgs> _unhandledIrcEventEvent = null;
		#endregion
		#region Event fire methods
		/// <summary>
		/// Each fire method calls its handlers synchronously on the calling thread, so an exception
		/// thrown by a handler reaches the code that raised the event. Nothing is raised when no
		/// handler is attached.
		/// </summary>
		protected virtual void fireSimulateSend(String message) {
			if(_simulateSendEvent != null)
				_simulateSendEvent(this, new IrcMessageEventArgs(message));
		}
		protected virtual void fireConnectStateChanged(ConnectState connState, String param) {
			// The state is stored before any handler runs, so ConnectionState already reports the
			// new state inside the handlers. It is stored even when there are no subscribers.
			_connectionState = connState;
			if(_connectStateChangedEvent != null) {
				_connectStateChangedEvent(this, new IrcConnectStateChangedEventArgs(connState, param));
			}
		}
		protected virtual void fireError(IrcError ircError, String param, String message, Exception exception, String eventMessage) {
			if(_errorEvent != null)
				_errorEvent(this, new IrcErrorEventArgs(ircError, param, message, exception, eventMessage));
		}

		protected virtual void fireIrcEvent(string rawline, string prefix, string command, Numerics messageNumeric, StringCollection messageTokens, string messageText, string messageParamString) {
			if(_ircEventEvent != null)
				_ircEventEvent(this, new IrcEventEventArgs(rawline, prefix, command, messageNumeric, messageTokens, messageText, messageParamString));
		}

		protected virtual void fireUnhandledIrcEvent(string rawLine, string prefix, string command, Numerics messageNumeric, StringCollection messageTokens, string messageText, string messageParamString) {
			if(_unhandledIrcEventEvent != null)
				_unhandledIrcEventEvent(this, new IrcEventEventArgs(rawLine, prefix, command, messageNumeric, messageTokens, messageText, messageParamString));
		}

		protected virtual void fireRawSend(String message) {
			if(_rawSendEvent != null)
				_rawSendEvent(this, new IrcMessageEventArgs(message));
		}

		// Server->self information
		protected virtual void fireRawReceive(String message) {
			if(_rawReceiveEvent != null)
				_rawReceiveEvent(this, new IrcMessageEventArgs(message));
		}
		protected virtual void fireChannelMessage(string message, string fullNick, string channel) {
			if(_channelMessageEvent != null) {
				_channelMessageEvent(this, new IrcChannelMessageEventArgs(message, fullNick, channel));
			}
		}

		protected virtual void fireQueryMessage(string message, string fullNick) {
			if(_queryMessageEvent != null) {
				_queryMessageEvent(this, new IrcPrivateMessageEventArgs(message, fullNick));
			}
		}

		protected virtual void fireChannelAction(string message, string fullNick, string channel) {
			if(_channelActionEvent != null) {
				_channelActionEvent(this, new IrcChannelMessageEventArgs(message, fullNick, channel));
			}
		}

		protected virtual void fireQueryAction(string message, string fullNick) {
			if(_queryActionEvent != null) {
				_queryActionEvent(this, new IrcPrivateMessageEventArgs(message, fullNick));
			}
		}

		protected virtual void fireChannelNotice(string message, string fullNick, string channel) {
			if(_channelNoticeEvent != null) {
				_channelNoticeEvent(this, new IrcChannelMessageEventArgs(message, fullNick, channel));
			}
		}

		protected virtual void fireQueryNotice(string message, string fullNick) {
			if(_queryNoticeEvent != null) {
				_queryNoticeEvent(this, new IrcPrivateMessageEventArgs(message, fullNick));
			}
		}

		protected virtual void fireChannelCtcp(string message, string fullNick, string channel) {
			if(_channelCtcpEvent != null) {
				_channelCtcpEvent(this, new IrcChannelMessageEventArgs(message, fullNick, channel));
			}
		}

		protected virtual void fireQueryCtcp(string message, string fullNick) {
			if(_queryCtcpEvent != null) {
				_queryCtcpEvent(this, new IrcPrivateMessageEventArgs(message, fullNick));
			}
		}

		protected virtual void fireCtcpReply(string message, string fullNick) {
			if(_ctcpReplyEvent != null) {
				_ctcpReplyEvent(this, new IrcPrivateMessageEventArgs(message, fullNick));
			}
		}

		protected virtual void fireNickChange(string oldNickFull, string newNickShort) {
			if(_nickChangeEvent != null) {
				_nickChangeEvent(this, new IrcNickChangeEventArgs(oldNickFull, newNickShort));
			}
		}

		protected virtual void fireUserJoin(string fullNick, string channel) {
			if(_userJoinEvent != null) {
				_userJoinEvent(this, new IrcJoinEventArgs(fullNick, channel));
			}
		}

		protected virtual void fireUserPart(string fullNick, string channel, string partMessage) {
			if(_userPartEvent != null)
				_userPartEvent(this, new IrcPartEventArgs(fullNick, channel, partMessage));
		}

		protected virtual void fireUserKick(string fullNick, string channel, string targetShortNick, string kickMessage) {
			if(_userKickEvent != null)
				_userKickEvent(this, new IrcKickEventArgs(fullNick, channel, targetShortNick, kickMessage));
		}

		protected virtual void fireUserQuit(string fullNick, string quitMessage) {
			if(_userQuitEvent != null) {
				_userQuitEvent(this, new IrcQuitEventArgs(fullNick, quitMessage));
			}
		}
		protected virtual void fireChannelMode(string fullNick, string channel, List<IrcSession.ModeParam> modeParams) {
			if(_channelModeEvent != null) {
				_channelModeEvent(this, new IrcChannelModeEventArgs(fullNick, channel, modeParams));
			}
		}

		protected virtual void fireOwnMode(List<IrcSession.ModeParam> modeParams) {
			if(_ownModeEvent != null) {
				_ownModeEvent(this, new IrcOwnModeEventArgs(modeParams));
			}
		}

		protected virtual void fireNames(string channel, string[] names) {
			if(_namesEvent != null) {
				_namesEvent(this, new IrcNamesEventArgs(channel, names));
			}
		}

		protected virtual void fireDisconnected(SocketError sockErr, string message) {
			// State-change handlers run before Disconnected handlers. Their parameter is "ERROR"
			// for any socket error other than Success and empty otherwise.
			fireConnectStateChanged(ConnectState.Disconnected, (sockErr != SocketError.Success) ? "ERROR" : "");

			if(_disconnectedEvent != null) {
				_disconnectedEvent(this, new IrcDisconnectedEventArgs(sockErr, message));
			}
		}

		protected virtual void fireLagCheck(int lag) {
			if(_lagCheckEvent != null) {
				_lagCheckEvent(this, new IrcLagCheckEventArgs(lag));
			}
		}

		protected virtual void fireTopic(string channel, string topic) {
			if(_topicEvent != null) _topicEvent(this, new IrcTopicEventArgs(channel, topic));
		}

		protected virtual void fireTopicWhoTime(string channel, string createdBy, DateTime createdAt) {
			if(_topicWhoTimeEvent != null) _topicWhoTimeEvent(this, new IrcTopicWhoTimeEventArgs(channel, createdBy, createdAt));
		}

		protected virtual void fireTopicChanged(string fullNick, string channel, string topic) {
			if(_topicChangedEvent != null) _topicChangedEvent(this, new IrcTopicChangedEventArgs(fullNick, channel, topic));
		}

		protected virtual void fireChannelModes(string channel, string modes) {
			if(_channelModesEvent != null) _channelModesEvent(this, new IrcChannelModesEventArgs(channel, modes));
		}

		protected virtual void fireAuthFinished(bool success) {
			if(_authFinishedEvent != null) {
				_authFinishedEvent(this, new IrcAuthFinishedEventArgs(success));
			}
		}
		protected virtual void fireNickInUse(string nick) {
			if(_nickInUseEvent != null) {
				_nickInUseEvent(this, new IrcNickInUseEventArgs(nick));
			}
		}
		protected virtual void fireServerTimeZone(int timeZoneOffset) {
			if(_serverTimeZoneEvent != null)
				_serverTimeZoneEvent(this, new IrcServerTimeZoneEventArgs(timeZoneOffset));
		}
		protected virtual void fireReconnecting() {
			if(_reconnectingEvent != null)
				_reconnectingEvent(this, EventArgs.Empty);
		}
		protected virtual void fireWhoisReply(string whoisShortNick, string whoisReplyType, string whoisReplyMessage) {
			if(_whoisReplyEvent != null)
				_whoisReplyEvent(this, new WhoisReplyEventArgs(whoisShortNick, whoisReplyType, whoisReplyMessage));
		}
		#endregion
		#region public Events
		/// <summary>
		/// This event is raised whenever something is attempted to be sent to the server, but the IrcSession is set to simulation mode.
		/// </summary>
		public event EventHandler<IrcMessageEventArgs> SimulateSend {
			// Explicit accessors expose the private delegate fields that the fire methods invoke
			// directly.
			add { _simulateSendEvent += value; }
			remove { _simulateSendEvent -= value; }
		}

		/// <summary>
		/// This event is raised whenever a message is received from a channel.
		/// </summary>
		public event EventHandler<IrcChannelMessageEventArgs> ChannelMessage {
			add { _channelMessageEvent += value; }
			remove { _channelMessageEvent -= value; }
		}

		/// <summary>
		/// This event is raised whenever an ACTION is received from a channel.
		/// </summary>
		/// <remarks>An ACTION occurs whenever an IRC client executes the /me user command.</remarks>
		/// <example><code>ChannelNotice.Message = "Message"
		/// ChannelNotice.Nick = "NickName"</code>
		/// executing "/me Message" results in "* NickName Message" appearing in mIRC for other users in the same channel.
		/// </example>
		public event EventHandler<IrcChannelMessageEventArgs> ChannelAction {
			add { _channelActionEvent += value; }
			remove { _channelActionEvent -= value; }
		}

		/// <summary>
		/// This event is raised whenever a notice is received from a channel.
		/// </summary>
		/// <example><code>ChannelNotice.Message = "Message"
		/// ChannelNotice.Nick = "NickName"</code>
		/// executing "/notice NickName Message" results in "NickName: Message" appearing in mIRC.
		/// </example>
		public event EventHandler<IrcChannelMessageEventArgs> ChannelNotice {
			add { _channelNoticeEvent += value; }
			remove { _channelNoticeEvent -= value; }
		}

		/// <summary>
		/// This event is raised whenever a client-to-client protocol message is sent from a channel.
		/// </summary>
		public event EventHandler<IrcChannelMessageEventArgs> ChannelCtcp {
			add { _channelCtcpEvent += value; }
			remove { _channelCtcpEvent -= value; }
		}

		/// <summary>
		/// This event is raised whenever a query message is received.
		/// </summary>
		public event EventHandler<IrcPrivateMessageEventArgs> QueryMessage {
			add { _queryMessageEvent += value; }
			remove { _queryMessageEvent -= value; }
		}

		/// <summary>
		/// This event is raised whenever an ACTION is received as a query.
		/// </summary>
		/// <remarks>An ACTION occurs whenever an IRC client executes the /me user command.</remarks>
		/// <example><code>ChannelNotice.Message = "Message"
		/// ChannelNotice.Nick = "NickName"</code>
		/// executing "/me Message" results in "* NickName Message" appearing in mIRC for other users in the same channel.
		/// </example>
		public event EventHandler<IrcPrivateMessageEventArgs> QueryAction {
			add { _queryActionEvent += value; }
			remove { _queryActionEvent -= value; }
		}

		/// <summary>
		/// This event is raised whenever a query notice is received.
		/// </summary>
		/// <example><code>ChannelNotice.Message = "Message"
		/// ChannelNotice.Nick = "NickName"</code>
		/// executing "/notice NickName Message" results in "NickName: Message" appearing in mIRC.
		/// </example>
		public event EventHandler<IrcPrivateMessageEventArgs> QueryNotice {
			add { _queryNoticeEvent += value; }
			remove { _queryNoticeEvent -= value; }
		}

		/// <summary>
		/// This event is raised whenever a client-to-client protocol message is sent as a query.
		/// </summary>
		public event EventHandler<IrcPrivateMessageEventArgs> QueryCtcp {
			add { _queryCtcpEvent += value; }
			remove { _queryCtcpEvent -= value; }
		}
		/// <summary>
		/// This event is raised whenever a CTCP reply is received.
		/// </summary>
		public event EventHandler<IrcPrivateMessageEventArgs> CtcpReply {
			add { _ctcpReplyEvent += value; }
			remove { _ctcpReplyEvent -= value; }
		}

		/// <summary>
		/// This event is raised whenever a (maybe own) nick change occurs.
		/// </summary>
		public event EventHandler<IrcNickChangeEventArgs> NickChange {
			add { _nickChangeEvent += value; }
			remove { _nickChangeEvent -= value; }
		}

		/// <summary>
		/// This event is raised whenever somebody joins a channel.
		/// </summary>
		public event EventHandler<IrcJoinEventArgs> UserJoin {
			add { _userJoinEvent += value; }
			remove { _userJoinEvent -= value; }
		}

		/// <summary>
		/// This event is raised whenever somebody leaves a channel.
		/// </summary>
		public event EventHandler<IrcPartEventArgs> UserPart {
			add { _userPartEvent += value; }
			remove { _userPartEvent -= value; }
		}

		/// <summary>
		/// This event is raised whenever somebody gets kicked out of a channel.
		/// </summary>
		public event EventHandler<IrcKickEventArgs> UserKick {
			add { _userKickEvent += value; }
			remove { _userKickEvent -= value; }
		}

		/// <summary>
		/// This event is raised whenever somebody quits the IRC network.
		/// </summary>
		public event EventHandler<IrcQuitEventArgs> UserQuit {
			add { _userQuitEvent += value; }
			remove { _userQuitEvent -= value; }
		}
		/// <summary>
		///  This event is raised when the server sends an invitation to join a channel
		/// </summary>
		public event EventHandler<IrcJoinEventArgs> Invite {
			add { _inviteEvent += value; }
			remove { _inviteEvent -= value; }
		}

		/// <summary>
		/// This event is raised whenever a channel's channel modes change.
		/// </summary>
		public event EventHandler<IrcChannelModeEventArgs> ChannelMode {
			add { _channelModeEvent += value; }
			remove { _channelModeEvent -= value; }
		}
		/// <summary>
		/// This event is raised whenever the current user's user mode changes.
		/// </summary>
		public event EventHandler<IrcOwnModeEventArgs> OwnMode {
			add { _ownModeEvent += value; }
			remove { _ownModeEvent -= value; }
		}
		/// <summary>
		/// This event is raised whenever a list of names has been retrieved from the server.
		/// </summary>
		public event EventHandler<IrcNamesEventArgs> Names {
			add { _namesEvent += value; }
			remove { _namesEvent -= value; }
		}
		/// <summary>
		/// This event is raised whenever a message that was sent from the server itself is received.
		/// </summary>
		public event EventHandler<IrcMessageEventArgs> ServerErrorMessage {
			add { _serverErrorMessageEvent += value; }
			remove { _serverErrorMessageEvent -= value; }
		}
		/// <summary>
		/// This event is raised whenever the connection state to the current IRC server changes.
		/// </summary>
		public event EventHandler<IrcConnectStateChangedEventArgs> ConnectStateChanged {
			add { _connectStateChangedEvent += value; }
			remove { _connectStateChangedEvent -= value; }
		}
		/// <summary>
		/// This event is raised whenever the socket connection to the current IRC server terminates.
		/// </summary>
		public event EventHandler<IrcDisconnectedEventArgs> Disconnected {
			add { _disconnectedEvent += value; }
			remove { _disconnectedEvent -= value; }
		}
		/// <summary>
		/// This event is raised whenever the client gets a response from a server ping.
		/// </summary>
		public event EventHandler<IrcLagCheckEventArgs> LagCheck {
			add { _lagCheckEvent += value; }
			remove { _lagCheckEvent -= value; }
		}
		/// <summary>
		/// This event is raised when the authentication to the IRC server has finished.
		/// </summary>
		public event EventHandler<IrcAuthFinishedEventArgs> AuthFinished {
			add { _authFinishedEvent += value; }
			remove { _authFinishedEvent -= value; }
		}
		/// <summary>
		/// This event is raised when the server reports that the requested nick is already in use.
		/// </summary>
		public event EventHandler<IrcNickInUseEventArgs> NickInUse {
			add { _nickInUseEvent += value; }
			remove { _nickInUseEvent -= value; }
		}
		/// <summary>
		/// This event is raised whenever somebody changes the topic of a channel.
		/// </summary>
		public event EventHandler<IrcTopicChangedEventArgs> TopicChanged {
			add { _topicChangedEvent += value; }
			remove { _topicChangedEvent -= value; }
		}
		/// <summary>
		/// This event is raised after the connection to the IRC network has been established and the server has sent its timezone and date format corrections.
		/// </summary>
		public event EventHandler<IrcServerTimeZoneEventArgs> ServerTimeZone {
			add { _serverTimeZoneEvent += value; }
			remove { _serverTimeZoneEvent -= value; }
		}
		/// <summary>
		/// This event is raised immediately before a reconnection attempt to a server, after automatically disconnecting from a IRC server.
		/// </summary>
		public event EventHandler<EventArgs> Reconnecting {
			add { _reconnectingEvent += value; }
			remove { _reconnectingEvent -= value; }
		}
		/// <summary>
		/// This event is raised when the server sends the topic of a channel.
		/// </summary>
		public event EventHandler<IrcTopicEventArgs> Topic {
			add { _topicEvent += value; }
			remove { _topicEvent -= value; }
		}
		/// <summary>
		/// This event is raised when the server sends who set a channel's topic and when.
		/// </summary>
		public event EventHandler<IrcTopicWhoTimeEventArgs> TopicWhoTime {
			add { _topicWhoTimeEvent += value; }
			remove { _topicWhoTimeEvent -= value; }
		}
		/// <summary>
		/// This event is raised after a channel's modes are sent
		/// </summary>
		public event EventHandler<IrcChannelModesEventArgs> ChannelModes {
			add { _channelModesEvent += value; }
			remove { _channelModesEvent -= value; }
		}
		/// <summary>
		/// This event is raised when a Whois reply is received from the server.
		/// </summary>
		public event EventHandler<WhoisReplyEventArgs> WhoisReply {
			add { _whoisReplyEvent += value; }
			remove { _whoisReplyEvent -= value; }
		}

		/// <summary>
		/// This event is raised whenever something is sent to the server.
		/// </summary>
		public event EventHandler<IrcMessageEventArgs> RawSend {
			add { _rawSendEvent += value; }
			remove { _rawSendEvent -= value; }
		}
		/// <summary>
		/// This event is raised whenever something is received from the server.
		/// </summary>
		public event EventHandler<IrcMessageEventArgs> RawReceive {
			add { _rawReceiveEvent += value; }
			remove { _rawReceiveEvent -= value; }
		}
		/// <summary>
		/// This event is raised whenever an error occurs.
		/// </summary>
		public event EventHandler<IrcErrorEventArgs> Error {
			add { _errorEvent += value; }
			remove { _errorEvent -= value; }
		}
		/// <summary>
		/// This event is raised whenever an event occurs that itself is raising a more specific event.
		/// </summary>
		public event EventHandler<IrcEventEventArgs> IrcEvent {
			add { _ircEventEvent += value; }
			remove { _ircEventEvent -= value; }
		}
		/// <summary>
		/// This event is raised whenever an event that is not handled by eXirc occurs.
		/// </summary>
		public event EventHandler<IrcEventEventArgs> UnhandledIrcEvent {
			add { _unhandledIrcEventEvent += value; }
			remove { _unhandledIrcEventEvent -= value; }
		}
		#endregion
		#endregion
		#region Public Properties
		/// <summary>
		/// Allow sending of more than one command per second - experimental
		/// </summary>
		public bool AntifloodEnabled {
			get { return _antifloodEnabled; }
			set {
				// This is true only when switching from enabled to disabled. Queued lines are then
				// sent at once with enqueue set to false, so they bypass the queue. Any line
				// dequeued while not connected is dropped by SendRaw.
				bool queueWasOff = _antifloodEnabled && !value;
				_antifloodEnabled = value;
				
				if(queueWasOff) {
					lock(_sendQueueLock) {
						while(_sendQueue.Count > 0) SendRaw(false, _sendQueue.Dequeue());
					}
				}

				// The sent-byte counter restarts on every assignment, even when the value does not
				// change.
				_charactersSent = 0;
			}
		}
		/// <summary>The address in dotted notation or common name of the IP address to bind to.</summary>
		public string BindToHost {
			get { return _bindToHost; }
			set { _bindToHost = value; }
		}
		/// <summary>A custom text sent to the server on ping timeout.</summary>
		public string PingTimeoutMessage {
			get { return _pingTimeoutMessage; }
			set { _pingTimeoutMessage = value; }
		}
		/// <summary>Address of the current IRC server in dotted notation.</summary>
		public string ServerAddress {
			get { return _serverAddress; }
		}
		/// <summary>Name of the current IRC server. "Shortname" that is displayed in mIRC and other IRC clients.</summary>
		public string ServerName {
			get { return _serverName; }
		}
		/// <summary>Lag to server. Updated semi-regulary (about every 5 seconds).</summary>
		public int Lag {
			get { return _lag; }
		}
		/// <summary>Amount of seconds to wait for a server ping response before displaying a server timeout.</summary>
		public int PingTimeout {
			get { return _pingTimeout; }
			set { _pingTimeout = value; }
		}
		/// <summary>The nickname the client is using to communicate with the current IRC server.</summary>
		/// <remarks>If you set this while you're still connected to the IRC network, the client will attempt to change to that nickname.</remarks>
		public string NickName {
			get { return _nickName; }
			// While connected this only sends NICK; this setter does not change _nickName.
			set { ChangeNick(value); }
		}
		/// <summary>The user name the client is using to communicate with the current IRC server.</summary>
		public string UserName {
			get { return _userName; }
			set { _userName = value; }
		}
		/// <summary>The real name the client is using to communicate with the current IRC server.</summary>
		public string RealName {
			get { return _realName; }
			set { _realName = value; }
		}
		/// <summary>True if current state is between IrcSession.ConnectState.Connected and IrcSession.ConnectState.CanSendCommands</summary>
		public bool Connected {
			get { return _connected; }
			set {
				// Only an actual change of value does anything; assigning the current value is
				// ignored.
				if(value && !_connected)
					Connect();
				else if(!value && _connected)
					Disconnect(true);
			}
		}
		/// <summary>Test mode with no network connectivity, <a href="IrcSession.html#SimulateSend">SimulateSend event</a> and <a href="IrcSession.html#SimulateReceive">SimulateReceive method</a> to emulate communication.</summary>
		/// <remarks>Connected = False, set Simulation = True, use SimulateReceive() to emulate incoming communications.</remarks>
		public bool Simulation {
			get { return _simulation; }
			set {
				// This throws on any assignment while connected, including setting the current
				// value or turning simulation off.
				if(_connected)
					throw new InvalidOperationException("Simulation mode can't be activated while connected");
				_simulation = value;
			}
		}
		/// <summary>Current overall connectivity state, from <a href="IrcSession.html#ConnectState">IrcSession.ConnectState</a>.</summary>
		public ConnectState ConnectionState {
			get { return _connectionState; }
		}
		/// <summary>If this property contains the name of a log file, all received commands are recorded in the specified log file.</summary>
		public string DebugLogFileName {
			get { return _debugLogFileName; }
			set {
				// Clean up
				if(_debugLogFile != null) {
					_debugLogFile.Close();
					_debugLogFile.Dispose();
					_debugLogFile = null;
				}
				// Create file and assign to debug log property
				if(!string.IsNullOrEmpty(value)) {
					// The name stays empty until the writer exists. SendRaw checks the name before
					// it touches the writer, so if the StreamWriter constructor throws, logging is
					// simply off and no disposed writer is ever used.
					_debugLogFileName = "";
					_debugLogFile = new StreamWriter(value);
				}
				// A null or empty name turns logging off, because no writer is created for it.
				_debugLogFileName = value;
			}
		}
		/// <summary>When true, will attempt to reconnect on disconnect</summary>
		public bool AutoReconnect {
			get { return _autoReconnect; }
			set { _autoReconnect = value; }
		}
		/// <summary>Amount of milliseconds to wait between reconnect attempts.</summary>
		public int AutoReconnectDelay {
			get { return _autoReconnectDelay; }
			set { _autoReconnectDelay = value; }
		}
		/// <summary>Send authentication message (you need to populate AuthTarget and AuthMessage)</summary>
		public bool AutoAuth {
			get { return _autoAuth; }
			set { _autoAuth = value; }
		}
		/// <summary>Name of the bot to receive the authentication message</summary>
		public string AuthTarget {
			get { return _authTarget; }
			set { _authTarget = value; }
		}
		/// <summary>
		/// Authentication message sent to AuthTarget once the session is ready.
		/// </summary>
		public string AuthMessage {
			// SendRaw replaces every occurrence of this text with "***" in the debug log.
			get { return _authMessage; }
			set { _authMessage = value; }
		}

		/// <summary>Wait to receive successful auth response before joining channels</summary>
		/// <remarks>You'll also need to insert messages into AuthSuccessMessages and AuthErrorMessages</remarks>
		public bool AuthJoinDelay {
			get { return _authJoinDelay; }
			set { _authJoinDelay = value; }
		}
		/// <summary>
		/// Indicates if the session should auto join when it receive an authentication error if the AuthJoinDelay is set to true.
		/// </summary>
		public bool AuthJoinOnError {
			get { return _authJoinOnError; }
			set { _authJoinOnError = value; }
		}
		/// <summary>Maximum amount of targets allowed per single command</summary>
		public int MaxTargets {
			get { return _maxTargets; }
		}
		/// <summary>Server timezone offset</summary>
		public int ServerTimeZoneOffset {
			get { return _serverTimeZoneOffset; }
		}
		#endregion
	}
}
