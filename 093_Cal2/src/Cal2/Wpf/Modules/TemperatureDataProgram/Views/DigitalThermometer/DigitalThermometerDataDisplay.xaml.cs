/*
 * Code-behind for a user control that exposes two bindable properties, TestData and
 * SwitchTestData. Both are typed as TemperatureTestDataViewModel so its XAML can bind and display
 * two data sets side by side. Neither property has code-behind logic attached, so all display
 * behaviour lives in the XAML bindings.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.DigitalThermometer
{
  public partial class DigitalThermometerDataDisplay : UserControl
  {
    public DigitalThermometerDataDisplay()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The metadata passes a null change callback, so setting the value only stores it and nothing
    /// here reacts. Left unset, TestData reads as null.
    /// </summary>
    public static readonly DependencyProperty TestDataProperty =
      DependencyProperty.Register(
      "TestData",
      typeof(TemperatureTestDataViewModel),
      typeof(DigitalThermometerDataDisplay),
      new PropertyMetadata(default(PropertyChangedCallback)));

    public TemperatureTestDataViewModel TestData
    {
      get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
      set { SetValue(TestDataProperty, value); }
    }
    
    

    /// <summary>
    /// Registered the same way as TestData. It is a separate slot, so the XAML can bind a second
    /// view model independently of the first.
    /// </summary>
    public static readonly DependencyProperty SwitchTestDataProperty =
     DependencyProperty.Register(
     "SwitchTestData",
     typeof(TemperatureTestDataViewModel),
     typeof(DigitalThermometerDataDisplay),
     new PropertyMetadata(default(PropertyChangedCallback)));


    public TemperatureTestDataViewModel SwitchTestData
    {
      get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
      set { SetValue(SwitchTestDataProperty, value); }
    }
  }
}
