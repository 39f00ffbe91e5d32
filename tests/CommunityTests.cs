/*
 * Tests the community features: reading a URL and short name from a text block appended to an
 * executable, round-tripping community XML through Load, SaveToFile and LoadFromFile, and
 * downloading through AsyncDownloader from a local HttpListener. SetUp gives each test a fresh
 * temporary file, and TearDown deletes it. The download helper pumps Windows Forms messages while
 * it polls for the completion event.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using NUnit.Framework;
using BrideLin.Common;
using BrideLin.Common.Community;

namespace BrideLin.Tests
{
    [TestFixture]
    [Apartment(ApartmentState.STA)]
    public class CommunityTests
    {
        /// <summary>
        /// A complete community document; the tests cut it short or drop its style guid element to
        /// get the failure cases.
        /// </summary>
        private const string CommunityXml =
            "<Community><CommunityName>Example Community</CommunityName>" +
            "<IrcServerAddress>127.0.0.1</IrcServerAddress><IrcServerPort>6667</IrcServerPort>" +
            "<AutojoinChannels><Channel>#lobby</Channel><Channel>#help</Channel></AutojoinChannels>" +
            "<LogoImageUrl>http://127.0.0.1:8000/logo.png</LogoImageUrl><LogoTargetUrl>http://127.0.0.1:8000/</LogoTargetUrl>" +
            "<CommunityStyleGuid>b9d644e3-4216-4060-a39f-049b91e2bbcc</CommunityStyleGuid></Community>";

        private string _tempFile;

        [SetUp]
        public void SetUp() { _tempFile = Path.GetTempFileName(); }

        [TearDown]
        public void TearDown() { File.Delete(_tempFile); }

        /// <summary>
        /// This assembly has no appended block, which the empty-values test relies on.
        /// </summary>
        private static string ExePath { get { return typeof(CommunityExecutable).Assembly.Location; } }

        [Test]
        public void AppendedBlockIsReadFromTheEndOfTheExecutable()
        {
            // Overwrite is required because GetTempFileName already created the file; appending to
            // the copy leaves the real assembly untouched.
            File.Copy(ExePath, _tempFile, true);
            // what `echo "eXirc.mini-community http://127.0.0.1:8000/ example" >> eXirc.mini.exe` appends
            using (FileStream stream = new FileStream(_tempFile, FileMode.Append))
            {
                // The block ends in a newline, as echo writes it; the expected URL and short name
                // are its second and third space-separated fields.
                byte[] block = Encoding.ASCII.GetBytes("eXirc.mini-community http://127.0.0.1:8000/ example\n");
                stream.Write(block, 0, block.Length);
            }
            Assert.AreEqual("http://127.0.0.1:8000/", CommunityExecutable.GetCommunityUrl(_tempFile));
            Assert.AreEqual("example", CommunityExecutable.GetCommunityShortName(_tempFile));
        }

        [Test]
        public void ExecutableWithoutBlockGivesEmptyValues()
        {
            // Without a block, both getters are expected to return empty strings, not null and not
            // an exception.
            Assert.AreEqual("", CommunityExecutable.GetCommunityUrl(ExePath));
            Assert.AreEqual("", CommunityExecutable.GetCommunityShortName(ExePath));
        }

        [Test]
        public void CommunityXmlSurvivesLoadSaveAndLoadFromFile()
        {
            // A stream is loaded, saved, and read back by a second instance, so each asserted
            // field must survive the saved file format.
            CommunityConfiguration downloaded = new CommunityConfiguration();
            downloaded.Load(new MemoryStream(Encoding.UTF8.GetBytes(CommunityXml)));
            downloaded.SaveToFile(_tempFile);
            CommunityConfiguration cached = new CommunityConfiguration();
            cached.LoadFromFile(_tempFile);

            Assert.AreEqual("Example Community", cached.CommunityName);
            Assert.AreEqual("127.0.0.1", cached.IrcServerAddress);
            Assert.AreEqual(6667, cached.IrcServerPort);
            CollectionAssert.AreEqual(new[] { "#lobby", "#help" }, cached.AutojoinChannels);
            Assert.AreEqual("http://127.0.0.1:8000/logo.png", cached.LogoImageUrl);
            Assert.AreEqual("http://127.0.0.1:8000/", cached.LogoTargetUrl);
            Assert.AreEqual(new Guid("b9d644e3-4216-4060-a39f-049b91e2bbcc"), cached.CommunityStyleGuid);
        }

        [Test]
        public void MissingStyleGuidGivesEmptyGuid()
        {
            CommunityConfiguration configuration = new CommunityConfiguration();
            configuration.Load(new MemoryStream(Encoding.UTF8.GetBytes(CommunityXml.Replace("<CommunityStyleGuid>b9d644e3-4216-4060-a39f-049b91e2bbcc</CommunityStyleGuid>", ""))));
            Assert.AreEqual(Guid.Empty, configuration.CommunityStyleGuid);
        }

        [Test]
        public void MalformedCommunityXmlThrows()
        {
            // The first 60 characters are the name element plus a lone '<', which leaves the root
            // unclosed, so LoadFromFile must surface an XmlException.
            File.WriteAllText(_tempFile, CommunityXml.Substring(0, 60));
            Assert.Throws<XmlException>(delegate { new CommunityConfiguration().LoadFromFile(_tempFile); });
        }

        private static int FreePort()
        {
            // Port 0 asks the system for any free port; the listener is stopped at once so the
            // number can be given to HttpListener or left with nothing listening.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Polls for up to 10 seconds, calling DoEvents between sleeps, until DownloadCompleted
        /// stores the DownloadObject; the identifier passed in should come back in the result.
        /// </summary>
        private static DownloadObject Download(string url)
        {
            DownloadObject result = null;
            AsyncDownloader downloader = new AsyncDownloader();
            downloader.DownloadCompleted += delegate(object sender, AsyncDownloader.DownloadCompletedEventArgs e) { result = e.DownloadObject; };
            downloader.DownloadData("LogoImage", url);
            Stopwatch watch = Stopwatch.StartNew();
            while (result == null && watch.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.IsNotNull(result, "DownloadCompleted was not raised");
            return result;
        }

        [Test]
        public void DownloadDataDeliversTheBytes()
        {
            // The bytes include zero and 0xFF, so only a byte-exact transfer matches.
            byte[] content = { 0x89, 0x50, 0x4E, 0x47, 0x00, 0xFF };
            string prefix = "http://127.0.0.1:" + FreePort() + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                // Arms a single asynchronous reply that writes the bytes and closes the response;
                // it must be in place before Download starts waiting.
                listener.BeginGetContext(delegate(IAsyncResult ar)
                {
                    HttpListenerContext context = listener.EndGetContext(ar);
                    context.Response.OutputStream.Write(content, 0, content.Length);
                    context.Response.Close();
                }, null);
                DownloadObject result = Download(prefix + "logo.png");
                Assert.IsNull(result.DownloadError);
                Assert.AreEqual("LogoImage", result.Identifier);
                CollectionAssert.AreEqual(content, result.Data);
            }
            finally
            {
                listener.Close();
            }
        }

        [Test]
        public void FailingDownloadDeliversDownloadError()
        {
            // Nothing listens on the fresh port, so the download should complete with
            // DownloadError set rather than leave the helper to time out.
            DownloadObject result = Download("http://127.0.0.1:" + FreePort() + "/logo.png");
            Assert.IsNotNull(result.DownloadError);
        }
    }
}
