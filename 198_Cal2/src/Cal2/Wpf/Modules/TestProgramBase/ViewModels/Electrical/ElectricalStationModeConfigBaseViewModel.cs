/*
 * Sets up electrical station-mode configuration through the base constructor, then switches off
 * test-item configuration, its tab, the layout method and IsUsingRefrenceGroup.
 */
namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels.Electrical
{
    using DomainModel.TestConfiguration.TestProgram;
    public class ElectricalStationModeConfigBaseViewModel : StationModeConfigBaseViewModel
    {
        /// <summary>
        /// A null configuration is allowed and is handed to the base as given.
        /// </summary>
        public ElectricalStationModeConfigBaseViewModel(bool isGen2Recognizer, TestProgramConfiguration configuration = null)
            : base(isGen2Recognizer, configuration)
        {
            this._IsShowTestItemConfig = false;
            this.IsShowTestItemConfigTab = false;
            IsShowLayoutMethod = false;
            IsUsingRefrenceGroup = false;
        }
    }
}
