/*
 * Default tab header control for a test program, exported under a key; the NonShared creation
 * policy gives each import its own new instance.
 */
namespace Cal2.Wpf.Modules.TestProgramBase
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    using Cal2.Windows.UI;

    [ExportUserControl("Cal2UI_TestProgram_TabHeader_Default")]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]    
    public partial class UcTestProgramTabHeader : UserControl
    {
        public UcTestProgramTabHeader()
        {
            InitializeComponent();
        }

    }
}
