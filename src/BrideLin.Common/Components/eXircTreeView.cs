/*
 * Draws a scrollable, user-painted tree whose row heights swell toward the vertical middle and
 * around the pointer, and lets a row be dragged out into a floating window and dropped back among
 * its siblings. Roots live in _rootNodes; _allNodes and _visibleNodes are flattened from them, and
 * _visibleNodes is refilled on every layout pass run by OnPaint and OnMouseWheel, which also gives
 * each visible row its Y, height and font size. ReturnTimer ramps MouseOffWeighting between 0 and
 * 1 on mouse enter and leave to fade the pointer bulge in or out. A left press records node, time
 * and position; OnMouseMove calls UnCouple once the grace time or distance is passed, and Couple,
 * called with the floating window, reinserts the node and clears that state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BrideLin.Resources;
namespace BrideLin.Common.Components {
  public partial class eXircTreeview : UserControl {
    /// <summary>
    /// Flat list of every node, exposed through Items; rebuilt from the roots by UpdateAllNodes
    /// after removals, indexer replacement and coupling, and emptied while a node is uncoupled.
    /// </summary>
    private List<eXircTreeNode> _allNodes = new List<eXircTreeNode>();
    /// <summary>
    /// Expanded rows in drawing order, refilled from the roots at the start of each layout pass;
    /// hit testing and painting read only this list, so it reflects the last layout.
    /// </summary>
    private List<eXircTreeNode> _visibleNodes = new List<eXircTreeNode>();
    /// <summary>
    /// Top-level nodes in display order; the other two lists are derived from this one.
    /// </summary>
    private List<eXircTreeNode> _rootNodes = new List<eXircTreeNode>();

    /// <summary>
    /// Base color of the insertion band painted while a node is dragged; it is drawn at alpha 150.
    /// </summary>
    public Color DropRegionColor {
      get { return _DropRegionColor; }
      set {
        _DropRegionColor = value;
        Invalidate();
      }
    }

    #region Variables
    // Paint Locking
    bool _lockPaint = false;
    Color _DropRegionColor = Color.Lime;
    /// <summary>
    /// Setting this directly does not repaint; EndUpdate clears it and also invalidates.
    /// </summary>
    public bool LockPaint {
      get { return _lockPaint; }
      set { _lockPaint = value; }
    }

    // TreeView properties
    private int _minHeight;
    private int _graceDistance;
    private int _graceTime;
    private int _maxHeight;
    private int _ScrollSpeed;
    /// <summary>
    /// Last pointer Y in client coordinates, the center of the hover bulge computed in
    /// UpdateVisibleNodesPositions.
    /// </summary>
    private int CurrentYPos = 0;
    private Color _selectionColor;
    private int _growDuration;

    /// <summary>
    /// Pixels the pointer may travel from the press point before a pressed node is pulled out,
    /// compared with Distance in OnMouseMove.
    /// </summary>
    public int GraceDistance {
      get { return _graceDistance; }
      set { _graceDistance = value; }
    }
    /// <summary>
    /// Milliseconds the left button must be held, measured by _mouseTimer, before the pressed node
    /// can be pulled out.
    /// </summary>
    public int GraceTime {
      get { return _graceTime; }
      set { _graceTime = value; }
    }
    /// <summary>
    /// Row height reached at the top and bottom edges of the control in dynamic mode; the base
    /// height is never laid out below this.
    /// </summary>
    public int MinHeight {
      get { return _minHeight; }
      set
      {
        _minHeight = value;
        this.Invalidate();
      }
    }
    /// <summary>
    /// Row height at the vertical middle in dynamic mode, before up to 8 pixels of hover growth are
    /// added, so rows can exceed it.
    /// </summary>
    public int MaxHeight {
      get { return _maxHeight; }
      set
      {
        _maxHeight = value;
        this.Invalidate();
      }
    }
    /// <summary>
    /// Pixels moved per wheel notch or middle-drag step; only the sign of the wheel delta is used.
    /// </summary>
    public int ScrollSpeed {
      get { return _ScrollSpeed; }
      set { _ScrollSpeed = value; }
    }
    /// <summary>
    /// Y of the first visible row; wheel input shifts it by ScrollSpeed and layout stacks rows
    /// downward from it.
    /// </summary>
    private int _mouseScroll = 100;
    /// <summary>
    /// Assigning goes through setSelectedNode so the previous node's Selected flag is cleared.
    /// </summary>
    public eXircTreeNode Selected {
      get { return _selected; }
      set { setSelectedNode(value); }
    }
    public Color SelectionColor {
      get { return _selectionColor; }
      set
      {
        _selectionColor = value;
        Invalidate();
      }
    }

    // Smooth Return
    System.Windows.Forms.Timer ReturnTimer = new System.Windows.Forms.Timer();
    /// <summary>
    /// Scale from 0 to 1 on the hover bulge, stepped by ReturnTimer_Tick; MouseGrow chooses the
    /// direction.
    /// </summary>
    double MouseOffWeighting = 0;
    bool MouseGrow = false;

    // Background Image
    Image BackGroundImageTemplate = null;

    #endregion
    #region Variables in use for middle mouse scroll, fake item uncoupling

    /// <summary>
    /// Point where middle-button scrolling last sampled the pointer; Point.Empty means middle
    /// scrolling is off.
    /// </summary>
    Point _MiddleMouseScrollOrigin = Point.Empty;

    private Boolean _itemUnCoupled = false;
    private eXircTreeNode _mouseDownNode = null;
    private eXircTreeNode _unCoupledNode = null;
    /// <summary>
    /// Slot the uncoupled node held among its siblings or the roots, used by Couple to put it back
    /// when the drop target is not valid.
    /// </summary>
    private int _unCouplingIndex = -1;
    private Stopwatch _mouseTimer = new Stopwatch();
    private Point _start = Point.Empty;

    #endregion
    #region Properties

    private eXircTreeNode _selected = null;
    private Boolean _lineSelect = false;
    private Bitmap _backgroundImage = null;
    private ImageLayout _BackgroundImageLayout = ImageLayout.Center;
    private int _glowsize = 4;
    private NodeStyle _nodeStyle = NodeStyle.Regular;
    private Color _ellipseCenterColor = Color.White;
    private Color[] _surroundColors = { Color.Transparent };
    private Color _OutlineInnerColor = Color.Black;
    private Color _OutlineOuterColor = Color.White;
    private int _outlineSize = 2;
    private Color _glowColor = Color.White;
    private Color _GlowTextColor = Color.Black;
    private int _glowIntensity = 96;
    private int _horizontalItemDistance = 5;

    /// <summary>
    /// Backing field of DynamicTreeView; writing it directly skips the repaint the property
    /// triggers.
    /// </summary>
    public Boolean _dynamicTreeView = true;

    public Boolean LineSelect {
      get { return _lineSelect; }
      set { _lineSelect = value; }
    }
    /// <summary>
    /// Null is ignored, so this setter cannot clear an image; a non-null image makes BackColor
    /// transparent and rebuilds the cached background.
    /// </summary>
    public Bitmap BackgroundImage {
      get { return _backgroundImage; }
      set
      {
        if (value != null) {
          _backgroundImage = value;
          BackColor = Color.Transparent;
          UpdateBackGroundImageTemplate();
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Changing the layout rebuilds the cached background at the current client size.
    /// </summary>
    public ImageLayout BackgroundImageLayout {
      get { return _BackgroundImageLayout; }
      set
      {
        _BackgroundImageLayout = value;
        UpdateBackGroundImageTemplate();
        Invalidate();
      }
    }
    public int Glowsize {
      get { return _glowsize; }
      set
      {
        _glowsize = value;
        Invalidate();
      }
    }
    /// <summary>
    /// Seconds the hover bulge takes to fade fully in or out; passed to StartSmoothReturn, which
    /// derives the timer interval from it.
    /// </summary>
    public int GrowDuration {
      get { return _growDuration; }
      set { _growDuration = value; }
    }
    public NodeStyle NodeStyle {
      get { return _nodeStyle; }
      set
      {
        _nodeStyle = value;
        Invalidate();
      }
    }
    public Color EllipseCenterColor {
      get { return _ellipseCenterColor; }
      set
      {
        _ellipseCenterColor = value;
        Invalidate();
      }
    }
    public Color[] EllipseSurroundColors {
      get { return _surroundColors; }
      set
      {
        _surroundColors = value;
        Invalidate();
      }
    }
    public Color OutlineInnerColor {
      get { return _OutlineInnerColor; }
      set
      {
        _OutlineInnerColor = value;
        Invalidate();
      }
    }
    public Color OutlineOuterColor {
      get { return _OutlineOuterColor; }
      set
      {
        _OutlineOuterColor = value;
        Invalidate();
      }
    }
    public int OutlineSize {
      get { return _outlineSize; }
      set
      {
        _outlineSize = value;
        Invalidate();
      }
    }
    public Color GlowColor {
      get { return _glowColor; }
      set
      {
        _glowColor = value;
        Invalidate();
      }
    }
    public Color GlowTextColor {
      get { return _GlowTextColor; }
      set
      {
        _GlowTextColor = value;
        Invalidate();
      }
    }
    public int GlowIntensity {
      get { return _glowIntensity; }
      set
      {
        _glowIntensity = value;
        Invalidate();
      }
    }
    public int HorizontalItemDistance {
      get { return _horizontalItemDistance; }
      set
      {
        _horizontalItemDistance = value;
        Invalidate();
      }
    }
    /// <summary>
    /// When false, every visible row gets the same height, the average of MinHeight and MaxHeight.
    /// </summary>
    public bool DynamicTreeView {
      get { return _dynamicTreeView; }
      set
      {
        _dynamicTreeView = value;
        Invalidate();
      }
    }
    #endregion
    #region Constructors,Indexers,Methods

    public eXircTreeview() {
      // Make sure the control does all the drawing and this in in sequence.. not at the same time or in low quality
      // if I recall correctly the 1st line was the most needed one for this application
      InitializeComponent();
      // User painting, painting only in WM_PAINT and double buffering together let OnPaint draw
      // every pixel, background included, into an off-screen buffer without flicker.
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.UserPaint, true);
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      // Minimium Height for icons (Decreasing this will cause the icon to be smaller than MinHeight)
      _minHeight = 10;
      // Maximum Height for Icons
      _maxHeight = 16;
      // Item scrolling speed
      _ScrollSpeed = 10;
      // Selection color of Selected Nodes
      _selectionColor = Color.Red;
      // How quickly the the icons grow or shrink
      GrowDuration = 1;
      // Defaults: 50 pixels and 400 milliseconds before a pressed node is pulled out.
      _graceDistance = 50;
      _graceTime = 400;

      // The most precise place of the mouse
      CurrentYPos = ClientRectangle.Height / 2;

      // The timer runs only after StartSmoothReturn; each tick advances the hover weighting and
      // repaints.
      ReturnTimer.Tick += new EventHandler(ReturnTimer_Tick);
    }

    /// <summary>
    /// Only root nodes are searched. The getter returns the first root with exactly this Text, or
    /// null; the setter replaces every matching root, iterating over a copy of the list, then
    /// rebuilds _allNodes.
    /// </summary>
    public eXircTreeNode this[string Text] {
      get
      {
        foreach (eXircTreeNode n in _rootNodes) {
          if (n.Text == Text) return n;
        }
        return null;
      }
      set
      {
        Int32 index = 0;
        foreach (eXircTreeNode n in _rootNodes.ToArray()) {
          if (n.Text == Text) _rootNodes[index] = value;
          index++;
        }
        UpdateAllNodes();
      }
    }

    public List<eXircTreeNode> Items {
      get { return _allNodes; }
    }

    /// <summary>
    /// Moves MouseOffWeighting 0.04 per tick toward 1 while the pointer is inside and toward 0
    /// after it leaves, clamping and stopping the timer at the end, so a full fade takes 25 ticks.
    /// The direction is read on each tick, so entering or leaving mid-fade simply reverses it.
    /// </summary>
    void ReturnTimer_Tick(Object sender, EventArgs e) {
      if (MouseGrow) {
        MouseOffWeighting += .04;
        if (MouseOffWeighting >= 1) {
          MouseOffWeighting = 1;
          ReturnTimer.Stop();
        }
      } else {
        MouseOffWeighting -= .04;
        if (MouseOffWeighting <= 0) {
          MouseOffWeighting = 0;
          ReturnTimer.Stop();
        }
      }
      int Dist = 0;
      foreach (eXircTreeNode n in _visibleNodes) {
        Dist += n.Height;
      }
      Invalidate();
    }

    /// <summary>
    /// Creation is delegated to the parent node; the result is bound to this control and added to
    /// the flat list. Parent must not be null.
    /// </summary>
    public eXircTreeNode AddNode(string Text, Object Tag, eXircTreeNode Parent, int IconIndex) {
      eXircTreeNode n = Parent.AddNode(Text, Tag, IconIndex);
      n.eXircTreeview = this;
      _allNodes.Add(n);
      Invalidate();
      return n;
    }

    public eXircTreeNode AddRoot(string Text, Object Tag, string IconKey) {
      eXircTreeNode r = AddRoot(Text, Tag);
      r.AddCustomArea(1, IconKey);
      return r;
    }
    /// <summary>
    /// New roots are appended after the existing ones and take the current client width.
    /// </summary>
    public eXircTreeNode AddRoot(string Text, Object Tag) {
      eXircTreeNode r = new eXircTreeNode(Text, Tag, 0);
      r.eXircTreeview = this;
      r.Width = ClientSize.Width;
      _rootNodes.Add(r);
      _allNodes.Add(r);
      Invalidate();
      return r;
    }
    /// <summary>
    /// Delegates to the sibling node and records the result in the flat list.
    /// </summary>
    public eXircTreeNode AddSibling(string Text, Object Tag, eXircTreeNode Sibling, int IconIndex) {
      eXircTreeNode n = Sibling.AddSibling(Text, Tag, IconIndex);
      _allNodes.Add(n);
      Invalidate();
      return n;
    }
    /// <summary>
    /// Depth-first: each root is compared before its own FindNode searches below it, and the first
    /// match wins. Tag is compared with == on object, which is reference equality, so a different
    /// boxed copy of an equal value does not match.
    /// </summary>
    public eXircTreeNode FindNode(Object Tag) {
      eXircTreeNode r = null;
      foreach (eXircTreeNode n in _rootNodes) {
        if (n.Tag == Tag) return n;
        if ((r = n.FindNode(Tag)) != null) {
          return r;
        }
      }
      return null;
    }
    /// <summary>
    /// Same search order as the Tag overload, using ordinal string equality on Text.
    /// </summary>
    public eXircTreeNode FindNode(string Text) {
      eXircTreeNode r = null;
      foreach (eXircTreeNode n in _rootNodes) {
        if (n.Text == Text) return n;
        if ((r = n.FindNode(Text)) != null) {
          return r;
        }
      }
      return null;
    }
    /// <summary>
    /// Only the first node with this Text is removed. If it was selected, the selection reference
    /// is dropped; it then leaves the roots or its parent's subnodes, and the flat list is rebuilt.
    /// </summary>
    public void Remove(string Text) {
      eXircTreeNode n = FindNode(Text);
      if (n != null) {
        if (n.Selected) _selected = null;
        if (n.Parent == null)
          _rootNodes.Remove(n);
        else
          n.Parent.RemoveNode(n);
        UpdateAllNodes();
        Invalidate();
      }
    }
    /// <summary>
    /// Same steps as the Text overload, matching Tag by reference.
    /// </summary>
    public void Remove(Object Tag) {
      eXircTreeNode n = FindNode(Tag);
      if (n != null) {
        if (n.Selected) _selected = null;
        if (n.Parent == null)
          _rootNodes.Remove(n);
        else
          n.Parent.RemoveNode(n);
        UpdateAllNodes();
        Invalidate();
      }
    }
    /// <summary>
    /// Rebuilds the flat list from each root's GetAllNodes, in root order.
    /// </summary>
    private void UpdateAllNodes() {
      _allNodes.Clear();
      foreach (eXircTreeNode n in _rootNodes) {
        _allNodes.AddRange(n.GetAllNodes());
      }
    }
    private void UpdateVisibleNodes() {
      _visibleNodes.Clear();
      foreach (eXircTreeNode n in _rootNodes) {
        _visibleNodes.AddRange(n.GetVisibleNodes());
      }
    }
    /// <summary>
    /// Lays out the visible rows top to bottom from _mouseScroll. In dynamic mode the base height
    /// follows a downward parabola over the row center's offset from the middle, MaxHeight at the
    /// middle and MinHeight at the edges, clamped to MinHeight beyond them. The row center uses the
    /// height left by the previous pass.
    /// </summary>
    private void UpdateVisibleNodesPositions() {
      UpdateVisibleNodes();
      int baseHeight;
      int mouseGrowth;
      int nodeY = _mouseScroll;
      if (_dynamicTreeView) {
        foreach (eXircTreeNode n in _visibleNodes) {
          // Example with client height 400, MinHeight 10 and MaxHeight 16: a row centered at 100
          // is 100 from the middle, giving 4/160000 × (−6) × 10000 + 16 = 14.5, which
          // Convert.ToInt32 rounds to even as 14; a row centered at 0 or 400 gives 10.
          baseHeight = Math.Max(
             Convert.ToInt32((4 / Math.Pow(ClientSize.Height, 2)) * (MinHeight - MaxHeight) *
             Math.Pow((nodeY + n.Height / 2) - ClientSize.Height / 2, 2) + MaxHeight)
             , MinHeight);

          // Gaussian bulge of up to 8 pixels around the pointer, scaled by the fade weight: at
          // full weight a row centered on the pointer gains 8, and one 45 pixels away gains 8 ×
          // e^(−2025/2000) ≈ 2.9, rounded to 3.
          mouseGrowth = Convert.ToInt32((MouseOffWeighting) * (8 * Math.Exp(-Math.Pow((nodeY + n.Height / 2) - CurrentYPos, 2) / 2000)));
          n.Height = baseHeight + mouseGrowth;
          // Font size is half the row height, e.g. 7 for a 14-pixel row.
          n.FontSize = (float)n.Height / 2;
          n.Y = nodeY;
          nodeY += n.Height;
        }
      } else {
        foreach (eXircTreeNode n in _visibleNodes) {
          // Fixed height, e.g. (10 + 16) / 2 = 13 with the defaults, giving font size 6.5.
          n.Height = (MinHeight + MaxHeight) / 2;
          n.FontSize = (float)n.Height / 2;
          n.Y = nodeY;
          nodeY += n.Height;
        }
      }
    }
    /// <summary>
    /// Euclidean distance truncated toward zero, e.g. (0,0) to (3,4) gives 5.
    /// </summary>
    private int Distance(Point a, Point b) {
      return (int)Math.Sqrt(Math.Pow(a.X - b.X, 2) + Math.Pow(a.Y - b.Y, 2));
    }
    /// <summary>
    /// Linear scan over the last layout; both bounds are inclusive, so a Y on the boundary between
    /// two rows returns the upper one. Returns null above, below, or when there are no rows.
    /// </summary>
    private eXircTreeNode FindNodeAtPoint(int Y) {
      foreach (eXircTreeNode n in _visibleNodes) {
        if (n.Y <= Y && n.Y + n.Height >= Y) {
          return n;
        }
      }
      return null;
    }
    /// <summary>
    /// Re-selecting the current node does nothing. A null argument falls back to the first visible
    /// row when there is one.
    /// </summary>
    private void setSelectedNode(eXircTreeNode Node) {

      if (Node == _selected) return;
      if (_selected != null) _selected.Selected = false;
      if (Node == null)
        if (_visibleNodes.Count>0)
          Node = _visibleNodes[0];
        else
          return;
      _selected = Node;
      Node.Selected = true;
    }
    /// <summary>
    /// Duration is in seconds: the interval is 1000 × Duration / 25 ms and a full fade is 25 ticks,
    /// so 1 gives 40 ms ticks and one second in all. A Duration of 0 yields an interval of 0, which
    /// the Windows Forms timer rejects, so it must be at least 1.
    /// </summary>
    public void StartSmoothReturn(int Duration) {
      ReturnTimer.Interval = 1000 * Duration / 25;
      ReturnTimer.Start();
    }

    /// <summary>
    /// Renders the background image once into a bitmap the size of the client area, which OnPaint
    /// copies unscaled each frame; the previous bitmap is disposed only after the new one is built.
    /// </summary>
    public void UpdateBackGroundImageTemplate() {
      Image RenderImage = new Bitmap(ClientRectangle.Width, ClientRectangle.Height);
      Graphics g = Graphics.FromImage(RenderImage);
      if (BackgroundImage != null) {
        switch (BackgroundImageLayout) {
          case ImageLayout.Center:
            g.DrawImage(BackgroundImage,
              new Point(ClientRectangle.Width / 2 - BackgroundImage.Width / 2, ClientRectangle.Height / 2 - BackgroundImage.Height / 2));
            break;
          case ImageLayout.Stretch:
            g.DrawImage(BackgroundImage, ClientRectangle);
            break;
          case ImageLayout.Tile:
            // Tiles from the top-left corner across the control's Width and Height in steps of the
            // image size.
            for (int i = 0; i < Width; i += BackgroundImage.Width) {
              for (int j = 0; j < Height; j += BackgroundImage.Height) {
                g.DrawImage(BackgroundImage, new Point(i, j));
              }
            }
            break;
          case ImageLayout.Zoom:
            // Zoom takes the smaller of the two scale factors so the whole image fits, then
            // centers it. Example: a 100×100 image in a 300×600 client has scales 3 and 6, so it
            // is drawn 300×300 at (0,150).
            PointF ScreenScale = new PointF((float)ClientRectangle.Width / BackgroundImage.Width, (float)ClientRectangle.Height / BackgroundImage.Height);
            Rectangle drawRectangle = Rectangle.Empty;
            if (ScreenScale.X < ScreenScale.Y) {
              drawRectangle.Width = (int)(ScreenScale.X * BackgroundImage.Width);
              drawRectangle.Height = (int)(ScreenScale.X * BackgroundImage.Height);
            } else {
              drawRectangle.Width = (int)(ScreenScale.Y * BackgroundImage.Width);
              drawRectangle.Height = (int)(ScreenScale.Y * BackgroundImage.Height);
            }
            drawRectangle.X = ClientRectangle.Width / 2 - drawRectangle.Width / 2;
            drawRectangle.Y = ClientRectangle.Height / 2 - drawRectangle.Height / 2;
            g.DrawImage(BackgroundImage, drawRectangle);
            break;
          default:
            g.DrawImage(BackgroundImage, Point.Empty);
            break;
        }
      }
      g.Dispose();
      BackGroundImageTemplate?.Dispose();
      BackGroundImageTemplate = RenderImage;
    }

    /// <summary>
    /// Expands all root nodes and subnodes
    /// </summary>
    public void ExpandAll() {
      foreach (eXircTreeNode n in _rootNodes) {
        n.ExpandAll();
      }
    }
    /// <summary>
    /// Collapses all root nodes and subnodes
    /// </summary>
    public void CollapseAll() {
      foreach (eXircTreeNode n in _rootNodes) {
        n.CollapseAll();
      }
    }
    /// <summary>
    /// Locks the Paint method, good for changing many properties and not calling the Paint method each time
    /// </summary>
    public void BeginUpdate() {
      _lockPaint = true;
    }
    /// <summary>
    /// Unlocks the UI after calling BeginUpdate
    /// </summary>
    public void EndUpdate() {
      _lockPaint = false;
      Invalidate();
    }
    #endregion

    #region Event handling
    protected override void OnPaint(PaintEventArgs e) {
      // Prevents the Paint method from being called to save on processing power after AddNode or Expand etc.
      // I added this when not locking the Paint I had to take a huge hit in preformance
      if (_lockPaint) return;
      Stopwatch sw = new Stopwatch();
      sw.Start();
      if (DesignMode) {
        using (Font nameFont = new Font("Arial", 24, FontStyle.Regular, GraphicsUnit.Pixel))
          e.Graphics.DrawString(Name, nameFont, Brushes.Black, new PointF(10, 10));
      } else {
        // Layout runs on every paint, so row heights follow the current pointer, scroll offset and
        // fade weight.
        UpdateVisibleNodesPositions();

        e.Graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
        e.Graphics.SmoothingMode = SmoothingMode.HighQuality;


        e.Graphics.DrawImageUnscaled(BackGroundImageTemplate, Point.Empty);

        foreach (eXircTreeNode n in _visibleNodes) {
          // Only rows that overlap the client area vertically are painted.
          if (n.Y + n.Height > 0 && n.Y < ClientSize.Height) {
            n.Paint(e.Graphics);
          }
        }
        // While a node is dragged, the pointer position is read directly, an insertion band is
        // drawn at the target row, and the cursor shows whether a drop there is allowed.
        if (_itemUnCoupled && _unCoupledNode != null) {
          if (_unCoupledNode.Parent != null) {
            // For a dragged child, everything outside its parent's subnode block is dimmed;
            // totalHeight is the parent's GetTotalHeight minus its own row. Example: parent at Y
            // 100, height 14, total 70 gives mid 114 and dims 0–114 and everything from 170 down.
            int totalHeight = _unCoupledNode.Parent.GetTotalHeight() - _unCoupledNode.Parent.Height;
            int mid = _unCoupledNode.Parent.Y + _unCoupledNode.Parent.Height;
            Rectangle topRectangle = new Rectangle(0, 0, ClientSize.Width, mid);
            Rectangle bottomRectangle = new Rectangle(0, mid + totalHeight, ClientSize.Width, ClientSize.Height - (mid + totalHeight));
            Brush grey = new SolidBrush(Color.FromArgb(150, Color.Black));

            e.Graphics.FillRectangle(grey, topRectangle);
            e.Graphics.FillRectangle(grey, bottomRectangle);
            grey.Dispose();

            int mouseLocation = PointToClient(Cursor.Position).Y;
            eXircTreeNode locationNode = FindNodeAtPoint(mouseLocation);
            Rectangle insertLocation = Rectangle.Empty;
            if (locationNode != null) {
              // Only siblings of the dragged node are valid targets, matching the sibling-only
              // insertion in Couple.
              if (locationNode.Parent == _unCoupledNode.Parent) {
                Cursor = Cursors.Hand;
                insertLocation = locationNode.NodeRectangle;
                Brush dropBrush;
                // Upper half of the target row: the band moves up half a row to sit on its top
                // edge; otherwise it moves down half a row, plus GetTotalHeight minus the row's
                // own height when it has subnodes, to sit below them.
                if ((insertLocation.Y + insertLocation.Height / 2) > mouseLocation) {
                  dropBrush = new SolidBrush(Color.FromArgb(150, _DropRegionColor));
                  insertLocation.Y = insertLocation.Y - insertLocation.Height / 2;
                } else {
                  insertLocation.Y = insertLocation.Y + insertLocation.Height / 2;
                  if (locationNode.HasSubnodes()) {
                    int Subs = locationNode.GetTotalHeight();
                    insertLocation.Y = insertLocation.Y + (Subs - locationNode.Height);
                  }
                  dropBrush = new SolidBrush(Color.FromArgb(150, _DropRegionColor));
                }
                // The band then shrinks to the middle half of its height. Example: a 16-pixel row
                // at Y 200 with the pointer at 203 gives Y 192, then Y 196 with height 8, centered
                // on the boundary at 200.
                insertLocation.Y = insertLocation.Y + insertLocation.Height / 4;
                insertLocation.Height = insertLocation.Height * 2 / 4;
                e.Graphics.FillRectangle(dropBrush, insertLocation);
                dropBrush.Dispose();
              } else
                Cursor = Cursors.No;
            } else
              Cursor = Cursors.No;
          } else {
            int mouseLocation = PointToClient(Cursor.Position).Y;
            eXircTreeNode locationNode = FindNodeAtPoint(mouseLocation);
            Rectangle insertLocation = Rectangle.Empty;
            if (locationNode != null) {
              // A dragged root can only be dropped next to other roots; no dimming is drawn in
              // this case.
              if (locationNode.Parent == null) {
                Cursor = Cursors.Hand;
                insertLocation = locationNode.NodeRectangle;
                Brush dropBrush;
                if ((insertLocation.Y + insertLocation.Height / 2) > mouseLocation) {
                  dropBrush = new SolidBrush(Color.FromArgb(150, _DropRegionColor));
                  insertLocation.Y = insertLocation.Y - insertLocation.Height / 2;
                } else {
                  insertLocation.Y = insertLocation.Y + insertLocation.Height / 2;
                  if (locationNode.HasSubnodes()) {
                    int Subs = locationNode.GetTotalHeight();
                    insertLocation.Y = insertLocation.Y + (Subs - locationNode.Height);
                  }
                  dropBrush = new SolidBrush(Color.FromArgb(150, _DropRegionColor));
                }
                insertLocation.Y = insertLocation.Y + insertLocation.Height / 4;
                insertLocation.Height = insertLocation.Height * 2 / 4;
                e.Graphics.FillRectangle(dropBrush, insertLocation);
                dropBrush.Dispose();
              } else
                Cursor = Cursors.No;
            } else
              Cursor = Cursors.No;

          }
        }
        sw.Stop();
      }
    }
    protected override void OnMouseMove(MouseEventArgs e) {
      // The caller's paint lock is saved and paint is locked while this handler runs, then
      // restored at the end, so any paint during UnCouple or wheel forwarding is skipped.
      bool lockPaint = _lockPaint;
      _lockPaint = true;
      // && binds tighter than ||, so this passes when the left button has been held longer than
      // GraceTime, or when the pointer is more than GraceDistance from the press point.
      if (e.Button == MouseButtons.Left && _mouseTimer.ElapsedMilliseconds > _graceTime || Distance(_start, e.Location) > _graceDistance) {
        // On the time path the pointer must still be over the pressed node; the distance path
        // needs no such match. After UnCouple the press node is cleared, so a further UnCouple
        // call returns at once.
        if (_mouseDownNode == FindNodeAtPoint(e.Y) || Distance(_start, e.Location) > _graceDistance) {
          UnCouple(e);
          _mouseDownNode = null;
          _start.X = 0;
          _start.Y = 0;
          _mouseTimer.Stop();
        }
      }
      // Checks for scrolling with middle mouse button
      if (_MiddleMouseScrollOrigin != Point.Empty) {
        // Vertical movement since the last sample becomes a wheel delta, positive when the pointer
        // moves up; OnMouseWheel uses only its sign, so each move event scrolls ScrollSpeed
        // pixels.
        OnMouseWheel(new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, (_MiddleMouseScrollOrigin.Y - e.Y)));
        _MiddleMouseScrollOrigin = e.Location;
      }
      // This is to see where the mouse is on the Treeview so the positions can be readjusted
      CurrentYPos = e.Y;
      _lockPaint = lockPaint;
      // While the fade timer runs, its ticks already repaint.
      if (!ReturnTimer.Enabled) Invalidate();
    }
    /// <summary>
    /// Lets another control forward input: e.Location must be in screen coordinates and is
    /// converted to client coordinates before the normal handler runs.
    /// </summary>
    public void ExternalMouseMoveInput(MouseEventArgs e) {
      Point MovePosition = PointToClient(e.Location);
      MouseEventArgs ParsedEventArg = new MouseEventArgs(e.Button, e.Clicks, MovePosition.X, MovePosition.Y, e.Delta);
      OnMouseMove(ParsedEventArg);
    }
    /// <summary>
    /// Same conversion as ExternalMouseMoveInput, for wheel input.
    /// </summary>
    public void ExternalMouseWheelInput(MouseEventArgs e) {
      Point MovePosition = PointToClient(e.Location);
      MouseEventArgs ParsedEventArg = new MouseEventArgs(e.Button, e.Clicks, MovePosition.X, MovePosition.Y, e.Delta);
      OnMouseWheel(ParsedEventArg);
      Invalidate();
    }
    /// <summary>
    /// Leaving is ignored while a node is uncoupled, so the bulge does not fade during a drag.
    /// </summary>
    protected override void OnMouseLeave(EventArgs e) {
      if (_itemUnCoupled) return;
      MouseGrow = false;
      if (!ReturnTimer.Enabled) StartSmoothReturn(_growDuration);
    }
    /// <summary>
    /// Starts the fade-in, or, if a fade is running, only flips its direction.
    /// </summary>
    protected override void OnMouseEnter(EventArgs e) {
      MouseGrow = true;
      if (!ReturnTimer.Enabled) StartSmoothReturn(_growDuration);
    }
    /// <summary>
    /// Scrolls by ScrollSpeed in the wheel's direction only if the first row stays below 90% of the
    /// list height above the top and the last row's bottom stays above the bottom plus 90% of it.
    /// Example: a list 200 tall in a 400 client: the first row may not reach −180 and the last
    /// row's bottom may not reach 580.
    /// </summary>
    protected override void OnMouseWheel(MouseEventArgs e) {
      if (_visibleNodes.Count > 0) {
        // Refreshes heights and positions before the list is measured.
        UpdateVisibleNodesPositions();
        int visibleDistance = ScrollSpeed * Math.Sign(e.Delta);
        int listLength = 0;
        foreach (eXircTreeNode n in _visibleNodes) {
          listLength += n.Height;
        }

        Boolean topCheck = ((_visibleNodes[0].Y + visibleDistance) > -listLength * .9);
        Boolean bottomCheck = ((_visibleNodes[_visibleNodes.Count - 1].Y + _visibleNodes[_visibleNodes.Count - 1].Height + visibleDistance) < ClientRectangle.Height + listLength * .9);

        if (topCheck && bottomCheck) {
          // A positive delta moves every row down.
          _mouseScroll += ScrollSpeed * Math.Sign(e.Delta);
          // used for viewing range
          int top = 0;
          int bottom = 0;

          top = ClientRectangle.Height / 2 - listLength - visibleDistance;
          bottom = ClientRectangle.Height / 2 + listLength - visibleDistance;

          // used for scrolling over a larger area than just the viewing area
          top = (int)((-listLength) * .9);
          bottom = (int)(ClientRectangle.Height + listLength * .9);
          listLength = bottom - top - listLength;
        }
      }
      Invalidate();
    }

    /// <summary>
    /// Forwards the click in client coordinates to the row under the pointer and repaints only that
    /// row's rectangle.
    /// </summary>
    protected override void OnMouseClick(MouseEventArgs e) {
      eXircTreeNode n = FindNodeAtPoint(e.Y);
      if (n != null) {
        n.Clicked(e.X, e.Y, e);
        Invalidate(n.NodeRectangle);
      }
    }
    /// <summary>
    /// Releasing any button ends press tracking, so a later move cannot start a drag on the time
    /// path; releasing the middle button ends middle scrolling.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e) {
      _mouseTimer.Stop();
      _mouseDownNode = null;
      if (e.Button == MouseButtons.Middle) {
        _MiddleMouseScrollOrigin = Point.Empty;
      }
      base.OnMouseUp(e);
    }
    /// <summary>
    /// A left press starts the grace timer and records where and on which row it happened, the
    /// inputs OnMouseMove checks before uncoupling.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e) {
      if (e.Button == MouseButtons.Left) {
        _mouseTimer.Reset();
        _mouseTimer.Start();
        _start = e.Location;
        _mouseDownNode = FindNodeAtPoint(e.Y);
      }
      if (e.Button == MouseButtons.Middle) {
        _MiddleMouseScrollOrigin = e.Location;
      }
      base.OnMouseDown(e);
    }

    /// <summary>
    /// The cached background is rebuilt only when an image is set, to match the new client size.
    /// </summary>
    protected override void OnResize(EventArgs e) {
      if (BackgroundImage != null) UpdateBackGroundImageTemplate();
      Invalidate();
      base.OnResize(e);
    }
    #endregion
    #region Uncoupling / Coupling controls


    /// <summary>
    /// Puts a dragged node back and ends the drag. pos is in screen coordinates; the node goes
    /// above the row under it when pos is in that row's upper half and below it otherwise. Example:
    /// dropping on the lower half of the root at index 2 gives appendOffset −1 and inserts at 3.
    /// </summary>
    public void Couple(eXircTreeNode couplingNode, MouseEventArgs e, Point pos, FloatingItem f) {

      Point viewPosition = PointToClient(pos);
      // This is roundabout but "cursotPos" isn't working past the bounds of the FloatingItem
      eXircTreeNode dropNode = FindNodeAtPoint(viewPosition.Y);
      Cursor = Cursors.Default;
      int appendOffset = 0;

      if (dropNode != null) {
        if ((dropNode.Y + dropNode.Height / 2) > viewPosition.Y)
          appendOffset = 0;
        else
          appendOffset = -1;
      }
      int offSetInsert;
      // A root goes beside a root target; when the list is empty it is added, and when the target
      // is missing or not a root it returns to its original index.
      if (couplingNode.Parent == null) {
        // Coupling Root Node
        if (_rootNodes.Count == 0) {
          _rootNodes.Add(couplingNode);
        } else {
          if (dropNode != null) {
            // IndexOf is −1 for a target that is not a root; that case is caught on the next line.
            offSetInsert = _rootNodes.IndexOf(dropNode) - appendOffset;
            if (_rootNodes.IndexOf(dropNode) > -1)
              _rootNodes.Insert(offSetInsert, couplingNode);
            else {
              _rootNodes.Insert(_unCouplingIndex, couplingNode);
            }
          } else {
            _rootNodes.Insert(_unCouplingIndex, couplingNode);
          }
        }
      } else {
        // Coupling Child Node
        if (dropNode == null) {
          // With no target, or a target with another parent, the dragged node returns to its
          // original index among its parent's subnodes.
          couplingNode.Parent.Subnodes.Insert(_unCouplingIndex, _unCoupledNode);
        } else {
          // A sibling target places it above or below that sibling, using the same offset rule as
          // for roots.
          if (dropNode.Parent == couplingNode.Parent) {
            if (dropNode.Parent.Subnodes.Count == 0) {
              dropNode.Parent.Subnodes.Add(couplingNode);
            } else {
              offSetInsert = dropNode.Parent.Subnodes.IndexOf(dropNode) - appendOffset;
              dropNode.Parent.Subnodes.Insert(offSetInsert, couplingNode);
            }
          } else {
            couplingNode.Parent.Subnodes.Insert(_unCouplingIndex, _unCoupledNode);
          }
        }
      }
      // Closing the floating window and clearing the flags ends the drag; the flat list emptied by
      // UnCouple is rebuilt here.
      f.Close();
      _unCoupledNode.IsUncoupled = false;

      // Resetting Uncoupling Variables
      _itemUnCoupled = false;
      _unCoupledNode = null;
      UpdateAllNodes();
      Invalidate();
    }

    /// <summary>
    /// Pulls the pressed node out of the tree into a new floating window that follows the pointer.
    /// Both flat lists are emptied, and the node's original index is kept in _unCouplingIndex for
    /// Couple.
    /// </summary>
    public void UnCouple(MouseEventArgs e) {
      if (_itemUnCoupled || _mouseDownNode == null) return;

      eXircTreeNode unCoupleAttempt = _mouseDownNode;

      _allNodes.Clear();
      _visibleNodes.Clear();

      if (unCoupleAttempt == null) return;

      if (unCoupleAttempt.Parent != null) {
        eXircTreeNode parent = unCoupleAttempt.Parent;
        // The index is read before removal so it still points at the node's old slot.
        _unCouplingIndex = unCoupleAttempt.Parent.Subnodes.IndexOf(unCoupleAttempt);

        parent.RemoveNode(unCoupleAttempt);
      } else {
        _unCouplingIndex = _rootNodes.IndexOf(unCoupleAttempt);
        _rootNodes.Remove(unCoupleAttempt);

      }
      // A selected node loses its selection while it floats.
      if (unCoupleAttempt.Selected) {
        _selected = null;
        unCoupleAttempt.Selected = false;
      }

      FloatingItem FloatControl = new FloatingItem();
      // The floating window carries this control in its Tag.
      FloatControl.Tag = this;
      FloatControl.Show();
      // Grab offset of the pointer within the node, shifted up 5 pixels; when it falls outside the
      // node's text length or height, the window is grabbed at the node's middle instead.
      FloatControl.OffSetX = e.X - unCoupleAttempt.X;
      FloatControl.OffSetY = e.Y - unCoupleAttempt.Y - 5;
      if (Math.Abs(FloatControl.OffSetX) > unCoupleAttempt.TextLength || Math.Abs(FloatControl.OffSetY) > unCoupleAttempt.Height) {
        FloatControl.OffSetX = unCoupleAttempt.TextLength / 2;
        FloatControl.OffSetY = unCoupleAttempt.Height / 2;
      }
      FloatControl.Item = unCoupleAttempt;
      // The window opens over the node's current screen position.
      FloatControl.Location = PointToScreen(new Point(unCoupleAttempt.X, unCoupleAttempt.Y));
      // White pixels of the floating window are rendered transparent.
      FloatControl.TransparencyKey = System.Drawing.Color.White;
      Win32.SendMessage(FloatControl.Handle, 0x0201, 0, 0);

      _mouseTimer.Stop();

      // Set only after the window is shown; while true, OnPaint draws the drop overlay and
      // OnMouseLeave skips the fade.
      _itemUnCoupled = true;
      _unCoupledNode = unCoupleAttempt;

      // Setting this node to a uncoupled state, so that the Clicked method does not 
      // perform the "subnode location" method
      _unCoupledNode.IsUncoupled = true;

      // Force cursor back to hand cursor, since the test for the _itemUncoupled flag in the NodeClick overload fails
      // due to boolean test being set after the node clicked function executes.
      Cursor = Cursors.Hand;
    }
    #endregion
  }
}
