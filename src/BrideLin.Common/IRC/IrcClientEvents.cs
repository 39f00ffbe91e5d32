/*
 * Event argument types that carry IRC happenings from the session to subscribers: messages, nick
 * changes, joins, parts, kicks, quits, mode changes, name lists, connection state, lag, topics,
 * raw server lines, errors, authentication result, nick collisions, server time zone and whois
 * replies. Each type stores its constructor arguments in public readonly fields without checking
 * them, so nulls and shared references pass through unchanged. Several depend on types nested in
 * IrcSession (ModeParam, ConnectState, IrcError) and on Numerics.
 */
using System;
using System.Net.Sockets;
using System.Collections.Specialized;
using System.Collections.Generic;

namespace BrideLin.Common.IRC
{

    // ########################################################################################
    #region EventHandlers and -Args

    // IrcMessageEvent
    // raised when a channel or private message is received


    #region Message event
    public class IrcMessageEventArgs : EventArgs
    {
        /// <summary>
        /// Carries only the text, with no sender or target; the private and channel variants below
        /// add those.
        /// </summary>
        public readonly string Message;

        public IrcMessageEventArgs(string message)
        {
            Message = message;
        }
    }
    #endregion
    /* FOR COMPATIBILITY PURPOSES: */ /* IrcMessageEvent split up in channel and private message events */
    #region PrivateMessage event
    public class IrcPrivateMessageEventArgs : EventArgs
    {
        public readonly string Message;
        /// <summary>
        /// The sender, in the full form its name indicates; no field here reduces it to a short
        /// nick.
        /// </summary>
        public readonly string FullNick;

        public IrcPrivateMessageEventArgs(string message, string fullNick)
        {
            Message = message;
            FullNick = fullNick;
        }
    }
    #endregion
    #region ChannelMessage event
    public class IrcChannelMessageEventArgs : EventArgs
    {
        public readonly string Message;
        public readonly string FullNick;
        /// <summary>
        /// The channel travels as its name string, not as a Channel object, so subscribers look it
        /// up themselves.
        /// </summary>
        public readonly string Channel;

        public IrcChannelMessageEventArgs(string message, string fullNick, string channel)
        {
            Message     = message;
            FullNick    = fullNick;
            Channel     = channel;
        }
    }
    #endregion
    // IrcNickChangeEvent
    // raised when a user changes his nickname
    #region NickChange event
    public class IrcNickChangeEventArgs : EventArgs
    {
        /// <summary>
        /// The two nicks come in different forms, the old one full and the new one short, exactly
        /// as passed in.
        /// </summary>
        public readonly string OldNickFull;
        public readonly string NewNickShort;

        public IrcNickChangeEventArgs(string oldNickFull, string newNickShort)
        {
            OldNickFull  = oldNickFull;
            NewNickShort = newNickShort;

        }
    }
    #endregion
    // IrcJoinEvent
    // raised when a user joins a channel
    #region Join event
    public class IrcJoinEventArgs : EventArgs
    {
        public readonly string FullNick;
        /// <summary>
        /// Names the channel by string; FullNick is the joining user in full form.
        /// </summary>
        public readonly string Channel;

        public IrcJoinEventArgs(string fullNick, string channel)
        {
            FullNick = fullNick;
            Channel = channel;

        }
    }
    #endregion
    // IrcPartEvent, raised when a user leaves a channel
    #region Part event
    public class IrcPartEventArgs : EventArgs
    {
        public readonly string FullNick;
        public readonly string Channel;
        /// <summary>
        /// The part text is stored as given, and may be empty or null.
        /// </summary>
        public readonly string PartMessage;

        public IrcPartEventArgs(string fullNick, string channel, string partMessage)
        {
            FullNick    = fullNick;
            Channel     = channel;
            PartMessage = partMessage;
        }
    }
    #endregion
    // IrcKickEvent, raised when a user is kicked from a channel
    #region Kick event
    public class IrcKickEventArgs : EventArgs
    {
        public readonly string FullNick;
        public readonly string Channel;
        /// <summary>
        /// Two different nick forms: FullNick full and TargetShortNick short. The channel is a name
        /// string.
        /// </summary>
        public readonly string TargetShortNick;
        public readonly string KickMessage;

