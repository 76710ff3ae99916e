using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCollectData
{
    /// <summary>
    /// 热电阻校准 显示原始数据的数据采集面板（Tab）
    /// </summary>
    public partial class RTDOriginalCollectData : UserControl
    {
        /// <summary>
        /// Tab panel showing raw RTD collection data. The header stays hidden until Header is first
        /// given a value different from its default.
        /// </summary>
        public RTDOriginalCollectData()
        {
            InitializeComponent();
            // Hidden at construction. HeaderChanged is the only place that shows it again.
            this.header.Visibility = Visibility.Collapsed;
        }

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Header.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(string), typeof(RTDOriginalCollectData), new PropertyMetadata(string.Empty, HeaderChanged));

        /// <summary>
        /// Shows the header on any change, including a change to null. It never hides the header
        /// again, so clearing Header leaves an empty header visible.
        /// </summary>
        private static void HeaderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RTDOriginalCollectData mRTDOriginalCollectData = d as RTDOriginalCollectData;
            if (mRTDOriginalCollectData != null)
            {
                mRTDOriginalCollectData.header.Visibility = Visibility.Visible;
            }
        }

        public CollectionDataMuster CollectDataList
        {
            get { return (CollectionDataMuster)GetValue(CollectDataListProperty); }
            set { SetValue(CollectDataListProperty, value); }
        }

        // Using a DependencyProperty as the backing store for CollectDataList.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CollectDataListProperty =
            DependencyProperty.Register("CollectDataList", typeof(CollectionDataMuster), typeof(RTDOriginalCollectData), new PropertyMetadata());


        /// <summary>
        /// Stored only here with no callback. Any effect on layout comes from the XAML bindings.
        /// </summary>
        public bool IsRTD3
        {
            get { return (bool)GetValue(IsRTD3Property); }
            set { SetValue(IsRTD3Property, value); }
        }

        // Using a DependencyProperty as the backing store for IsRTD3.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsRTD3Property =
            DependencyProperty.Register("IsRTD3", typeof(bool), typeof(RTDOriginalCollectData), new PropertyMetadata(false));








        /// <summary>
        /// Border and size defaults (1 on all sides, 130 by 28) apply until a binding overrides
        /// them.
        /// </summary>
        public Thickness Thickness
        {
            get { return (Thickness)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Thickness.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register("Thickness", typeof(Thickness), typeof(RTDOriginalCollectData), new PropertyMetadata(new Thickness(1, 1, 1, 1)));

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        // Using a DependencyProperty as the backing store for BorderWith.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty BorderWidthProperty =
            DependencyProperty.Register("BorderWidth", typeof(double), typeof(RTDOriginalCollectData), new PropertyMetadata(130.0));

        public double BorderHeight
        {
            get { return (double)GetValue(BorderHeightProperty); }
            set { SetValue(BorderHeightProperty, value); }
        }

        // Using a DependencyProperty as the backing store for BorderHeight.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty BorderHeightProperty =
            DependencyProperty.Register("BorderHeight", typeof(double), typeof(RTDOriginalCollectData), new PropertyMetadata(28.0));

    }
}
