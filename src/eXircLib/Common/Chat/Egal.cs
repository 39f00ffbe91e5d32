using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BrideLin.Common.Components;
using BrideLin.Common.IRC;
using BrideLin.Common.Styles;
using eXirc.Configuration;

namespace BrideLin.Common.Forms
{
    // SKELETON - to be completed
    public class Egal
    {
        public class EgalChannel { public Channel Channel; public ChannelWindow Window; public bool InChannel; public bool Rejoin; }
        public class EgalQuery { public ChatWindow Window; public Nick QueryNick; }
        public Egal(Form mainForm, eXircTreeNode treeNode, PingGraph pingGraph, string settingsFilename) { throw new NotImplementedException(); }
        public Settings Settings;
        public IrcSession IrcSession;
        public eXircTreeNode TreeNode;
        public bool FirstRun;
        public string VersionString { get; set; }
        public List<EgalChannel> Channels = new List<EgalChannel>();
        public Form ActiveWindow { get { return null; } }
        public EgalChannel FindChannel(ChannelWindow window) { return null; }
        public void PartChannel(string name) { }
        public void PartChannel(string name, string message) { }
        public EgalQuery ActivateQuery(string nick) { return null; }
        public EgalQuery FindQuery(ChatWindow window) { return null; }
        public void ActivateMdiChild(Form form) { }
        public void AddStyleEvent(Form window, StyleEvent e, bool notify, bool highlight) { }
        public void AddStyleEvent(StyleEvent e) { }
        public void ShowInfo(string text, Form window) { }
        public void ShowError(string text, Form window) { }
        public void ShowDebugWindow() { }
        public void SetLogo(Image image, string targetUrl) { }
        public void ExitApplication(string message) { }
    }
}
