/*
 * Drives an Egal session end to end without a network. The IRC session runs in simulation: server
 * lines go in through receive, typed lines go in through type, and every outgoing line is captured
 * in _sent. SetUp installs a minimal style on the shared StyleManager singleton, so each chat line
 * reads as the event type name followed by its variables and can be compared as plain text.
 * TearDown resets that singleton and deletes the per-test folder. Most tests first call joinTest
 * to be in #test with a known nick list, then check chat text, tree node text, the nick list or
 * the sent lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrideLin.Common.Components;
using BrideLin.Common.Forms;
using BrideLin.Common.IRC;
using BrideLin.Common.Styles;
using BrideLin.Resources;
using NUnit.Framework;

namespace BrideLin.Tests
{
    /// <summary>
    /// Runs on an STA thread, which the WinForms forms and controls created here require.
    /// </summary>
    [TestFixture]
    [Apartment(System.Threading.ApartmentState.STA)]
    public class EgalTests
    {
        /// <summary>
        /// A fresh temporary folder for each test, holding only the Settings.xml path given to
        /// Egal; TearDown deletes it recursively.
        /// </summary>
        private string _folder;
        private Form _mainForm;
        private Egal _egal;
        /// <summary>
        /// Every line the simulated session would have sent to the server, in order; tests check
        /// its tail.
        /// </summary>
        private List<string> _sent;

        [SetUp]
        public void SetUp()
        {
            // Every event type shows its name and $msg, the messages also $nick.
            Style style = new Style { Timestamp = "", InputBoxBackgroundColor = Color.Black, NickListBackgroundColor = Color.Black, SplitterColor = Color.Gray };
            foreach (Style.EventTypes type in Enum.GetValues(typeof(Style.EventTypes)))
                style.StyleEvents[type] = type + " $msg";
            // Runs after the loop on purpose: the loop gave every type "$msg" only, and these
            // three message types are then overwritten to also carry $nick.
            foreach (Style.EventTypes type in new[] { Style.EventTypes.Text, Style.EventTypes.HighlightText, Style.EventTypes.OwnText })
                style.StyleEvents[type] = type + " $nick $msg";
            // The style is set before Egal and its windows are created, so they start with it;
            // TearDown clears it so later fixtures don't inherit it.
            StyleManager.Instance.CurrentStyle = style;

            // A Guid name keeps this folder apart from any other run's folder.
            _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(_folder);
            // The form is an MDI container because Egal opens its windows as MDI children, and
            // tests look them up in _mainForm.MdiChildren.
            _mainForm = new Form { IsMdiContainer = true, Width = 800, Height = 600 };
            // The tree view stays off the form: it paints only with the icons and background of a loaded style.
            eXircTreeview treeView = new eXircTreeview();
            PingGraph pingGraph = new PingGraph { Dock = DockStyle.Bottom };
            _mainForm.Controls.Add(pingGraph);
            // Showing the form gives child windows handles, so Application.DoEvents has their
            // messages to process.
            _mainForm.Show();
            // The root node created here is Egal's status node; its Tag later holds the status
            // window.
            _egal = new Egal(_mainForm, treeView.AddRoot("Not connected", null, "Status"), pingGraph, Path.Combine(_folder, "Settings.xml"));

            _sent = new List<string>();
            // Simulation is switched on before Connect; from then on outgoing lines arrive through
            // SimulateSend and incoming ones are injected with SimulateReceive.
            _egal.IrcSession.Simulation = true;
            _egal.IrcSession.SimulateSend += (s, e) => _sent.Add(e.Message);
            // The nick "me" matches the target of the 001 reply and the nick in joinTest's NAMES
            // list, and highlight detection looks for it.
            _egal.IrcSession.NickName = "me";
            _egal.IrcSession.Connect();
            // 001 completes registration. 005 advertises PREFIX=(qaohv)~&@%+, which ranks ~ above
            // &, @, % and +; nickList and the sorted nick list rely on that order.
            receive(":irc.example.local 001 me :Welcome",
                ":irc.example.local 005 me PREFIX=(qaohv)~&@%+ CHANTYPES=#& :are supported by this server");
        }

        [TearDown]
        public void TearDown()
        {
            // Sends QUIT through the simulated session first, then Disconnect(false) shuts the
            // session down before the form is disposed.
            _egal.IrcSession.Quit("bye");
            _egal.IrcSession.Disconnect(false);
            _mainForm.Dispose();
            StyleManager.Instance.CurrentStyle = null;
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Injects each raw server line as if it had been read from the connection. The message
        /// loop is then pumped once, so UI work posted by the handlers is done before the caller
        /// checks anything.
        /// </summary>
        private void receive(params string[] lines)
        {
            foreach (string line in lines)
                _egal.IrcSession.SimulateReceive(line);
            Application.DoEvents();
        }

        /// <summary>
        /// Simulates typing a line and pressing Enter. The target window is first made the active
        /// MDI child; KeyDownEvent is then called directly with Enter, so no real keyboard input is
        /// needed.
        /// </summary>
        private void type(Form window, IrcInputBox inputBox, string line)
        {
            _egal.ActivateMdiChild(window);
            inputBox.Text = line;
            inputBox.KeyDownEvent(inputBox, new KeyEventArgs(Keys.Enter));
            Application.DoEvents();
        }

        /// <summary>Turns the mouse wheel one notch up with the cursor at the given screen point.</summary>
        internal static void wheel(Form window, Point cursor)
        {
            // The cursor is moved first because the tests expect scrolling to depend on where the
            // cursor is, not on which handle receives the message.
            Cursor.Position = cursor;
            // wParam carries a wheel delta of 120 in its high 16 bits; lParam is 0.
            Win32.SendMessage(window.Handle, 0x020A, 120 << 16, 0);
        }

        private ChatWindow statusWindow
        {
            // The status window is kept in the Tag of Egal's root tree node.
            get { return (ChatWindow)_egal.TreeNode.Tag; }
        }

        private static string textOf(IrcChatBox chatBox)
        {
            // Each chat line is a list of runs. Joining the run texts gives the visible text
            // without format codes, and the lines are joined with "\n".
            return string.Join("\n", chatBox.Lines.Select(line => string.Concat(line.Select(run => run.Text))));
        }

        private Egal.EgalChannel joinTest()
        {
            // Replays the server side of an own join: the JOIN echo, a NAMES reply with five nicks
            // (three of them prefixed) and the end marker. Single also checks that no other
            // channel exists.
            receive(":me!u@h JOIN :#test",
                ":irc.example.local 353 me = #test :bob @carol +dave ~erin me",
                ":irc.example.local 366 me #test :End of NAMES list");
            return _egal.Channels.Single();
        }

        private string nickList(Egal.EgalChannel chan)
        {
            // Lists the nicks in display order, each with its highest mode symbol under the 005
            // PREFIX ranking: erin with ~ gives "~erin", and bob with no mode gives "bob".
            return string.Join(" ", chan.Window.uxNickList.Items.Cast<Nick>()
                .Select(n => _egal.IrcSession.isupport.HighestPrefix(chan.Channel.ModePrefixes[n]) + n.Short));
        }

        [Test]
        public void OwnJoinOpensChannelWindowAndNodeWithNicksSortedByPrefix()
        {
            Egal.EgalChannel chan = joinTest();

            // The status node must find, for this window, the same node the window holds.
            Assert.AreSame(chan.Window.TreeNode, _egal.TreeNode.FindNode(chan.Window));
            Assert.AreEqual("#test", chan.Window.TreeNode.Text);
            Assert.IsTrue(chan.InChannel);
            // Prefixed nicks come first, by rank (~, @, +); the unprefixed ones follow
            // alphabetically.
            Assert.AreEqual("~erin @carol +dave bob me", nickList(chan));
        }

        [Test]
        public void ChannelMessageLandsInChannelAndOwnNickMarksHighlight()
        {
            Egal.EgalChannel chan = joinTest();
            // With the status window active, #test is in the background, so its node text counts
            // unread lines.
            _egal.ActivateMdiChild(statusWindow);

            receive(":bob!u@h PRIVMSG #test :hello all");
            Assert.That(textOf(chan.Window.uxIrcChatBox), Does.EndWith("Text bob hello all"));
            Assert.AreEqual("#test [1]", chan.Window.TreeNode.Text);

            // "Me" differs in case from the own nick "me" but still counts as a highlight. The
            // node text gains "! " and the counter rises to 2.
            receive(":bob!u@h PRIVMSG #test :hi Me, look");
            Assert.That(textOf(chan.Window.uxIrcChatBox), Does.EndWith("HighlightText bob hi Me, look"));
            Assert.AreEqual("! #test [2]", chan.Window.TreeNode.Text);
        }

        [Test]
        public void PartKickQuitAndNickUpdateNickList()
        {
            Egal.EgalChannel chan = joinTest();

            // bob parts, erin kicks dave, carol quits and erin renames. Of the five nicks, only
            // erin (keeping ~ under the new name) and me remain.
            receive(":bob!u@h PART #test :bye",
                ":erin!u@h KICK #test dave :out",
                ":carol!u@h QUIT :gone",
                ":erin!u@h NICK :erin2");

            Assert.AreEqual("~erin2 me", nickList(chan));
        }

        [Test]
        public void PrivateMessagesOpenOneQueryWindow()
        {
            receive(":bob!u@h PRIVMSG me :hi", ":bob!u@h PRIVMSG me :again");

            // Keeps only query windows among the MDI children; FindQuery returns null for any
            // other window.
            ChatWindow[] queries = _mainForm.MdiChildren.OfType<ChatWindow>().Where(w => _egal.FindQuery(w) != null).ToArray();
            Assert.AreEqual(1, queries.Length);
            Assert.AreEqual("bob", _egal.FindQuery(queries[0]).QueryNick.Short);
            // Both messages land in the same window, in the order they arrived.
            Assert.AreEqual("Text bob hi\nText bob again", textOf(queries[0].uxIrcChatBox));
        }

        [Test]
        public void PlainTextIsSentToTheChannel()
        {
            Egal.EgalChannel chan = joinTest();

            type(chan.Window, chan.Window.uxInputBox, "hello there");

            // Plain text goes out as a PRIVMSG to the channel and is also echoed locally as
            // OwnText with the own nick.
            Assert.AreEqual("PRIVMSG #test :hello there", _sent.Last());
            Assert.That(textOf(chan.Window.uxIrcChatBox), Does.EndWith("OwnText me hello there"));
        }

        [Test]
        public void JoinWithoutTargetMsgWithoutTextAndBlankCommandShowErrors()
        {
            // Three malformed inputs: /join without a channel, /msg with a target but no text, and
            // "/ " with an empty command name, which is why the third error ends right after the
            // colon.
            type(statusWindow, statusWindow.uxInputBox, "/join");
            type(statusWindow, statusWindow.uxInputBox, "/msg bob");
            type(statusWindow, statusWindow.uxInputBox, "/ ");

            Assert.That(textOf(statusWindow.uxIrcChatBox), Does.EndWith("Error No target specified.\nError No text specified.\nError Unknown command: "));
            // A line of spaces only is not recognised as a command.
            Assert.IsFalse(new ScriptEngine(_egal).Process("   ").FoundCommand);
        }

        [Test]
        public void MeNoticeAndQuerySendTheirMessages()
        {
            Egal.EgalChannel chan = joinTest();

            type(chan.Window, chan.Window.uxInputBox, "/me waves");
            type(chan.Window, chan.Window.uxInputBox, "/notice bob psst");
            type(chan.Window, chan.Window.uxInputBox, "/query carol hey there");

            // /me wraps ACTION between \x01 bytes; the literal is split because C# would otherwise
            // read "\x01AC" as one hex escape. /notice sends NOTICE, and /query sends a PRIVMSG to
            // the nick.
            Assert.AreEqual(new[] { "PRIVMSG #test :\x01" + "ACTION waves\x01", "NOTICE bob :psst", "PRIVMSG carol :hey there" }, _sent.Skip(_sent.Count - 3));
            // /query also opens a query window and makes it the active window.
            Assert.AreSame(_mainForm.MdiChildren.OfType<ChatWindow>().Single(w => _egal.FindQuery(w) != null), _egal.ActiveWindow);
        }

        [Test]
        public void HopPartsAndRejoinsIntoTheSameWindow()
        {
            Egal.EgalChannel chan = joinTest();

            // /hop first parts with a fixed reason; the JOIN is sent only after the server echoes
            // the PART.
            type(chan.Window, chan.Window.uxInputBox, "/hop");
            Assert.AreEqual("PART #test :Rejoining channel...", _sent.Last());
            receive(":me!u@h PART #test :Rejoining channel...");
            Assert.AreEqual("JOIN :#test", _sent.Last());
            receive(":me!u@h JOIN :#test");

            // The rejoin reuses the same EgalChannel and its window rather than creating new ones.
            Assert.AreSame(chan, _egal.Channels.Single());
            Assert.IsTrue(chan.InChannel);
            Assert.IsFalse(chan.Window.IsDisposed);
        }

        [Test]
        public void ClosingAChannelWindowPartsButClosingTheMainWindowLeavesTheQuitToIt()
        {
            // In the first round only the channel window is closed; after a second joinTest, the
            // main form is closed instead.
            Egal.EgalChannel closedAlone = joinTest();
            closedAlone.Window.Close();
            Egal.EgalChannel closedWithMain = joinTest();
            _mainForm.Close();
            Application.DoEvents();

            // Exactly one PART line in total: closing the channel window sent it, and closing the
            // main form added none.
            Assert.AreEqual(new[] { "PART :#test" }, _sent.Where(line => line.StartsWith("PART")));
            Assert.IsEmpty(_egal.Channels);
            // Closed windows leave StyleChanged: a new style reaches none of their controls
            StyleManager.Instance.CurrentStyle = new Style { InputBoxBackgroundColor = Color.Red, NickListBackgroundColor = Color.Red, SplitterColor = Color.Red };
            foreach (ChannelWindow window in new[] { closedAlone.Window, closedWithMain.Window })
            {
                Assert.AreNotEqual(Color.Red, window.uxInputBox.BackColor);
                Assert.AreNotEqual(Color.Red, window.uxNickList.BackColor);
            }
        }

        [Test]
        public void WheelScrollsTheChatBoxOnlyOverIt()
        {
            Egal.EgalChannel chan = joinTest();
            // A hundred lines make the content taller than the view, so the box has room to scroll
            // up.
            for (int i = 0; i < 100; i++)
                receive(":bob!u@h PRIVMSG #test :line " + i);
            IrcChatBox chatBox = chan.Window.uxIrcChatBox;
            // AutoScrollPosition.Y is zero or negative, and scrolling up moves it toward zero;
            // hence the Greater check below.
            int scrolled = chatBox.AutoScrollPosition.Y;

            // A point in the window's client area that the test treats as outside the chat box:
            // nothing may move.
            wheel(chan.Window, chan.Window.PointToScreen(new Point(5, 20)));
            Assert.AreEqual(scrolled, chatBox.AutoScrollPosition.Y);

            // The same offset, but measured inside the chat box itself.
            wheel(chan.Window, chatBox.PointToScreen(new Point(5, 20)));
            Assert.Greater(chatBox.AutoScrollPosition.Y, scrolled);
        }

        [Test]
        public void DebugWindowListsRawLines()
        {
            // /debug opens a Debug window and makes it active; raw lines received afterwards are
            // logged there.
            type(statusWindow, statusWindow.uxInputBox, "/debug");
            receive(":irc.example.local 251 me :There are 2 users");

            ChatWindow debugWindow = (ChatWindow)_egal.ActiveWindow;
            Assert.AreSame(debugWindow, _egal.TreeNode.FindNode("Debug").Tag);
            // The raw line is logged as a Custom event whose message is "<- " followed by the
            // line.
            Assert.That(textOf(debugWindow.uxIrcChatBox), Does.EndWith("Custom <- :irc.example.local 251 me :There are 2 users"));
        }
    }
}
