using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels.Electrical;

namespace Cal2.Wpf.Modules.DigitalMultimeterTestProgram.ViewModels
{
    /// <summary>
    /// The digital multimeter test program: its window (GeneralTestProgramView), its meter panels
    /// and stations, the gear, range and source terminals the manual-operation dialog shows, and
    /// the recalibration of chosen gears or of the current point.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DigitalMultimeterTestProgramVM")]
    public class GeneralTestProgramViewModel : ElectricalTestProgramBaseViewModel
    {
        private MultimeterGearProfile _CurrentGear;
        /// <summary>
        /// The gear being calibrated.
        /// </summary>
        public MultimeterGearProfile CurrentGear
        {
            get { return _CurrentGear; }
            set { SetPropertyValue(ref _CurrentGear, value); }
        }

        private MultimeterGearRange _CurrentRange;
        /// <summary>
        /// The range of the current gear being calibrated.
        /// </summary>
        public MultimeterGearRange CurrentRange
        {
            get { return _CurrentRange; }
            set { SetPropertyValue(ref _CurrentRange, value); }
        }

        private MultimeterRefPortModel _CurrentRefPort;
        /// <summary>
        /// The source's output terminal in use.
        /// </summary>
        public MultimeterRefPortModel CurrentRefPort
        {
            get { return _CurrentRefPort; }
            set { SetPropertyValue(ref _CurrentRefPort, value); }
        }

        private MultimeterRefPortModel _CurrentRefComPort;
        /// <summary>
        /// The source's common terminal in use.
        /// </summary>
        public MultimeterRefPortModel CurrentRefComPort
        {
            get { return _CurrentRefComPort; }
            set { SetPropertyValue(ref _CurrentRefComPort, value); }
        }

        private string _CurrentGearString;
        /// <summary>
        /// The current gear as shown to the operator.
        /// </summary>
        public string CurrentGearString
        {
            get { return _CurrentGearString; }
            set { SetPropertyValue(ref _CurrentGearString, value); }
        }

        /// <summary>
        /// A benchtop meter (UUT type 700020) is switched by command rather than by its knob.
        /// </summary>
        public bool IsBenchtopMultimeter
        {
            get { return TestConfiguration?.UUTType?.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_BENCHTOP; }
        }

        public override string View
        {
            get { return ModuleInventory.DIGITALMULTIMETER_TESTPROGRAM_VIEW; }
        }

        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            return new DigitalMultimeterTestPanelViewModel(uutInfo, TestConfiguration, this);
        }

        protected override ElectricalTestProgramStationViewModel CreateStation(AutoReaderViewModel autoReader)
        {
            return autoReader == null
                ? new DigitalMultimeterTestProgramStationViewModel(this)
                : new DigitalMultimeterTestProgramStationViewModel(this, autoReader);
        }

        protected override ElectricalStationModeConfigBaseViewModel CreateElectricalStationModeConfigVm()
        {
            if (IsBenchtopMultimeter)
                return new BenchtopDigitalMultimeterStationModeConfigViewModel(true, TestConfiguration);
            return new DigitalMultimeterStationModeConfigViewModel(true, TestConfiguration);
        }

        /// <summary>
        /// Lets the operator check the gears to calibrate again, then starts the calibration over
        /// them without clearing the data of the others.
        /// </summary>
        protected override void ReCalibration()
        {
            if (GearProcesses == null || GearProcesses.Count == 0) return;
            var dialog = new ReCalibrationGearConfigViewModel
            {
                GearProcesses = new ObservableCollection<DigitalMultimeterGearProcess>(GearProcesses)
            };
            bool? ret = _uiVisualizer.ShowDialog(dialog.View, dialog, MyWindow);
            if (ret != true || !GearProcesses.Any(t => t.IsChecked)) return;
            IsReCalibration = true;
            StartCalibration();
        }

        /// <summary>
        /// Calibrates the current point again, keeping the data already taken.
        /// </summary>
        public void ReCalPoint()
        {
            IsReCalPoint = true;
            StartCalibration();
        }
    }
}
