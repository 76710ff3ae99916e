/*
 * Code-behind for a user control that carries two bindable TemperatureTestDataViewModel values,
 * TestData and SwitchTestData. It holds no other state, runs no logic after loading its markup,
 * and leaves what is shown to the bindings on these two properties.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG874_2007
{
	/// <summary>
	/// JJG874_2007_TemperatureIndicationControllerDataDisplay.xaml 的交互逻辑
	/// </summary>
	public partial class JJG874_2007_TemperatureIndicationControllerDataDisplay : UserControl
	{
		/// <summary>
		/// Owned by this control type and null by default, so a freshly created control has no test
		/// data until one is assigned or bound.
		/// </summary>
		public static readonly DependencyProperty TestDataProperty =
			DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel),
			typeof(JJG874_2007_TemperatureIndicationControllerDataDisplay),
			new PropertyMetadata(null));

		/// <summary>
		/// Stored separately from TestData and also null by default; either may be null while the
		/// other is set.
		/// </summary>
		public static readonly DependencyProperty SwitchTestDataProperty =
			DependencyProperty.Register("SwitchTestData", typeof(TemperatureTestDataViewModel),
			typeof(JJG874_2007_TemperatureIndicationControllerDataDisplay),
			new PropertyMetadata(null));

		/// <summary>
		/// Initializes a new instance of the JJG874_2007_TemperatureIndicationControllerDataDisplay class.
		/// </summary>
		public JJG874_2007_TemperatureIndicationControllerDataDisplay()
		{
			this.InitializeComponent();
		}

		public TemperatureTestDataViewModel TestData
		{
			get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
			set { SetValue(TestDataProperty, value); }
		}
		public TemperatureTestDataViewModel SwitchTestData
		{
			// The cast from GetValue yields null when nothing has been assigned, so readers must
			// handle a missing view model.
			get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
			set { SetValue(SwitchTestDataProperty, value); }
		}
	}
}
