/*
 * Code-behind for a display control that only loads its XAML and registers two dependency
 * properties: the test-data view model to show and a no-editing flag. All displayed data comes
 * through bindings against these properties.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// SurfaceThermometerDataDisplayWithRoundTrip.xaml 的交互逻辑
    /// </summary>
    public partial class SurfaceThermometerDataDisplayWithRoundTrip : UserControl
    {
        #region Dependency Properties

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }

            set { SetValue(TestDataProperty, value); }
        }

        /// <summary>
        /// Registered with null metadata, so TestData is null until a parent binds or sets it.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(SurfaceThermometerDataDisplayWithRoundTrip), null);

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }

            set { SetValue(IsNoEditingProperty, value); }
        }

        /// <summary>
        /// The false default comes from this metadata, and the getter's bool cast needs that
        /// non-null default. XAML bindings bypass the wrapper above.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(SurfaceThermometerDataDisplayWithRoundTrip), new PropertyMetadata(false));


        #endregion


        public SurfaceThermometerDataDisplayWithRoundTrip()
        {
            // InitializeComponent creates the named XAML elements; nothing else runs here.
            InitializeComponent();
        }
    }
}
