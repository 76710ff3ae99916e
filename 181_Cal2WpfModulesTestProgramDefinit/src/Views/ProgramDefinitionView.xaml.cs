/*
 * Code-behind for the test program module view; its constructor only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.TestProgramDefinitions.Views
{
    /// <summary>
    /// ProgramDefinitionView.xaml
    /// </summary>
    public partial class ProgramDefinitionView : ModuleViewBase
    {
        public ProgramDefinitionView()
        {
            InitializeComponent();
        }
    }
}
