/*
 * Runs calibration of process sensors or transmitters at the test-program level and coordinates a
 * set of per-unit test panels. CalibrationProcess turns on auto calibration for every panel, then
 * blocks and polls once a second until all panels report finished. Units can come in through a
 * batch dialog or a single edit dialog, and the edit dialog can itself return a batch list. Each
 * unit becomes a SensorORTransmitterTestPanelViewModel in UUTTestPanels. SetMultimeterGear maps a
 * loop unit's output signal unit to a multimeter range.
 */
namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration.Profiles.Process;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.Calibration.UUTInfo.Process;
    using Cal2.Exceptions;
    using Cal2.Wpf.Modules.TestProgramBase;
    using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
    using Cal2.Wpf.Modules.UUT.ViewModels;
    using Cal2.Device.Base.Multimeters;
    using Cal2.Device.Interfaces.Electrics;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Windows.Mvvm;

    /// <summary>
    /// NonShared makes MEF build a new instance for each import, so each program gets its own
    /// panels and status.
    /// </summary>
    [ExportViewModel("Cal2ProcessSensorORTransmitterTestProgramVM")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SensorORTransmitterTestProgramViewModel : ProcessTestProgramBaseViewModel
    {
        #region
        public SensorORTransmitterTestProgramViewModel()
        {
            this._View = "Cal2UI_ProcessTestProgram_SensorORTransmitterView";
            this.IsTemperatureProcessType = false;
        }
        #endregion

        #region override methods
        public override bool OpenCalibrationProfile()
        {
            bool result = base.OpenCalibrationProfile();
            return result;
        }

        protected override void OpenDataInputPanel()
        {
            base.OpenDataInputPanel();
        }

        public override void CalibrationProcess()
        {
            try
            {
                this.ProgramStatus = TestProgramStatus.Calibrating;

                this.IsShowCalibrationTips = true;

                // The profile is cast with as, so a profile of another type gives null and the
                // next line throws; the general catch below handles that.
                ProcessCalibrationProfile profile = this.CalibrationProfile as ProcessCalibrationProfile;
                this.CycleCount = profile.Cycles;
                this.IsConverselyCalibration = profile.IsConverselyCalibration;

                //设置UUTTestPanel可以进入程序自动校准模式
                //依次校准UUTTestPanel, UUTTestPanel将按照标准检定点依次进行
                //由TestProgram，判断UUTInfo都报结束之后，再一起退出
                this.UUTTestPanels.All(t => { (t as ProcessUUTTestPanelViewModelBase).CanStartAutoCalibration = true; return true; });
                // All is used only for its side effect, and the lambda returns true so it visits
                // every panel. A single panel is started directly here; with two or more panels
                // this method starts none and only waits.
                if (this.UUTTestPanels.Count == 1) { (this.UUTTestPanels.FirstOrDefault() as ProcessUUTTestPanelViewModelBase).AutoCalibration(); }

                // This blocks the calling thread and leaves only when every panel reports
                // IsCalibrationFinished. With zero panels, All returns true and the loop exits at
                // once.
                while (true)
                {
                    if (this.UUTTestPanels.All(t => (t as ProcessUUTTestPanelViewModelBase).IsCalibrationFinished)) { break; }
                    Thread.Sleep(1000);
                }
                this.ProgramStatus = TestProgramStatus.Finished;

            }
            catch (UserException)
            {
                //ignore exception
            }
            catch (Exception ex)
            {
                // A UserException is swallowed silently. Other exceptions are logged only when the
                // program is not Finished, Stopped or Stopping, so failures raised during a stop
                // are not logged.
                if (this.ProgramStatus != TestProgramStatus.Finished && this.ProgramStatus != TestProgramStatus.Stopped && this.ProgramStatus != TestProgramStatus.Stopping)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        public override void OnStoppingCalibration()
        {
            //程序停止按钮
            base.OnStoppingCalibration();

            // The base stop runs first, then the stop goes to each panel so each can end its own
            // auto calibration.
            foreach (var uutTestPanel in this.UUTTestPanels)
            {
                (uutTestPanel as ProcessUUTTestPanelViewModelBase).OnStoppingCalibration();
            }
        }

        public override void InitializeUUTTestPanel()
        {
            base.InitializeUUTTestPanel();

            // Multimeters are assigned only after the base initialization has run.
            SetUUTMultimeters();
        }

        #endregion

        #region Method
        /// <summary>
        /// Create a new uut test panel
        /// </summary>
        /// <param name="uutInfo">The uut information</param>
        /// <returns>The uut test panel</returns>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            // Builds the panel but does not add it to UUTTestPanels, unlike AddUUTPanel.
            SensorORTransmitterTestPanelViewModel uutPanel = new SensorORTransmitterTestPanelViewModel(uutInfo, this.TestConfiguration, this);
            return uutPanel;
        }

        #region BatchNewUUT
        /// <summary>
        /// 批量添加
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                AddUUTViewModel aut = new AddUUTViewModel(this.TestConfiguration);
                bool? result = this._uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", aut);
                // The dialog returns a nullable bool, so both null and false count as cancelled.
                // Only an explicit true passes the list on.
                if (result.HasValue && result.Value)
                {
                    base.ProcessAddingUUTList(aut.UUTList);
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        protected override void AddUUT(UUT uut)
        {
            RefreshUUTHandler handler = new RefreshUUTHandler(this.AddUUTPanel);
            // The handler lets the edit view add units through AddUUTPanel. The unit type is
            // locked while editing.
            EditUUTViewModel EditUUTVM = new EditUUTViewModel(uut, handler, this.TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false//编辑的时候不能修改类型
            };

            bool? result = ModuleManager.Instance.ShowView(this._uiVisualizer, "EditUUTView", EditUUTVM, this.View, this.MyWindow);
            if (result.HasValue && result.Value)
            {
                // A missing resolution only raises a warning, and the unit is still added below.
                if (!EditUUTVM.UUT.Resolution.HasValue)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                }
                if (!EditUUTVM.IsBatchMode)
                {
                    this.AddUUTPanel(EditUUTVM.UUT);
                }
                else
                {
                    // In batch mode a null or empty list adds nothing and ends the method.
                    if (EditUUTVM.BatchUUTList == null || EditUUTVM.BatchUUTList.Count <= 0)
                        return;

                    foreach (UUT batchUut in EditUUTVM.BatchUUTList)
                    {
                        this.AddUUTPanel(batchUut);
                    }
                }
            }

        }
        #endregion
        /// <summary>
        /// Add a uut test panel
        /// </summary>
        /// <param name="uut"></param>
        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            // Uses the same panel type as CreateUUTTestPanel, but also appends it to the shared
            // panel collection.
            SensorORTransmitterTestPanelViewModel panel = new SensorORTransmitterTestPanelViewModel(uut, base.TestConfiguration, this);
            base.UUTTestPanels.Add(panel);
        }

        /// <summary>
        /// Judge if the combination of the uut information is valid
        /// </summary>
        /// <returns>If it is valid</returns>
        public override bool ValidUUTInfo()
        {
            // This type adds no checks beyond those in the base class.
            if (!base.ValidUUTInfo()) { return false; }



            return true;
        }

        /// <summary>
        /// Set multimeter measure gear
        /// </summary>
        /// <param name="uutInfo">UUTInformation configuration</param>
        /// <returns>If Measure gear setting success</returns>
        public override bool SetMultimeterGear(UUTBaseInfo uutInfo)
        {
            // The gear stays null unless the unit is a loop gauge with a matching unit. Examples:
            // mA gives I100mA, Volts gives U50V and Millvolts gives U100mV. Any other case passes
            // null to SetMeasureGear.
            MeasuringGearBase measureGear = null;
            // This is an as cast, so a device that is not an IMultimeter yields null here.
            IMultimeter multimeter = this.WorkingMultimeter.CommInstance as IMultimeter;
            if (uutInfo is LOOPSensorsTransmittersGaugeInfo)
            {
                LOOPSensorsTransmittersGaugeInfo loopUUT = uutInfo as LOOPSensorsTransmittersGaugeInfo;
                if (loopUUT.TransMitterUnit == ElectricSignalUnit.mA)
                    measureGear = CurrentMeasuringGear.I100mA;
                else if (loopUUT.TransMitterUnit == ElectricSignalUnit.Volts)
                    measureGear = VoltageMeasuringGear.U50V;
                else if (loopUUT.TransMitterUnit == ElectricSignalUnit.Millvolts)
                    measureGear = VoltageMeasuringGear.U100mV;
            }
            // Stored readings are cleared before the range changes, so values taken on the old
            // gear are not mixed with new ones.
            this.MultimeterValueCollection.Clear();

            return multimeter.SetMeasureGear(measureGear);
        }
        #endregion
    }
}
