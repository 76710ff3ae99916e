/*
 * A user control whose code-behind registers the test data view model, an IsAsLeftMode flag, two
 * border widths and an IsNoEditing flag as dependency properties for its XAML and parent to bind.
 * It has no change callbacks and no other logic.
 */
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// TCRDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class TCRDataDisplay : UserControl
    {
        #region Properties

        /// <summary>
        /// Null by default with no callback, so the XAML shows nothing from the test data until the
        /// parent binds a view model.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(TCRDataDisplay), new PropertyMetadata(null));
        public static readonly DependencyProperty IsAsLeftModeProperty = DependencyProperty.Register("IsAsLeftMode", typeof(bool), typeof(TCRDataDisplay), new PropertyMetadata(false));

        /// <summary>
        /// Both width defaults are double literals (492.0 and 110.0) because the registered type is
        /// double. An int default would make registration throw when the class is first used. The
        /// DataBorderWidth default of 110.0 matches the BorderWidth default in
        /// OriginalUUTData_SPRT.
        /// </summary>
        public static readonly DependencyProperty TitleBorderWidthProperty = DependencyProperty.Register("TitleBorderWidth", typeof(double), typeof(TCRDataDisplay), new PropertyMetadata(492.0));
        public static readonly DependencyProperty DataBorderWidthProperty = DependencyProperty.Register("DataBorderWidth", typeof(double), typeof(TCRDataDisplay), new PropertyMetadata(110.0));

        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(TCRDataDisplay), new PropertyMetadata(false));

        #endregion

        public TCRDataDisplay()
        {
            InitializeComponent();
        }

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        public bool IsAsLeftMode
        {
            get { return (bool)GetValue(IsAsLeftModeProperty); }
            set { SetValue(IsAsLeftModeProperty, value); }
        }

        public double TitleBorderWidth
        {
            get { return (double)GetValue(TitleBorderWidthProperty); }
            set { SetValue(TitleBorderWidthProperty, value); }
        }

        public double DataBorderWidth
        {
            get { return (double)GetValue(DataBorderWidthProperty); }
            set { SetValue(DataBorderWidthProperty, value); }
        }

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }
    }
}
