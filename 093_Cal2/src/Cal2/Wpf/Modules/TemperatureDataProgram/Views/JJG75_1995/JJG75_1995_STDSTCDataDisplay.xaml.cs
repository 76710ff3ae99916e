/*
 * Code-behind for a user control exposing a bindable TemperatureTestDataViewModel TestData and a
 * bool IsUncertaintyTest. The class only loads its markup and stores these two values, leaving
 * their use to bindings.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG75_1995
{
	/// <summary>
	/// JJG75_1995_STDSTCDataDisplay.xaml 的交互逻辑
	/// </summary>
	public partial class JJG75_1995_STDSTCDataDisplay : UserControl
	{
		public static readonly DependencyProperty TestDataProperty =
			DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel),
			typeof(JJG75_1995_STDSTCDataDisplay),
			new PropertyMetadata(null));

		/// <summary>
		/// False unless set or bound; the name string matches the wrapper property so XAML can
		/// resolve it.
		/// </summary>
		public static readonly DependencyProperty IsUncertaintyTestProperty =
			DependencyProperty.Register("IsUncertaintyTest", typeof(bool),
			typeof(JJG75_1995_STDSTCDataDisplay), new PropertyMetadata(false));

		/// <summary>
		/// Initializes a new instance of the JJG75_1995_STDSTCDataDisplay class.
		/// </summary>
		public JJG75_1995_STDSTCDataDisplay()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Both wrappers only call GetValue and SetValue, which bindings use directly, so logic
		/// placed here would not run for bound updates.
		/// </summary>
		public TemperatureTestDataViewModel TestData
		{
			get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
			set { SetValue(TestDataProperty, value); }
		}

		public bool IsUncertaintyTest
		{
			get { return (bool)GetValue(IsUncertaintyTestProperty); }
			set { SetValue(IsUncertaintyTestProperty, value); }
		}

	}
}
