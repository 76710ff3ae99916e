/*
 * Drives value reading for the ISO17025 pressure transmitter test panels and tracks each
 * final-result point's progress flags. AutoReadUUTValue picks its panel list by recognizer
 * generation and asks each panel to read against the current calibration points. SetTestDataStatus
 * and ClearTestDataStatus set and reset the IsCalibrating and
 * completed-in-current-cycle-and-stroke flags, using the shared PointIndex and CurrStroke to
 * decide which points count as done. Station config saving copies power supply settings into the
 * profile before the base save runs. The business type is read from, and written to, one INI key
 * under the calibration config path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;

using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Util;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Selbera.Comm.HartProtocal;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.SetPointData;
using System.Windows;
using Cal2.DomainModel.Calibration.TestData;
using System.Windows.Threading;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Device.Base;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.Modules.PressureTransmitterTestProgram.Views;
using Selbera.Comm.Devices.BeetechBS922;



namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels
{
    public partial class ISO17025_GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {

        /// <summary>
        /// Read a set of data
        /// </summary>
        /// <param name="currentCalPoints"></param>
        public void AutoReadUUTValue(ObservableCollection<CalibrationPointInfo> currentCalPoints)
        {
            // Blocks the calling thread for 200 ms before panels are chosen.
            Thread.Sleep(200);
            // The camera player stays hidden unless the camera-based path below turns it back on.
            IsDisplayCameraPlayer = false;

            List<IInstrumentRecognizer> tdapRecogizerList = null;
            List<UUTTestPanelViewModelBase> testpanelList = null;

            if (IsGen2Recognizer)
            {
                // Gen2 path: readers and panels come from AutoReaderVmList, and entries without a
                // panel are dropped so the loop only sees real panels.
                tdapRecogizerList = AutoReaderVmList.Select(t => t.Reader).ToList();
                testpanelList = AutoReaderVmList.Select(t => t.UUTPanel).Where(t =>t!=null).ToList();
            }
            else
            {
                // Camera path: one recognizer per UUT test panel, taken from its scanned camera,
                // and every panel is read.
                tdapRecogizerList = UUTTestPanels.Select(t => t.ScanedCamera.CameraInstance).ToList();
                testpanelList = UUTTestPanels.ToList();
                IsDisplayCameraPlayer = true;
            }

            // Every panel must be an ISO17025_PressureTransmitterTestPanelViewModel; the as-cast
            // yields null for any other type.
            for (int i = 0; i < testpanelList.Count; i++)
            {
                (testpanelList[i] as ISO17025_PressureTransmitterTestPanelViewModel).AutoReadValue(currentCalPoints);
            }

        }

        /// <summary>
        /// 为测试Panel中的TestData设置检定点状态
        /// </summary>
        /// <param name="uUTTestData"></param>
        /// <param name="currentCalPoints"></param>
        /// <param name="isNegative"></param>
        protected virtual void SetTestDataStatus(TestDataBase uUTTestData, ObservableCollection<CalibrationPointInfo> currentCalPoints, bool isNegative)
        {
            // Only ISO17025_PressureTransmitter_TestData is handled; null or any other type leaves
            // all flags unchanged.
            var td = uUTTestData as ISO17025_PressureTransmitter_TestData;

            if (td != null)
            {
                #region 设置所有配置表中定义的检定点的状态
                if (td != null)
                {
                    if (isNegative)
                    {
                        // The negative branch walks the results from last to first, and its
                        // completed-point comparisons are mirrored against the positive branch.
                        for (int i = td.PressureDataFinalResult.Count - 1; i >= 0; i--)
                        {
                            //配置表中定义的检定点
                            var agedefined = currentCalPoints.FirstOrDefault(t => t.SetPoint == 
                                                                      td.PressureDataFinalResult[i].SetPoint);
                            // A result whose SetPoint matches no configured point by exact
                            // equality is treated as a calibration action point. Only negative
                            // ones are marked done and not calibrating; non-negative ones keep
                            // their flags untouched.
                            if (agedefined == null)//这个检定点为校准动作点
                            {
                                if (td.PressureDataFinalResult[i].SetPoint < 0)//并且检定点的点位为<0
                                {
                                    td.PressureDataFinalResult[i].IsCalibrating = false;
                                    td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                }
                                continue;
                            }

                            // PointIndex indexes PressureDataFinalResult directly, so exactly one
                            // configured point, at most, is flagged as calibrating.
                            if (i == PointIndex)//比较逻辑集中在i == PointIndex
                            {
                                td.PressureDataFinalResult[i].IsCalibrating = true;
                            }
                            else
                            {
                                td.PressureDataFinalResult[i].IsCalibrating = false;
                            }

                            // Negative range example with 5 points and PointIndex 2: Desc marks 3
                            // and 4 completed, Asc marks 0 and 1, and any other stroke marks none.
                            if (this.CurrStroke == TestStroke.Desc)
                            {
                                if (i > PointIndex)
                                {
                                    td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                }
                                else
                                {
                                    td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                }
                            }
                            else if (this.CurrStroke == TestStroke.Asc)
                            {
                                if (i < PointIndex)
                                {
                                    td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                }
                                else
                                {
                                    td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                }
                            }
                            else
                            {
                                td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                            }
                        }
                    }
                    else
                    {
                        // The positive branch walks the results in index order, with the same
                        // matching and action-point handling as the negative branch.
                        for (int i = 0; i < td.PressureDataFinalResult.Count; i++)
                        {
                            //配置表中定义的检定点
                            var agedefined = currentCalPoints.FirstOrDefault(t => t.SetPoint == 
                                                                      td.PressureDataFinalResult[i].SetPoint);
                            if (agedefined == null)//这个检定点为校准动作点
                            {
                                if (td.PressureDataFinalResult[i].SetPoint < 0)//并且检定点的点位为<0
                                {
                                    td.PressureDataFinalResult[i].IsCalibrating = false;
                                    td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                }
                                continue;
                            }

                            if (i == PointIndex)//比较逻辑集中在i == PointIndex
                            {
                                td.PressureDataFinalResult[i].IsCalibrating = true;
                            }
                            else
                            {
                                td.PressureDataFinalResult[i].IsCalibrating = false;
                            }


                            // Positive range example with 5 points and PointIndex 2: Desc marks 0
                            // and 1 completed, Asc marks 3 and 4, and any other stroke marks none.
                            // The point at PointIndex is never completed here.
                            if (this.CurrStroke == TestStroke.Desc)
                            {
                                if (i < PointIndex)
                                {
                                    td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                }
                                else
                                {
                                    td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                }
                            }
                            else if (this.CurrStroke == TestStroke.Asc)
                            {
                                if (i > PointIndex)
                                {
                                    td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                }
                                else
                                {
                                    td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                }
                            }
                            else
                            {
                                td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                            }
                        }

                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// 清空所有测试端口中的测试点阶段状态
        /// </summary>
        protected void ClearTestDataStatus()
        {
            // Walks UUTTestPanels, not AutoReaderVmList, and resets both flags on every final
            // result, including calibration action points. Panels whose test data has another type
            // are skipped.
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                var td = UUTTestPanels[i].UUTTestData as ISO17025_PressureTransmitter_TestData;
                if(td!=null)
                {
                    for(int j=0;j<td.PressureDataFinalResult.Count;j++)
                    {
                        td.PressureDataFinalResult[j].IsCalibrating = false;
                        td.PressureDataFinalResult[j].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                    }
                }

            }
        }

        /// <summary>
        /// 保存标校系统中本机的各个设置,根据每中产品在这个函数中添加自身的保存逻辑
        /// </summary>
        /// <returns></returns>
        protected override void SaveStationConfig()
        {

            // Power supply type and value reach the profile only when a profile exists and both
            // casts succeed. The base save runs in every case, after the copy, so it sees the
            // updated profile.
            PressureTransmitterCalibrationProfile profile = null;
            PressureTransmitterStationModeConfigViewModel view=null;
            if (CalibrationProfile != null && (view = StationSetting as PressureTransmitterStationModeConfigViewModel) != null && (profile = CalibrationProfile as PressureTransmitterCalibrationProfile) != null)
            {
                profile.PowerSupplyType = view.PowerSupplyType;
                profile.PowerSupplyValue = view.PowerSupplyValue;
            }
            base.SaveStationConfig();
        }

        protected override BusinessType GetBusinessType()
        {
            // Reads key Type in section BusinessType of PressureTransmitterCalibrationConfig.ini.
            // A value such as "3" gives BusinessType.Parse(3); an empty, non-numeric or zero value
            // falls back to the base result.
            string tType = INIFile.ReadINIValue(Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "PressureTransmitterCalibrationConfig.ini"),
                "BusinessType", "Type");
            int tID;
            if (!string.IsNullOrEmpty(tType) && int.TryParse(tType, out tID) && tID != 0)
            {
                return BusinessType.Parse(tID);
            }
            else
            {
                return base.GetBusinessType();
            }
        }

        protected override void OnBusinessTypeChecked(object param)
        {
            BusinessType type;
            // Parameters that are not a BusinessType are ignored. Otherwise the base property is
            // set and its TypeID is written to the same INI key GetBusinessType reads, so later
            // reads return this choice unless the ID is zero.
            if (param is BusinessType)
            {
                type = (BusinessType)param;
                base.BusinessType = type;
                INIFile.WriteINIValue(Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "PressureTransmitterCalibrationConfig.ini"),
                    "BusinessType", "Type", base.BusinessType.TypeID.ToString());
            }
        }


        public override bool IsSupportAutoReader()
        {
            // Auto reading is offered only when the station setting enables pressure transmitters.
            if(!SystemStationSetting.EnablePressureTransmitter)
                return false;
            return true;
        }

        #region 验证

        private void StopAfterZeroCheck()
        {
            // Stops whichever run is active: adjustment when IsStartAdjustment is set, calibration
            // otherwise.
            if (IsStartAdjustment)
            {
                StopAdjustment();
            }
            else
            {
                StopCalibration();
            }
        }
        #endregion

        #region 过载

        /// <summary>
        /// 过载响应时间
        /// </summary>
        /// <returns></returns>
        private void StopAfterOverloadCheck()
        {
            // Uses the same choice as StopAfterZeroCheck: adjustment if one is running,
            // calibration otherwise.
            if (IsStartAdjustment)
            {
                StopAdjustment();
            }
            else
            {
                StopCalibration();
            }
        }


        #endregion

        private void ShowFirmwareUpgradeError()
        {
            // Shows the localized firmware-upgrade message followed by WorkingMultimeter's name
            // with sequence number on a new line.
            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DEVICE_PLEASEUPGRADETHEFIRMWAREVERSION") + System.Environment.NewLine + this.WorkingMultimeter.DeviceNameWithSequenceNumber);
        }

        private void ShowMultimeterFirmwareUpgradeError()
        {
            // Produces exactly the same text as ShowFirmwareUpgradeError, including the
            // WorkingMultimeter name.
            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DEVICE_PLEASEUPGRADETHEFIRMWAREVERSION") + System.Environment.NewLine + this.WorkingMultimeter.DeviceNameWithSequenceNumber);
        }

    }
}
