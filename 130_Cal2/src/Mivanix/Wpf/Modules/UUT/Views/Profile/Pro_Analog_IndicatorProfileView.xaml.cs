/*
 * MetroWindow whose ExportUIVisualizer key lives in a public constant on the class rather than an
 * inline literal; the constructor only builds the XAML layout.
 */
using Cal2.Metro.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// Pro_Analog_IndicatorProfileView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer(Views.Profile.Pro_Analog_IndicatorProfileView.ProAnalogIndicatorProfileView)]
    public partial class Pro_Analog_IndicatorProfileView : MetroWindow
    {
        /// <summary>
        /// Equals the class's full name; the attribute reads this constant, so code that refers to
        /// it always uses the same key as the attribute.
        /// </summary>
        public const String ProAnalogIndicatorProfileView = "Cal2.Wpf.Modules.UUT.Views.Profile.Pro_Analog_IndicatorProfileView";

        public Pro_Analog_IndicatorProfileView()
        {
            InitializeComponent();
        }
    }
}
