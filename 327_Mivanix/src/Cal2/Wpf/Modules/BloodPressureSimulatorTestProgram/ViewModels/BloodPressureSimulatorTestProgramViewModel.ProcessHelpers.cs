/*
 * Supplies the blocking helper steps that the blood pressure simulator test flow runs between set
 * points, plus a hook after the calibration record is saved. JudgingStability rebuilds
 * controlStabilityCollector with a window sized from the pulse rate and the station's stable
 * sample period. It then polls every 100 ms through HighSlewrateStableCondition or
 * LowSlewrateStableCondition, which both read that shared collector. OpenStepPrompt speaks a
 * message, shows a prompt and spins until the prompt is closed or the program stops, while
 * SpeakInformation plays its sound and speech on its own thread so the caller does not wait. The
 * other helpers record manual range verdicts, clamp target pressures to the first unit's range,
 * choose which items run on a retest and switch every panel's tab.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Cal2.Core.Extensions;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Converters;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT;
using Cal2.Device.Interfaces.Pressure;
using Cal2.MetrologyBase;
using Cal2.UserPlugs.UserPlugsBase.Mvvm;
using Cal2.Metro;

namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.ViewModels
{
    public partial class BloodPressureSimulatorTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Runs the base build-and-save first, then clears the retest flag on every station panel
        /// so the next run is not treated as a retest; the base result is returned unchanged.
        /// </summary>
        public override bool BuildAndSaveCalibrationRecord(ObservableCollection<UUTTestPanelViewModelBase> uutTestPanels, bool isOnlyBuild, bool isNormalFinish = false)
        {
            var result = base.BuildAndSaveCalibrationRecord(uutTestPanels, isOnlyBuild, isNormalFinish);
            TestProgramStations?.ForEach(station => station.UUTPanel.IsRetest = false);
            // The multiple-item recalibration option is offered only when the first panel holds
            // both test data and a calibration record; with no panels it is hidden.
            IsShowReCalibrationOfMultipleTestItem = UUTTestPanels != null && UUTTestPanels.Count > 0 && UUTTestPanels[0].UUTTestData != null && UUTTestPanels[0].CalRecord != null;
            return result;
        }

        #region 需要调用的函数
        /// <summary>
        /// Returns false if the program is stopping or stopped while the prompt is open, and leaves
        /// IsPauseCalibration as it was; returns true, with IsPauseCalibration set, once
        /// IsShowStepPromptInfo is cleared.
        /// </summary>
        bool OpenStepPrompt(string msgContent, string speakMsg)
        {
            SpeakInformation(speakMsg);
            DispatcherInvoke(new Action(() =>
            {
                IsPauseCalibration = false;
                IsShowStepPromptInfo = true;
                StepPromptInfo = msgContent;
            }));
            // Polls without any delay; nothing in this loop clears IsShowStepPromptInfo or changes
            // ProgramStatus, so it ends only when another thread changes one of them.
            while (true)
            {
                if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                {
                    return false;
                }
                if (!IsShowStepPromptInfo)
                {
                    break;
                }
            }
            IsPauseCalibration = true;
            return true;
        }

        /// <summary>
        /// For each panel, marks the range set point at CurrentControlTestItemSetPointIndex as
        /// manually judged and passed, then hides the manual-judgement prompt.
        /// </summary>
        private void SetSimulateBloodPressureRangePassResult()
        {
            for (var i = 0; i < UUTTestPanels.Count; i++)
            {
                var rangeSetPointData = (UUTTestPanels[i].UUTTestData as JJF1626_2017_TestData)?.RangeSetPointData;
                rangeSetPointData[CurrentControlTestItemSetPointIndex].IsResultManuallyDetermined = true;
                rangeSetPointData[CurrentControlTestItemSetPointIndex].Passed = true;
            }
            IsShowManuallyDeterminedSimulateBloodPressureRangeResult = false;
        }

        /// <summary>
        /// Same as the pass case, but records the current range set point as failed.
        /// </summary>
        private void SetSimulateBloodPressureRangeUnPassResult()
        {
            for (var i = 0; i < UUTTestPanels.Count; i++)
            {
                var rangeSetPointData = (UUTTestPanels[i].UUTTestData as JJF1626_2017_TestData)?.RangeSetPointData;
                rangeSetPointData[CurrentControlTestItemSetPointIndex].IsResultManuallyDetermined = true;
                rangeSetPointData[CurrentControlTestItemSetPointIndex].Passed = false;
            }
            IsShowManuallyDeterminedSimulateBloodPressureRangeResult = false;
        }

        /// <summary>
        /// 获取稳定当前目标值
        /// </summary>
        /// <param name="pulseRate"></param>
        /// <param name="targetPressure"></param>
        /// <param name="isHighSlewrate"></param>
        /// <param name="isPressureUp"></param>
        /// <param name="isMonitorCollectingDataStates"></param>
        /// <returns></returns>
        bool JudgingStability(double pulseRate, double targetPressure, bool isHighSlewrate, bool isPressureUp = true, bool isMonitorCollectingDataStates = true)
        {
            // The stability window lasts samplePeriodOfStable pulse periods: 60 bpm with a period
            // of 3 gives (60/60)*3 = 3 s, and 80 bpm with a period of 4 also gives 0.75*4 = 3 s. A
            // zero pulseRate makes the interval infinite, and TimeSpan.FromSeconds then throws.
            var samplePeriodOfStable = (StationSetting as BloodPressureSimulatorStationModeConfigViewModel).SamplePeriodOfStable;
            var serpentineInterval = (60 / pulseRate) * samplePeriodOfStable;
            controlStabilityCollector = new TimeSeriesDataCollector(TimeSpan.FromSeconds(serpentineInterval));

            bool result = false;

            // Stopping returns false. Pausing, point navigation, or data collection while
            // monitored leaves the loop early and still returns true, so true means the wait ended
            // without a stop, not that the pressure settled.
            do
            {
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }
                if (ProgramStatus == TestProgramStatus.Pausing ||
                    ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                    ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                    ProgramStatus == TestProgramStatus.CalNextPoint ||
                    (ProgramStatus == TestProgramStatus.CollectingData && isMonitorCollectingDataStates))
                {
                    break;
                }

                Thread.Sleep(100);
                result = isHighSlewrate ? HighSlewrateStableCondition(targetPressure) : LowSlewrateStableCondition(targetPressure, isPressureUp);
                if (result)
                {
                    // After a stable reading it waits a further 2 s before the loop ends and the
                    // method returns.
                    Thread.Sleep(2000);
                }
            } while (!result);

            return true;
        }

        /// <summary>
        /// 判定稳定状态
        /// </summary>
        /// <returns></returns>
        bool HighSlewrateStableCondition(double targetPressure)
        {
            bool isStable = false;
            Pressure onepmmhg = new Pressure(1.0, PressureUnit.mmHg.ToString());
            var onePMmhg = Pressure.ConvertTo(onepmmhg, DUTUnit).P;
            // Stable only when the collector window is full and its average lies within 1 mmHg
            // (converted to DUTUnit) of the target on either side; in mmHg a target of 120 accepts
            // averages from 119 to 121.
            isStable = controlStabilityCollector.IsFull() && Math.Abs(controlStabilityCollector.Average - targetPressure) <= onePMmhg;


            return isStable;
        }

        /// <summary>
        /// 判定稳定状态
        /// </summary>
        /// <param name="targetPressure"></param>
        /// <param name="isPressureUp"></param>
        /// <returns></returns>
        bool LowSlewrateStableCondition(double targetPressure, bool isPressureUp)
        {
            bool isStable = false;
            // A zero or negative target counts as reached once the full window averages no more
            // than 1 mmHg, expressed in DUTUnit.
            if (targetPressure <= 0)
            {
                Pressure onepmmhg = new Pressure(1.0, PressureUnit.mmHg.ToString());
                var oneP = Pressure.ConvertTo(onepmmhg, DUTUnit).P;
                isStable = controlStabilityCollector.IsFull() && controlStabilityCollector.Average <= oneP;
            }
            else
            {
                // Otherwise the target only has to be reached from the approach side: when rising
                // to 150, any average of 150 or more passes; when falling to 150, any average of
                // 150 or less passes.
                isStable = controlStabilityCollector.IsFull() && (isPressureUp ? controlStabilityCollector.Average >= targetPressure : controlStabilityCollector.Average <= targetPressure);
            }

            return isStable;
        }

        /// <summary>
        /// Shifts the point by setPointOffect times multiplier and clamps the result on the side it
        /// moves toward, using the first panel's range. For example, 100 + 20*2 = 140, which is cut
        /// to 120 if Range.Up is 120. The opposite bound is not checked.
        /// </summary>
        public double GetTargetPressure(double point, double setPointOffect, int multiplier, bool isAddition)
        {
            BloodPressureSimulatorInfo info = this.UUTTestPanels[0].UUTInfo as BloodPressureSimulatorInfo;
            double result = double.NaN;
            if (isAddition)
            {
                result = point + setPointOffect * multiplier;
                if (result > info.Range.Up.P)
                {
                    result = info.Range.Up.P;
                }
            }
            else
            {
                result = point - setPointOffect * multiplier;
                if (result < info.Range.Down.P)
                {
                    result = info.Range.Down.P;
                }
            }

            return result;
        }

        #region 辅助类函数方法
        /// <summary>
        /// 语音提示
        /// </summary>
        /// <param name="msgContent"></param>
        void SpeakInformation(string msgContent)
        {
            // Runs on a new thread so the caller returns at once. The message sound is started on
            // the UI dispatcher if its file exists, and the text is spoken after 2 s so that
            // speech follows the sound.
            Thread tp = new Thread(new ThreadStart(() =>
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(msgContent);

                DispatcherBeginInvoke(new Action(() =>
                {
                    if (File.Exists(Cal2FileSystem.Instance.MessageSoundFile))
                    {
                        AudioHelper.PlayMusic(Cal2FileSystem.Instance.MessageSoundFile);
                    }
                }));
                Thread.Sleep(2000);
                ACalSpeechHelper.Instance.StartInstantSpeak(sb.ToString(), true, 80, 1);
            }));
            tp.Start();
        }

        bool GetTestItemTestStatus(bool isReset, TestItemCalibrationPointSettings testItemSetting)
        {
            if (isReset)
            {
                // On a retest, the user's check box for this test item decides; an item absent
                // from ReTestTestItems is skipped.
                var testitem = ReTestTestItems.FirstOrDefault(item => item.TestItemID == testItemSetting.TestItemID);
                return testitem?.IsChecked ?? false;
            }
            else
            {
                // On a normal run, the item is tested when its settings show it.
                return testItemSetting.IsShowTestItem;
            }
        }
        #endregion


        /// <summary>
        /// 切换实物视图到TAB1视图
        /// </summary>
        void ChangeUUTPanelViewStatus_MainSubject()
        {
            // The foreach casts every panel to BloodPressureSimulatorTestPanelViewModel, so any
            // other panel type throws InvalidCastException; the same holds for the other tab
            // helpers.
            foreach (BloodPressureSimulatorTestPanelViewModel uutPanel in UUTTestPanels)
            {
                uutPanel.SelectTabIndex = 0;
            }
        }

        /// <summary>
        /// 切换实物视图到TAB2视图
        /// </summary>
        void ChangeUUTPanelViewStatus_PulseRateMainSubject()
        {
            foreach (BloodPressureSimulatorTestPanelViewModel uutPanel in UUTTestPanels)
            {
                uutPanel.SelectTabIndex = 1;
            }
        }

        /// <summary>
        /// 切换到实物视图到TAB3视图
        /// </summary>
        void ChangeUUTPanelViewStatus_PulseRate()
        {
            foreach (BloodPressureSimulatorTestPanelViewModel uutPanel in UUTTestPanels)
            {
                uutPanel.SelectTabIndex = 2;
            }
        }

        /// <summary>
        /// 是否打开漏气检查试验
        /// </summary>
        void ChangeUUTPanelViewStatus_AirTightness()
        {
            foreach (BloodPressureSimulatorTestPanelViewModel uutPanel in UUTTestPanels)
            {
                // Index 4 is the air-tightness tab; none of these helpers selects index 3.
                uutPanel.SelectTabIndex = 4;
            }
        }

        /// <summary>
        /// 设置漏气稳定性的计时时间
        /// </summary>
        /// <param name="time"></param>
        void SetAirTightnessStableDurationDisplay(string time)
        {
            this.AirTightnessStableDurationDisplay = time;
        }

        /// <summary>
        /// 显示漏气测试时间
        /// </summary>
        /// <param name="time"></param>
        void SetAirTightnessTestDurationDisplay(string time)
        {
            this.AirTightnessTestDurationDisplay = time;
        }
        #endregion
    }

}
