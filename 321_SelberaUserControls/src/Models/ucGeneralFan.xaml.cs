/*
 * Only InitializeComponent runs here; the visual and any animations come from the control's XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Selbera.UserControls.Models
{
    /// <summary>
    /// 冷却机
    /// </summary>
    public partial class ucGeneralFan : UserControl
    {
        public ucGeneralFan()
        {
            this.InitializeComponent();
        }
    }
}
