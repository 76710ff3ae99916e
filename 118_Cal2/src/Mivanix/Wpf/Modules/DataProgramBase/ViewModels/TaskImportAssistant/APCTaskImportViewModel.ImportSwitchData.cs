/*
 * Converts one scanned pressure-switch task into a calibration record, calculates it, saves it,
 * and appends its record number to a running list. UUT info is filled in first: range, sensor
 * type, accuracy, resolution and trip type. The default profile is then loaded, and the record
 * number and due date are assigned. One calibration point and one profile are built, and both
 * as-found and as-left test data objects are created in the JJG or ISO17025 form. These are filled
 * cycle by cycle from the scanned set/reset strings, and the side that the task status and global
 * mode do not use is dropped before calculation. Global settings in GlobalParam.Instance are read
 * throughout, and a new accuracy value is added to the persisted custom accuracy list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.UserPlugs.UserPlugsBase;
using DataEnumeration = Selbera.Comm.Common.Data.DataEnumeration;


namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    public partial class APCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region 导入函数
        /// <summary>
        /// recordNos grows only on success, by "[RecordNo]  " per record; on failure the exception
        /// skips the append. calibrationRecord is not passed by ref, so replacing it with the
        /// result of GetUUTDetailInfo changes only this local variable, and everything after that
        /// point, including the save, works on the returned object.
        /// </summary>
        public void ImportSwitchData(ScanedTask scanedTask, CalibrationRecord calibrationRecord,ref string recordNos)
        {
            // Any exception in the steps below is caught here, logged and shown to the user with
            // the task name, so the method always returns normally; the caller can tell a failure
            // only by recordNos staying unchanged.
            try
            {
                // A fresh PressureSwitchInfo replaces any existing UUT info, and every "as
                // PressureSwitchInfo" below depends on it. If UUTInfo is not a PressureSwitchInfo
                // after the lookup at 49, those casts yield null and the first member access
                // throws into the outer catch.
                calibrationRecord.UUTInfo = new PressureSwitchInfo();
                // FirstOrDefault returns null when no type in uutTypeList has this ID, and the
                // Name read on 42 then throws, which ends the import through the outer catch.
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100400).FirstOrDefault();

                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);


                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                // When IsNotMatchUUT is set, there is no database lookup and the task name is used
                // as the factory number; otherwise the task name is the key for loading the device
                // details from the database.
                if (IsNotMatchUUT)
                {
                    calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;
                }
                else
                {
                    calibrationRecord = this.GetUUTDetailInfo(calibrationRecord, scanedTask.TaskData.TaskName); //查询数据库获取被检备详细信息
                }

                //量程
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Range = new PressureRange(scanedTask.TaskData.OutputingLow,
                                                                             scanedTask.TaskData.OutputingHigh,
                                                                             scanedTask.TaskData.OutputingUnit);
                //传感器类型
                switch (scanedTask.TaskData.PressureType)
                {
                    case  Selbera.Comm.Data.Common.PressureType.Absolute:
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.A;
                        break;
                    case  Selbera.Comm.Data.Common.PressureType.Differential:
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.D;
                        break;
                    case  Selbera.Comm.Data.Common.PressureType.Gauge:
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.G;
                        break;
                }

                //校准配置
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;




                //校准容差单位（acutal或FS）
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy = new PressureAccuracy();

                // The accuracy type follows the configuration's standard: JJG uses a verification
                // level and every other standard uses a full-span tolerance.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                else
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.Type = AccuracyType.FullSpan;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45((scanedTask.TaskData.STTolerance / (scanedTask.TaskData.OutputingHigh - scanedTask.TaskData.OutputingLow)) * 100, 7);

                (calibrationRecord.UUTInfo as PressureSwitchInfo).AccuracyStr = (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.ToString();
                // Looks for an entry in AccuracyList within 0.00001 of the new FSPercent. For
                // example, 0.5 matches a listed 0.500001 because the difference of 0.000001 is
                // below the threshold. Only when nothing matches is the value added to
                // CustomAccuracyList and persisted.
                if ((GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent) < 0.00001)).AsEnumerable().Count() <= 0)
                {
                    GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent);
                    SystemSetDAO sd = new SystemSetDAO("", ProgramSetGroup.CalSettings.ToString());
                    // The whole custom list, not only the new value, is joined with ":" and
                    // written under the CalSettings group, the CustomAccuracyList item and the
                    // SwitchPressureGauge sub-group. Save() on the next line commits it.
                    sd.SetValue("", ProgramSetGroup.CalSettings.ToString(), ProgramSetItem.CustomAccuracyList.ToString(), ConfigGroupString.SwitchPressureGauge.ToString(), DataConverter.JoinWithIC((GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList).ToArray(), ":"));
                    sd.Save();
                }

                //分辨率
                if (scanedTask.TaskData.Status == DataEnumeration.TestDataType.AsFoundNormalAsLeftNormal)
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsFoundStandardBit), 7);
                else
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsLeftStandardBit), 7);

                (calibrationRecord.UUTInfo as PressureSwitchInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                //设定值调整方式
                (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateSetPoint = RegulateType.UnRegulate;
                //差值调整方式
                (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateDifferentGap = RegulateType.UnRegulate;
                //Trip类型
                (calibrationRecord.UUTInfo as PressureSwitchInfo).TripType = (scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.High) ? PressureSwitchTripType.High : PressureSwitchTripType.Low;


                // Without the plugin, the next serial number for this class and type is prefixed
                // with GlobalParam's Prefix. If no serial number comes back, the task name is used
                // in its place, so a prefix "P" and task "T01" give "P" + "T01". With the plugin
                // enabled, its value is used as returned, with no prefix.
                if (!UserPluginProfile.EnabledGetRecordNo)
                {
                    SerialNumber number = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                    if (number != null)
                        calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + number.CurrentSerialNumberString;
                    else
                        calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + scanedTask.TaskData.TaskName;
                }
                else
                {
                    calibrationRecord.CalibrationInfo.RecordNo = Cal2.UserPlugin.UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
                }
                //检定周期
                calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.PressureSwitch.CalIntervalValue;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.PressureSwitch.CalIntervalDateTypeID;
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is derived from the calibration date and the interval values
                // assigned on 125–126, so those assignments must come first. .Value is read from
                // the interval copied on 125.
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                // 工业规范
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var industryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm cIndustryNorm = new SerializableIndustryNorm(industryNorm);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(cIndustryNorm);
                    }
                }
                //校准方式
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                    if (GlobalParam.Instance.IsCalibrationMode)
                    {
                        (calibrationRecord).JJGCalibrationMode = true;
                    }
                    else
                    {
                        (calibrationRecord).JJGCalibrationMode = false;
                    }
                }
                else
                {
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                    (calibrationRecord).JJGCalibrationMode = true;
                }

                //校准点
                SwitchCalibrationPointInfo point = new SwitchCalibrationPointInfo();
                point.Unit = scanedTask.TaskData.OutputingUnit;
                point.SetPoint = scanedTask.TaskData.STSetpoint;
                point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);

                // The point's control type mirrors the trip-type mapping on 110: High stays High
                // and everything else becomes Low.
                point.Type = (scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.High) ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;
                // Dead-band limits are copied only for non-JJG standards; JJG points keep the
                // defaults set by the SwitchCalibrationPointInfo constructor.
                if (calibrationRecord.UUTConfiguration.StandardType != IndustryStandardType.JJG)
                {
                    point.DeadBandMin = scanedTask.TaskData.STDeadbandMin;
                    point.DeadBandMax = scanedTask.TaskData.STDeadbandMax;

                }
                //校准配置
                PressureSwitchCalibrationProfile profile = new PressureSwitchCalibrationProfile();
                // The profile holds the same Range object as the UUT info, not a separate copy.
                profile.Range = (calibrationRecord.UUTInfo as PressureSwitchInfo).Range;
                profile.IsTapping = scanedTask.TaskData.IsTapped;
                profile.SetPointNumber = 1;

                // The cycle count depends on status; any status other than the three listed leaves
                // Cycles at its default.
                if (scanedTask.TaskData.Status == DataEnumeration.TestDataType.AsFoundNormalAsLeftNormal)
                    profile.Cycles = scanedTask.TaskData.AsFoundCycles;
                else if (scanedTask.TaskData.Status == DataEnumeration.TestDataType.Asfound || scanedTask.TaskData.Status == DataEnumeration.TestDataType.Asleft)
                    profile.Cycles = scanedTask.TaskData.AsLeftCycles;

                // A set point above 0.001 counts as one positive set point; anything else counts
                // as one negative set point. Example: a set point of 0.001 itself fails the test,
                // giving SetPointNumber 0 and NegativeSetPointNumber 1. Either branch overrides
                // the value set on 177.
                if (scanedTask.TaskData.STSetpoint > 0.001)
                {
                        profile.SetPointNumber = 1;
                        profile.NegativeSetPointNumber = 0;
                }
                else
                {
                     profile.SetPointNumber = 0;
                     profile.NegativeSetPointNumber  = 1;
                }


                // This point object is also the CalibrationPoint of every set-point data entry
                // created below, so all cycles share it.
                profile.Points.Add(point);


                //校准数据



                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    calibrationRecord.AsFoundData = new PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                    calibrationRecord.AsLeftData = new PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                }

                else
                {
                    calibrationRecord.AsFoundData = new ISO17025_PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                    calibrationRecord.AsLeftData = new ISO17025_PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                }

                // This block fills AsFoundData in calibration mode, for ISO17025, or when the
                // status is AsFoundNormalAsLeftNormal. Inside it, only the
                // AsFoundNormalAsLeftNormal and Asfound statuses read the as-found readings. The
                // else-if at 292 runs only when none of the three conditions holds.
                if ((GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025) || scanedTask.TaskData.Status == DataEnumeration.TestDataType.AsFoundNormalAsLeftNormal)
                {
                    if (scanedTask.TaskData.Status == DataEnumeration.TestDataType.AsFoundNormalAsLeftNormal || scanedTask.TaskData.Status == DataEnumeration.TestDataType.Asfound)
                    {
                        #region 校准前数据
                        // Reading AsFoundCalibrationDataList[i] requires at least AsFoundCycles
                        // entries. Indexing past the end throws, and the outer catch reports that
                        // as a failed import.
                        for (int i = 0; i < scanedTask.TaskData.AsFoundCycles; i++)
                        {
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                            {
                                PressureSwitchSetPointData setPointData = new PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                                // CycleIndex is 1-based (loop index + 1). SequenceNumber is always
                                // 1 because the profile holds a single set point.
                                setPointData.CycleIndex = i + 1;
                                setPointData.SequenceNumber = 1;
                                setPointData.DataDigits = scanedTask.TaskData.AsFoundStandardBit;


                                setPointData.SetPoint = scanedTask.TaskData.STSetpoint;
                                setPointData.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                                setPointData.CalibrationPoint = point;


                                double value = double.NaN;
                                // For a High trip, the set reading becomes HighSwitchingValue and
                                // the reset reading becomes LowSwitchingValue; a Low trip swaps
                                // them. Example: a Low trip with set "2.5" and reset "3.0" gives
                                // Low 2.5 and High 3.0. double.TryParse uses the current culture,
                                // and text that fails to parse is stored as NaN.
                                if (scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.High)
                                {
                                    if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].SetValueString, out value))
                                        setPointData.HighSwitchingValue = value;
                                    else
                                        setPointData.HighSwitchingValue = double.NaN;
                                    if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ResetValueString, out value))
                                        setPointData.LowSwitchingValue = value;
                                    else
                                        setPointData.LowSwitchingValue = double.NaN;
                                }
                                else
                                {
                                    if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].SetValueString, out value))
                                        setPointData.LowSwitchingValue = value;
                                    else
                                        setPointData.LowSwitchingValue = double.NaN;
                                    if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ResetValueString, out value))
                                        setPointData.HighSwitchingValue = value;
                                    else
                                        setPointData.HighSwitchingValue = double.NaN;
                                }
                                (calibrationRecord.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(setPointData);

                            }
                            else
                            {
                                // The ISO17025 entry keeps the raw set and reset values rather
                                // than high/low switching values, and also carries the tolerance
                                // from STTolerance.
                                ISO17025_PressureSwitchSetPointData setPointData = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                                setPointData.CycleIndex = i + 1;
                                setPointData.SequenceNumber = 1;
                                setPointData.DataDigits = scanedTask.TaskData.AsFoundStandardBit;


                                setPointData.SetPoint = scanedTask.TaskData.STSetpoint;
                                setPointData.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                                setPointData.SetPointTolerance = scanedTask.TaskData.STTolerance;
                                setPointData.CalibrationPoint = point;

                                double value = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].SetValueString, out value))
                                    setPointData.SetValue = value;
                                else
                                    setPointData.SetValue = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ResetValueString, out value))
                                    setPointData.ResetValue = value;
                                else
                                    setPointData.ResetValue = double.NaN;

                                (calibrationRecord.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(setPointData);
                            }
                        }
                        // After the loop, both the UUT and the reference decimal digits take the
                        // as-found digit count.
                        calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                        calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                        #endregion
                    }
                }
                else if (scanedTask.TaskData.Status == DataEnumeration.TestDataType.Asfound || scanedTask.TaskData.Status == DataEnumeration.TestDataType.Asleft)
                {
                    #region 校准后数据（记入校准前记录）
                    // As the region title says, the as-left readings, their cycle count and their
                    // digit count are written into AsFoundData in this branch.
                    for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                    {
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            PressureSwitchSetPointData setPointData = new PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                            setPointData.CycleIndex = i + 1;
                            setPointData.SequenceNumber = 1;
                            setPointData.DataDigits = scanedTask.TaskData.AsLeftStandardBit;


                            setPointData.SetPoint = scanedTask.TaskData.STSetpoint; 
                            setPointData.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                            setPointData.CalibrationPoint = point;

                            double value = double.NaN;
                            if (scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.High)
                            {
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out value))
                                    setPointData.HighSwitchingValue = value;
                                else
                                    setPointData.HighSwitchingValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out value))
                                    setPointData.LowSwitchingValue = value;
                                else
                                    setPointData.LowSwitchingValue = double.NaN;
                            }
                            else
                            {
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out value))
                                    setPointData.LowSwitchingValue = value;
                                else
                                    setPointData.LowSwitchingValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out value))
                                    setPointData.HighSwitchingValue = value;
                                else
                                    setPointData.HighSwitchingValue = double.NaN;
                            }
                            (calibrationRecord.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(setPointData);

                        }
                        else
                        {
                            ISO17025_PressureSwitchSetPointData setPointData = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                            setPointData.CycleIndex = i + 1;
                            setPointData.SequenceNumber = 1;
                            setPointData.DataDigits = scanedTask.TaskData.AsLeftStandardBit;


                            setPointData.SetPoint = scanedTask.TaskData.STSetpoint;
                            setPointData.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                            setPointData.SetPointTolerance = scanedTask.TaskData.STTolerance;
                            setPointData.CalibrationPoint = point;

                            double value = double.NaN;
                            if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out value))
                                setPointData.SetValue = value;
                            else
                                setPointData.SetValue = double.NaN;
                            if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out value))
                                setPointData.ResetValue = value;
                            else
                                setPointData.ResetValue = double.NaN;

                            (calibrationRecord.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(setPointData);
                        }
                    }
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    #endregion
                }

                // AsLeftData is filled only in calibration mode or for ISO17025, and only for the
                // Asfound and Asleft statuses. For AsFoundNormalAsLeftNormal it stays empty and is
                // cleared below.
                if (GlobalParam.Instance.IsCalibrationMode || (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025))
                {
                    if (scanedTask.TaskData.Status == DataEnumeration.TestDataType.Asfound || scanedTask.TaskData.Status == DataEnumeration.TestDataType.Asleft)
                    {

                        #region 校准后数据
                        // This loop reads AsLeftCalibrationDataList[i] for every cycle, so that
                        // list must hold at least AsLeftCycles entries.
                        for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                        {
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                            {
                                PressureSwitchSetPointData setPointData = new PressureSwitchSetPointData(calibrationRecord.AsLeftData, point);
                                setPointData.CycleIndex = i + 1;
                                setPointData.SequenceNumber = 1;
                                setPointData.DataDigits = scanedTask.TaskData.AsLeftStandardBit;


                                setPointData.SetPoint = scanedTask.TaskData.STSetpoint;
                                setPointData.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                                setPointData.CalibrationPoint = point;

                                double value = double.NaN;
                                if (scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.High)
                                {
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out value))
                                        setPointData.HighSwitchingValue = value;
                                    else
                                        setPointData.HighSwitchingValue = double.NaN;
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out value))
                                        setPointData.LowSwitchingValue = value;
                                    else
                                        setPointData.LowSwitchingValue = double.NaN;
                                }
                                else
                                {
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out value))
                                        setPointData.LowSwitchingValue = value;
                                    else
                                        setPointData.LowSwitchingValue = double.NaN;
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out value))
                                        setPointData.HighSwitchingValue = value;
                                    else
                                        setPointData.HighSwitchingValue = double.NaN;
                                }
                                (calibrationRecord.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add(setPointData);

                            }
                            else
                            {
                                ISO17025_PressureSwitchSetPointData setPointData = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsLeftData, point);
                                setPointData.CycleIndex = i + 1;
                                setPointData.SequenceNumber = 1;
                                setPointData.DataDigits = scanedTask.TaskData.AsLeftStandardBit;


                                setPointData.SetPoint = scanedTask.TaskData.STSetpoint;
                                setPointData.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                                setPointData.SetPointTolerance = scanedTask.TaskData.STTolerance;
                                setPointData.CalibrationPoint = point;

                                double value = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out value))
                                    setPointData.SetValue = value;
                                else
                                    setPointData.SetValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out value))
                                    setPointData.ResetValue = value;
                                else
                                    setPointData.ResetValue = double.NaN;

                                (calibrationRecord.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(setPointData);
                            }
                        }
                        // After the loop, both digit counts on AsLeftData take the as-left digit
                        // count.
                        calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                        calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                        #endregion
                    }
                }


                #region 处理数据并计算结果

                // AsFoundNormalAsLeftNormal keeps only as-found data. For Asleft, JJG verification
                // mode keeps AsFoundData, which holds the as-left readings, and every other case
                // keeps only AsLeftData. For Asfound, JJG verification mode drops AsLeftData and
                // every other case keeps both. Any other status keeps both objects.
                switch (scanedTask.TaskData.Status)
                {
                    case DataEnumeration.TestDataType.AsFoundNormalAsLeftNormal:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case DataEnumeration.TestDataType.Asleft:
                        if(!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else
                            calibrationRecord.AsFoundData = null;
                        break;
                    case DataEnumeration.TestDataType.Asfound:
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        
                        break;
                }

                // A calculation failure is only logged here, so the record is still saved and its
                // number is still appended.
                try
                {
                    // UUTInfo is assigned again before each Calculate(). When both sides exist,
                    // CalibrationResult ends as the as-left result because that assignment runs
                    // last.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }

                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                #endregion


                // The save runs after calculation. If it throws, the outer catch reports the
                // failure and recordNos is not extended.
                CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                recordNos =recordNos+ string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception e)
            {
                // The user sees the task name followed by the localized import-failure text, and
                // the exception is logged after the message box.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", scanedTask.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));

                Cal2Logger.Instance.Exception(e);
            }
        }


        #endregion
    }
}
