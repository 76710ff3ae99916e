/*
 * Code-behind for a data collection user control that exposes unit strings, a collected data set,
 * sensor and thermocouple flags, border sizing and a collect command as dependency properties. The
 * header element starts collapsed and becomes visible once either unit property changes. A
 * separate CLR property, IsShowCollectDataButton, is recomputed as IsAutoCollectData AND
 * IsDataCollectible whenever either of those two dependency properties changes. It raises
 * PropertyChanged so that bindings react.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCollectData
{
    /// <summary>
    /// 自动/傻瓜采集数据控件
    /// </summary>
    public partial class OriginalCollectData : UserControl, INotifyPropertyChanged
    {
        public OriginalCollectData()
        {
            InitializeComponent();
            // The header is hidden at construction. Only DeviceUnitPropertyChanged or
            // SetPointUnitChanged make it visible, and nothing in this class collapses it again.
            header.Visibility = System.Windows.Visibility.Collapsed;
        }
        #region 依赖属性

        /// <summary>
        /// 设备单位 双向绑定
        /// </summary>
        public static readonly DependencyProperty DeviceUnitProperty =
            DependencyProperty.Register(
            "DeviceUnit", typeof(string), typeof(OriginalCollectData), new PropertyMetadata(string.Empty, DeviceUnitPropertyChanged));


        /// <summary>
        /// Defaults to an empty string. Because the callback fires only when the value actually
        /// changes, a unit left empty keeps the header hidden.
        /// </summary>
        public string DeviceUnit
        {
            get { return (string)GetValue(DeviceUnitProperty); }
            set { this.SetValue(DeviceUnitProperty, value); }
        }

        /// <summary>
        /// Any change makes the header visible, including a change back to an empty string; the new
        /// value is not inspected.
        /// </summary>
        private static void DeviceUnitPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OriginalCollectData ucData = d as OriginalCollectData;

            if (ucData != null)
            {
                ucData.header.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// 设置点单位 双向绑定
        /// </summary>
        public static readonly DependencyProperty SetPointUnitProperty =
            DependencyProperty.Register(
             "SetPointUnit", typeof(string), typeof(OriginalCollectData), new PropertyMetadata(string.Empty, SetPointUnitChanged));

        public string SetPointUnit
        {
            get { return (string)GetValue(SetPointUnitProperty); }
            set { this.SetValue(SetPointUnitProperty, value); }
        }

        /// <summary>
        /// Follows the same rule as DeviceUnitPropertyChanged, so a change to either unit on its
        /// own is enough to reveal the header.
        /// </summary>
        private static void SetPointUnitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OriginalCollectData ucData = d as OriginalCollectData;

            if (ucData != null)
            {
                ucData.header.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// 采集数据界限 双向绑定
        /// </summary>
        public static readonly DependencyProperty CollectDataListProperty =
            DependencyProperty.Register(
           "CollectDataList", typeof(CollectionDataMuster), typeof(OriginalCollectData), new PropertyMetadata());

        /// <summary>
        /// Has no default or callback, so reads return null until a collection is assigned or
        /// bound.
        /// </summary>
        public CollectionDataMuster CollectDataList
        {
            get { return (CollectionDataMuster)GetValue(CollectDataListProperty); }
            set { this.SetValue(CollectDataListProperty, value); }
        }

        /// <summary>
        /// 传感器类型 双向绑定
        /// </summary>
        public static readonly DependencyProperty IsSenserProperty =
            DependencyProperty.Register(
           "IsSenser", typeof(bool), typeof(OriginalCollectData), new PropertyMetadata(true));

        /// <summary>
        /// Defaults to true, while IsTC defaults to false. Neither has a callback, so changing them
        /// affects only what binds to them.
        /// </summary>
        public bool IsSenser
        {
            get { return (bool)GetValue(IsSenserProperty); }
            set { this.SetValue(IsSenserProperty, value); }
        }

        /// <summary>
        /// 热电偶类型 双向绑定
        /// </summary>
        public static readonly DependencyProperty IsTCProperty =
           DependencyProperty.Register(
          "IsTC", typeof(bool), typeof(OriginalCollectData), new PropertyMetadata(false));

        public bool IsTC
        {
            get { return (bool)GetValue(IsTCProperty); }
            set { this.SetValue(IsTCProperty, value); }
        }

        /// <summary>
        /// 边框
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty =
          DependencyProperty.Register(
         "Thickness", typeof(Thickness), typeof(OriginalCollectData), new PropertyMetadata(new Thickness(1, 1, 1, 1)));

        /// <summary>
        /// The default thickness is 1 on every side. BorderWidth and BorderHeight below default to
        /// 130 and 28.
        /// </summary>
        public Thickness Thickness
        {
            get { return (Thickness)GetValue(ThicknessProperty); }
            set { this.SetValue(ThicknessProperty, value); }
        }

        /// <summary>
        /// double.Parse runs once, when the static field is initialised, giving a default width of
        /// 130.
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty =
          DependencyProperty.Register(
         "BorderWidth", typeof(double), typeof(OriginalCollectData), new PropertyMetadata(double.Parse("130")));

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { this.SetValue(BorderWidthProperty, value); }
        }

        public static readonly DependencyProperty BorderHeightProperty =
          DependencyProperty.Register(
         "BorderHeight", typeof(double), typeof(OriginalCollectData), new PropertyMetadata(double.Parse("28")));

        public double BorderHeight
        {
            get { return (double)GetValue(BorderHeightProperty); }
            set { this.SetValue(BorderHeightProperty, value); }
        }

        /// <summary>
        /// Derived state, not a dependency property. It starts false and is rewritten by both
        /// change callbacks below, so a value assigned directly is replaced on the next change of
        /// either input.
        /// </summary>
        private bool _IsShowCollectDataButton = false;
        public bool IsShowCollectDataButton
        {
            get
            {
                return _IsShowCollectDataButton;
            }
            set
            {
                _IsShowCollectDataButton = value;
                OnPropertyChanged("IsShowCollectDataButton");
            }
        }

        /// <summary>
        /// 第一个按钮是否可用:采集数据状态标志
        /// </summary>
        public static readonly DependencyProperty IsDataCollectibleProperty =
            DependencyProperty.Register(
            "IsDataCollectible",
            typeof(bool),
            typeof(OriginalCollectData),
            new PropertyMetadata(false,
                                 new PropertyChangedCallback(IsDataCollectibleChanged)
                                 )
            );
        /// <summary>
        /// Defaults to false. Together with IsAutoCollectData, both must be true for the collect
        /// button flag to become true.
        /// </summary>
        public bool IsDataCollectible
        {
            get { return (bool)GetValue(IsDataCollectibleProperty); }
            set { this.SetValue(IsDataCollectibleProperty, value); }
        }
        /// <summary>
        /// Takes the new value from e and reads the other input from the control. Example: with
        /// IsAutoCollectData true, IsDataCollectible turning true sets the button flag to true, and
        /// turning false clears it again.
        /// </summary>
        private static void IsDataCollectibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OriginalCollectData ucValueBox = d as OriginalCollectData;
            if (ucValueBox == null) return;
            ucValueBox.IsShowCollectDataButton = ucValueBox.IsAutoCollectData && (bool)e.NewValue;
        }

        /// <summary>
        /// 是否是自动采集数据
        /// </summary>
        public static readonly DependencyProperty IsAutoCollectDataProperty =
            DependencyProperty.Register(
            "IsAutoCollectData",
            typeof(bool),
            typeof(OriginalCollectData),
            new PropertyMetadata(false,
                                 new PropertyChangedCallback(IsAutoCollectDataChanged)
                                 )
            );
        public bool IsAutoCollectData
        {
            get { return (bool)GetValue(IsAutoCollectDataProperty); }
            set { this.SetValue(IsAutoCollectDataProperty, value); }
        }
        /// <summary>
        /// Mirrors IsDataCollectibleChanged. Example: with IsDataCollectible true, setting
        /// IsAutoCollectData to false clears the flag even though data is collectible.
        /// </summary>
        private static void IsAutoCollectDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OriginalCollectData ucValueBox = d as OriginalCollectData;
            if (ucValueBox == null) return;
            ucValueBox.IsShowCollectDataButton = ucValueBox.IsDataCollectible && (bool)e.NewValue;
        }

        /// <summary>
        /// 数据采集命令：绑定数据采集命令
        /// </summary>
        public static readonly DependencyProperty DataCollectionCommandProperty =
            DependencyProperty.Register("DataCollectionCommand",
                                         typeof(Cal2.Windows.Interfaces.IDelegateCommand),
                                         typeof(OriginalCollectData),
                                         new PropertyMetadata()
                                         );

        /// <summary>
        /// Registered without a default, so it is null until a command is assigned or bound.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand DataCollectionCommand
        {
            get { return ((Cal2.Windows.Interfaces.IDelegateCommand)GetValue(DataCollectionCommandProperty)); }
            set { this.SetValue(DataCollectionCommandProperty, value); }
        }
        #endregion
        #region 接口实现
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the delegate to a local first, so a handler detached between the null check and
        /// the call cannot cause a NullReferenceException.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handle = PropertyChanged;
            if (handle != null)
                handle(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
