namespace BrideLin.Common.Components
{
	using System.Drawing;
	using System.Drawing.Drawing2D;

	/// <summary>
	///	The HorizontalDividerStyle draws a horizontal divider line using the style settings 
	///	configured at creation or by calling the ModifyStyle method of DividerStyle.
	/// </summary>
	public class HorizontalDividerStyle : DividerStyle
	{
		/// <summary>
		/// default constructor
		/// </summary>
		public HorizontalDividerStyle():base()
		{
		}

		/// <summary>
		/// sets the pen to be using when drawing lines
		/// </summary>
		protected override void setPen()
		{
			if (_dividerType == DividerType.Solid || _dividerType == DividerType.Dotted)
			{
				_leftPen = new Pen(_dividerColor, (float)_dividerThickness);

				if (_dividerType == DividerType.Dotted)
					_leftPen.DashStyle = DashStyle.Dot;
			}
			else if (_dividerType == DividerType.GradientBoth)
			{
				_leftPen = new Pen(new LinearGradientBrush(new Rectangle(0,0,
					_dividerLength/2+1,_dividerThickness),Color.FromArgb(1,_dividerColor),
					_dividerColor,LinearGradientMode.Horizontal),(float)_dividerThickness);

				_rightPen = new Pen(new LinearGradientBrush(new Rectangle(_dividerLength/2-1,0,
					_dividerLength/2+2,_dividerThickness),_dividerColor,
					Color.FromArgb(1,_dividerColor),LinearGradientMode.Horizontal),(float)_dividerThickness);
			}
			else if (_dividerType == DividerType.GradientLeft)
			{
				_leftPen = new Pen(new LinearGradientBrush(new Rectangle(0,0,
					_dividerLength/2,_dividerThickness),Color.FromArgb(1,_dividerColor),
					_dividerColor,LinearGradientMode.Horizontal),(float)_dividerThickness);
				
				_rightPen = new Pen(_dividerColor, (float)_dividerThickness);
			}
			else if (_dividerType == DividerType.GradientRight)
			{
				_leftPen = new Pen(_dividerColor, (float)_dividerThickness);

				_rightPen = new Pen(new LinearGradientBrush(new Rectangle(_dividerLength/2-1,0,
					_dividerLength/2+2,_dividerThickness),_dividerColor,
					Color.FromArgb(1,_dividerColor),LinearGradientMode.Horizontal),(float)_dividerThickness);
			}
		}

		/// <summary>
		/// draws the divider with the current setting at the given point
		/// </summary>
		/// <param name="graphics">the Graphics object to draw upon</param>
		/// <param name="coord">the coordinates to start drawing at</param>
		public override void Draw(Graphics graphics, int coord)
		{
			if (_dividerType == DividerType.GradientBoth || _dividerType == DividerType.GradientLeft ||
				_dividerType == DividerType.GradientRight)
			{
				graphics.DrawLine(_leftPen, 0, coord+(_dividerThickness/2), _dividerLength/2,
					coord+(_dividerThickness/2));

				graphics.DrawLine(_rightPen, _dividerLength/2, coord+(_dividerThickness/2), _dividerLength,
					coord+(_dividerThickness/2));
			}
			else
			{
				graphics.DrawLine(_leftPen, 0, coord+(_dividerThickness/2), _dividerLength,
					coord+(_dividerThickness/2));
			}
		}
	}
}
