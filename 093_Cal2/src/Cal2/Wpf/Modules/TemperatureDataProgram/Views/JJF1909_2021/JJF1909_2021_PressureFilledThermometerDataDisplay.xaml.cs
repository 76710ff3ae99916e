/*
 * Code-behind for a user control that holds two bindable TemperatureTestDataViewModel values,
 * TestData and SwitchTestData, for its markup to display. The constructor only loads that markup,
 * and both properties are plain wrappers over dependency properties without change callbacks.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJF1909_2021
{
	/// <summary>
	/// JJF1909_2021_PressureFilledThermometerDataDisplay.xaml 的交互逻辑
	/// </summary>
	public partial class JJF1909_2021_PressureFilledThermometerDataDisplay : UserControl
	{
		/// <summary>
		/// Null by default and with no callback, so the control can be created before any test data
		/// is bound, and nothing here reacts to later assignments.
		/// </summary>
		public static readonly DependencyProperty TestDataProperty =
			DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel),
			typeof(JJF1909_2021_PressureFilledThermometerDataDisplay),
			new PropertyMetadata(null));

		/// <summary>
		/// Independent of TestData: setting one leaves the other untouched.
		/// </summary>
		public static readonly DependencyProperty SwitchTestDataProperty =
			DependencyProperty.Register("SwitchTestData", typeof(TemperatureTestDataViewModel),
			typeof(JJF1909_2021_PressureFilledThermometerDataDisplay),
			new PropertyMetadata(null));

		/// <summary>
		/// Initializes a new instance of the JJF1909_2021_PressureFilledThermometerDataDisplay class.
		/// </summary>
		public JJF1909_2021_PressureFilledThermometerDataDisplay()
		{
			this.InitializeComponent();
		}

		public TemperatureTestDataViewModel TestData
		{
			// XAML and bindings read and write the dependency property directly, bypassing this
			// wrapper, so code added to these accessors would not run for them.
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
