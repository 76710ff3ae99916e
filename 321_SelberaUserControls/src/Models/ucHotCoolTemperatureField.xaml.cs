/*
 * Code-behind just calls InitializeComponent; this control defines no properties, events or
 * behaviour in code.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selbera.UserControls.Models
{
    /// <summary>
    /// 热冷循环烘房
    /// </summary>
    public partial class ucHotCoolTemperatureField : UserControl
    {
        public ucHotCoolTemperatureField()
        {
            this.InitializeComponent();
        }
    }
}
