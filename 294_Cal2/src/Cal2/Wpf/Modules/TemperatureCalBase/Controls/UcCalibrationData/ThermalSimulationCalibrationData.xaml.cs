/*
 * Holds three bindable values for a thermal simulation data view: whether data can be collected,
 * whether it is collected automatically, and the command that collects it. None of the three has a
 * change callback, so the control only stores them for its XAML. IsDataCollectible and
 * IsAutoCollectData both default to false.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData
{
    /// <summary>
    /// ThermalSimulationCalibrationData.xaml 的交互逻辑
    /// </summary>
    public partial class ThermalSimulationCalibrationData : UserControl
    {

        public static readonly DependencyProperty IsDataCollectibleProperty =
            DependencyProperty.Register("IsDataCollectible", typeof(bool), typeof(ThermalSimulationCalibrationData), new PropertyMetadata(false));

        /// <summary>
        /// 指示当前的校准点数据是否可采集
        /// </summary>
        public bool IsDataCollectible
        {
            get { return (bool)GetValue(IsDataCollectibleProperty); }
            set { SetValue(IsDataCollectibleProperty, value); }
        }

        public static readonly DependencyProperty IsAutoCollectDataProperty =
            DependencyProperty.Register("IsAutoCollectData", typeof(bool), typeof(ThermalSimulationCalibrationData), new PropertyMetadata(false));

        /// <summary>
        /// 指示当前是否可自动采集数据
        /// </summary>
        public bool IsAutoCollectData
        {
            get { return (bool)GetValue(IsAutoCollectDataProperty); }
            set { SetValue(IsAutoCollectDataProperty, value); }
        }

        /// <summary>
        /// Defaults to null, so nothing is bound to run until a command is supplied.
        /// </summary>
        public static readonly DependencyProperty DataCollectionCommandProperty =
            DependencyProperty.Register("DataCollectionCommand", typeof(IDelegateCommand), typeof(ThermalSimulationCalibrationData), new PropertyMetadata(null));

        /// <summary>
        /// 控制数据采集的命令
        /// </summary>
        public IDelegateCommand DataCollectionCommand
        {
            get { return (IDelegateCommand)GetValue(DataCollectionCommandProperty); }
            set { SetValue(DataCollectionCommandProperty, value); }
        }

        /// <summary>
        /// Loads the XAML layout, which binds to the three properties above.
        /// </summary>
        public ThermalSimulationCalibrationData()
        {
            InitializeComponent();
        }
    }
}
