/*
 * Acts as the test panel for one temperature transmitter under test in a process calibration
 * program. It builds the transmitter's test data from the calibration profile and runs an
 * automatic calibration: for each cycle, the source is driven to every profile point going up and
 * then coming back down, and readings are collected at each point. It shares state with the parent
 * program view model, including CurrentSetPoint, CycleIndex, ProgramStatus and every panel's
 * CanStartAutoCalibration flag. The automatic run reads UUTTestData as transmitter test data, so
 * InitializeTestData is expected to have created it first. Stopping aborts the worker thread and
 * clears all collecting flags.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    public class TemperatureTransmitter2025TestPanelViewModel : ProcessUUTTestPanelViewModelBase
    {
        /// <summary>
        /// Point shown in the display-value panel; during an automatic run it is set to the same
        /// source entry as SelectedSourceProcessData.
        /// </summary>
        private Pro_SetPointData_Base _SelectedDisplaySourceProcessData;
        public Pro_SetPointData_Base SelectedDisplaySourceProcessData
        {
            get { return _SelectedDisplaySourceProcessData; }
            set
            {
                SetPropertyValue(ref _SelectedDisplaySourceProcessData, value, "SelectedDisplaySourceProcessData");
            }
        }

        #region Constructors

        public TemperatureTransmitter2025TestPanelViewModel(UUTBaseInfo uutInfo,
          TestProgramConfiguration testConfig, ProcessTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            // Only temperature gauge info supplies an output signal unit; for any other info type,
            // OutputUnitString keeps whatever the base constructor left.
            if (this.UUTInfo is Pro_TemperatureGaugeInfoBase)
            {
                var info = this.UUTInfo as Pro_TemperatureGaugeInfoBase;
                this.OutputUnitString = info.OutputSignalUnit.Name;
            }
        }

        #endregion


        public override void OnStoppingCalibration()
        {
            // Any exception raised while tearing down is swallowed, so stopping never passes a
            // failure back to the caller.
            try
            {
                if (autoCalibrationThread != null && autoCalibrationThread.ThreadState != ThreadState.Stopped)
                    autoCalibrationThread.Abort();

                // Resets the panel flags before clearing per-point flags, so the panel leaves the
                // collecting state even if test data is missing.
                this.CanStartAutoCalibration = false;
                this.IsCollecting = this.IsCalibrating = false;
                this.IsOnceCollectionFinished = false;

                Pro_Transmitter_TestData t = this.UUTTestData as Pro_Transmitter_TestData;
                if (t != null)
                {
                    if (t.SourceProcessData != null)
                    {
                        foreach (var sourcePoint in t.SourceProcessData)
                        {
                            if (sourcePoint.SetPointDataList == null)
                                continue;

                            // Clears both the ascending and descending collecting flags on each
                            // point, so no row stays marked as collecting after a stop.
                            sourcePoint.SetPointDataList.ToList().ForEach(l => { l.IsAscCollecting = l.IsDescCollecting = false; });
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 自动校准
        /// </summary>
        public override void AutoCalibration()
        {
            // HART transmitters need a fieldbus connection through the working multimeter. If the
            // meter has no fieldbus interface or the connection fails, a message is shown on the
            // UI thread and the run ends before any state changes. With no working multimeter,
            // this check is skipped.
            if (this.UUTInfo.SubUUTType.UUTTypeID == SubUUTTypeConstant.PROCESS_TRANSMITTER_HART)
            {
                if (this.PROTestProgramViewModel.WorkingMultimeter != null)
                {
                    var fieldbusTransmitter = this.PROTestProgramViewModel.WorkingMultimeter.CommInstance as IFieldbusTransmitter;
                    if (fieldbusTransmitter == null)
                    {
                        this.DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_CANTCHECKHARTTRANS"));
                        });
                        return;
                    }

                    var status = fieldbusTransmitter.ConnectTransmitter(
                        SubUUTTypeConstant.PROCESS_TRANSMITTER_HART, false, null);
                    if (!status)
                    {
                        this.DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_NOTRANS"));
                        });
                        return;
                    }
                }
            }

            // If the multimeter range cannot be set for this UUT, the run ends before any
            // calibration flags are touched.
            if (!this.PROTestProgramViewModel.SetMultimeterGear(this.UUTInfo))
                return;

            this.IsCalibrating = true;
            this.IsCalibrationFinished = false;
            // All is used as a loop here; the lambda always returns true, so every panel is
            // visited and automatic start is disabled on all of them while this run is active.
            this.PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                (t as ProcessUUTTestPanelViewModelBase).CanStartAutoCalibration = false;
                return true;
            });

            Pro_TransmittersCalibrationProfile calProfile = this.PROTestProgramViewModel.CalibrationProfile as Pro_TransmittersCalibrationProfile;
            // The display-value panel is shown only when the profile checks display values, and it
            // is hidden again after the run.
            this.IsShowDisplayValueCollentionPanel = calProfile.IsCheckDisplayValue;

            //去/归路校验 
            TestStroke[] testStrokeItems = new[] { TestStroke.Asc, TestStroke.Desc };

            for (int i = 0; i < calProfile.Cycles; i++)
            {
                this.PROTestProgramViewModel.ButtonEvent();
                // The cycle index is 1-based for display and is stored on both the parent and this
                // panel.
                this.PROTestProgramViewModel.CycleIndex = this.CycleIndex = i + 1;
                // A value of -1 means no point is selected before the first stroke begins.
                this.PointIndex = -1;
                foreach (TestStroke nextStroke in testStrokeItems)
                {
                    CurrentTestStroke = nextStroke;
                    int index = 0;
                    // The start index sits one step outside the list so the first increment or
                    // decrement lands on a valid point. With 3 points, Asc visits 0, 1, 2 and Desc
                    // visits 2, 1, 0, so the end point is collected in both strokes of every
                    // cycle.
                    int pointIndex = -1;//正序i=-1，逆序i=Count
                    if (nextStroke == TestStroke.Desc)
                    {
                        pointIndex = calProfile.Points.Count;
                    }
                    while (++index <= calProfile.Points.Count)
                    {
                        if (nextStroke == TestStroke.Asc)
                        {
                            pointIndex++;
                        }
                        else
                        {
                            pointIndex--;
                        }

                        this.PROTestProgramViewModel.CurrentSetPoint = calProfile.Points[pointIndex];
                        this.PointIndex = pointIndex;
                        // The source is driven to the setpoint, then the fixed 1.5 s wait runs
                        // before this point's data is selected and collected.
                        this.PROTestProgramViewModel.AutoControlSourceOutput(this.UUTInfo, this.PROTestProgramViewModel.CurrentSetPoint);
                        //延时1.5秒 采集数据
                        Thread.Sleep(1500);
                        // Source data is indexed by the profile point index, so SourceProcessData
                        // must hold one entry per profile point, in profile order.
                        this.SelectedSourceProcessData = ((this.UUTTestData as Pro_Transmitter_TestData).SourceProcessData)[pointIndex];
                        this.SelectedDisplaySourceProcessData = ((this.UUTTestData as Pro_Transmitter_TestData).SourceProcessData)[pointIndex];
                        this.PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;

                        this.AutoCollectData();

                        // After each point's collection, environment readings are refreshed
                        // against the profile and pending button events are processed.
                        GlobalDAO.GetEnvironmentRealInfo(calProfile);
                        this.PROTestProgramViewModel.ButtonEvent();
                    }
                }
            }

            // Results are calculated once, after all cycles and both strokes have finished, not
            // after each point.
            this.UUTTestData.Calculate();

            this.PROTestProgramViewModel.ProgramStatus = TestProgramStatus.Calibrating;
            this.IsShowDisplayValueCollentionPanel = false;

            this.IsCalibrating = false;
            this.IsCalibrationFinished = true;
            this.PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                var p = t as ProcessUUTTestPanelViewModelBase;
                // Every panel is re-enabled, mirroring the disable step taken at the start of the
                // run.
                p.CanStartAutoCalibration = true;
                return true;
            });
        }

        /// <summary>
        /// 下一点
        /// </summary>
        public override void NextCalPoint()
        {
            // Only sets the save-value flag; no data is written and no point is changed here.
            this.IsClickSaveValueCommand = true;
        }

        /// <summary>
        /// 读取被测表
        /// </summary>
        public void ReadDutElectricy(Pro_Transmitters_SingleCyclePointData spdata)
        {
            // First waits DelayCollectionTimes seconds, then takes CollectionTimes readings into
            // the ascending or descending lists, chosen by IsAsc. The UI is pumped every 100 ms
            // throughout, so buttons and bindings stay live during the waits.
            this.IsOnceCollectionFinished = false;

            Pro_TransmittersCalibrationProfile prof = this.TestConfiguration.Profile as Pro_TransmittersCalibrationProfile;
            bool IsCheckDisplayValue = this.PROTestProgramViewModel.IsCheckDisplayValue;
            this.IsCollecting = true;

            //延时
            int delaytimes = (int)(prof.DelayCollectionTimes * 1000);
            // For example, a delay of 2.5 becomes 2500 ms, and the cast truncates any fraction of
            // a millisecond.
            DateTime start = DateTime.Now;
            while ((DateTime.Now - start).TotalMilliseconds < delaytimes)
            {
                this.PROTestProgramViewModel.ButtonEvent();
                Thread.Sleep(100);
                DispatcherHelper.DoEvents();
            }

            int index = 0;
            ProcessSetPointDataValue UUTCollectData = null;
            ProcessSetPointDataValue UUTDisplayCollectData = null;
            // A do-while always takes at least one reading, even when CollectionTimes is zero or
            // negative. The collected-data lists need at least max(CollectionTimes, 1) entries for
            // the indexing to stay in range.
            do
            {
                if (this.IsAsc)
                {
                    UUTCollectData = spdata.AscUUTCollectedDatas[index];
                    if (IsCheckDisplayValue)
                        UUTDisplayCollectData = spdata.AscUUTDisplayCollectedDatas[index];
                }
                else
                {
                    UUTCollectData = spdata.DescUUTCollectedDatas[index];
                    if (IsCheckDisplayValue)
                        UUTDisplayCollectData = spdata.DescUUTDisplayCollectedDatas[index];
                }
                UUTCollectData.IsEditEnable = true;
                UUTCollectData.IsCollecting = true;
                if (IsCheckDisplayValue)
                {
                    UUTDisplayCollectData.IsEditEnable = true;
                    UUTDisplayCollectData.IsCollecting = true;
                }

                this.PROTestProgramViewModel.ButtonEvent();
                start = DateTime.Now;
                // Each reading waits about one second while pumping the dispatcher, then copies
                // the multimeter's current value.
                while ((DateTime.Now - start).TotalMilliseconds < 1000)
                {
                    Thread.Sleep(100);
                    DispatcherHelper.DoEvents();
                }

                UUTCollectData.Value = this.PROTestProgramViewModel.CurrentMultimeterValue.Value;
                UUTCollectData.IsCollecting = false;

                if (IsCheckDisplayValue)
                {
                    // The display value is typed by the operator. An empty BindingString leaves
                    // Value unchanged, and double.Parse uses the current culture, throwing on text
                    // that is not a number.
                    this.WaitForManualDataCollection();
                    if (!string.IsNullOrEmpty(UUTDisplayCollectData.BindingString))
                        UUTDisplayCollectData.Value = double.Parse(UUTDisplayCollectData.BindingString);
                    UUTDisplayCollectData.IsCollecting = false;
                }

                // The stop check runs after each reading, so a stop leaves the later entries
                // uncollected while IsOnceCollectionFinished is still set to true.
                if (this.PROTestProgramViewModel.ProgramStatus == TestProgramStatus.Stopping ||
                     this.PROTestProgramViewModel.ProgramStatus == TestProgramStatus.Stopped)
                    break;

                index++;
            } while (index < prof.CollectionTimes);

            this.IsCollecting = false;
            this.IsOnceCollectionFinished = true;
        }

        /// <summary>
        /// 初始化被检仪表数据
        /// </summary>
        public override void InitializeTestData()
        {
            // Without a calibration profile, UUTTestData is left as it was.
            if (this.PROTestProgramViewModel.CalibrationProfile != null)
            {
                Pro_TemperatureTransmitterGaugeInfo pGaugeInfo = this.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
                this.UUTTestData = new Pro_Transmitter_TestData(
                    this.UUTInfo as Pro_TemperatureTransmitterGaugeInfo,
                    this.PROTestProgramViewModel.CalibrationProfile as Pro_TransmittersCalibrationProfile,
                    GlobalParam.Instance.PressureTransmitter.Accuracy);
                // Only calibration items whose ServiceCondition matches the gauge's
                // ServiceCondition are passed to the test data.
                if (this.PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList != null)
                    this.UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(
                        this.PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
            }
        }

        public override void InitializeOtherItemTestData()
        {
            Pro_TemperatureTransmitterGaugeInfo pGaugeInfo = this.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
            // Fresh test data is created when there is no record, or when the record has neither
            // as-left nor as-found data. Otherwise as-left data is reused in preference to
            // as-found data. In every case, its UUTInfo is then replaced with the current gauge
            // info.
            if (this.CalRecord == null || (this.CalRecord.AsLeftData == null && this.CalRecord.AsFoundData == null))
            {
                this.OtherItemTestData = new Pro_Transmitter_TestData(pGaugeInfo,
                 this.PROTestProgramViewModel.CalibrationProfile as ProcessCalibrationProfile,
                  GlobalParam.Instance.PressureTransmitter.Accuracy);
            }
            else
            {
                if (CalRecord.AsLeftData != null)
                    OtherItemTestData = CalRecord.AsLeftData;
                else
                    OtherItemTestData = CalRecord.AsFoundData;
            }
            this.OtherItemTestData.UUTInfo = pGaugeInfo;

            if (this.PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList != null)
                this.OtherItemTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(
                    this.PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
        }

        /// <summary>
        /// 编辑仪表基本信息
        /// </summary>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            // UUTInfo is rebuilt from its built info, and that result is rebuilt again into
            // _tempUUTBaseInfo, which is converted into the UUT object that the dialog edits.
            var info = UUTBaseInfo.LoadUUTInfo(this.UUTInfo.BuildInfo())
                              as Pro_TemperatureTransmitterGaugeInfo;

            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(info.BuildInfo());
            var uut = (_tempUUTBaseInfo as
                Pro_TemperatureTransmitterGaugeInfo).ConvertToUUT();
            if (this.UUTInfo.UUT != null)
            {
                // The current UUT's profile data is carried over onto the edited UUT.
                uut.CalProfileData = this.UUTInfo.UUT.CalProfileData;
            }

            var uutVM = new Cal2.Wpf.Modules.UUT.ViewModels.EditUUTViewModel(uut, null, this.TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false
            };

            var dlgRet = ModuleManager.Instance.ShowView(this._uiVisualizer,
                "EditUUTView", uutVM, this.PROTestProgramViewModel.View, this.PROTestProgramViewModel.MyWindow);
            // Only an OK result applies the edit; cancel or a null result leaves UUTInfo
            // unchanged. If the edited UUT does not produce temperature transmitter info,
            // dialogResult is still true but UUTInfo is not replaced.
            if (dlgRet.HasValue && dlgRet.Value)
            {
                dialogResult = true;
                info = UUTBaseInfo.CreateInstance(uut) as Pro_TemperatureTransmitterGaugeInfo;
                if (info != null)
                {
                    this.UUTInfo = info;
                    this.SetUUTInputElectricUnit(this.UUTInfo);
                }
            }
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        public override void SetDefaultValue()
        {
            // Padding is applied only when the test data exists and is transmitter test data; any
            // other type is ignored.
            if (this.UUTTestData != null)
            {
                Pro_Transmitter_TestData tranTestData = this.UUTTestData as Pro_Transmitter_TestData;
                if (tranTestData != null)
                {
                    tranTestData.PaddingTestData();
                }
            }
        }

        /// <summary>
        /// 设置UUT测量数据格式
        /// </summary>
        public override void SetUUTDataFormat()
        {
            Pro_TransmittersCalibrationProfile prof = this.TestConfiguration.Profile as Pro_TransmittersCalibrationProfile;

            // Without a transmitter profile, zero decimals are used.
            int point = 0;
            if (prof != null)
                point = prof.TemperatureDigit;

            string[] formats = { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };
            string[] valueinterval = { "1", "0.1", "0.01", "0.001", "0.0001", "0.00001", "0.000001", "0.0000001" };

            // TemperatureDigit selects both arrays by index and must lie between 0 and 7. For
            // example, 2 gives the format "0.00" and the interval "0.01", which becomes ".01"
            // after the replace.
            this.UUTDataInputInterval = valueinterval[point].Replace("0.", ".");
            this.UUTDataInputFormat = formats[point];
        }
    }
}
