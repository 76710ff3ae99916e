/*
 * Code-behind only loads the control's XAML content through InitializeComponent and adds no
 * properties or logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selbera.UserControls.Models
{
    /// <summary>
    /// 常温烘房
    /// </summary>
    public partial class ucConstantTemperatureField : UserControl
    {
        public ucConstantTemperatureField()
        {
            this.InitializeComponent();
        }
    }
}
