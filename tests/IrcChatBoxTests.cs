/*
 * Exercises IrcChatBox on its own inside a 400×200 form. AppendLine turns IRC format codes into
 * styled runs: Lines holds one run list per appended line, and Rows one per wrapped display row.
 * MaxLines trims both lists, ScrollToEnd moves the scroll position, and TextDrawing.MeasureString
 * measures text and counts the characters that fit. Each test gets a freshly shown form, so the
 * box has a handle and a real width to wrap against.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BrideLin.Common.Components;
using BrideLin.Common.IRC;
using NUnit.Framework;

namespace BrideLin.Tests
{
    [TestFixture]
    [Apartment(System.Threading.ApartmentState.STA)]
    public class IrcChatBoxTests
    {
        private Form _form;
        private IrcChatBox _box;

        [SetUp]
        public void SetUp()
        {
            // A fixed client width of 400 gives the wrapping test a known limit.
            _form = new Form { ClientSize = new Size(400, 200) };
            _box = new IrcChatBox { Dock = DockStyle.Fill, AutoScroll = true };
            _form.Controls.Add(_box);
            _form.Show();
            // Lets layout run, so the box's ClientSize is final before any line is appended.
            Application.DoEvents();
        }

        [TearDown]
        public void TearDown()
        {
            _form.Dispose();
        }

        private static string TextOf(List<TextStyle> runs)
        {
            return string.Concat(runs.Select(r => r.Text));
        }

        [Test]
        public void FormatCodesBecomeRunsWithoutCodeCharacters()
        {
            // \x02 toggles bold. \x03 followed by "4,2" sets foreground 4 and background 2, \x0F
            // resets everything, and \x04 followed by six hex digits sets an RGB foreground. Each
            // code is a separate literal because C# \x escapes take up to four hex digits.
            _box.AppendLine("\x02" + "bold\x02 \x03" + "4,2red on blue\x0F plain \x04" + "FF8000orange");

            List<TextStyle> runs = _box.Lines[0];
            // The code characters disappear, and each change of style starts a new run.
            Assert.AreEqual(new[] { "bold", " ", "red on blue", " plain ", "orange" }, runs.Select(r => r.Text).ToArray());
            Assert.AreEqual(new[] { true, false, false, false, false }, runs.Select(r => r.TextFont.Bold).ToArray());
            // Color.Empty: drawn in the box's ForeColor / BackColor
            Assert.AreEqual(new[] { Color.Empty, Color.Empty, Color.Red, Color.Empty, Color.FromArgb(255, 128, 0) }, runs.Select(r => r.ForeColor).ToArray());
            // Only the colored run has a background; color 2 is checked through
            // Formatting.IrcColorToColor.
            Assert.AreEqual(new[] { Color.Empty, Color.Empty, Formatting.IrcColorToColor(2), Color.Empty, Color.Empty }, runs.Select(r => r.BackColor).ToArray());
        }

        [Test]
        public void LongLineWrapsAtSpacesToTheWidth()
        {
            // "word1 word2 … word60", far wider than 400 pixels.
            string text = string.Join(" ", Enumerable.Range(1, 60).Select(n => "word" + n));

            _box.AppendLine(text);

            Assert.Greater(_box.Rows.Count, 1);
            // Joining the rows with single spaces gives back the original text, so each break
            // drops exactly one space and nothing else.
            Assert.AreEqual(text, string.Join(" ", _box.Rows.Select(TextOf)));
            foreach (List<TextStyle> row in _box.Rows)
                Assert.LessOrEqual(row.Sum(r => r.Width), _box.ClientSize.Width);
        }

        [Test]
        public void MaxLinesDropsTheOldestLines()
        {
            _box.MaxLines = 3;

            for (int i = 1; i <= 5; i++)
                _box.AppendLine("line " + i);

            Assert.AreEqual(new[] { "line 3", "line 4", "line 5" }, _box.Lines.Select(TextOf).ToArray());
            // Rows are trimmed in step with Lines; each short line fills one row.
            Assert.AreEqual(new[] { "line 3", "line 4", "line 5" }, _box.Rows.Select(TextOf).ToArray());
        }

        [Test]
        public void BoldRunsOfAnItalicFontMeasureWiderAndFittingCountsTheCharactersThatFit()
        {
            _box.Font = new Font("DejaVu Sans", 12f, FontStyle.Italic);
            // runs[0] is a bold "WWWW" and runs[1] a plain "WWWW", both from the italic base font.
            _box.AppendLine("\x02" + "WWWW\x02" + "WWWW");

            List<TextStyle> runs = _box.Lines[0];
            Assert.Greater(runs[0].Width, runs[1].Width);
            using (Graphics g = _box.CreateGraphics())
            {
                int fitted;
                // Given half the width of the plain run, two of the four equal-width Ws fit.
                TextDrawing.MeasureString(g, "WWWW", false, runs[1].Width / 2, out fitted);
                Assert.AreEqual(2, fitted);
                // A width of zero fits no characters.
                TextDrawing.MeasureString(g, "WWWW", false, 0, out fitted);
                Assert.AreEqual(0, fitted);
            }
        }

        [Test]
        public void ScrollToEndShowsTheLastLine()
        {
            for (int i = 1; i <= 100; i++)
                _box.AppendLine("line " + i);
            // Point.Empty scrolls to the top; DoEvents applies it before ScrollToEnd runs.
            _box.AutoScrollPosition = Point.Empty;
            Application.DoEvents();

            _box.ScrollToEnd();

            Assert.Less(_box.AutoScrollPosition.Y, 0);
            // The bottom of the view (-Y plus the visible height) must reach the content height.
            // For example, Y = -1800 with a height of 200 ends the view at 2000, which must be at
            // least AutoScrollMinSize.Height.
            Assert.GreaterOrEqual(-_box.AutoScrollPosition.Y + _box.ClientSize.Height, _box.AutoScrollMinSize.Height);
        }
    }
}
