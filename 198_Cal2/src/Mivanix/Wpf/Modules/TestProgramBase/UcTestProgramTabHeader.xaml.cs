namespace Mivanix.Wpf.Modules.TestProgramBase
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    using Mivanix.Windows.UI;

    [ExportUserControl("Cal2UI_TestProgram_TabHeader_Default")]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]    
    public partial class UcTestProgramTabHeader : UserControl
    {
        /// <summary>
        /// Exported as non-shared, so every tab that imports this header gets its own instance.
        /// </summary>
        public UcTestProgramTabHeader()
        {
            InitializeComponent();
        }

    }
}
