/*
 * A polyline stored in user coordinates, together with the pen, markers, labels and visibility
 * used to draw it. Draw asks the Palette to map the points to pixels and strokes them. It then
 * adds coordinate labels, vertex marks, a filled square at the last point and a tail label.
 * GetLimitingPoints widens a shared bounds record, so calling it on each line in turn gives the
 * extent of all of them. Points are only appended, so the end point is the last one added.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace CalneVia.Windows.Drawing
{

    /// <summary>
    /// 折线
    /// </summary>
    [Serializable]
    public class Line
    {
        /// <summary>
        /// The name passed here replaces the "SELVENOLine" default.
        /// </summary>
        public Line(string linename)
        {
            this._Name = linename;
        }
        #region 属性
        private List<PointF> _Points = new List<PointF>();
        public virtual List<PointF> Points
        {
            // Returns the live list, so callers that add or remove points through it change the
            // line directly.
            get { return _Points; }
        }
        private string _Name = "SELVENOLine";
        public virtual string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private string _Tip = string.Empty;
        /// <summary>
        /// 点带的文本，显示在点的尾部
        /// </summary>
        public string Tip
        {
            get { return _Tip; }
            set { _Tip = value; }
        }
        private bool _ShowName = true;
        public virtual bool ShowName
        {
            get { return this._ShowName; }
            set { this._ShowName = value; }
        }
        /// <summary>
        /// The pen is left out of serialization, so a deserialized Line has no pen until one is
        /// assigned. SerializeChart.ToChart assigns one from its stored color and width.
        /// </summary>
        [NonSerialized]
        private Pen _Pen = new Pen(LineColorBox.GetRandomColor(), 1f);
        public virtual Pen Pen
        {
            get { return _Pen; }
            set { _Pen = value; }
        }
        private bool _Visible = true;
        public virtual bool Visible
        {
            get { return this._Visible; }
            set { this._Visible = value; }
        }
        private LineMarkingStyle _MarkStyle = LineMarkingStyle.None;
        public virtual LineMarkingStyle MarkStyle
        {
            get { return _MarkStyle; }
            set { _MarkStyle = value; }
        }
        private bool _ShowPointCoordinate = false;
        public virtual bool ShowPointCoordinate
        {
            get { return this._ShowPointCoordinate; }
            set { _ShowPointCoordinate = value; }
        }
        private Font _Font = new Font("宋体", 9f);
        /// <summary>
        ///显示坐标时所使用的字体样式
        /// </summary>
        public virtual Font Font
        {
            get { return this._Font; }
            set { _Font = value; }
        }
        private object _Tag = null;
        /// <summary>
        /// 折线用以储存自定义数据的Tag属性
        /// </summary>
        public virtual object Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }
        public virtual PointF EndPoint
        {
            get
            {
                // An empty line yields (0,0) instead of throwing.
                if (this._Points != null && this._Points.Count > 0)
                    return this._Points[this._Points.Count - 1];
                return new Point();
            }
        }
        #endregion

        #region  内部方法
        /// <summary>
        /// 内部绘图引擎，用以绘制各种折线
        /// </summary>
        /// <param name="g"></param>
        /// <param name="palette"></param>
        internal virtual void Draw(Graphics g, CalneVia.Windows.Drawing.Palette palette)
        {
            if (this._Visible)
            {
                //转换点集合
                PointF[] gPoints = palette.UPoint2PPoint(_Points.ToArray());
                // Returning here when there are no points also protects the later reads of the
                // last element.
                if (gPoints.Length == 0)
                    return;
                // DrawLines needs at least two points, so a single point is doubled into a
                // zero-length segment.
                if (gPoints.Length == 1)
                {
                    //将起始点相同的两个坐标座位绘图点坐标
                    gPoints = new PointF[] { gPoints[0], gPoints[0] = palette.UPoint2PPoint(this._Points.ToArray())[0] };
                }
                try
                {
                    g.DrawLines(Pen, gPoints);
                }
                catch (Exception error)
                {
                    // When GDI+ overflows on very large pixel coordinates, the out-of-range points
                    // are removed and the line is drawn again. If that also fails, a red warning
                    // is written near the palette centre, for example at (225, 180) on a 600 by
                    // 400 palette.
                    if (error is System.OverflowException) //GDI+没有能力处理<-2147483648至2147483648范围之外的坐标点
                    {
                        try
                        {
                            //清除超出GDI限制的点
                            palette.DisposeOverstepPoints(ref gPoints);
                            //再去绘制折线
                            g.DrawLines(Pen, gPoints);
                        }
                        catch
                        {
                            using (Font font = new Font("楷体", 12f))
                            {
                                g.DrawString("已经超出显示范围,\r\n请将图形缩小显示！", font, Brushes.Red, (palette.Width - 150) / 2, (palette.Height - 40) / 2);
                            }
                        }
                    }
                }
                //绘制点坐标
                if (this._ShowPointCoordinate)
                {
                    // The loop stops before the last point, which gets its own label further down.
                    // The text shows user coordinates from _Points but is placed at the pixel
                    // position, 5 right and 5 up.
                    for (int i = 0; i < gPoints.Length - 1; i++)
                    {
                        float left = gPoints[i].X;
                        float top = gPoints[i].Y;
                        using (Brush b = new SolidBrush(Pen.Color))
                        {
                            g.DrawString(
                                "(" + this._Points[i].X.ToString() + "," + this._Points[i].Y.ToString() + ")",
                                this._Font, b, left + 5f, top - 5f);
                        }
                    }
                }
                //绘制顶点标记
                if (this._MarkStyle != LineMarkingStyle.None)
                {
                    // The last point is skipped here because the filled square marks it instead.
                    for (int i = 0; i < gPoints.Length - 1; i++)
                    {
                        this.DrawCoordinateMark(g, gPoints[i], this._MarkStyle);
                    }
                }
                //绘制线首方块
                using (SolidBrush sb = new SolidBrush(this.Pen.Color))
                {
                    // The end square is centred on the last point, with a side of pen width plus
                    // 3. A 1-pixel pen gives a 4-pixel square running from x-2 to x+2.
                    float f = this.Pen.Width + 3;
                    g.FillRectangle(sb,
                        gPoints[gPoints.Length - 1].X - f / 2, gPoints[gPoints.Length - 1].Y - f / 2, f, f);
                }
                //绘制结点文本
                if (!string.IsNullOrEmpty(this.Tip))
                {
                    // A non-empty Tip replaces the default end label entirely.
                    using (Brush b = new SolidBrush(Pen.Color))
                    {
                        g.DrawString(
                           this.Tip,
                            this._Font, b, gPoints[gPoints.Length - 1].X + 5f, gPoints[gPoints.Length - 1].Y - 5f);
                    }
                }
                else
                {
                    // Without a Tip, the end label is the last point's coordinates, prefixed by
                    // the name when ShowName is set: name A with last point (3,4) gives A(3,4).
                    // The coordinates appear when either flag is on, even if ShowPointCoordinate
                    // is off.
                    if (this._ShowPointCoordinate || this._ShowName)
                    {
                        using (Brush b = new SolidBrush(Pen.Color))
                        {
                            string pointTip = "(" + this._Points[this._Points.Count - 1].X.ToString() + "," + this._Points[this._Points.Count - 1].Y.ToString() + ")";
                            if (_ShowName)
                            {
                                pointTip = _Name + pointTip;
                            }
                            g.DrawString(
                                pointTip,
                                this._Font, b, gPoints[gPoints.Length - 1].X + 5f, gPoints[gPoints.Length - 1].Y - 5f);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws one straight line across the palette's X range, from MiniX to MaxiX, using y = x ×
        /// slope + dis. Both values are computed by Arithmetic from the points, and each end is
        /// mapped to pixels.
        /// </summary>
        private void DrawSimulateLine(Graphics g, Palette palette)
        {
            float slope = Arithmetic.Slope(_Points);
            float dis = Arithmetic.Distance(this._Points);
            PointF p1 = new PointF((float)palette.MiniX, (float)(palette.MiniX * slope + dis));
            PointF p2 = new PointF((float)palette.MaxiX, (float)(palette.MaxiX * slope + dis));
            PointF gp1 = palette.UPoint2PPoint(p1);
            PointF gp2 = palette.UPoint2PPoint(p2);
            g.DrawLine(this.Pen, gp1, gp2);
        }

        /// <summary>
        /// Solid styles draw their outline with a 1-pixel pen and fill with the line color at alpha
        /// 100. Their size grows with pen width: a 2-pixel pen gives 6 for circles and 8 for
        /// squares. Hollow styles use the line pen at a fixed size.
        /// </summary>
        private void DrawCoordinateMark(Graphics g, PointF point, LineMarkingStyle markStyle)
        {
            switch (markStyle)
            {
                case LineMarkingStyle.Circle:
                    GDI.DrawCircle(g, Pen, point, 3);
                    break;
                case LineMarkingStyle.SolidCircle:
                    using (Pen p = new Pen(Pen.Color, 1f))
                    {
                        GDI.DrawCircle(g, p, point, 2f + Pen.Width * 2);
                    }
                    GDI.FillCircle(g, Color.FromArgb(100, Pen.Color), point, 2f + Pen.Width * 2);
                    break;
                case LineMarkingStyle.Rectangle:
                    GDI.DrawSquare(g, Pen, point, 6f);
                    break;
                case LineMarkingStyle.SolidRectangle:
                    using (Pen p = new Pen(Pen.Color, 1f))
                    {
                        GDI.DrawSquare(g, p, point, 4f + Pen.Width * 2);
                    }
                    GDI.FillSquare(g, Color.FromArgb(100, Pen.Color), point, 4f + Pen.Width * 2);
                    break;
                case LineMarkingStyle.None:
                    break;
            }
        }

        /// <summary>
        /// 获取折线集的极限边界
        /// </summary>
        /// <param name="limitPoint"></param>
        internal virtual void GetLimitingPoints(ref LineLimitingPoints limitPoint)
        {
            // A side whose X is float.MinValue counts as unset and is seeded from this line's
            // first point. Callers start with all four sides at that value and pass the same
            // record to each line. Left and Right keep the points with the lowest and highest X,
            // and Bottom and Top the points with the lowest and highest Y.
            if (_Points != null && _Points.Count > 0)
            {
                //初始化极限值
                if (limitPoint.Bottom.X == float.MinValue) limitPoint.Bottom = _Points[0];
                if (limitPoint.Left.X == float.MinValue) limitPoint.Left = _Points[0];
                if (limitPoint.Right.X == float.MinValue) limitPoint.Right = _Points[0];
                if (limitPoint.Top.X == float.MinValue) limitPoint.Top = _Points[0];
                for (int i = 0; i < this._Points.Count; i++)
                {
                    if (_Points[i].X < limitPoint.Left.X)//X坐标的极限点
                        limitPoint.Left = this._Points[i];
                    if (_Points[i].X > limitPoint.Right.X)
                        limitPoint.Right = this._Points[i];
                    if (_Points[i].Y < limitPoint.Bottom.Y)//Y坐标的极限点
                        limitPoint.Bottom = this._Points[i];
                    if (_Points[i].Y > limitPoint.Top.Y)
                        limitPoint.Top = this._Points[i];
                }
            }
        }
        #endregion

        #region  公有方法

        /// <summary>
        /// Points are appended in order; an empty array leaves the line unchanged.
        /// </summary>
        public virtual void AddPoints(PointF[] points)
        {
            this._Points.AddRange(points);
        }

        public virtual void AddPoints(PointF point)
        {
            this.AddPoints(new PointF[] { point });
        }

        #endregion
    }
}
