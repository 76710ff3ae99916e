/*
 * Builds calibration records for temperature indicators from a scanned calibrator task (Task22X)
 * and saves them to the data center. SetPro_TeamperatureDisplayUUTInfo fills a record for a
 * temperature display gauge: UUT identity, input range and signal type, the profile with its
 * divided set points, and empty as-found and as-left test data. ImportP_MovingCoilIndicator
 * prepares a record through SetPro_MovingCoilIndicatorUUTInfo, then copies each pass's measured
 * points into it. It drops the pass the task state excludes, recalculates the remaining passes and
 * saves. The record is passed along and reassigned from helper calls, so UUT info must be set
 * before the profile, and the profile before the test data built from both.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Selbera.Comm.Data;
using Selbera.Comm.Data.DPC;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// 设置显示控制仪信息
        /// </summary>
        /// <param name="calibrationRecord"></param>
        /// <param name="scanedTask"></param>
        CalibrationRecord SetPro_TeamperatureDisplayUUTInfo(CalibrationRecord calibrationRecord, Task22X scanedTask, bool isTC)
        {
            //初始化主要类对象
            calibrationRecord.TestConfiguration = new Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
            // A fresh base profile is set here so the record is never left without one, even
            // though it is replaced further down once the UUT parameters are known.
            calibrationRecord.TestConfiguration.Profile = new DomainModel.Calibration.Profiles.CalibrationProfileBase();
            //校准类别
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            //使用JJG186_1997规程
            calibrationRecord.JJGCalibrationMode = true;
            //UUT基本信息
            calibrationRecord.UUTInfo = new Pro_TemperatureDisplayGaugeInfo();
            // The type is looked up by ID 400060 in P_uutTypeList; FirstOrDefault leaves UUTType
            // null if the list has no such entry.
            calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 400060).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(400);
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            //客户
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);
            // uut is only filled by GetUUTDetailInfo through its ref parameter and is not read
            // afterwards in this method.
            UUT uut = null;
            // When the task is not matched to a stored UUT, only the factory number is taken from
            // the task's UUTID; otherwise GetUUTDetailInfo loads the stored details for that ID
            // into the record.
            if (IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else
            {
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref uut);
            }

            // The record's UUTInfo is read back through an as-cast because the helper calls above
            // return the record, and the rest of the method works on the display-gauge fields.
            Pro_TemperatureDisplayGaugeInfo pro_TemperatureGaugeInfo = calibrationRecord.UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            // The service condition always starts from the global default for imported tasks.
            pro_TemperatureGaugeInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            //仪表基本参数
            double intputMinValue = floatToDouble(scanedTask.TaskCalInfo.UUTInputMin);
            double intputMaxValue = floatToDouble(scanedTask.TaskCalInfo.UUTInputMax);
            // The range limits come from the task as floats and are widened through floatToDouble
            // before being stored on the UUT info.
            pro_TemperatureGaugeInfo.InputSignalURV = intputMaxValue;
            pro_TemperatureGaugeInfo.InputSignalLRV = intputMinValue;
            pro_TemperatureGaugeInfo.FullScaleAccuracy = scanedTask.TaskCalInfo.UUTFSError;
            // Resolution is derived from the number of input decimals: 2 decimals gives 1 / 10^2 =
            // 0.01, and 0 decimals gives 1.
            pro_TemperatureGaugeInfo.Resolution = 1 / Math.Pow(10, scanedTask.TaskCalInfo.UUTInputDecimals);
            // The signal type is resolved in two steps: the task's input app number picks a
            // catalog entry, whose ID is then searched among the temperature sub-types.
            // Thermocouple types come from groups 200000 and 200100; RTD types come from group
            // 200200.
            if (isTC)
            {
                List<TCSignalType> tcSignalTypeList = TCSignalType.GetTCSignals();
                // This assumes the app number matches a thermocouple entry; with no match,
                // FirstOrDefault returns null and reading UUTTypeID on it throws.
                long id = tcSignalTypeList.FirstOrDefault(t => t.BRARANIX31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber).UUTTypeID;
                List<UUTType> subUUTTypeList = new List<UUTType>();
                subUUTTypeList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200000).SubUUTTypeList);
                subUUTTypeList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).SubUUTTypeList);
                // If the catalog ID is not among the collected sub-types, InputSignalType is set
                // to null rather than failing.
                pro_TemperatureGaugeInfo.InputSignalType = subUUTTypeList.FirstOrDefault(t => t.UUTTypeID == id);
            }
            else
            {
                List<RTDSignalType> tcSignalTypeList = RTDSignalType.GetRTDSignals();
                // The RTD catalog is read through its SubUUTType member, not UUTTypeID, and the
                // same precondition applies: the app number must match an entry.
                long id = tcSignalTypeList.FirstOrDefault(t => t.BRARANIX31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber).SubUUTType;
                List<UUTType> subUUTTypeList = new List<UUTType>();
                subUUTTypeList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList);
                pro_TemperatureGaugeInfo.InputSignalType = subUUTTypeList.FirstOrDefault(t => t.UUTTypeID == id);
            }
            // The sub-type list is replaced rather than appended to, so it always holds exactly
            // the two evaluation sub-types added next, in that order.
            pro_TemperatureGaugeInfo.SubUUTType.SubUUTTypeList = new ObservableCollection<Cal2.Wpf.ModuleBase.UUTType>();
            pro_TemperatureGaugeInfo.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetTemperatureSubUUTType(40006010));//绝对误差
            pro_TemperatureGaugeInfo.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetTemperatureSubUUTType(40006020));//温度精度
            //仪表参数
            calibrationRecord = SetPro_CommUUTInfo(calibrationRecord, scanedTask);

            //设置校准参数
            calibrationRecord.TestConfiguration.Profile = new Pro_Display_CalibrationProfile()
            {
                //主要参数
                Cycles = 1,
                InputSignalURV = scanedTask.TaskCalInfo.UUTInputMax,
                InputSignalLRV = scanedTask.TaskCalInfo.UUTInputMin,
                InputSignalUnit = scanedTask.TaskCalInfo.UUTInputUnit,
                SetPointNumber = GetSingleBNoNaNCount(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList),
                DivisionMethod = CalibrationPointDivisionMethod.Symmetric,

                //专用特征参数
                CJCModeSelected = scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Mode == CJCModeEnum.Int_Ref ? CJCMode.CJCMode_Inner : CJCMode.CJCMode_Fixed,
                CJCValue = scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Mode != CJCModeEnum.Int_Ref ? scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Value : 0,
            };
            // Set points are divided only after the profile object above is assigned.
            // AutoDivideSetPoints works from this profile and the record's UUTConfiguration, so
            // UUT info and profile must both be in place first.
            calibrationRecord.TestConfiguration.Profile.Points = calibrationRecord.TestConfiguration.Profile.AutoDivideSetPoints(calibrationRecord.UUTConfiguration);
            // Both branches build JJF1664-2017 test data for the two passes. Only for the JJG
            // standard is the IsJJF1664 flag set and are the calibration items seeded.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                //初始化测试数据
                calibrationRecord.AsFoundData = new Pro_JJF1664_2017_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting()) { IsJJF1664 = true };
                calibrationRecord.AsLeftData = new Pro_JJF1664_2017_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting()) { IsJJF1664 = true };
                // Only items configured for the first-calibration service condition are kept, and
                // the same filtered collection instance is passed to both passes.
                var temp1 = new ObservableCollection<CalibrationItem>(calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                calibrationRecord.AsFoundData.InitialCalibrationItems(temp1);
                calibrationRecord.AsLeftData.InitialCalibrationItems(temp1);
            }
            else
            {
                // For other standards the test data objects are created without calibration items.
                calibrationRecord.AsFoundData = new Pro_JJF1664_2017_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
                calibrationRecord.AsLeftData = new Pro_JJF1664_2017_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            }
            // The returned instance is the one the caller should continue with, since helper calls
            // inside may have swapped it.
            return calibrationRecord;
        }

        /// <summary>
        /// recordNos is a running list the caller accumulates across tasks; it is appended only
        /// after a successful save. isTC is passed through to the UUT setup and not otherwise read
        /// here.
        /// </summary>
        public void ImportP_MovingCoilIndicator(Task22X scanedTask, CalibrationRecord calibrationRecord, ref string recordNos, bool isTC)
        {
            try
            {
                // SetPro_MovingCoilIndicatorUUTInfo must leave AsFoundData and AsLeftData in
                // place, because the point data below is bound to them and later cast to
                // Pro_JJG186_1997_TestData.
                calibrationRecord = SetPro_MovingCoilIndicatorUUTInfo(calibrationRecord, scanedTask, isTC);
                bool isAsFound = scanedTask.TaskCalInfo.IsCalibratedAsFound;
                bool isAsLeft = scanedTask.TaskCalInfo.IsCalibratedAsLeft;
                // UUTInfo is expected to derive from Pro_TemperatureGaugeInfoBase.
                // TemperatureToEMF on it turns temperatures into the EMF values stored as
                // references.
                Pro_TemperatureGaugeInfoBase UUT = calibrationRecord.UUTInfo as Pro_TemperatureGaugeInfoBase;
                if (isAsFound)
                {
                    // The count comes from the as-found side of the task. Every list indexed below
                    // must hold at least that many entries, or indexing throws and the whole task
                    // import ends in the catch block.
                    int pointCount = GetBNoNaNCount(scanedTask, true);
                    ObservableCollection<Pro_SetPointData_Base> SetPointDataList = new ObservableCollection<Pro_SetPointData_Base>();

                    // The JJG and non-JJG branches fill points the same way and both assign the
                    // result as JJG186-1997 source process data.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        for (int i = 0; i < pointCount; i++)
                        {
                            // Each set point is bound to the as-found test data, and its
                            // single-cycle entry is bound to that point's TestData, which ties the
                            // pieces to the correct pass.
                            Pro_MovingCoilIndicator_SetPointData pointData = new Pro_MovingCoilIndicator_SetPointData(calibrationRecord.AsFoundData, new CalibrationPointInfo());
                            pointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            pointData.SequenceNumber = i + 1;
                            pointData.UUTRefValue = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            // The nominal set point temperature is converted once, and the same
                            // EMF is stored as both the electric and the EMF reference value.
                            pointData.UUTRefElectricValue = pointData.UUTRefMEFValue = UUT.TemperatureToEMF(pointData.SetPoint);

                            // Each set point gets exactly one single-cycle entry, matching one up
                            // and one down reading per point.
                            Pro_MovingCoilIndicator_SingleCyclePointData singlePointData = new Pro_MovingCoilIndicator_SingleCyclePointData(pointData.TestData);
                            singlePointData.SequenceNumber = i + 1;
                            singlePointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            // The ascending reference is the raw up-process input reading. Its
                            // EMF, however, is computed from the up-process output reading at the
                            // same index, so the two lists must line up point for point.
                            singlePointData.AscRefValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                            singlePointData.AscRefEMFValue = UUT.TemperatureToEMF(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i]);
                            singlePointData.DescRefValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                            singlePointData.DescRefEMFValue = UUT.TemperatureToEMF(scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i]);
                            pointData.SetPointDataList.Add(singlePointData);

                            // Sequence numbers are 1-based: the first point (i = 0) gets 1.
                            SetPointDataList.Add(pointData);
                        }

                        (calibrationRecord.AsFoundData as Pro_JJG186_1997_TestData).SourceProcessData = SetPointDataList;
                    }
                    else
                    {
                        // The non-JJG path gives the same values as the JJG path; it only repeats
                        // the UUTInfo cast inline where the other uses the local UUT.
                        for (int i = 0; i < pointCount; i++)
                        {
                            Pro_MovingCoilIndicator_SetPointData pointData = new Pro_MovingCoilIndicator_SetPointData(calibrationRecord.AsFoundData, new CalibrationPointInfo());
                            pointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            pointData.SequenceNumber = i + 1;
                            pointData.UUTRefValue = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            pointData.UUTRefElectricValue = pointData.UUTRefMEFValue = (calibrationRecord.UUTInfo as Pro_TemperatureGaugeInfoBase).TemperatureToEMF(pointData.SetPoint);

                            Pro_MovingCoilIndicator_SingleCyclePointData singlePointData = new Pro_MovingCoilIndicator_SingleCyclePointData(pointData.TestData);
                            singlePointData.SequenceNumber = i + 1;
                            singlePointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            singlePointData.AscRefValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                            singlePointData.AscRefEMFValue = UUT.TemperatureToEMF(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i]);
                            singlePointData.DescRefValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                            singlePointData.DescRefEMFValue = UUT.TemperatureToEMF(scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i]);
                            pointData.SetPointDataList.Add(singlePointData);

                            SetPointDataList.Add(pointData);
                        }
                        (calibrationRecord.AsFoundData as Pro_JJG186_1997_TestData).SourceProcessData = SetPointDataList;
                    }

                }
                // The as-left pass mirrors the as-found pass but reads the CalDataAsLeft lists and
                // its own point count. The data is built even if the task state later discards it.
                if (isAsLeft)
                {
                    ObservableCollection<Pro_SetPointData_Base> SetPointDataList = new ObservableCollection<Pro_SetPointData_Base>();
                    // The count is taken with false, selecting the as-left side, so the two passes
                    // may have different numbers of points.
                    int pointCount = GetBNoNaNCount(scanedTask, false);
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        for (int i = 0; i < pointCount; i++)
                        {
                            Pro_MovingCoilIndicator_SetPointData pointData = new Pro_MovingCoilIndicator_SetPointData(calibrationRecord.AsLeftData, new CalibrationPointInfo());
                            pointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            pointData.SequenceNumber = i + 1;
                            pointData.UUTRefValue = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            // For as-left, the set point temperature is converted to EMF, and the
                            // electric and EMF reference values share that result.
                            pointData.UUTRefElectricValue = pointData.UUTRefMEFValue = UUT.TemperatureToEMF(pointData.SetPoint);

                            // The single-cycle entry takes the point's TestData, which already
                            // belongs to AsLeftData through the point's constructor.
                            Pro_MovingCoilIndicator_SingleCyclePointData singlePointData = new Pro_MovingCoilIndicator_SingleCyclePointData(pointData.TestData);
                            singlePointData.SequenceNumber = i + 1;
                            singlePointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            singlePointData.AscRefValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                            singlePointData.AscRefEMFValue = UUT.TemperatureToEMF(scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i]);
                            singlePointData.DescRefValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                            singlePointData.DescRefEMFValue = UUT.TemperatureToEMF(scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i]);
                            pointData.SetPointDataList.Add(singlePointData);

                            SetPointDataList.Add(pointData);
                        }
                        (calibrationRecord.AsLeftData as Pro_JJG186_1997_TestData).SourceProcessData = SetPointDataList;
                    }
                    else
                    {
                        for (int i = 0; i < pointCount; i++)
                        {
                            Pro_MovingCoilIndicator_SetPointData pointData = new Pro_MovingCoilIndicator_SetPointData(calibrationRecord.AsLeftData, new CalibrationPointInfo());
                            pointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            pointData.SequenceNumber = i + 1;
                            pointData.UUTRefValue = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            pointData.UUTRefElectricValue = pointData.UUTRefMEFValue = UUT.TemperatureToEMF(pointData.SetPoint);

                            Pro_MovingCoilIndicator_SingleCyclePointData singlePointData = new Pro_MovingCoilIndicator_SingleCyclePointData(pointData.TestData);
                            singlePointData.SequenceNumber = i + 1;
                            singlePointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            singlePointData.AscRefValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                            singlePointData.AscRefEMFValue = UUT.TemperatureToEMF(scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i]);
                            singlePointData.DescRefValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                            singlePointData.DescRefEMFValue = UUT.TemperatureToEMF(scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i]);
                            pointData.SetPointDataList.Add(singlePointData);

                            SetPointDataList.Add(pointData);
                        }
                        (calibrationRecord.AsLeftData as Pro_JJG186_1997_TestData).SourceProcessData = SetPointDataList;
                    }
                }
                //导入回程只导入回程数据
                switch (scanedTask.CalState)
                {
                    // A task stopped after as-found keeps only as-found data. Any other state than
                    // the two listed keeps both passes.
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case ExcuteState.AsLeft:
                        calibrationRecord.AsFoundData = null;
                        break;
                    default:
                        break;
                }

                // UUTInfo is reattached to each remaining pass before Calculate, so the
                // calculation sees the same UUT info as the record.
                if (calibrationRecord.AsFoundData != null)
                {
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    // When both passes remain, this result is overwritten below, so the as-as-left
                    // result becomes the record's calibration result.
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }

                // With only as-found data, the as-found result stays as the calibration result.
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }

                // ImportTaskCount and recordNos change only when the save reports success; a
                // failed save adds nothing and raises no message.
                if (CalibrationDataBAO.SaveForDataCenter(calibrationRecord))
                {
                    // Each saved record adds its number in brackets followed by two spaces; for
                    // example, record number 17 adds "[17]  ".
                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                    ImportTaskCount++;
                }
            }
            catch (Exception ex)
            {
                //客户信息为空，或者被档格式错误!
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                // The message names the task's UUTID so the user can tell which task failed when
                // several are imported.
                string message = String.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                // The message box is shown through DispatcherInvoke rather than directly from this
                // method.
                DispatcherInvoke(new Action(() => { ACalMessageBox.ShowInfo(info, message); }));

                // The exception is logged after the message is queued and not rethrown, so the
                // caller goes on to the next task with recordNos and the count unchanged for this
                // one.
                Cal2Logger.Instance.Exception(ex);
            }
        }

       
    }
}
