/*
 * Fills calibration data from ATC2 DI results and imports DUT instruments as UUTs.
 * Temperature-switch set points take their switching values from the DI contact result points, and
 * the point's control type follows from the contact state and the switch type. A DUT import
 * fetches the instrument from the ATC2 device, converts it to a UUT and saves it only when the
 * conversion created a new one. UUTs that already exist are collected in AlreadyExistingDataInfos
 * and AlreadyExistingResults instead of being saved. The UUT field that receives the device number
 * is chosen by the globally selected numbering setting, and the resolution rule depends on the UUT
 * type.
 */
using System;
using System.Linq;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;

using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DataAccess;
using Cal2.Core;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;

using Selbera.Comm.Devices;
using Selbera.Comm.Common;
using Selbera.Comm.Devices.ATCU;
using Selbera.Comm.Devices.ATC.Task;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIResults;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATC2TaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// ATC2的任务DI文件导入ViewModel。
    /// </summary>
    public partial class ATC2TaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// 将DI中的数据填入开关温度检定项目中。
        /// </summary>
        /// <param name="testDataItem">开关温度检定项目数据</param>
        /// <param name="result">DI参数</param>
        void ImportDataToSwitchItem(JJF1632_2017_TemperatureSwitchTestDataItem testDataItem, ATC2TestResult result)
        {
            // With no test item, no set points or no contact result lists, the method returns and
            // nothing on the item is changed.
            if (testDataItem == null || testDataItem.SetPointDatas == null || result.DIResult.ResultData.ContactResultPointLists == null)
            {
                return;
            }
            for (int spIndex = 0; spIndex < testDataItem.SetPointDatas.Count; spIndex++)
            {
                TemperatureSwitchActionRecoverySetPointData setPointData = testDataItem.SetPointDatas[spIndex];
                if (setPointData == null)
                {
                    continue;
                }
                // A set point is matched to the first contact group holding any point whose
                // ProcessIndex equals the set point's position; if none matches, only this set
                // point is skipped and the later ones are still filled.
                var group = result.DIResult.ResultData.ContactResultPointLists.FirstOrDefault(t => t.ResultPoints.Any(p => p.ProcessIndex == spIndex));
                if (group == null)
                {
                    continue;
                }
                if (setPointData.HighSwitchingValue != null)
                {
                    // Only entries already in HighSwitchingValue are filled, each by the
                    // rising-direction point with the same repeat index. For example, with three
                    // entries and rising points at RepeatIndex 0 and 2, entries 0 and 2 get values
                    // and entry 1 keeps its old one.
                    for (int groupIndex = 0; groupIndex < setPointData.HighSwitchingValue.Count; groupIndex++)
                    {
                        var highData = group.ResultPoints.FirstOrDefault(t => t.RepeatIndex == groupIndex && t.ProcessDirection == ProcessDirection.Raise);
                        if (highData != null)
                        {
                            setPointData.HighSwitchingValue[groupIndex].Value = highData.ActionValue;
                        }
                        else
                        {
                            // A missing reading also skips the control-type check below, so only
                            // repeats that have data can change the control type.
                            continue;
                        }
                        // On a rising reading, a dry contact reported On or a wet contact reported
                        // Off marks the calibration point as Low control. Every matching repeat
                        // writes the same value.
                        if ((result.DIResult.DUTInstrument as DIInstrumentSwitch).SwitchType == SwitchType.Dry &&
                            (highData.SWState == SwitchStatus.On)
                            )
                        {
                            (setPointData.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.Low;
                        }
                        if ((result.DIResult.DUTInstrument as DIInstrumentSwitch).SwitchType == SwitchType.Wet &&
                            (highData.SWState == SwitchStatus.Off)
                            )
                        {
                            (setPointData.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.Low;
                        }
                    }
                }

                // This mirrors the high loop on falling readings. Because it runs afterwards, a
                // High set here replaces a Low set above for the same set point.
                if (setPointData.LowSwitchingValue != null)
                {
                    for (int groupIndex = 0; groupIndex < setPointData.LowSwitchingValue.Count; groupIndex++)
                    {
                        var lowData = group.ResultPoints.FirstOrDefault(t => t.RepeatIndex == groupIndex && t.ProcessDirection == ProcessDirection.Lower);
                        if (lowData != null)
                        {
                            setPointData.LowSwitchingValue[groupIndex].Value = lowData.ActionValue;
                        }
                        else
                        {
                            continue;
                        }
                        if ((result.DIResult.DUTInstrument as DIInstrumentSwitch).SwitchType == SwitchType.Wet &&
                            (lowData.SWState == SwitchStatus.Off)
                            )
                        {
                            (setPointData.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.High;
                        }
                        if ((result.DIResult.DUTInstrument as DIInstrumentSwitch).SwitchType == SwitchType.Dry &&
                            (lowData.SWState == SwitchStatus.On)
                            )
                        {
                            (setPointData.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.High;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The DUT instrument is converted through the overload that discards the created flag, and
        /// the record's UUTInfo is replaced by a new base info built from that UUT.
        /// </summary>
        void SetUUTBaseInfo(CalibrationRecord calibrationRecord, ATC2TestResult atcResult)
        {
            UUT uut = DIInstrumentToUUT(atcResult.DIResult.DUTInstrument);
            UUTBaseInfo uutBaseInfo = UUTBaseInfo.CreateInstance(uut);

            calibrationRecord.UUTInfo = uutBaseInfo;
        }
        /// <summary>
        /// Exactly one UUT field receives the device number: ID 10 sets ConsignationNo, 30
        /// SampleNo, 40 ReserveNoOne and 50 ReserveNoTwo. Any other ID, such as 20, sets FactoryNo.
        /// </summary>
        void SetUUTDeviceNo(string deviceNo, ref UUT uut)
        {
            int no = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
            switch (no)
            {
                case 10:
                    uut.ConsignationNo = deviceNo;
                    break;
                case 30:
                    uut.SampleNo = deviceNo;
                    break;
                case 40:
                    uut.ReserveNoOne = deviceNo;
                    break;
                case 50:
                    uut.ReserveNoTwo = deviceNo;
                    break;
                default:
                    uut.FactoryNo = deviceNo;
                    break;
            }
        }
        void SetUUTResolution(DIInstrument dIInstrument, ref UUT uut)
        {
            // Thermocouple, RTD and type ID 220010 UUTs store the DI resolution as a digit count
            // in Resolution2. The UUT's own Resolution is only defaulted to 2 when it has no
            // value.
            if (uut.CurrentUUTType.IsTC() || uut.CurrentUUTType.IsRTD() || uut.CurrentUUTType.UUTTypeID == 220010)
            {
                // The stored count is one more than what GetDataDigits returns for the DI
                // resolution.
                uut.Resolution2 = Util.DecimalDigitsRound.GetDataDigits(dIInstrument.Resolution) + 1;
                if (!uut.Resolution.HasValue)
                {
                    uut.Resolution = 2;
                }
            }
            else
            {
                // All other UUT types take the DI resolution unchanged.
                uut.Resolution = dIInstrument.Resolution;
            }
        }
        ImportResultType ImportDUT(ATC2DataBase dut)
        {
            iResponse<DIInstrument> ret = null;
            int errcount = 0;
            // Up to three GetInstrument calls are made. A returned response, correct or not, ends
            // the loop, and only the third exception is logged. For example, if the first two
            // calls throw and the third returns, errcount is 2 and that response is used.
            do
            {
                try
                {
                    ret = ATC2deviceInstance.GetInstrument(dut.DeviceID);
                }
                catch (Exception ex)
                {
                    errcount += 1;
                    if (errcount > 2)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                    continue;
                }
                break;
            }
            while (errcount < 3);
            // After three exceptions ret is still null, so the import fails without a response to
            // report.
            if (ret == null)
            {
                return ImportResultType.Failed;
            }
            if (!ret.IsCorrect)
            {
                // An incorrect response is logged together with ImportShowDetail and the response
                // content before failing.
                Cal2Logger.Instance.Exception(new Exception(this.ImportShowDetail + ":" + ret.GetContent(true, true)));
                return ImportResultType.Failed;
            }

            bool hasCreated;
            UUT uut = DIInstrumentToUUT(ret.Result, out hasCreated);
            // An existing UUT is not saved again. Its device info and UUT are kept in the
            // already-existing lists for later handling.
            if (!hasCreated)
            {
                AlreadyExistingDataInfos.Add(dut.GetDeviceInfo());
                AlreadyExistingResults.Add(uut);
                return ImportResultType.AlreadyExisting;
            }
            // Here hasCreated is always true, so the outcome depends only on whether the save
            // succeeds.
            if (UUTDAO.Save(uut, hasCreated))
                return ImportResultType.Success;
            return ImportResultType.Failed;
        }

        /// <summary>
        /// 将DI数据转换为UUT
        /// </summary>
        /// <param name="dIInstrument">DI数据</param>
        public UUT DIInstrumentToUUT(DIInstrument dIInstrument)
        {
            // The created flag is dropped, so callers of this overload cannot tell a new UUT from
            // an existing one.
            bool hasCreated;
            return DIInstrumentToUUT(dIInstrument, out hasCreated);
        }
    }
}
