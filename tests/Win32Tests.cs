/*
 * Tests for Win32: a shortcut is parsed by hand from the shell-link binary layout to check that it
 * names its target, a path blocked by a file must raise IOException, and a sent left-button-down
 * message must reach the form's OnMouseDown. Each test gets a fresh temp folder, which teardown
 * deletes recursively.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BrideLin.Resources;
using NUnit.Framework;

namespace BrideLin.Tests
{
    /// <summary>
    /// Windows Forms and shell COM objects need an STA thread.
    /// </summary>
    [TestFixture]
    [Apartment(System.Threading.ApartmentState.STA)]
    public class Win32Tests
    {
        private string _folder;

        [SetUp]
        public void SetUp()
        {
            _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(_folder);
        }

        [TearDown]
        public void TearDown()
        {
            Directory.Delete(_folder, true);
        }

        [Test]
        public void CreateShortcut_WritesShellLinkNamingTarget()
        {
            string target = typeof(Win32).Assembly.Location;
            string shortcut = Path.Combine(_folder, "eXirc.mini.lnk");

            Win32.CreateShortcut(target, shortcut);

            byte[] link = File.ReadAllBytes(shortcut);
            Assert.AreEqual(0x4C, BitConverter.ToInt32(link, 0));
            Assert.AreEqual(new Guid("00021401-0000-0000-C000-000000000046"), new Guid(link.Skip(4).Take(16).ToArray()));
            // If bit 0 were set, an ID list would follow the header and move LinkInfo, so the
            // fixed offset below relies on that bit being clear.
            Assert.AreEqual(0x02, BitConverter.ToInt32(link, 20) & 0x03, "HasLinkInfo without a LinkTargetIDList");
            // With no ID list, LinkInfo starts right after the 0x4C-byte header.
            int linkInfo = 0x4C;
            Assert.AreEqual(1, BitConverter.ToInt32(link, linkInfo + 8) & 1, "VolumeIDAndLocalBasePath");
            // The offset stored at LinkInfo+16 is relative to LinkInfo, and the path is a
            // null-terminated ANSI string, hence Encoding.Default.
            int localBasePath = linkInfo + BitConverter.ToInt32(link, linkInfo + 16);
            int end = Array.IndexOf(link, (byte)0, localBasePath);
            Assert.AreEqual(target, Encoding.Default.GetString(link, localBasePath, end - localBasePath));
        }

        [Test]
        public void CreateShortcut_FolderCannotBeCreated_Throws()
        {
            string file = Path.Combine(_folder, "file");
            File.WriteAllText(file, "");

            // A file stands where a directory is needed, so creating "sub" fails.
            Assert.Catch<IOException>(() => Win32.CreateShortcut(typeof(Win32).Assembly.Location, Path.Combine(file, "sub", "x.lnk")));
        }

        [Test]
        public void SendMessage_MouseDown_ReachesOnMouseDown()
        {
            using (MouseDownForm form = new MouseDownForm())
            {
                form.Show();
                Application.DoEvents();

                // SendMessage is synchronous, so the handler has run before the assert.
                Win32.SendMessage(form.Handle, 0x0201, 0, 0);

                Assert.AreEqual(1, form.MouseDowns);
            }
        }

        private class MouseDownForm : Form
        {
            public int MouseDowns;

            protected override void OnMouseDown(MouseEventArgs e)
            {
                MouseDowns++;
                base.OnMouseDown(e);
            }
        }
    }
}
