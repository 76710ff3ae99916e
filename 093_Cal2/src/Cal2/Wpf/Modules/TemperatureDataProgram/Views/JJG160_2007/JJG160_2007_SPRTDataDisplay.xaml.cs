/*
 * User control whose only state is the TestData dependency property, a
 * TemperatureTestDataViewModel that stays null until a parent sets or binds it.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel;
using Cal2.Util;

using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG160_2007
{
    /// <summary>
    /// JJG160_2007_SPRTDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class JJG160_2007_SPRTDataDisplay : UserControl
    {
        public JJG160_2007_SPRTDataDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads and writes go through GetValue and SetValue so bindings and styles on
        /// TestDataProperty take effect. The getter only casts, so it returns null before any value
        /// is set.
        /// </summary>
        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for TestData.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(JJG160_2007_SPRTDataDisplay), new PropertyMetadata((object)null));

    }
}
