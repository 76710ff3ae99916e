/*
 * A WPF user control that presents the progress of a temperature calibration task. The current
 * trip label, current calibration step, current point and ascending-trip flag are dependency
 * properties exposed for binding, and the class also implements INotifyPropertyChanged through
 * OnPropertyChanged. The button handler in the single-step region reads the current point and
 * step, then sets CurrentTrip to a fixed single-trip label.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.Modules.TestSolutions;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls
{
    /// <summary>
    /// 温度校准任务进度信息、点信息
    /// </summary>
    public partial class UcTaskSchedule : UserControl, INotifyPropertyChanged
    {
        #region 属性变化
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name; the null check makes it a no-op when nothing
        /// has subscribed.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        public UcTaskSchedule()
        {
            InitializeComponent();
        }
       
        #region 依赖属性
        /// <summary>
        /// 依赖属性（当前行程）
        /// </summary>  
        public static readonly DependencyProperty CurrentTripProperty =
            DependencyProperty.Register("CurrentTrip", typeof(string), typeof(UcTaskSchedule), new PropertyMetadata(null));
        /// <summary>
        /// 绑定当前行程
        /// </summary>
        public string CurrentTrip
        {
            get { return (string)GetValue(CurrentTripProperty); }
            set { SetValue(CurrentTripProperty, value); }
        }  //当前行程
        /// <summary>
        /// 依赖属性（当前步骤）
        /// </summary>
        public static readonly DependencyProperty CurrentItemProperty =
            DependencyProperty.Register("CurrentItem", typeof(TemperatureCalibrationItem), typeof(UcTaskSchedule),
           new PropertyMetadata(null, OnStartPropertyChanged));        
        
        /// <summary>
        /// 绑定当前步骤
        /// </summary>
        public TemperatureCalibrationItem CurrentItem
        {
            get { return (TemperatureCalibrationItem)GetValue(CurrentItemProperty); }
            set { SetValue(CurrentItemProperty, value); }
        }  //当前步骤

        /// <summary>
        /// 依赖属性（当前点位）
        /// </summary>  
        public static readonly DependencyProperty CurrentPointProperty =
            DependencyProperty.Register("CurrentPoint", typeof(GeneralTemperatureTaskCalPointInfo), typeof(UcTaskSchedule),
           new PropertyMetadata(null, OnStartPropertyChanged)); 
        /// <summary>
        /// 绑定当前点位
        /// </summary>
        public GeneralTemperatureTaskCalPointInfo CurrentPoint
        {
            get { return (GeneralTemperatureTaskCalPointInfo)GetValue(CurrentPointProperty); }
            set { SetValue(CurrentPointProperty, value); }
        }  //当前点位

        /// <summary>
        /// 依赖属性（是否升行程）
        /// </summary>
        public static readonly DependencyProperty IsAscProperty =
        DependencyProperty.Register("IsAsc", typeof(bool), typeof(UcTaskSchedule),
       new PropertyMetadata(false));
        /// <summary>
        ///  绑定是否升行程
        /// </summary>
        public bool IsAsc
        {
            get { return (bool)GetValue(IsAscProperty); }
            set { SetValue(IsAscProperty, value); }
        }
        #endregion

        private static void OnStartPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        #region 单步
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            GeneralTemperatureTaskCalPointInfo pointItem = CurrentPoint;
            TemperatureCalibrationItem calibrationItem = CurrentItem;
            // A local value set here replaces a one-way binding on CurrentTrip; only a binding
            // declared TwoWay keeps working and pushes the label back to its source, since the
            // metadata does not make two-way the default.
            CurrentTrip = "单行程";
        }
        
        #endregion
    }
}
