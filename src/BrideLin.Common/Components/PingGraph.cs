using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BrideLin.Common.Styles;

namespace BrideLin.Common.Components
{
    /// <summary>
    /// For every virtual IRC server a data collector instance will be instancated. The collector will store the lag information and
    /// will provide methods to receive wanted data.
    /// </summary>
    public class PingDataCollector
    {
        private Color _Color;
        private int _minPos;
        private int _maxPos;

        /// <summary>
        /// Stores all the lag information
        /// </summary>
        private List<UInt32> PingList = new List<UInt32>();

        /// <summary>
        /// Get/Set the color, with the color the user can distinguish between different data collectors
        /// </summary>
        public Color Color
        {
            get { return _Color; }
            set { _Color = value; }
        }
        /// <summary>
        /// The upper value, arises from the GetMaxInRange function
        /// </summary>
        public UInt32 Max;
        /// <summary>
        /// The lower value, arises from the GetMinInRange function
        /// </summary>
        public UInt32 Min;
        /// <summary>
        /// Returns the upper value in the lag-range, arises from the GetMaxInRange function
        /// </summary>
        public int MaxPos
        {
            get { return _maxPos; }
        }
        /// <summary>
        /// Returns the lower value in the lag-range, arises from the GetMinInRange function
        /// </summary>
        public int MinPos
        {
            get { return _minPos; }
        }

        /// <summary>
        /// Constructs a new PingDataCollector
        /// </summary>
        /// <param name="color">Specify the color of the data collector</param>
        public PingDataCollector(Color color)
        {
            _Color = color;
        }

        /// <summary>
        /// Adds lag to the data collector
        /// </summary>
        /// <param name="Ping">Should be the ping in [ms] as unsigned 32 bit</param>
        public void AddData(UInt32 Ping)
        {
            PingList.Add(Ping);
        }

        /// <summary>
        /// Returns a List of lag's
        /// </summary>
        /// <param name="Range"></param>
        /// <returns></returns>
        public List<UInt32> GetDataRange(int Range)
        {
            List<UInt32> _Range = new List<UInt32>();
            // Range must be >= 0. Any Range at or above Count returns every sample. The result is
            // a copy, so callers cannot change PingList.
            if (Range < PingList.Count)
            {
                _Range.AddRange(PingList.GetRange(PingList.Count - Range, Range));
            }
            else
            {
                _Range.AddRange(PingList.GetRange(0, PingList.Count));
            }
            return _Range;
        }

        /// <summary>
        /// Returns the maximum lag in the upper last data set specified by Range
        /// </summary>
        /// <param name="Range">0 to All</param>
        /// <returns></returns>
        public UInt32 GetMaxInRange(int Range)
        {
            UInt32 _max = 0;
            // i is the distance from the newest sample (0 = newest). For example, with [3,9,4] and
            // Range 3, the max is 9 at i = 1. Range must not exceed Count. With strict >, ties
            // keep the oldest position. Range 0 returns 0 and leaves _maxPos unchanged.
            for (int i = Range - 1; i >= 0; i--)
            {
                if (PingList[PingList.Count - i - 1] > _max)
                {
                    _max = PingList[PingList.Count - i - 1];
                    this._maxPos = i;
                }
            }
            return _max;
        }

        /// <summary>
        /// Returns the minimum lag in the upper last data set specified by Range
        /// </summary>
        /// <param name="Range">0 to All</param>
        /// <returns></returns>
        public UInt32 GetMinInRange(int Range)
        {
            UInt32 _min = UInt32.MaxValue;
            // Same scan as GetMaxInRange. Range 0 returns UInt32.MaxValue and leaves _minPos
            // unchanged.
            for (int i = Range - 1; i >= 0; i--)
            {
                if (PingList[PingList.Count - i - 1] < _min)
                {
                    _min = PingList[PingList.Count - i - 1];
                    this._minPos = i;
                }
            }
            return _min;
        }
    }

    /// <summary>
    /// Collects the PingInformation from various virtual IRC clients and displays them.
    /// </summary>
    public class PingGraph : UserControl
    {
        private const int LowerLimes = 5;
        private const int UpperLimes = 5;
        
        // This maintains a collection of PingDataCollectors, so the collectors can be orderd in an useful way.
        private Dictionary<object, PingDataCollector> _Storage = new Dictionary<object, PingDataCollector>();

        private IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public PingGraph()
        {
            InitializeComponent();
            DoubleBuffered = true;
            StyleManager.Instance.StyleChanged += new StyleManager.StyleChangedEventHandler(OnStyleChanged);
            // The event only reports later changes, so a style that is already loaded is applied
            // here.
            if (StyleManager.Instance.IsStyleLoaded) OnStyleChanged(this);
        }

