/*
 * Holds one visual theme for a chat client: fonts and colors for the main window, chat window,
 * nick list, tree view, input box, ping graph and splitters, plus per-prefix colors, per-event
 * format strings and named icon images. Clear puts in built-in defaults. LoadFromXml calls Clear
 * first and then overwrites from a style XML node. SaveToXmlNode writes the same element layout
 * back, so a saved node can be read again by LoadFromXml. Assign and Clone copy every setting
 * between instances, but the Font, Image and Prefix objects are shared by reference rather than
 * duplicated.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.IO;
using System.Globalization;
using BrideLin.Common.IRC;
using Formatting = BrideLin.Common.IRC.Formatting;

namespace BrideLin.Common.Styles
{
	/// <summary>
	/// The collections are created once per instance and only cleared and refilled afterwards, so
	/// references handed out by the collection properties stay tied to this instance.
	/// </summary>
	[Serializable]
	public class Style : System.ICloneable
	{
		/// <summary>
		/// Color entries looked up by prefix character and state through GetPrefixColor; the list
		/// may hold several entries for one character, one per state.
		/// </summary>
		List<Prefix> _prefixes = new List<Prefix>();
		/// <summary>
		/// Tree view images keyed by the name attribute of each Icon element; loading a repeated
		/// name keeps the last image read.
		/// </summary>
		Dictionary<string, Image> _treeViewIcons = new Dictionary<string, Image>();
		Dictionary<string, Image> _toolbarIcons = new Dictionary<string, Image>();
		/// <summary>
		/// Format string for each event type; LoadFromXml always adds Custom, while a style built
		/// by the constructor starts with no entries.
		/// </summary>
		Dictionary<EventTypes, string> _events = new Dictionary<EventTypes, string>();

		Guid _guid;
		string _displayName;
		string _description;
		string _author;
		string _authorMail;
		string _versionString;
		string _timestamp;
		string _group;
		int _version;

		Font _mainWindowFont;
		Color _mainWindowFontColor;
		Color _mainWindowBackgroundColor;

		Font _chatWindowFont;
		Color _chatWindowFontColor;
		Color _chatWindowBackgroundColor;
		
		Font _nickListFont;
		Color _nickListFontColor;
		Color _nickListBackgroundColor;
		
		Font _treeViewFont;
		Color _treeViewFontColor;
		Color _treeViewBackgroundColor;
		
		Font _inputBoxFont;
		Color _inputBoxFontColor;
		Color _inputBoxBackgroundColor;

		Color _pingGraphBackgroundColor;
		Color _splitterColor;

		byte _treeViewIconSize;
		byte _toolbarIconSize;

		public List<Prefix> Prefixes
		{ get { return _prefixes; } }

		public Dictionary<EventTypes, string> StyleEvents
		{ get { return _events; } }

		public Dictionary<string, Image> TreeViewIcons
		{ get { return _treeViewIcons; } }

		public Dictionary<string, Image> ToolbarIcons
		{ get { return _toolbarIcons; } }

		public Guid Guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		public string DisplayName
		{
			get { return _displayName; }
			set { _displayName = value; }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		public string Author
		{
			get { return _author; }
			set { _author = value; }
		}

		public string AuthorMail
		{
			get { return _authorMail; }
			set { _authorMail = value; }
		}

		public string VersionString
		{
			get { return _versionString; }
			set { _versionString = value; }
		}

		public string Timestamp
		{
			get { return _timestamp; }
			set { _timestamp = value; }
		}
		
		public string Group
		{
			get { return _group; }
			set { _group = value; }
		}

		public int Version
		{
			get { return _version; }
			set { _version = value; }
		}
		
		public Color MainWindowBackgroundColor
		{
			get { return _mainWindowBackgroundColor; }
			set { _mainWindowBackgroundColor = value; }
		}

		public Font MainWindowFont
		{
			get { return _mainWindowFont; }
			set { _mainWindowFont = value; }
		}

		public Color MainWindowFontColor
		{
			get { return _mainWindowFontColor; }
			set { _mainWindowFontColor = value; }
		}

		public Font ChatWindowFont
		{
			get { return _chatWindowFont; }
			set { _chatWindowFont = value; }
		}

		public Color ChatWindowFontColor
		{
			get { return _chatWindowFontColor; }
			set { _chatWindowFontColor = value; }
		}

		public Color ChatWindowBackgroundColor
		{
			get { return _chatWindowBackgroundColor; }
			set { _chatWindowBackgroundColor = value; }
		}
		
		public Font NickListFont
		{
			get { return _nickListFont; }
			set { _nickListFont = value; }
		}

		public Color NickListFontColor
		{
			get { return _nickListFontColor; }
			set { _nickListFontColor = value; }
		}

		public Color NickListBackgroundColor
		{
			get { return _nickListBackgroundColor; }
			set { _nickListBackgroundColor = value; }
		}
		
		public Font TreeViewFont
		{
			get { return _treeViewFont; }
			set { _treeViewFont = value; }
		}

		public Color TreeViewFontColor
		{
			get { return _treeViewFontColor; }
			set { _treeViewFontColor = value; }
		}

		public Color TreeViewBackgroundColor
		{
			get { return _treeViewBackgroundColor; }
			set { _treeViewBackgroundColor = value; }
		}

		public Font InputBoxFont
		{
			get { return _inputBoxFont; }
			set { _inputBoxFont = value; }
		}

		public Color InputBoxFontColor
		{
			get { return _inputBoxFontColor; }
			set { _inputBoxFontColor = value; }
		}

		public Color InputBoxBackgroundColor
		{
			get { return _inputBoxBackgroundColor; }
			set { _inputBoxBackgroundColor = value; }
		}

		public Color PingGraphBackgroundColor
		{
			get { return _pingGraphBackgroundColor; }
			set { _pingGraphBackgroundColor = value; }
		}

		public Color SplitterColor
		{
			get { return _splitterColor; }
			set { _splitterColor = value; }
		}

		/// <summary>
		/// Values below 16 are raised to 16, so setting 8 stores 16 while 32 is kept; byte limits
		/// the top to 255. Clear never resets this size, so a new Style reads 0 until it is set or
		/// loaded.
		/// </summary>
		public byte TreeViewIconSize
		{
			get { return _treeViewIconSize; }
			set
			{
				_treeViewIconSize = value;
				if (_treeViewIconSize < 16)
					_treeViewIconSize = 16;
			}
		}

		/// <summary>
		/// Clamped to at least 16 in the same way as TreeViewIconSize.
		/// </summary>
		public byte ToolbarIconSize
		{
			get { return _toolbarIconSize; }
			set
			{
				_toolbarIconSize = value;
				if (_toolbarIconSize < 16)
					_toolbarIconSize = 16;
			}
		}

		/// <summary>
		/// Parsed by name from the state attribute of each Prefix element and written back with
		/// ToString, so these names form the stored format.
		/// </summary>
		public enum PrefixStates
		{
			Normal = 0,
			Offnick = 1,
			Self = 2
		}

		/// <summary>
		/// Each name except Custom is also an element name under Events, read with Enum.Parse and
		/// written with ToString; renaming a member breaks loading of older style XML.
		/// </summary>
		public enum EventTypes
		{
			Custom = 0,
			Action,
			ChannelCtcp,
			Ctcp,
			CtcpReply,
			Error,
			HighlightAction,
			HighlightNotice,
			HighlightText,
			Information,
			Invite,
			Join,
			Kick,
			ModeAdd,
			ModeOwnAdd,
			ModeOwnRemove,
			ModeRemove,
			ModeUserAdd,
			ModeUserRemove,
			NickChange,
			Notice,
			OwnAction,
			OwnCtcp,
			OwnMsg,
			OwnNotice,
			OwnText,
			Part,
			Quit,
			ServerError,
			ServerMessage,
			Text,
			Topic,
			TopicHeading,
			TopicSet,
			Whois
		}

		/// <summary>
		/// Pairs one prefix character and state with a color; instances are shared, not copied, by
		/// Assign and Clone.
		/// </summary>
		[Serializable]
		public class Prefix
		{
			private char _prefixChar;
			private PrefixStates _prefixState;
			private Color _prefixColor;
			
			public char PrefixChar { get { return _prefixChar; } set { _prefixChar = value; } }
			public PrefixStates PrefixState { get { return _prefixState; } set { _prefixState = value; } }
			public Color PrefixColor { get { return _prefixColor; } set { _prefixColor = value; } }

			public Prefix(char prefixChar, PrefixStates prefixState, Color prefixColor)
			{
				_prefixChar = prefixChar;
				_prefixState = prefixState;
				_prefixColor = prefixColor;
			}
		}

		/// <summary>
		/// Builds a Font from the Name, Size, Bold, Underline and Italic children of a Font
		/// element; all five must be present.
		/// </summary>
		private Font fontFromXmlNode(XmlNode xmlFontNode)
		{
			FontStyle fontStyle = FontStyle.Regular;
			
			// Only the exact text "1" turns a style flag on, which matches the "1" or "0" written
			// by SaveToXmlNode; any other text leaves it off.
			if (xmlFontNode.SelectSingleNode("Bold").InnerText == "1")
				fontStyle |= FontStyle.Bold;
			if (xmlFontNode.SelectSingleNode("Underline").InnerText == "1")
				fontStyle |= FontStyle.Underline;
			if (xmlFontNode.SelectSingleNode("Italic").InnerText == "1")
				fontStyle |= FontStyle.Italic;

			// Size is parsed with the invariant culture, so "10.5" reads as ten and a half
			// whatever the machine locale; SaveToXmlNode writes it the same way.
			return new Font(xmlFontNode.SelectSingleNode("Name").InnerText,
				Convert.ToSingle(xmlFontNode.SelectSingleNode("Size").InnerText, CultureInfo.InvariantCulture), fontStyle);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public Style()
		{
			// Clear sets the Guid to empty, so the new Guid has to be assigned after it.
			Clear();
			_guid = Guid.NewGuid();
		}

		/// <summary>
		/// Resets collections, Guid, timestamp format, fonts and colors to defaults; display name,
		/// description, author, group, version and both icon sizes are not touched.
		/// </summary>
		public void Clear()
		{
			_prefixes.Clear();
			_events.Clear();
			_treeViewIcons.Clear();
			_toolbarIcons.Clear();
			// Callers that need an identity afterwards must set one; the constructor and
			// LoadFromXml both do.
			_guid = Guid.Empty;
			_timestamp = "[$hours:$minutes:$seconds]";

			_mainWindowFont = new Font("Microsoft Sans Serif", 8.0F, FontStyle.Regular);
			_mainWindowFontColor = Color.FromKnownColor(KnownColor.ControlText);
			_mainWindowBackgroundColor = Color.FromKnownColor(KnownColor.Control);
			_pingGraphBackgroundColor = Color.FromKnownColor(KnownColor.Black);
			_splitterColor = Color.FromArgb(192, 128, 0);

			_chatWindowFont = new Font("Tahoma", 10.0F, FontStyle.Regular);
			_chatWindowFontColor = Color.FromKnownColor(KnownColor.White);
			_chatWindowBackgroundColor = Color.FromKnownColor(KnownColor.Black);

			_nickListFont = new Font("Fixedsys", 10.0F, FontStyle.Regular);
			_nickListFontColor = Color.FromKnownColor(KnownColor.White);
			_nickListBackgroundColor = Color.FromArgb(128, 64, 0);
			
			_treeViewFont = new Font("Fixedsys", 9.0F, FontStyle.Regular);
			_treeViewFontColor = Color.FromKnownColor(KnownColor.White);
			_treeViewBackgroundColor = Color.FromKnownColor(KnownColor.Black);

			_inputBoxFont = new Font("Tahoma", 10.0F, FontStyle.Regular);
			_inputBoxFontColor = Color.FromKnownColor(KnownColor.White);
			_inputBoxBackgroundColor = Color.FromArgb(128, 64, 0);
		}

		/// <summary>
		/// Linear search that returns the color of the first entry matching both character and
		/// state. For example, with only an entry for '@' in state Self, asking for '@' in state
		/// Normal returns Color.Empty.
		/// </summary>
		public Color GetPrefixColor(char prefixChar, PrefixStates prefixState)
		{
			foreach (Prefix prefix in _prefixes)
				if (prefix.PrefixChar == prefixChar && prefix.PrefixState == prefixState)
					return prefix.PrefixColor;

			return Color.Empty;
		}

		/// <summary>
		/// Reads a style element: guid attribute, metadata children, then the Prefixes, Events and
		/// WindowStyles sections. Anything not in the XML keeps the Clear default.
		/// </summary>
		public void LoadFromXml(XmlNode xmlStyleNode)
		{
			Clear();

			// Only an element with no attributes at all fails here; the guid attribute is then
			// read by name.
			if (xmlStyleNode.Attributes.Count == 0)
				throw new Exception("GUID attribute not found");
			
			// new Guid accepts the hyphenated form written by SaveToXmlNode.
			_guid = new Guid(xmlStyleNode.Attributes["guid"].InnerText);

			// Unknown child names fall through the switch, so the section elements handled below
			// are not treated as metadata here.
			foreach (XmlNode xmlChildNode in xmlStyleNode.ChildNodes)
			{
				switch (xmlChildNode.Name)
				{
					case "DisplayName":
						_displayName = xmlChildNode.InnerText;
						break;
					case "Description":
						_description = xmlChildNode.InnerText;
						break;
					case "Author":
						_author = xmlChildNode.InnerText;
						break;
					case "AuthorMail":
						_authorMail = xmlChildNode.InnerText;
						break;
					case "VersionString":
						_versionString = xmlChildNode.InnerText;
						break;
					case "Version":
						// Version is parsed as an integer; text that is not a number makes the
						// whole load throw after Clear has already run.
						_version = Convert.ToInt32(xmlChildNode.InnerText);
						break;
					case "Timestamp":
						_timestamp = xmlChildNode.InnerText;
						break;
					case "Group":
						_group = xmlChildNode.InnerText;
						break;
				}
			}

			PrefixStates prefixState;

			// The Prefixes, Events and WindowStyles sections must each exist, since their child
			// lists are read without a presence check.
			foreach (XmlNode xmlPrefixNode in xmlStyleNode.SelectSingleNode("Prefixes").ChildNodes)
			{
				// A prefix needs both the state and char attributes; elements with fewer than two
				// attributes are passed over.
				if (xmlPrefixNode.Attributes.Count < 2)
					continue;

				// Enum.Parse is case-sensitive here, so the state text must match a PrefixStates
				// name exactly, such as "Offnick".
				prefixState = (PrefixStates)Enum.Parse(typeof(PrefixStates), xmlPrefixNode.Attributes["state"].InnerText);

				// Convert.ToChar on a string needs exactly one character, so the char attribute
				// must be a single character.
				_prefixes.Add(new Prefix(Convert.ToChar(xmlPrefixNode.Attributes["char"].InnerText),
						prefixState, Formatting.IrcRgbColorToColor(xmlPrefixNode.InnerText)));
			}

			// Added before the Events section is read, so a Custom element in the XML hits a
			// duplicate key in Add, is caught below and dropped, and "$msg" stays.
			_events.Add(EventTypes.Custom, "$msg");

			// Each event is parsed on its own: an element whose name is not an EventTypes member,
			// or a repeated name, throws inside the try and is skipped without stopping the rest.
			foreach (XmlNode xmlEventNode in xmlStyleNode.SelectSingleNode("Events").ChildNodes)
				try
				{
					_events.Add((EventTypes)Enum.Parse(typeof(EventTypes), xmlEventNode.Name), xmlEventNode.InnerText);
				}
				catch
				{ }

			XmlNode xmlIconsNode;
			string iconName;
			MemoryStream iconImageStream;

			// The order of WindowStyle elements does not matter because each one is matched by its
			// name attribute; a name that is not listed keeps the defaults for that area.
			foreach (XmlNode xmlWindowStyleNode in xmlStyleNode.SelectSingleNode("WindowStyles").ChildNodes)
			{
				// Non-WindowStyle children and WindowStyle elements without attributes are passed
				// over.
				if (xmlWindowStyleNode.Name != "WindowStyle" || xmlWindowStyleNode.Attributes.Count == 0)
					continue;

				switch (xmlWindowStyleNode.Attributes["name"].InnerText)
				{
					// Only the background color is read for the main window; its font and font
					// color are neither loaded nor saved and keep the Clear values.
					case "MainWindow":
						_mainWindowBackgroundColor = Formatting.IrcRgbColorToColor(xmlWindowStyleNode.SelectSingleNode("BackgroundColor").InnerText);
						break;
					case "PingGraph":
						_pingGraphBackgroundColor = Formatting.IrcRgbColorToColor(xmlWindowStyleNode.SelectSingleNode("BackgroundColor").InnerText);
						break;
					case "Splitters":
						_splitterColor = Formatting.IrcRgbColorToColor(xmlWindowStyleNode.SelectSingleNode("Color").InnerText);
						break;
					// The font color comes from a Color child inside the Font element, next to the
					// font fields that fontFromXmlNode reads.
					case "ChatWindow":
						_chatWindowFontColor = Formatting.IrcRgbColorToColor(xmlWindowStyleNode.SelectSingleNode("Font").SelectSingleNode("Color").InnerText);
						_chatWindowBackgroundColor = Formatting.IrcRgbColorToColor(xmlWindowStyleNode.SelectSingleNode("BackgroundColor").InnerText);
						_chatWindowFont = fontFromXmlNode(xmlWindowStyleNode.SelectSingleNode("Font"));
						break;
					case "TreeView":
						_treeViewFontColor = Formatting.IrcRgbColorToColor(xmlWindowStyleNode.SelectSingleNode("Font").SelectSingleNode("Color").InnerText);
						_treeViewBackgroundColor = Formatting.IrcRgbColorToColor(xmlWindowStyleNode.SelectSingleNode("BackgroundColor").InnerText);
						_treeViewFont = fontFromXmlNode(xmlWindowStyleNode.SelectSingleNode("Font"));
						// Each read below sits in a try, so a missing Icons element leaves
						// defaults instead of aborting the load.
						xmlIconsNode = xmlWindowStyleNode.SelectSingleNode("Icons");
						try
						{
							// Assigned to the field directly, so the 16 minimum of the
							// TreeViewIconSize setter does not apply to loaded values.
							_treeViewIconSize = Convert.ToByte(xmlIconsNode.Attributes["size"].InnerText);
						}
						catch
						{
							// A missing Icons element, missing size attribute or value outside 0
							// to 255 falls back to 24 for the tree view.
							_treeViewIconSize = 24;
						}

						// One try covers the whole icon loop, so the first icon that fails stops
						// the rest; icons added before it are kept.
						try
						{
							foreach (XmlNode xmlIconNode in xmlIconsNode.ChildNodes)
							{
								// Empty Icon elements are skipped without touching the dictionary.
								if (xmlIconNode.InnerText == string.Empty)
									continue;

								iconName = xmlIconNode.Attributes["name"].InnerText;
								iconImageStream = new MemoryStream();

								// Icon text holds one character per image byte, the form
								// SaveToXmlNode writes; a character above 255 makes Convert.ToByte
								// throw and ends the loop.
								foreach (char iconChar in xmlIconNode.InnerText)
								{
									iconImageStream.WriteByte(Convert.ToByte(iconChar));
								}

								// The stream is rewound so Image.FromStream reads from the first
								// byte.
								iconImageStream.Position = 0;
								_treeViewIcons[iconName] = Image.FromStream(iconImageStream);
							}
						}
						catch
						{
						}
						break;
					case "Toolbar":
						xmlIconsNode = xmlWindowStyleNode.SelectSingleNode("Icons");
						try
						{
							_toolbarIconSize = Convert.ToByte(xmlIconsNode.Attributes["size"].InnerText);
						}
						catch
						{
							// Toolbar falls back to 16 rather than the 24 used for the tree view.
							_toolbarIconSize = 16;
						}

						// Same one-character-per-byte decoding and stop-on-first-failure behavior
						// as the tree view icons.
						try
						{
							foreach (XmlNode xmlIconNode in xmlIconsNode.ChildNodes)
							{
								if (xmlIconNode.InnerText == string.Empty)
									continue;

								iconName = xmlIconNode.Attributes["name"].InnerText;
								iconImageStream = new MemoryStream();

								foreach (char iconChar in xmlIconNode.InnerText)
								{
									iconImageStream.WriteByte(Convert.ToByte(iconChar));
								}

								iconImageStream.Position = 0;
								_toolbarIcons[iconName] = Image.FromStream(iconImageStream);
							}
						}
						catch
						{
						}
						break;
					case "NickList":
						_nickListFontColor = Formatting.IrcRgbColorToColor(xmlWindowStyleNode.SelectSingleNode("Font").SelectSingleNode("Color").InnerText);
						_nickListBackgroundColor = Formatting.IrcRgbColorToColor(xmlWindowStyleNode.SelectSingleNode("BackgroundColor").InnerText);
						_nickListFont = fontFromXmlNode(xmlWindowStyleNode.SelectSingleNode("Font"));
						break;
					case "InputBox":
						_inputBoxFontColor = Formatting.IrcRgbColorToColor(xmlWindowStyleNode.SelectSingleNode("Font").SelectSingleNode("Color").InnerText);
						_inputBoxBackgroundColor = Formatting.IrcRgbColorToColor(xmlWindowStyleNode.SelectSingleNode("BackgroundColor").InnerText);
						_inputBoxFont = fontFromXmlNode(xmlWindowStyleNode.SelectSingleNode("Font"));
						break;
				}
			}
		}

		/// <summary>
		/// Rewrites the given element in place as a complete style, in the layout LoadFromXml
		/// reads. The node must belong to an XmlDocument, because new elements are created through
		/// OwnerDocument.
		/// </summary>
		public void SaveToXmlNode(XmlNode xmlNode)
		{
			XmlDocument xmlDoc = xmlNode.OwnerDocument;
			// RemoveAll drops existing children and attributes, so saving twice into the same node
			// does not pile up duplicate sections.
			xmlNode.RemoveAll();

			// Written in the default hyphenated Guid form that the Guid constructor in LoadFromXml
			// accepts.
			xmlNode.Attributes.Append(xmlDoc.CreateAttribute("guid")).InnerText = _guid.ToString();

			xmlNode.AppendChild(xmlDoc.CreateElement("DisplayName")).InnerText = _displayName;
			xmlNode.AppendChild(xmlDoc.CreateElement("Description")).InnerText = _description;
			xmlNode.AppendChild(xmlDoc.CreateElement("Author")).InnerText = _author;
			xmlNode.AppendChild(xmlDoc.CreateElement("AuthorMail")).InnerText = _authorMail;
			xmlNode.AppendChild(xmlDoc.CreateElement("VersionString")).InnerText = _versionString;
			xmlNode.AppendChild(xmlDoc.CreateElement("Version")).InnerText = _version.ToString();
			xmlNode.AppendChild(xmlDoc.CreateElement("Timestamp")).InnerText = _timestamp;
			xmlNode.AppendChild(xmlDoc.CreateElement("Group")).InnerText = _group;
			
			XmlNode xmlPrefixes = xmlNode.AppendChild(xmlDoc.CreateElement("Prefixes"));
			XmlNode xmlPrefixNode;
			foreach (Prefix prefix in _prefixes)
			{
				xmlPrefixNode = xmlPrefixes.AppendChild(xmlDoc.CreateElement("Prefix"));
				xmlPrefixNode.InnerText = Formatting.ColorToIrcRgbColor(prefix.PrefixColor);
				xmlPrefixNode.Attributes.Append(xmlDoc.CreateAttribute("char")).InnerText = prefix.PrefixChar.ToString();
				xmlPrefixNode.Attributes.Append(xmlDoc.CreateAttribute("state")).InnerText = prefix.PrefixState.ToString();
			}

			XmlNode xmlEvents = xmlNode.AppendChild(xmlDoc.CreateElement("Events"));
			// Every entry is saved, Custom included; on reload the saved Custom is dropped in
			// favour of the "$msg" entry LoadFromXml adds.
			foreach (KeyValuePair<EventTypes, string> @event in _events)
				xmlEvents.AppendChild(xmlDoc.CreateElement(@event.Key.ToString())).InnerText = @event.Value;


			// Every window area is always written, even when its values equal the defaults, so a
			// reload restores all of them.
			XmlNode xmlWindowStyles = xmlNode.AppendChild(xmlDoc.CreateElement("WindowStyles"));
			XmlNode xmlWindowStyle;

			// MainWindow
			xmlWindowStyle = xmlWindowStyles.AppendChild(xmlDoc.CreateElement("WindowStyle"));
			// Only the background color is saved for the main window, matching what LoadFromXml
			// reads.
			xmlWindowStyle.Attributes.Append(xmlDoc.CreateAttribute("name")).InnerText = "MainWindow";
			xmlWindowStyle.AppendChild(xmlDoc.CreateElement("BackgroundColor")).InnerText = Formatting.ColorToIrcRgbColor(_mainWindowBackgroundColor);

			// PingGraph
			xmlWindowStyle = xmlWindowStyles.AppendChild(xmlDoc.CreateElement("WindowStyle"));
			xmlWindowStyle.Attributes.Append(xmlDoc.CreateAttribute("name")).InnerText = "PingGraph";
			xmlWindowStyle.AppendChild(xmlDoc.CreateElement("BackgroundColor")).InnerText = Formatting.ColorToIrcRgbColor(_pingGraphBackgroundColor);
			
			// Splitters
			xmlWindowStyle = xmlWindowStyles.AppendChild(xmlDoc.CreateElement("WindowStyle"));
			xmlWindowStyle.Attributes.Append(xmlDoc.CreateAttribute("name")).InnerText = "Splitters";
			xmlWindowStyle.AppendChild(xmlDoc.CreateElement("Color")).InnerText = Formatting.ColorToIrcRgbColor(_splitterColor);
			
			// ChatWindow
			xmlWindowStyle = xmlWindowStyles.AppendChild(xmlDoc.CreateElement("WindowStyle"));
			xmlWindowStyle.Attributes.Append(xmlDoc.CreateAttribute("name")).InnerText = "ChatWindow";
			// Font fields and the font color share one Font element; fontFromXmlNode ignores the
			// Color child and LoadFromXml reads it separately.
			XmlNode xmlFontNode = xmlWindowStyle.AppendChild(xmlDoc.CreateElement("Font"));
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Name")).InnerText = _chatWindowFont.Name;
			// Invariant culture keeps the decimal point a dot so fontFromXmlNode can parse it on
			// any locale.
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Size")).InnerText = _chatWindowFont.Size.ToString(CultureInfo.InvariantCulture);
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Bold")).InnerText = _chatWindowFont.Bold ? "1" : "0";
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Underline")).InnerText = _chatWindowFont.Underline ? "1" : "0";
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Italic")).InnerText = _chatWindowFont.Italic ? "1" : "0";
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Color")).InnerText = Formatting.ColorToIrcRgbColor(_chatWindowFontColor);
			xmlWindowStyle.AppendChild(xmlDoc.CreateElement("BackgroundColor")).InnerText = Formatting.ColorToIrcRgbColor(_chatWindowBackgroundColor);

			// NickList
			xmlWindowStyle = xmlWindowStyles.AppendChild(xmlDoc.CreateElement("WindowStyle"));
			xmlWindowStyle.Attributes.Append(xmlDoc.CreateAttribute("name")).InnerText = "NickList";
			xmlFontNode = xmlWindowStyle.AppendChild(xmlDoc.CreateElement("Font"));
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Name")).InnerText = _nickListFont.Name;
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Size")).InnerText = _nickListFont.Size.ToString(CultureInfo.InvariantCulture);
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Bold")).InnerText = _nickListFont.Bold ? "1" : "0";
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Underline")).InnerText = _nickListFont.Underline ? "1" : "0";
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Italic")).InnerText = _nickListFont.Italic ? "1" : "0";
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Color")).InnerText = Formatting.ColorToIrcRgbColor(_nickListFontColor);
			xmlWindowStyle.AppendChild(xmlDoc.CreateElement("BackgroundColor")).InnerText = Formatting.ColorToIrcRgbColor(_nickListBackgroundColor);

			// TreeView
			xmlWindowStyle = xmlWindowStyles.AppendChild(xmlDoc.CreateElement("WindowStyle"));
			xmlWindowStyle.Attributes.Append(xmlDoc.CreateAttribute("name")).InnerText = "TreeView";
			xmlFontNode = xmlWindowStyle.AppendChild(xmlDoc.CreateElement("Font"));
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Name")).InnerText = _treeViewFont.Name;
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Size")).InnerText = _treeViewFont.Size.ToString(CultureInfo.InvariantCulture);
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Bold")).InnerText = _treeViewFont.Bold ? "1" : "0";
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Underline")).InnerText = _treeViewFont.Underline ? "1" : "0";
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Italic")).InnerText = _treeViewFont.Italic ? "1" : "0";
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Color")).InnerText = Formatting.ColorToIrcRgbColor(_treeViewFontColor);
			xmlWindowStyle.AppendChild(xmlDoc.CreateElement("BackgroundColor")).InnerText = Formatting.ColorToIrcRgbColor(_treeViewBackgroundColor);

			// The icon size is stored as an attribute on Icons, where LoadFromXml reads it before
			// reading the Icon children.
			XmlNode xmlIcons = xmlWindowStyle.AppendChild(xmlDoc.CreateElement("Icons"));
			xmlIcons.Attributes.Append(xmlDoc.CreateAttribute("size")).InnerText = _treeViewIconSize.ToString();
			XmlNode xmlIcon;
			MemoryStream iconStream;
			string iconString;
			foreach (KeyValuePair<string, Image> treeViewIcon in _treeViewIcons)
			{
				xmlIcon = xmlIcons.AppendChild(xmlDoc.CreateElement("Icon"));
				xmlIcon.Attributes.Append(xmlDoc.CreateAttribute("name")).InnerText = treeViewIcon.Key;
				iconStream = new MemoryStream();

				// Every icon is written as PNG, whatever format it was loaded from.
				treeViewIcon.Value.Save(iconStream, System.Drawing.Imaging.ImageFormat.Png);
				iconString = string.Empty;

				// Each byte from 0 to 255 becomes one character with the same code, which
				// LoadFromXml turns back into bytes with Convert.ToByte.
				foreach (byte iconByte in iconStream.ToArray())
				{
					iconString += Convert.ToChar(iconByte);
				}
				xmlIcon.InnerText = iconString;
			}

			// Toolbar
			xmlWindowStyle = xmlWindowStyles.AppendChild(xmlDoc.CreateElement("WindowStyle"));
			xmlWindowStyle.Attributes.Append(xmlDoc.CreateAttribute("name")).InnerText = "Toolbar";
			xmlIcons = xmlWindowStyle.AppendChild(xmlDoc.CreateElement("Icons"));
			xmlIcons.Attributes.Append(xmlDoc.CreateAttribute("size")).InnerText = _toolbarIconSize.ToString();
			foreach (KeyValuePair<string, Image> toolbarIcon in _toolbarIcons)
			{
				xmlIcon = xmlIcons.AppendChild(xmlDoc.CreateElement("Icon"));
				xmlIcon.Attributes.Append(xmlDoc.CreateAttribute("name")).InnerText = toolbarIcon.Key;
				iconStream = new MemoryStream();

				toolbarIcon.Value.Save(iconStream, System.Drawing.Imaging.ImageFormat.Png);
				iconString = string.Empty;

				foreach (byte iconByte in iconStream.ToArray())
				{
					iconString += Convert.ToChar(iconByte);
				}
				xmlIcon.InnerText = iconString;
			}

			// InputBox
			xmlWindowStyle = xmlWindowStyles.AppendChild(xmlDoc.CreateElement("WindowStyle"));
			xmlWindowStyle.Attributes.Append(xmlDoc.CreateAttribute("name")).InnerText = "InputBox";
			xmlFontNode = xmlWindowStyle.AppendChild(xmlDoc.CreateElement("Font"));
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Name")).InnerText = _inputBoxFont.Name;
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Size")).InnerText = _inputBoxFont.Size.ToString(CultureInfo.InvariantCulture);
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Bold")).InnerText = _inputBoxFont.Bold ? "1" : "0";
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Underline")).InnerText = _inputBoxFont.Underline ? "1" : "0";
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Italic")).InnerText = _inputBoxFont.Italic ? "1" : "0";
			xmlFontNode.AppendChild(xmlDoc.CreateElement("Color")).InnerText = Formatting.ColorToIrcRgbColor(_inputBoxFontColor);
			xmlWindowStyle.AppendChild(xmlDoc.CreateElement("BackgroundColor")).InnerText = Formatting.ColorToIrcRgbColor(_inputBoxBackgroundColor);
		}

		/// <summary>
		/// Returns the display name, which is null for a style that was never given one or loaded.
		/// </summary>
		public override string ToString()
		{
			return _displayName;
		}

		/// <summary>
		/// Makes this instance a copy of another, Guid included. Fonts, icon images and Prefix
		/// objects become shared with the source, so changing one of those objects shows up in both
		/// styles.
		/// </summary>
		public void Assign(Style assignStyle)
		{
			// Collections are emptied first so the Add calls below cannot meet keys left over from
			// earlier content.
			_events.Clear();
			_prefixes.Clear();
			_toolbarIcons.Clear();
			_treeViewIcons.Clear();

			_displayName = assignStyle.DisplayName;
			_author = assignStyle.Author;
			_authorMail = assignStyle.AuthorMail;
			_description = assignStyle.Description;
			_group = assignStyle.Group;
			// The Guid is copied too, so both styles then report the same identity.
			_guid = assignStyle.Guid;
			_version = assignStyle.Version;
			_versionString = assignStyle.VersionString;

			_timestamp = assignStyle.Timestamp;

			_chatWindowFont = assignStyle.ChatWindowFont;
			_chatWindowFontColor = assignStyle.ChatWindowFontColor;
			_chatWindowBackgroundColor = assignStyle.ChatWindowBackgroundColor;
			_inputBoxFont = assignStyle.InputBoxFont;
			_inputBoxFontColor = assignStyle.InputBoxFontColor;
			_inputBoxBackgroundColor = assignStyle.InputBoxBackgroundColor;
      		_mainWindowBackgroundColor = assignStyle.MainWindowBackgroundColor;
			_mainWindowFont = assignStyle.MainWindowFont;
			_mainWindowFontColor = assignStyle.MainWindowFontColor;

			_nickListFont = assignStyle.NickListFont;
			_nickListFontColor = assignStyle.NickListFontColor;
			_nickListBackgroundColor = assignStyle.NickListBackgroundColor;
			_pingGraphBackgroundColor = assignStyle.PingGraphBackgroundColor;
			_splitterColor = assignStyle.SplitterColor;
			_treeViewFont = assignStyle.TreeViewFont;
			_treeViewFontColor = assignStyle.TreeViewFontColor;
			_treeViewBackgroundColor = assignStyle.TreeViewBackgroundColor;

			// Set through the fields, so the sizes are copied exactly without the 16 minimum of
			// the setters.
			_treeViewIconSize = assignStyle.TreeViewIconSize;
			_toolbarIconSize = assignStyle.ToolbarIconSize;

			foreach (KeyValuePair<EventTypes, string> @event in assignStyle.StyleEvents)
				_events.Add(@event.Key, @event.Value);
			foreach (KeyValuePair<string, Image> toolbarIcon in assignStyle.ToolbarIcons)
				_toolbarIcons.Add(toolbarIcon.Key, toolbarIcon.Value);
		
			foreach (KeyValuePair<string, Image> treeViewIcon in assignStyle.TreeViewIcons)
				_treeViewIcons.Add(treeViewIcon.Key, treeViewIcon.Value);
			
			// The same Prefix objects are added, not copies; editing a prefix color through one
			// style changes the other.
			_prefixes.AddRange(assignStyle.Prefixes);
		}

		/// <summary>
		/// Builds a new Style holding the same settings; like Assign, fonts, images and prefixes
		/// are shared rather than duplicated.
		/// </summary>
		public object Clone()
		{
			// The constructor applies Clear defaults and a fresh Guid, and the lines below then
			// overwrite them.
			Style _newStyle = new Style();

			_newStyle.DisplayName = _displayName;
			_newStyle.Author = _author;
			_newStyle.AuthorMail = _authorMail;
			_newStyle.Description = _description;
			_newStyle.Group = _group;
			// The clone keeps the source Guid instead of the fresh one from the constructor.
			_newStyle.Guid = _guid;
			_newStyle.Version = _version;
			_newStyle.VersionString = _versionString;
			_newStyle.Timestamp = _timestamp;

			_newStyle.ChatWindowFont = _chatWindowFont;
			_newStyle.ChatWindowFontColor = _chatWindowFontColor;
			_newStyle.ChatWindowBackgroundColor = _chatWindowBackgroundColor;
			_newStyle.InputBoxFont = _inputBoxFont;
			_newStyle.InputBoxFontColor = _inputBoxFontColor;
			_newStyle.InputBoxBackgroundColor = _inputBoxBackgroundColor;
			_newStyle.MainWindowBackgroundColor = _mainWindowBackgroundColor;
			_newStyle.MainWindowFont = _mainWindowFont;
			_newStyle.MainWindowFontColor = _mainWindowFontColor;

			_newStyle.NickListFont = _nickListFont;
			_newStyle.NickListFontColor = _nickListFontColor;
			_newStyle.NickListBackgroundColor = _nickListBackgroundColor;
			_newStyle.PingGraphBackgroundColor = _pingGraphBackgroundColor;
			_newStyle.SplitterColor = _splitterColor;
			_newStyle.TreeViewFont = _treeViewFont;
			_newStyle.TreeViewFontColor = _treeViewFontColor;
			_newStyle.TreeViewBackgroundColor = _treeViewBackgroundColor;

			// Copied through the property setters, so a size below 16 on the source, as
			// LoadFromXml can store, comes out as 16 on the clone.
			_newStyle.TreeViewIconSize = _treeViewIconSize;
			_newStyle.ToolbarIconSize = _toolbarIconSize;

			// The constructor left the new collections empty, so adding here cannot meet duplicate
			// keys.
			_newStyle.Prefixes.AddRange(_prefixes);

			foreach (KeyValuePair<EventTypes, string> @event in _events)
				_newStyle.StyleEvents.Add(@event.Key, @event.Value);
			foreach (KeyValuePair<string, Image> treeViewIcon in _treeViewIcons)
				_newStyle.TreeViewIcons.Add(treeViewIcon.Key, treeViewIcon.Value);
		
			foreach (KeyValuePair<string, Image> toolbarIcon in _toolbarIcons)
				_newStyle.ToolbarIcons.Add(toolbarIcon.Key, toolbarIcon.Value);

			// Returned as object for ICloneable, so callers cast it back to Style.
			return _newStyle;
		}
	}
}
