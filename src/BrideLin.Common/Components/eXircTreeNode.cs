using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BrideLin.Common.Components
{

    /// <summary>
    /// The eXirc tree node class
    /// </summary>
    public class eXircTreeNode
    {
        /// <summary>
        /// Subnodes in the tree node.
        /// </summary>
        private List<eXircTreeNode> _subnodes = new List<eXircTreeNode>();

        /// <summary>
        /// Gets or sets a subnode of this tree node by its text.
        /// </summary>
        /// <param name="Text"></param>
        /// <returns></returns>
        public eXircTreeNode this[string Text]
        {
            // Returns the first direct subnode whose Text equals the key exactly (ordinal and case
            // sensitive), or null when none matches; deeper levels are not searched.
            get
            {
                foreach (eXircTreeNode node in _subnodes)
                {
                    if (node.Text == Text) return node;
                }
                return null;
            }
            set
            {
                // Every direct subnode with a matching Text is replaced, not only the first;
                // nothing changes when none matches, and the new node's Parent and treeview are
                // stored as they are.
                for (int index = 0; index < _subnodes.Count; index++)
                {
                    if (_subnodes[index].Text == Text) _subnodes[index] = value;
                }
            }
        }

        /// <summary>
        /// String that defines the title of the node.
        /// </summary>
        private string _text;

        /// <summary>
        /// Gets or sets the title of this node.
        /// </summary>
        public string Text
        {
            get { return _text; }
            // The setter repaints through the owning treeview, so a node must be attached to one
            // before Text is changed; the constructors write the field directly to avoid this.
            set { _text = value; _eTV.Invalidate(); }
        }

        /// <summary>
        /// An object to identify this object with.
        /// </summary>
        private object _tag;

        /// <summary>
        /// Gets or sets the tag identifier.
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// The parent node of this node.
        /// </summary>
        private eXircTreeNode _parent;

        /// <summary>
        /// Gets or sets the parent node, which is the one above this node in the treeview hierarchy.
        /// </summary>
        public eXircTreeNode Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// The treeview this node is assigned to.
        /// </summary>
        private eXircTreeview _eTV;

        /// <summary>
        /// Gets or sets the treeview this node is displayed at.
        /// </summary>
        public eXircTreeview eXircTreeview
        {
            get { return _eTV; }
            set { _eTV = value; }
        }

        /// <summary>
        /// The size of the font used in this node.
        /// </summary>
        private float _fontSize;

        /// <summary>
        /// Gets or sets the font size.
        /// </summary>
        public float FontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }

        /// <summary>
        /// The X coordinate of this nodes place in where it visually starts to appear in the treeview control.
        /// </summary>
        private int _x;

        /// <summary>
        /// Gets or sets the X coordinate.
        /// </summary>
        public int X
        {
            get { return _x; }
            set
            {
                // Each of X, Y, Width and Height rebuilds NodeRectangle so it stays in step; hit
                // tests, drop markers and partial repaints all read that rectangle.
                _x = value; SetNodeRectangle();
            }
        }

        /// <summary>
        /// The Y coordinate where the node visually begins appearing in the treeview.
        /// </summary>
        private int _y;

        /// <summary>
        /// Gets or sets the Y coordinate in the treeview.
        /// </summary>
        public int Y
        {
            get { return _y; }
            set
            {
                _y = value; SetNodeRectangle();
            }
        }

        /// <summary>
        /// The height of the node in the treeview.
        /// </summary>
        private int _height;

        /// <summary>
        /// Gets or sets the node height.
        /// </summary>
        public int Height
        {
            get { return _height; }
            set { _height = value; SetNodeRectangle(); }
        }

        /// <summary>
        /// The width of the node in the treeview.
        /// </summary>
        private int _width;

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        public int Width
        {
            get { return _width; }
            set { _width = value; SetNodeRectangle(); }
        }

        /// <summary>
        /// Rectangle of this node.
        /// </summary>
        private Rectangle _nodeRectangle;

        /// <summary>
        /// Gets the rectangle.
        /// </summary>
        public Rectangle NodeRectangle
        {
            get { return _nodeRectangle; }
        }

        /// <summary>
        /// Gets the subnods.
        /// </summary>
        public List<eXircTreeNode> Subnodes
        {
            get { return _subnodes; }
        }

        /// <summary>
        /// <para>If the node is uncoupled. This means is 'uncoupled' from the treeview and the other nodes</para> 
        /// <para>It will be displayed unrelated. Usefull for items which are shared in multiple treeviews, for example</para>
        /// </summary>
        private bool _isUncoupled = false;

        /// <summary>
        /// Gets or sets a value that indicates if the node is uncoupled.
        /// </summary>
        public bool IsUncoupled
        {
            get { return _isUncoupled; }
            set { _isUncoupled = value; }
        }

        /// <summary>
        /// Sets the node rectangle
        /// </summary>
        private void SetNodeRectangle()
        {
            // Example: X 0, Y 100, Width 200 and Height 12 give the rectangle (0, 100, 200, 12).
            _nodeRectangle = new Rectangle(_x, _y, _width, _height);
        }

        /// <summary>
        /// The tree node level of this tree node.
        /// </summary>
        private int _nodeLevel = 0;

        /// <summary>
        /// Gets or sets the node level.
        /// </summary>
        public int NodeLevel
        {
            get { return _nodeLevel; }
            set { _nodeLevel = value; }
        }

        /// <summary>
        /// A value to indicate if this node is closed or open.
        /// </summary>
        private bool _collapsed = false;

        /// <summary>
        /// Gets or sets a value to indicate if hte node is collapsed.
        /// </summary>
        public bool Collapsed
        {
            get { return _collapsed; }
            set
            {
                _collapsed = value;
                // Collapsed and Selected both repaint the whole treeview, so they require the node
                // to be attached to one.
                _eTV.Invalidate();
            }
        }

        /// <summary>
        /// Returns true if the node has subnodes.
        /// </summary>
        /// <returns></returns>
        public bool HasSubnodes()
        {
            return _subnodes.Count != 0;
        }

        /// <summary>
        /// Indicated if the node is selected by the user.
        /// </summary>
        private bool _selected = false;

        /// <summary>
        /// Gets or sets a value to indicate if the node is selected.
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                _eTV.Invalidate();
            }
        }

        /// <summary>
        /// A dictionary containing the custom areas added, keyed by their position.
        /// </summary>
        private Dictionary<int, string> _customArea = new Dictionary<int, string>();

        /// <summary>
        /// An event handler called when the user clicks a custom area.
        /// </summary>
        public CustomAreaClickedDelegate CustomAreaClick;

        /// <summary>
        /// Length of this tree node text.
        /// </summary>
        private int textLength = 0;

        /// <summary>
        /// Gets the length of this nodes text.
        /// </summary>
        public int TextLength
        {
            // Only Paint writes this value, so it is zero until the node has been drawn once, and
            // click hit tests use the width from the last paint.
            get { return textLength; }
        }

        /// <summary>
        /// eXircTreeNode Constructor
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="Tag"></param>
        public eXircTreeNode(string Text, object Tag)
        {
            _text = Text;
            _tag = Tag;
            // Placeholder size only; the treeview's layout pass overwrites FontSize with Height /
            // 2 before every paint.
            _fontSize = 14;
        }

        /// <summary>
        /// eXircTreeNode Constructor
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="Tag"></param>
        /// <param name="Level"></param>
        public eXircTreeNode(string Text, object Tag, int Level)
        {
            _text = Text;
            _tag = Tag;
            _fontSize = 14;
            _nodeLevel = Level;
        }

        /// <summary>
        /// Adds a node to the treeview.
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="Tag"></param>
        /// <param name="IconIndex"></param>
        /// <returns></returns>
        public eXircTreeNode AddNode(string Text, object Tag, int IconIndex)
        {
            // The child is one level deeper than this node and shares its treeview; the width
            // comes from that treeview's client area, so this node must already be attached.
            eXircTreeNode TN = new eXircTreeNode(Text, Tag, this.NodeLevel + 1);
            TN.eXircTreeview = this.eXircTreeview;
            TN.X = 0;
            TN.Width = this.eXircTreeview.ClientRectangle.Width;
            TN.Parent = this;
            _subnodes.Add(TN);
            this.eXircTreeview.Invalidate();

            return TN;
        }

        /// <summary>
        /// Adds a new node
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="Tag"></param>
        /// <param name="IconKey"></param>
        /// <returns></returns>
        public eXircTreeNode AddNode(string Text, object Tag, string IconKey)
        {
            eXircTreeNode TN = new eXircTreeNode(Text, Tag, this.NodeLevel + 1);
            TN.eXircTreeview = this.eXircTreeview;
            TN.X = 0;
            TN.Width = this.eXircTreeview.ClientRectangle.Width;
            TN.Parent = this;
            // The icon goes in custom area position 1; positive positions are drawn and hit-tested
            // to the left of the text.
            TN.AddCustomArea(1, IconKey);
            _subnodes.Add(TN);
            this.eXircTreeview.Invalidate();

            return TN;
        }

        /// <summary>
        /// Adds a sibling node. Just adds a node to the same parent node as this.
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="Tag"></param>
        /// <param name="IconIndex"></param>
        /// <returns></returns>
        public eXircTreeNode AddSibling(string Text, object Tag, int IconIndex)
        {
            // Precondition: Parent is set. Root nodes have no parent, so a sibling of a root has
            // to be added through the treeview.
            return this.Parent.AddNode(Text, Tag, IconIndex);
        }

        /// <summary>
        /// Expands all the subnodes.
        /// </summary>
        public void ExpandAll()
        {
            // The parent is expanded before its subnodes; each Collapsed assignment repaints the
            // treeview.
            this.Collapsed = false;
            foreach (eXircTreeNode node in _subnodes)
            {
                node.ExpandAll();
            }
        }

        /// <summary>
        /// Collapses all the subnodes.
        /// </summary>
        public void CollapseAll()
        {
            this.Collapsed = true;
            foreach (eXircTreeNode node in _subnodes)
            {
                node.CollapseAll();
            }
        }

        /// <summary>
        /// Finds a sub node of this node by its tag, first among the direct subnodes, then recursively.
        /// </summary>
        /// <param name="Tag"></param>
        /// <returns></returns>
        public eXircTreeNode FindNode(object Tag)
        {
            // This node itself is never compared. Direct subnodes are checked first, then each
            // subtree in order, so a shallow match wins over a deeper one.
            if (_subnodes.Count == 0)
            {
                return null;
            }
            else
            {
                eXircTreeNode res;
                foreach (eXircTreeNode node in _subnodes)
                {
                    // Both operands are object, so == compares references: two separately boxed
                    // equal values, such as two boxed ints of 5, never match.
                    if (node.Tag == Tag) return node;
                }
                foreach (eXircTreeNode node in _subnodes)
                {
                    if ((res = node.FindNode(Tag)) != null) return res;
                }
                return null;
            }
        }

        /// <summary>
        /// Finds a node by its title.
        /// </summary>
        /// <param name="Text"></param>
        /// <returns></returns>
        public eXircTreeNode FindNode(string Text)
        {
            if (_subnodes.Count == 0)
            {
                return null;
            }
            else
            {
                eXircTreeNode res;
                foreach (eXircTreeNode node in _subnodes)
                {
                    if (node.Text == Text) return node;
                }
                foreach (eXircTreeNode node in _subnodes)
                {
                    if ((res = node.FindNode(Text)) != null) return res;
                }
                return null;
            }
        }

        /// <summary>
        /// Removes a sub node.
        /// </summary>
        /// <param name="Node"></param>
        public void RemoveNode(eXircTreeNode Node)
        {
            // Removing a node that is not a direct subnode does nothing; the removed node keeps
            // its Parent reference.
            _subnodes.Remove(Node);
            this.eXircTreeview.Invalidate();
        }

        /// <summary>
        /// Gets a list of visible nodes.
        /// </summary>
        /// <returns></returns>
        public List<eXircTreeNode> GetVisibleNodes()
        {
            // Pre-order list: this node first, then its subnodes. A collapsed node contributes
            // only itself, which hides its whole subtree.
            List<eXircTreeNode> nodes = new List<eXircTreeNode>();
            nodes.Add(this);
            if (this.Collapsed)
            {
                return nodes;
            }
            else
            {
                foreach (eXircTreeNode node in _subnodes)
                {
                    if (node.HasSubnodes())
                    {
                        nodes.AddRange(node.GetVisibleNodes());
                    }
                    else
                    {
                        nodes.Add(node);
                    }
                }
                return nodes;

            }
        }

        /// <summary>
        /// Gets this node and its direct subnodes (not just the visible!)
        /// </summary>
        /// <returns></returns>
        public List<eXircTreeNode> GetAllNodes()
        {
            // Only one level deep: grandchildren are not included.
            List<eXircTreeNode> nodes = new List<eXircTreeNode>();

            nodes.Add(this);
            nodes.AddRange(_subnodes);

            return nodes;
        }

        /// <summary>
        /// Gets the total height of this node and its subnodes.
        /// </summary>
        /// <returns></returns>
        public int GetTotalHeight()
        {
            // Counts this node plus its visible descendants. Example: Height 12 with two expanded
            // leaf subnodes of 10 each gives 32; collapsed, it gives 12.
            int th = this.Height;
            if (Collapsed) return th;
            foreach (eXircTreeNode node in _subnodes)
            {
                th += node.GetTotalHeight();
            }
            return th;
        }

        /// <summary>
        /// Paint the node.
        /// </summary>
        /// <param name="g"></param>
        public void Paint(Graphics g)
        {
            // Layout from left to right: indent, expander, positive-position icons, text,
            // negative-position icons. Clicked repeats the same arithmetic, so both must change
            // together.
            int spc = 0;
            if (this.IsUncoupled)
            {
                // An uncoupled node is drawn as a plain black bar with its text at x 0 and no
                // indent or icons.
                g.FillRectangle(new SolidBrush(Color.Black), this.NodeRectangle);
                g.DrawString(this.ToString(), FontProvider.Instance.GetFont(_eTV.Font.FontFamily.Name, _fontSize, this._eTV.Font.Style), new SolidBrush(Color.FromArgb(244, 244, 244)), spc, Y);
            }
            else
            {
                // Example: NodeLevel 1 and Height 12 give an indent of 24 pixels.
                spc = (this.NodeLevel + 1) * this.Height;
                if (this.HasSubnodes())
                {
                    if (Collapsed)
                    {
                        // The collapsed marker is a 90 degree wedge pointing right, and the
                        // expanded marker is a 270 degree wedge. Both start a third of the row
                        // height down, and the pen width is FontSize / 6.
                        g.DrawPie(new Pen(_eTV.ForeColor, _fontSize / 6), new RectangleF(spc, Y + (Height / 3), _fontSize, _fontSize), -45, 90);
                    }
                    else
                    {
                        g.DrawPie(new Pen(eXircTreeview.ForeColor, _fontSize / 6), new RectangleF(spc, Y + (Height / 3), _fontSize, _fontSize), -135, 270);
                    }
                }

                // The expander slot is always reserved, even for leaf nodes, so text lines up
                // across siblings. Example: FontSize 6 and a distance of 5 advance by 11.
                spc += ((int)_fontSize + eXircTreeview.HorizontalItemDistance);

                if (_customArea.Count != 0)
                {
                    // Keys are sorted so icons appear in ascending position order. Only positive
                    // keys are drawn here; position 0 is never drawn or hit-tested.
                    List<int> keys = new List<int>(_customArea.Keys);
                    keys.Sort();
                    foreach (int pos in keys)
                    {
                        if (pos > 0)
                        {
                            // Each icon is a square of 0.8 × Height, and the cursor advances by a
                            // full Height per icon.
                            g.DrawImage(ImageProvider.Instance[_customArea[pos]], new RectangleF(spc, Y + Height / 5, (float)(Height * 0.8), (float)(Height * 0.8)));
                            spc += this.Height;
                        }
                    }
                }

                SizeF measuredSize = g.MeasureString(this.ToString(), FontProvider.Instance.GetFont(_eTV.Font.FontFamily.Name, _fontSize, this._eTV.Font.Style));
                // The measured width is truncated to whole pixels and cached for Clicked and for
                // UnCouple's grab offset.
                textLength = (int)measuredSize.Width;

                GraphicsPath path = new GraphicsPath();
                Font f = FontProvider.Instance.GetFont(_eTV.Font.FontFamily.Name, _fontSize, this._eTV.Font.Style);
                switch (this.eXircTreeview.NodeStyle)
                {
                    case NodeStyle.Ellipse:
                        // The ellipse starts 5 pixels left of the text and spans the measured text
                        // width.
                        RectangleF rf = new RectangleF(spc - 5, this.Y + this.Height / 4, measuredSize.Width, this.Height);
                        path.AddEllipse(rf);
                        PathGradientBrush shapeTechnique = new PathGradientBrush(path);
                        shapeTechnique.CenterColor = this.eXircTreeview.EllipseCenterColor;
                        shapeTechnique.SurroundColors = this.eXircTreeview.EllipseSurroundColors;
                        g.FillEllipse(shapeTechnique, rf);
                        g.DrawString(ToString(), f, new SolidBrush((this._selected) ? (this.eXircTreeview.SelectionColor) : (Color.Black)), spc, this.Y + this.Height / 4);
                        break;
                    case NodeStyle.Outline:
                        path.AddString(this.Text, f.FontFamily, (int)_eTV.Font.Style, f.Size, new Rectangle(spc, this.Y + this.Height / 4, spc + this.textLength, this.Height / 2), StringFormat.GenericDefault);
                        Pen pen = new Pen(this.eXircTreeview.OutlineOuterColor, this.eXircTreeview.OutlineSize);
                        pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                        g.DrawPath(pen, path);
                        g.FillPath(new SolidBrush((this._selected) ? (this.eXircTreeview.SelectionColor) : (this.eXircTreeview.OutlineInnerColor)), path);
                        break;
                    case NodeStyle.Glow:
                        path.AddString(this.Text, f.FontFamily, (int)_eTV.Font.Style, f.Size, new Rectangle(spc, this.Y + this.Height / 4, spc + this.textLength, this.Height / 2), StringFormat.GenericDefault);
                        // There are Glowsize passes with pen widths 0, 3, 6, … (for example,
                        // Glowsize 4 gives 0, 3, 6 and 9). GlowIntensity is the alpha, and
                        // Color.FromArgb throws outside 0–255.
                        for (int i = 0; i < this.eXircTreeview.Glowsize; i++)
                        {
                            pen = new Pen(Color.FromArgb(this.eXircTreeview.GlowIntensity, this.eXircTreeview.GlowColor), 3 * i);
                            pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                            g.DrawPath(pen, path);
                        }
                        g.FillPath(new SolidBrush((this._selected) ? (this.eXircTreeview.SelectionColor) : (this.eXircTreeview.GlowTextColor)), path);
                        break;

                    default:
                        g.DrawString(this.Text, f, new SolidBrush((this._selected) ? (this.eXircTreeview.SelectionColor) : (this.eXircTreeview.ForeColor)), new Rectangle(spc, Y + Height / 6, spc + textLength, Height));
                        break;
                }


                // Trailing icons start after the text plus one item distance, matching the offset
                // used in Clicked.
                spc += textLength + eXircTreeview.HorizontalItemDistance;

                if (_customArea.Count != 0)
                {
                    List<int> keys = new List<int>(_customArea.Keys);
                    keys.Sort();
                    foreach (int pos in keys)
                    {
                        if (pos < 0)
                        {
                            g.DrawImage(ImageProvider.Instance[_customArea[pos]], new RectangleF(spc, Y + Height / 5, (float)(Height * 0.8), (float)(Height * 0.8)));
                            spc += this.Height;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// String formatting.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this._text;
        }

        /// <summary>
        /// Returns true if Value is between left and right.
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        private bool IsBetween(int Value, int left, int right)
        {
            // Both ends are exclusive, so a click exactly on a boundary pixel belongs to neither
            // region.
            return (left < Value && right > Value);
        }

        /// <summary>
        /// Called when the user clicks a node.
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="e"></param>
        public void Clicked(int X, int Y, MouseEventArgs e)
        {
            // Clicked follows Paint's layout: indent, expander, leading icons, text, trailing
            // icons, then the rest of the line.
            int spc = (this.NodeLevel + 1) * this.Height;

            // The indent selects the node only when LineSelect is on and the node is not already
            // selected.
            if (IsBetween(X, 0, spc) && eXircTreeview.LineSelect && !Selected)
            {
                Selected = true;
                this.eXircTreeview.Selected = this;
            }
            else
            {
                if (this.HasSubnodes())
                {
                    if (IsBetween(X, spc, spc + (int)_fontSize + eXircTreeview.HorizontalItemDistance))
                    {
                        // Clicking the expander only toggles the node and returns, without
                        // selecting it.
                        this.Collapsed = !(this.Collapsed);
                        return;
                    }
                }

                spc += ((int)_fontSize + eXircTreeview.HorizontalItemDistance);

                if (_customArea.Count != 0)
                {
                    List<int> keys = new List<int>(_customArea.Keys);
                    keys.Sort();
                    foreach (int pos in keys)
                    {
                        if (pos > 0)
                        {
                            if (IsBetween(X, spc, spc + Height))
                            {
                                // The node is selected before CustomAreaClick is raised, so the
                                // handler sees it as selected; the handler receives the icon key
                                // stored at that position.
                                if (!Selected)
                                {
                                    Selected = true;
                                    this.eXircTreeview.Selected = this;
                                }
                                if (CustomAreaClick != null)
                                    CustomAreaClick(this, _customArea[pos], e);
                                return;
                            }
                            spc += this.Height;
                        }
                    }
                }

                if (IsBetween(X, spc, spc + this.textLength) && !Selected)
                {
                    Selected = true;
                    this.eXircTreeview.Selected = this;
                }
                else
                {
                    spc += this.textLength + eXircTreeview.HorizontalItemDistance;
                    if (_customArea.Count != 0)
                    {
                        List<int> keys = new List<int>(_customArea.Keys);
                        keys.Sort();
                        foreach (int pos in keys)
                        {
                            if (pos < 0)
                            {
                                if (IsBetween(X, spc, spc + Height))
                                {
                                    if (!Selected)
                                    {
                                        Selected = true;
                                        this.eXircTreeview.Selected = this;
                                    }
                                    if (CustomAreaClick != null)
                                        CustomAreaClick(this, _customArea[pos], e);
                                    return;
                                }
                                spc += this.Height;
                            }
                        }
                    }

                    // The empty space after the last trailing icon selects the node only when
                    // LineSelect is on.
                    if (IsBetween(X, spc, this.eXircTreeview.ClientRectangle.Width) && eXircTreeview.LineSelect && !Selected)
                    {
                        Selected = true;
                        this.eXircTreeview.Selected = this;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a custom area.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="IconKey"></param>
        public void AddCustomArea(int index, string IconKey)
        {
            try
            {
                // Dictionary.Add throws on a duplicate key, and the catch then overwrites the
                // entry, so re-adding a position replaces its icon key.
                _customArea.Add(index, IconKey);
                _eTV.Invalidate();
            }
            catch
            {
                _customArea[index] = IconKey;
            }
            this.eXircTreeview.Invalidate(_nodeRectangle);
        }

        /// <summary>
        /// Removes a custom area.
        /// </summary>
        /// <param name="index"></param>
        public void RemoveCustomArea(int index)
        {
            // Removing a position that was never added is a no-op apart from the repaint.
            _customArea.Remove(index);
            _eTV.Invalidate();
        }
    }
}
