/*
 * Code-behind for a compact device information view that keeps three text elements at the same
 * width and exposes a bindable bitmap.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// UCDutInfoAndCameraMiniView.xaml 的交互逻辑
    /// </summary>
    public partial class UcDutInfoAndCameraMiniView : UserControl
    {
        public UcDutInfoAndCameraMiniView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On each render, sets all three elements to the widest ActualWidth, skipping NaN values;
        /// for widths 80, 120 and 95, each becomes 120. Once Width is set explicitly, later passes
        /// read back the set widths rather than the content size.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            List<double> lst = new List<double>();
            if (!double.IsNaN(TxtMeasurementRange.ActualWidth))
            {
                lst.Add(TxtMeasurementRange.ActualWidth);
            }
            if (!double.IsNaN(TxtResolution.ActualWidth))
            {
                lst.Add(TxtResolution.ActualWidth);
            }

            if (!double.IsNaN(TxtManufacturer.ActualWidth))
            {
                lst.Add(TxtManufacturer.ActualWidth);
            }
            if (lst.Count > 0)
            {
                var max = lst.Max();
                TxtMeasurementRange.Width = max;
                TxtResolution.Width = max;
                TxtManufacturer.Width = max;
            }

        }

        /// <summary>
        /// Backed by ShowingMapProperty so it can be bound or styled; it defaults to null.
        /// </summary>
        public WriteableBitmap ShowingMap
        {
            get { return (WriteableBitmap)GetValue(ShowingMapProperty); }
            set { SetValue(ShowingMapProperty, value); }
        }

        // Using a DependencyProperty as the backing store for WriteableBitmap.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ShowingMapProperty =
            DependencyProperty.Register("ShowingMap", typeof(WriteableBitmap), typeof(UcDutInfoAndCameraMiniView), new PropertyMetadata(null));
    }
}
