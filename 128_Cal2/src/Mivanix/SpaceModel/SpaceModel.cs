/*
 * Draws a WPF grid of clickable spatial points, either as skewed stacked cube layers (Cube1 or
 * Cube2) or as stacked cylindrical sections (Cylinder1 or Cylinder2), and keeps a per-point
 * content object that callers can read, set and clear by row, column and layer. Changing any of
 * seven layout dependency properties, or calling one of the three Set methods, runs RefreshModel.
 * RefreshModel clears the canvas and both point lists and rebuilds them through the builder chosen
 * by spaceModelType, so content stored on earlier point objects is not carried over. Button clicks
 * anywhere in the canvas are caught by one handler and re-raised as the bubbling ClickPoint event
 * with a SpacePointPosition. GetImageStream rasterises the control into an in-memory PNG.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;

namespace Cal2.SpaceModel
{
    /// <summary>
    /// 空间模型页面
    /// </summary>
    public partial class SpaceModel : UserControl
    {
        /// <summary>
        /// 对象位置点击事件
        /// </summary>
        public static readonly RoutedEvent ClickPointRoutedEvent =
            EventManager.RegisterRoutedEvent(
            "ClickPoint",
            RoutingStrategy.Bubble,
            typeof(EventHandler<ClickPointRoutedEventArgs>),
            typeof(SpaceModel));

        /// <summary>
        /// Chooses which builder RefreshModel runs and which list GetSpacePoint and
        /// GetAllSpacePoint search. It has no change callback, so only SetSpaceModel and
        /// SetSpaceModelType redraw after it changes.
        /// </summary>
        private SpaceModelType spaceModelType;
        /// <summary>
        /// Filled by Cube1 or Cube2 in layer, then row, then column order. It stays null until the
        /// first rebuild, because the constructor triggers none.
        /// </summary>
        private List<SpacePointContent> cubePointContents;
        /// <summary>
        /// Holds one section per layer, with the top drawn layer first; the clickable points are
        /// reached through each section's CylindricalPointContents.
        /// </summary>
        private List<CylindricalSectionBase> cylindricalPointContents;

        /// <summary>
        /// Indexed by drawing order: entry 0 describes the top drawn section, which is numbered
        /// LayerNumber. SetSpaceModel may store null here, and the cylinder builders accept null.
        /// </summary>
        private List<CylindricalSectionType> cylindricalSectionTypes;

        /// <summary>
        /// 默认构造
        /// </summary>
        public SpaceModel()
        {
            // Must run first, because canvas is only assigned by the generated component code.
            InitializeComponent();

            // Click bubbles up from any button inside the canvas. One handler on the canvas
            // therefore also covers point controls that are created later by each rebuild, and
            // nothing has to be wired per child.
            canvas.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(PointInCanvasClick));

            // Starts empty, so cylinder layers fall back to the C3/Odd section until types are
            // supplied.
            cylindricalSectionTypes = new List<CylindricalSectionType>();
        }

        #region 操作

        /// <summary>
        /// 放大
        /// </summary>
        public void Enlarge()
        {
            zc.Enlarge();
        }

        /// <summary>
        /// 缩小
        /// </summary>
        public void Narrow()
        {
            zc.Narrow();
        }

        /// <summary>
        /// 复位
        /// </summary>
        public void Reset()
        {
            zc.ResetPosition();
        }

        /// <summary>
        /// 点击空间点事件
        /// </summary>
        private void PointInCanvasClick(object sender, RoutedEventArgs e)
        {
            // Guards against a direct call with null arguments.
            if (e == null) return;

            // Cube points are recognised by the routed source itself, and their displayed numbers
            // become the position: Row counts from the bottom drawn row, and Layer counts from the
            // bottom drawn layer.
            if (e.Source is SpacePointContent)
            {
                // The args carry this control as source, so ClickPoint starts bubbling from here,
                // as registered with RoutingStrategy.Bubble.
                ClickPointRoutedEventArgs ae = new ClickPointRoutedEventArgs(ClickPointRoutedEvent, this);

                SpacePointContent sp = e.Source as SpacePointContent;

                ae.Position = new SpacePointPosition(sp.Row, sp.Column, sp.Layer);

                this.RaiseEvent(ae);
            }
            else if (e.Source is CylindricalSectionBase)
            {
                // Inside a cylindrical section the event source is the whole section, so the
                // clicked inner Button is taken from OriginalSource instead. A click on anything
                // that is not a Button raises nothing.
                Button btn = e.OriginalSource as Button;

                if (btn != null)
                {
                    // The Button's Tag must hold the CylindricalPointContent. A button without one
                    // is ignored.
                    CylindricalPointContent sp = btn.Tag as CylindricalPointContent;

                    if (sp != null)
                    {
                        ClickPointRoutedEventArgs ae = new ClickPointRoutedEventArgs(ClickPointRoutedEvent, this);

                        // The point computes its own position, and GetSpacePoint maps that
                        // position back to a section and point.
                        ae.Position = sp.GetSpacePointPosition();

                        this.RaiseEvent(ae);
                    }
                }
            }
        }

        /// <summary>
        /// 空间位置点击时触发
        /// </summary>
        public event RoutedEventHandler ClickPoint
        {
            // Handlers receive RoutedEventArgs and must cast to ClickPointRoutedEventArgs to read
            // Position.
            add { this.AddHandler(ClickPointRoutedEvent, value); }
            remove { this.RemoveHandler(ClickPointRoutedEvent, value); }
        }

        #endregion

        #region 显示值

        /// <summary>
        /// 层间间距
        /// </summary>
        public double InterlayerHeight
        {
            // Vertical gap between stacked layers, 40 by default. Every change rebuilds the canvas
            // through Refresh.
            get { return (double)GetValue(InterlayerHeightProperty); }
            set { SetValue(InterlayerHeightProperty, value); }
        }

        /// <summary>
        /// 层间间距
        /// </summary>
        public static readonly DependencyProperty InterlayerHeightProperty =
            DependencyProperty.Register("InterlayerHeight", typeof(double), typeof(SpaceModel), new PropertyMetadata(40.0, Refresh));

        /// <summary>
        /// 层数
        /// </summary>
        public int LayerNumber
        {
            // Default is 1. Every builder loops over this count, and SetCylindricalSectionType
            // overwrites it with the list length (minimum 1).
            get { return (int)GetValue(LayerNumberProperty); }
            set { SetValue(LayerNumberProperty, value); }
        }

        /// <summary>
        /// 层数
        /// </summary>
        public static readonly DependencyProperty LayerNumberProperty =
            DependencyProperty.Register("LayerNumber", typeof(int), typeof(SpaceModel), new PropertyMetadata(1, Refresh));

        /// <summary>
        /// 行数
        /// </summary>
        public int RowNumber
        {
            // Only the cube builders use this value; the cylinder layouts ignore it.
            get { return (int)GetValue(RowNumberProperty); }
            set { SetValue(RowNumberProperty, value); }
        }

        /// <summary>
        /// 行数
        /// </summary>
        public static readonly DependencyProperty RowNumberProperty =
            DependencyProperty.Register("RowNumber", typeof(int), typeof(SpaceModel), new PropertyMetadata(1, Refresh));

        /// <summary>
        /// 列数
        /// </summary>
        public int ColumnNumber
        {
            // Only the cube builders use this value; the cylinder layouts ignore it.
            get { return (int)GetValue(ColumnNumberProperty); }
            set { SetValue(ColumnNumberProperty, value); }
        }

        /// <summary>
        /// 列数
        /// </summary>
        public static readonly DependencyProperty ColumnNumberProperty =
            DependencyProperty.Register("ColumnNumber", typeof(int), typeof(SpaceModel), new PropertyMetadata(1, Refresh));

        /// <summary>
        /// 点高度
        /// </summary>
        public double SpacePointHeight
        {
            // Height of one cube cell (35 by default). It also scales the skew, because each row
            // shifts left by SpacePointHeight * tan.
            get { return (double)GetValue(SpacePointHeightProperty); }
            set { SetValue(SpacePointHeightProperty, value); }
        }

        /// <summary>
        /// 点高度
        /// </summary>
        public static readonly DependencyProperty SpacePointHeightProperty =
            DependencyProperty.Register("SpacePointHeight", typeof(double), typeof(SpaceModel), new PropertyMetadata(35.0, Refresh));

        /// <summary>
        /// 点宽度
        /// </summary>
        public double SpacePointWidth
        {
            // Width of one cube cell (130 by default). The canvas width is this value times
            // ColumnNumber.
            get { return (double)GetValue(SpacePointWidthProperty); }
            set { SetValue(SpacePointWidthProperty, value); }
        }

        /// <summary>
        /// 点宽度
        /// </summary>
        public static readonly DependencyProperty SpacePointWidthProperty =
            DependencyProperty.Register("SpacePointWidth", typeof(double), typeof(SpaceModel), new PropertyMetadata(130.0, Refresh));

        /// <summary>
        /// 旋转角
        /// </summary>
        public double RotationAngle
        {
            // Given in degrees; the cube builders use tan(-RotationAngle). With the default of
            // -60, tan is about 1.732, so each 35-high row shifts about 60.6 to the left.
            get { return (double)GetValue(RotationAngleProperty); }
            set { SetValue(RotationAngleProperty, value); }
        }

        /// <summary>
        /// 旋转角
        /// </summary>
        public static readonly DependencyProperty RotationAngleProperty =
            DependencyProperty.Register("RotationAngle", typeof(double), typeof(SpaceModel), new PropertyMetadata(-60.0, Refresh));

        /// <summary>
        /// 旋转角
        /// </summary>
        public double NRotationAngle
        {
            // This property has no change callback. RefreshModel overwrites it with -RotationAngle
            // on every rebuild, so with the default angle it becomes 60, and any value set
            // directly is replaced at the next rebuild.
            get { return (double)GetValue(NRotationAngleProperty); }
            set { SetValue(NRotationAngleProperty, value); }
        }

        /// <summary>
        /// 旋转角
        /// </summary>
        public static readonly DependencyProperty NRotationAngleProperty =
            DependencyProperty.Register("NRotationAngle", typeof(double), typeof(SpaceModel),
            new PropertyMetadata(-60.0));

        /// <summary>
        /// 向下偏移量
        /// </summary>
        public double PointContenOffset
        {
            // This property has no change callback. The cube builders set it to -SpacePointHeight
            // * tan / 2, which is about -30.3 with the defaults. The cylinder builders leave it
            // untouched, so it keeps the last cube value.
            get { return (double)GetValue(PointContenOffsetProperty); }
            set { SetValue(PointContenOffsetProperty, value); }
        }

        /// <summary>
        /// 向下偏移量
        /// </summary>
        public static readonly DependencyProperty PointContenOffsetProperty =
            DependencyProperty.Register("PointContenOffset", typeof(double), typeof(SpaceModel), new PropertyMetadata(0.0));

        /// <summary>
        /// Shared change callback of the seven layout properties that register it. The cast works
        /// because SpaceModel is the owner type.
        /// </summary>
        private static void Refresh(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SpaceModel).RefreshModel();
        }

        private void RefreshModel()
        {
            // SetSpaceModel clears this flag while it assigns several properties, so each setter's
            // Refresh returns here and only the final explicit call draws.
            if (canRefreshModel == false) return;

            // Recomputed before drawing so that it always mirrors the current angle.
            NRotationAngle = -RotationAngle;

            // Removes points, grid lines and labels alike; each builder re-adds everything.
            this.canvas.Children.Clear();

            // Both lists are emptied whichever model is drawn. This way a lookup against the other
            // model's list finds nothing instead of finding stale controls.
            if (cubePointContents == null)
                cubePointContents = new List<SpacePointContent>();
            else
                cubePointContents.Clear();

            if (cylindricalPointContents == null)
                cylindricalPointContents = new List<CylindricalSectionBase>();
            else
                cylindricalPointContents.Clear();

            // Any spaceModelType value other than these four leaves the canvas empty.
            if (spaceModelType == SpaceModelType.Cube1)
            {
                Cube1();
            }
            else if (spaceModelType == SpaceModelType.Cube2)
            {
                Cube2();
            }
            else if (spaceModelType == SpaceModelType.Cylinder1)
            {
                Cylinder1();
            }
            else if (spaceModelType == SpaceModelType.Cylinder2)
            {
                Cylinder2();
            }
        }

        /// <summary>
        /// Draws each layer as a parallelogram of cells. Columns step right by SpacePointWidth, and
        /// each row steps down by SpacePointHeight and left by SpacePointHeight * tan. Layers stack
        /// downward, separated by InterlayerHeight, and are then labelled and joined by four
        /// vertical edges.
        /// </summary>
        private void Cube1()
        {
            // Converts degrees to radians. The value is negated, so the default -60 gives a
            // positive skew.
            double tan = Math.Tan(-RotationAngle * Math.PI / 180);
            PointContenOffset = -this.SpacePointHeight * tan * 0.5;

            // The canvas covers only the unskewed width. The leftward skew falls outside it, and
            // the left margin below makes room for it.
            this.canvas.Width = SpacePointWidth * ColumnNumber;
            // With defaults and a 3x3x3 model, the height is 35*3*3 + 2*40 = 395.
            this.canvas.Height = SpacePointHeight * RowNumber * LayerNumber + (LayerNumber - 1) * InterlayerHeight;

            // Left margin equals the full skew of all rows plus 20 for the labels. For 3 rows that
            // is 3*35*1.732 + 20, about 201.9.
            this.canvas.Margin = new Thickness(RowNumber * SpacePointHeight * tan + 20, 10, 10, 20);

            for (int l = 0; l < this.LayerNumber; l++)
            {
                for (int r = 0; r < this.RowNumber; r++)
                {
                    for (int c = 0; c < this.ColumnNumber; c++)
                    {
                        SpacePointContent sp = new SpacePointContentCube();
                        // Top is the row offset plus whole earlier layers. For r = 1 and l = 2
                        // with defaults: 35 + (40 + 105)*2 = 325.
                        Canvas.SetTop(sp, r * SpacePointHeight + (InterlayerHeight + SpacePointHeight * RowNumber) * l);
                        // Left is the column offset minus the row skew. For c = 2 and r = 1: 260 -
                        // 60.6, about 199.4.
                        Canvas.SetLeft(sp, c * SpacePointWidth - r * SpacePointHeight * tan);

                        // Every rebuilt point starts with no content.
                        sp.PointContent = null;

                        sp.Row = RowNumber - r;//按照卫星对地格式显示
                        // Columns are numbered from 1, left to right. Layers are numbered from
                        // LayerNumber at the top down to 1 at the bottom.
                        sp.Column = c + 1;
                        sp.Layer = LayerNumber - l;

                        this.canvas.Children.Add(sp);

                        // The list order here becomes the order that GetAllSpacePoint returns.
                        // Lookups match on Row, Column and Layer values, so they do not depend on
                        // this order.
                        cubePointContents.Add(sp);
                    }
                }

                // ColumnNumber + 1 slanted lines run from the layer's top edge to its bottom edge,
                // sheared by the full row skew. The two outer lines are solid and the inner ones
                // dashed.
                for (int c = 0; c < this.ColumnNumber + 1; c++)
                {
                    canvas.Children.Add(new Line
                    {
                        X1 = SpacePointWidth * c,
                        Y1 = 0 + (InterlayerHeight + SpacePointHeight * RowNumber) * l,
                        X2 = -RowNumber * SpacePointHeight * tan + c * SpacePointWidth,
                        Y2 = RowNumber * SpacePointHeight + (InterlayerHeight + SpacePointHeight * RowNumber) * l,
                        Stroke = new SolidColorBrush(Colors.Black),
                        StrokeThickness = 1,
                        StrokeDashArray = (c == 0 || c == this.ColumnNumber) ? null : new DoubleCollection { 2.0 }//虚线
                    });
                }

                // RowNumber + 1 horizontal lines, each shifted left by its own row skew. The first
                // and last lines are solid.
                for (int r = 0; r < this.RowNumber + 1; r++)
                {
                    canvas.Children.Add(new Line
                    {
                        X1 = -r * SpacePointHeight * tan,
                        Y1 = SpacePointHeight * r + (InterlayerHeight + SpacePointHeight * RowNumber) * l,
                        X2 = SpacePointWidth * ColumnNumber - r * SpacePointHeight * tan,
                        Y2 = SpacePointHeight * r + (InterlayerHeight + SpacePointHeight * RowNumber) * l,
                        Stroke = new SolidColorBrush(Colors.Black),
                        StrokeThickness = 1,
                        StrokeDashArray = (r == 0 || r == this.RowNumber) ? null : new DoubleCollection { 2.0 }//虚线
                    });
                }
            }

            // Row letters are drawn only beside the bottom drawn layer. The letter is 'A' + Row -
            // 1, so 3 rows read C, B, A from top to bottom, matching the Row numbers of the
            // points.
            for (int r = 0; r < this.RowNumber; r++)
            {
                TextBlock tb = new TextBlock
                {
                    Text = ASCIIEncoding.ASCII.GetString(new byte[] { (byte)('A' + this.RowNumber - r - 1) }),
                    Margin = new Thickness(-20, -5, 0, 0)
                };

                Canvas.SetTop(tb, (RowNumber * SpacePointHeight + InterlayerHeight) * (LayerNumber - 1) + r * SpacePointHeight);
                // Sits half a row's skew left of row r's top-left corner, which aligns the label
                // with the middle of that row's slanted edge.
                Canvas.SetLeft(tb, (-r - 0.5) * this.SpacePointHeight * tan);

                canvas.Children.Add(tb);
            }

            // Column letters a, b, c... go below the bottom layer, centred on each column's bottom
            // edge, which lies at the full skew.
            for (int c = 0; c < this.ColumnNumber; c++)
            {
                TextBlock tb = new TextBlock
                {
                    Text = ASCIIEncoding.ASCII.GetString(new byte[] { (byte)('a' + c) })
                };

                Canvas.SetTop(tb, this.RowNumber * SpacePointHeight * LayerNumber + InterlayerHeight * (LayerNumber - 1));
                Canvas.SetLeft(tb, this.SpacePointWidth * c + SpacePointWidth * 0.5 - this.RowNumber * this.SpacePointHeight * tan);

                canvas.Children.Add(tb);
            }

            // Layer numbers are placed at each layer's bottom-left corner, top layer first. They
            // match the points' Layer values.
            for (int l = 0; l < this.LayerNumber; l++)
            {
                TextBlock tb = new TextBlock { Text = (LayerNumber - l).ToString(), Margin = new Thickness(-20, -10, 0, 0) };

                Canvas.SetTop(tb, this.RowNumber * SpacePointHeight * (l + 1) + InterlayerHeight * l);
                Canvas.SetLeft(tb, -this.RowNumber * this.SpacePointHeight * tan);

                canvas.Children.Add(tb);
            }

            // Four vertical edges join the layers into one block; only the back-left one is
            // dashed. With a single layer the first two lines have zero length, and the last two
            // run from the layer's bottom edge to the canvas bottom.
            canvas.Children.Add(new Line()
            {
                X1 = 0,
                Y1 = 0,
                X2 = 0,
                Y2 = (SpacePointHeight * RowNumber + InterlayerHeight) * (LayerNumber - 1),
                Stroke = new SolidColorBrush(Colors.Black),
                StrokeThickness = 1,
                StrokeDashArray = new DoubleCollection() { 2 }
            });
            canvas.Children.Add(new Line()
            {
                X1 = this.SpacePointWidth * ColumnNumber,
                Y1 = 0,
                X2 = this.SpacePointWidth * ColumnNumber,
                Y2 = (SpacePointHeight * RowNumber + InterlayerHeight) * (LayerNumber - 1),
                Stroke = new SolidColorBrush(Colors.Black),
                StrokeThickness = 1
            });
            // Runs from the first layer's front-left corner to the bottom of the canvas.
            canvas.Children.Add(new Line()
            {
                X1 = -this.RowNumber * SpacePointHeight * tan,
                Y1 = SpacePointHeight * RowNumber,
                X2 = -this.RowNumber * SpacePointHeight * tan,
                Y2 = SpacePointHeight * RowNumber * LayerNumber + (LayerNumber - 1) * InterlayerHeight,
                Stroke = new SolidColorBrush(Colors.Black),
                StrokeThickness = 1
            });

            canvas.Children.Add(new Line()
            {
                X1 = this.SpacePointWidth * ColumnNumber - this.RowNumber * SpacePointHeight * tan,
                Y1 = SpacePointHeight * RowNumber,
                X2 = this.SpacePointWidth * ColumnNumber - this.RowNumber * SpacePointHeight * tan,
                Y2 = SpacePointHeight * RowNumber * LayerNumber + (LayerNumber - 1) * InterlayerHeight,
                Stroke = new SolidColorBrush(Colors.Black),
                StrokeThickness = 1
            });
        }

        /// <summary>
        /// Places cells and numbers them exactly as Cube1 does, but with the Cube2 point control.
        /// Its grid lines pass through cell centres instead of along cell edges, so it draws
        /// ColumnNumber and RowNumber lines instead of one more of each. The labels and vertical
        /// edges move with them, and the left margin has no extra 20.
        /// </summary>
        private void Cube2()
        {
            double tan = Math.Tan(-RotationAngle * Math.PI / 180);
            PointContenOffset = -this.SpacePointHeight * tan * 0.5;

            this.canvas.Width = SpacePointWidth * ColumnNumber;
            this.canvas.Height = SpacePointHeight * RowNumber * LayerNumber + (LayerNumber - 1) * InterlayerHeight;

            this.canvas.Margin = new Thickness(RowNumber * SpacePointHeight * tan, 10, 10, 20);

            for (int l = 0; l < this.LayerNumber; l++)
            {
                for (int r = 0; r < this.RowNumber; r++)
                {
                    for (int c = 0; c < this.ColumnNumber; c++)
                    {
                        SpacePointContent sp = new SpacePointContentCube2();
                        Canvas.SetTop(sp, r * SpacePointHeight + (InterlayerHeight + SpacePointHeight * RowNumber) * l);
                        Canvas.SetLeft(sp, c * SpacePointWidth - r * SpacePointHeight * tan);

                        sp.PointContent = null;

                        sp.Row = RowNumber - r;//按照卫星对地格式显示
                        sp.Column = c + 1;
                        sp.Layer = LayerNumber - l;

                        this.canvas.Children.Add(sp);

                        cubePointContents.Add(sp);
                    }
                }

                for (int c = 0; c < this.ColumnNumber; c++)
                {
                    canvas.Children.Add(new Line
                    {
                        X1 = SpacePointWidth * c + SpacePointWidth * 0.5 - 0.5 * SpacePointHeight * tan,
                        Y1 = 0 + (InterlayerHeight + SpacePointHeight * RowNumber) * l + this.SpacePointHeight * 0.5,
                        X2 = -RowNumber * SpacePointHeight * tan + c * SpacePointWidth + SpacePointWidth * 0.5 + 0.5 * SpacePointHeight * tan,
                        Y2 = RowNumber * SpacePointHeight + (InterlayerHeight + SpacePointHeight * RowNumber) * l - this.SpacePointHeight * 0.5,
                        Stroke = new SolidColorBrush(Colors.Black),
                        StrokeThickness = 1,
                        StrokeDashArray = (c == 0 || c == this.ColumnNumber - 1) ? null : new DoubleCollection { 2.0 }//虚线
                    });
                }

                for (int r = 0; r < this.RowNumber; r++)
                {
                    canvas.Children.Add(new Line
                    {
                        X1 = -r * SpacePointHeight * tan + SpacePointWidth * 0.5 - 0.5 * SpacePointHeight * tan,
                        Y1 = SpacePointHeight * r + (InterlayerHeight + SpacePointHeight * RowNumber) * l + this.SpacePointHeight * 0.5,
                        X2 = SpacePointWidth * ColumnNumber - r * SpacePointHeight * tan - SpacePointWidth * 0.5 - 0.5 * SpacePointHeight * tan,
                        Y2 = SpacePointHeight * r + (InterlayerHeight + SpacePointHeight * RowNumber) * l + this.SpacePointHeight * 0.5,
                        Stroke = new SolidColorBrush(Colors.Black),
                        StrokeThickness = 1,
                        StrokeDashArray = (r == 0 || r == this.RowNumber - 1) ? null : new DoubleCollection { 2.0 }//虚线
                    });
                }
            }

            for (int r = 0; r < this.RowNumber; r++)
            {
                TextBlock tb = new TextBlock
                {
                    Text = ASCIIEncoding.ASCII.GetString(new byte[] { (byte)('A' + this.RowNumber - r - 1) }),
                    Margin = new Thickness(0, 0, 0, 0)
                };

                Canvas.SetTop(tb, (RowNumber * SpacePointHeight + InterlayerHeight) * (LayerNumber - 1) + r * SpacePointHeight);
                // Simplifies to SpacePointWidth / 2 - (r + 1) * SpacePointHeight * tan. With
                // defaults and r = 0 that is 65 - 60.6, about 4.4.
                Canvas.SetLeft(tb, (-r - 0.5) * this.SpacePointHeight * tan + +SpacePointWidth * 0.5 - 0.5 * SpacePointHeight * tan);

                canvas.Children.Add(tb);
            }

            for (int c = 0; c < this.ColumnNumber; c++)
            {
                TextBlock tb = new TextBlock
                {
                    Text = ASCIIEncoding.ASCII.GetString(new byte[] { (byte)('a' + c) }),
                    Margin = new Thickness(0, 0, 0, 0)
                };

                Canvas.SetTop(tb, this.RowNumber * SpacePointHeight * LayerNumber + InterlayerHeight * (LayerNumber - 1));
                // Simplifies to SpacePointWidth * (c + 1) - (RowNumber + 0.5) * SpacePointHeight *
                // tan.
                Canvas.SetLeft(tb, this.SpacePointWidth * c + SpacePointWidth * 0.5 - this.RowNumber * this.SpacePointHeight * tan + SpacePointWidth * 0.5 - 0.5 * SpacePointHeight * tan);

                canvas.Children.Add(tb);
            }

            for (int l = 0; l < this.LayerNumber; l++)
            {
                TextBlock tb = new TextBlock { Text = (LayerNumber - l).ToString(), Margin = new Thickness(-10, 0, 0, 0) };

                // Raised half a row from the layer's bottom edge, so the label lines up with the
                // last row's centre line.
                Canvas.SetTop(tb, this.RowNumber * SpacePointHeight * (l + 1) + InterlayerHeight * l - 0.5 * SpacePointHeight);
                Canvas.SetLeft(tb, -this.RowNumber * this.SpacePointHeight * tan + this.SpacePointWidth * 0.5);

                canvas.Children.Add(tb);
            }

            // Joins the first cell centre of the top layer to the matching cell centre of the
            // bottom layer. It is dashed like Cube1's back-left edge.
            canvas.Children.Add(new Line()
            {
                X1 = 0 + this.SpacePointWidth * 0.5 - 0.5 * this.SpacePointHeight * tan,
                Y1 = 0 + this.SpacePointHeight * 0.5,
                X2 = 0 + this.SpacePointWidth * 0.5 - 0.5 * this.SpacePointHeight * tan,
                Y2 = (SpacePointHeight * RowNumber + InterlayerHeight) * (LayerNumber - 1) + this.SpacePointHeight * 0.5,
                Stroke = new SolidColorBrush(Colors.Black),
                StrokeThickness = 1,
                StrokeDashArray = new DoubleCollection() { 2 }//虚线
            });
            canvas.Children.Add(new Line()
            {
                X1 = this.SpacePointWidth * ColumnNumber - this.SpacePointWidth * 0.5 - 0.5 * this.SpacePointHeight * tan,
                Y1 = 0 + this.SpacePointHeight * 0.5,
                X2 = this.SpacePointWidth * ColumnNumber - this.SpacePointWidth * 0.5 - 0.5 * this.SpacePointHeight * tan,
                Y2 = (SpacePointHeight * RowNumber + InterlayerHeight) * (LayerNumber - 1) + this.SpacePointHeight * 0.5,
                Stroke = new SolidColorBrush(Colors.Black),
                StrokeThickness = 1
            });
            // Both front edges start at the centre of the top layer's last row and end at the
            // centre of the bottom layer's last row.
            canvas.Children.Add(new Line()
            {
                X1 = -(this.RowNumber - 0.5) * SpacePointHeight * tan + SpacePointWidth * 0.5,
                Y1 = SpacePointHeight * RowNumber - SpacePointHeight * 0.5,
                X2 = -(this.RowNumber - 0.5) * SpacePointHeight * tan + SpacePointWidth * 0.5,
                Y2 = SpacePointHeight * RowNumber * LayerNumber + (LayerNumber - 1) * InterlayerHeight - SpacePointHeight * 0.5,
                Stroke = new SolidColorBrush(Colors.Black),
                StrokeThickness = 1
            });

            canvas.Children.Add(new Line()
            {
                X1 = this.SpacePointWidth * ColumnNumber - (this.RowNumber - 0.5) * SpacePointHeight * tan - SpacePointWidth * 0.5,
                Y1 = SpacePointHeight * RowNumber - SpacePointHeight * 0.5,
                X2 = this.SpacePointWidth * ColumnNumber - (this.RowNumber - 0.5) * SpacePointHeight * tan - SpacePointWidth * 0.5,
                Y2 = SpacePointHeight * RowNumber * LayerNumber + (LayerNumber - 1) * InterlayerHeight - SpacePointHeight * 0.5,
                Stroke = new SolidColorBrush(Colors.Black),
                StrokeThickness = 1
            });
        }
        /// <summary>
        /// Stacks one fixed 300-by-150 cylindrical section per layer, top layer first. The section
        /// class and distribution depend on that layer's entry in cylindricalSectionTypes. Layer
        /// labels and two side lines are then added. RowNumber, ColumnNumber and the rotation
        /// settings are not used here.
        /// </summary>
        private void Cylinder1()
        {
            this.canvas.Width = 300;
            // With 3 layers and default spacing the height is 450 + 80 = 530.
            this.canvas.Height = 150 * LayerNumber + (LayerNumber - 1) * InterlayerHeight;

            this.canvas.Margin = new Thickness(20, 10, 10, 10);

            for (int l = 0; l < this.LayerNumber; l++)
            {
                CylindricalSectionBase cylinder;

                // A null list, a list shorter than the layer index, C3 or any unmatched value all
                // give an Odd CylindricalSection. C3N gives an Even one, and C4 gives
                // CylindricalSection4 with All.
                if (this.cylindricalSectionTypes == null || this.cylindricalSectionTypes.Count <= l ||
                    cylindricalSectionTypes[l] == CylindricalSectionType.C3)
                    cylinder = new CylindricalSection(LayerNumber - l, DistributionType.Odd);
                else if (cylindricalSectionTypes[l] == CylindricalSectionType.C3N)
                    cylinder = new CylindricalSection(LayerNumber - l, DistributionType.Even);
                else if (cylindricalSectionTypes[l] == CylindricalSectionType.C4)
                    cylinder = new CylindricalSection4(LayerNumber - l, DistributionType.All);
                else
                    cylinder = new CylindricalSection(LayerNumber - l, DistributionType.Odd);

                Canvas.SetTop(cylinder, (InterlayerHeight + 150) * l);
                Canvas.SetLeft(cylinder, 0);

                // GetSpacePoint finds cylinder sections by this Layer value.
                cylinder.Layer = LayerNumber - l;

                // The top section keeps solid strokes, the bottom one gets a dashed Up stroke, and
                // middle ones get both dashed. With a single layer only the first branch applies.
                if (l == 0)
                {

                }
                else if (l == LayerNumber - 1)
                {
                    cylinder.StrokeDashArrayUp = new DoubleCollection { 2.0 };
                }
                else
                {
                    cylinder.StrokeDashArrayUp = new DoubleCollection { 2.0 };
                    cylinder.StrokeDashArrayDown = new DoubleCollection { 2.0 };
                }

                canvas.Children.Add(cylinder);

                cylindricalPointContents.Add(cylinder);
            }

            for (int l = 0; l < LayerNumber; l++)
            {
                TextBlock tb = new TextBlock { Text = (LayerNumber - l).ToString(), Margin = new Thickness(-20, -10, 0, 0) };

                // 75 is half the 150 section height, so each number sits beside the middle of its
                // section.
                Canvas.SetTop(tb, 75 + (150 + InterlayerHeight) * l);
                Canvas.SetLeft(tb, 0);

                canvas.Children.Add(tb);
            }
            // The side lines join the middles of the top and bottom sections at x = 0 and x = 300;
            // with one layer they have zero length.
            canvas.Children.Add(new Line()
            {
                X1 = 00,
                Y1 = 75,
                X2 = 00,
                Y2 = 75 + (150 + InterlayerHeight) * (LayerNumber - 1),
                Stroke = new SolidColorBrush(Colors.Black),
                StrokeThickness = 2
            });

            canvas.Children.Add(new Line()
            {
                X1 = 300,
                Y1 = 75,
                X2 = 300,
                Y2 = 75 + (150 + InterlayerHeight) * (LayerNumber - 1),
                Stroke = new SolidColorBrush(Colors.Black),
                StrokeThickness = 2
            });
        }
        /// <summary>
        /// Same layout as Cylinder1, but it uses the CylindricalSection2 and CylindricalSection42
        /// classes and a 20 margin on every side.
        /// </summary>
        private void Cylinder2()
        {
            this.canvas.Width = 300;
            this.canvas.Height = 150 * LayerNumber + (LayerNumber - 1) * InterlayerHeight;

            this.canvas.Margin = new Thickness(20, 20, 20, 20);

            for (int l = 0; l < this.LayerNumber; l++)
            {
                CylindricalSectionBase cylinder;

                // Uses the same fallback rules as Cylinder1: a null or short list, C3 or an
                // unmatched value gives Odd; C3N gives Even; C4 gives All.
                if (this.cylindricalSectionTypes == null || this.cylindricalSectionTypes.Count <= l ||
                    cylindricalSectionTypes[l] == CylindricalSectionType.C3)
                    cylinder = new CylindricalSection2(LayerNumber - l, DistributionType.Odd);
                else if (cylindricalSectionTypes[l] == CylindricalSectionType.C3N)
                    cylinder = new CylindricalSection2(LayerNumber - l, DistributionType.Even);
                else if (cylindricalSectionTypes[l] == CylindricalSectionType.C4)
                    cylinder = new CylindricalSection42(LayerNumber - l, DistributionType.All);
                else
                    cylinder = new CylindricalSection2(LayerNumber - l, DistributionType.Odd);

                // Unlike Cylinder1, this builder does not assign cylinder.Layer itself, so
                // GetSpacePoint's match depends on what the constructor does with LayerNumber - l.
                Canvas.SetTop(cylinder, (InterlayerHeight + 150) * l);
                Canvas.SetLeft(cylinder, 0);

                if (l == 0)
                {

                }
                else if (l == LayerNumber - 1)
                {
                    cylinder.StrokeDashArrayUp = new DoubleCollection { 2.0 };
                }
                else
                {
                    cylinder.StrokeDashArrayUp = new DoubleCollection { 2.0 };
                    cylinder.StrokeDashArrayDown = new DoubleCollection { 2.0 };
                }

                canvas.Children.Add(cylinder);

                cylindricalPointContents.Add(cylinder);
            }

            for (int l = 0; l < LayerNumber; l++)
            {
                TextBlock tb = new TextBlock { Text = (LayerNumber - l).ToString(), Margin = new Thickness(-20, -10, 0, 0) };

                Canvas.SetTop(tb, 75 + (150 + InterlayerHeight) * l);
                Canvas.SetLeft(tb, 0);

                canvas.Children.Add(tb);
            }
            canvas.Children.Add(new Line()
            {
                X1 = 0,
                Y1 = 75,
                X2 = 0,
                Y2 = 75 + (150 + InterlayerHeight) * (LayerNumber - 1),
                Stroke = new SolidColorBrush(Colors.Black),
                StrokeThickness = 2
            });

            canvas.Children.Add(new Line()
            {
                X1 = 300,
                Y1 = 75,
                X2 = 300,
                Y2 = 75 + (150 + InterlayerHeight) * (LayerNumber - 1),
                Stroke = new SolidColorBrush(Colors.Black),
                StrokeThickness = 2
            });
        }

        #endregion

        /// <summary>
        /// While false, RefreshModel returns at once. SetSpaceModel uses it to batch several
        /// property changes into one rebuild.
        /// </summary>
        bool canRefreshModel = true;
        /// <summary>
        /// The defaults draw a 3x3x3 Cube1. The layer count is taken as given here and is not tied
        /// to the length of the section-type list. A null list is stored as null, and the cylinder
        /// builders then treat every layer as C3.
        /// </summary>
        public void SetSpaceModel(SpaceModelType spaceModelType = SpaceModelType.Cube1,
           int layerNumber = 3, int rowNumber = 3, int columnNumber = 3,
           List<CylindricalSectionType> cylindricalSectionTypes = null)
        {
            canRefreshModel = false;

            this.spaceModelType = spaceModelType;
            // With the flag cleared, each changed count still runs Refresh, but that call returns
            // immediately.
            this.LayerNumber = layerNumber;
            this.RowNumber = rowNumber;
            this.ColumnNumber = columnNumber;
            this.cylindricalSectionTypes = cylindricalSectionTypes;

            // Must be restored before the explicit call; otherwise RefreshModel would return
            // without drawing.
            canRefreshModel = true;

            // Always draws once, even when no value changed, because the type and section list
            // have no change callbacks.
            RefreshModel();
        }

        public void SetSpaceModelType(SpaceModelType spm)
        {
            // An unchanged type skips the rebuild entirely.
            if (this.spaceModelType != spm)
            {
                this.spaceModelType = spm;
                RefreshModel();
            }
        }

        public void SetCylindricalSectionType(List<CylindricalSectionType> selveno)
        {
            // A null list becomes empty; an empty list is drawn as one layer.
            if (selveno == null)
                cylindricalSectionTypes = new List<CylindricalSectionType>();
            else
                cylindricalSectionTypes = selveno;

            // The layer count follows the list length. If the count changes, setting LayerNumber
            // rebuilds through its callback; if not, the explicit call draws the new types. For
            // example, 4 types with LayerNumber 3 set LayerNumber to 4 and rebuild once. This also
            // changes LayerNumber when a cube model is shown.
            int layers = Math.Max(1, cylindricalSectionTypes.Count);
            if (LayerNumber != layers)
                LayerNumber = layers;
            else
                RefreshModel();
        }

        /// <summary>
        /// 获取点内容
        /// </summary>
        /// <param name="p">点的位置</param>
        public object GetSpacePointContent(SpacePointPosition p)
        {
            // A null result means either no point at that position or a point with no content.
            ISpacePointContent spp = GetSpacePoint(p);

            if (spp != null)
                return spp.PointContent;

            return null;
        }

        /// <summary>
        /// 更新点内容
        /// </summary>
        /// <param name="p">点的位置</param>
        /// <param name="content">内容容器</param>
        public void SetSpacePointContent(SpacePointPosition p, object content)
        {
            // Positions that match no point are ignored silently.
            ISpacePointContent spp = GetSpacePoint(p);

            if (spp != null)
                spp.PointContent = content;
        }

        /// <summary>
        /// 清空点内容
        /// </summary>
        /// <param name="p">点的位置</param>
        public void ClearSpacePointContent(SpacePointPosition p)
        {
            // Affects only the current point object, since the next rebuild resets content anyway.
            ISpacePointContent spp = GetSpacePoint(p);

            if (spp != null)
                spp.PointContent = null;
        }

        /// <summary>
        /// Returns a new list on each call, or null before the first rebuild. Which list it reads
        /// depends only on spaceModelType.
        /// </summary>
        public List<ISpacePointContent> GetAllSpacePoint()
        {
            if (spaceModelType == SpaceModelType.Cube1 || spaceModelType == SpaceModelType.Cube2)
            {
                return cubePointContents?.Cast<ISpacePointContent>().ToList();
            }
            else
            {
                // Flattens the points of every section into one list, top drawn section first.
                return cylindricalPointContents?.SelectMany(t => t.CylindricalPointContents).Cast<ISpacePointContent>().ToList();
            }
        }

        private ISpacePointContent GetSpacePoint(SpacePointPosition p)
        {
            if (spaceModelType == SpaceModelType.Cube1 || spaceModelType == SpaceModelType.Cube2)
            {
                // Requires an exact Row, Column and Layer match. If several points match, the
                // first one in build order is returned.
                return cubePointContents?.FirstOrDefault(t => t.Row == p.Row && t.Column == p.Column && t.Layer == p.Layer);
            }
            else
            {
                // The section is chosen by Layer alone. After that, Row 1 means the point numbered
                // 0, whatever the Column. Any other row selects the point whose Number equals
                // Column. For example, Row 2, Column 3, Layer 1 returns point 3 of the section
                // with Layer 1.
                var cpb = cylindricalPointContents?.FirstOrDefault(t => t.Layer == p.Layer);

                if (cpb == null) return null;

                if (p.Row == 1)
                    return cpb.CylindricalPointContents?.FirstOrDefault(t => t.Number == 0);
                else
                    return cpb.CylindricalPointContents?.FirstOrDefault(t => t.Number == p.Column);
            }
        }

        /// <summary>
        /// 获取模型图像
        /// </summary>
        /// <returns></returns>
        public Stream GetImageStream(double width, double height, ResourceDictionary dic)
        {
            // Hosts this control in a temporary Grid of the requested size, with the given
            // resources merged in. It renders the Grid through a VisualBrush, rasterises the
            // result and returns it as PNG bytes.
            Grid g = new Grid();
            g.Measure(new Size(width, height));
            g.Arrange(new Rect(0, 0, width, height));
            g.Resources.MergedDictionaries.Add(dic);
            g.Width = width;
            g.Height = height;

            // Adding the control to a panel makes that panel its parent, so this works only while
            // the control has no other parent.
            g.Children.Add(this);
            this.UpdateLayout();

            MemoryStream ams = null;

            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext context = drawingVisual.RenderOpen())
            {
                // Stretch.None draws the Grid at its own size, so with equal rectangle sizes each
                // unit maps to one unit.
                VisualBrush visualBrush = new VisualBrush(g) { Stretch = Stretch.None };
                context.DrawRectangle(visualBrush, null, new Rect(0, 0, g.Width, g.Height));
                context.Close();
            }

            // At 96 dpi one device-independent unit is one pixel. The sizes are truncated, so a
            // width of 800.7 gives 800 pixels.
            RenderTargetBitmap bitmap =
                new RenderTargetBitmap((int)(g.Width), (int)(g.Height), 96, 96, PixelFormats.Pbgra32);

            bitmap.Render(drawingVisual);
            // The control is detached once its pixels are in the bitmap, so it can be hosted
            // again.
            g.Children.Remove(this);

            PngBitmapEncoder encoder = new PngBitmapEncoder();

            encoder.Frames.Add(BitmapFrame.Create(bitmap));

            ams = new MemoryStream();

            // After Save the stream position is at its end, so a reader must seek back to 0 first.
            encoder.Save(ams);

            return ams;
        }
    }
}
