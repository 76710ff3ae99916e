/*
 * Maps between window pixels and a natural coordinate system, and paints that system with GDI+: a
 * grid, tick marks with numeric labels, axis lines, a corner legend of two arrows with captions,
 * and substitute axes pinned to the canvas edge when the origin is scrolled out of view. Four
 * settings fix the mapping: the pixel OriginLocation, the natural values XOriginValue and
 * YOriginValue at that pixel, and XScaleValue and YScaleValue, the natural units covered by one
 * grid cell of GridCellWidth by GridCellHeight pixels. Draw paints the background in a fixed
 * order, DrawLines lets each Line paint itself against this palette, and DrawCrossLines adds the
 * mouse readout. The zoom methods rescale through the clamped scale setters, which raise
 * ScaleChanged. The clipping, origin-recompute and map-position helpers work on Line point lists
 * through PPoint2UPoint and UPoint2PPoint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// 坐标系类
    /// </summary>
    public class Palette
    {
        /// <summary>
        /// Handlers receive both current scales, whichever axis changed.
        /// </summary>
        public delegate void ScaleChangedHandle(double xScale,double yScale);
        /// <summary>
        /// Raised only from the XScaleValue and YScaleValue setters, when the assigned value
        /// differs from the stored one; origin, cell size and other property changes do not raise
        /// it.
        /// </summary>
        public event ScaleChangedHandle ScaleChanged;

        /// <summary>
        /// One StringFormat is shared by every vertical X-axis label. DrawCoordinates sets its
        /// Alignment to Near and the edge X-axis labels set it to Far, so each use assigns
        /// Alignment just before drawing instead of relying on the last value.
        /// </summary>
        private StringFormat _StringFomratDirectionVertical =
            new StringFormat(StringFormatFlags.DirectionVertical);

        /// <summary>
        /// 辅助坐标轴的原点位置
        /// </summary>
        private Point _VisualOriginPoint = new Point(0,0);

        #region private fileds
        /// <summary>
        /// 屏幕像素总宽度
        /// </summary>
        private int _Width = 1000;
        /// <summary>
        /// 屏幕像素总高度
        /// </summary>
        private int _Height = 1000;
        /// <summary>
        /// 是否显示坐标系
        /// </summary>
        private bool _CoordinateAxisVisible = true;
        /// <summary>
        /// 是否显示网格
        /// </summary>
        private bool _GridLineVisible = true;
        /// <summary>
        /// 网格宽度
        /// </summary>
        private int _GridCellWidth = 30;
        /// <summary>
        /// 网格高度
        /// </summary>
        private int _GridCellHeight = 30;
        /// <summary>
        /// 坐标轴的文本样式
        /// </summary>
        private Font _AxisFont = new Font("宋体", 9);
        /// <summary>
        /// Scratch value for the scale setters: true when the incoming value differs from the
        /// stored scale before clamping. Only the setter that wrote it reads it.
        /// </summary>
        private bool _scalechanged_flag = false;
        /// <summary>
        /// xy比例尺量为一个窗口像素格时对应的自然坐标数量
        /// 如果这个值是1，这说明窗口每个格子的自然坐标从-1-0-1-2-3-4-5-6...左到右,
        /// 在一个像素的高度上，从-1-0-1-2-3-4-5-6...
        /// 如果是2： 在一个格子上，从-2-0-2-4-6-8...左到右
        /// 从-2-0-2-4-6-8......下到上
        /// </summary>
        private double _XScaleValue = 1;
        /// <summary>
        /// Upper clamp bound that both scale setters apply.
        /// </summary>
        private double _MaxiScaleValue = 999999;
        /// <summary>
        /// Lower clamp bound that both scale setters apply; it also keeps the scales above zero for
        /// the divisions in UPoint2PPoint.
        /// </summary>
        private double _MiniScaleValue = 0.000001;
        /// <summary>
        /// Y counterpart of _XScaleValue: natural units covered by one grid cell vertically.
        /// </summary>
        private double _YScaleValue = 1;
        /// <summary>
        /// 坐标原点的自然坐标值
        /// </summary>
        private double _XOriginValue = 0;
        /// <summary>
        /// Natural Y value shown at the OriginLocation pixel row.
        /// </summary>
        private double _YOriginValue = 0;
        /// <summary>
        /// Caption that DrawMemo draws above the horizontal legend arrow.
        /// </summary>
        private string _XCaption = "X轴标题";
        /// <summary>
        /// Caption that DrawMemo draws vertically beside the vertical legend arrow.
        /// </summary>
        private string _YCaption = "Y轴标题";
        private Font _CaptionFont = new Font("宋体", 9);
        /// <summary>
        /// 坐标轴画笔
        /// </summary>
        private Pen _AxisPen = new Pen(Color.Blue, 1);
        /// <summary>
        /// 网格画笔
        /// </summary>
        private Pen _GridPen = new Pen(Color.Gainsboro, 1);
        /// <summary>
        /// 坐标系原点的像素坐标
        /// </summary>
        private Point _OriginLocation = new Point(90, 120);
        /// <summary>
        /// Digit count passed to MyMath.Round45 for X tick labels; the mouse readout uses one more.
        /// ZoomInX and ZoomOutX may overwrite it with the count that MyMath.FormatRound4 or
        /// FormatRound5 leaves in its ref argument.
        /// </summary>
        private int _XDecimalPalces = 2;
        /// <summary>
        /// Y counterpart of _XDecimalPalces, used for Y tick labels and rewritten by the Y zoom
        /// methods.
        /// </summary>
        private int _YDecimalPalces = 2;
        /// <summary>
        /// 图像缩放能力
        /// </summary>
        private double _XZoomScale = 0.1f;
        /// <summary>
        /// Fraction applied per zoom step on Y. With 0.1, each step multiplies YScaleValue by 0.9
        /// (zoom in) or by 1.1 (zoom out).
        /// </summary>
        private double _YZoomScale = 0.1f;
        /// <summary>
        /// When true, X tick labels are drawn with _StringFomratDirectionVertical, so the text runs
        /// vertically rather than along the axis.
        /// </summary>
        private bool _XCoordinateDirectionVertical = false;
        /// <summary>
        /// 鼠标坐标颜色
        /// </summary>
        private Color _MouseCoordiateColor = Color.Red;
        /// <summary>
        /// 指示当坐标原点超出视图区域时
        /// 显示坐标轴的操作
        /// </summary>
        private bool _ShowOverstepAxis = true;
        /// <summary>
        /// 显示跟随鼠标的定位辅助线
        /// </summary>
        private bool _ShowMouseCrossLine = true;
        /// <summary>
        /// 鼠标跟随辅助线的画笔
        /// </summary>
        private Pen _MouseCrossLinePen = new Pen(Color.FromArgb(100,Color.Red), 1);
        #endregion private fileds

        /// <summary>
        /// 坐标系画板的构造函数
        /// </summary>
        public Palette()
        {
            // The dash pattern is 20 units drawn and 10 skipped, measured in pen widths (one pixel
            // here). A pen assigned later through MouseCrossLinePen keeps its own pattern.
            _MouseCrossLinePen.DashPattern = new float[]{ 20, 10 };
        }

        #region Public Methods
        /// <summary>
        /// 屏幕像素总宽度
        /// </summary>
        public int Width
        {
            get
            {
                return _Width;
            }
            set
            {
                _Width = value;
            }
        }
        /// <summary>
        /// 屏幕像素总高度
        /// </summary>
        public int Height
        {
            get
            {
                return _Height;
            }
            set
            {
                _Height = value;
            }
        }
        /// <summary>
        /// 是否显示坐标轴
        /// </summary>
        public bool CoorinateAxisVisible
        {
            get
            {
                return _CoordinateAxisVisible;
            }
            set
            {
                _CoordinateAxisVisible = value;
            }
        }
        /// <summary>
        /// 是否显示网格线
        /// </summary>
        public bool GirdLineVisible
        {
            get
            {
                return _GridLineVisible;
            }
            set
            {
                _GridLineVisible = value;
            }
        }
        /// <summary>
        /// 每个网格的像素宽度
        /// </summary>
        public int GridCellWidth
        {
            get
            {
                return _GridCellWidth;
            }
            set
            {
                _GridCellWidth = value;
            }
        }
        /// <summary>
        /// 每个网格的像素高度
        /// </summary>
        public int GridCellHeight
        {
            get
            {
                return _GridCellHeight;
            }
            set
            {
                _GridCellHeight = value;
            }
        }
        /// <summary>
        /// 坐标轴标尺文本样式
        /// </summary>
        public Font AxisFont
        {
            get
            {
                return _AxisFont;
            }
            set
            {
                _AxisFont = value;
            }
        }
        /// <summary>
        /// X轴比例尺
        /// </summary>
        public double XScaleValue
        {
            get
            {
                return _XScaleValue;
            }
            set
            {
                // The comparison uses the old stored value before clamping. An assignment that
                // differs but clamps back to the old value still raises ScaleChanged, and
                // assigning the current value raises nothing.
                _scalechanged_flag = (value == _XScaleValue) ? false : true;
                // Clamps into [MiniScaleValue, MaxiScaleValue]. With the defaults, 0 becomes
                // 0.000001 and 5000000 becomes 999999.
                if (value > MaxiScaleValue)
                {
                    _XScaleValue = MaxiScaleValue;
                }
                else if (value < MiniScaleValue)
                {
                    _XScaleValue = MiniScaleValue;
                }
                else
                {
                    _XScaleValue = value;
                }

                // The null check skips the call when nothing is subscribed. Both scales are
                // passed, so a handler need not know which axis changed.
                if (ScaleChanged != null && _scalechanged_flag)
                    ScaleChanged(this.XScaleValue, this.YScaleValue);
            }
        }

        /// <summary>
        /// 最大比例尺量
        /// </summary>
        public double MaxiScaleValue
        {
            get
            {
                return _MaxiScaleValue;
            }
            set
            {
                // Changing a bound does not re-clamp the current scales; only the next assignment
                // to XScaleValue or YScaleValue is checked against it.
                _MaxiScaleValue = value;
            }
        }
        /// <summary>
        /// 最小比例尺量
        /// </summary>
        public double MiniScaleValue
        {
            get
            {
                return _MiniScaleValue;
            }
            set
            {
                _MiniScaleValue = value;
            }
        }
        /// <summary>
        /// Y轴比例尺
        /// </summary>
        public double YScaleValue
        {
            get
            {
                return _YScaleValue;
            }
            set
            {
                // Same rule as the X setter: the change flag is computed from the unclamped value.
                _scalechanged_flag = (value == _YScaleValue) ? false : true;
                if (value > MaxiScaleValue)
                {
                    _YScaleValue = MaxiScaleValue;
                }
                else if (value < MiniScaleValue)
                {
                    _YScaleValue = MiniScaleValue;
                }
                else
                {
                    _YScaleValue = value;
                }

                if (ScaleChanged != null && _scalechanged_flag)
                    ScaleChanged(this.XScaleValue, this.YScaleValue);
            }
        }
        /// <summary>
        /// 坐标原点对应自然坐标X值
        /// </summary>
        public double XOriginValue
        {
            get
            {
                return _XOriginValue;
            }
            set
            {
                // Changing this shifts every label and every converted point without moving the
                // pixel origin; Recompute_OriginPosition moves the view this way.
                _XOriginValue = value;
            }
        }
        /// <summary>
        /// 坐标原点对应自然坐标Y值
        /// </summary>
        public double YOriginValue
        {
            get
            {
                return _YOriginValue;
            }
            set
            {
                _YOriginValue = value;
            }
        }
        /// <summary>
        /// X坐标标题
        /// </summary>
        public string XCaption
        {
            get
            {
                return _XCaption;
            }
            set
            {
                _XCaption = value;
            }
        }
        /// <summary>
        /// Y坐标标题
        /// </summary>
        public string YCaption
        {
            get
            {
                return _YCaption;
            }
            set
            {
                _YCaption = value;
            }
        }
        /// <summary>
        /// 标题文本样式
        /// </summary>
        public Font CaptionFont
        {
            get
            {
                return _CaptionFont;
            }
            set
            {
                _CaptionFont = value;
            }
        }
        /// <summary>
        /// 坐标轴样式
        /// </summary>
        public Pen AxisPen
        {
            get
            {
                return _AxisPen;
            }
            set
            {
                _AxisPen = value;
            }
        }
        /// <summary>
        /// 网格样式
        /// </summary>
        public Pen GridPen
        {
            get
            {
                return _GridPen;
            }
            set
            {
                _GridPen = value;
            }
        }
        /// <summary>
        /// 坐标系原点的窗体像素的坐标位置
        /// </summary>
        public Point OriginLocation
        {
            get
            {
                return _OriginLocation;
            }
            set
            {
                // May lie outside 0..Width or 0..Height. Draw then relies on DrawOverstepAxis to
                // show axes at the canvas edge.
                _OriginLocation = value;
            }
        }
        /// <summary>
        /// X轴坐标标度上的小数保留位数
        /// </summary>
        public int XDecimalPalces
        {
            get
            {
                return _XDecimalPalces;
            }
            set
            {
                // Negative values are ignored without notice, and the previous count stays.
                if (value >= 0)
                {
                    _XDecimalPalces = value;
                }
            }
        }
        /// <summary>
        /// Y轴坐标标度上的小数保留位数
        /// </summary>
        public int YDecimalPalces
        {
            get
            {
                return _YDecimalPalces;
            }
            set
            {
                if (value >= 0)
                {
                    _YDecimalPalces = value;
                }
            }
        }
        /// <summary>
        /// X轴方向缩放能力，取值在(0~1)之间
        /// </summary>
        public double XZoomScale
        {
            get
            {
                return _XZoomScale;
            }
            set
            {
                // Accepts 0 up to but excluding 1 and ignores other values without notice. ZoomInX
                // and ZoomOutX also require a value above 0, so a stored 0 turns zooming off on
                // this axis.
                if (value >= 0f && value < 1f)
                {
                    _XZoomScale = value;
                }
            }
        }
        /// <summary>
        /// Y轴方向缩放能力，取值在(0~1)之间
        /// </summary>
        public double YZoomScale
        {
            get
            {
                return _YZoomScale;
            }
            set
            {
                // Same range rule as XZoomScale; 0 turns Y zooming off.
                if (value >= 0f && value < 1f)
                {
                    _YZoomScale = value;
                }
            }
        }
        /// <summary>
        /// X坐标刻度的方向
        /// </summary>
        public bool XCoordinateDirectionVertical
        {
            get
            {
                return _XCoordinateDirectionVertical;
            }
            set
            {
                _XCoordinateDirectionVertical = value;
            }
        }
        /// <summary>
        /// 鼠标坐标位置文字的颜色
        /// </summary>
        public Color MouseCoordiateColor
        {
            get
            {
                return _MouseCoordiateColor;
            }
            set
            {
                _MouseCoordiateColor = value;
            }
        }
        /// <summary>
        /// 当坐标原点超出视图区域时
        /// 显示辅助坐标轴
        /// </summary>
        public bool ShowOverstepAxis
        {
            get
            {
                return _ShowOverstepAxis;
            }
            set
            {
                _ShowOverstepAxis = value;
            }
        }
        /// <summary>
        /// 显示跟随鼠标的定位辅助线
        /// </summary>
        public bool ShowMouseCrossLine
        {
            get
            {
                return _ShowMouseCrossLine;
            }
            set
            {
                _ShowMouseCrossLine = value;
            }
        }
        /// <summary>
        /// 定位辅助线的画笔
        /// </summary>
        public Pen MouseCrossLinePen
        {
            get
            {
                return _MouseCrossLinePen;
            }
            set
            {
                _MouseCrossLinePen = value;
            }
        }

        /// <summary>
        /// Natural X at the left pixel edge. With the defaults (origin pixel 90,120, 30-pixel
        /// cells, scale 1, origin values 0) this is (0-90)/30 = -3.
        /// </summary>
        public double MiniX
        {
            get
            {
                return PPoint2UPoint(new PointF(0, 0)).X;
            }
        }
        /// <summary>
        /// Natural X at pixel Width: (1000-90)/30 ≈ 30.33 with the defaults. The Y passed along has
        /// no effect on X.
        /// </summary>
        public double MaxiX
        {
            get
            {
                return PPoint2UPoint(new PointF(Width, Height)).X;
            }
        }
        /// <summary>
        /// Natural Y at the bottom pixel edge, because pixel Y grows downward: (120-1000)/30 ≈
        /// -29.33 with the defaults.
        /// </summary>
        public double MiniY
        {
            get
            {
                return PPoint2UPoint(new PointF(Width, Height)).Y;
            }
        }
        /// <summary>
        /// Natural Y at pixel row 0: (120-0)/30 = 4 with the defaults.
        /// </summary>
        public double MaxiY
        {
            get
            {
                return PPoint2UPoint(new PointF(0, 0)).Y;
            }
        }

        /// <summary>
        /// Caller-owned object that nothing in this class reads.
        /// </summary>
        private object _Tag = null;
        public object Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }

        /// <summary>
        /// How many pixels past the canvas DisposeOverstepPoints lets a point sit before pulling it
        /// in.
        /// </summary>
        private int _Margin = 2000;
        public int Margin
        {
            get
            {
                return _Margin;
            }
            set
            {
                _Margin = value;
            }
        }
        #endregion Public Methods

        #region 绘图方法

        /// <summary>
        /// 绘制画板
        /// </summary>
        /// <param name="g"></param>
        internal void Draw(Graphics g)
        {
            //初始化绘图环境
            InitializeGraphics(g);
            //绘制坐标系
            DrawGrid(g);
            // Ticks and labels are painted after the grid so they sit on top of the grid lines.
            // The axis lines and the corner legend follow.
            DrawCoordinates(g);
            DrawAxis(g);
            DrawMemo(g);

            // The edge axes are painted last so they overlay everything else when the origin lies
            // outside the canvas.
            if (_ShowOverstepAxis)
            {
                DrawOverstepAxis(g);
            }
        }

        /// <summary>
        /// Each Line draws itself and receives this palette, so it can use the conversions and
        /// bounds. Lines are drawn in the dictionary's enumeration order.
        /// </summary>
        internal void DrawLines(Graphics g, Dictionary<string, Line> lines)
        {
            foreach (string key in lines.Keys)
            {
                lines[key].Draw(g, this);
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 初始化绘图环境
        /// </summary>
        /// <param name="g">绘图面板对象</param>
        private void InitializeGraphics(Graphics g)
        {
            // Every coordinate used later is in pixels, so the page unit is set to pixels before
            // anything is drawn.
            g.PageUnit = GraphicsUnit.Pixel;
        }

        /// <summary>
        /// 绘制网格
        /// </summary>
        /// <param name="g">绘图面板对象</param>
        private void DrawGrid(Graphics g)
        {
            if (_GridLineVisible)
            {
                int tempX, x0, x1;
                int tempY, y0, y1;
                // Lines start at the origin's pixel column and step outward one cell at a time, so
                // they fall on whole-cell distances from the origin, not from the canvas edge.
                // tempX and x1 move together, which makes the lines vertical from y0 to y1. The
                // cell size must be positive for these loops to end.
                tempX = x1 = _OriginLocation.X;
                y0 = 0;
                y1 = _Height;
                while (true)
                {
                    tempX -= _GridCellWidth;
                    x1 -= _GridCellWidth;
                    // The loop ends at or past the left edge. For example, origin X 90 with
                    // 30-pixel cells draws at 60 and 30, and then 0 ends the loop, so no line
                    // lands on the edge itself.
                    if (tempX <= 0) break;
                    g.DrawLine(this._GridPen, tempX, y0, x1, y1);
                }
                // Rightward pass from the origin. The line through the origin itself is left to
                // DrawAxis.
                tempX = x1 = _OriginLocation.X;
                while (true)
                {
                    tempX += _GridCellWidth;
                    x1 += _GridCellWidth;
                    if (tempX >= _Width) break;
                    g.DrawLine(this._GridPen, tempX, y0, x1, y1);
                }

                // Horizontal lines run from x 0 to Width, with tempY and y1 stepping together,
                // first upward from the origin row and then downward.
                tempX = 0;
                tempY = y1 = _OriginLocation.Y;
                x1 = _Width;
                y1 = _OriginLocation.Y;
                while (true)
                {
                    tempY -= _GridCellHeight;
                    y1 -= _GridCellHeight;
                    if (tempY <= 0) break;
                    g.DrawLine(this._GridPen, tempX, tempY, x1, y1);
                }
                tempY = y1 = _OriginLocation.Y;
                while (true)
                {
                    tempY += _GridCellHeight;
                    y1 += _GridCellHeight;
                    if (tempY >= _Height) break;
                    g.DrawLine(this._GridPen, tempX, tempY, x1, y1);
                }

            }
        }

        /// <summary>
        /// 绘制坐标轴标度
        /// </summary>
        /// <param name="g">绘图面板对象</param>
        private void DrawCoordinates(Graphics g)
        {
            if (_CoordinateAxisVisible)
            {
                double valueX = 0, valueY = 0;
                int tempX = 0, tempY = 0;

                int x0 = 0, y0 = 0;
                int x1 = 0, y1 = 0;

                // The flag flips before each tick, so the first tick after the origin is minor and
                // the ticks then alternate. Only major ticks, every second cell, get a label.
                bool isMajorTick = true;  //刻度点状态

                //刻度右对齐
                StringFormat f = new StringFormat();
                // Y-axis labels are right-aligned in their box, so their right ends line up just
                // left of the axis.
                f.Alignment = StringAlignment.Far;

                //负方向
                tempX = x1 = _OriginLocation.X;
                y0 = 0;
                y1 = _Height;
                // The label value walks with the pixel position: each cell to the left subtracts
                // XScaleValue. With origin value 0, scale 1, 30-pixel cells and origin X 90, there
                // is a minor tick at 60 (value -1) and a major tick at 30 labelled -2.
                valueX = _XOriginValue;
                while (true)
                {
                    isMajorTick = !isMajorTick;
                    tempX -= _GridCellWidth;
                    x1 -= _GridCellWidth;
                    valueX -= this.XScaleValue;
                    if (tempX <= 0)
                        break;

                    switch (isMajorTick)
                    {
                        case true:
                            // Major ticks hang 6 pixels below the axis and minor ticks 3.
                            g.DrawLine(this._AxisPen, tempX, _OriginLocation.Y, x1, _OriginLocation.Y + 6);
                            break;
                        case false:
                            g.DrawLine(this._AxisPen, tempX, _OriginLocation.Y, x1, _OriginLocation.Y + 3);
                            break;
                        default:
                            break;
                    }
                    if (isMajorTick)
                    {
                        using (Brush rfBrush = new SolidBrush(this._AxisPen.Color))
                        {
                            // The label is rounded by MyMath.Round45 to XDecimalPalces digits.
                            String str = MyMath.Round45(valueX, XDecimalPalces);

                            if (this._XCoordinateDirectionVertical)
                            {
                                // Reset on each use, because the edge X-axis labels set this
                                // shared format to Far.
                                _StringFomratDirectionVertical.Alignment = StringAlignment.Near;
                                // Labels start 4 pixels left of the tick and 10 pixels below the
                                // axis.
                                g.DrawString(str, _AxisFont, rfBrush, tempX - 4, _OriginLocation.Y + 10, _StringFomratDirectionVertical);
                            }
                            else
                            {
                                g.DrawString(str, _AxisFont, rfBrush, tempX - 4, _OriginLocation.Y + 10);
                            }
                        }
                    }
                }


                //正方向
                tempX = x1 = _OriginLocation.X;
                valueX = _XOriginValue;
                // Reset for the positive direction, so its first tick is minor as well.
                isMajorTick = true;
                while (true)
                {
                    isMajorTick = !isMajorTick;
                    tempX += this._GridCellWidth;
                    x1 += this._GridCellWidth;
                    valueX += this.XScaleValue;
                    if (tempX >= this._Width)
                        break;
                    switch (isMajorTick)
                    {
                        case true:
                            g.DrawLine(this._AxisPen, tempX, _OriginLocation.Y, x1, _OriginLocation.Y + 6);
                            break;
                        case false:
                            g.DrawLine(this._AxisPen, tempX, _OriginLocation.Y, x1, _OriginLocation.Y + 3);
                            break;
                        default:
                            break;
                    }
                    if (isMajorTick)
                    {
                        using (Brush rfBrush = new SolidBrush(_AxisPen.Color))
                        {
                            String str = MyMath.Round45(valueX, XDecimalPalces);

                            if (this._XCoordinateDirectionVertical)
                            {
                                _StringFomratDirectionVertical.Alignment = StringAlignment.Near;
                                g.DrawString(str, _AxisFont, rfBrush, tempX - 4, _OriginLocation.Y + 10, _StringFomratDirectionVertical);
                            }
                            else
                            {
                                g.DrawString(str, _AxisFont, rfBrush, tempX - 4, _OriginLocation.Y + 10);
                            }
                        }
                    }
                }

                //负方向 
                tempX = 0;
                tempY = y1 = _OriginLocation.Y;
                x1 = _Width;
                y1 = _OriginLocation.Y;
                // Moving up the screen (smaller pixel Y) raises the natural Y, so this upward pass
                // adds YScaleValue; the downward pass below subtracts it.
                valueY = _YOriginValue;
                isMajorTick = true;
                while (true)
                {
                    isMajorTick = !isMajorTick;
                    tempY -= this._GridCellHeight;
                    y1 -= this._GridCellHeight;
                    valueY += this.YScaleValue;
                    if (tempY <= 0) break;
                    if (this._CoordinateAxisVisible)
                    {
                        switch (isMajorTick)
                        {
                            case true:
                                // Y ticks point left of the axis: 6 pixels for major ticks and 3
                                // for minor ones.
                                g.DrawLine(this._AxisPen, _OriginLocation.X, tempY, _OriginLocation.X - 6, y1);
                                break;
                            case false:
                                g.DrawLine(this._AxisPen, _OriginLocation.X, tempY, _OriginLocation.X - 3, y1);
                                break;
                            default:
                                break;
                        }
                        if (isMajorTick)
                        {
                            using (Brush rfBrush = new SolidBrush(this._AxisPen.Color))
                            {
                                String str = MyMath.Round45(valueY, YDecimalPalces);
                                // The label box is 115 pixels wide and ends 5 pixels left of the
                                // axis. It is raised 5 pixels so the text sits around the tick.
                                // With the right alignment from f, longer labels grow to the left.
                                RectangleF rf = new RectangleF(
                                        _OriginLocation.X - 120,
                                        tempY - 5,
                                        115,
                                        _AxisFont.GetHeight());
                                g.DrawString(str, _AxisFont, rfBrush, rf, f);
                            }
                        }
                    }
                }


                //正方向
                tempY = y1 = _OriginLocation.Y;
                valueY = _YOriginValue;
                isMajorTick = true;
                while (true)
                {
                    isMajorTick = !isMajorTick;
                    tempY += this._GridCellHeight;
                    y1 += this._GridCellHeight;
                    // Downward on the screen, so the natural Y falls by one scale step per cell.
                    valueY -= this.YScaleValue;
                    if (tempY >= this._Height) break;
                    if (this._CoordinateAxisVisible)
                    {
                        switch (isMajorTick)
                        {
                            case true:
                                g.DrawLine(this._AxisPen, _OriginLocation.X, tempY, _OriginLocation.X - 6, y1);
                                break;
                            case false:
                                g.DrawLine(this._AxisPen, _OriginLocation.X, tempY, _OriginLocation.X - 3, y1);
                                break;
                            default:
                                break;
                        }
                        if (isMajorTick)
                        {
                            using (Brush rfBrush = new SolidBrush(this._AxisPen.Color))
                            {
                                String str = MyMath.Round45(valueY, YDecimalPalces);
                                RectangleF rf = new RectangleF(
                                        _OriginLocation.X - 120,
                                        tempY - 5,
                                        115,
                                        _AxisFont.GetHeight());
                                g.DrawString(str, _AxisFont, rfBrush, rf, f);
                            }
                        }
                    }
                }


                // f is created per call and released here; the shared vertical format is kept for
                // reuse.
                f.Dispose();
            }
        }

        /// <summary>
        /// 绘制坐标轴
        /// </summary>
        /// <param name="g">绘图面板对象</param>
        private void DrawAxis(Graphics g)
        {
            // Both lines span the whole canvas through the origin pixel. When the origin is
            // outside the canvas they fall outside as well, and DrawOverstepAxis covers that case.
            if (_CoordinateAxisVisible)
            {
                //x
                g.DrawLine(this._AxisPen, 0, this._OriginLocation.Y, this._Width, OriginLocation.Y);

                //y
                g.DrawLine(this._AxisPen, this.OriginLocation.X, 0, this.OriginLocation.X, this._Height);
                return;
            }
        }

        private void DrawMemo(Graphics g)
        {
            // Tail of the horizontal legend arrow, 10 pixels from the left and 15 pixels above the
            // bottom.
            PointF p = new PointF(10, this._Height - 15);
            // All sizes are in pixels: the shaft is 3 thick, the head flares 2.5 beyond each side
            // of the shaft, the shaft is 60 long and the head 12 long.
            float wid = 3, hei = 2.5F, len = 60, arrwlen = 12;
            // The gradient runs along the shaft's centre line, in the axis pen's colour, from
            // nearly transparent (alpha 20) at the tail to alpha 120 at the tip.
            using (LinearGradientBrush lgb =
                new LinearGradientBrush(
                new PointF(p.X, p.Y + wid / 2),
                new PointF(p.X + len + arrwlen, p.Y + wid / 2),
                Color.FromArgb(20, this._AxisPen.Color),
                Color.FromArgb(120, this._AxisPen.Color)))
            {
                using (GraphicsPath path = new GraphicsPath())
                {
                    // The outline goes along the top of the shaft, up to the flare, out to the tip
                    // at mid-shaft, back to the lower flare, along the bottom of the shaft and
                    // back to the start. With p at (10, Height-15), the tip lies at (82,
                    // Height-13.5).
                    path.AddLines(new PointF[] {
                p, new PointF(p.X + len, p.Y), 
                new PointF(p.X + len, p.Y - hei),
                new PointF(p.X + len + arrwlen, p.Y + wid / 2),
                new PointF(p.X + len, p.Y + wid + hei),
                new PointF(p.X + len, p.Y + wid),
                new PointF(p.X, p.Y + wid), p});
                    g.FillPath(lgb, path);
                    // The outline is stroked after the fill so the edge shows on top of the
                    // gradient.
                    g.DrawPath(Pens.LightBlue, path);
                }
            }

            // The vertical arrow starts 4 pixels left of the horizontal one at the same height, so
            // the two form an L in the bottom-left corner with this one pointing up.
            PointF vp = new PointF(6, this._Height - 15);
            using (LinearGradientBrush lgb =
                new LinearGradientBrush(
                new PointF(vp.X + wid / 2, vp.Y),
                new PointF(vp.X + wid / 2, vp.Y - len - arrwlen),
                Color.FromArgb(20, this._AxisPen.Color),
                Color.FromArgb(120, this._AxisPen.Color)))
            {
                using (GraphicsPath path = new GraphicsPath())
                {
                    // Same shape turned upright: a 60-pixel shaft going up, the flares at vp.Y -
                    // 60 and the tip 12 pixels higher.
                    path.AddLines(new PointF[]{ vp, new PointF(vp.X, vp.Y - len ), 
                    new PointF(vp.X - hei, vp.Y - len),
                    new PointF(vp.X + wid / 2, vp.Y - len - arrwlen),
                    new PointF(vp.X + wid + hei, vp.Y - len ),
                    new PointF(vp.X + wid, vp.Y - len ),
                    new PointF(vp.X + wid, vp.Y ), vp});
                    g.FillPath(lgb, path);
                    g.DrawPath(Pens.LightBlue, path);
                }
            }

            // The X caption box starts one caption line-height right of the arrow tail and sits
            // one line-height above it. It is as wide as the canvas.
            RectangleF rfx = new RectangleF(p.X + _CaptionFont.GetHeight(), p.Y - _CaptionFont.GetHeight(),
                _Width, _CaptionFont.GetHeight());
            using (SolidBrush cb = new SolidBrush(Color.FromArgb(100, this._AxisPen.Color)))
            {
                g.DrawString(_XCaption, _CaptionFont, cb, rfx);
            }

            // The Y caption column sits just right of the vertical arrow, past its shaft and
            // flare. It is one line-height wide and reaches from the top down to one line-height
            // above the arrow tail.
            RectangleF rfy = new RectangleF(vp.X + wid + hei, 0, _CaptionFont.GetHeight(), vp.Y - _CaptionFont.GetHeight());
            // The vertical, right-to-left flags make the caption run down the column, and Far
            // alignment places it at the far end of that column.
            StringFormat sfy = new StringFormat(
                StringFormatFlags.DirectionRightToLeft | StringFormatFlags.DirectionVertical);
            sfy.Alignment = StringAlignment.Far;
            using (SolidBrush cb = new SolidBrush(Color.FromArgb(100, this._AxisPen.Color)))
            {
                g.DrawString(_YCaption, _CaptionFont, cb, rfy, sfy);
            }
            // sfy is created per call and released here.
            sfy.Dispose();
        }

        /// <summary>
        /// 绘制超出坐标原点时辅助坐标轴
        /// </summary>
        /// <param name="g"></param>
        private void DrawOverstepAxis(Graphics g)
        {
            // Each test is independent, so an origin beyond a corner gets both an edge Y axis and
            // an edge X axis. _VisualOriginPoint must be set before each helper call, because the
            // helpers read it as their axis position.
            if (this._OriginLocation.X < 0)
            {
                // Origin left of the canvas: the substitute Y axis goes 2 pixels in from the left
                // edge and keeps the origin's pixel row, so its ticks stay aligned with the grid
                // rows.
                this._VisualOriginPoint = new Point(2, this._OriginLocation.Y);
                this.DrawYOverstepCoordinates(g, false);
            }
            if (this._OriginLocation.X > this._Width)
            {
                // Origin right of the canvas: the axis goes 6 pixels in from the right edge, and
                // the true flag turns its ticks and labels to the left.
                this._VisualOriginPoint = new Point(this._Width - 6, this._OriginLocation.Y);
                this.DrawYOverstepCoordinates(g, true);
            }
            if (this._OriginLocation.Y < 0)
            {
                // Origin above the canvas: the substitute X axis goes 2 pixels below the top and
                // keeps the origin's pixel column.
                this._VisualOriginPoint = new Point(this._OriginLocation.X, 2);
                this.DrawXOverstepCoordinates(g, false);
            }
            if (this._OriginLocation.Y > this._Height)
            {
                // Origin below the canvas: the X axis goes 6 pixels above the bottom edge, with
                // its ticks and labels turned upward.
                this._VisualOriginPoint = new Point(this._OriginLocation.X, this._Height - 6);
                this.DrawXOverstepCoordinates(g, true);
            }
        }

        /// <summary>
        /// Draws tick marks, labels and a full-width line for an X axis at _VisualOriginPoint. With
        /// coordinatesDirection true the axis sits at the bottom edge and its ticks and labels
        /// point up; with false it sits at the top edge and they point down.
        /// </summary>
        private void DrawXOverstepCoordinates(Graphics g, bool coordinatesDirection)
        {
            int max_cha = 6;
            int min_cha = 3;

            int tempX = 0, tempY = 0;

            double valueX = 0;

            int x0 = 0, y0 = 0;
            int x1 = 0, y1 = 0;

            int font_cha;

            bool isMajorTick = true;  //刻度点状态

            //负方向
            tempX = x1 = this._VisualOriginPoint.X;
            y0 = 0;
            y1 = this._Height;
            valueX = this._XOriginValue;
            isMajorTick = true;

            // The draw calls subtract these lengths, so 6 gives a tick 6 pixels up and -6 a tick 6
            // pixels down. font_cha is the vertical offset of the label: 20 above a bottom axis or
            // 10 below a top one.
            if (coordinatesDirection)
            {
                max_cha = 6;
                min_cha = 3;
                font_cha = -20;
            }
            else
            {
                max_cha = -6;
                min_cha = -3;
                font_cha = 10;
            }

            while (true)
            {
                isMajorTick = !isMajorTick;
                tempX -= this._GridCellWidth;
                x1 -= this._GridCellWidth;
                // Label values come from the real origin values, so the edge axis shows the
                // numbers the hidden axis would show.
                valueX -= XScaleValue;
                if (tempX <= 0)
                    break;

                if (isMajorTick)
                {
                    g.DrawLine(this._AxisPen, tempX, _VisualOriginPoint.Y, x1, _VisualOriginPoint.Y - max_cha);
                }
                else
                {
                    g.DrawLine(this._AxisPen, tempX, _VisualOriginPoint.Y, x1, _VisualOriginPoint.Y - min_cha);
                }

                if (isMajorTick)
                {
                    using (Brush rfBrush = new SolidBrush(_AxisPen.Color))
                    {
                        String str = MyMath.Round45(valueX, XDecimalPalces);

                        if (this._XCoordinateDirectionVertical)
                        {
                            // Vertical labels go into a 55 by 55 box that spans from 60 to 5
                            // pixels above the axis, with Far alignment. DrawCoordinates resets
                            // this shared format to Near.
                            _StringFomratDirectionVertical.Alignment = StringAlignment.Far;
                            RectangleF rf = new RectangleF(tempX - 4, _VisualOriginPoint.Y - 60, 55, 55);
                            g.DrawString(str, _AxisFont, rfBrush, rf, _StringFomratDirectionVertical);
                        }
                        else
                        {
                            g.DrawString(str, _AxisFont, rfBrush, tempX - 4, _VisualOriginPoint.Y + font_cha);
                        }
                    }
                }
            }


            //正方向
            tempX = x1 = this._VisualOriginPoint.X;
            y1 = this._Height;
            valueX = this._XOriginValue;
            isMajorTick = true;
            while (true)
            {
                isMajorTick = !isMajorTick;
                tempX += this._GridCellWidth;
                x1 += this._GridCellWidth;
                valueX += XScaleValue;
                if (tempX >= this._Width)
                    break;

                if (isMajorTick)
                {
                    g.DrawLine(this._AxisPen, tempX, _VisualOriginPoint.Y, x1, _VisualOriginPoint.Y - max_cha);
                }
                else
                {
                    g.DrawLine(this._AxisPen, tempX, _VisualOriginPoint.Y, x1, _VisualOriginPoint.Y - min_cha);
                }

                if (isMajorTick)
                {
                    using (Brush rfBrush = new SolidBrush(_AxisPen.Color))
                    {
                        String str = MyMath.Round45(valueX, XDecimalPalces);

                        if (this._XCoordinateDirectionVertical)
                        {
                            _StringFomratDirectionVertical.Alignment = StringAlignment.Far;
                            RectangleF rf = new RectangleF(tempX - 4, _VisualOriginPoint.Y - 60, 55, 55);
                            g.DrawString(str, _AxisFont, rfBrush, rf, _StringFomratDirectionVertical);
                        }
                        else
                        {
                            g.DrawString(str, _AxisFont, rfBrush, tempX - 4, _VisualOriginPoint.Y + font_cha);
                        }
                    }
                }
            }

            // The axis line is drawn last, over its own ticks.
            g.DrawLine(this._AxisPen, 0, _VisualOriginPoint.Y, _Width, _VisualOriginPoint.Y);
        }
        /// <summary>
        /// Y-axis counterpart of the method above. With coordinatesDirection true this is the
        /// right-edge axis, with ticks and right-aligned labels on its left; with false it is the
        /// left-edge axis, with ticks and left-aligned labels on its right.
        /// </summary>
        private void DrawYOverstepCoordinates(Graphics g, bool coordinatesDirection)
        {
            int max_cha, min_cha, font_cha;

            int tempY = 0;
            double valueY = 0;
            int x0 = 0, y0 = 0;
            int x1 = 0, y1 = 0;

            StringFormat f = new StringFormat();
            bool isMajorTick = true;     //刻度点状态

            //负方向 
            tempY = y1 = this._VisualOriginPoint.Y;
            x1 = this._Width;
            y1 = this._VisualOriginPoint.Y;
            valueY = this._YOriginValue;
            isMajorTick = true;

            // font_cha is subtracted from the axis X to place the left side of the label box. With
            // 60, the 55-pixel box ends 5 pixels left of the axis; with -10, it starts 10 pixels
            // to its right.
            if (coordinatesDirection)
            {
                max_cha = 6;
                min_cha = 3;
                font_cha = 60;
                f.Alignment = StringAlignment.Far;
            }
            else
            {
                max_cha = -6;
                min_cha = -3;
                font_cha = -10;
                f.Alignment = StringAlignment.Near;
            }

            while (true)
            {
                isMajorTick = !isMajorTick;
                tempY -= this._GridCellHeight;
                y1 -= this._GridCellHeight;
                // Moving up the screen raises the natural Y, as in DrawCoordinates.
                valueY += YScaleValue;
                if (tempY <= 0) break;
                if (isMajorTick)
                {
                    g.DrawLine(this._AxisPen, _VisualOriginPoint.X, tempY, _VisualOriginPoint.X - max_cha, y1);
                }
                else
                {
                    g.DrawLine(this._AxisPen, _VisualOriginPoint.X, tempY, _VisualOriginPoint.X - min_cha, y1);
                }
                if (isMajorTick)
                {
                    using (Brush rfBrush = new SolidBrush(this._AxisPen.Color))
                    {
                        String str = MyMath.Round45(valueY, YDecimalPalces);
                        RectangleF rf = new RectangleF(
                                this._VisualOriginPoint.X - font_cha,
                                tempY - 5,
                                55,
                                _AxisFont.GetHeight());
                        g.DrawString(str, _AxisFont, rfBrush, rf, f);
                    }
                }
            }


            //正方向
            tempY = y1 = this._VisualOriginPoint.Y;
            valueY = this._YOriginValue;
            isMajorTick = true;
            while (true)
            {
                isMajorTick = !isMajorTick;
                tempY += this._GridCellHeight;
                y1 += this._GridCellHeight;
                valueY -= YScaleValue;
                if (tempY >= this._Height) break;
                if (isMajorTick)
                {
                    g.DrawLine(this._AxisPen, this._VisualOriginPoint.X, tempY, this._VisualOriginPoint.X - max_cha, y1);
                }
                else
                {
                    g.DrawLine(this._AxisPen, this._VisualOriginPoint.X, tempY, this._VisualOriginPoint.X - min_cha, y1);

                }
                if (isMajorTick)
                {
                    using (Brush rfBrush = new SolidBrush(_AxisPen.Color))
                    {
                        String str = MyMath.Round45(valueY, YDecimalPalces);
                        RectangleF rf = new RectangleF(
                                _VisualOriginPoint.X - font_cha,
                                tempY - 5,
                                55,
                                _AxisFont.GetHeight());
                        g.DrawString(str, _AxisFont, rfBrush, rf, f);
                    }
                }
            }

            // Full-height axis line at the substitute column.
            g.DrawLine(this._AxisPen, this._VisualOriginPoint.X, 0, this._VisualOriginPoint.X, this._Height);

            f.Dispose();
        }
        #endregion 私有方法

        #region public methods

        /// <summary>
        /// 将一个像素坐标，转换为自然坐标
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public PointF PPoint2UPoint(PointF point)
        {
            // The pixel offset from the origin divided by the cell size gives a count of cells,
            // and times the scale gives natural units. Y is subtracted the other way round because
            // screen Y grows downward. With the defaults, pixel (150,60) gives X = (150-90)/30*1 =
            // 2 and Y = (120-60)/30*1 = 2. The result is narrowed to float.
            return new PointF(0, 0)
            {
                X = (float)(this.XOriginValue + (point.X - this.OriginLocation.X) / this.GridCellWidth * this.XScaleValue),
                Y = (float)(this.YOriginValue + (this.OriginLocation.Y - point.Y) / this.GridCellHeight * this.YScaleValue)
            };
        }

        /// <summary>
        /// 将一组像素坐标，转换为自然坐标
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public PointF[] PPoint2UPoint(PointF[] points)
        {
              // Converts each element in order into a new array of the same length; an empty input
              // gives an empty array.
              PointF[] pointf = new PointF[points.Length];
              for (int i = 0; i < points.Length;i++)
              {
                  pointf[i] = PPoint2UPoint(points[i]);
              }
              return pointf;
        }

        /// <summary>
        /// 将一个自然坐标，转换为像素坐标
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public PointF UPoint2PPoint(PointF point)
        {
            // Inverse of PPoint2UPoint up to float rounding: natural (2,2) with the defaults gives
            // X = 2*30/1 + 90 = 150 and Y = 120 - 2*30/1 = 60. The scale setters keep the divisors
            // no smaller than MiniScaleValue.
            return new PointF(0,0)
            {
                X = (float)((point.X - this.XOriginValue) * this.GridCellWidth / this.XScaleValue + this.OriginLocation.X),
                Y = (float)(this.OriginLocation.Y - (point.Y - this.YOriginValue) * this.GridCellHeight / this.YScaleValue)
            };
        }

        /// <summary>
        /// 将一组自然坐标，转换为像素坐标
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public PointF[] UPoint2PPoint(PointF[] points)
        {
            // Converts each element in order into a new array of the same length.
            PointF[] pointf = new PointF[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                pointf[i] = UPoint2PPoint(points[i]);
            }
            return pointf;
        }


        /// <summary>
        /// 绘制跟随鼠标的 直线和文本内容
        /// </summary>
        public void DrawCrossLines(Graphics g,int x, int y)
        {
             // x and y are pixel positions on the canvas, such as the mouse location.
             PointF pointf = new PointF(x,y);

             PointF tidu = PPoint2UPoint(pointf);

             // Uses one more decimal than the axis labels, so the readout is finer than the tick
             // labels.
             string xLabel = MyMath.Round45(tidu.X , XDecimalPalces + 1); 
             string yLabel = MyMath.Round45(tidu.Y , YDecimalPalces + 1);

             using (Brush rfBrush = new SolidBrush(this.MouseCoordiateColor))
             {
                 // The readout is drawn 5 pixels right of and 20 pixels above the pointer, in
                 // MouseCoordiateColor.
                 g.DrawString("(" + xLabel + " , " + yLabel + ")", this.AxisFont, rfBrush, x + 5, y - 20);
             }

             if (this._ShowMouseCrossLine)
             {
                 // Dashed full-height and full-width lines through the pointer. The text above is
                 // drawn whether or not these lines are shown.
                 g.DrawLine(_MouseCrossLinePen, x, 0, x, this.Height);
                 g.DrawLine(_MouseCrossLinePen, 0, y, this.Width, y);
             }
        }

        /// <summary>
        /// Zooms both axes. Each axis checks its own zoom fraction, so one axis can stay unchanged.
        /// </summary>
        internal void ZoomIn()
        {
            ZoomInX();
            ZoomInY();
        }
        internal void ZoomInX()
        {
            if (XZoomScale>0 && XZoomScale < 1)
            {
                int i = XDecimalPalces;
                // The scale shrinks, so each cell covers fewer natural units and the view
                // magnifies; scale 1 with zoom 0.1 becomes 0.9. The result is passed through
                // MyMath.FormatRound4 and parsed back, and the count left in i becomes the new
                // decimal places. Each assignment goes through the clamping setter and may raise
                // ScaleChanged.
                XScaleValue *= (1-XZoomScale);
                XScaleValue = double.Parse(MyMath.FormatRound4(XScaleValue, ref i));
                XDecimalPalces = i;
            }
        }
        internal void ZoomInY()
        {
            if (YZoomScale > 0 && YZoomScale < 1)
            {
                int i = YDecimalPalces;
                // Same steps as ZoomInX, applied to the Y scale and Y decimal places.
                YScaleValue *= (1 - YZoomScale);
                YScaleValue = double.Parse(MyMath.FormatRound4(YScaleValue, ref i));
                YDecimalPalces = i;
            }
        }
        /// <summary>
        /// Zooms both axes out, each only if its own zoom fraction allows it.
        /// </summary>
        internal void ZoomOut()
        {
            ZoomOutX();
            ZoomOutY();
        }
        internal void ZoomOutX()
        {
            if (XZoomScale > 0 && XZoomScale < 1)
            {
                // The scale grows by the zoom fraction (1 becomes 1.1), so each cell covers more
                // natural units and the view shrinks. The value is passed through
                // MyMath.FormatRound5 and then follows the same parse-and-update steps as ZoomInX.
                XScaleValue *= (1+ XZoomScale);
                int i = XDecimalPalces;
                XScaleValue = double.Parse(MyMath.FormatRound5(XScaleValue, ref i));
                XDecimalPalces = i;
            }
        }
        internal void ZoomOutY()
        {
            // Reads the backing field, which holds the same value as YZoomScale.
            if (_YZoomScale > 0 && _YZoomScale < 1)
            {
                YScaleValue *= (1 + YZoomScale);
                int i = YDecimalPalces;
                YScaleValue = double.Parse(MyMath.FormatRound5(YScaleValue, ref i));
                YDecimalPalces = i;
            }
        }

        /// <summary>
        /// 坐标点在可视窗口吗
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        internal bool IsInVisualWindow(PointF point)
        {
            // The point is in natural units and is compared with the natural bounds of the canvas.
            // The comparisons are strict, so a point exactly on an edge counts as outside. Each
            // bound recomputes a pixel-to-natural conversion.
            if (point.X > MiniX && point.X < MaxiX &&
                point.Y > MiniY && point.Y < MaxiY)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 得出部分可视区域点
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        internal List<PointF> IsInVisualWindow(PointF p1, PointF p2)
        {

            // Clips the segment p1-p2, given in natural coordinates, to the visible window and
            // returns the end points of its visible part. x is reused for the crossing coordinate
            // on each edge: an X value for the bottom and top edges and a Y value for the left and
            // right edges.
            double xg, xc, x;
            List<PointF> rtn = new List<PointF>();

            //求出两点连接成直线的 Y = XG * X + XC

            xg = (p1.Y - p2.Y) / (p1.X - p2.X);
            // Slope and intercept of the line through both points.
            xc = p1.Y - xg * p1.X;

            #region 判断是否为可视直线
            // Both points visible: the whole segment is kept. The later branches need other
            // visibility states, so this case falls through and returns the two points at the end.
            if (IsInVisualWindow(p1) && IsInVisualWindow(p2))
            {
                rtn.Add(p1);
                rtn.Add(p2);

            }
            // Only p2 visible: the edges are tried in the order bottom, left, top, right. The
            // first crossing that lies on the window edge and inside the segment's bounding box
            // replaces p1. p2 stays second, so the direction is kept.
            if (!IsInVisualWindow(p1) && IsInVisualWindow(p2))
            {
                // For a vertical segment the crossing X is p1.X itself, with no division by the
                // slope.
                x = (p1.X == p2.X) ? p1.X : (MiniY - xc) / xg;
                if (x >= MiniX && x <= MaxiX)
                {
                    // Requiring the crossing to lie inside the segment's bounding box keeps only
                    // intersections between p1 and p2, not ones on the line's extension.
                    if (x <= Math.Max(p1.X, p2.X) && x >= Math.Min(p1.X, p2.X) &&
                        MiniY <= Math.Max(p1.Y, p2.Y) && MiniY >= Math.Min(p1.Y, p2.Y))
                    {
                        rtn.Add(new PointF((float)x, (float)MiniY));
                        rtn.Add(p2);

                        return rtn;
                    }
                }
                // Left edge: the line's Y at MiniX. With the default window (MiniX -3), p1 (-6,0)
                // and p2 (0,0) give slope 0 and Y 0 at MiniX, so the result is (-3,0) followed by
                // (0,0).
                x = xg * MiniX + xc;
                if (x >= MiniY && x <= MaxiY)
                {
                    if (x <= Math.Max(p1.Y, p2.Y) && x >= Math.Min(p1.Y, p2.Y) &&
                        MiniX >= Math.Min(p1.X, p2.X) && MiniX <= Math.Max(p1.X, p2.X))
                    {
                        rtn.Add(new PointF((float)MiniX, (float)x));
                        rtn.Add(p2);

                        return rtn;
                    }
                }

                x = (p1.X == p2.X) ? p1.X : (MaxiY - xc) / xg;
                if (x >= MiniX && x <= MaxiX)
                {
                    if (x <= Math.Max(p1.X, p2.X) && x >= Math.Min(p1.X, p2.X) &&
                        MaxiY <= Math.Max(p1.Y, p2.Y) && MaxiY >= Math.Min(p1.Y, p2.Y))
                    {
                        rtn.Add(new PointF((float)x, (float)MaxiY));
                        rtn.Add(p2);

                        return rtn;
                    }
                }
                x = xg * MaxiX + xc;
                if (x >= MiniY && x <= MaxiY)
                {
                    if (x <= Math.Max(p1.Y, p2.Y) && x >= Math.Min(p1.Y, p2.Y) &&
                        MaxiX >= Math.Min(p1.X, p2.X) && MaxiX <= Math.Max(p1.X, p2.X))
                    {
                        rtn.Add(new PointF((float)MaxiX, (float)x));
                        rtn.Add(p2);

                        return rtn;
                    }
                }
            }
            // Only p1 visible: the same edge order applies, with p1 first and the crossing second.
            if (IsInVisualWindow(p1) && !IsInVisualWindow(p2))
            {
                x = (p1.X == p2.X) ? p1.X : (MiniY - xc) / xg;
                if (x >= MiniX && x <= MaxiX)
                {
                    if (x <= Math.Max(p1.X, p2.X) && x >= Math.Min(p1.X, p2.X) &&
                        MiniY <= Math.Max(p1.Y, p2.Y) && MiniY >= Math.Min(p1.Y, p2.Y))
                    {
                        rtn.Add(p1);
                        rtn.Add(new PointF((float)x, (float)MiniY));

                        return rtn;
                    }
                }
                x = xg * MiniX + xc;
                if (x >= MiniY && x <= MaxiY)
                {
                    if (x <= Math.Max(p1.Y, p2.Y) && x >= Math.Min(p1.Y, p2.Y) &&
                        MiniX >= Math.Min(p1.X, p2.X) && MiniX <= Math.Max(p1.X, p2.X))
                    {
                        rtn.Add(p1);
                        rtn.Add(new PointF((float)MiniX, (float)x));

                        return rtn;
                    }
                }

                x = (p1.X == p2.X) ? p1.X : (MaxiY - xc) / xg;
                if (x >= MiniX && x <= MaxiX)
                {
                    if (x <= Math.Max(p1.X, p2.X) && x >= Math.Min(p1.X, p2.X) &&
                        MaxiY <= Math.Max(p1.Y, p2.Y) && MaxiY >= Math.Min(p1.Y, p2.Y))
                    {
                        rtn.Add(p1);
                        rtn.Add(new PointF((float)x, (float)MaxiY));

                        return rtn;
                    }
                }
                x = xg * MaxiX + xc;
                if (x >= MiniY && x <= MaxiY)
                {
                    if (x <= Math.Max(p1.Y, p2.Y) && x >= Math.Min(p1.Y, p2.Y) &&
                        MaxiX >= Math.Min(p1.X, p2.X) && MaxiX <= Math.Max(p1.X, p2.X))
                    {
                        rtn.Add(p1);
                        rtn.Add(new PointF((float)MaxiX, (float)x));

                        return rtn;
                    }
                }
            }
            // Neither point visible: every edge crossing within the segment is added. The list is
            // empty when the segment misses the window and otherwise holds the crossings found,
            // normally the entry and exit points. A crossing exactly at a corner can be added by
            // two edges.
            if (!IsInVisualWindow(p1) && !IsInVisualWindow(p2))
            {
                #region 
                x = (p1.X == p2.X) ? p1.X : (MiniY - xc) / xg;
                if (x >= MiniX && x <= MaxiX)
                {
                    if (x <= Math.Max(p1.X, p2.X) && x >= Math.Min(p1.X, p2.X) &&
                        MiniY <= Math.Max(p1.Y, p2.Y) && MiniY >= Math.Min(p1.Y, p2.Y))
                    {
                        rtn.Add(new PointF((float)x, (float)MiniY));
                    }
                }
                x = xg * MiniX + xc;
                if (x >= MiniY && x <= MaxiY)
                {
                    if (x <= Math.Max(p1.Y, p2.Y) && x >= Math.Min(p1.Y, p2.Y) &&
                        MiniX >= Math.Min(p1.X, p2.X) && MiniX <= Math.Max(p1.X, p2.X))
                    {
                        rtn.Add(new PointF((float)MiniX, (float)x));
                    }
                }

                x = (p1.X == p2.X) ? p1.X : (MaxiY - xc) / xg;
                if (x >= MiniX && x <= MaxiX)
                {
                    if (x <= Math.Max(p1.X, p2.X) && x >= Math.Min(p1.X, p2.X) &&
                        MaxiY <= Math.Max(p1.Y, p2.Y) && MaxiY >= Math.Min(p1.Y, p2.Y))
                    {
                        rtn.Add(new PointF((float)x, (float)MaxiY));
                    }
                }
                x = xg * MaxiX + xc;
                if (x >= MiniY && x <= MaxiY)
                {
                    if (x <= Math.Max(p1.Y, p2.Y) && x >= Math.Min(p1.Y, p2.Y) &&
                        MaxiX >= Math.Min(p1.X, p2.X) && MaxiX <= Math.Max(p1.X, p2.X))
                    {
                        rtn.Add(new PointF((float)MaxiX, (float)x));
                    }
                }
                #endregion 
            }
            #endregion

            return rtn;
        }

        /// <summary>
        ///  得出可视区域点
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        internal PointF[] GetVisualWindowPoints(PointF[] points)
        {
            // With fewer than two points, the same array is returned unchanged.
            if (points.Length < 2)
                return points;
            List<PointF> rtn = new List<PointF>();
            // Each consecutive pair is clipped on its own and its pieces are appended. An inner
            // point shared by two visible segments therefore appears twice: visible points a, b, c
            // give a, b, b, c. Segments that miss the window add nothing.
            for (int i = 0; i < points.Length - 1; i++)
            {
                PointF p1 = points[i];
                PointF p2 = points[i + 1];
                List<PointF> temp = IsInVisualWindow(p1, p2);
                rtn.AddRange(temp.ToArray());
            }
            
            return rtn.ToArray();
        }

        /// <summary>
        /// Works on pixel coordinates and edits the array in place. A point more than Margin pixels
        /// outside the canvas is moved to a fixed spot at distance Margin. The branches are tried
        /// in order and the first match wins; a point that matches none is left as it is.
        /// </summary>
        internal void DisposeOverstepPoints(ref PointF[] points)
        {
            for (int i = 0; i < points.Length ; i++)
            {
                if (points[i].X < -Margin && points[i].Y < -Margin)
                {
                    // With Width and Height 1000 and Margin 2000, (-5000,-3000) becomes
                    // (-2000,-2000). By the next branch, (-5000,400) becomes (-2000,500): Height /
                    // 2 is integer division, so the point lands mid-height.
                    points[i].X = -Margin;
                    points[i].Y = -Margin;
                }
                else if (points[i].X < -Margin && points[i].Y > 0 && points[i].Y < Height)
                {
                    points[i].X = -Margin;
                    points[i].Y = Height / 2;
                }
                else if (points[i].X < -Margin && points[i].Y > Height)
                {
                    points[i].X = -Margin;
                    points[i].Y = Height;
                }
                else if (points[i].X > 0 && points[i].Y < -Margin)
                {
                    // Far above the canvas and right of its left edge: the point moves to
                    // mid-width, Margin pixels above. This branch is tested before the next one,
                    // so (1500,-3000) with Width 1000 lands here at (500,-2000).
                    points[i].X = Width / 2;
                    points[i].Y = -Margin;
                }
                else if (points[i].Y < -Margin && points[i].X > Width)
                {
                    points[i].X = Width;
                    points[i].Y = -Margin;
                }
                else if (points[i].X > Width + Margin && points[i].Y > 0 && points[i].Y < Height)
                {
                    // Far to the right within the canvas height: the point is pulled in to Margin
                    // pixels right of the edge, at mid-height.
                    points[i].X = Width + Margin;
                    points[i].Y = Height / 2;
                }
                else if (points[i].X > Width + Margin && points[i].Y > Height + Margin)
                {
                    points[i].X = Width + Margin;
                    points[i].Y = Height + Margin;
                }
                else if (points[i].X > 0 && points[i].X < Width && points[i].Y > Height + Margin)
                {
                    // Far below and within the canvas width: the point moves to mid-width, Margin
                    // pixels below the bottom.
                    points[i].X = Width / 2;
                    points[i].Y = Height + Margin;
                }
            }

        }


        /// <summary>
        /// 指定点在Visual区域里吗
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public bool IsVisualPoint(PointF point)
        {
            // Pixel test with inclusive edges, unlike the strict natural-unit test in
            // IsInVisualWindow.
            if (point.X >= 0 && point.X <= _Width && point.Y >= 0 && point.Y <= _Height)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void Reset_SetMapPosition(Dictionary<string, Line> lines,Map map)
        {
            // Passes -1 as the key for OnKeyDownOutViewArea_SetMapViewPosition.
            this.Reset_SetMapPosition(lines, map, -1);
        }

 
        /// <summary>
        /// Finds the first point of any Line that lies on the canvas and hands it to the map; if
        /// none does, the key is handed over instead.
        /// </summary>
        public void Reset_SetMapPosition(Dictionary<string, Line> lines,Map map,int key)
        {
            List<PointF> points = new List<PointF>();
            PointF point = new PointF(0f, 0f);

            foreach (KeyValuePair<string, Line> line in lines)
            {
                // With exactly one line, its point list is used directly rather than copied into a
                // new list. With more lines, all points are appended in dictionary order.
                if (lines.Count == 1)
                {
                    points = line.Value.Points;
                    break;
                }
                points.AddRange(line.Value.Points.ToArray());
            }

            bool isin = false;
            foreach (PointF p in points)
            {
                // Points are natural coordinates and are converted to pixels for the inclusive
                // canvas test.
                if (IsVisualPoint(this.UPoint2PPoint(p)))
                {
                    isin = true;
                    point = p;
                    break;
                }
            }

            if (isin)
            {
                // Receives the natural coordinates of the first visible point.
                map.OnChartMouseDown_SetMapViewPosition(point);
            }
            else
            {
                // Called when no point is visible, including when lines is empty.
                map.OnKeyDownOutViewArea_SetMapViewPosition(key);
            }

        }
    
        /// <summary>
        /// Moves the natural origin values onto a Line point that lies inside a given natural
        /// rectangle but off the canvas. OriginLocation is left unchanged, so that point then
        /// appears at the origin pixel.
        /// </summary>
        public void Recompute_OriginPosition(Dictionary<string, Line> lines,PointF ltPoint,PointF rbPoint)
        {
              List<PointF> points = new List<PointF>();
            PointF point = new PointF(0f, 0f);

            foreach (KeyValuePair<string, Line> line in lines)
            {
                points.AddRange(line.Value.Points);
            }

            // The corners are natural points converted to pixels. Pixel Y grows downward, so
            // ltPoint must have the larger natural Y for the rectangle height to be positive;
            // IsInRectangle matches nothing when either size is negative.
            PointF ltp = this.UPoint2PPoint(ltPoint);
            PointF rbp = this.UPoint2PPoint(rbPoint);
            RectangleF rectangle = new RectangleF(ltp.X,ltp.Y,rbp.X-ltp.X,rbp.Y-ltp.Y);

            List<PointF> outList = new List<PointF>();

            foreach (PointF p in points)
            {
                if (IsInRectangle(this.UPoint2PPoint(p), rectangle))
                    outList.Add(p);
            }
            
            // Sorted by natural X, ascending, so the scan below meets the points from left to
            // right.
            outList.Sort(delegate(PointF pp1, PointF pp2) 
            { 
                if(pp1.X >pp2.X)
                return 1;
                else if (pp1.X < pp2.X)
                return -1;
                else return 0;
            });

            // A single match moves the origin to it, but only when that point is off the canvas.
            if (outList.Count == 1)
            {
                if (!IsVisualPoint(this.UPoint2PPoint(outList[0])))
                {
                    this.XOriginValue = outList[0].X;
                    this.YOriginValue = outList[0].Y;
                }
            }
            else
            {
                // With no matches, Count - 1 is -1 and the loop is skipped. Pairs lying wholly
                // left of the current origin X are skipped. The first pair that reaches the origin
                // X decides: its left point becomes the origin only when both points of the pair
                // are off the canvas. If the first pair already starts at or right of the origin
                // X, its left point becomes the origin when it is off the canvas. The scan then
                // stops; if every pair lies left of the origin, nothing changes.
                for (int i = 0; i < outList.Count - 1; i++)
                {
                    PointF p1 = outList[i];
                    PointF p2 = outList[i + 1];

                    if (p1.X < this.XOriginValue)
                    {
                        if (p2.X < this.XOriginValue)
                        {
                            continue;
                        }
                        if (!IsVisualPoint(this.UPoint2PPoint(p1))&&!IsVisualPoint(this.UPoint2PPoint(p2)))
                        {
                            this.XOriginValue = p1.X;
                            this.YOriginValue = p1.Y;
                        }
                        break;
                    }
                    else
                    {
                        if (!IsVisualPoint(this.UPoint2PPoint(p1)))
                        {
                            this.XOriginValue = p1.X;
                            this.YOriginValue = p1.Y;
                        }
                        break;
                    }
                }
            }
        }

        public static bool IsInRectangle(PointF point, RectangleF rectangle)
        {
            // Inclusive on all four sides; for a RectangleF, Top and Y hold the same value.
            if (point.X >= rectangle.Left && point.Y >= rectangle.Top &&
                point.X <= rectangle.Left + rectangle.Width && point.Y <= rectangle.Y + rectangle.Height)
                return true;
            else
            return false;
        }

        /// <summary>
        /// Sum of the point counts of all Lines, or 0 for an empty dictionary.
        /// </summary>
        public int GetPalettePointCount(Dictionary<string, Line> lines)
        {
            int count = 0;
            foreach (KeyValuePair<string, Line> line in lines)
            {
                count += line.Value.Points.Count;
            }
            return count;
        }
        #endregion public methods
    }
}
