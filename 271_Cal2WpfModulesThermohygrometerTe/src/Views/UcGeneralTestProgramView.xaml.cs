/*
 * Code-behind for the general test program user control. It is exported under the view key that
 * each of the four test program view models returns from View, so those view models resolve this
 * control by that string.
 */
using System.Windows.Controls;
using Cal2.Windows.UI;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Views;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Program;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain;

namespace Cal2.Wpf.Modules.ThermohygrometerTestProgram.Views
{
    /// <summary>
    /// UcGeneralTestProgramView.xaml 的交互逻辑
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUserControl("Cal2UI_ThermohygrometerTestProgram_General_TestProgramUserControl")]
    public partial class UcGeneralTestProgramView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML markup and must run before any named element of the
        /// control is used.
        /// </summary>
        public UcGeneralTestProgramView()
        {
            InitializeComponent();
        }
    }
}
