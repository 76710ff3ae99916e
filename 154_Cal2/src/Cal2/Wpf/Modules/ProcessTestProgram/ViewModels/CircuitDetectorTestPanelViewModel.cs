/*
 * Runs calibration data collection for a single circuit detector within a multichannel process
 * test program, storing readings in a Pro_JJF1171_2007_TestData grid indexed by set point, channel
 * and cycle. AutoCollectData sets the multimeter, drives the source and presets the display value.
 * It then waits for manual collection and writes the reading into the ascending or descending slot
 * of the current cell. NextCalPoint instead parses the text the user typed into that slot. The
 * initialise methods build the grid from the loaded calibration profile, filtering calibration
 * items by the UUT's service condition, and OnStoppingCalibration clears every collecting flag in
 * it.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.UUT;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Process;
using System.Windows;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using System.Threading;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    public class CircuitDetectorTestPanelViewModel : ProcessUUTTestPanelViewModelBase
    {
        /// <summary>
        /// One-based channel number: the collection methods read ChannelDataList[ChannelIndex - 1],
        /// so the default of -1 must be replaced by 1 or more before collecting; for example,
        /// ChannelIndex 2 selects ChannelDataList[1].
        /// </summary>
        public int ChannelIndex
        {
            get { return _ChannelIndex; }
            set { SetPropertyValue(ref _ChannelIndex, value, "ChannelIndex"); }
        }
        private int _ChannelIndex = -1;

        public CircuitDetectorTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, ProcessTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
        }

        /// <summary>
        /// 开始自动校准
        /// </summary>
        public override void AutoCollectData()
        {
            // If the multimeter gear cannot be set, collection is abandoned before any status or
            // data is touched.
            if (!PROTestProgramViewModel.SetMultimeterGear(this.UUTInfo))
                return;
            Pro_CircuitDetectorCalibrationProfile profile = PROTestProgramViewModel.CalibrationProfile as Pro_CircuitDetectorCalibrationProfile;

            // The target cell is chosen by point, channel and cycle, and CycleIndex is one-based
            // like ChannelIndex.
            var spdata = (UUTTestData as Pro_JJF1171_2007_TestData).SetPointDatas[this.PointIndex].ChannelDataList[ChannelIndex - 1].GetSetPointData(CycleIndex - 1);

            Pro_CircuitDetectorInfo gaugeInfo = UUTInfo as Pro_CircuitDetectorInfo;

            double pointValue = PROTestProgramViewModel.CurrentSetPoint.SetPoint;

            bool isAsc = CurrentTestStroke == TestStroke.Asc;

            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
            // The source is driven to the current set point before the expected value is shown or
            // set.
            PROTestProgramViewModel.AutoControlSourceOutput(this.UUTInfo, PROTestProgramViewModel.CurrentSetPoint);
            // In converse calibration the set point goes to the manually controlled process value;
            // otherwise it seeds the UUT display value and unit.
            if (profile.IsConverselyCalibration)
            {
                PROTestProgramViewModel.ManualControlProcessValue = pointValue;
            }
            else
            {
                // A descending stroke starts from the ascending reading when one exists (not NaN).
                // For example, with set point 10 and ascending reading 10.02, the display starts
                // at 10.02; with no ascending reading it starts at 10.
                if (isAsc)
                    UUTDisplayValue = pointValue;
                else if (!double.IsNaN(spdata.AscUUTValue))
                    UUTDisplayValue = spdata.AscUUTValue;
                else
                    UUTDisplayValue = pointValue;
                UUTDisplayUnit = gaugeInfo.InputSignalUnit.ToString();
            }

            // These flags mark which stroke of this cell is being collected and are cleared again
            // once the value has been stored.
            spdata.IsAscCollecting = isAsc;
            spdata.IsDescCollecting = !isAsc;
            // The reading is stored only after this wait returns.
            WaitForManualDataCollection();
            // The reading is written to the cell through DispatcherInvoke.
            DispatcherInvoke(() =>
            {
                if (profile.IsConverselyCalibration)
                {
                    // Converse calibration records the real output source value if one is present
                    // and non-empty, and otherwise falls back to the set point itself.
                    if (PROTestProgramViewModel.RealOutputSource != null && !PROTestProgramViewModel.RealOutputSource.IsEmpty())
                    {
                         if (CurrentTestStroke == TestStroke.Asc)
                            spdata.AscUUTValue = PROTestProgramViewModel.RealOutputSource.Value;
                         else
                             spdata.DescUUTValue = PROTestProgramViewModel.RealOutputSource.Value;
                    }
                    else
                    {
                        if (CurrentTestStroke == TestStroke.Asc)
                            spdata.AscUUTValue = pointValue;
                        else
                            spdata.DescUUTValue = pointValue;
                    }
                }
                else
                {
                    // Normal calibration records the current display value into the slot for the
                    // active stroke.
                    if (CurrentTestStroke == TestStroke.Asc)
                        spdata.AscUUTValue = UUTDisplayValue;
                    else
                        spdata.DescUUTValue = UUTDisplayValue;
                }
            });
            // Raised after the write so that bindings on UUTTestData pick up the new cell value.
            RaisePropertyChanged("UUTTestData");

            spdata.IsAscCollecting = spdata.IsDescCollecting = false;
            IsOnceCollectionFinished = false;
        }

        /// <summary>
        /// 保存示值并转到下一个校准点
        /// </summary>
        public override void NextCalPoint()
        {
            // The typed text for the active stroke is parsed. On failure, for example with "1.5a",
            // the method returns, leaving the numeric value, the display and
            // IsClickSaveValueCommand unchanged.
            double d = 0;
            var spdata = (UUTTestData as Pro_JJF1171_2007_TestData).SetPointDatas[this.PointIndex].ChannelDataList[ChannelIndex - 1].GetSetPointData(CycleIndex - 1);
            if (CurrentTestStroke == TestStroke.Asc)
            {
                if (!double.TryParse(spdata.AscUUTValueStr, out d))
                    return;
                spdata.AscUUTValue = d;
            }
            else
            {
                if (!double.TryParse(spdata.DescUUTValueStr, out d))
                    return;
                spdata.DescUUTValue = d;
            }
            UUTDisplayValue = d;
            IsClickSaveValueCommand = true;
        }

        public override void OnStoppingCalibration()
        {
            try
            {
                // The auto-calibration thread is aborted only if it exists and has not stopped,
                // and then all calibration status flags are reset.
                if (autoCalibrationThread != null && autoCalibrationThread.ThreadState != ThreadState.Stopped)
                    autoCalibrationThread.Abort();
                CanStartAutoCalibration = false;
                IsCalibrating = IsCollecting = IsOnceCollectionFinished = IsShowDisplayValueCollentionPanel = false;
                if (UUTTestData != null)
                {
                    var tData = UUTTestData as Pro_JJF1171_2007_TestData;
                    if (tData != null && tData.SetPointDatas != null)
                    {
                        // Collecting flags are cleared on every set point data of every channel,
                        // and set points without a channel list are skipped.
                        foreach (var sp in tData.SetPointDatas)
                        {
                            if (sp.ChannelDataList == null)
                                continue;
                            sp.ChannelDataList.ToList().ForEach(t =>
                                {
                                    t.SetPointDataList.ToList().ForEach(s =>
                                        {
                                            s.IsAscCollecting = s.IsDescCollecting = false;
                                        });

                                });
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Test data is rebuilt only when a calibration profile is loaded, using the global
        /// pressure transmitter accuracy, and only calibration items matching the UUT's service
        /// condition are loaded.
        /// </summary>
        public override void InitializeTestData()
        {
            if (PROTestProgramViewModel.CalibrationProfile != null)
            {
                Pro_CircuitDetectorInfo pGaugeInfo = this.UUTInfo as Pro_CircuitDetectorInfo;

                this.UUTTestData = new Pro_JJF1171_2007_TestData((this.UUTInfo as Pro_CircuitDetectorInfo), (PROTestProgramViewModel.CalibrationProfile as Pro_CircuitDetectorCalibrationProfile), GlobalParam.Instance.PressureTransmitter.Accuracy);
                UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
            }
        }

        /// <summary>
        /// Saved record data is reused when present, with as-left preferred over as-found;
        /// otherwise a fresh grid is built. In both cases UUTInfo and the filtered calibration
        /// items are set afterwards.
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            Pro_CircuitDetectorInfo pGaugeInfo = this.UUTInfo as Pro_CircuitDetectorInfo;
            if (CalRecord == null || (CalRecord.AsLeftData == null && CalRecord.AsFoundData == null))
            {
                this.OtherItemTestData = new Pro_JJF1171_2007_TestData((this.UUTInfo as Pro_CircuitDetectorInfo), (PROTestProgramViewModel.CalibrationProfile as Pro_CircuitDetectorCalibrationProfile), GlobalParam.Instance.PressureTransmitter.Accuracy);
            }
            else
            {
                if (CalRecord.AsLeftData != null)
                    this.OtherItemTestData = CalRecord.AsLeftData;
                else
                    this.OtherItemTestData = CalRecord.AsFoundData;
            }
            OtherItemTestData.UUTInfo = pGaugeInfo;
            OtherItemTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
        }

        /// <summary>
        /// 修改被测对象信息
        /// </summary>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            // The current info is rebuilt from its BuildInfo output and converted to a UUT for the
            // edit dialog. The existing calibration profile data is carried over so the dialog
            // keeps it.
            Pro_CircuitDetectorInfo editUUT = Pro_CircuitDetectorInfo.LoadUUTInfo(this.UUTInfo.BuildInfo()) as Pro_CircuitDetectorInfo;
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(editUUT.BuildInfo());
            var uut = (_tempUUTBaseInfo as Pro_CircuitDetectorInfo).ConvertToUUT();
            if (this.UUTInfo.UUT != null)
                uut.CalProfileData = this.UUTInfo.UUT.CalProfileData;
            EditUUTViewModel vm = new EditUUTViewModel(uut, null, this.TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false
            };
            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, PROTestProgramViewModel.View, PROTestProgramViewModel.MyWindow);
            // On OK, dialogResult is set to true even if the edited UUT cannot be turned back into
            // a Pro_CircuitDetectorInfo. In that case UUTInfo and its input unit stay unchanged.
            if (result == true)
            {
                dialogResult = true;
                editUUT = Pro_CircuitDetectorInfo.CreateInstance(uut) as Pro_CircuitDetectorInfo;
                if (editUUT != null)
                {
                    this.UUTInfo = editUUT;
                    SetUUTInputElectricUnit(UUTInfo);
                }
            }
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        public override void SetDefaultValue()
        {
            // Padding happens only when the test data is a Pro_JJF1171_2007_TestData; any other
            // type, or null, leaves it untouched.
            if (UUTTestData != null)
            {
                var pgData = UUTTestData as Pro_JJF1171_2007_TestData;
                if (pgData != null)
                {
                    pgData.PaddingTestData();
                }
            }
        }

    }
}