        /// <summary>
        /// Reacts on style-changes
        /// </summary>
        /// <param name="sender"></param>
        public void OnStyleChanged(object sender)
        {
            BackColor = StyleManager.Instance.CurrentStyle.PingGraphBackgroundColor;
            Refresh();
            Invalidate();
        }

        /// <summary>
        /// Creates a new PingDataCollector
        /// </summary>
        /// <param name="referenceObject">Admin Objectpointer so that you don't lose track about a specific collector</param>
        /// <param name="color">To distinguish the lag on the graph</param>
        public void AddSession(object referenceObject, Color color)
        {
            _Storage.Add(referenceObject, new PingDataCollector(color));
            // Seeds every collector with a 0 sample, so OnPaint can read _range[0]. A
            // referenceObject that is already registered makes Dictionary.Add throw
            // ArgumentException.
            AddData(referenceObject, 0);
        }

        /// <summary>
        /// Stores the new lag information into the respective Collector, repaints the ping graph
        /// </summary>
        /// <param name="referenceObject">Specify the Collector by using your Admin Pointer</param>
        /// <param name="PingData">The lag in [ms] as unsigned 32bit</param>
        public void AddData(object referenceObject, UInt32 PingData)
        {
            // An unregistered referenceObject makes the indexer throw KeyNotFoundException, so
            // AddSession must come first.
            if (_Storage[referenceObject] != null)
            {
                _Storage[referenceObject].AddData(PingData);
            }

            Invalidate();
        }

        /// <summary>
        /// Removes DataCollector
        /// </summary>
        /// <param name="referenceObject"></param>
        public void DeleteSession(object referenceObject)
        {
            // Removing an unknown key does nothing.
            _Storage.Remove(referenceObject);
        }

        /// <summary>
        /// Here is all the magic :) in fact its a function optimized for higher ms,
        /// to take care about lower differences more will be invested.
        /// </summary>
        /// <param name="Value">incoming lag from a Collector</param>
        /// <returns></returns>
        private double ScaleValue(UInt32 Value)
        {
            // Maps any lag onto 0..1 as 2/π·atan(v/500), so low values spread out and high ones
            // flatten. For example, 0 ms gives 0, 500 ms gives 0.5 and 1500 ms gives about 0.795;
            // no finite value reaches 1.
            return (2 * Math.Atan((double)Value / 500)) / Math.PI;
        }
        
        // Nothing but painting
        /// <summary>
        /// Our main draw method
        /// </summary>
        /// <param name="e"></param>
        [EditorBrowsable]
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            using (SolidBrush backBrush = new SolidBrush(BackColor))
                g.FillRectangle(backBrush, ClientRectangle);

            Point _oldCoordinate = new Point(0, 0);
            Point _newCoordinate = new Point(0, 0);

            if (_Storage.Count == 0) return;

            int DrawingRange = ClientSize.Height - LowerLimes - UpperLimes; //This is the range where we draw our line. 
            
            foreach (PingDataCollector _collector in _Storage.Values)
            {
                // One sample per horizontal pixel: only the newest Width samples are drawn, with
                // the oldest at X = 0.
                List<uint> _range = _collector.GetDataRange(ClientRectangle.Width);
                
                Pen _tmpPen = new Pen(_collector.Color);

                // Screen Y grows downward, so the scaled value is subtracted from the height. For
                // example, a height of 110 gives DrawingRange 100, and 500 ms lands at Y = 110 -
                // 50 = 60. Because the scaled value stays below 1, Y stays above Height -
                // DrawingRange.
                _oldCoordinate.Y = ClientSize.Height - (int)Math.Round(ScaleValue(_range[0]) * DrawingRange);
                _oldCoordinate.X = 0;
                // A zero-length line marks the first point, so a collector holding a single sample
                // still shows something.
                g.DrawLine(_tmpPen, _oldCoordinate, _oldCoordinate);

                for (int i = 1; i < _range.Count; i++)
                {
                    _newCoordinate.Y = ClientSize.Height - (int)Math.Round(ScaleValue(_range[i]) * DrawingRange);
                    _newCoordinate.X = i;
                    g.DrawLine(_tmpPen, _oldCoordinate, _newCoordinate);
                    _oldCoordinate = _newCoordinate;
                }
                _tmpPen.Dispose();
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Reacts on the resize event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            // The number of drawn samples depends on Width, so a resize needs a full repaint.
            Invalidate();
            base.OnResize(e);
        }

        /// <summary>
        /// Releases the used resources.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Detaches from the singleton; otherwise StyleManager keeps a reference to this
            // control and keeps calling OnStyleChanged after disposal. A new delegate with the
            // same target and method removes the original.
            StyleManager.Instance.StyleChanged -= new StyleManager.StyleChangedEventHandler(OnStyleChanged);
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "PingGraph";
        }
    }
}
