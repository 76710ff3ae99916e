/*
 * Shows one collected-data panel out of six, chosen from a set of mode flags, along with a collect
 * button and font sizes that adapt to the number of collection cycles. Every mode flag registers
 * RefreshDataView as its change callback, so any change collapses all panels and re-selects
 * exactly one. The constructor calls RefreshDataView once because WPF does not run callbacks for
 * default values. IsDataCollectible and IsAutoCollectData together drive IsShowCollectDataButton,
 * and CollectionCycles drives FontSize1 and FontSize2. All three are plain properties that raise
 * PropertyChanged for the XAML bindings.
 */
namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCollectData
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using Cal2.Windows.Interfaces;

    public partial class SingleCollectData : UserControl, INotifyPropertyChanged
    {
        public SingleCollectData()
        {
            InitializeComponent();
            // Passing default event args is harmless because RefreshDataView never reads e. With
            // every flag at its default, this call ends on the temperatureData panel because
            // IsSenser is false.
            RefreshDataView(this, default(DependencyPropertyChangedEventArgs));
        }

        /// <summary>
        /// Neither unit property has a change callback, so changing a unit does not rerun
        /// RefreshDataView.
        /// </summary>
        public static readonly DependencyProperty DeviceUnitProperty =
            DependencyProperty.Register("DeviceUnit", typeof(string), typeof(SingleCollectData),
                                        new PropertyMetadata(string.Empty));

        public string DeviceUnit
        {
            get { return (string) GetValue(DeviceUnitProperty); }
            set { SetValue(DeviceUnitProperty, value); }
        }

        public static readonly DependencyProperty SetPointUnitProperty =
            DependencyProperty.Register("SetPointUnit", typeof(string), typeof(SingleCollectData),
                                        new PropertyMetadata(string.Empty));

        public string SetPointUnit
        {
            get { return (string) GetValue(SetPointUnitProperty); }
            set { SetValue(SetPointUnitProperty, value); }
        }

        /// <summary>
        /// This property has no callback, and nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty CollectionDataProperty =
            DependencyProperty.Register("CollectionData", typeof(CollectionDataBase), typeof(SingleCollectData),
                                        new PropertyMetadata(null));

        public CollectionDataBase CollectionData
        {
            get { return (CollectionDataBase) GetValue(CollectionDataProperty); }
            set { SetValue(CollectionDataProperty, value); }
        }
        /// <summary>
        /// IsFoolMode is a mode flag, and any change reruns RefreshDataView. It only affects the
        /// final temperature-or-electrical choice, which is made when IsOriginalData is false.
        /// </summary>
        public static readonly DependencyProperty IsFoolModeProperty =
            DependencyProperty.Register("IsFoolMode", typeof(bool), typeof(SingleCollectData),
                                        new PropertyMetadata(false, RefreshDataView));

        public bool IsFoolMode
        {
            get { return (bool) GetValue(IsFoolModeProperty); }
            set { SetValue(IsFoolModeProperty, value); }
        }
        /// <summary>
        /// IsOriginalData is nullable with a default of false. RefreshDataView treats false, true
        /// and null as three separate cases, and null always shows temperatureData.
        /// </summary>
        public static readonly DependencyProperty IsOriginalDataProperty =
            DependencyProperty.Register("IsOriginalData", typeof(bool?), typeof(SingleCollectData),
                                        new PropertyMetadata(false, RefreshDataView));

        public bool? IsOriginalData
        {
            get { return (bool?)GetValue(IsOriginalDataProperty); }
            set { SetValue(IsOriginalDataProperty, value); }
        }
        public static readonly DependencyProperty IsInputWithTemperatureProperty =
            DependencyProperty.Register("IsInputWithTemperature", typeof(bool), typeof(SingleCollectData),
                                        new PropertyMetadata(false, RefreshDataView));

        /// <summary>
        /// Like IsFoolMode, this flag is consulted only when IsOriginalData is false. If either
        /// flag is true, temperatureData is shown.
        /// </summary>
        public bool IsInputWithTemperature
        {
            get { return (bool) GetValue(IsInputWithTemperatureProperty); }
            set { SetValue(IsInputWithTemperatureProperty, value); }
        }

        public static readonly DependencyProperty IsSenserProperty =
            DependencyProperty.Register("IsSenser", typeof (bool), typeof (SingleCollectData),
                                        new PropertyMetadata(false, RefreshDataView));

        /// <summary>
        /// IsSenser decides between the temperature and electrical panels in both modes. When
        /// IsOriginalData is false, it decides only if IsFoolMode and IsInputWithTemperature are
        /// both false. When IsOriginalData is true, a false value shows temperatureData and stops.
        /// </summary>
        public bool IsSenser
        {
            get { return (bool) GetValue(IsSenserProperty); }
            set { SetValue(IsSenserProperty, value); }
        }

        public static readonly DependencyProperty IsTCProperty =
            DependencyProperty.Register("IsTC", typeof (bool), typeof (SingleCollectData),
                                        new PropertyMetadata(false, RefreshDataView));

        /// <summary>
        /// IsTC and IsRTD3 matter only when IsOriginalData is true and IsSenser is true. If both
        /// are set, IsTC wins.
        /// </summary>
        public bool IsTC
        {
            get { return (bool) GetValue(IsTCProperty); }
            set { SetValue(IsTCProperty, value); }
        }

        public static readonly DependencyProperty IsRTD3Property =
            DependencyProperty.Register("IsRTD3", typeof (bool), typeof (SingleCollectData),
                                        new PropertyMetadata(false, RefreshDataView));

        public bool IsRTD3
        {
            get { return (bool) GetValue(IsRTD3Property); }
            set { SetValue(IsRTD3Property, value); }
        }

        public static readonly DependencyProperty IsDigitalThermometerAnalogOutputProperty =
           DependencyProperty.Register("IsDigitalThermometerAnalogOutput", typeof(bool), typeof(SingleCollectData),
           new PropertyMetadata(false, RefreshDataView));

        /// <summary>
        /// This is the first flag checked when IsOriginalData is false. When it is true,
        /// digitalThermometerAnalogOutput is shown regardless of the other flags.
        /// </summary>
        public bool IsDigitalThermometerAnalogOutput
        {
            get { return (bool)GetValue(IsDigitalThermometerAnalogOutputProperty); }
            set { SetValue(IsDigitalThermometerAnalogOutputProperty, value); }
        }

        public static readonly DependencyProperty IsTransmitterProperty =
            DependencyProperty.Register("IsTransmitter", typeof (bool), typeof (SingleCollectData),
                                        new PropertyMetadata(false, RefreshDataView));

        /// <summary>
        /// This flag is checked after the analog-output and teletransmission flags, so it shows
        /// electricalData only when both of those are false.
        /// </summary>
        public bool IsTransmitter
        {
            get { return (bool) GetValue(IsTransmitterProperty); }
            set { SetValue(IsTransmitterProperty, value); }
        }

        public static readonly DependencyProperty IsTransformerWindingTeletransmissionSignalProperty =
            DependencyProperty.Register(
                "IsTransformerWindingTeletransmissionSignal", typeof(bool), typeof(SingleCollectData),
                new PropertyMetadata(false, RefreshDataView));

        /// <summary>
        /// This is the second flag in priority. Besides showing its own panel, it is the only case
        /// that collapses the collecting and exterior borders.
        /// </summary>
        public bool IsTransformerWindingTeletransmissionSignal
        {
            get { return (bool)GetValue(IsTransformerWindingTeletransmissionSignalProperty); }
            set { SetValue(IsTransformerWindingTeletransmissionSignalProperty, value); }
        }

        /// <summary>
        /// 远传测量单位
        /// </summary>
        public static readonly DependencyProperty TeletransmissionSignalUnitProperty =
         DependencyProperty.Register("TeletransmissionSignalUnit", typeof(string), typeof(SingleCollectData),
                                     new PropertyMetadata(string.Empty));
        /// <summary>
        /// This is a display-only unit with no callback.
        /// </summary>
        public string TeletransmissionSignalUnit
        {
            get { return (string)GetValue(TeletransmissionSignalUnitProperty); }
            set { SetValue(TeletransmissionSignalUnitProperty, value); }
        }

        /// <summary>
        /// RefreshDataView works in two steps: it collapses every panel and shows both borders,
        /// then it picks one panel. Every path sets exactly one panel to Visible, so repeated calls
        /// never leave two panels shown.
        /// </summary>
        private static void RefreshDataView(DependencyObject d,
                                            DependencyPropertyChangedEventArgs e)
        {
            var current = d as SingleCollectData;
            // If d is not a SingleCollectData, the method returns without changing anything.
            if (null == current) return;
            var temperatureDataGrid = current.temperatureData;
            var electricalDataGrid = current.electricalData;
            var originalTCData = current.originalTCData;
            var originalRTD3Data = current.originalRTD3Data;
            var digitalThermometerAnalogOutput = current.digitalThermometerAnalogOutput;
            //数据远传测试输入绑定
            var transformerWindingTeletransmissionSignal = current.transformerWindingTeletransmissionSignal;
            // Collapsing all panels first means each branch below only needs to turn one panel on.
            transformerWindingTeletransmissionSignal.Visibility = digitalThermometerAnalogOutput.Visibility =
                originalRTD3Data.Visibility = originalTCData.Visibility = electricalDataGrid.Visibility =
                temperatureDataGrid.Visibility = Visibility.Collapsed;

            var collectDataBorder = current.ucCollectingBorder;
            var exteriorBorder = current.exteriorBorder;
            // The borders are reset to visible on every call so that leaving teletransmission mode
            // brings them back.
            collectDataBorder.Visibility = exteriorBorder.Visibility = Visibility.Visible;

            // Comparing the bool? with false matches only an actual false value; null goes to the
            // else branch.
            if (current.IsOriginalData == false)
            {
                // The order of these checks sets the priority: analog output first, then
                // teletransmission, then transmitter, then the temperature-or-electrical choice.
                if (current.IsDigitalThermometerAnalogOutput)
                {
                    current.digitalThermometerAnalogOutput.Visibility
                        = Visibility.Visible;
                }
                else if (current.IsTransformerWindingTeletransmissionSignal)
                {
                    current.transformerWindingTeletransmissionSignal.Visibility
                        = Visibility.Visible;
                    //此处设置UX，在页面中初始为不可见，需要数据收集区域显示
                    var collectDataBorder1 = current.ucCollectingBorder;
                    var exteriorBorder1 = current.exteriorBorder;
                    // Only this branch hides the collecting and exterior borders, leaving just the
                    // teletransmission panel in view.
                    collectDataBorder1.Visibility = exteriorBorder1.Visibility = Visibility.Collapsed;
                }
                else if (current.IsTransmitter)
                {
                    current.electricalData.Visibility
                        = Visibility.Visible;
                }
                else if (!(!current.IsFoolMode && !current.IsInputWithTemperature) || !current.IsSenser)
                {
                    // The condition above reduces to IsFoolMode || IsInputWithTemperature ||
                    // !IsSenser. For example, IsSenser true with both other flags false fails the
                    // condition and shows electricalData, while setting IsFoolMode to true instead
                    // shows temperatureData.
                    current.temperatureData.Visibility
                        = Visibility.Visible;
                }
                else
                {
                    current.electricalData.Visibility
                        = Visibility.Visible;
                }
            }
            else
            {
                if (current.IsOriginalData == true)
                {
                    // When IsSenser is false, temperatureData is shown even in original-data mode.
                    // The early return skips the IsTC and IsRTD3 checks.
                    if (!current.IsSenser)
                    {
                        current.temperatureData.Visibility
                            = Visibility.Visible;
                        return;
                    }
                    // IsTC is tested before IsRTD3, so it takes precedence. If neither is set, the
                    // electrical panel is shown.
                    if (current.IsTC)
                    {
                        current.originalTCData.Visibility
                            = Visibility.Visible;
                    }
                    else if (current.IsRTD3)
                    {
                        current.originalRTD3Data.Visibility
                            = Visibility.Visible;
                    }
                    else
                        current.electricalData.Visibility
                        = Visibility.Visible;
                }
                else
                {
                    // This branch is reached only when IsOriginalData is null.
                    current.temperatureData.Visibility
                        = Visibility.Visible;
                }

            }
        }

        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register("Thickness",
                typeof(Thickness), typeof(SingleCollectData),
                new PropertyMetadata(new Thickness(1, 1, 1, 1)));

        public Thickness Thickness
        {
            get { return (Thickness)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        public static readonly DependencyProperty BorderWidthProperty =
            DependencyProperty.Register("BorderWidth",
                typeof(double), typeof(SingleCollectData),
                new PropertyMetadata(130.0));

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        public static readonly DependencyProperty BorderHeightProperty =
            DependencyProperty.Register("BorderHeight",
                typeof(double), typeof(SingleCollectData),
                new PropertyMetadata(28.0));

        public double BorderHeight
        {
            get { return (double)GetValue(BorderHeightProperty); }
            set { SetValue(BorderHeightProperty, value); }
        }

        /// <summary>
        /// The default leaves the left edge at 0, unlike the uniform default of Thickness.
        /// </summary>
        public static readonly DependencyProperty ButtonThicknessProperty =
            DependencyProperty.Register("ButtonThickness",
                typeof(Thickness), typeof(SingleCollectData),
                new PropertyMetadata(new Thickness(0, 1, 1, 1)));

        public Thickness ButtonThickness
        {
            get { return (Thickness)GetValue(ButtonThicknessProperty); }
            set { SetValue(ButtonThicknessProperty, value); }
        }

        /// <summary>
        /// The default font size is 28. The value is stored only and has no callback.
        /// </summary>
        public static readonly DependencyProperty IndexCollectFontSizeProperty =
       DependencyProperty.Register("IndexCollectFontSize", typeof(int), typeof(SingleCollectData),
                                   new PropertyMetadata(28));

        public int IndexCollectFontSize
        {
            get { return (int)GetValue(IndexCollectFontSizeProperty); }
            set { SetValue(IndexCollectFontSizeProperty, value); }
        }

        public static readonly DependencyProperty IsDataCollectibleProperty =
            DependencyProperty.Register("IsDataCollectible", typeof(bool), typeof(SingleCollectData),
                                        new PropertyMetadata(false, IsDataCollectibleChanged));

        public bool IsDataCollectible
        {
            get { return (bool)GetValue(IsDataCollectibleProperty); }
            set { SetValue(IsDataCollectibleProperty, value); }
        }

        /// <summary>
        /// This callback combines the new value of IsDataCollectible with the current
        /// IsAutoCollectData, so the button shows only while both are true.
        /// </summary>
        static void IsDataCollectibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var current = d as SingleCollectData;

            if (current == null) return;

            current.IsShowCollectDataButton = current.IsAutoCollectData && (bool)e.NewValue;
        }

        /// <summary>
        /// 自动采集数据
        /// 从UI层传过来
        /// </summary>
        public static readonly DependencyProperty IsAutoCollectDataProperty =
             DependencyProperty.Register("IsAutoCollectData", typeof(bool), typeof(SingleCollectData),
                                         new PropertyMetadata(false, IsAutoCollectDataChanged));

        public bool IsAutoCollectData
        {
            get { return (bool)GetValue(IsAutoCollectDataProperty); }
            set { SetValue(IsAutoCollectDataProperty, value); }
        }

        static void IsAutoCollectDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var current = d as SingleCollectData;

            if (current == null) return;

            // This mirrors IsDataCollectibleChanged with the roles swapped. Because callbacks skip
            // defaults, the button stays hidden until both flags have been set to true.
            current.IsShowCollectDataButton = current.IsDataCollectible && (bool)e.NewValue;
        }

        /// <summary>
        /// 当前Srv服务器是否支持手动采集；
        /// 如果使用非MDyC标准服务，采集以手动方式、否则一律为"自动采集"
        /// 从UI层传过来
        /// </summary>
        public static readonly DependencyProperty IsCanManualCollectDataProperty =
             DependencyProperty.Register("IsCanManualCollectData", typeof(bool), typeof(SingleCollectData),
                                         new PropertyMetadata(false, IsCanManualCollectDataChanged));

        public bool IsCanManualCollectData
        {
            get { return (bool)GetValue(IsCanManualCollectDataProperty); }
            set { SetValue(IsCanManualCollectDataProperty, value); }
        }

        static void IsCanManualCollectDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// 采集数据Command
        /// 从UI层传过来
        /// </summary>
        public static readonly DependencyProperty DataCollectionCommandProperty =
            DependencyProperty.Register("DataCollectionCommand", typeof(IDelegateCommand),
                                        typeof(SingleCollectData), new PropertyMetadata(null));

        /// <summary>
        /// The command is stored for binding; this class never executes it.
        /// </summary>
        public IDelegateCommand DataCollectionCommand
        {
            get { return (IDelegateCommand)GetValue(DataCollectionCommandProperty); }
            set { SetValue(DataCollectionCommandProperty, value); }
        }

        /// <summary>
        /// This is a plain property kept in sync by the two collection-flag callbacks. Every set
        /// raises PropertyChanged, even when the value is unchanged.
        /// </summary>
        private bool _IsShowCollectDataButton = false;

        public bool IsShowCollectDataButton
        {
            get { return _IsShowCollectDataButton; }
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
        /// <summary>
        /// The default is 0. The callback runs only when the value changes, so setting 0 again
        /// leaves FontSize1 and FontSize2 at their initial 12.
        /// </summary>
        public static readonly DependencyProperty CollectionCyclesProperty =
            DependencyProperty.Register("CollectionCycles", typeof(int), typeof(SingleCollectData),
                                        new PropertyMetadata(0, CollectionCyclesChangedCallback));

        public int CollectionCycles
        {
            get { return (int)GetValue(CollectionCyclesProperty); }
            set { SetValue(CollectionCyclesProperty, value); }
        }


        private static void CollectionCyclesChangedCallback(DependencyObject d,
                                                    DependencyPropertyChangedEventArgs e)
        {
            var current = d as SingleCollectData;
            if (d == null) return;

            // Fewer cycles get larger text: 4 or more cycles gives 16, and anything below 4 gives
            // 20.
            current.FontSize1 = (int)e.NewValue >= 4 ? 16 : 20;

            // FontSize2 steps down as the number of cycles grows. For example, 5 gives 12, 3 gives
            // 16, 2 gives 18, and 1, 0 or a negative value gives 20.
            if ((int)e.NewValue >= 4)
                current.FontSize2 = 12;
            else
            {
                if ((int)e.NewValue == 3)
                {
                    current.FontSize2 = 16;
                }
                else if ((int)e.NewValue == 2)
                {
                    current.FontSize2 = 18;
                }
                else
                {
                    current.FontSize2 = 20;
                }
            }
        }

        /// <summary>
        /// The initial value of 12, like that of FontSize2, applies only until CollectionCycles
        /// first changes.
        /// </summary>
        private double _FontSize1 = 12;

        public double FontSize1
        {
            get { return _FontSize1; }
            set { _FontSize1 = value; OnPropertyChanged("FontSize1"); }
        }

        private double _FontSize2 = 12;

        public double FontSize2
        {
            get { return _FontSize2; }
            set { _FontSize2 = value; OnPropertyChanged("FontSize2"); }
        }

        /// <summary>
        /// These are a flag and a command for an exception button. Neither has a change callback,
        /// and nothing in this class reads them.
        /// </summary>
        public static readonly DependencyProperty IsShowExceptionButtonProperty =
            DependencyProperty.Register("IsShowExceptionButton", typeof(bool),
                                        typeof(SingleCollectData),
                                        new PropertyMetadata(false));

        public bool IsShowExceptionButton
        {
            get { return (bool)GetValue(IsShowExceptionButtonProperty); }
            set { SetValue(IsShowExceptionButtonProperty, value); }
        }

        public static readonly DependencyProperty ShowExceptionCommandProperty =
            DependencyProperty.Register("ShowExceptionCommand", typeof(IDelegateCommand),
                                        typeof(SingleCollectData), new PropertyMetadata(null));

        public IDelegateCommand ShowExceptionCommand
        {
            get { return (IDelegateCommand)GetValue(ShowExceptionCommandProperty); }
            set { SetValue(ShowExceptionCommandProperty, value); }
        }

    }
}
