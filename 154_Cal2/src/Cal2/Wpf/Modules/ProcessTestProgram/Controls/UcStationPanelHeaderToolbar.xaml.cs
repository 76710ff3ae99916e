/*
 * Code-behind for a user control whose constructor only loads its XAML content and adds no
 * behavior.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Controls
{
    public partial class UcStationPanelHeaderToolbar : UserControl
    {
        public UcStationPanelHeaderToolbar()
        {
            InitializeComponent();
        }
    }
}