        public IrcKickEventArgs(string fullNick, string channel, string targetShortNick, string kickMessage)
        {
            FullNick        = fullNick;
            Channel         = channel;
            TargetShortNick = targetShortNick;
            KickMessage     = kickMessage;
        }
    }
    #endregion
    // IrcQuitEvent, raised when a user disconnects from IRC
    #region Quit event
    public class IrcQuitEventArgs : EventArgs
    {
        public readonly string FullNick;
        /// <summary>
        /// No channel field, since a quit is not tied to one channel.
        /// </summary>
        public readonly string QuitMessage;

        public IrcQuitEventArgs(string fullNick, string quitMessage)
        {
            FullNick    = fullNick;
            QuitMessage = quitMessage;
        }
    }
    #endregion
	    // IrcOwnModeChangeEvent
	    // raised when own (visible) ownmode changes
	    #region OwnMode event
	    public class IrcOwnModeEventArgs : EventArgs
	    {
            /// <summary>
            /// Holds the caller's list reference, so later changes to that list are visible through
            /// this field.
            /// </summary>
            public readonly List<IrcSession.ModeParam> ModeParams;

            public IrcOwnModeEventArgs(List<IrcSession.ModeParam> modeParams)
		    {
			    ModeParams  = modeParams;
		    }
	    }
	    #endregion
    // IrcNamesEvent
    #region Names event
    public class IrcNamesEventArgs : EventArgs
    {
        public readonly string Channel;
        /// <summary>
        /// The array is stored as given, not copied.
        /// </summary>
        public readonly string[] Names;

        public IrcNamesEventArgs(string channel, string[] names)
        {
            Channel = channel;
            Names   = names;
        }
    }
    #endregion
    // IrcChannelModeEvent, raised when a channel mode change is received
    #region ChannelMode event
    public class IrcChannelModeEventArgs : EventArgs
    {
        public readonly string FullNick;
        public readonly string Channel;
        /// <summary>
        /// Like the own-mode event, with the acting nick and channel added; the list is shared by
        /// reference.
        /// </summary>
        public readonly List<IrcSession.ModeParam> ModeParams;

        public IrcChannelModeEventArgs (string fullNick, string channel, List<IrcSession.ModeParam> modeParams)
        {
            FullNick    = fullNick;
            Channel     = channel;
            ModeParams  = modeParams;
        }
    }
    #endregion
    // IrcConnectStateEvent
    // raised when a the clients connect state has changed (i.e. from connecting to connected)
    #region ConnectStateChanged event
    public class IrcConnectStateChangedEventArgs : EventArgs
    {
        public readonly IrcSession.ConnectState ConnState;
        /// <summary>
        /// Param is a free-form string whose meaning depends on ConnState.
        /// </summary>
        public readonly string Param;

        public IrcConnectStateChangedEventArgs(IrcSession.ConnectState connState, string param)
        {
            ConnState   = connState;
            Param       = param;
        }
    }
    #endregion
    // IrcDisconnectedEvent
    // raised when the clients connection to the irc gets lost
    #region Disconnected event
    public class IrcDisconnectedEventArgs : EventArgs
    {
        /// <summary>
        /// The socket error code from System.Net.Sockets, with Message as accompanying text.
        /// </summary>
        public readonly SocketError SockErr;
        public readonly string Message;

        public IrcDisconnectedEventArgs(SocketError sockErr, string message)
        {
            SockErr = sockErr;
            Message = message;
        }
    }
    #endregion
    // IrcLagCheckEvent
    // raised when the client has checked how slow you lag
    #region LagCheck event
    public class IrcLagCheckEventArgs : EventArgs
    {
        /// <summary>
        /// A plain integer; no unit is fixed here.
        /// </summary>
        public readonly int Lag;

        public IrcLagCheckEventArgs(int lag)
        {
            Lag = lag;
        }
    }
    #endregion
    // IrcTopicEvent
    // raised when the topic of a channel is received
    #region Topic event
    public class IrcTopicEventArgs : EventArgs
    {
        public readonly string Channel;
        public readonly string Topic;

        public IrcTopicEventArgs(string channel, string topic)
        {
            Channel = channel;
            Topic   = topic;
        }
    }
    #endregion
    // IrcTopicWhoTimeEvent, raised when info about the topic (who created it and when) is received
    #region TopicWhoTime event
    public class IrcTopicWhoTimeEventArgs : EventArgs
    {
        public readonly string Channel;
        public readonly string CreatedBy;
        /// <summary>
        /// Creator and creation time as separate fields, unlike the topic-changed event, which
        /// carries the new text.
        /// </summary>
        public readonly DateTime CreatedAt;

