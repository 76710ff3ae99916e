/*
 * Code-behind for a display control that loads its XAML and registers dependency properties for
 * the test-data view model and a no-editing flag. It also carries a plain CLR height property.
 * That property takes part in no binding system, so it does not act like the others.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;


namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// SurfaceThermometerDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class SurfaceThermometerDataDisplay : UserControl
    {
        #region Dependency Properties

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }

            set { SetValue(TestDataProperty, value); }
        }

        /// <summary>
        /// Null metadata leaves TestData null until set.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(SurfaceThermometerDataDisplay), null);

        /// <summary>
        /// Backing field for the property below; it starts at 0.
        /// </summary>
        private double _SummaryInfoTextBoxHeiht;

        /// <summary>
        /// This is a plain field-backed property, not a dependency property. A binding or style
        /// cannot target it, and setting it raises no change notification.
        /// </summary>
        public double SummaryInfoTextBoxHeiht
        {
            get { return _SummaryInfoTextBoxHeiht; }
            set { _SummaryInfoTextBoxHeiht = value; }
        }
        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }

            set { SetValue(IsNoEditingProperty, value); }
        }


        /// <summary>
        /// Its false default keeps the getter's bool unboxing from meeting null.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(SurfaceThermometerDataDisplay), new PropertyMetadata(false));

        #endregion

        public SurfaceThermometerDataDisplay()
        {
            InitializeComponent();
        }
    }
}
