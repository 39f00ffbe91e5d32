/*
 * Holds the state of one IRC channel within a session: its name split into prefix and bare name,
 * topic details, member nicks, a mode-prefix string per nick, and the channel's mode letters.
 * Channel and Nick keep each other in step: PartNick and Clear also call Nick.PartChannel, so a
 * nick's own channel membership is dropped together with the channel's entry. Mode prefixes are
 * always passed through the parent session's isupport object, so the session given to the
 * constructor must be non-null before JoinNick or any mode change. The static Formatting class
 * maps IRC color codes to colors and back, and strips formatting control characters from message
 * text.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using BrideLin.Common.Components;

namespace BrideLin.Common.IRC
{
    // class Channel; represents an IRC channel
    [Serializable]
    public class Channel : ICloneable, IComparable
    {
        #region private member

        /// <summary>
        /// Member list. JoinNick removes before adding, so a Nick that Remove considers equal
        /// appears at most once.
        /// </summary>
        private List<Nick> _nicks = new List<Nick>();
        /// <summary>
        /// Per-nick prefix string, kept in the order SortModePrefixes returns. PartNick stores ""
        /// instead of removing the key, so a parted nick still has an entry.
        /// </summary>
        private Dictionary<Nick, string> _modePrefixes = new Dictionary<Nick, string>();
        /// <summary>
        /// Channel mode letters. The setter swaps the whole list, and Clear empties whichever list
        /// is current.
        /// </summary>
        private List<char> _channelModes = new List<char>();

        // channelProperties
        private string _name; // also known as displayed name
        private string _prefix; // prefix of channelname i.e. = #
        /// <summary>
        /// Setting PrefixedName fills _prefix and _name from it; the other two are never set
        /// directly.
        /// </summary>
        private string _prefixedName; // also known as full (IRC) name

        // topicInfo
        private string _topic; // topic for this channel
        private string _topicCreatedBy; // nick which created the topic
        private DateTime _topicCreatedAt; // date topic was created

        // channelConnection
        private IrcSession _ircSession;
        #endregion

        #region public member

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public string Prefix
        {
            get
            {
                return _prefix;
            }
        }

        /// <summary>
        /// The first character becomes Prefix and the rest becomes Name, so "#chat" gives "#" and
        /// "chat", and "#" alone gives an empty Name. An empty string throws
        /// ArgumentOutOfRangeException from Substring, and null throws NullReferenceException.
        /// </summary>
        public string PrefixedName
        {
            get
            {
                return _prefixedName;
            }
            set
            {
                _prefixedName = value;
                _prefix = _prefixedName.Substring(0, 1);
                _name = _prefixedName.Substring(1, _prefixedName.Length - 1);
            }
        }

        public string Topic
        {
            get
            {
                return _topic;
            }
            set
            {
                _topic = value;
            }
        }

        public string TopicCreatedBy
        {
            get
            {
                return _topicCreatedBy;
            }
            set
            {
                _topicCreatedBy = value;
            }
        }

        public DateTime TopicCreatedAt
        {
            get
            {
                return _topicCreatedAt;
            }
            set
            {
                _topicCreatedAt = value;
            }
        }

        public IrcSession ParentIrcSession
        {
            get
            {
                return _ircSession;
            }
        }

        public List<Nick> Nicks
        {
            get
            {
                return _nicks;
            }
        }

        public Dictionary<Nick, string> ModePrefixes
        {
            get
            {
                return _modePrefixes;
            }
        }

        public List<char> ChannelModes
        {
            get
            {
                return _channelModes;
            }
            set
            {
                _channelModes = value;
            }
        }
        #endregion

        public Channel(IrcSession parentIrcSession, string channelName)
        {
            _ircSession	= parentIrcSession;
            // Assigned through the property rather than the field, so Prefix and Name are derived
            // at construction.
            PrefixedName = channelName;
        }

        #region internal member
        /// <summary>
        /// Linear scan comparing Short with ==, which is an exact, case-sensitive ordinal match.
        /// Returns the first match, or null when none matches.
        /// </summary>
        private Nick findNick( string shortNick )
        {
            foreach ( Nick n in _nicks )
            {
                if ( n.Short == shortNick ) return n;
            }
            return null;
        }

        private void SortNickList()
        {
            // Uses the IComparable ordering of Nick.
            _nicks.Sort();
        }
        #endregion

        /// <summary>
        /// Presence is decided by short name, not by reference, so a different Nick object with the
        /// same Short counts as present. A null argument gives false.
        /// </summary>
        public bool NickInChannel(Nick searchNick)
        {
            return searchNick != null && findNick( searchNick.Short ) != null;
        }

        public bool NickInChannel(string shortNick)
		{
			return findNick( shortNick) != null;
		}

        /// <summary>
        /// Remove-then-Add moves a rejoining nick to the end of the list. The prefix string is
        /// replaced, not merged, so any earlier modes are dropped.
        /// </summary>
        public void JoinNick(Nick joinNick, string modePrefixes)
        {
            _nicks.Remove(joinNick);        // no duplicates!
            _nicks.Add(joinNick);
            
            _modePrefixes[joinNick] = _ircSession.isupport.SortModePrefixes(modePrefixes);
        }

        /// <summary>
        /// Order: drop from the list, let the Nick drop this channel, then reset its prefixes to
        /// "". The InChannel check skips PartChannel when the Nick no longer lists this channel.
        /// </summary>
        public void PartNick(Nick partNick) //Remove from Nicklist AND Remove Nick from Channel object
        {
            if (_nicks.Contains(partNick)) _nicks.Remove(partNick);
            if (partNick.InChannel(this)) partNick.PartChannel(this);
            _modePrefixes[partNick] = "";
        }

        /// <summary>
        /// Appends the prefix character for the mode letter, then re-sorts the whole string. Does
        /// nothing if no member has this nick's short name.
        /// </summary>
        public void AddModeToNick(Nick nick, string mode)       //mode: "o", "v", ...
        {
            if (NickInChannel(nick))
                _modePrefixes[nick] = _ircSession.isupport.SortModePrefixes(_modePrefixes[nick] + _ircSession.isupport.ModeToPrefix(mode));
        }

        public void AddModeToNick(string shortNick, string mode)
        {
            // An unknown short name gives null from findNick, which NickInChannel rejects, so the
            // call is a no-op.
            AddModeToNick(findNick(shortNick), mode);
        }

        /// <summary>
        /// Removes only the first occurrence of the prefix character. Returns early if the nick is
        /// not a member or does not hold that prefix.
        /// </summary>
        public void RemoveModeFromNick(Nick nick, string mode)
        {
            if (!NickInChannel(nick)) return;

            string modePrefix       = _modePrefixes[nick];
            int modePrefixPos       = modePrefix.IndexOf(_ircSession.isupport.ModeToPrefix(mode));
            if (modePrefixPos < 0)  return;

            _modePrefixes[nick] = modePrefix.Remove(modePrefixPos, 1);
        }

        public void RemoveModeFromNick(string shortNick, string mode)
        {
            RemoveModeFromNick(findNick(shortNick), mode);
        }

        public object Clone()
        {
            // Only the session and name are carried over. Topic, members, prefixes and modes start
            // empty in the copy.
            return new Channel(_ircSession, _prefixedName);
        }

        public int CompareTo(object obj)
        {
            // Orders channels by full prefixed name. A non-Channel argument becomes null through
            // "as" and throws NullReferenceException.
            return _prefixedName.CompareTo((obj as Channel).PrefixedName);
        }

        /// <summary>
        /// Topic fields become "" and DateTime.MinValue rather than null. Every member is told to
        /// part, then all lists are emptied.
        /// </summary>
        public void Clear()
        {
            // Topic
            _topic              = "";
            _topicCreatedBy     = "";
            _topicCreatedAt     = DateTime.MinValue;
            // Nicks
            List<Nick> updnicks = new List<Nick>();
            // Snapshot the members first, so the loop stays valid whatever PartChannel does to
            // _nicks. The list is cleared explicitly afterwards in either case.
            foreach (Nick n in _nicks) updnicks.Add(n);
            foreach (Nick n in updnicks) n.PartChannel(this);
            _nicks.Clear();
            _modePrefixes.Clear();
            // Modes
            _channelModes.Clear();
            
        }
    }

    // Various Formatting Functions and Constants
    public static class Formatting
    {
        /// <summary>
        /// Control characters embedded in IRC text. Color is followed by decimal palette indexes;
        /// RgbColor is followed by hex RGB values in this code.
        /// </summary>
        public enum FormatCodes
        {
            Bold = '\x02',
            Color = '\x03',
            RgbColor = '\x04',
            Reset = '\x0F',
            Reverse = '\x16',
            Underline = '\x1F'
        }

        /// <summary>
        /// Left-pads to six hex digits, then reads R, G and B from consecutive pairs: "FF00"
        /// becomes "00FF00", giving R=0, G=255, B=0. Characters past the sixth are ignored, and
        /// non-hex input throws FormatException.
        /// </summary>
        public static Color IrcRgbColorToColor(String ircRgbColor)
        {
            ircRgbColor = ircRgbColor.PadLeft(6, '0');

            // build color from RBG
            byte R = Convert.ToByte(ircRgbColor.Substring(0, 2), 16);
            byte G = Convert.ToByte(ircRgbColor.Substring(2, 2), 16);
            byte B = Convert.ToByte(ircRgbColor.Substring(4, 2), 16);
            return Color.FromArgb(R, G, B);
        }

        /// <summary>
        /// Returns the palette index as a decimal string when the color matches one of the 16
        /// entries, otherwise the padded hex. For example, "FFFFFF" is white, matches index 0, and
        /// returns "0".
        /// </summary>
        public static string IrcRgbColorToIrcColor(String ircRgbColor)
        {
            ircRgbColor = ircRgbColor.PadLeft(6, '0');

            // build color from RBG
            byte R = Convert.ToByte(ircRgbColor.Substring(0, 2), 16);
            byte G = Convert.ToByte(ircRgbColor.Substring(2, 2), 16);
            byte B = Convert.ToByte(ircRgbColor.Substring(4, 2), 16);
            Color c = Color.FromArgb(R, G, B);

            // Check for basic colors
            for (byte i = 0; i < 16; i++)
                if (c.ToArgb() == IrcColorToColor(i).ToArgb()) return i.ToString();

            // nope, does not match
            return ircRgbColor;
        }

        public static string ColorToIrcRgbColor(Color color)
        {
            // Alpha is forced to 0 so ToArgb holds only the RGB bits, and the padding restores
            // leading zeros: blue (0,0,255) gives "FF", then "0000FF".
            return (Color.FromArgb(0, color.R, color.G, color.B).ToArgb().ToString("X").PadLeft(6, '0'));
        }

        /// <summary>
        /// True when the color matches none of the 16 palette entries. Matching uses ToArgb, so
        /// alpha counts: a palette color with a different alpha is treated as RGB.
        /// </summary>
        public static bool IsRgbCode(Color color)
        {
            for (byte i = 0; i < 16; i++)
                if (color.ToArgb() == IrcColorToColor(i).ToArgb())
                    return false;
            return true;
        }

        public static char GetColorCodeChar(Color color)
        {
            // Palette colors get the Color code, all others the RgbColor code.
            if (IsRgbCode(color))
                return (char)FormatCodes.RgbColor;
            else
                return (char)FormatCodes.Color;
        }

        /// <summary>
        /// Palette index if one matches; otherwise six hex digits when includeRgb is set, or ""
        /// when it is not.
        /// </summary>
        public static string ColorToIrcColor(Color color, bool includeRgb)
        {
            for (byte i = 0; i < 16; i++)
                if (color.ToArgb() == IrcColorToColor(i).ToArgb())
                    return i.ToString();
            
            // nope, does not match
            if (includeRgb)
                return (Color.FromArgb(0, color.R, color.G, color.B).ToArgb().ToString("X").PadLeft(6, '0'));
            else
                return "";
        }

        /// <summary>
        /// Fixed 16-entry palette for indexes 0–15. Any other value returns Color.Empty, whose
        /// ToArgb is 0, so no palette loop above matches it.
        /// </summary>
        public static Color IrcColorToColor(byte ircColorCode)
		{
			switch(ircColorCode) 
			{
                case 0:
                    return Color.White;
                case 1:
                    return Color.Black;
                case 2:
                    return Color.FromArgb(0, 30, 130);
                case 3:
                    return Color.DarkGreen;
                case 4:
                    return Color.Red;
                case 5:
                    return Color.Maroon;
                case 6:
                    return Color.DarkOrchid;
                case 7:
                    return Color.DarkOrange;
                case 8:
                    return Color.Yellow;
                case 9:
                    return Color.Lime;
                case 10:
                    return Color.Teal;
                case 11:
                    return Color.Cyan;
                case 12:
                    return Color.FromArgb(0, 70, 255); 
                case 13:
                    return Color.HotPink;
                case 14:
                    return Color.Gray;
                case 15:
                    return Color.LightGray;
                default:
                    return Color.Empty;
            }
        }

        /// <summary>
        /// Drops the bold, underline, reverse and reset characters, and each color code together
        /// with the digits and comma that belong to it. All other characters are kept in order.
        /// </summary>
        public static String StripCodes(String messageLine)
		{
			// Capacity and maximum capacity equal the input length, which is enough because
			// characters are only ever removed.
			StringBuilder line = new StringBuilder(messageLine.Length, messageLine.Length);
			
			String skip				= ((char)FormatCodes.Bold).ToString() 
										+ ((char)FormatCodes.Underline).ToString() 
										+ ((char)FormatCodes.Reverse).ToString()
										+ ((char)FormatCodes.Reset).ToString();

			for(int i = 0; i < messageLine.Length; i++) 
			{
				char c				= messageLine[i];
				int j;
				if(skip.Contains(c.ToString())) 
				{
					continue;
				}
				switch (c) 
				{
					case (char)FormatCodes.Color: //Colorcode
						String fg		= "";			//ForegroundColor
						String bg		= "";			//BackgroundColor
						bool isColor	= false;		//changing to background?
						for (j = i + 1; j < messageLine.Length; j++) 
						{	//Do I have chars left to read?
							char d		= messageLine[j];
							if(d >= '0' && d <= '9') 
							{
								if(!isColor) 
								{	//Setting Color
									if(fg.Length < 2) 
									{	//only 2 numbers long
										// Digits are taken while the value stays below 16, up to
										// two digits. "\x0312hi" keeps "hi". "\x0345" takes "4"
										// only, because "45" is 16 or more, so "5" stays in the
										// text. "\x0305" takes both digits, because "05" is 5.
										if(Convert.ToByte(fg + d) < 16)
											fg += d;
										else
											break;//thats it
									}
									else
										break;//thats it
								}
								else
								{	//Setting Backgroundcolor
									if(bg.Length < 2) 
									{	//only 2 numbers long
										if(Convert.ToByte(bg + d) < 16)
											bg += d;
										else
											break;//thats it
									}
									else
										break;//thats it
								}
							}
							else if(d == ',') 
							{		//we will read the backgroundColor now
								// A second comma ends the code; the first one switches reading to
								// the background color.
								if(isColor) 
									break;	//we hav read a comma twice... END
								else
									isColor = true;
							}
							else
							{		//Char not 0 - 9 or ','
								break;
							}
						}
						// Points i at the last consumed character, so the loop's i++ resumes at
						// the first unconsumed one. At end of input j equals Length, and the loop
						// ends.
						i = j - 1;
						// A comma with no background digits after it is not part of the code, so i
						// steps back one more and the comma is output. For "\x034,x", fg is "4"
						// and the comma at index 2 is kept.
						if (bg.Length == 0 && isColor) 
							i--;
						break;
                    case (char)FormatCodes.RgbColor: // Color Code RGB - BEGIN
						String fgBlueHex		= "";			//ForegroundColor
						String bgBlueHex		= "";			//BackgroundColor
						bool isColorBlueHex		= false;		//changing to background?
						for (j = i + 1; j < messageLine.Length; j++) 
						{	//Do I have chars left to read?
							char d		= messageLine[j];
							// Same scheme as the decimal color, but with up to six uppercase hex
							// digits per part and no value limit. A lowercase hex letter ends the
							// code and is kept as text.
							if((d >= '0' && d <= '9') || (d >= 'A' && d <= 'F'))
							{
								if(!isColorBlueHex) 
								{	//Setting Color
									if(fgBlueHex.Length < 6) 
									{	//only 6 hexadecimal numbers long
										fgBlueHex += d;
									}
									else
										break;//thats it
								}
								else
								{	//Setting Backgroundcolor
									if(bgBlueHex.Length < 6) 
									{	//only 6 hexadecimal numbers long
										bgBlueHex += d;
									}
									else
										break;//thats it
								}
							}
							else if(d == ',') 
							{		//we will read the backgroundColor now
								if(isColorBlueHex) 
									break;	//we hav read a comma twice... END
								else
									isColorBlueHex = true;
							}
							else
							{		//Char not hexadecimal or ','
								break;
							}
						}
						// Same resume and comma step-back rule as in the decimal color case above.
						i = j - 1;
						if (bgBlueHex.Length == 0 && isColorBlueHex) 
							i--;
						break;		// Color Code RGB - END
                    default:
						line.Append(c);
						break;
				}
			}
			return line.ToString();
		}
    }
}
