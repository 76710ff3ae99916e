/*
 * Code-behind for a user control exposing a single bindable TestData property of type
 * TemperatureTestDataViewModel. The XAML supplies the layout that reads it.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.DigitalThermometer
{
    public partial class JJF1171_2007_DigitalThermometerDataDisplay : UserControl
    {
        public JJF1171_2007_DigitalThermometerDataDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With a null change callback, assigning TestData only stores the value. With nothing set,
        /// it reads as null.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
          DependencyProperty.Register(
          "TestData",
          typeof(TemperatureTestDataViewModel),
          typeof(JJF1171_2007_DigitalThermometerDataDisplay),
          new PropertyMetadata(default(PropertyChangedCallback)));

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }
    }
}
