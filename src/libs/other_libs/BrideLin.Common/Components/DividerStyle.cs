using System.Drawing;
namespace BrideLin.Common.Components
{
    // SKELETON
    public abstract class DividerStyle
    {
        protected DividerType _dividerType = DividerType.Solid;
        protected Color _dividerColor = Color.Gray;
        protected int _dividerThickness = 1;
        protected int _dividerLength = 0;
        protected Pen _leftPen, _rightPen;
        public Color DividerColor { get { return _dividerColor; } set { _dividerColor = value; setPen(); } }
        public int DividerLength { get { return _dividerLength; } set { _dividerLength = value; setPen(); } }
        protected abstract void setPen();
        public abstract void Draw(Graphics graphics, int coord);
    }
}
