/*
 * Checks that PingDataCollector's range queries look only at the newest values. After 30, 10 and
 * 20 are added, a range of 3 covers all three values (max 30, min 10), and a range of 1 covers
 * only the last one (20).
 */
using System.Drawing;
using BrideLin.Common.Components;
using NUnit.Framework;

namespace BrideLin.Tests
{
    [TestFixture]
    public class PingGraphTests
    {
        [Test]
        public void MaxAndMinCoverTheLastRangeValues()
        {
            PingDataCollector collector = new PingDataCollector(Color.Red);
            foreach (uint lag in new uint[] { 30, 10, 20 })
                collector.AddData(lag);

            Assert.AreEqual(30, collector.GetMaxInRange(3));
            Assert.AreEqual(10, collector.GetMinInRange(3));
            Assert.AreEqual(20, collector.GetMinInRange(1));
        }
    }
}
