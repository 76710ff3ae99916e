/*
 * Code-behind for a user control exposing a bindable TemperatureTestDataViewModel named TestData
 * and a bool IsUncertaintyTest flag. The constructor only loads the markup, and neither property
 * has a change callback, so any reaction to them lives in bindings.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG229_2010
{
	/// <summary>
	/// JJG229_2010_RTDDataDisplay.xaml 的交互逻辑
	/// </summary>
	public partial class JJG229_2010_RTDDataDisplay : UserControl
	{
		public static readonly DependencyProperty TestDataProperty =
			DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel),
			typeof(JJG229_2010_RTDDataDisplay),
			new PropertyMetadata(null));

		/// <summary>
		/// Defaults to false when no value is set or bound.
		/// </summary>
		public static readonly DependencyProperty IsUncertaintyTestProperty =
			DependencyProperty.Register("IsUncertaintyTest", typeof(bool),
			typeof(JJG229_2010_RTDDataDisplay), new PropertyMetadata(false));

		/// <summary>
		/// Initializes a new instance of the JJG229_2010_RTDDataDisplay class.
		/// </summary>
		public JJG229_2010_RTDDataDisplay()
		{
			this.InitializeComponent();
		}

		public TemperatureTestDataViewModel TestData
		{
			get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
			set { SetValue(TestDataProperty, value); }
		}

		/// <summary>
		/// The unboxing cast relies on the property being registered as bool with a false default,
		/// so a value is always present.
		/// </summary>
		public bool IsUncertaintyTest
		{
			get { return (bool)GetValue(IsUncertaintyTestProperty); }
			set { SetValue(IsUncertaintyTestProperty, value); }
		}
	}
}
