/*
 * Code-behind for a user control that shows one test item's numeric value with its unit and pass
 * status, sized by BorderWidth and BorderHeight with defaults of 110 by 28. Its only behaviour is
 * a button click that opens the popupGeneralTestItemNote popup from the markup, and only while
 * IsShow is true. The remaining members register bindable dependency properties, each with a
 * default.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Cal2.Metro.Controls;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.Controls.OtherTestItem
{
    /// <summary>
    /// TestItemWithValue.xaml 的交互逻辑
    /// </summary>
    public partial class TestItemWithValue : UserControl
    {
        public TestItemWithValue()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof (double),
            typeof (TestItemWithValue), new PropertyMetadata(0.0));

        public double Value
        {
            get { return (double) GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register("Unit", typeof (string),
            typeof (TestItemWithValue), new PropertyMetadata(""));

        public string Unit
        {
            get { return (string) GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        /// <summary>
        /// Defaults to CalibrationRecordTestItemStatus.Pass, so a control with no binding reports a
        /// passing status.
        /// </summary>
        public static readonly DependencyProperty IsPassedProperty = DependencyProperty.Register("IsPassed",
            typeof (CalibrationRecordTestItemStatus), typeof (TestItemWithValue),
            new PropertyMetadata(CalibrationRecordTestItemStatus.Pass));

        public CalibrationRecordTestItemStatus IsPassed
        {
            get { return (CalibrationRecordTestItemStatus) GetValue(IsPassedProperty); }
            set { SetValue(IsPassedProperty, value); }
        }

        /// <summary>
        /// Defaults to false, which keeps the note popup closed on click until IsShow is bound or
        /// set to true.
        /// </summary>
        public static readonly DependencyProperty IsShowProperty = DependencyProperty.Register("IsShow", typeof (bool),
            typeof (TestItemWithValue), new PropertyMetadata(false));

        public bool IsShow
        {
            get { return (bool) GetValue(IsShowProperty); }
            set { SetValue(IsShowProperty, value); }
        }

        /// <summary>
        /// Defaults to null, unlike Unit, which defaults to an empty string.
        /// </summary>
        public static readonly DependencyProperty NoteProperty = DependencyProperty.Register("Note", typeof (string),
            typeof (TestItemWithValue), new PropertyMetadata(null));

        public string Note
        {
            get { return (string) GetValue(NoteProperty); }
            set { SetValue(NoteProperty, value); }
        }

        public static readonly DependencyProperty BorderWidthProperty =
            DependencyProperty.Register("BorderWidth", typeof (double), typeof (TestItemWithValue),
                new PropertyMetadata(110.0));

        public double BorderWidth
        {
            get { return (double) GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        public static readonly DependencyProperty BorderHeightProperty =
            DependencyProperty.Register("BorderHeight", typeof(double), typeof(TestItemWithValue),
                new PropertyMetadata(28.0));

        public double BorderHeight
        {
            get { return (double)GetValue(BorderHeightProperty); }
            set { SetValue(BorderHeightProperty, value); }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The click only opens the popup. When IsShow is false it does nothing, and closing
            // the popup is not handled here.
            if (IsShow)
                popupGeneralTestItemNote.IsOpen = true;
        }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        public static readonly DependencyProperty IsEnabledEditProperty = DependencyProperty.Register("IsEnabledEdit",
            typeof(bool), typeof(TestItemWithValue), new PropertyMetadata(true));

        public bool IsEnabledEdit
        {
            get { return (bool)GetValue(IsEnabledEditProperty); }
            set { SetValue(IsEnabledEditProperty, value); }
        }
    }
}
