/*
 * Loads the progress info markup and exposes one bool dependency property for bindings. It hands
 * wheel scrolling outward in the same way as the other panels.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls
{
    public partial class UcTemperatureTestProgramProgressInfo : UserControl
    {
        #region 依赖属性
        /// <summary>
        /// Registered with no change callback and a default of false. Setting it only stores the
        /// value, so any visible effect depends on what binds to it.
        /// </summary>
        public static readonly DependencyProperty IsDefaultOpenProgressInfoProperty 
            = DependencyProperty.Register("IsDefaultOpenProgressInfo", typeof(bool), typeof(UcTemperatureTestProgramProgressInfo), new PropertyMetadata(false));

		public bool IsDefaultOpenProgressInfo
		{
			get { return (bool)GetValue(IsDefaultOpenProgressInfoProperty); }
			set { SetValue(IsDefaultOpenProgressInfoProperty, value); }
		}
		#endregion


        public UcTemperatureTestProgramProgressInfo()
        {
            InitializeComponent();
        }

        void scrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs e1 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e1.RoutedEvent = MouseWheelEvent;
            e1.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(e1);
        }


    }
}
