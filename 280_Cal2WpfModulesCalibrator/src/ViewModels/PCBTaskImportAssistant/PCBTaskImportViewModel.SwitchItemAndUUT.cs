/*
 * Copies digital-input test results from a PCB task into calibration data and device records.
 * Switch results fill a temperature switch item's set points and decide each calibration point's
 * control type. The selected task configuration decides which UUT field receives a device number,
 * and the UUT type decides how resolution is stored. ImportDUT fetches an instrument by device ID,
 * converts it with DIInstrumentToUUT, then either saves the result or queues it in the
 * already-existing lists.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using System;
using System.Linq;
using System.Threading.Tasks;
using Selbera.Comm.Devices;
using DIInstruments = Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using DIResults = Selbera.Comm.Devices.ATC.Task.Serialization.DIResults;
using X1os = Cal2.DomainModel.Calibration.SetPointData;
using JJF1632_2017_TestItems = Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Util = Cal2.Util;


namespace Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class PCBTaskImportViewModel : TaskImportBaseViewModel
    {
        #region 导入数据-温度阈值项

        /// <summary>
        /// Fills switching values in place on the test data item; returns without changes if the
        /// item, its set points or the result's contact lists are null.
        /// </summary>
        private void ImportDataToSwitchItem(JJF1632_2017_TemperatureSwitchTestDataItem testDataItem, PCBTestResult result)
        {
            if (testDataItem == null
                || testDataItem.SetPointDatas == null
                || result.DIResult.ResultData.ContactResultPointLists == null)
            {
                return;
            }


            // The loop index is the set point's position, and it is matched against each result
            // point's ProcessIndex, so set points and result groups must share the same ordering.
            for (int spIndex = 0; spIndex < testDataItem.SetPointDatas.Count; spIndex++)
            {
                TemperatureSwitchActionRecoverySetPointData setPointData = testDataItem.SetPointDatas[spIndex];

                if (setPointData == null) continue;

                // The first group holding any point with this ProcessIndex is used for the whole
                // set point.
                DIResults.DIContactResultPointList groupPoints = result.DIResult.ResultData.ContactResultPointLists.FirstOrDefault(t => t.ResultPoints.Any(p => p.ProcessIndex == spIndex));

                // A set point with no result group is skipped; later set points are still filled.
                if (groupPoints == null) continue;

                // Rising values come from Up-direction points whose RepeatIndex equals the slot
                // index; for example, three slots read RepeatIndex 0, 1 and 2. A slot with no
                // matching point keeps its old value.
                if (setPointData.HighSwitchingValue != null)
                {
                    for (int groupIndex = 0; groupIndex < setPointData.HighSwitchingValue.Count; groupIndex++)
                    {
                        DIResults.DIContactResultPoint resultPoint = groupPoints.ResultPoints.FirstOrDefault(t => t.RepeatIndex == groupIndex && t.ProcessDirection == Selbera.Comm.Devices.ATC.Task.Types.ProcessDirection.Up);

                        if (resultPoint != null)
                        {
                            setPointData.HighSwitchingValue[groupIndex].Value = resultPoint.ActionValue;
                        }

                        //结点判定
                        if ((result.DIResult.DUTInstrument as DIInstruments.DIInstrumentSwitch).SwitchType == Selbera.Comm.Devices.ATC.Task.Types.SwitchType.NormalOpen
                            && resultPoint != null && resultPoint.SWState == Selbera.Comm.Devices.ATC.Task.Types.SwitchStatus.OPENED)
                        {
                            (setPointData.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.Low;
                        }

                        // In the rising pass, a normally open switch reading OPENED or a normally
                        // closed switch reading CLOSED marks the point as Low control. Because the
                        // falling pass runs afterwards, a High decision there overwrites this.
                        if ((result.DIResult.DUTInstrument as DIInstruments.DIInstrumentSwitch).SwitchType == Selbera.Comm.Devices.ATC.Task.Types.SwitchType.NormalClose
                            && resultPoint != null && resultPoint.SWState == Selbera.Comm.Devices.ATC.Task.Types.SwitchStatus.CLOSED)
                        {
                            (setPointData.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.Low;
                        }


                    }
                }


                // Falling values take Down-direction points by RepeatIndex in the same way as the
                // rising pass.
                if (setPointData.LowSwitchingValue != null)
                {
                    for (int groupIndex = 0; groupIndex < setPointData.LowSwitchingValue.Count; groupIndex++)
                    {
                        DIResults.DIContactResultPoint resultPoint = groupPoints.ResultPoints.FirstOrDefault(t => t.RepeatIndex == groupIndex && t.ProcessDirection == Selbera.Comm.Devices.ATC.Task.Types.ProcessDirection.Down);

                        if (resultPoint != null)
                        {
                            setPointData.LowSwitchingValue[groupIndex].Value = resultPoint.ActionValue;
                        }

                        //结点判定
                        if ((result.DIResult.DUTInstrument as DIInstruments.DIInstrumentSwitch).SwitchType == Selbera.Comm.Devices.ATC.Task.Types.SwitchType.NormalClose
                            && resultPoint != null && resultPoint.SWState == Selbera.Comm.Devices.ATC.Task.Types.SwitchStatus.CLOSED)
                        {
                            (setPointData.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.High;
                        }

                        // In the falling pass, the same state matches as in the rising pass give
                        // High control instead of Low.
                        if ((result.DIResult.DUTInstrument as DIInstruments.DIInstrumentSwitch).SwitchType == Selbera.Comm.Devices.ATC.Task.Types.SwitchType.NormalOpen
                            && resultPoint != null && resultPoint.SWState == Selbera.Comm.Devices.ATC.Task.Types.SwitchStatus.OPENED)
                        {
                            (setPointData.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.High;
                        }

                    }
                }

            }
        }


        #endregion

        #region 页面展现和导入


        /// <summary>
        /// 设置基础信息并加入校准记录
        /// </summary>
        private void SetUUTBaseInfo(CalibrationRecord calibrationRecord, PCBTestResult atcResult)
        {
            // Uses the one-argument overload, which discards the existing-record flag.
            UUT uut = DIInstrumentToUUT(atcResult.DIResult.DUTInstrument);
            calibrationRecord.UUTInfo = UUTBaseInfo.CreateInstance(uut);
        }


        /// <summary>
        /// Writes the number to exactly one UUT field, chosen from the globally selected task name
        /// setting; any unlisted ID falls back to FactoryNo.
        /// </summary>
        private void SetUUTDeviceNo(string deviceNo, ref UUT uut)
        {
            int activityTestTaskConfigID = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;

            switch (activityTestTaskConfigID)
            {
                case (int)TaskNameNo.No10:
                    uut.ConsignationNo = deviceNo;
                    break;
                case (int)TaskNameNo.No30:
                    uut.SampleNo = deviceNo;
                    break;
                case (int)TaskNameNo.No40:
                    uut.ReserveNoOne = deviceNo;
                    break;
                case (int)TaskNameNo.No50:
                    uut.ReserveNoTwo = deviceNo;
                    break;
                // Covers every ID not listed above.
                default:
                    uut.FactoryNo = deviceNo;
                    break;
            }
        }



        /// <summary>
        /// 设置分辨率
        /// </summary>
        private void SetUUTResolution(DIInstruments.DIInstrument dIInstrument, ref UUT uut)
        {
            // Types that are not TC, not RTD and not 220010 copy the instrument resolution
            // unchanged.
            if (!uut.CurrentUUTType.IsTC() && !uut.CurrentUUTType.IsRTD() && uut.CurrentUUTType.UUTTypeID != 220010)
            {
                uut.Resolution = dIInstrument.Resolution;
            }
            else
            {
                // Stores one more digit than the resolution carries, with 3 as the minimum; if
                // GetDataDigits yields 1, the sum 2 is raised to 3.
                uut.Resolution2 = Util.DecimalDigitsRound.GetDataDigits(dIInstrument.Resolution) + 1;
                if (uut.Resolution2 < 3) uut.Resolution2 = 3;

                // An existing Resolution is kept; only a missing one gets the default of 2.
                if (uut.Resolution == null)
                {
                    uut.Resolution = 2;
                }
            }
        }



        #endregion

        /// <summary>
        /// Returns Failed, AlreadyExisting or Success.
        /// </summary>
        private ImportResultType ImportDUT(PCBDataBase dut)
        {
            iResponse<DIInstruments.DIInstrument> response = null;

            int transferCount = 0;

            // Tries the fetch up to three times. Only a thrown exception triggers a retry, and
            // only the third failure is logged.
            do
            {
                try
                {
                    response = DeviceInstance.GetInstrument(dut.DeviceID);
                    break;
                }
                catch (Exception ex)
                {
                    transferCount++;

                    if (transferCount > 2)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
            while (transferCount < 3);


            // Reached when all three attempts threw, or when the call returned null.
            if (response == null) return ImportResultType.Failed;

            // An unsuccessful response is logged with this import's detail text and its content
            // before the import fails.
            if (!response.IsCorrect)
            {
                Cal2Logger.Instance.Exception(new Exception(this.ImportShowDetail + ":" + response.GetContent(true, true)));
                return ImportResultType.Failed;
            }

            bool isAlreadyExitResult;

            // Converts the response and reports through the out flag whether a matching record
            // exists.
            UUT viewModel = DIInstrumentToUUT(response.Result, out isAlreadyExitResult);

            // When the flag is false, the device info and the converted UUT are added to the
            // parallel AlreadyExisting lists. Nothing is saved.
            if (!isAlreadyExitResult)
            {
                AlreadyExistingDataInfos.Add(dut.GetDeviceInfo());
                AlreadyExistingResults.Add(viewModel);
                return ImportResultType.AlreadyExisting;
            }

            // The flag is passed to Save, and a false return from Save reports Failed.
            if (UUTDAO.Save(viewModel, isAlreadyExitResult))
                return ImportResultType.Success;
            else
                return ImportResultType.Failed;

        }




        /// <summary>
        /// DIInstrument -> UUT
        /// </summary>
        public UUT DIInstrumentToUUT(DIInstruments.DIInstrument dIInstrument)
        {
            // The flag is filled but ignored, for callers that need only the converted UUT.
            bool isAlreadyExitResult;
            return DIInstrumentToUUT(dIInstrument, out isAlreadyExitResult);
        }
    }
}
