/*
 * Feeds raw server lines into a simulated IrcSession and checks which event each reply raises and
 * how its arguments are parsed: numerics, Unix timestamps and idle durations. It also covers the
 * static time-zone helper and Nick sorting and cloning. No connection or UI is involved; each test
 * gets a new session in simulation mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrideLin.Common.IRC;
using NUnit.Framework;

namespace BrideLin.Tests
{
    [TestFixture]
    public class IrcSessionTests
    {
        private IrcSession _session;

        [SetUp]
        public void SetUp()
        {
            _session = new IrcSession();
            // Simulation lets SimulateReceive inject lines without any connection.
            _session.Simulation = true;
        }

        [Test]
        public void NumericReplyReachesItsEventWithItsNumeric()
        {
            List<IrcEventEventArgs> unhandled = new List<IrcEventEventArgs>();
            _session.UnhandledIrcEvent += (s, e) => unhandled.Add(e);
            string inUse = null;
            _session.NickInUse += (s, e) => inUse = e.Nick;

            _session.SimulateReceive(":irc.example.local 002 me :Your host is irc.example.local");
            // The first parameter of 433 is "*", because no nick is registered yet; the nick that
            // is taken is the next parameter.
            _session.SimulateReceive(":irc.example.local 433 * Taken :Nickname already in use");

            // Only 002 went unhandled; 433 was consumed by NickInUse.
            Assert.AreEqual(1, unhandled.Count);
            Assert.AreEqual((Numerics)2, unhandled[0].MessageNumeric);
            Assert.AreEqual("Taken", inUse);
        }

        [Test]
        public void TopicTimeIsConvertedFromUnixSeconds()
        {
            IrcTopicWhoTimeEventArgs topic = null;
            _session.TopicWhoTime += (s, e) => topic = e;

            _session.SimulateReceive(":irc.example.local 333 me #lobby alice 1000000000");

            Assert.AreEqual("alice", topic.CreatedBy);
            // 1000000000 seconds after 1970-01-01 UTC is 2001-09-09 01:46:40. ToUniversalTime
            // makes the check pass whether CreatedAt is local or UTC.
            Assert.AreEqual(new DateTime(2001, 9, 9, 1, 46, 40, DateTimeKind.Utc), topic.CreatedAt.ToUniversalTime());
        }

        [Test]
        public void WhoisIdleGivesDurationAndConnectTime()
        {
            Dictionary<string, string> replies = new Dictionary<string, string>();
            _session.WhoisReply += (s, e) => replies[e.Type] = e.Message;

            // 90061 = 86400 + 3600 + 60 + 1, so one of each unit.
            _session.SimulateReceive(":irc.example.local 317 me bob 90061 1000000000 :seconds idle, signon time");

            Assert.AreEqual("1 day 1 hour 1 minute 1 second", replies["Idle"]);
            DateTime connected = new DateTime(2001, 9, 9, 1, 46, 40, DateTimeKind.Utc);
            // The Connected text is the signon time in UTC, formatted with the current culture's
            // short date and long time.
            Assert.AreEqual(connected.ToShortDateString() + " - " + connected.ToLongTimeString(), replies["Connected"]);
        }

        [Test]
        public void TimeIsConvertedBetweenTimeZones()
        {
            // 12:00 with offsets 2 and 1 gives 11:00, one hour earlier, as when moving from UTC+2
            // to UTC+1.
            Assert.AreEqual(new DateTime(2020, 1, 1, 11, 0, 0), IrcSession.ConvertDateTime2AnotherTimezone(new DateTime(2020, 1, 1, 12, 0, 0), 2, 1));
        }

        [Test]
        public void NicksKnownByShortNameCloneAndSortByIt()
        {
            // The full mask "alice!a@h" reduces to the short name "alice".
            List<Nick> nicks = new List<Nick> { new Nick(_session, "carol"), new Nick(_session, "alice!a@h"), new Nick(_session, "bob") };

            nicks.Sort();

            Assert.AreEqual(new[] { "alice", "bob", "carol" }, nicks.Select(n => n.Short));
            Assert.AreEqual("bob", ((Nick)nicks[1].Clone()).Short);
        }
    }
}
