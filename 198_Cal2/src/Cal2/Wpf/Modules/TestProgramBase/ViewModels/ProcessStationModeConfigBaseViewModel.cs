/*
 * Holds the process-station mode settings: it hides several editor tabs, shows the multi-source
 * settings and gives zero-valued limits defaults once the base constructor has run.
 */
using System.ComponentModel.Composition;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public class ProcessStationModeConfigBaseViewModel : StationModeConfigBaseViewModel
    {
        private int _MaxDelayTimeOfManualControl;

        public int MaxDelayTimeOfManualControl
        {
            get { return _MaxDelayTimeOfManualControl; }
            set { SetPropertyValue(ref _MaxDelayTimeOfManualControl, value, () => MaxDelayTimeOfManualControl); }
        }

        public ProcessStationModeConfigBaseViewModel(bool isGen2Recognizer, TestProgramConfiguration configuration = null )
            : base(isGen2Recognizer, configuration) 
        {
            IsShowTestItemConfigTab = false;
            IsShowLayoutMethod = false;
            IsUsingRefrenceGroup = false;
            IsShowMulitSourceSetting = true;
            IsShowShortcutKeyTabItem = false;

            // Zero counts as unset, so only values still zero after the base constructor get
            // defaults; a LimitDataSize of 8 stays 8, while 0 becomes 5.
            if (LimitDataSize == 0) LimitDataSize = 5;
            if (LimitCollectionTime == 0) LimitCollectionTime = 5;
            if (AllowDeviationParameter == 0) AllowDeviationParameter = 1;
            if (StabilityParameter == 0) StabilityParameter = 0.1;
            // Nothing shown assigns this field before this check, so it starts at 0 and always
            // becomes 30 here.
            if (MaxDelayTimeOfManualControl == 0) MaxDelayTimeOfManualControl = 30;
        }
    }
}
