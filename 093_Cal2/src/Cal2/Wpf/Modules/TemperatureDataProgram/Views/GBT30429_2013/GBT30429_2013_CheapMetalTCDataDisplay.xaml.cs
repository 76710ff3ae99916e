/*
 * Code-behind for a user control with two bindable properties. One is a
 * TemperatureTestDataViewModel holding the data to display. The other is a bool flag,
 * IsUncertaintyTest, defaulting to false. The XAML reads both, and no change callbacks run here.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.GBT30429_2013
{
  public partial class GBT30429_2013_CheapMetalTCDataDisplay : UserControl
  {
    public GBT30429_2013_CheapMetalTCDataDisplay()
    {
      InitializeComponent();
    }

    /// <summary>
    /// A null change callback means assignments are stored with no code-behind reaction. The
    /// default value is null.
    /// </summary>
    public static readonly DependencyProperty TestDataProperty =
      DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(GBT30429_2013_CheapMetalTCDataDisplay), new PropertyMetadata(default(PropertyChangedCallback)));


    public TemperatureTestDataViewModel TestData
    {
      get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
      set { SetValue(TestDataProperty, value); }
    }

    /// <summary>
    /// Defaults to false, so the flag reads false until a binding or setter supplies true.
    /// </summary>
    public static readonly DependencyProperty IsUncertaintyTestProperty =
      DependencyProperty.Register("IsUncertaintyTest", typeof(bool), typeof(GBT30429_2013_CheapMetalTCDataDisplay), new PropertyMetadata(false));
    public bool IsUncertaintyTest
    {
      get { return (bool)GetValue(IsUncertaintyTestProperty); }
      set { SetValue(IsUncertaintyTestProperty, value); }
    }
  }
}
