/*
 * Code-behind for a display control that loads its XAML in the constructor and registers two
 * dependency properties: the test-data view model to show and a no-editing flag. All shown content
 * comes from bindings against these properties.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// SPRTDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class SPRTDataDisplay : UserControl
    {
        #region Dependency Properties

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }

            set { SetValue(TestDataProperty, value); }
        }

        /// <summary>
        /// Null metadata means TestData stays null until a parent binds or sets it.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(SPRTDataDisplay), null);

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }

            set { SetValue(IsNoEditingProperty, value); }
        }


        /// <summary>
        /// The metadata default of false means the bool unboxing in the getter never meets null.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(SPRTDataDisplay), new PropertyMetadata(false));

        #endregion

        public SPRTDataDisplay()
        {
            InitializeComponent();
        }
    }
}
