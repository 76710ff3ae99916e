/*
 * A WPF user control that exposes two bindable dependency properties, a test data object and an
 * edit-enable value, both typed as object and defaulting to null. A property-change handler turns
 * a boolean new value into enabling or disabling the sender's child elements through a UI helper.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Util;

namespace Cal2.Wpf.Modules.PressureDataProgram.Controls
{
    public partial class UcPressureScannerTestDataView : UserControl
    {
        public UcPressureScannerTestDataView()
        {
            InitializeComponent();
        }

        public object DUTTestData
        {
            get
            {
                return GetValue(DUTTestDataProperty);
            }
            set
            {
                SetValue(DUTTestDataProperty, value);
            }
        }
        public static readonly DependencyProperty DUTTestDataProperty =
            DependencyProperty.Register("DUTTestData", typeof(object), typeof(UcPressureScannerTestDataView), new PropertyMetadata(null));

        /// <summary>
        /// Typed as object rather than bool, so bindings of any type are accepted.
        /// </summary>
        public object IsEnableEdit
        {
            get
            {
                return GetValue(IsEnableEditProperty);
            }
            set
            {
                SetValue(IsEnableEditProperty, value);
            }
        }
        public static readonly DependencyProperty IsEnableEditProperty =
            DependencyProperty.Register("IsEnableEdit", typeof(object), typeof(UcPressureScannerTestDataView), new PropertyMetadata(null));

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue;
            // Null or non-boolean new values are ignored, leaving the children's enabled state
            // unchanged.
            if (!(newValue is bool))
                return;
            var isEnable = (bool)newValue;
            UIHelper.SetUIElementChildrenEnable(sender, isEnable);
        }
    }
}
