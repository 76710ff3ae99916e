/*
 * Code-behind for a MetroWindow marked with ExportUIVisualizer under a string key; its constructor
 * only loads the XAML-defined content.
 */
using System.ComponentModel.Composition;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Controls
{
    [ExportUIVisualizer("Cal2UI_App_ProNew_AdjustSwitchSectionView")]
    public partial class AdjustSwitchSectionView : MetroWindow
    {
        public AdjustSwitchSectionView()
        {
            InitializeComponent();
        }
    }
}
