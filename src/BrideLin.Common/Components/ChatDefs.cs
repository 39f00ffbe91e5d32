/*
 * Declares data-only types, enums and delegate signatures for the chat components: a font
 * description, an image paired with a link, style and divider choices, and a typed text link given
 * by a target and start and end character indexes. None of these types carry behaviour; the
 * delegates fix callback shapes, such as a nick check that also returns a canBeNick flag through
 * an out parameter.
 */
using System.Drawing;

namespace BrideLin.Common
{
    public struct FontContainer
    {
        public string Name;
        public float Size;
        public FontStyle Style;
    }
}

namespace BrideLin.Common.Components
{
    public delegate bool IsChannelDelegate(string channelName);
    public delegate bool IsNickDelegate(string shortnick, out bool canBeNick);
    public delegate void ChatEventHandler(object Sender, string e);
    public delegate void CustomAreaClickedDelegate(object sender, string IconKey, System.Windows.Forms.MouseEventArgs e);

    public struct LinkImage
    {
        public string link;
        public Bitmap image;
    }

    public enum NodeStyle : int
    {
        Regular = 0,
        Ellipse,
        Glow,
        Outline,
    }

    public enum DividerType : int
    {
        None = 0,
        Solid,
        GradientLeft,
        GradientRight,
        GradientBoth,
        Dotted,
    }

    public enum TextLinkTypes
    {
        None,
        Url,
        Channel,
        Nick,
    }

    public struct TextLink
    {
        public TextLinkTypes LinkType;
        public string Target;
        public int StartCharIndex;
        public int EndCharIndex;
    }
}
