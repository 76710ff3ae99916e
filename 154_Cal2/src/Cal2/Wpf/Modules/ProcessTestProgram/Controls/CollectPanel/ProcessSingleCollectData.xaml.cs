/*
 * Code-behind of a user control that shows one collected reading and decides whether its
 * electrical-signal element, electricalData, is visible. Eight boolean device flags share
 * RefreshDataView as their change callback, and it recomputes that visibility from their current
 * values. The constructor runs RefreshDataView once after InitializeComponent, so the starting
 * state matches the defaults. IsDataCollectible and IsAutoCollectData together drive
 * IsShowCollectDataButton, and CollectionCycles drives FontSize1 and FontSize2. Those three are
 * plain properties that raise PropertyChanged. The remaining properties carry defaults only and
 * run no code when they change.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Cal2.Wpf.Modules.TemperatureCalBase;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Controls.CollectPanel
{
    /// <summary>
    /// ProcessSingleCollectData.xaml 的交互逻辑
    /// </summary>
    public partial class ProcessSingleCollectData : UserControl,INotifyPropertyChanged
    {
        public ProcessSingleCollectData()
        {
            InitializeComponent();
            // WPF does not fire property-changed callbacks for default values, so the visibility
            // logic is run once by hand with an empty event argument, which the callback ignores
            // anyway. The call must follow InitializeComponent because it touches electricalData.
            // With every flag at its default false, the element ends up Collapsed.
            RefreshDataView(this, new DependencyPropertyChangedEventArgs());
        }

        #region 依赖属性

        /// <summary>
        /// 哪些数据是允许手动录入的，在创建CollectData时添加是否允许手动录入
        /// 哪些数据是实时采集数据的。
        /// </summary>
        public static readonly DependencyProperty IsEnabledCollectProperty =
            DependencyProperty.Register("IsEnabledCollect", typeof(bool), typeof(ProcessSingleCollectData), new PropertyMetadata(true));

        /// <summary>
        /// Defaults to true and has no change callback, so nothing in this class reacts when it
        /// changes.
        /// </summary>
        public bool IsEnabledCollect
        {
            get { return (bool)GetValue(IsEnabledCollectProperty); }
            set { SetValue(IsEnabledCollectProperty, value); }
        }

        /// <summary>
        /// 本身的单位，在图表传入的moduleInfo中获取的量程上下限、输出上下限、输出类型，
        /// 和在测试项目种设置里边的输出设置的输出下限
        /// </summary>
        public static readonly DependencyProperty DeviceUnitProperty =
            DependencyProperty.Register("DeviceUnit", typeof(string), typeof(ProcessSingleCollectData), new PropertyMetadata(string.Empty));

        public string DeviceUnit
        {
            get { return (string)GetValue(DeviceUnitProperty); }
            set { SetValue(DeviceUnitProperty, value); }
        }

        /// <summary>
        /// 给绑定的参数的单位
        /// </summary>
        public static readonly DependencyProperty SetPointUnitProperty =
            DependencyProperty.Register("SetPointUnit", typeof(string), typeof(ProcessSingleCollectData), new PropertyMetadata(string.Empty));

        public string SetPointUnit
        {
            get { return (string)GetValue(SetPointUnitProperty); }
            set { SetValue(SetPointUnitProperty, value); }
        }

        /// <summary>
        /// 绑定的参数
        /// </summary>
        public static readonly DependencyProperty CollectionDataProperty =
             DependencyProperty.Register("CollectionData", typeof(CollectionDataBase), typeof(ProcessSingleCollectData), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to null and has no change callback, so this class runs no code when the bound
        /// data changes.
        /// </summary>
        public CollectionDataBase CollectionData
        {
            get { return (CollectionDataBase)GetValue(CollectionDataProperty); }
            set { SetValue(CollectionDataProperty, value); }
        }

        /// <summary>
        /// 面板在傻瓜模式下只显示示值，其他情况下只需要在原身的属性设置为ture的情况下
        /// 显示电信号数据
        /// </summary>
        public static readonly DependencyProperty IsFoolModeProperty =
            DependencyProperty.Register("IsFoolMode", typeof(bool), typeof(ProcessSingleCollectData), new PropertyMetadata(false, RefreshDataView));

        public bool IsFoolMode
        {
            get { return (bool)GetValue(IsFoolModeProperty); }
            set { SetValue(IsFoolModeProperty, value); }
        }
        /// <summary>
        /// 是不是源表
        /// </summary>
        public static readonly DependencyProperty IsOriginalDataProperty =
            DependencyProperty.Register("IsOriginalData", typeof(bool), typeof(ProcessSingleCollectData), new PropertyMetadata(false, RefreshDataView));
        public bool IsOriginalData
        {
            get { return (bool)GetValue(IsOriginalDataProperty); }
            set { SetValue(IsOriginalDataProperty, value); }
        }

        /// <summary>
        /// 是否自带温度补偿
        /// </summary>
        public static readonly DependencyProperty IsInputWithTemperatureProperty =
            DependencyProperty.Register("IsInputWithTemperature", typeof(bool), typeof(ProcessSingleCollectData), new PropertyMetadata(false, RefreshDataView));

        public bool IsInputWithTemperature
        {
            get { return (bool)GetValue(IsInputWithTemperatureProperty); }
            set { SetValue(IsInputWithTemperatureProperty, value); }
        }

        /// <summary>
        /// 是不是温度传感器
        /// </summary>
        public static readonly DependencyProperty IsSenserProperty =
            DependencyProperty.Register("IsSenser", typeof(bool), typeof(ProcessSingleCollectData), new PropertyMetadata(false, RefreshDataView));

        public bool IsSenser
        {
            get { return (bool)GetValue(IsSenserProperty); }
            set { SetValue(IsSenserProperty, value); }
        }

        /// <summary>
        /// 是不是TC传感器
        /// </summary>
        public static readonly DependencyProperty IsTCProperty =
            DependencyProperty.Register("IsTC", typeof(bool), typeof(ProcessSingleCollectData), new PropertyMetadata(false, RefreshDataView));
        public bool IsTC
        {
            get { return (bool)GetValue(IsTCProperty); }
            set { SetValue(IsTCProperty, value); }
        }

        /// <summary>
        /// 是不是RTD3传感器
        /// </summary>
        public static readonly DependencyProperty IsRTD3Property =
            DependencyProperty.Register("IsRTD3", typeof(bool), typeof(ProcessSingleCollectData), new PropertyMetadata(false, RefreshDataView));
        public bool IsRTD3
        {
            get { return (bool)GetValue(IsRTD3Property); }
            set { SetValue(IsRTD3Property, value); }
        }

        /// <summary>
        /// 是否是带模拟输出的数字温度计
        /// </summary>
        public static readonly DependencyProperty IsDigitalThermometerAnalogOutputProperty =
            DependencyProperty.Register("IsDigitalThermometerAnalogOutput", typeof(bool), typeof(ProcessSingleCollectData), new PropertyMetadata(false, RefreshDataView));
        public bool IsDigitalThermometerAnalogOutput
        {
            get { return (bool)GetValue(IsDigitalThermometerAnalogOutputProperty); }
            set { SetValue(IsDigitalThermometerAnalogOutputProperty, value); }
        }
        /// <summary>
        /// 是不是变送器
        /// </summary>
        public static readonly DependencyProperty IsTransmitterProperty =
            DependencyProperty.Register("IsTransmitter", typeof(bool), typeof(ProcessSingleCollectData), new PropertyMetadata(false, RefreshDataView));

        public bool IsTransmitter
        {
            get { return (bool)GetValue(IsTransmitterProperty); }
            set { SetValue(IsTransmitterProperty, value); }
        }


        /// <summary>
        /// Shared change callback of the eight device flags. It ignores the event argument and
        /// reads the current flag values, so the result depends only on the combined state, not on
        /// which flag changed. It collapses electricalData first and makes it visible only in the
        /// branches that set Visible. Every other path leaves it collapsed.
        /// </summary>
        private static void RefreshDataView(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ths = d as ProcessSingleCollectData;
            if (ths == null) return;
            // No branch sets Collapsed itself, so this reset is what hides the element again when
            // a new flag combination no longer qualifies.
            ths.electricalData.Visibility = Visibility.Collapsed;
            if (!ths.IsOriginalData)
            {
                // For data that is not source data, the checks run in order, so a digital
                // thermometer with analog output wins over transmitter. For example,
                // IsDigitalThermometerAnalogOutput=true with IsTransmitter=true gives Collapsed.
                if (ths.IsDigitalThermometerAnalogOutput)
                {
                    //显示其他项
                }
                else if (ths.IsTransmitter)
                {
                    ths.electricalData.Visibility = Visibility.Visible;
                }
                else if (ths.IsFoolMode || ths.IsInputWithTemperature)
                {
                    // Reached only when neither earlier flag is set and fool mode or temperature
                    // input is on. A sensor then shows the electrical data: IsFoolMode=true with
                    // IsSenser=true gives Visible, while IsSenser=false stays Collapsed. IsTC and
                    // IsRTD3 are not checked on this side.
                    if (ths.IsSenser)
                    {
                        ths.electricalData.Visibility = Visibility.Visible;
                    }

                }
            }
            else
            {
                // For source data only the sensor flags matter; transmitter, fool mode,
                // temperature input and analog-output thermometer are ignored here.
                if (ths.IsSenser)
                {
                    // A TC or RTD3 sensor stays collapsed and any other sensor is shown. For
                    // example, IsOriginalData=true, IsSenser=true, IsTC=false and IsRTD3=false
                    // gives Visible.
                    if (ths.IsTC || ths.IsRTD3)
                    {
                        //显示其他项，
                    }
                    else
                    {
                        ths.electricalData.Visibility = Visibility.Visible;
                    }
                }
            }
        }
        #endregion

        #region 控件参数

        /// <summary>
        /// These layout properties have defaults only and no callbacks: border thickness 1 on all
        /// sides, a border of 130 by 28, a button thickness with no left edge, and an index font
        /// size of 28.
        /// </summary>
        public Thickness Thickness
        {
            get { return (Thickness)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }
        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register("Thickness", typeof(Thickness), typeof(ProcessSingleCollectData), new PropertyMetadata(new Thickness(1, 1, 1, 1)));


        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }
        public static readonly DependencyProperty BorderWidthProperty =
            DependencyProperty.Register("BorderWidth", typeof(double), typeof(ProcessSingleCollectData), new PropertyMetadata((double)130));

        public double BorderHeight
        {
            get { return (double)GetValue(BorderHeightProperty); }
            set { SetValue(BorderHeightProperty, value); }
        }
        public static readonly DependencyProperty BorderHeightProperty =
            DependencyProperty.Register("BorderHeight", typeof(double), typeof(ProcessSingleCollectData), new PropertyMetadata((double)28));



        public Thickness ButtonThickness
        {
            get { return (Thickness)GetValue(ButtonThicknessProperty); }
            set { SetValue(ButtonThicknessProperty, value); }
        }
        public static readonly DependencyProperty ButtonThicknessProperty =
            DependencyProperty.Register("ButtonThickness", typeof(Thickness), typeof(ProcessSingleCollectData), new PropertyMetadata(new Thickness(0, 1, 1, 1)));




        public int IndexCollectFontSize
        {
            get { return (int)GetValue(IndexCollectFontSizeProperty); }
            set { SetValue(IndexCollectFontSizeProperty, value); }
        }
        public static readonly DependencyProperty IndexCollectFontSizeProperty =
            DependencyProperty.Register("IndexCollectFontSize", typeof(int), typeof(ProcessSingleCollectData), new PropertyMetadata(28));

        #endregion
      

        #region 采集按钮是否，遵循两个条件，
        //1.直接指定被采集的对象是可以被采集的
        //2.指定可自动采集数据
        public bool IsDataCollectible
        {
            get { return (bool)GetValue(IsDataCollectibleProperty); }
            set { SetValue(IsDataCollectibleProperty, value); }
        }
        public static readonly DependencyProperty IsDataCollectibleProperty =
            DependencyProperty.Register("IsDataCollectible", typeof(bool), typeof(ProcessSingleCollectData), new PropertyMetadata(false, IsDataCollectibleChanged));

        /// <summary>
        /// Sets the button flag to the AND of both switches. It takes this property's new value
        /// from the event and the other switch from its current value. For example, with
        /// IsAutoCollectData=true, changing IsDataCollectible to true shows the button, and either
        /// switch being false hides it.
        /// </summary>
        private static void IsDataCollectibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ths = d as ProcessSingleCollectData;
            if (ths == null) return;
            ths.IsShowCollectDataButton = ths.IsAutoCollectData && (bool)e.NewValue;
        }

        public bool IsAutoCollectData
        {
            get { return (bool)GetValue(IsAutoCollectDataProperty); }
            set { SetValue(IsAutoCollectDataProperty, value); }
        }
        public static readonly DependencyProperty IsAutoCollectDataProperty =
            DependencyProperty.Register("IsAutoCollectData", typeof(bool), typeof(ProcessSingleCollectData), new PropertyMetadata(false, IsAutoCollectDataChanged));

        /// <summary>
        /// Mirrors IsDataCollectibleChanged with the roles swapped. Whichever switch changes,
        /// IsShowCollectDataButton ends up equal to IsDataCollectible &amp;&amp; IsAutoCollectData.
        /// </summary>
        private static void IsAutoCollectDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ths = d as ProcessSingleCollectData;
            if (ths == null) return;
            ths.IsShowCollectDataButton = ths.IsDataCollectible && (bool)e.NewValue;
        }

        #endregion

        /// <summary>
        /// Held as a dependency property with a null default; this code-behind never executes it.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand DataCollectionCommand
        {
            get { return (Windows.Interfaces.IDelegateCommand)GetValue(DataCollectionCommandProperty); }
            set { SetValue(DataCollectionCommandProperty, value); }
        }
        public static readonly DependencyProperty DataCollectionCommandProperty =
            DependencyProperty.Register("DataCollectionCommand", typeof(Windows.Interfaces.IDelegateCommand), typeof(ProcessSingleCollectData), new PropertyMetadata(null));

        /// <summary>
        /// A plain CLR property rather than a dependency property, so it cannot be a binding
        /// target. Within this class only the two callbacks above set it. It raises PropertyChanged
        /// on every set, even when the value is unchanged.
        /// </summary>
        public bool IsShowCollectDataButton
        {
            get { return _IsShowCollectDataButton; }
            set
            {
                _IsShowCollectDataButton = value;
                OnPropertyChanged("IsShowCollectDataButton");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raising the event with no subscribers would throw a NullReferenceException, so the
        /// handler is checked for null first.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Starts false, so the button flag stays off until both switches have been set to true.
        /// </summary>
        private bool _IsShowCollectDataButton = false;

        public int CollectionCycles
        {
            get { return (int)GetValue(CollectionCyclesProperty); }
            set { SetValue(CollectionCyclesProperty, value); }
        }
        public static readonly DependencyProperty CollectionCyclesProperty =
            DependencyProperty.Register("CollectionCycles", typeof(int), typeof(ProcessSingleCollectData), new PropertyMetadata(0, CollectionCyclesChangedCallback));

        /// <summary>
        /// Maps the cycle count to two font sizes. FontSize1 is 16 for four or more cycles and 20
        /// otherwise. FontSize2 is 12 for four or more, 16 for three, 18 for two, and 20 for
        /// anything else, including 1, 0 and negatives. For example, 3 gives 20 and 16, and 5 gives
        /// 16 and 12.
        /// </summary>
        private static void CollectionCyclesChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ths = d as ProcessSingleCollectData;
            if (d == null) return;
            ths.FontSize1 = (int)e.NewValue >= 4 ? 16 : 20;
            if ((int)e.NewValue >= 4)
            {
                ths.FontSize2 = 12;
            }
            else if ((int)e.NewValue == 3)
            {
                ths.FontSize2 = 16;
            }
            else if ((int)e.NewValue == 2)
            {
                ths.FontSize2 = 18;
            }
            else
            {
                ths.FontSize2 = 20;
            }
        }

        /// <summary>
        /// Like IsShowCollectDataButton, a notifying CLR property that raises PropertyChanged on
        /// every set, whether or not the value changed.
        /// </summary>
        public double FontSize1
        {
            get { return _FontSize1; }
            set
            {
                _FontSize1 = value;
                OnPropertyChanged("FontSize1");
            }
        }
        /// <summary>
        /// Both font fields start at 12 and keep that value until CollectionCycles is set to
        /// something other than its default 0, because the callback does not fire for the default
        /// value.
        /// </summary>
        private double _FontSize1 = 12;


        public double FontSize2
        {
            get { return _FontSize2; }
            set
            {
                _FontSize2 = value;
                OnPropertyChanged("FontSize2");
            }
        }
        private double _FontSize2 = 12;
    }
}