        public IrcTopicWhoTimeEventArgs(string channel, string createdBy, DateTime createdAt)
        {
            Channel     = channel;
            CreatedBy   = createdBy;
            CreatedAt   = createdAt;
        }
    }
    #endregion
    // IrcTopicChangeEvent, raised when the topic of a channel is changed
    #region TopicChange event
    public class IrcTopicChangedEventArgs : EventArgs
    {
        public readonly string FullNick;
        public readonly string Channel;
        public readonly string Topic;
        
        public IrcTopicChangedEventArgs(string fullNick, string channel, string topic)
        {
            FullNick    = fullNick;
            Channel     = channel;
            Topic       = topic;
        }
    }
    #endregion
    // IrcChannelModesEvent, raised when a list of all channelmodes of the channel are received, see RFC 2812 "324 RPL_CHANNELMODEIS"
    #region ChannelModes event
    public class IrcChannelModesEventArgs : EventArgs
    {
        public readonly string Channel;
        /// <summary>
        /// The modes arrive as one unparsed string, unlike the ModeParams lists of the mode-change
        /// events.
        /// </summary>
        public readonly string Modes;

        public IrcChannelModesEventArgs(string channel, string modes)
        {
            Channel = channel;
            Modes   = modes;
        }
    }
    #endregion
    // IrcEventEvent, raised when a new line is received from the server
    #region Event (Incoming IRC traffic) event
    public class IrcEventEventArgs : EventArgs
    {
        public readonly string RawLine;
        public readonly string Prefix;
        public readonly string Command;
        public readonly Numerics MessageNumeric;     // undefined if -1 !
        /// <summary>
        /// The tokens of the parsed line, kept alongside the raw line so subscribers can use
        /// either.
        /// </summary>
        public readonly StringCollection MessageTokens;
        public readonly string MessageText;          // group numeric+command+following params
        public readonly string MessageParamString;   // all params together in one string

        public IrcEventEventArgs(string rawline, string prefix, string command, Numerics messageNumeric, StringCollection messageTokens, string messageText, string messageParamString)
        {
            RawLine = rawline;
            Prefix  = prefix;
            Command = command;
            MessageNumeric = messageNumeric;
            MessageTokens = messageTokens;
            MessageText = messageText;
            MessageParamString = messageParamString;
        }
    }
    #endregion
    // IrcErrorEvent
    #region Error event
    public class IrcErrorEventArgs : EventArgs
    {
        /// <summary>
        /// IrcError classifies the failure; Exception and the strings are independent and
        /// unchecked.
        /// </summary>
        public readonly IrcSession.IrcError IrcError;
        public readonly string Param;
        public readonly string Message;
        public readonly Exception Exception;
        public readonly string EventMessage;
        
        public IrcErrorEventArgs(IrcSession.IrcError ircError, string param, string message, Exception exception, string eventMessage)
        {
            IrcError    = ircError;
            Param       = param;
            Message     = message;
            Exception   = exception;
            EventMessage= eventMessage;
        }
    }
    #endregion
    #region AuthFinished event
    public class IrcAuthFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// Only the outcome is reported, with no reason.
        /// </summary>
        public readonly bool Success;

        public IrcAuthFinishedEventArgs(bool success)
        {
            Success = success;
        }
    }
    #endregion

    #region NickinUse event
    public class IrcNickInUseEventArgs : EventArgs
    {
        /// <summary>
        /// The nick string as passed by the raiser.
        /// </summary>
        public readonly string Nick;

        public IrcNickInUseEventArgs(string nick)
        {
            Nick = nick;
        }
    }
    #endregion
    #region ServerTimeZone event
    public class IrcServerTimeZoneEventArgs : EventArgs
    {
        /// <summary>
        /// An integer offset; its unit is not fixed by this type.
        /// </summary>
        public readonly int TimeZoneOffset;

        public IrcServerTimeZoneEventArgs(int timeZoneOffset)
        {
            TimeZoneOffset = timeZoneOffset;
        }
    }
    #endregion
    #region Whois Replys raw 311,312,317,319
    /// <summary>
    /// One type serves every whois reply kind; the Type string tells them apart.
    /// </summary>
    public class WhoisReplyEventArgs : EventArgs
	    {
		    public readonly string	Nick;
		    public readonly string	Type;
		    public readonly string	Message;
		    
		    public WhoisReplyEventArgs(string nick, string type,
							    string message)
		    {
			    Nick	= nick;
			    Type	= type;
			    Message	= message;
		    }
	    }
	    #endregion
    #endregion EventHandlers and -Args
}
