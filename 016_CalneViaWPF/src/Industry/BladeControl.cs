/*
 * One fan blade whose look comes from its markup; GeneralFan creates six of them, rotated 60
 * degrees apart.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace CalneVia.WPF.Industry
{
    public partial class BladeControl : UserControl
    {
        public BladeControl()
        {
            InitializeComponent();
        }
    }
}
