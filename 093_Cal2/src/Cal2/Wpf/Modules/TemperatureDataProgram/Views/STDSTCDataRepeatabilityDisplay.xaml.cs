/*
 * Code-behind for a display control whose content comes from XAML bindings against its dependency
 * properties. A parent supplies the test-data view model and two bool flags, one for the cheap
 * metal TC case and one for the no-editing state. Both flags default to false. The constructor
 * only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// STDSTCDataRepeatabilityDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class STDSTCDataRepeatabilityDisplay : UserControl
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
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(STDSTCDataRepeatabilityDisplay), null);

        public bool IsCheapMetalTC
        {
            get { return (bool)GetValue(IsCheapMetalTCProperty); }

            set { SetValue(IsCheapMetalTCProperty, value); }
        }

        /// <summary>
        /// Defaults to false through the metadata, so the getter's bool cast never unboxes null.
        /// </summary>
        public static readonly DependencyProperty IsCheapMetalTCProperty = DependencyProperty.Register("IsCheapMetalTC", typeof(bool), typeof(STDSTCDataRepeatabilityDisplay), new PropertyMetadata(false));

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }

            set { SetValue(IsNoEditingProperty, value); }
        }


        /// <summary>
        /// The registered name must match the wrapper's name, because XAML bindings call SetValue
        /// directly and bypass the wrapper.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(STDSTCDataRepeatabilityDisplay), new PropertyMetadata(false));

        #endregion

        public STDSTCDataRepeatabilityDisplay()
        {
            // The class does no work before or after building its XAML.
            InitializeComponent();
        }


    }
}
