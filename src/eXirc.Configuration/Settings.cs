/*
 * Reads and writes application settings as an XML file, by default Settings.xml in a folder named
 * after the product under the user's application data folder. Settings owns four section objects,
 * each with Clear, LoadFromXml and SaveToXml: Load finds each section's element under the Settings
 * root and hands it over, and Save builds a new document with one element per section. Each
 * section clears itself before loading, so a missing element or section takes its Clear value,
 * which can differ from its field initializer. Save() without a name writes to the file named by
 * the last Load call.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using System.Windows.Forms;

using BrideLin.Common.IRC;

namespace eXirc.Configuration
{
    public class Settings
    {
        /// <summary>
        /// The section objects are created once and only filled in place by Load, so references to
        /// them taken earlier stay current after a reload.
        /// </summary>
        public Settings.StartupSettings Startup { get { return _startup; } }
        public Settings.MainWindowSettings MainWindow { get { return _mainWindow; } }
		public Settings.IrcSettings Irc { get { return _irc; } }
        public Settings.ChatSettings Chat { get { return _chat; } }
        
    	private StartupSettings _startup = new StartupSettings();
        private MainWindowSettings _mainWindow = new MainWindowSettings();
        private IrcSettings _irc = new IrcSettings();
        private ChatSettings _chat = new ChatSettings();

        private string _baseFolder = "";
        /// <summary>
        /// Empty until a Load call, so Save() depends on a prior Load.
        /// </summary>
        private string _lastFilename = "";

        public Settings()
        {
            // Application.ProductName comes from the entry assembly's attributes, so the folder
            // name follows the product name.
            this._baseFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.ProductName);
        }

        public void Load()
        {
            this.Load(Path.Combine(this._baseFolder, "Settings.xml"));
        }

        public void Load(string filename)
        {
            // Stored before parsing, so Save() targets this file even if the parse below throws.
            this._lastFilename = filename;
            XmlDocument xd = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            xd.XmlResolver = null;
            xd.Load(this._lastFilename);
            // A file without a Settings root leaves xmlRoot null, and the section lookups below
            // then throw NullReferenceException.
            XmlNode xmlRoot = xd.SelectSingleNode("Settings");

            // A missing section element passes null, which the section treats as "reset to Clear
            // values".
            this.Startup.LoadFromXml(xmlRoot.SelectSingleNode("Startup"));
            this.MainWindow.LoadFromXml(xmlRoot.SelectSingleNode("MainWindow"));
            this.Irc.LoadFromXml(xmlRoot.SelectSingleNode("Irc"));
            this.Chat.LoadFromXml(xmlRoot.SelectSingleNode("Chat"));
        }

        public void Save()
        {
            this.Save(this._lastFilename);
        }

        public void Save(string filename)
        {
            XmlDocument xd = new XmlDocument();
            // Starts the document with an XML declaration; the file is fully rebuilt, not merged
            // with the old one.
            xd.AppendChild(xd.CreateNode(XmlNodeType.XmlDeclaration, "", ""));
            XmlNode xmlRoot = xd.AppendChild(xd.CreateElement("Settings"));

            this.Startup.SaveToXml(xmlRoot.AppendChild(xd.CreateElement("Startup")));
            this.MainWindow.SaveToXml(xmlRoot.AppendChild(xd.CreateElement("MainWindow")));
            this.Irc.SaveToXml(xmlRoot.AppendChild(xd.CreateElement("Irc")));
            this.Chat.SaveToXml(xmlRoot.AppendChild(xd.CreateElement("Chat")));

            // Creates the settings folder when it is missing, as on a first save.
            if (!Directory.Exists(Path.GetDirectoryName(filename))) Directory.CreateDirectory(Path.GetDirectoryName(filename));
            xd.Save(filename);
        }

        private interface IXmlSettings
        {
            void Clear();
            void LoadFromXml(XmlNode xmlNode);
            void SaveToXml(XmlNode xmlNode);
        }

        public class StartupSettings : IXmlSettings
        {
            public Guid StartupStyle = Guid.Empty;
            public bool AutoConnect = true;

            /// <summary>
            /// Clear sets AutoConnect to false, so a loaded file without AutoConnect gives false,
            /// while a never-loaded instance keeps the initializer's true.
            /// </summary>
            public void Clear()
            {
                this.StartupStyle = Guid.Empty;
                this.AutoConnect = false;
            }

            public void LoadFromXml(XmlNode xmlNode)
            {
                this.Clear();
                if (xmlNode == null) return;
                foreach (XmlNode subnode in xmlNode.ChildNodes)
                {
                    switch (subnode.Name)
                    {
                        case "StartupStyle":
                            // new Guid and Convert.ToBoolean throw FormatException on bad text,
                            // and the exception leaves Settings.Load; Convert.ToBoolean accepts
                            // only "True" or "False", ignoring case.
                            this.StartupStyle = new Guid(subnode.InnerText);
                            break;
                        case "AutoConnect":
                            this.AutoConnect = Convert.ToBoolean(subnode.InnerText);
                            break;
                    }
                }
            }

            public void SaveToXml(XmlNode xmlNode)
            {
                if (xmlNode == null) return;
                XmlDocument xd = xmlNode.OwnerDocument;
                xmlNode.AppendChild(xd.CreateElement("StartupStyle")).InnerText = this.StartupStyle.ToString();
                xmlNode.AppendChild(xd.CreateElement("AutoConnect")).InnerText = this.AutoConnect.ToString();
            }
        }

        public class MainWindowSettings : IXmlSettings
        {
			public int Top = 0;
            public int Left = 0;
			public int Width = 640;
			public int Height = 480;
            public FormWindowState State = FormWindowState.Normal;

            /// <summary>
            /// State is not reset here, so a file without a State element keeps whatever State held
            /// before the load.
            /// </summary>
            public void Clear()
            {
				this.Top = 0;
				this.Left = 0;
				this.Width = 640;
				this.Height = 480;
            }

            public void LoadFromXml(XmlNode xmlNode)
            {
                this.Clear();
                if (xmlNode == null) return;
                foreach (XmlNode subnode in xmlNode.ChildNodes)
                {
                    switch (subnode.Name)
                    {
                        case "Top":
                            // TryParse writes 0 on failure, so Width "abc" leaves Width at 0, not
                            // the 640 default.
                            Int32.TryParse(subnode.InnerText, out this.Top);
                            break;
                        case "Left":
                           Int32.TryParse(subnode.InnerText, out this.Left);
                            break;
                        case "Width":
                            Int32.TryParse(subnode.InnerText, out this.Width);
                            break;
                        case "Height":
							Int32.TryParse(subnode.InnerText, out this.Height);
                            break;
						case "State":
                            // Enum.Parse also accepts numeric text such as "2"; any parse failure
                            // is swallowed and State keeps its previous value.
                            try { this.State = (FormWindowState)Enum.Parse(typeof(FormWindowState), subnode.InnerText); }
                            catch { }
                            break;
                    }
                }
            }

            public void SaveToXml(XmlNode xmlNode)
            {
                if (xmlNode == null) return;
                XmlDocument xd = xmlNode.OwnerDocument;
				xmlNode.AppendChild(xd.CreateElement("Top")).InnerText = this.Top.ToString();
				xmlNode.AppendChild(xd.CreateElement("Left")).InnerText = this.Left.ToString();
				xmlNode.AppendChild(xd.CreateElement("Width")).InnerText = this.Width.ToString();
				xmlNode.AppendChild(xd.CreateElement("Height")).InnerText = this.Height.ToString();
	            // Writes the enum name, for example "Maximized", which Enum.Parse reads back on
	            // load.
	            xmlNode.AppendChild(xd.CreateElement("State")).InnerText = this.State.ToString();
            }
        }

        public class ChatSettings : IXmlSettings
        {
            public int MaxChatLines = 5000;

            public void Clear()
            {
                this.MaxChatLines = 5000;
            }

            public void LoadFromXml(XmlNode xmlNode)
            {
                this.Clear();
                if (xmlNode == null) return;
                foreach (XmlNode subnode in xmlNode.ChildNodes)
                {
                    switch (subnode.Name)
                    {
                        case "MaxChatLines":
                            // As with the window fields, unparsable text sets MaxChatLines to 0
                            // rather than 5000.
                            Int32.TryParse(subnode.InnerText, out this.MaxChatLines);
                            break;
                    }
                }
            }

            public void SaveToXml(XmlNode xmlNode)
            {
                if (xmlNode == null) return;
                XmlDocument xd = xmlNode.OwnerDocument;
                xmlNode.AppendChild(xd.CreateElement("MaxChatLines")).InnerText = this.MaxChatLines.ToString();
            }
        }
		
		public class IrcSettings : IXmlSettings
		{
            public List<IrcServer> IrcServers = new List<IrcServer>();
			
            public string NickName = "";
            public string UserName = "exircmini";
            public string RealName = "eXirc.mini User";

            /// <summary>
            /// Unlike the initializers, Clear blanks all three names, so a loaded file lacking
            /// UserName gives "" rather than "exircmini"; it also empties the server list before
            /// servers are reloaded.
            /// </summary>
            public void Clear()
            {
                this.NickName = "";
                this.UserName = "";
                this.RealName = "";
                this.IrcServers.Clear();
            }

            public void LoadFromXml(XmlNode xmlNode)
            {
                this.Clear();
				if (xmlNode == null) return;
				foreach(XmlNode subnode in xmlNode.ChildNodes)
				{
                    switch (subnode.Name)
                    {
                        case "NickName":
                            this.NickName = subnode.InnerText;
                            break;
                        case "UserName":
                            this.UserName = subnode.InnerText;
                            break;
                        case "RealName":
                            this.RealName = subnode.InnerText;
                            break;
                        case "Servers":
                            // Each Server needs address, port and ssl attributes; a missing one
                            // throws NullReferenceException, and a port outside 0 to 65535 throws
                            // OverflowException from Convert.ToUInt16. Servers keep document
                            // order, and repeated Servers elements add to the same list.
                            foreach (XmlNode server in subnode.SelectNodes("Server")) 
                                this.IrcServers.Add(new IrcServer(server.Attributes["address"].Value, Convert.ToUInt16(server.Attributes["port"].Value), Convert.ToBoolean(server.Attributes["ssl"].Value)));
				            break;
                    }
				}
			}
			
			public void SaveToXml(XmlNode xmlNode)
			{
                if (xmlNode == null) return;
                XmlDocument xd = xmlNode.OwnerDocument;
				xmlNode.AppendChild(xd.CreateElement("NickName")).InnerText = this.NickName.ToString();
				xmlNode.AppendChild(xd.CreateElement("UserName")).InnerText = this.UserName.ToString();
				xmlNode.AppendChild(xd.CreateElement("RealName")).InnerText = this.RealName.ToString();

                // The Servers element is written even for an empty list, and loading it back then
                // yields no servers.
                XmlNode xdServers = xmlNode.AppendChild(xd.CreateElement("Servers"));
                foreach (IrcServer server in this.IrcServers)
                {
                    XmlNode xdServer = xdServers.AppendChild(xd.CreateElement("Server"));
                    // These attribute names and the True/False text from bool.ToString match what
                    // LoadFromXml reads, so servers round-trip.
                    xdServer.Attributes.Append(xd.CreateAttribute("address")).InnerText = server.Address;
                    xdServer.Attributes.Append(xd.CreateAttribute("port")).InnerText = server.Port.ToString();
                    xdServer.Attributes.Append(xd.CreateAttribute("ssl")).InnerText = server.Ssl.ToString();  
                }
			}
		}
    }
}
