/*
 * Code-behind for a webcam image preview expander; its constructor only loads the XAML layout.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationDataExpander
{
    /// <summary>
    /// Webcam影像预览面版
    /// </summary>
    public partial class UcWebcamImagePreviewExpander : UserControl
    {
        public UcWebcamImagePreviewExpander()
        {
            this.InitializeComponent();
        }
    }
}
