namespace BrideLin.Common.Components
{
	using System.Drawing;

	/// <summary>
	///	Base of the divider styles: holds the type, colour, thickness and length of a divider line
	///	and the pens that the derived style draws it with.
	/// </summary>
	public abstract class DividerStyle
	{
		protected DividerType _dividerType = DividerType.Solid;
		protected Color _dividerColor = Color.Gray;
		protected int _dividerThickness = 1;
		protected int _dividerLength = 0;
		protected Pen _leftPen;
		protected Pen _rightPen;

		/// <summary>
		/// default constructor
		/// </summary>
		protected DividerStyle()
		{
			setPen();
		}

		/// <summary>
		/// the colour of the divider line
		/// </summary>
		public Color DividerColor
		{
			get { return _dividerColor; }
			set { _dividerColor = value; setPen(); }
		}

		/// <summary>
		/// the length of the divider line in pixels
		/// </summary>
		public int DividerLength
		{
			get { return _dividerLength; }
			set { _dividerLength = value; setPen(); }
		}

		/// <summary>
		/// sets the pens to be used when drawing lines
		/// </summary>
		protected abstract void setPen();

		/// <summary>
		/// draws the divider with the current setting at the given point
		/// </summary>
		/// <param name="graphics">the Graphics object to draw upon</param>
		/// <param name="coord">the coordinates to start drawing at</param>
		public abstract void Draw(Graphics graphics, int coord);
	}
}
