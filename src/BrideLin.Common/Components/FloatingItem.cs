/*
 * Shows one tree node in a borderless, half-transparent, topmost window that follows the mouse
 * while it is dragged. Assigning Item resets the node's geometry and sizes the window from it, and
 * OnPaint draws the node, so Item must be set before the window paints. The window's Tag must hold
 * the owning eXircTreeview: left-button moves over its client area are forwarded to it, and
 * releasing a button hands the item back through Couple.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace BrideLin.Common.Components
{
	/// <summary>
	/// Summary description for FloatingItem.
	/// </summary>
	public class FloatingItem : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private Point _lastknownPos;
		private eXircTreeNode _item;

		/// <summary>
		/// Cursor offset inside the window; OnMouseMove subtracts it from the screen position so
		/// the grab point stays under the cursor.
		/// </summary>
		public int OffSetX;
		public int OffSetY;

		public eXircTreeNode Item
		{
			get
			{
				return this._item;
			}
			set
			{
				this._item = value;
				this.SetDefValues();
			}
		}

		public FloatingItem()
		{
			InitializeComponent();
			this.FormBorderStyle = FormBorderStyle.None;
			this.ShowInTaskbar = false;
			
			this.AutoSize = true;
			this.Opacity = 0.5;
			this.TopMost = true;
		}
		private void SetDefValues()
		{
			// The node is reset to position 0,0 with height 24 and the tree's width; the window
			// then takes that height and the node's TextLength as its width.
			this._item.Height = 24;
			this._item.Width = this._item.eXircTreeview.Width;
			this._item.X = 0;
			this._item.Y = 0;

			this.Height = this._item.Height;
			this.Width = this._item.TextLength;
		}



		protected override void OnPaint(PaintEventArgs e)
		{
			this._item.Paint(e.Graphics);
			
			base.OnPaint (e);
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			eXircTreeview tree = (eXircTreeview)this.Tag;
			if (e.Button == MouseButtons.Left)
			{
				if (tree.ClientRectangle.IntersectsWith(new Rectangle(tree.PointToClient(this.PointToScreen(e.Location)), new Size(1, 1))))
				{
					Point p = this.PointToScreen(e.Location);
					// The forwarded event carries screen coordinates and no button, so the tree
					// receives it as a plain move.
					MouseEventArgs ev = new MouseEventArgs(MouseButtons.None, e.Clicks, p.X, p.Y, e.Delta);
					tree.ExternalMouseMoveInput(ev);
					this._lastknownPos = this.PointToScreen(e.Location);
				}
				else
					this._lastknownPos = this.PointToScreen(e.Location);
				this.Location = new Point(this._lastknownPos.X-this.OffSetX, this._lastknownPos.Y-this.OffSetY);
			}
			base.OnMouseMove (e);
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button != MouseButtons.None)
			{
                ((eXircTreeview)this.Tag).Couple(this.Item, e, PointToScreen(e.Location), this);
			}
			base.OnMouseUp (e);
		}
		#region Disopose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if( components != null )
				{
                    components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 262);
			this.Name = "FloatingItem";
			this.Text = "FloatingItem";
            this.TopMost = true;
			this.TransparencyKey = System.Drawing.Color.Thistle;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
