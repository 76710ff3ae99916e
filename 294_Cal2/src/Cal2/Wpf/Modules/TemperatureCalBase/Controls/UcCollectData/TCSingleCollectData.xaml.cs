/*
 * A WPF control that shows one collected calibration reading and decides which of its three XAML
 * grids, temperatureData, electricalData or originalTCData, is visible. Several boolean dependency
 * properties share the RefreshDataView callback, so a change to any of them recomputes the visible
 * grid from the current values of all of them. IsDataCollectible and IsAutoCollectData are
 * combined into IsShowCollectDataButton, which is a plain property that reports changes through
 * INotifyPropertyChanged. CollectionCycles sets two font-size properties, FontSize1 and FontSize2,
 * in the same way. The remaining dependency properties carry units, commands and border sizes
 * through to the XAML without extra logic.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCollectData
{
    /// <summary>
    /// TC数据采集控件
    /// </summary>
    public partial class TCSingleCollectData : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// InitializeComponent assigns the named XAML elements that the callbacks read, such as
        /// temperatureData and exteriorBorder. A callback that fires before this call would find
        /// those fields still null.
        /// </summary>
        public TCSingleCollectData()
        {
            InitializeComponent();
        }

        #region 依赖属性注入
        #region DependencyProperty
        //样品单位
        public static readonly DependencyProperty DeviceUnitProperty = DependencyProperty.Register(
                                                                  "DeviceUnit",
                                                                  typeof(string),
                                                                  typeof(TCSingleCollectData), new PropertyMetadata(string.Empty));

        //设定点温度
        public static readonly DependencyProperty SetPointUnitProperty = DependencyProperty.Register(
                                                               "SetPointUnit",
                                                               typeof(string),
                                                               typeof(TCSingleCollectData), new PropertyMetadata(string.Empty));

        /// <summary>
        /// 数据采集结果列表
        /// </summary>
        public static readonly DependencyProperty CollectionDataProperty = DependencyProperty.Register(
                                                                 "CollectionData",
                                                                 typeof(CollectionDataBase),
                                                                 typeof(TCSingleCollectData), new PropertyMetadata());

        /// <summary>
        /// 是否愚人模式
        /// </summary>
        public static readonly DependencyProperty IsFoolModeProperty = DependencyProperty.Register(
                                                                 "IsFoolMode",
                                                                 typeof(bool),
                                                                 typeof(TCSingleCollectData), new PropertyMetadata(false, new PropertyChangedCallback(RefreshDataView)));
        /// <summary>
        /// 是否原始数据
        /// </summary>
        public static readonly DependencyProperty IsOriginalDataProperty = DependencyProperty.Register(
                                                                 "IsOriginalData",
                                                                 typeof(bool?),
                                                                 typeof(TCSingleCollectData), new PropertyMetadata(false, new PropertyChangedCallback(RefreshDataView)));

        /// <summary>
        /// 是否输入带显示温度
        /// </summary>
        public static readonly DependencyProperty IsInputWithTemperatureProperty = DependencyProperty.Register(
                                                                 "IsInputWithTemperature",
                                                                 typeof(bool),
                                                                 typeof(TCSingleCollectData), new PropertyMetadata(false, new PropertyChangedCallback(RefreshDataView)));
        /// <summary>
        /// 是否感温液体温度计
        /// </summary>
        public static readonly DependencyProperty IsSenserProperty = DependencyProperty.Register(
                                                                 "IsSenser",
                                                                 typeof(bool),
                                                                 typeof(TCSingleCollectData), new PropertyMetadata(false, new PropertyChangedCallback(RefreshDataView)));

        /// <summary>
        /// 热电偶或其他传感器类型
        /// </summary>
        public static readonly DependencyProperty IsTCProperty = DependencyProperty.Register(
                                                                "IsTC",
                                                                typeof(bool),
                                                                typeof(TCSingleCollectData), new PropertyMetadata(false, new PropertyChangedCallback(RefreshDataView)));
        /// <summary>
        /// 是否为三线制热电阻
        /// </summary>
        public static readonly DependencyProperty IsRTD3Property = DependencyProperty.Register(
                                                                "IsRTD3",
                                                                typeof(bool),
                                                                typeof(TCSingleCollectData), new PropertyMetadata(false, new PropertyChangedCallback(RefreshDataView)));

        /// <summary>
        /// 是否数字温度表的模拟量输出
        /// </summary>
        public static readonly DependencyProperty IsDigitalThermometerAnalogOutputProperty = DependencyProperty.Register(
                                                                "IsDigitalThermometerAnalogOutput",
                                                                typeof(bool),
                                                                typeof(TCSingleCollectData), new PropertyMetadata(false, new PropertyChangedCallback(RefreshDataView)));
        /// <summary>
        /// 是否变送器
        /// </summary>
        public static readonly DependencyProperty IsTransmitterProperty = DependencyProperty.Register(
                                                                "IsTransmitter",
                                                                typeof(bool),
                                                                typeof(TCSingleCollectData), new PropertyMetadata(false, new PropertyChangedCallback(RefreshDataView)));
        /// <summary>
        /// 是否为变压器绕组温度计的远传信号输出
        /// </summary>
        public static readonly DependencyProperty IsTransformerWindingTeletransmissionSignalProperty = DependencyProperty.Register(
                                                                "IsTransformerWindingTeletransmissionSignal",
                                                                typeof(bool),
                                                                typeof(TCSingleCollectData), new PropertyMetadata(false, new PropertyChangedCallback(RefreshDataView)));
        /// <summary>
        /// 远传信号单位
        /// </summary>
        public static readonly DependencyProperty TeletransmissionSignalUnitProperty = DependencyProperty.Register(
                                                               "TeletransmissionSignalUnit",
                                                               typeof(string),
                                                               typeof(TCSingleCollectData), new PropertyMetadata(string.Empty));
        #endregion

        #region CLR
        /// <summary>
        /// Bindings, styles and animations set the dependency property directly and never call
        /// these CLR setters. Any reaction to a change must therefore go in a registered
        /// PropertyChangedCallback, not in a setter here.
        /// </summary>
        public string DeviceUnit
        {
            get { return (string)this.GetValue(DeviceUnitProperty); }
            set { this.SetValue(DeviceUnitProperty, value); }
        }
        public string SetPointUnit
        {
            get { return (string)this.GetValue(SetPointUnitProperty); }
            set { this.SetValue(SetPointUnitProperty, value); }
        }
        public CollectionDataBase CollectionData
        {
            get { return (CollectionDataBase)this.GetValue(CollectionDataProperty); }
            set { this.SetValue(CollectionDataProperty, value); }
        }
        public bool IsFoolMode
        {
            get { return (bool)this.GetValue(IsFoolModeProperty); }
            set { this.SetValue(IsFoolModeProperty, value); }
        }
        /// <summary>
        /// The type is bool?, so it has three states, and the metadata default is false. A null
        /// value does not match either the false or the true test in RefreshDataView and falls
        /// through to its last branch, which shows the temperature grid.
        /// </summary>
        public bool? IsOriginalData
        {
            get { return (bool?)this.GetValue(IsOriginalDataProperty); }
            set { this.SetValue(IsOriginalDataProperty, value); }
        }
        public bool IsInputWithTemperature
        {
            get { return (bool)this.GetValue(IsInputWithTemperatureProperty); }
            set { this.SetValue(IsInputWithTemperatureProperty, value); }
        }
        public bool IsSenser
        {
            get { return (bool)this.GetValue(IsSenserProperty); }
            set { this.SetValue(IsSenserProperty, value); }
        }
        public bool IsTC
        {
            get { return (bool)this.GetValue(IsTCProperty); }
            set { this.SetValue(IsTCProperty, value); }
        }
        public bool IsRTD3
        {
            get { return (bool)this.GetValue(IsRTD3Property); }
            set { this.SetValue(IsRTD3Property, value); }
        }
        public bool IsDigitalThermometerAnalogOutput
        {
            get { return (bool)this.GetValue(IsDigitalThermometerAnalogOutputProperty); }
            set { this.SetValue(IsDigitalThermometerAnalogOutputProperty, value); }
        }
        public bool IsTransmitter
        {
            get { return (bool)this.GetValue(IsTransmitterProperty); }
            set { this.SetValue(IsTransmitterProperty, value); }
        }

        public bool IsTransformerWindingTeletransmissionSignal
        {
            get { return (bool)this.GetValue(IsTransformerWindingTeletransmissionSignalProperty); }
            set { this.SetValue(IsTransformerWindingTeletransmissionSignalProperty, value); }
        }
        public string TeletransmissionSignalUnit
        {
            get { return (string)this.GetValue(TeletransmissionSignalUnitProperty); }
            set { this.SetValue(TeletransmissionSignalUnitProperty, value); }
        }
        #endregion
        #endregion

        #region 回调方法及相关逻辑处理
        /// <summary>
        /// The same callback is used for IsFoolMode, IsOriginalData, IsInputWithTemperature,
        /// IsSenser, IsTC, IsRTD3, IsDigitalThermometerAnalogOutput, IsTransmitter and
        /// IsTransformerWindingTeletransmissionSignal. The grid it chooses depends only on
        /// IsOriginalData, IsInputWithTemperature, IsFoolMode, IsSenser and IsTC, and the other
        /// flags just cause a recompute. Because each call reads every flag afresh, the final
        /// layout does not depend on the order in which the flags are set.
        /// </summary>
        private static void RefreshDataView(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
        {
            TCSingleCollectData mTCSingleCollectData = d as TCSingleCollectData;
            if (mTCSingleCollectData == null) return;
            Grid gridTemperatureData = mTCSingleCollectData.temperatureData;
            Grid gridElectricalData = mTCSingleCollectData.electricalData;
            Grid gridOriginalTCData = mTCSingleCollectData.originalTCData;
            // All three grids are collapsed first, so each branch below only has to turn one of
            // them back on. Every path through the method therefore leaves exactly one grid
            // visible.
            gridTemperatureData.Visibility = gridElectricalData.Visibility = gridOriginalTCData.Visibility = Visibility.Collapsed;
            // Both borders are made visible again on every refresh, whichever grid is chosen.
            mTCSingleCollectData.exteriorBorder.Visibility = mTCSingleCollectData.ucCollectingBorder.Visibility = Visibility.Visible;
            // For processed data, the temperature grid wins if any of these holds: input with
            // temperature, fool mode, or not a sensor. For example, IsSenser true with
            // IsInputWithTemperature and IsFoolMode both false shows the electrical grid. IsSenser
            // false always shows the temperature grid, whatever the other two flags are.
            if (mTCSingleCollectData.IsOriginalData == false)
            {
                if (mTCSingleCollectData.IsInputWithTemperature || mTCSingleCollectData.IsFoolMode || !mTCSingleCollectData.IsSenser)
                {
                    mTCSingleCollectData.temperatureData.Visibility = Visibility.Visible;
                }
                else
                {
                    mTCSingleCollectData.electricalData.Visibility = Visibility.Visible;
                }
            }
            else if (mTCSingleCollectData.IsOriginalData == true)
            {
                // For original data, only sensors show raw values. Non-sensors fall back to the
                // temperature grid.
                if (mTCSingleCollectData.IsSenser)
                {
                    // Among sensors, IsTC selects the dedicated original thermocouple grid, and
                    // every other sensor shows the electrical grid. For example, IsOriginalData
                    // true, IsSenser true and IsTC false shows electricalData.
                    if (mTCSingleCollectData.IsTC)
                    {
                        mTCSingleCollectData.originalTCData.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        mTCSingleCollectData.electricalData.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    mTCSingleCollectData.temperatureData.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // This branch is reached only when IsOriginalData is null.
                mTCSingleCollectData.temperatureData.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region DependencyProperty
        /// <summary>
        /// Defaults to a uniform thickness of 1 on all four sides.
        /// </summary>
        public Thickness Thickness
        {
            get { return (Thickness)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Thickness.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register("Thickness", typeof(Thickness), typeof(TCSingleCollectData), new PropertyMetadata(new Thickness(1, 1, 1, 1)));

        /// <summary>
        /// The width default of 130.0 and the height default of 28.0 below are in
        /// device-independent units.
        /// </summary>
        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        // Using a DependencyProperty as the backing store for BorderWith.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty BorderWidthProperty =
            DependencyProperty.Register("BorderWidth", typeof(double), typeof(TCSingleCollectData), new PropertyMetadata(130.0));

        public double BorderHeight
        {
            get { return (double)GetValue(BorderHeightProperty); }
            set { SetValue(BorderHeightProperty, value); }
        }

        // Using a DependencyProperty as the backing store for BorderHeight.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty BorderHeightProperty =
            DependencyProperty.Register("BorderHeight", typeof(double), typeof(TCSingleCollectData), new PropertyMetadata(28.0));

        /// <summary>
        /// The default (0,1,1,1) leaves out the left edge, unlike Thickness, which has all four
        /// sides.
        /// </summary>
        public Thickness ButtonThickness
        {
            get { return (Thickness)GetValue(ButtonThicknessProperty); }
            set { SetValue(ButtonThicknessProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ButtonThickness.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ButtonThicknessProperty =
            DependencyProperty.Register("ButtonThickness", typeof(Thickness), typeof(TCSingleCollectData), new PropertyMetadata(new Thickness(0, 1, 1, 1)));

        /// <summary>
        /// This is an int property with a default of 28. It is separate from FontSize1 and
        /// FontSize2, which CollectionCycles sets.
        /// </summary>
        public int IndexCollectFontSize
        {
            get { return (int)GetValue(IndexCollectFontSizeProperty); }
            set { SetValue(IndexCollectFontSizeProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IndexCollectFontSize.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IndexCollectFontSizeProperty =
            DependencyProperty.Register("IndexCollectFontSize", typeof(int), typeof(TCSingleCollectData), new PropertyMetadata(28));



        #region 是否在校准中允许采集数据 属性
        /// <summary>
        /// 是否在校准中允许采集数据
        /// </summary>
        public bool IsDataCollectible
        {
            get { return (bool)GetValue(IsDataCollectibleProperty); }
            set { SetValue(IsDataCollectibleProperty, value); }
        }
        #endregion

        // Using a DependencyProperty as the backing store for IsDataCollectible.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsDataCollectibleProperty =
            DependencyProperty.Register("IsDataCollectible", typeof(bool), typeof(TCSingleCollectData), new PropertyMetadata(false, new PropertyChangedCallback(IsDataCollectibleChanged)));

        /// <summary>
        /// Sets IsShowCollectDataButton to IsAutoCollectData AND the new value, so the button shows
        /// only while both flags are true. For example, with IsAutoCollectData already true,
        /// changing IsDataCollectible from false to true shows the button, and changing it back
        /// hides it. IsAutoCollectDataChanged computes the same AND from the other side, so the
        /// result is the same whichever flag changes last.
        /// </summary>
        private static void IsDataCollectibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TCSingleCollectData mTCSingleCollectData = d as TCSingleCollectData;
            if (mTCSingleCollectData == null) return;
            mTCSingleCollectData.IsShowCollectDataButton =
                mTCSingleCollectData.IsAutoCollectData && (bool)e.NewValue;
        }



        #region 是否允许自动采集数据 属性
        /// <summary>
        /// 是否允许自动采集数据
        /// </summary>
        public bool IsAutoCollectData
        {
            get { return (bool)GetValue(IsAutoCollectDataProperty); }
            set { SetValue(IsAutoCollectDataProperty, value); }
        }
        // Using a DependencyProperty as the backing store for IsAutoCollectData.  This enables animation, styling, binding, etc...
        #endregion
        public static readonly DependencyProperty IsAutoCollectDataProperty =
            DependencyProperty.Register("IsAutoCollectData", typeof(bool), typeof(TCSingleCollectData), new PropertyMetadata(false, new PropertyChangedCallback(IsAutoCollectDataChanged)));

        /// <summary>
        /// This mirrors IsDataCollectibleChanged. It reads IsDataCollectible and combines it with
        /// the new value of IsAutoCollectData.
        /// </summary>
        private static void IsAutoCollectDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TCSingleCollectData mTCSingleCollectData = d as TCSingleCollectData;
            if (mTCSingleCollectData == null) return;
            mTCSingleCollectData.IsShowCollectDataButton =
                mTCSingleCollectData.IsDataCollectible && (bool)e.NewValue;
        }

        #region 在当前采集数据 属性
        /// <summary>
        /// 是否可以采集数据
        /// </summary>
        public bool IsCanManualCollectData
        {
            get { return (bool)GetValue(IsCanManualCollectDataProperty); }
            set { SetValue(IsCanManualCollectDataProperty, value); }
        }
        #endregion

        // Using a DependencyProperty as the backing store for IsCanManualCollectData.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsCanManualCollectDataProperty =
            DependencyProperty.Register("IsCanManualCollectData", typeof(bool), typeof(TCSingleCollectData), new PropertyMetadata(false, new PropertyChangedCallback(IsCanManualCollectDataChanged)));

        private static void IsCanManualCollectDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }



        /// <summary>
        /// Has no default, so the value is null until it is set or bound.
        /// </summary>
        public IDelegateCommand DataCollectionCommand
        {
            get { return (IDelegateCommand)GetValue(DataCollectionCommandProperty); }
            set { SetValue(DataCollectionCommandProperty, value); }
        }

        // Using a DependencyProperty as the backing store for DataCollectionCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DataCollectionCommandProperty =
            DependencyProperty.Register("DataCollectionCommand", typeof(IDelegateCommand), typeof(TCSingleCollectData), new PropertyMetadata());


        /// <summary>
        /// IsShowCollectDataButton is a plain field rather than a dependency property. Its changes
        /// therefore reach bindings only through the PropertyChanged event.
        /// </summary>
        private bool _IsShowCollectDataButton = false;
        public bool IsShowCollectDataButton
        {
            get { return _IsShowCollectDataButton; }
            // PropertyChanged is raised on every assignment, even when the value is unchanged.
            set { _IsShowCollectDataButton = value; OnPropertyChanged("IsShowCollectDataButton"); }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given property name, and does nothing when no handler is
        /// attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }





        /// <summary>
        /// The default of 0 does not run CollectionCyclesChangedCallback, because WPF only calls it
        /// on a change. FontSize1 and FontSize2 keep their initial 12 until CollectionCycles is
        /// first set to a different value.
        /// </summary>
        public int CollectionCycles
        {
            get { return (int)GetValue(CollectionCyclesProperty); }
            set { SetValue(CollectionCyclesProperty, value); }
        }

        // Using a DependencyProperty as the backing store for CollectionCycles.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CollectionCyclesProperty =
            DependencyProperty.Register("CollectionCycles", typeof(int), typeof(TCSingleCollectData), new PropertyMetadata(0, new PropertyChangedCallback(CollectionCyclesChangedCallback)));


        /// <summary>
        /// Maps the cycle count to font sizes, with smaller fonts as the count grows. A value of 4
        /// or more gives FontSize1 16 and FontSize2 12. A value of 3 gives 20 and 16, and 2 gives
        /// 20 and 18. Any other value, including 1, 0 and negatives, gives 20 and 20.
        /// </summary>
        private static void CollectionCyclesChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TCSingleCollectData mTCSingleCollectData = d as TCSingleCollectData;
            if (d == null) return;
            mTCSingleCollectData.FontSize1 = (int)e.NewValue >= 4 ? 16 : 20;
            if ((int)e.NewValue >= 4)
            {
                mTCSingleCollectData.FontSize2 = 12;
            }
            else if ((int)e.NewValue == 3)
            {
                mTCSingleCollectData.FontSize2 = 16;
            }
            else if ((int)e.NewValue == 2)
            {
                mTCSingleCollectData.FontSize2 = 18;
            }
            else
            {
                mTCSingleCollectData.FontSize2 = 20;
            }
        }

        /// <summary>
        /// This value of 12 applies only until CollectionCyclesChangedCallback first runs. Every
        /// branch there replaces it with 16 or 20.
        /// </summary>
        private double _FontSize1 = 12d;
        public double FontSize1
        {
            get { return _FontSize1; }
            set { _FontSize1 = value; OnPropertyChanged("FontSize1"); }
        }
        private double _FontSize2 = 12d;
        public double FontSize2
        {
            get { return _FontSize2; }
            set { _FontSize2 = value; OnPropertyChanged("FontSize2"); }
        }


        /// <summary>
        /// This is a plain flag with no callback and a default of false.
        /// </summary>
        public bool IsShowExceptionButton
        {
            get { return (bool)GetValue(IsShowExceptionButtonProperty); }
            set { SetValue(IsShowExceptionButtonProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsShowExceptionButton.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsShowExceptionButtonProperty =
            DependencyProperty.Register("IsShowExceptionButton", typeof(bool), typeof(TCSingleCollectData), new PropertyMetadata(false));



        /// <summary>
        /// Has no default, so it is null until it is set or bound.
        /// </summary>
        public IDelegateCommand ShowExceptionCommand
        {
            get { return (IDelegateCommand)GetValue(ShowExceptionCommandProperty); }
            set { SetValue(ShowExceptionCommandProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ShowExceptionCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ShowExceptionCommandProperty =
            DependencyProperty.Register("ShowExceptionCommand", typeof(IDelegateCommand), typeof(TCSingleCollectData), new PropertyMetadata());
        #endregion
    }
}
