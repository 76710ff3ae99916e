using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using System.Security.Permissions;
using Cal2.DataAccess;
using Cal2.DomainModel.ExternalResources;
using Cal2.DomainModel;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// 压力计量功能测试程序配置ViewModel
    /// </summary>
    [ExportViewModel("Cal2PressureTestConfigurationVM")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TestConfigurationProgramViewModel : TestProgramViewModelBase
    {
        private string _View;
        public override string View
        {
            get
            {
                return _View;
            }
        }
        public TestConfigurationProgramViewModel()
        {
            // Name of the view shown for this model; it is set once here and never changed.
            _View = "Cal2UI_PressureTestProgram_TestConfigurationView";
            this.TestConfiguration = new TestProgramConfiguration();
        }
    }
}
