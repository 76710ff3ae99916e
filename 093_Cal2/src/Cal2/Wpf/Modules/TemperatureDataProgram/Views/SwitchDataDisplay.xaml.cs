/*
 * Code-behind for a display control that registers two dependency properties, the test-data view
 * model and a no-editing flag, and loads its XAML in the constructor. All displayed content comes
 * from bindings against these properties.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// SwitchDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class SwitchDataDisplay : UserControl
    {
        #region Dependency Properties

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }

            set { SetValue(TestDataProperty, value); }
        }

        /// <summary>
        /// Null metadata leaves TestData null until a parent binds or sets it.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(SwitchDataDisplay), null);

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }

            set { SetValue(IsNoEditingProperty, value); }
        }


        /// <summary>
        /// The metadata default of false keeps the getter's unboxing cast from seeing null. XAML
        /// bindings call SetValue directly, so no logic belongs in the wrapper.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(SwitchDataDisplay), new PropertyMetadata(false));
        #endregion

        public SwitchDataDisplay()
        {
            InitializeComponent();
        }
    }
}
