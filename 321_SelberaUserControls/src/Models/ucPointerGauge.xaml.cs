/*
 * Draws a 270-degree dial gauge. UpdateDialPlate rebuilds the tick marks in grid_Scale and the
 * labels in pathListBox_Number from RangeLower, RangeUpper and PointCount. UpdatePointer rotates
 * path_Pointer to where CurrentValue falls within the range. A change to either range bound or to
 * grid_Scale's size redraws the plate. A PointCount change redraws the plate when the requested
 * count is valid; otherwise CalcPointCount assigns a valid count, and that assignment re-enters
 * the PointCount callback to do the redraw. CurrentValue and Unit also write their values into
 * txtCurrentValue and txtUnit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Selbera.UserControls.Models
{
    /// <summary>
    /// 指针式仪表
    /// </summary>
    public partial class ucPointerGauge : UserControl
    {
        #region Constants

        /// <summary>
        /// 指示器仪表旋转最大度数（整张表270度，起始-135度，结束+135度）
        /// </summary>
        private const double ANGLE_RANGE = 270;

        #endregion

        public ucPointerGauge()
        {
            this.InitializeComponent();
        }

        #region Dependency Properties

        /// <summary>
        /// 指针式仪表刻度最小值
        /// </summary>
        public static readonly DependencyProperty RangeLowerProperty =
            DependencyProperty.Register("RangeLower", typeof(double), typeof(ucPointerGauge), new PropertyMetadata(0.0, RangeLowerPropertyChanged));

        /// <summary>
        /// Changing a range bound redraws only the ticks and labels; the pointer angle is
        /// recomputed only when CurrentValue changes.
        /// </summary>
        private static void RangeLowerPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ucPointerGauge pg = (ucPointerGauge)sender;
            pg.UpdateDialPlate();
        }

        /// <summary>
        /// 指针式仪表刻度最小值
        /// </summary>
        public double RangeLower
        {
            get { return (double)GetValue(RangeLowerProperty); }
            set { SetValue(RangeLowerProperty, value); }
        }

        /// <summary>
        /// 指针式仪表刻度最大值
        /// </summary>
        public static readonly DependencyProperty RangeUpperProperty =
            DependencyProperty.Register("RangeUpper", typeof(double), typeof(ucPointerGauge), new PropertyMetadata(100.0, RangeUpperPropertyChanged));

        private static void RangeUpperPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ucPointerGauge pg = (ucPointerGauge)sender;
            pg.UpdateDialPlate();
        }

        /// <summary>
        /// 指针式仪表刻度最大值
        /// </summary>
        public double RangeUpper
        {
            get { return (double)GetValue(RangeUpperProperty); }
            set { SetValue(RangeUpperProperty, value); }
        }

        /// <summary>
        /// 指针式仪表刻度数量
        /// </summary>
        public static readonly DependencyProperty PointCountProperty =
            DependencyProperty.Register("PointCount", typeof(int), typeof(ucPointerGauge), new PropertyMetadata(9, PointCountPropertyChanged));

        private static void PointCountPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A count is accepted only if it is 9 or less and the interval, rounded to 4 decimals,
            // times (count - 1) gives back the range exactly. For example, range 100 with count 9
            // gives 12.5 * 8 = 100, which is accepted. Count 7 gives 16.6667 * 6 = 100.0002, so
            // CalcPointCount picks 9 instead. A count of 1 gives an infinite interval whose
            // product is NaN, so it also goes to CalcPointCount.
            int count = (int)e.NewValue;
            ucPointerGauge pg = (ucPointerGauge)sender;
            double range = pg.RangeUpper - pg.RangeLower;
            double scale = Math.Round(range /(count-1), 4);
            if (count <= 9 && scale *(count-1) == range)
                pg.UpdateDialPlate();
            else
                pg.CalcPointCount();
        }

        /// <summary>
        /// 指针式仪表刻度数量
        /// </summary>
        public int PointCount
        {
            get { return (int)GetValue(PointCountProperty); }
            set { SetValue(PointCountProperty, value); }
        }

        /// <summary>
        /// 表盘当前值
        /// </summary>
        public static readonly DependencyProperty CurrentValueProperty =
            DependencyProperty.Register("CurrentValue", typeof(double), typeof(ucPointerGauge), new PropertyMetadata(0.0, CurrentValuePropertyChanged));

        private static void CurrentValuePropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ucPointerGauge pointerGague = (ucPointerGauge)sender;
            // Only a change raises this callback, so txtCurrentValue keeps its XAML text until
            // CurrentValue first changes from 0. The text is the raw double, unrounded and
            // formatted with the current culture.
            pointerGague.txtCurrentValue.Text = e.NewValue.ToString();
            pointerGague.UpdatePointer();
        }

        /// <summary>
        /// 表盘当前值
        /// </summary>
        public double CurrentValue
        {
            get { return (double)GetValue(CurrentValueProperty); }
            set { SetValue(CurrentValueProperty, value); }
        }

        /// <summary>
        /// 仪表单位
        /// </summary>
        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register("Unit", typeof(string), typeof(ucPointerGauge), new PropertyMetadata("kPa", UnitPropertyChanged));

        private static void UnitPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ucPointerGauge pointerGague = (ucPointerGauge)sender;
            // As with any dependency property, the default "kPa" does not raise this callback, so
            // txtUnit keeps its XAML text until Unit is set to a different value.
            pointerGague.txtUnit.Text = e.NewValue.ToString();
        }

        /// <summary>
        /// 仪表单位
        /// </summary>
        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        /// <summary>
        /// 刻度颜色
        /// </summary>
        public static readonly DependencyProperty ScaleBrushProperty =
            DependencyProperty.Register("ScaleBrush", typeof(Brush), typeof(ucPointerGauge), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        /// <summary>
        /// 刻度颜色
        /// </summary>
        public Brush ScaleBrush
        {
            get { return (Brush)GetValue(ScaleBrushProperty); }
            set { SetValue(ScaleBrushProperty, value); }
        }
        #endregion

        #region Paitn Methods

        /// <summary>
        /// 绘制仪表刻度界面
        /// </summary>
        private void UpdateDialPlate()
        {
            //Reset
            grid_Scale.Children.Clear();
            // Items is filled directly, which works only while the list box has no ItemsSource
            // set.
            pathListBox_Number.Items.Clear();

            double width = 1;
            double height1 = 8;            //大刻度
            double height2 = height1 / 2;  //小刻度

            //刻度间隔角度
            double angle = ANGLE_RANGE / (PointCount - 1);
            //大刻度移动百分比
            double RenderCenter1 = (grid_Scale.ActualWidth / 2) / height1;
            //小刻度移动百分比
            double RenderCenter2 = (grid_Scale.ActualWidth / 2) / height2;
            //数字间隔
            double scale = Math.Round((RangeUpper - RangeLower) / (PointCount - 1), 4);
            // Major tick i is rotated to -45 + i * angle degrees. With 9 points, angle is 270 / 8
            // = 33.75, so the ticks run from -45 to 225 degrees, a 270-degree sweep.
            double start = -45;

            // Each pass adds one label and one major tick, plus a minor tick in the following gap.
            // With 9 points and range 0 to 100 this gives labels 0, 12.5 and so on up to 100,
            // along with 9 major and 8 minor ticks.
            for (int i = 0; i < PointCount; i++)
            {
                // 数字
                pathListBox_Number.Items.Add(new ListBoxItem
                {
                    Content = Math.Round(RangeLower + i * scale, 4)
                });

                //大刻度
                GeometryGroup group1 = new GeometryGroup();
                Path path1 = new Path();
                path1.Width = height1;
                path1.Height = width;
                path1.VerticalAlignment = VerticalAlignment.Center;
                path1.HorizontalAlignment = HorizontalAlignment.Left;
                path1.Margin = new Thickness(0, 0, 0, 0);
                // The path sits against grid_Scale's left edge, and its RenderTransformOrigin is
                // measured in multiples of its own width. An x of (ActualWidth / 2) / 8 therefore
                // places the pivot at the grid's centre, so each tick turns around that centre.
                // Before layout ActualWidth is 0; the SizeChanged handler redraws once the size is
                // known.
                path1.RenderTransformOrigin = new Point(RenderCenter1, 0.5);

                RotateTransform transform1 = new RotateTransform();
                transform1.Angle = start + i * angle;
                path1.RenderTransform = transform1;
                path1.Stroke = this.ScaleBrush;
                path1.StrokeThickness = width;
                path1.Data = group1;
                LineGeometry lg1 = new LineGeometry();
                lg1.StartPoint = new Point(0, 0);
                lg1.EndPoint = new Point(height1, 0);
                group1.Children.Add(lg1);
                grid_Scale.Children.Add(path1);

                //小刻度
                if (i < PointCount - 1)
                {
                    group1 = new GeometryGroup();
                    path1 = new Path();
                    path1.Width = height2;
                    path1.Height = width / 2;
                    path1.VerticalAlignment = VerticalAlignment.Center;
                    path1.HorizontalAlignment = HorizontalAlignment.Left;
                    path1.Margin = new Thickness(0, 0, 0, 0);
                    // Minor ticks are half as long, so their origin factor is doubled to keep the
                    // same pivot. They are offset by half an interval so each one lands midway
                    // between two major ticks.
                    path1.RenderTransformOrigin = new Point(RenderCenter2, 0.5);

                    transform1 = new RotateTransform();
                    transform1.Angle = start + angle / 2 + i * angle;
                    path1.RenderTransform = transform1;
                    path1.Stroke = this.ScaleBrush;
                    path1.StrokeThickness = width / 2;
                    path1.Data = group1;
                    lg1 = new LineGeometry();
                    lg1.StartPoint = new Point(0, 0);
                    lg1.EndPoint = new Point(height2, 0);
                    group1.Children.Add(lg1);
                    grid_Scale.Children.Add(path1);
                }
            }
        }

        /// <summary>
        /// 刷新仪表指针
        /// </summary>
        private void UpdatePointer()
        {
            //当前值百分比
            double percent = (CurrentValue - RangeLower) / (RangeUpper - RangeLower);
            //指针旋转角度
            double angle = ANGLE_RANGE * percent;
            // The pointer's RenderTransform must be a TransformGroup whose third child is a
            // RotateTransform; otherwise these casts or the index throw.
            TransformGroup group = (TransformGroup)this.path_Pointer.RenderTransform;
            RotateTransform transformRotate = (RotateTransform)group.Children[2];
            transformRotate.Angle = -ANGLE_RANGE / 2 + angle;
        }

        /// <summary>
        /// 智能计算PointCount
        /// </summary>
        private void CalcPointCount()
        {
            // Tries counts from 9 down to 2 and keeps the first one whose rounded interval times
            // (count - 1) gives back the range exactly. If none passes, it falls back to 2. The
            // assignment re-enters PointCountPropertyChanged, which passes the check and redraws.
            // For example, range 100 stops at 9 because 12.5 * 8 = 100.
            for (int i = 9; i >= 2; i--)
            {
                double range = RangeUpper - RangeLower;
                double scale = Math.Round(range / (i - 1), 4);
                if (scale * (i - 1) == range)
                {
                    PointCount = i;
                    return;
                }
            }
            PointCount = 2;
        }

        #endregion

        #region Event Handlers

        private void grid_Scale_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.UpdateDialPlate();
        }

        #endregion
    }
}
