/*
 * Code-behind does nothing beyond InitializeComponent; the control's content lives entirely in its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selbera.UserControls.Models
{
    /// <summary>
    /// 温度表
    /// </summary>
    public partial class ucThermometer : UserControl
    {
        public ucThermometer()
        {
            this.InitializeComponent();
        }
    }
}
