/*
 * Collects data for a digital thermometer. The constructor collapses the header, and the header
 * becomes visible the first time DeviceUnit or SetPointUnit changes value. Most dependency
 * properties only hold bound values (data list, layout sizes, commands, flags) for the XAML to
 * read. The two collection flags, IsDataCollectible and IsAutoCollectData, each recompute the
 * plain IsShowCollectDataButton property from both flags when either changes. That setter raises
 * PropertyChanged so that bindings on the button see the new value.
 */
namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCollectData
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using Cal2.Windows.Interfaces;
    using DomainModel.TestConfiguration;
    using Cal2.DomainModel.Common;
    using Util;

    public partial class DigitalThermometerCollectData : UserControl, INotifyPropertyChanged
    {
        public DigitalThermometerCollectData()
        {
            InitializeComponent();
            // The header stays hidden until a unit arrives. The unit callbacks below only ever
            // make it visible and never collapse it again.
            header.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The default is an empty string, and WPF runs the change callback only when the effective
        /// value changes. Binding DeviceUnit to "" therefore leaves the header collapsed, while any
        /// non-empty value shows it.
        /// </summary>
        public static readonly DependencyProperty DeviceUnitProperty =
            DependencyProperty.Register("DeviceUnit", typeof(string), typeof(DigitalThermometerCollectData),
                                        new PropertyMetadata(string.Empty, DeviceUnitPropertyChanged));

        public string DeviceUnit
        {
            get { return (string)GetValue(DeviceUnitProperty); }
            set { SetValue(DeviceUnitProperty, value); }
        }

        /// <summary>
        /// Both unit callbacks do the same thing, so either unit changing is enough to reveal the
        /// header. A later change back to an empty string still runs this callback, which sets the
        /// header to Visible again rather than hiding it.
        /// </summary>
        private static void DeviceUnitPropertyChanged(DependencyObject d,
                                                      DependencyPropertyChangedEventArgs e)
        {
            var current = d as DigitalThermometerCollectData;

            if (current != null)
            {
                current.header.Visibility = Visibility.Visible;
            }
        }

        public static readonly DependencyProperty SetPointUnitProperty =
            DependencyProperty.Register("SetPointUnit", typeof(string), typeof(DigitalThermometerCollectData),
                                        new PropertyMetadata(string.Empty, SetPointUnitChanged));

        public string SetPointUnit
        {
            get { return (string)GetValue(SetPointUnitProperty); }
            set { SetValue(SetPointUnitProperty, value); }
        }

        private static void SetPointUnitChanged(DependencyObject d,
                                                DependencyPropertyChangedEventArgs e)
        {
            var current = d as DigitalThermometerCollectData;

            if (current != null)
            {
                current.header.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// This property has no change callback, and nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty CollectDataListProperty =
            DependencyProperty.Register("CollectDataList", typeof(CollectionDataMuster),
            typeof(DigitalThermometerCollectData),
                new PropertyMetadata(null));

        public CollectionDataMuster CollectDataList
        {
            get { return (CollectionDataMuster)GetValue(CollectDataListProperty); }
            set { SetValue(CollectDataListProperty, value); }
        }

        public static readonly DependencyProperty IsSenserProperty =
            DependencyProperty.Register("IsSenser", typeof(bool), typeof(DigitalThermometerCollectData),
                                        new PropertyMetadata(false));

        public bool IsSenser
        {
            get { return (bool)GetValue(IsSenserProperty); }
            set { SetValue(IsSenserProperty, value); }
        }

        /// <summary>
        /// These are layout values with defaults of a uniform 1-unit border, 130 wide by 28 high.
        /// None of them has a callback, so changing them affects only what binds to them.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register("Thickness",
                typeof(Thickness), typeof(DigitalThermometerCollectData),
                new PropertyMetadata(new Thickness(1, 1, 1, 1)));

        public Thickness Thickness
        {
            get { return (Thickness)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        public static readonly DependencyProperty BorderWidthProperty =
            DependencyProperty.Register("BorderWidth",
                typeof(double), typeof(DigitalThermometerCollectData),
                new PropertyMetadata(130.0));

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        public static readonly DependencyProperty BorderHeightProperty =
            DependencyProperty.Register("BorderHeight",
                typeof(double), typeof(DigitalThermometerCollectData),
                new PropertyMetadata(28.0));

        public double BorderHeight
        {
            get { return (double)GetValue(BorderHeightProperty); }
            set { SetValue(BorderHeightProperty, value); }
        }

        public static readonly DependencyProperty IsDataCollectibleProperty =
            DependencyProperty.Register("IsDataCollectible", typeof(bool), typeof(DigitalThermometerCollectData),
                                        new PropertyMetadata(false, IsDataCollectibleChanged));

        public bool IsDataCollectible
        {
            get { return (bool)GetValue(IsDataCollectibleProperty); }
            set { SetValue(IsDataCollectibleProperty, value); }
        }

        /// <summary>
        /// Each collection callback combines the new value of the flag that changed with the
        /// current value of the other flag, so the button shows only when both are true. For
        /// example, with IsAutoCollectData already true, setting IsDataCollectible to true gives
        /// true; later setting either one to false gives false.
        /// </summary>
        static void IsDataCollectibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var current = d as DigitalThermometerCollectData;

            if (current == null) return;

            current.IsShowCollectDataButton = current.IsAutoCollectData && (bool)e.NewValue;
        }

        /// <summary>
        /// 自动采集数据
        /// 从UI层传过来
        /// </summary>
        public static readonly DependencyProperty IsAutoCollectDataProperty =
             DependencyProperty.Register("IsAutoCollectData", typeof(bool), typeof(DigitalThermometerCollectData),
                                         new PropertyMetadata(false, IsAutoCollectDataChanged));

        /// <summary>
        /// Both defaults are false, and callbacks do not run for a default value.
        /// IsShowCollectDataButton therefore starts false and changes only once one of the two
        /// flags is actually set.
        /// </summary>
        public bool IsAutoCollectData
        {
            get { return (bool)GetValue(IsAutoCollectDataProperty); }
            set { SetValue(IsAutoCollectDataProperty, value); }
        }

        /// <summary>
        /// 数字温度计 模拟量输出是否使能
        /// </summary>
        public static readonly DependencyProperty IsDigitalThermometerOutputEnableProperty =
            DependencyProperty.Register("IsDigitalThermometerOutputEnable", typeof(bool),
            typeof(DigitalThermometerCollectData),
                                        new PropertyMetadata(false));

        /// <summary>
        /// 数字温度计 模拟量输出是否使能
        /// </summary>
        public bool IsDigitalThermometerOutputEnable
        {
            // This value is stored only; no callback in this class reacts to it.
            get { return (bool)GetValue(IsDigitalThermometerOutputEnableProperty); }
            set { SetValue(IsDigitalThermometerOutputEnableProperty, value); }
        }

        static void IsAutoCollectDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var current = d as DigitalThermometerCollectData;

            if (current == null) return;

            current.IsShowCollectDataButton = current.IsDataCollectible && (bool)e.NewValue;
        }

        /// <summary>
        /// 采集数据Command
        /// 从UI层传过来
        /// </summary>
        public static readonly DependencyProperty DataCollectionCommandProperty =
            DependencyProperty.Register("DataCollectionCommand", typeof(IDelegateCommand),
                                        typeof(DigitalThermometerCollectData),
                                        new PropertyMetadata(null));

        public IDelegateCommand DataCollectionCommand
        {
            get { return (IDelegateCommand)GetValue(DataCollectionCommandProperty); }
            set { SetValue(DataCollectionCommandProperty, value); }
        }

        /// <summary>
        /// 采集数据Command
        /// 从UI层传过来
        /// </summary>
        public static readonly DependencyProperty DataCollectionCommandProperty2 =
            DependencyProperty.Register("UUTDataCollectionCommand", typeof(IDelegateCommand),
                                        typeof(DigitalThermometerCollectData),
                                        new PropertyMetadata(null));

        /// <summary>
        /// It is registered under the name "UUTDataCollectionCommand", which is the name bindings
        /// use, even though its field is called DataCollectionCommandProperty2.
        /// </summary>
        public IDelegateCommand UUTDataCollectionCommand
        {
            get { return (IDelegateCommand)GetValue(DataCollectionCommandProperty2); }
            set { SetValue(DataCollectionCommandProperty2, value); }
        }

        /// <summary>
        /// This is a plain CLR property rather than a dependency property. The two flag callbacks
        /// keep it in sync, and it relies on INotifyPropertyChanged for binding updates.
        /// </summary>
        private bool _IsShowCollectDataButton = false;
        public bool IsShowCollectDataButton
        {
            get { return _IsShowCollectDataButton; }
            // PropertyChanged is raised on every assignment, even when the value is unchanged.
            set { _IsShowCollectDataButton = value; OnPropertyChanged("IsShowCollectDataButton"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local before the null check so that a subscriber
            // detaching between the check and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
