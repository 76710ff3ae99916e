/*
 * A serializable snapshot of a chart's palette settings and its lines. FromChart copies same-named
 * Palette properties in by reflection, then takes the axis and grid pen colors and widths by hand.
 * ToChart does the reverse and rebuilds every line's pen before adding the line back to the chart.
 * The color and width dictionaries use the same keys as LineCollection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// 序列化的Chart，用以存储和还原Chart的设置
    /// </summary>
    [Serializable]
    internal class SerializeChart
    {
        #region 属性

        private double _XScale = 1;
        public double XScale
        {
            get { return _XScale; }
            set
            {
                // Clamps against MaxScale and MinScale as they stand when the value is set. With
                // the defaults, 0 becomes 0.000001 and 2,000,000 becomes 999999. During a
                // reflection copy, property order decides which limits apply.
                if (value > MaxScale)
                {
                    _XScale = MaxScale;
                }
                else if (value < this.MinScale)
                {
                    _XScale = this.MinScale;
                }
                else
                {
                    _XScale = value;
                }
            }
        }
        private double _YScale = 1;
        public double YScale
        {
            get { return _YScale; }
            // Clamped the same way as XScale.
            set
            {
                if (value > MaxScale)
                {
                    _YScale = MaxScale;
                }
                else if (value < this.MinScale)
                {
                    _YScale = this.MinScale;
                }
                else
                {
                    _YScale = value;
                }
            }
        }
        private double _MaxScale = 999999;
        public double MaxScale
        {
            get
            {
                return _MaxScale;
            }
            set
            {
                _MaxScale = value;
            }
        }

        private double _MinScale = 0.000001;
        public double MinScale
        {
            get { return _MinScale; }
            set { _MinScale = value; }
        }

        private double _XOriginValue = 0;
        public double XOriginValue
        {
            get { return _XOriginValue; }
            set { _XOriginValue = value; }
        }
        private double _YOriginValue = 0;
        public double YOriginValue
        {
            get { return _YOriginValue; }
            set { _YOriginValue = value; }
        }

        private string _XCaption = "X轴标题";
        public string XCaption
        {
            get { return _XCaption; }
            set { _XCaption = value; }
        }
        private string _YCaption = "Y轴标题";
        public string YCaption
        {
            get { return _YCaption; }
            set { _YCaption = value; }
        }
        private string _XUnit = string.Empty;
        public string XUnit
        {
            get { return _XUnit; }
            set { _XUnit = value; }
        }
        private string _YUnit = string.Empty;
        public string YUnit
        {
            get { return _YUnit; }
            set { _YUnit = value; }
        }
        private Color _CaptionColor = Color.Blue;
        public Color CaptionColor
        {
            get { return _CaptionColor; }
            set { _CaptionColor = value; }
        }
        private Color _AxisPenColor = Color.Blue;
        public Color AxisPenColor
        {
            get { return _AxisPenColor; }
            set { _AxisPenColor = value; }
        }
        private float _AxisPenWidth = 2f;
        public float AxisPenWidth
        {
            get { return _AxisPenWidth; }
            set { _AxisPenWidth = value; }
        }
        private Color _GridPenColor = Color.Gainsboro;
        public Color GridPenColor
        {
            get { return _GridPenColor; }
            set { _GridPenColor = value; }
        }
        private float _GridPenWidth = 1f;
        public float GridPenWidth
        {
            get { return _GridPenWidth; }
            set { _GridPenWidth = value; }
        }
        private Point _OriginPoint = new Point(100, 200);
        /// <summary>
        /// 坐标系第一象限的原点
        /// </summary>
        public Point OriginPoint
        {
            get { return _OriginPoint; }
            set { _OriginPoint = value; }
        }
        private int _XDecimalPalces = 2;
        public int XDecimalPalces
        {
            get { return _XDecimalPalces; }
            set
            {
                // Negative values are ignored and the previous count is kept.
                if (value >= 0)
                {
                    _XDecimalPalces = value;
                }
            }
        }
        private int _YDecimalPalces = 2;
        public int YDecimalPalces
        {
            get { return _YDecimalPalces; }
            set
            {
                if (value >= 0)
                {
                    _YDecimalPalces = value;
                }
            }
        }
        private double _XZoomScale = 0.1f;
        public double XZoomScale
        {
            get { return _XZoomScale; }
            set
            {
                // Only values in [0, 1) are accepted; anything else, including 1, is ignored.
                if (value >= 0 && value < 1)
                    _XZoomScale = value;
            }
        }
        private double _YZoomScale = 0.1f;
        public double YZoomScale
        {
            get { return _YZoomScale; }
            set
            {
                if (value >= 0 && value < 1)
                    _YZoomScale = value;
            }
        }

        /// <summary>
        /// Holds Line objects whose pens are not serialized, so LineColors and LineWidths carry
        /// what is needed to rebuild them.
        /// </summary>
        private Dictionary<string, Line> _LineCollection = new Dictionary<string, Line>();
        public Dictionary<string, Line> LineCollection
        {
            get { return _LineCollection; }
            set { _LineCollection = value; }
        }
        private Dictionary<string, Color> _LineColors = new Dictionary<string, Color>();
        public Dictionary<string, Color> LineColors
        {
            get { return _LineColors; }
            set { _LineColors = value; }
        }

        private Dictionary<string, float> _LineWidths = new Dictionary<string, float>();
        public Dictionary<string, float> LineWidths
        {
            get { return _LineWidths; }
            set { _LineWidths = value; }
        }
        #endregion
        /// <summary>
        /// 根据传入的Chart对象提取必要的参数
        /// </summary>
        /// <param name="chart"></param>
        public void FromChart(Chart chart)
        {
            // Copies every Palette property whose name and type match one here. The pens are
            // handled below because this class stores only their color and width.
            Serialize.CopyPropertyValue(chart.Palette, this, false);

            this.AxisPenColor = chart.Palette.AxisPen.Color;
            this.AxisPenWidth = chart.Palette.AxisPen.Width;
            this.GridPenColor = chart.Palette.GridPen.Color;
            this.GridPenWidth = chart.Palette.GridPen.Width;
            // This takes the chart's dictionary itself, not a copy. Colors and widths are added
            // with Add, so calling FromChart twice on one instance throws on the repeated keys.
            this.LineCollection = chart.Lines;
            foreach (var item in LineCollection.Keys)
            {
                this._LineColors.Add(item, LineCollection[item].Pen.Color);
                this._LineWidths.Add(item, LineCollection[item].Pen.Width);
            }
        }
        /// <summary>
        /// 根据传入的Chart对象还原各种参数
        /// </summary>
        /// <param name="chart"></param>
        public void ToChart(Chart chart)
        {
            // Writes same-named properties back onto the Palette, then restores the pen settings
            // it cannot carry.
            Serialize.CopyPropertyValue(this, chart.Palette, false);

            chart.Palette.AxisPen.Color = this.AxisPenColor;
            chart.Palette.AxisPen.Width = AxisPenWidth;
            chart.Palette.GridPen.Color = GridPenColor;
            chart.Palette.GridPen.Width = GridPenWidth;
            chart.DeleteLine();
            foreach (var item in this.LineCollection.Keys)
            {
                // Every key in LineCollection must also be in LineColors and LineWidths, as
                // FromChart ensures, or the lookup throws. Lines of type CrossLineNS or
                // CrossLineWE also get a dash pattern of 20 on and 10 off.
                this.LineCollection[item].Pen = new Pen(_LineColors[item], _LineWidths[item]);
                if (this.LineCollection[item] is CrossLineNS || this.LineCollection[item] is CrossLineWE)
                {
                    this.LineCollection[item].Pen.DashPattern = new float[] { 20f, 10f };
                }
                chart.AddLine(this.LineCollection[item]);
            }
        }
    }
}
