/*
 * Starts the real MainForm against files placed in its cache folder under ApplicationData:
 * Community.xml rewritten to the test IRC port, the Styles.eXtyle stub, and a Settings.xml with
 * auto-connect off. MainForm's private _egal field, its onStyleChanged handler and its connect
 * button handler are reached by reflection. waitFor pumps the message loop until an asynchronous
 * condition holds, which the live-server test needs. TearDown undoes the style subscription,
 * disconnects, disposes every open form and deletes the three files.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BrideLin.Common.Components;
using BrideLin.Common.Forms;
using BrideLin.Common.Styles;
using BrideLin.eXircMini;
using eXirc.Configuration;
using NUnit.Framework;

namespace BrideLin.Tests
{
    /// <summary>
    /// The program as it starts: MainForm with the community files cached (the community's web server
    /// is unreachable), then a real session with the local ngircd that tests/run.sh starts.
    /// </summary>
    [TestFixture]
    [Apartment(ApartmentState.STA)]
    public class StartupTests
    {
        /// <summary>
        /// The port comes from EXIRC_TEST_IRC_PORT and defaults to 6667, the port written in the
        /// stub Community.xml.
        /// </summary>
        private static readonly int IrcPort = int.Parse(Environment.GetEnvironmentVariable("EXIRC_TEST_IRC_PORT") ?? "6667");
        private string _cacheFolder;
        private MainForm _mainForm;

        /// <summary>
        /// Walks up from the test output directory until stubs/community/&lt;name&gt; exists, so
        /// the stubs are found at any build output depth.
        /// </summary>
        private static string stubFile(string name)
        {
            DirectoryInfo dir = new DirectoryInfo(TestContext.CurrentContext.TestDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "stubs", "community", name)))
                dir = dir.Parent;
            return Path.Combine(dir.FullName, "stubs", "community", name);
        }

        private Egal egal
        {
            // Reads MainForm's private field by reflection on every access.
            get { return (Egal)typeof(MainForm).GetField("_egal", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_mainForm); }
        }

        [SetUp]
        public void SetUp()
        {
            // The executable under test carries no community block: its cache folder is the product's folder.
            _cacheFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "eXirc.mini");
            Directory.CreateDirectory(_cacheFolder);
            // Replaces the ">6667<" element text with the actual port; with the default port the
            // file is unchanged.
            File.WriteAllText(Path.Combine(_cacheFolder, "Community.xml"), File.ReadAllText(stubFile("Community.xml")).Replace(">6667<", ">" + IrcPort + "<"));
            // Overwrites any copy left from an earlier run.
            File.Copy(stubFile("Styles.eXtyle"), Path.Combine(_cacheFolder, "Styles.eXtyle"), true);
            Settings settings = new Settings();
            settings.Irc.NickName = "exirc";
            // With auto-connect off, the session connects only when a test triggers it.
            settings.Startup.AutoConnect = false;
            settings.Save(Path.Combine(_cacheFolder, "Settings.xml"));
            // All three files are in place before MainForm is constructed.
            _mainForm = new MainForm(false);
            _mainForm.Show();
            Application.DoEvents();
        }

        [TearDown]
        public void TearDown()
        {
            // The StyleManager singleton outlives the form. Removing a delegate equal to
            // MainForm's private onStyleChanged (same target and method) stops later style
            // changes, such as those in other fixtures, from reaching the disposed form.
            StyleManager.Instance.StyleChanged -= (StyleManager.StyleChangedEventHandler)Delegate.CreateDelegate(typeof(StyleManager.StyleChangedEventHandler), _mainForm, "onStyleChanged");
            egal.IrcSession.Disconnect(false);
            // ToArray takes a copy, because disposing forms changes OpenForms during the loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                form.Dispose();
            // Only the three files are deleted; the folder itself stays.
            File.Delete(Path.Combine(_cacheFolder, "Community.xml"));
            File.Delete(Path.Combine(_cacheFolder, "Styles.eXtyle"));
            File.Delete(Path.Combine(_cacheFolder, "Settings.xml"));
        }

        private static void waitFor(Func<bool> condition)
        {
            // Gives up after 10 seconds, checking every 20 ms with the message loop pumped in
            // between.
            DateTime timeout = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < timeout)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // The final check turns a timeout into a test failure.
            Assert.IsTrue(condition());
        }

        [Test]
        public void CachedCommunityGivesTitleServerChannelsAndStyle()
        {
            // The Guid of the default style in the stub file, so the cached style has become
            // current.
            Assert.AreEqual(new Guid("b9d644e3-4216-4060-a39f-049b91e2bbcc"), StyleManager.Instance.CurrentStyle.Guid);
            Assert.AreEqual("Example Community - eXirc.mini v0.4", _mainForm.Text);
            // Address and port come from the rewritten Community.xml.
            Assert.AreEqual("127.0.0.1", egal.IrcSession.Servers[0].Address);
            Assert.AreEqual(IrcPort, egal.IrcSession.Servers[0].Port);
            CollectionAssert.AreEqual(new[] { "#lobby", "#help" }, egal.IrcSession.AutoJoinChannels);
        }

        [Test]
        public void WheelScrollsTheTreeOnlyOverIt()
        {
            eXircTreeNode status = egal.TreeNode;
            int top = status.Y;

            // (5,5) on the main form is not over the tree, so the status node must stay where it
            // is.
            EgalTests.wheel(_mainForm, _mainForm.PointToScreen(new Point(5, 5)));
            Application.DoEvents();
            Assert.AreEqual(top, status.Y);

            // Over the tree, the wheel moves its nodes.
            EgalTests.wheel(_mainForm, status.eXircTreeview.PointToScreen(new Point(5, 5)));
            Application.DoEvents();
            Assert.AreNotEqual(top, status.Y);
        }

        [Test]
        public void ConnectsJoinsAndShowsAMessageFromAnotherClient()
        {
            // Calls the private click handler, as a click on the connect button would.
            typeof(MainForm).GetMethod("UxConnectToolButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_mainForm, new object[] { this, EventArgs.Empty });
            // Both auto-join channels must be joined before the second client speaks.
            waitFor(() => egal.Channels.Count == 2 && egal.Channels.All(c => c.InChannel));

            using (TcpClient client = new TcpClient("127.0.0.1", IrcPort))
            {
                // A second client registers with NICK and USER, joins #lobby and speaks; every IRC
                // line ends with CRLF.
                byte[] lines = Encoding.ASCII.GetBytes("NICK bob\r\nUSER bob 0 * :Bob\r\nJOIN #lobby\r\nPRIVMSG #lobby :hello from bob\r\n");
                client.GetStream().Write(lines, 0, lines.Length);
                ChannelWindow lobby = egal.Channels.Single(c => c.Channel.PrefixedName == "#lobby").Window;
                // The cached style renders the message so the line ends with "<bob> hello from
                // bob"; polling waits for it to arrive.
                waitFor(() => lobby.uxIrcChatBox.Lines.Any(line => string.Concat(line.Select(run => run.Text)).EndsWith("<bob> hello from bob")));
            }
        }
    }
}
