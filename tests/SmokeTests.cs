using NUnit.Framework;
namespace BrideLin.Tests
{
    [TestFixture]
    public class SmokeTests
    {
        [Test]
        public void Runs() { Assert.Pass(); }
    }
}
