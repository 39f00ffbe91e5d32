using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BrideLin.Common.IRC
{
    /// <summary>
    /// Holds one user's nick, either as the full "nick!ident@host" form or as a short nick alone,
    /// plus the channels this nick is known to be in. The nick counts as online once it has joined
    /// a channel, and stops counting as online when its last channel is parted or it quits.
    /// </summary>
    [Serializable]
    public class Nick : ICloneable, IComparable
    {
        private IrcSession _ircSession;
        private string _fullNick;
        private string _shortNick;
        private string _ident;
        private string _host;
        private bool _isOffNick;

        // exposure
        public string Full
        {
            get { return _fullNick; }
        }

        public string Short
        {
            get { return _shortNick; }
        }

        public string Ident
        {
            get { return _ident; }
        }

        public string Host
        {
            get { return _host; }
        }

        public List<Channel> Channels
        {
            get { return _channels; }
        }

        public bool IsOffNick
        {
            get { return _isOffNick; }
            set { _isOffNick = value; }
        }

        public bool IsOnline
        {
            get { return _isOnline; }
        }

        // constructor
        public Nick(IrcSession parentIrcSession, string setNick)
        {
            _ircSession = parentIrcSession;
            SetNick(setNick);
        }


        // local private stuff

        private List<Channel> _channels = new List<Channel>();
        private bool _isOnline = false;

        /// <summary>
        /// Matches on PrefixedName exactly, with case-sensitive string equality.
        /// </summary>
        private Channel findChannel(string channelName)
        {
            foreach (Channel loopChan in _channels)
            {
                if (loopChan.PrefixedName == channelName)
                {
                    return loopChan;
                }
            }
            return null;
        }

        // local subs

        // sub to check if nick is full nick
        public static bool IsFullNick(string testNick)
        {
            // True when both '!' and '@' are present, in either order.
            return ((testNick.IndexOf('!') != -1) && (testNick.IndexOf('@') != -1));
        }

        // sub to extract a short nick from a full nick (parses full nick if necessary)
        // if fullnick is already short nick, returns fullnick
        public static string ExtractShort(string fullnick)
        {
            // With no '!', the whole string is taken as the short nick. For example, "a!b@c" gives
            // "a".
            if (fullnick.IndexOf('!') == -1)
                return fullnick;
            else
                return fullnick.Substring(0, fullnick.IndexOf('!'));
        }

        // sub to extract ident from full nick
        // if fullnick is not a full nick, this will return a zerolength string
        public static string ExtractIdent(string fullnick)
        {
            if (fullnick.IndexOf('!') == -1 ||
                fullnick.IndexOf('@') == -1)
                return "";
            else
                return fullnick.Substring(fullnick.IndexOf('!') + 1, fullnick.IndexOf('@') - fullnick.IndexOf('!') - 1);
        }

        // sub to extract host from full nick
        // if fullnick is not a full nick, this will return a zerolength strng
        public static string ExtractHost(string fullnick)
        {
            if (fullnick.IndexOf('!') == -1 ||
                fullnick.IndexOf('@') == -1)
                return "";
            else
                return fullnick.Substring(fullnick.IndexOf('@') + 1, fullnick.Length - fullnick.IndexOf('@') - 1);
        }

        // privates done

        // primary methods

        // subroutine to set nick :: either full or short. if IsFullNick(setNick) == true  then it's full
        public void SetNick(string setNick)
        {
            // Passing the full nick already stored does nothing. A short nick is compared against
            // _fullNick, so it is applied again every time.
            if (_fullNick != setNick)
            {
                if (Nick.IsFullNick(setNick))
                {
                    _fullNick = setNick;
                    _shortNick = Nick.ExtractShort(setNick);
                    _ident = Nick.ExtractIdent(setNick);
                    _host = Nick.ExtractHost(setNick);
                    // The off-nick flag is recomputed from the short nick whenever that nick
                    // changes. ChangeNick does the same.
                    _isOffNick = _ircSession.isupport.IsOffNick(_shortNick);
                }
                else
                {
                    // A short nick clears ident and host, and _fullNick stays empty until a full
                    // form is set.
                    _fullNick = "";
                    _ident = "";
                    _host = "";
                    _shortNick = setNick;
                    _isOffNick = _ircSession.isupport.IsOffNick(_shortNick);
                }
            }
        }

        // subroutine for changing nick to a new nick; ident and host are preserved; fullnick is rebuilt if _fullNick <> ""
        public void ChangeNick(string setShortNick)
        {
            if (_shortNick != setShortNick)
            {
                _shortNick = setShortNick;
                // The full form is rebuilt only when one was known. For example, "a!b@c" changed
                // to "d" becomes "d!b@c".
                if (_fullNick != "") _fullNick = _shortNick + '!' + _ident + '@' + _host;
                _isOffNick = _ircSession.isupport.IsOffNick(_shortNick);
            }
        }

        // subroutine to check if a Nick is in the specified channel
        public bool InChannel(Channel channel)
        {
            return _channels.Contains(channel);
        }

        // subroutine to check if a Nick is in the specified channel - string
        public bool InChannel(string channelName)
        {
            foreach (Channel loopChan in _channels)
            {
                if (loopChan.PrefixedName == channelName)
                {
                    return true;
                }
            }
            return false;
        }

        // subroutine to join a channel, adds it to join list and calls the IrcChannel object's JoinNick sub
        public void JoinChannel(Channel joinChannel, string modePrefixes)
        {
            // Joining the same Channel object again moves it to the end of the list. It also
            // passes the new mode prefixes to the channel.
            if (_channels.IndexOf(joinChannel) >= 0)
            {
                _channels.Remove(joinChannel);
                _channels.Add(joinChannel);
                joinChannel.JoinNick(this, modePrefixes);
                _isOnline = true;
            }
            else
            {
                // A different Channel object with the same prefixed name replaces the old entry.
                // Through JoinChannel, the list therefore keeps at most one entry per name.
                Channel findResult = findChannel(joinChannel.PrefixedName);
                if (findResult != null)
                {
                    _channels.Remove(findResult);
                }
                _channels.Add(joinChannel);
                joinChannel.JoinNick(this, modePrefixes);
                _isOnline = true;
            }
        }

        // subroutine to part a channel, removes it from joinlist and calls IrcChannel object's PartNick sub
        public void PartChannel(Channel partChannel)
        {
            if (_channels.Contains(partChannel))
                _channels.Remove(partChannel);
            // The channel's side is checked on its own, so the nick is removed from the channel
            // even if this list no longer held it.
            if (partChannel.NickInChannel(this))
                partChannel.PartNick(this);
            if (_channels.Count == 0)
                _isOnline = false;
        }

        // quit subroutine, part all the channels and set _isOnline to false;
        public void Quit()
        {
            // Iterating over a copy keeps the enumeration valid even if _channels changes while
            // channels are parted.
            List<Channel> quitList = new List<Channel>(_channels);
            foreach (Channel loopChan in quitList)
                loopChan.PartNick(this);
            _channels.Clear();
            _isOnline = false;
        }

        #region ICloneable Members

        public object Clone()
        {
            // Rebuilding from the full form reparses ident and host. The clone's list is new but
            // holds the same Channel objects. The channels are not told about the clone, and its
            // online flag starts false.
            Nick clonedNick = new Nick(_ircSession, _fullNick != "" ? _fullNick : _shortNick);
            foreach (Channel loopChan in _channels)
                clonedNick.Channels.Add(loopChan);
            return clonedNick;
        }

        #endregion

        #region IComparable Members

        public int CompareTo(object obj)
        {
            // Nicks are ordered by short nick using culture-sensitive string comparison.
            return _shortNick.CompareTo((obj as Nick).Short);
        }

        #endregion

        public override string ToString()
        {
            return _shortNick;
        }
    }
}
