/*
 * Draws a minimap in the bottom-right corner of a chart and lets the user pan the chart by
 * clicking or dragging inside it. A 16 px arrow button toggles the map; when shown, a private
 * palette is scaled to fit every visible line at the parent's X-to-Y scale ratio, and the lines
 * are rendered into a bitmap over a translucent panel. A red marker shows the viewed area. Mouse
 * handlers only store the marker and click position and set MouseDownLeftKey; the next OnPaint
 * turns that click into user units and re-centres the parent palette, so the host must repaint
 * after mouse input.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CalneVia.Windows.Drawing.Properties;

namespace CalneVia.Windows.Drawing
{
    public class Map
    {
        /// <summary>
        /// Separate palette holding the minimap's own scale and origin; its Width and Height back
        /// Size, 150 by 100 by default.
        /// </summary>
        private Palette mapPalette = new Palette();
        /// <summary>
        /// Toggle button, placed in screen pixels by OnPaint 5 px inside the parent's bottom-right
        /// corner.
        /// </summary>
        private Rectangle arrowRectangle = new Rectangle(0, 0, 16, 16);
        /// <summary>
        /// Marker for the viewed area, in pixels relative to clientRectangle rather than to the
        /// chart.
        /// </summary>
        private Rectangle viewRectangle = new Rectangle(0, 0, 50, 30);
        /// <summary>
        /// Screen area of the map when shown; when hidden it equals arrowRectangle, so hit tests
        /// find only the button.
        /// </summary>
        private Rectangle clientRectangle = new Rectangle();
        private bool visible = false;
        private bool _MouseDownLeftKey = false;
        /// <summary>
        /// Last click inside the map, relative to clientRectangle and clamped to its size; OnPaint
        /// reads it while MouseDownLeftKey is set.
        /// </summary>
        private PointF _ClickPosition = new PointF(0, 0);

        public Rectangle ClientRectangle
        {
            get { return clientRectangle; }
            set { clientRectangle = value; }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        public Size Size
        {
            get { return new Size(mapPalette.Width, mapPalette.Height); }
            set
            {
                mapPalette.Width = value.Width;
                mapPalette.Height = value.Height;
            }
        }

        public bool MouseDownLeftKey
        {
            get { return _MouseDownLeftKey; }
            set { _MouseDownLeftKey = value; }
        }

        public Map()
        {
            mapPalette.Width = 150;
            mapPalette.Height = 100;
        }

        public void OnPaint(Graphics g, Palette parentPalette, Dictionary<string, Line> lines)
        {
            // The arrow is placed first because both branches and the mouse hit tests use its
            // position.
            arrowRectangle.Location = new Point(parentPalette.Width - arrowRectangle.Width - 5, parentPalette.Height - arrowRectangle.Height - 5);

            if (Visible)
            {
                // Aligns the map's bottom-right corner with the arrow's, so the button sits over
                // the map's corner.
                clientRectangle.Location = new Point(arrowRectangle.Left + arrowRectangle.Width - Size.Width, arrowRectangle.Top + arrowRectangle.Height - Size.Height);
                clientRectangle.Size = Size;

                DrawMap(g);
                // Fitting runs before rendering so the bitmap reflects the current line extents.
                calMapViewPalette(parentPalette, mapPalette, lines);

                // Lines are drawn into an off-screen bitmap at the map palette's size and then
                // copied into the panel in one step.
                using (Bitmap img = new Bitmap(Size.Width, Size.Height))
                {
                    Graphics imgg = Graphics.FromImage(img);
                    mapPalette.DrawLines(imgg, lines);
                    g.DrawImage(img, clientRectangle);
                }
                g.DrawImage(Resources.Arrow_down, arrowRectangle);

                Rectangle r = new Rectangle(new Point(clientRectangle.X + viewRectangle.X, clientRectangle.Y + viewRectangle.Y), viewRectangle.Size);
                g.FillRectangle(new SolidBrush(Color.FromArgb(100, Color.Red)), r);
                g.DrawRectangle(new Pen(Color.Gray, 1), r);

                // Re-centres the chart on each paint while the button is held: the clicked spot
                // becomes the origin values, the marker's corners in user units go to
                // Recompute_OriginPosition, and the origin pixel moves to the middle of the
                // parent, so the clicked point appears centred.
                if (MouseDownLeftKey)
                {
                    // Skipped when no line holds any point.
                    if (!IsEmptyPalette(lines))
                    {
                        PointF pf = mapPalette.PPoint2UPoint(_ClickPosition);

                        PointF leftTop = mapPalette.PPoint2UPoint(new PointF(viewRectangle.X, viewRectangle.Y));
                        PointF rightBottom = mapPalette.PPoint2UPoint(new PointF(viewRectangle.X + viewRectangle.Width, viewRectangle.Y + viewRectangle.Height));

                        parentPalette.XOriginValue = pf.X;
                        parentPalette.YOriginValue = pf.Y;
                        parentPalette.Recompute_OriginPosition(lines, leftTop, rightBottom);
                        parentPalette.OriginLocation = new Point(parentPalette.Width / 2, parentPalette.Height / 2);
                    }
                }
            }
            else
            {
                // Hidden: the hit area shrinks to the button alone.
                clientRectangle = arrowRectangle;
                g.DrawImage(Resources.Arrow_up, arrowRectangle);
            }
        }

        /// <summary>
        /// The map area is tested before the button because the button lies inside the shown map; a
        /// left click on the button toggles the map, anywhere else in it starts a pan.
        /// </summary>
        public void OnMouseDown(MouseEventArgs e, Chart _Chart, Palette _Palette)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (IsInRectangle(e.Location, clientRectangle))
                {
                    if (IsInRectangle(e.Location, arrowRectangle))
                    {
                        visible = !visible;
                        if (visible)
                        {
                            // On showing, the chart is refreshed and the parent palette is given
                            // this map through Reset_SetMapPosition.
                            _Chart.Refresh();
                            _Palette.Reset_SetMapPosition(_Chart.Lines, this);
                        }
                    }
                    else
                    {
                        MouseDownLeftKey = true;
                        OnMapMouseDown_SetMapViewPosition(e);
                    }
                }
            }
        }

        public void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                MouseDownLeftKey = false;
            }
        }

        /// <summary>
        /// Moves the marker on every left-button move without a bounds test here;
        /// OnMapMouseDown_SetMapViewPosition clamps it inside the map.
        /// </summary>
        public void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                OnMapMouseDown_SetMapViewPosition(e);
            }
        }

        public void OnMouseDoubleClick(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Inclusive on all four edges, unlike Rectangle.Contains, which excludes the right and
        /// bottom edges; a point at Left + Width still counts.
        /// </summary>
        public static bool IsInRectangle(Point point, Rectangle rectangle)
        {
            if (point.X >= rectangle.Left && point.Y >= rectangle.Top &&
                point.X <= rectangle.Left + rectangle.Width && point.Y <= rectangle.Y + rectangle.Height)
                return true;
            return false;
        }

        /// <summary>
        /// Sets mapPalette so the extent of every visible non-null line, subclasses included, fits
        /// the map at the parent's X-to-Y scale ratio. Both candidates are units per cell and the
        /// axis needing more room wins: with 10 px cells (15 by 10), X 0 to 300 and Y 0 to 50 at a
        /// parent ratio of 1 give 20 and 5, and 20 / 5 = 4 &gt; 1, so both scales become 20.
        /// </summary>
        private void calMapViewPalette(Palette parentPalette, Palette mapPalette, Dictionary<string, Line> lines)
        {
            #region Compare Line Collection
            LineLimitingPoints limitPoint = new LineLimitingPoints();
            bool aliveLine = false;
            foreach (string lineKey in lines.Keys)
            {
                Line line = lines[lineKey];
                if (line != null && line.Visible)
                {
                    aliveLine = true;
                    line.GetLimitingPoints(ref limitPoint);
                }
            }
            #endregion

            if (aliveLine)
            {
                double lpscaleTop = (limitPoint.Right.X - limitPoint.Left.X) / (mapPalette.Width / (float)mapPalette.GridCellWidth);
                double lpscaleLeft = (limitPoint.Top.Y - limitPoint.Bottom.Y) / (mapPalette.Height / (float)mapPalette.GridCellHeight);

                // Parent's X units per cell divided by its Y units per cell.
                double ppscaleTop = parentPalette.XScaleValue / parentPalette.YScaleValue;

                if ((lpscaleTop / lpscaleLeft) > ppscaleTop)
                {
                    mapPalette.XScaleValue = lpscaleTop;
                    mapPalette.YScaleValue = lpscaleTop / ppscaleTop;
                }
                else
                {
                    mapPalette.YScaleValue = lpscaleLeft;
                    mapPalette.XScaleValue = ppscaleTop * lpscaleLeft;
                }

                // Origin pixel at the map's bottom-left corner.
                mapPalette.OriginLocation = new Point(0, mapPalette.Height);

                double ppMapSizeWidth = (mapPalette.Width / (float)mapPalette.GridCellWidth) * mapPalette.XScaleValue;
                double ppMapSizeHeight = (mapPalette.Height / (float)mapPalette.GridCellHeight) * mapPalette.YScaleValue;

                mapPalette.XOriginValue = limitPoint.Left.X;
                mapPalette.YOriginValue = limitPoint.Bottom.Y;

                // Centres the data in the map: in the example above the map spans 10 × 20 = 200 Y
                // units for a 50-unit extent, so YOriginValue = 0 − (200 − 50) / 2 = −75, while X
                // spans exactly 300 and XOriginValue stays 0.
                mapPalette.XOriginValue = (limitPoint.Left.X - (ppMapSizeWidth - (limitPoint.Right.X - limitPoint.Left.X)) / 2);
                mapPalette.YOriginValue = (limitPoint.Bottom.Y - (ppMapSizeHeight - (limitPoint.Top.Y - limitPoint.Bottom.Y)) / 2);
            }
        }

        /// <summary>
        /// Fills the panel with translucent white smoke (alpha 200) and draws each border edge as a
        /// gradient, green at the top-left and bottom-right corners fading to gainsboro.
        /// </summary>
        private void DrawMap(Graphics g)
        {
            g.FillRectangle(new SolidBrush(Color.FromArgb(200, Color.WhiteSmoke)), clientRectangle);

            Point p1 = new Point(clientRectangle.X, clientRectangle.Y);
            Point p2 = new Point(clientRectangle.X + clientRectangle.Width, clientRectangle.Y);
            using (Pen pen1 = new Pen(new LinearGradientBrush(p1, p2, Color.Green, Color.Gainsboro)))
            {
                g.DrawLine(pen1, p1, p2);
            }

            p1 = new Point(clientRectangle.X, clientRectangle.Y);
            p2 = new Point(clientRectangle.X, clientRectangle.Y + clientRectangle.Height);
            using (Pen pen1 = new Pen(new LinearGradientBrush(p1, p2, Color.Green, Color.Gainsboro)))
            {
                g.DrawLine(pen1, p1, p2);
            }

            p1 = new Point(clientRectangle.X, clientRectangle.Y + clientRectangle.Height);
            p2 = new Point(clientRectangle.X + clientRectangle.Width, clientRectangle.Y + clientRectangle.Height);
            using (Pen pen1 = new Pen(new LinearGradientBrush(p1, p2, Color.Gainsboro, Color.Green)))
            {
                g.DrawLine(pen1, p1, p2);
            }

            p1 = new Point(clientRectangle.X + clientRectangle.Width, clientRectangle.Y);
            p2 = new Point(clientRectangle.X + clientRectangle.Width, clientRectangle.Y + clientRectangle.Height);
            using (Pen pen1 = new Pen(new LinearGradientBrush(p1, p2, Color.Gainsboro, Color.Green)))
            {
                g.DrawLine(pen1, p1, p2);
            }
        }

        /// <summary>
        /// Centres the marker on the cursor in map-relative pixels, then pins it inside the map.
        /// E.g. with the map at X = 500, 150 px wide, a 50 px marker and e.X = 640: x = 640 − 500 −
        /// 25 = 115, but 640 + 25 is not below 650, so x becomes 150 − 50 = 100.
        /// </summary>
        public void OnMapMouseDown_SetMapViewPosition(MouseEventArgs e)
        {
            int x = e.X - clientRectangle.X - viewRectangle.Width / 2;
            int y = e.Y - clientRectangle.Y - viewRectangle.Height / 2;

            if (e.X + viewRectangle.Width / 2 < clientRectangle.X + clientRectangle.Width)
            { }
            else
            {
                x = clientRectangle.Width - viewRectangle.Width;
            }
            // The lower clamp runs after the right-edge pin, so a map narrower than the marker
            // still yields 0.
            if (x < 0)
            {
                x = 0;
            }

            if (e.Y + viewRectangle.Height / 2 < clientRectangle.Y + clientRectangle.Height)
            { }
            else
            {
                y = clientRectangle.Height - viewRectangle.Height;
            }
            if (y < 0)
            {
                y = 0;
            }

            viewRectangle.Location = new Point(x, y);

            // The click point is clamped to 0 through the map size and stored for OnPaint to
            // convert into user units.
            int clickX = e.X - clientRectangle.X; ;
            int clickY = e.Y - clientRectangle.Y;
            if (clickX > clientRectangle.Width) clickX = clientRectangle.Width;
            if (clickX < 0) clickX = 0;
            if (clickY < 0) clickY = 0;
            if (clickY > clientRectangle.Height) clickY = clientRectangle.Height;

            _ClickPosition = new PointF(clickX, clickY);
        }

        /// <summary>
        /// Places the marker around a point given in user units, converted to map pixels through
        /// mapPalette and clamped into the map.
        /// </summary>
        public void OnChartMouseDown_SetMapViewPosition(PointF uPoint)
        {
            PointF pf = mapPalette.UPoint2PPoint(uPoint);

            pf.X = pf.X - viewRectangle.Width / 2;
            pf.Y = pf.Y - viewRectangle.Height / 2;

            // Infinite coordinates from the conversion are reset to 0 before clamping.
            if (pf.X == float.NegativeInfinity || pf.X == float.PositiveInfinity)
            {
                pf.X = 0;
            }

            // If the map is hidden (its area still the button's size), the shown map's area is
            // computed so clamping uses the full map size.
            if (clientRectangle.Width == arrowRectangle.Width || clientRectangle.Height == arrowRectangle.Height)
            {
                clientRectangle.Location = new Point(arrowRectangle.Left + arrowRectangle.Width - Size.Width, arrowRectangle.Top + arrowRectangle.Height - Size.Height);
                clientRectangle.Size = Size;
            }

            if (pf.X + viewRectangle.Width > clientRectangle.Width)
            {
                pf.X = clientRectangle.Width - viewRectangle.Width;
            }
            if (pf.X < 0)
            {
                pf.X = 0;
            }

            if (pf.Y == float.NegativeInfinity || pf.Y == float.PositiveInfinity)
            {
                pf.Y = 0;
            }

            if (pf.Y + viewRectangle.Height > clientRectangle.Height)
            {
                pf.Y = clientRectangle.Height - viewRectangle.Height;
            }
            if (pf.Y < 0)
            {
                pf.Y = 0;
            }
            // Casting to int drops the fraction.
            viewRectangle.X = (int)pf.X;
            viewRectangle.Y = (int)pf.Y;
        }

        /// <summary>
        /// Any arrow key moves the marker to −1000, −1000, far outside the map, until a mouse
        /// action places it again.
        /// </summary>
        internal void OnKeyDownOutViewArea_SetMapViewPosition(int key)
        {
            if (key == (int)Keys.Left || key == (int)Keys.Up ||
                key == (int)Keys.Right || key == (int)Keys.Down)
            {
                viewRectangle.X = -1000;
                viewRectangle.Y = -1000;
            }
        }

        /// <summary>
        /// True when no line holds a point, including when the dictionary is empty.
        /// </summary>
        private bool IsEmptyPalette(Dictionary<string, Line> lines)
        {
            foreach (KeyValuePair<string, Line> kp in lines)
            {
                if (kp.Value.Points.Count > 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
