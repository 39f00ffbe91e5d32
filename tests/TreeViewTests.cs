/*
 * Tests eXircTreeview with two root nodes, Status and #lobby, in a shown 300×300 form. It covers
 * selection, replacing a root by its text, dragging a node out as a FloatingItem and dropping it
 * back, hit-testing a custom icon area after a node's text, and the background image after a
 * resize. Node positions come from each node's X, Y, Height and text metrics, so the form is shown
 * and the message loop pumped before any test runs.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BrideLin.Common;
using BrideLin.Common.Components;
using BrideLin.Resources;
using NUnit.Framework;

namespace BrideLin.Tests
{
    [TestFixture]
    [Apartment(System.Threading.ApartmentState.STA)]
    public class TreeViewTests
    {
        private Form _form;
        private eXircTreeview _tree;
        private eXircTreeNode _status;
        private eXircTreeNode _lobby;

        [SetUp]
        public void SetUp()
        {
            // Registers the image that the icon test's custom area refers to by the key "Icon".
            ImageProvider.Instance["Icon"] = new Bitmap(16, 16);
            _form = new Form { ClientSize = new Size(300, 300) };
            // The background test relies on the Center layout set here.
            _tree = new eXircTreeview { Dock = DockStyle.Fill, BackgroundImageLayout = ImageLayout.Center };
            _form.Controls.Add(_tree);
            _status = _tree.AddRoot("Status", null);
            _lobby = _tree.AddRoot("#lobby", null);
            _form.Show();
            Application.DoEvents();
        }

        [TearDown]
        public void TearDown()
        {
            _form.Dispose();
        }

        [Test]
        public void SelectingTheSelectedNodeAgainKeepsItSelected()
        {
            _tree.Selected = _lobby;
            // Selecting the already selected node must not toggle it off.
            _tree.Selected = _lobby;

            Assert.IsTrue(_lobby.Selected);
            Assert.AreSame(_lobby, _tree.Selected);
        }

        [Test]
        public void ReplacingARootNodeByTextUpdatesTheNodeLists()
        {
            eXircTreeNode replacement = new eXircTreeNode("Status", null, 0);

            _tree["Status"] = replacement;

            Assert.AreSame(replacement, _tree["Status"]);
            // The replacement takes the old node's place, and the order is kept.
            Assert.AreEqual(new[] { replacement, _lobby }, _tree.Items);
        }

        [Test]
        public void NodeDraggedOutAndDroppedBackStaysInTheNodeList()
        {
            // 5 pixels into the #lobby node, halfway down its height.
            Point at = new Point(_lobby.X + 5, _lobby.Y + _lobby.Height / 2);
            // Sends a Win32 left-button-down to the tree with wParam 1; lParam packs y into the
            // high 16 bits and x into the low 16 bits.
            Win32.SendMessage(_tree.Handle, 0x0201, 1, (at.Y << 16) | at.X);

            // UnCouple detaches the node into a new FloatingItem form, which must be the only one
            // open.
            _tree.UnCouple(new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0));
            FloatingItem floating = Application.OpenForms.OfType<FloatingItem>().Single();
            // Drops the floating node back at the same screen point it was pressed at.
            _tree.Couple(_lobby, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), _tree.PointToScreen(at), floating);

            // The node is back in the list, in its original place.
            Assert.AreEqual(new[] { _status, _lobby }, _tree.Items);
        }

        [Test]
        public void IconAfterTheTextIsHitAfterTheText()
        {
            _status.AddCustomArea(-1, "Icon");
            Application.DoEvents();
            string clicked = null;
            _status.CustomAreaClick = (node, key, e) => clicked = key;
            _tree.Selected = _status;
            // The x where the node's text starts: an indent for its level, then FontSize, then the
            // item spacing.
            int textStart = (_status.NodeLevel + 1) * _status.Height + (int)_status.FontSize + _tree.HorizontalItemDistance;
            int y = _status.Y + _status.Height / 2;

            // A click just inside the text must not hit the custom area.
            _status.Clicked(textStart + 1, y, new MouseEventArgs(MouseButtons.Left, 1, textStart + 1, y, 0));
            Assert.IsNull(clicked);

            // The icon area starts after the text width plus the same spacing.
            int iconStart = textStart + _status.TextLength + _tree.HorizontalItemDistance;
            _status.Clicked(iconStart + 1, y, new MouseEventArgs(MouseButtons.Left, 1, iconStart + 1, y, 0));
            Assert.AreEqual("Icon", clicked);
        }

        [Test]
        public void BackgroundImageFollowsAResize()
        {
            Bitmap red = new Bitmap(10, 10);
            using (Graphics g = Graphics.FromImage(red))
                g.Clear(Color.Red);
            _tree.BackgroundImage = red;

            _form.ClientSize = new Size(400, 400);
            Application.DoEvents();

            using (Bitmap shot = new Bitmap(400, 400))
            {
                _tree.DrawToBitmap(shot, new Rectangle(0, 0, 400, 400));
                // A 10×10 image centered in 400×400 spans x and y from 195 to 204, so the pixel at
                // (200,200) is red only if the layout followed the resize.
                Assert.AreEqual(Color.Red.ToArgb(), shot.GetPixel(200, 200).ToArgb());
            }
        }
    }
}
