/*
 * Code-behind for a display control that holds no logic beyond loading its XAML. It registers
 * dependency properties for the test-data view model to show and two bool flags, one for the
 * no-editing state and one for the uncertainty test. Both flags default to false.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// STDSTCDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class STDSTCDataDisplay : UserControl
    {
        #region Dependency Properties

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }

            set { SetValue(TestDataProperty, value); }
        }

        /// <summary>
        /// A binding in XAML sets this through SetValue, not the wrapper above, so the string name
        /// must stay equal to the CLR property name.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(STDSTCDataDisplay), null);

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }

            set { SetValue(IsNoEditingProperty, value); }
        }


        /// <summary>
        /// Defaults to false, so a parent that never sets it gets the editable state.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(STDSTCDataDisplay), new PropertyMetadata(false));


        public bool IsUncertaintyTest
        {
            get { return (bool)GetValue(IsUncertaintyTestProperty); }

            set { SetValue(IsUncertaintyTestProperty, value); }
        }


        /// <summary>
        /// Its false default keeps the getter's cast to bool from meeting null. Registering a
        /// second property with this name on the same owner type would throw.
        /// </summary>
        public static readonly DependencyProperty IsUncertaintyTestProperty = DependencyProperty.Register("IsUncertaintyTest", typeof(bool), typeof(STDSTCDataDisplay), new PropertyMetadata(false));

        #endregion


        public STDSTCDataDisplay()
        {
            // The constructor does nothing else, so no extra setup takes place beyond building the
            // XAML elements.
            InitializeComponent();
        }
    }
}
