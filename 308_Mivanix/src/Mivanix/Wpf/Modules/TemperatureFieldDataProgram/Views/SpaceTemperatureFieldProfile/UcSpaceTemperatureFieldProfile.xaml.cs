/*
 * A user control that lists position points bound through PositionPoints. A button on each point
 * cycles which quantities that point is calibrated for. The click handler finds the point through
 * the button's DataContext and changes only its IsCalTemperature and IsCalHumidity flags. The
 * collection itself is never modified here.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;
using Cal2.Windows.Interfaces;
using Cal2.Windows.UI;
using Cal2.Windows.Mvvm;
using Cal2.Metro.Controls;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.TemperatureFieldDataProgram.Views.SpaceTemperatureFieldProfile
{
    /// <summary>
    /// UcSpaceTemperatureFieldProfile.xaml 的交互逻辑
    /// </summary>
    public partial class UcSpaceTemperatureFieldProfile : UserControl
    {
        public UcSpaceTemperatureFieldProfile()
        {
            this.InitializeComponent();
        }

        #region PositionPoints
        /// <summary>
        /// 初始化校准点
        /// </summary>
        public static readonly DependencyProperty PositionPointsProperty = DependencyProperty.Register("PositionPoints", typeof(ObservableCollection<PositionPointInfo>), typeof(UcSpaceTemperatureFieldProfile), new PropertyMetadata(null));

        /// <summary>
        /// 初始化校准点
        /// </summary>
        public ObservableCollection<PositionPointInfo> PositionPoints
        {
            get { return (ObservableCollection<PositionPointInfo>)GetValue(PositionPointsProperty); }
            set { SetValue(PositionPointsProperty, value); }
        }
        #endregion //PositionPoints

        /// <summary>
        /// Sender must be a Button, since its DataContext is read without a null check. A
        /// DataContext that is not a PositionPointInfo ends the handler with no change.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button m_button = sender as Button;
            PositionPointInfo m_pointInfo = m_button.DataContext as PositionPointInfo;

            if (m_pointInfo == null) return;

            // The four branches cover every flag pair, so exactly one runs per click. The order is
            // none, then temperature only, then both, then humidity only, then none again. For
            // example, a point with temperature only becomes temperature plus humidity, and four
            // clicks bring any point back to its starting state.
            if (!m_pointInfo.IsCalTemperature && !m_pointInfo.IsCalHumidity)
            {
                m_pointInfo.IsCalTemperature = true;
                m_pointInfo.IsCalHumidity = false;
            }
            else if (m_pointInfo.IsCalTemperature && !m_pointInfo.IsCalHumidity)
            {
                m_pointInfo.IsCalTemperature = true;
                m_pointInfo.IsCalHumidity = true;
            }
            else if (m_pointInfo.IsCalTemperature && m_pointInfo.IsCalHumidity)
            {
                m_pointInfo.IsCalTemperature = false;
                m_pointInfo.IsCalHumidity = true;
            }
            else if (!m_pointInfo.IsCalTemperature && m_pointInfo.IsCalHumidity)
            {
                m_pointInfo.IsCalTemperature = false;
                m_pointInfo.IsCalHumidity = false;
            }
        }
    }
}
