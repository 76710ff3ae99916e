/*
 * The MetroWindow exported under the key held by JJF1101_2003_DataProgramViewModel.View. It
 * forwards mouse wheel events from inner elements as new events raised on the sender. When a
 * watched element's IsEnabled changes, it passes the new value to
 * UIHelper.SetUIElementChildrenEnable.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.Modules.TemperatureFieldDataProgram.ViewModels;
using Cal2.Windows.UI;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Metro.Controls;
using Cal2.Util;

namespace Cal2.Wpf.Modules.TemperatureFieldDataProgram.Views
{
    [ExportUIVisualizerAttribute("Cal2UI_PressureDataProgram_JJF1101_2003_DataProgramView")]
	public partial class JJF1101_2003_DataProgramView : MetroWindow
	{
		public JJF1101_2003_DataProgramView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Same forwarding as in the data display: the copy keeps Delta and starts from sender, and
		/// sender must be a UIElement.
		/// </summary>
		private void MouseWheel(object sender, MouseWheelEventArgs e)
		{
			MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
			eventArg.RoutedEvent = UIElement.MouseWheelEvent;
			eventArg.Source = sender;

			UIElement ser = sender as UIElement;
			e.Handled = true;
			ser.RaiseEvent(eventArg);
		}

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A value that is not a bool gives a null nullable, and the call is skipped.
            var m_isChecked = e.NewValue as Boolean?;
            if (m_isChecked.HasValue)
                UIHelper.SetUIElementChildrenEnable(sender, m_isChecked.Value);
        }
	}
}
