/*
 * Covers StyleManager and Style: loading the stub Styles.eXtyle and finding the default style by
 * Guid, errors for missing or malformed files, the CurrentStyle setter on the StyleManager
 * singleton, and StyleEvent rendering of a timestamp and $variables. The singleton test
 * unsubscribes and resets CurrentStyle to null in finally, so other fixtures start without a
 * style.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using NUnit.Framework;
using BrideLin.Common.Components;
using BrideLin.Common.Styles;

namespace BrideLin.Tests
{
    [TestFixture]
    [Apartment(ApartmentState.STA)]
    public class StyleTests
    {
        /// <summary>
        /// The same Guid StartupTests expects as the current style.
        /// </summary>
        private static readonly Guid DefaultStyleGuid = new Guid("b9d644e3-4216-4060-a39f-049b91e2bbcc");

        /// <summary>
        /// Walks up from the test output directory until the stub styles file is found.
        /// </summary>
        private static string ShippedStylesFile()
        {
            DirectoryInfo dir = new DirectoryInfo(TestContext.CurrentContext.TestDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "stubs", "community", "Styles.eXtyle")))
                dir = dir.Parent;
            return Path.Combine(dir.FullName, "stubs", "community", "Styles.eXtyle");
        }

        [Test]
        public void ShippedFileHoldsTheDefaultStyle()
        {
            // A separate instance, so loading leaves the global StyleManager untouched.
            StyleManager manager = new StyleManager();
            manager.LoadStyles(ShippedStylesFile());

            Style style = manager.FindStyleByGuid(DefaultStyleGuid);

            Assert.IsNotNull(style);
            foreach (Style.EventTypes eventType in Enum.GetValues(typeof(Style.EventTypes)))
                Assert.IsTrue(style.StyleEvents.ContainsKey(eventType), eventType.ToString());
            StringAssert.EndsWith("* $nick has joined $channel", style.StyleEvents[Style.EventTypes.Join]);
            foreach (string key in new[] { "Status", "Channel", "Queries", "Debug" })
                Assert.IsTrue(style.TreeViewIcons.ContainsKey(key), key);
            Assert.AreEqual(3, style.ToolbarIcons.Count);
        }

        [Test]
        public void MissingOrBrokenFileThrows()
        {
            string broken = Path.GetTempFileName();
            try
            {
                // Truncated XML.
                File.WriteAllText(broken, "<Styles><Style guid=");
                StyleManager manager = new StyleManager();

                // A missing file must throw exactly FileNotFoundException, while for the broken
                // file Assert.Catch accepts any exception type.
                Assert.Throws<FileNotFoundException>(() => manager.LoadStyles(broken + ".missing"));
                Assert.Catch(() => manager.LoadStyles(broken));
            }
            finally
            {
                File.Delete(broken);
            }
        }

        [Test]
        public void SettingCurrentStyleRaisesStyleChangedAndStylesNewControls()
        {
            Style style = new Style();
            style.InputBoxFont = new Font("DejaVu Sans Mono", 13f);
            style.InputBoxFontColor = Color.Yellow;
            style.InputBoxBackgroundColor = Color.Navy;
            int raised = 0;
            StyleManager.StyleChangedEventHandler handler = delegate { raised++; };
            StyleManager.Instance.StyleChanged += handler;
            try
            {
                StyleManager.Instance.CurrentStyle = style;
                // The box is created after the style is set and picks up its font and colors at
                // construction.
                using (IrcInputBox box = new IrcInputBox())
                {
                    // The setter raised StyleChanged exactly once.
                    Assert.AreEqual(1, raised);
                    Assert.AreEqual(style.InputBoxFont, box.Font);
                    Assert.AreEqual(Color.Yellow, box.ForeColor);
                    Assert.AreEqual(Color.Navy, box.BackColor);
                }

                // A style that was not found (null) raises nothing
                StyleManager.Instance.CurrentStyle = null;
                Assert.AreEqual(1, raised);
                Assert.IsFalse(StyleManager.Instance.IsStyleLoaded);
            }
            finally
            {
                StyleManager.Instance.StyleChanged -= handler;
                // Resets the singleton even if an assertion failed.
                StyleManager.Instance.CurrentStyle = null;
            }
        }

        [Test]
        public void StyleEventRendersTimestampAndVariables()
        {
            Style style = new Style();
            style.Timestamp = "[$hours:$minutes:$seconds] ";
            style.StyleEvents[Style.EventTypes.Text] = "<$nick> $msg";
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // The message value itself contains variable names, to show they are not expanded a
            // second time.
            parameters.Add("$msg", "ask $nick at $hours");
            parameters.Add("$nick", "bob");

            StyleEvent e = new StyleEvent(new DateTime(2020, 1, 2, 9, 5, 3), Style.EventTypes.Text, parameters);

            // The timestamp pads each part to two digits (9:5:3 becomes 09:05:03). $nick and $msg
            // in the format are replaced once, while the $nick and $hours inside the message text
            // stay literal.
            Assert.AreEqual("[09:05:03] <bob> ask $nick at $hours", e.ToString(style));
        }
    }
}
