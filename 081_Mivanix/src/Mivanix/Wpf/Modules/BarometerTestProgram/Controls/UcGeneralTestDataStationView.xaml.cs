/*
 * Code-behind for a station data view. It exposes three boolean dependency properties for the XAML
 * to bind to, all defaulting to false, and a handler that pushes an element's new enabled state
 * down to its children through UIHelper.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Cal2.Util;

namespace Cal2.Wpf.Modules.BarometerTestProgram.Controls
{
    public partial class UcGeneralTestDataStationView
    {
        public UcGeneralTestDataStationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered under the name "IsShowTAR"; the string must match the CLR property so
        /// bindings and GetValue address the same property.
        /// </summary>
        public static readonly DependencyProperty IsShowTARProperty =
            DependencyProperty.Register("IsShowTAR", typeof(bool), typeof(UcGeneralTestDataStationView), new PropertyMetadata(false));
        public bool IsShowTAR
        {
            get { return (bool)GetValue(IsShowTARProperty); }
            set { SetValue(IsShowTARProperty, value); }
        }

        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty =
            DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool), typeof(UcGeneralTestDataStationView), new PropertyMetadata(false));
        public bool IsEnableAltitudeCorrection
        {
            get { return (bool)GetValue(IsEnableAltitudeCorrectionProperty); }
            set { SetValue(IsEnableAltitudeCorrectionProperty, value); }
        }

        void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Ignores a change whose new value is not a bool, null included; otherwise the sender
            // and the new state go to UIHelper.SetUIElementChildrenEnable.
            if (!(e.NewValue is bool)) return;
            bool NewValue = (bool)e.NewValue;

            UIHelper.SetUIElementChildrenEnable(sender, NewValue);
        }

        public static readonly DependencyProperty IsHorizontalLayoutProperty =
            DependencyProperty.Register("IsHorizontalLayout", typeof(bool), typeof(UcGeneralTestDataStationView), new PropertyMetadata(false));
        public bool IsHorizontalLayout
        {
            get { return (bool)GetValue(IsHorizontalLayoutProperty); }
            set { SetValue(IsHorizontalLayoutProperty, value); }
        }
    }
}
