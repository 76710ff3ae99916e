/*
 * Code-behind for a display control that only loads its XAML and registers dependency properties.
 * A parent binds the test-data view model here and sets two bool flags, one for the no-editing
 * state and one for the uncertainty test. Both flags default to false.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// STDSTCDataDisplayWithRoundTrip.xaml 的交互逻辑
    /// </summary>
    public partial class STDSTCDataDisplayWithRoundTrip : UserControl
    {
        #region Dependency Properties

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }

            set { SetValue(TestDataProperty, value); }
        }

        /// <summary>
        /// Registered with null metadata, so the value is null until set, and XAML bindings against
        /// it show nothing until then.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(STDSTCDataDisplayWithRoundTrip), null);

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }

            set { SetValue(IsNoEditingProperty, value); }
        }

        /// <summary>
        /// The bool default comes from this metadata; the getter's unboxing cast depends on a
        /// non-null default.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(STDSTCDataDisplayWithRoundTrip), new PropertyMetadata(false));


        public bool IsUncertaintyTest
        {
            get { return (bool)GetValue(IsUncertaintyTestProperty); }

            set { SetValue(IsUncertaintyTestProperty, value); }
        }


        /// <summary>
        /// Same shape as the no-editing flag. A parent must set it to true explicitly, since the
        /// default is false.
        /// </summary>
        public static readonly DependencyProperty IsUncertaintyTestProperty = DependencyProperty.Register("IsUncertaintyTest", typeof(bool), typeof(STDSTCDataDisplayWithRoundTrip), new PropertyMetadata(false));


        #endregion

        public STDSTCDataDisplayWithRoundTrip()
        {
            // Named XAML elements exist only after this call returns.
            InitializeComponent();
        }
    }
}
