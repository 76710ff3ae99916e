/*
 * Code-behind for a progress ring user control that only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using CalneVia.WPF;

namespace Selbera.UserControls.Progresses
{
    public partial class ucProgressRing : System.Windows.Controls.UserControl
    {
        public ucProgressRing()
        {
            InitializeComponent();
        }
    }
}
