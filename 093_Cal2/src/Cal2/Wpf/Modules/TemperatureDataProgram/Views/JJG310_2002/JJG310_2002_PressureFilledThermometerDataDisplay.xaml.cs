/*
 * Code-behind for a user control with two bindable TemperatureTestDataViewModel slots, TestData
 * and SwitchTestData. It has no logic beyond loading its markup, so what the control shows is
 * decided by bindings to these two values.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG310_2002
{
	/// <summary>
	/// JJG310_2002_PressureFilledThermometerDataDisplay.xaml 的交互逻辑
	/// </summary>
	public partial class JJG310_2002_PressureFilledThermometerDataDisplay : UserControl
	{
		/// <summary>
		/// Registered under the name TestData, which must match the wrapper property name for XAML
		/// to resolve it.
		/// </summary>
		public static readonly DependencyProperty TestDataProperty =
			DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel),
			typeof(JJG310_2002_PressureFilledThermometerDataDisplay),
			new PropertyMetadata(null));

		/// <summary>
		/// Defaults to null like TestData and is stored separately, so setting one leaves the other
		/// as it was.
		/// </summary>
		public static readonly DependencyProperty SwitchTestDataProperty =
			DependencyProperty.Register("SwitchTestData", typeof(TemperatureTestDataViewModel),
			typeof(JJG310_2002_PressureFilledThermometerDataDisplay),
			new PropertyMetadata(null));

		/// <summary>
		/// Initializes a new instance of the JJG310_2002_PressureFilledThermometerDataDisplay class.
		/// </summary>
		public JJG310_2002_PressureFilledThermometerDataDisplay()
		{
			this.InitializeComponent();
		}

		public TemperatureTestDataViewModel TestData
		{
			// Plain wrapper: bindings go straight through GetValue and SetValue, so checks added
			// here would be skipped.
			get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
			set { SetValue(TestDataProperty, value); }
		}
		public TemperatureTestDataViewModel SwitchTestData
		{
			get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
			set { SetValue(SwitchTestDataProperty, value); }
		}
	}
}
