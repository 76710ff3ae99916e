/*
 * Turns one scanned digital pressure gauge task into a saved calibration record, filling the
 * caller's CalibrationRecord in place. Device info, accuracy, record number, interval, norms and
 * business type come from the task data, GlobalParam settings and the default profile for the
 * device type. The point profiles are built next, and the scanned up and down readings are copied
 * into as-found and as-left test data. The task status, the global calibration-mode flag and the
 * profile's standard type decide which scanned list fills which test data and which sets survive.
 * The surviving sets are then calculated and the record is saved.
 */
using System;
using System.Linq;
using System.Text;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant;
using Selbera.Comm.Common.Data;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.Comm.Data;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.ObjectModel;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Common;
using Cal2.UserPlugin;
using Cal2.UserPlugs.UserPlugsBase;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    /// <summary>
    /// Home 数据列表 控件
    /// </summary>
    public partial class HomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// 导入单个任务
        /// </summary>
        /// <param name="scanedTask"></param>
        public void ImportDigitalData(ScanedTask scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            // The record is changed in place and must arrive with a non-null CalibrationInfo,
            // whose CalibrationDate feeds the due date. The task supplies TaskData plus the two
            // reading lists. After rounding, the resolution becomes ten to the minus its digit
            // count, so a count of 3 gives 0.001. On success the record number is appended to
            // recordNos. On any exception the task is reported as failed and recordNos is left as
            // it was.
            try
            {
                // A new info object replaces any UUTInfo the record carried, so the later casts to
                // DigitalPressureGaugeInfo always succeed within this method.
                calibrationRecord.UUTInfo = new DigitalPressureGaugeInfo();

                #region Set UUTInfo
                // Only the first type whose UUTTypeID equals DigitalPressureGauge is used. If none
                // matches, UUTType is null, the Name read below throws, and the outer catch shows
                // the import-failed message.
                calibrationRecord.UUTInfo.UUTType =
                 this.uutTypeList.AsEnumerable<UUTType>().Where(t => t.UUTTypeID == (int)UUTTypeID.DigitalPressureGauge).FirstOrDefault();
                // The classification set here supplies the ClassID used later when a serial record
                // number is drawn.
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                // The task name serves as the factory number. It is also the record-number suffix
                // when no serial number comes back.
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;

                //量程
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range = new PressureRange(scanedTask.TaskData.OutputingLow, scanedTask.TaskData.OutputingHigh, scanedTask.TaskData.OutputingUnit);

                // Absolute, Differential and Gauge map to A, D and G. Any other value leaves
                // SensorType at whatever the new info object holds.
                switch (scanedTask.TaskData.PressureType)
                {
                    case Selbera.Comm.Data.Common.PressureType.Absolute:
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.A;
                        break;
                    case Selbera.Comm.Data.Common.PressureType.Differential:
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.D;
                        break;
                    case Selbera.Comm.Data.Common.PressureType.Gauge:
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.G;
                        break;
                }

                // The StandardType of this default profile later selects the accuracy model, the
                // business type, the import branches and which test data are kept.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);

                // Both calls take a one-element collection that wraps this record's configuration,
                // so whatever they set lands on calibrationRecord.UUTConfiguration itself.
                CalibrationItemHelper.Init(new ObservableCollection<DomainModel.TestConfiguration.UUTConfiguration> { calibrationRecord.UUTConfiguration });

                //载入器件的校准项配置（不同的器件需要校准的项有所不同，所以作这一步区分）
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<DomainModel.TestConfiguration.UUTConfiguration> { calibrationRecord.UUTConfiguration });
                // The item list is taken only after the item settings have been loaded onto the
                // configuration, so the record gets the loaded list.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                #endregion

                #region 精度
                // Under JJG the accuracy is a single verification level: the rounded
                // RangeErrorValue becomes FSPercent. AccuracyStr is built only after these fields
                // are set.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy = new PressureAccuracy();
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent = scanedTask.TaskData.RangeErrorValue.RoundDouble45();
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.ToString();
                    // First throws when no AccuracyList entry lies within 0.00001 of the new
                    // FSPercent, so the catch handles values that are not in the standard list.
                    // With a list of 0.1, 0.25 and 0.5, an FSPercent of 0.25 matches and nothing
                    // is stored, while 0.3 reaches the catch. The bare catch also takes any other
                    // exception thrown by the lookup.
                    try
                    {
                        var fsPercentTemp = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                    }
                    catch
                    {
                        //不存在就保存在自定义列表中
                        GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent);

                        // The whole custom list is written back as one setting joined with ':' and
                        // saved at once, so the added value persists beyond this import.
                        SystemSetDAO dao = new SystemSetDAO("", "CalSettings");
                        dao.SetValue("", "CalSettings", "CustomAccuracyList", "DigitalPressureGauge",
                         DataConverter.JoinWithIC(GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                        dao.Save();
                    }
                }
                else
                {
                    // FS is the split point placed FSPercent percent of the way up the span, not a
                    // percentage itself. With low -1, high 9 and FSPercent 20, span is 10 and FS
                    // is -1 + 10 * 20 / 100 = 1.
                    double span = scanedTask.TaskData.OutputingHigh - scanedTask.TaskData.OutputingLow;
                    double FS = (scanedTask.TaskData.OutputingLow + span * scanedTask.TaskData.FSPercent / 100).RoundDouble45();
                    double rangeError = scanedTask.TaskData.RangeErrorValue.RoundDouble45();
                    double readError = scanedTask.TaskData.ReadErrorValue.RoundDouble45();

                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy = new PressureAccuracy();
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.Type = AccuracyType.Custom;

                    // The range is cut at FS into two segments. Low to FS passes 0 and rangeError
                    // as its third and fourth arguments, FS to high passes readError and 0, so
                    // each segment carries only one of the two error values.
                    SegmentAccuracyItem item1 =
                     new SegmentAccuracyItem(scanedTask.TaskData.OutputingLow, FS, 0, rangeError, scanedTask.TaskData.OutputingUnit);
                    SegmentAccuracyItem item2 =
                     new SegmentAccuracyItem(FS, scanedTask.TaskData.OutputingHigh, readError, 0, scanedTask.TaskData.OutputingUnit);

                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy = new SegmentAccuracy();
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems = new ObservableCollection<SegmentAccuracyItem>();
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems.Add(item1);
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems.Add(item2);

                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.ToString();
                }
                //分辨率的数值
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution = scanedTask.TaskData.Resolution.RoundDouble45();
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                #endregion

                #region 分辨率
                //分辨率的显示小数点位数
                int digits = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution.GetDataDigits();
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution = Math.Pow(10, -digits);
                #endregion

                #region 证书编号
                // Without the user-plugin record number, a serial number is drawn for this
                // classification and type and appended to the global prefix. If that yields null,
                // the task name is used after the prefix instead.
                if (!UserPluginProfile.EnabledGetRecordNo)
                {
                    SerialNumber serialNumber = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                    if (serialNumber != null)
                        calibrationRecord.CalibrationInfo.RecordNo =
                            GlobalParam.Instance.Prefix + serialNumber.CurrentSerialNumberString;
                    else
                        calibrationRecord.CalibrationInfo.RecordNo =
                            GlobalParam.Instance.Prefix + scanedTask.TaskData.TaskName;
                }
                else
                {
                    // In this case the plugin supplies the whole record number, and
                    // GlobalParam.Instance.Prefix is not added.
                    calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
                }
                #endregion

                #region 校准时间间隔
                // The interval value and date type come from the global gauge settings, not from
                // the scanned task.
                calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.DigitalPressureGauge.CalIntervalValue;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.DigitalPressureGauge.CalIntervalDateTypeID;
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is computed from whatever CalibrationDate the incoming record
                // carries, plus the interval just set.
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, (double)calibrationRecord.CalibrationInfo.CalIntervalValue, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                #endregion

                #region 工业规范
                //任务没有此数据 取默认工业规范
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {


                    // When the profile lists norms, the first one becomes the record's norm code
                    // and name.
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;

                    // A fresh list replaces any earlier one, so it holds exactly the profile's
                    // norms in their order, each wrapped for serialization.
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm serializableIndustryNorm = new SerializableIndustryNorm(item);

                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                    }

                }
                #endregion

                #region 校准业务类型 JJG是校验 其余是校准
                // JJG always means verification, and JJGCalibrationMode then follows the global
                // IsCalibrationMode flag. Every other standard means calibration, with
                // JJGCalibrationMode forced to true.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                    if (GlobalParam.Instance.IsCalibrationMode)
                    {
                        calibrationRecord.JJGCalibrationMode = true;
                    }
                    else
                    {
                        calibrationRecord.JJGCalibrationMode = false;
                    }
                }
                else
                {
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                    calibrationRecord.JJGCalibrationMode = true;
                }
                #endregion

                #region 校准流程 /加载/制动 加载 ---> 制动 ---> 卸荷 制动---> 加载 ---> 卸荷
                // The set points are counted by sign. Points -0.5, 0, 5 and 10 give SetPointNumber
                // 3 and NegativeSetPointNumber 1, because zero counts as non-negative.
                var as_found_FlowProfile = new PressureCalibrationProfile();
                // The profile takes its range from the UUT info set above rather than rebuilding
                // it from the task.
                as_found_FlowProfile.Range = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range;
                as_found_FlowProfile.IsTapping = scanedTask.TaskData.IsTapped;
                as_found_FlowProfile.SetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t >= 0).Count();
                as_found_FlowProfile.NegativeSetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t < 0).Count();
                as_found_FlowProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                // Each scanned set point is rounded with RoundDouble45 and numbered from 1 in list
                // order.
                for (int i = 0; i < scanedTask.TaskData.CalibrationPointValue.Count; i++)
                {
                    CalibrationPointInfo info = new CalibrationPointInfo((scanedTask.TaskData.CalibrationPointValue[i]).RoundDouble45());
                    info.SequenceNumber = i + 1;
                    as_found_FlowProfile.Points.Add(info);
                }
                // An as-found task uses the as-found cycle count; as-left and combined tasks use
                // the as-left count. Any other status leaves Cycles at the new profile's initial
                // value.
                switch (scanedTask.TaskData.Status)
                {
                    case TestDataType.ASFound:
                        as_found_FlowProfile.Cycles = scanedTask.TaskData.AsFoundCycles;
                        break;
                    case TestDataType.ASLeft:
                    case TestDataType.ASFoundAndASLeft:
                        as_found_FlowProfile.Cycles = scanedTask.TaskData.AsLeftCycles;
                        break;
                }
                #endregion

                #region 检测数据实例化
                // Each test data set gets its own profile instance, so DivisionMethod can differ
                // between them; both use the global accuracy settings.
                var as_left_FlowProfile = new PressureCalibrationProfile();
                as_left_FlowProfile.Range = as_found_FlowProfile.Range;
                as_left_FlowProfile.IsTapping = as_found_FlowProfile.IsTapping;
                as_left_FlowProfile.SetPointNumber = as_found_FlowProfile.SetPointNumber;
                as_left_FlowProfile.NegativeSetPointNumber = as_found_FlowProfile.NegativeSetPointNumber;
                // A new collection holding the same point items, so adding or removing points in
                // one profile does not change the other's list.
                as_left_FlowProfile.Points = new ObservableCollection<CalibrationPointInfo>(as_found_FlowProfile.Points);
                as_left_FlowProfile.Cycles = as_found_FlowProfile.Cycles;
                // Both test data get the same UUTInfo and the same global accuracy settings, but
                // each gets its own profile.
                calibrationRecord.AsFoundData = new DigitalPressureGauge_TestData((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo), as_found_FlowProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                calibrationRecord.AsLeftData = new DigitalPressureGauge_TestData((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo), as_left_FlowProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                #endregion

                #region 导入数据
                // Both lists are recreated on every cycle, so they only ever hold one cycle's
                // points.
                ObservableCollection<DigitalPressureGaugeSetPointData> data_To, data_Back;

                // This block fills AsFoundData from the as-found list when calibration mode is on,
                // when the standard is ISO17025, or when the task is as-found only. Otherwise an
                // as-left or combined task feeds its as-left list into AsFoundData in the next
                // block, and the status switch at the end decides where that set ends up.
                if ((GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025) ||
                 scanedTask.TaskData.Status == TestDataType.ASFound)
                {
                    //升压
                    for (int j = 0; j < scanedTask.TaskData.AsFoundCycles; j++)
                    {
                        data_To = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        data_Back = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        // The flat reading list is split evenly by cycle with integer division.
                        // With 12 entries and 3 cycles there are 4 per cycle, and cycle j = 1
                        // reads entries 4 to 7. A 13th entry would never be read. With zero cycles
                        // the loop body never runs, so this division is never reached.
                        int pPointsPerCycleCount = scanedTask.AsFoundCalibrationDataList.Count / scanedTask.TaskData.AsFoundCycles;
                        // Covers only this cycle's slice of the list.
                        for (int i = j * pPointsPerCycleCount; i < j * pPointsPerCycleCount + pPointsPerCycleCount; i++)
                        {
                            CalibrationPointInfo info = new CalibrationPointInfo();
                            info.SequenceNumber = i + 1;
                            info.Unit = scanedTask.TaskData.OutputingUnit;
                            // The set point repeats per cycle through i % pPointsPerCycleCount.
                            // CalibrationPointValue must therefore hold at least
                            // pPointsPerCycleCount values; otherwise the index throws and the
                            // outer catch reports the task as failed.
                            info.SetPoint = scanedTask.TaskData.CalibrationPointValue[i % pPointsPerCycleCount];
                            info.SetPoint = info.SetPoint.RoundDouble45();
                            // Both two-way modes read the separate Down columns for the return
                            // stroke. Any other mode gives the return point a copy of the up
                            // values.
                            if (scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.FromLowToHighToLow ||
                                scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.FromHighToLowToHigh)
                            {
                                //数据图表是有状态的，所以需要分别保存
                                DigitalPressureGaugeSetPointData currentData_To = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, info);
                                // To and Back are separate objects, but they share the same info
                                // as their calibration point.
                                DigitalPressureGaugeSetPointData currentData_Back = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, info);
                                currentData_To.SequenceNumber = ((i % pPointsPerCycleCount) + 1);
                                // Up points are numbered 1 to n and return points 2n down to n+1.
                                // With 4 points per cycle, positions 0 to 3 give To 1, 2, 3, 4 and
                                // Back 8, 7, 6, 5. Back is later added in reverse, so a cycle
                                // reads 1 to 8 in order.
                                currentData_Back.SequenceNumber = ((pPointsPerCycleCount + pPointsPerCycleCount) - (i % pPointsPerCycleCount));
                                currentData_To.CycleIndex = j + 1;
                                currentData_Back.CycleIndex = j + 1;
                                currentData_To.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                currentData_Back.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                currentData_To.CalibrationPoint = info;
                                currentData_Back.CalibrationPoint = info;
                                double temp = double.NaN;
                                // TryParse follows the current thread culture and returns false
                                // for null or unparsable text, so a missing reading becomes NaN
                                // instead of failing the import.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].StandardValueUp, out temp))
                                    currentData_To.RefValue = temp;
                                else
                                    currentData_To.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].StandardValueDown, out temp))
                                    currentData_Back.RefValue = temp;
                                else
                                    currentData_Back.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ReadingValueUp, out temp))
                                    currentData_To.UUTValue = temp;
                                else
                                    currentData_To.UUTValue = double.NaN;

                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ReadingValueDown, out temp))
                                    currentData_Back.UUTValue = temp;
                                else
                                    currentData_Back.UUTValue = double.NaN;
                                //数据添加
                                data_To.Add(currentData_To);
                                data_Back.Add(currentData_Back);
                            }
                            else
                            {
                                // One-way modes build the same pair of objects. Only the Up
                                // columns are read here, and the return point mirrors them.
                                DigitalPressureGaugeSetPointData currentData_To = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, info);
                                DigitalPressureGaugeSetPointData currentData_Back = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, info);
                                currentData_To.SequenceNumber = ((i % pPointsPerCycleCount) + 1);
                                currentData_Back.SequenceNumber = ((pPointsPerCycleCount + pPointsPerCycleCount) - (i % pPointsPerCycleCount));
                                currentData_To.CycleIndex = j + 1;
                                currentData_Back.CycleIndex = j + 1;
                                currentData_To.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                currentData_Back.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                currentData_To.CalibrationPoint = info;
                                currentData_Back.CalibrationPoint = info;
                                double temp = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].StandardValueUp, out temp))
                                    currentData_To.RefValue = temp;
                                else
                                    currentData_To.RefValue = double.NaN;

                                // The return point copies the up reading, so a one-way task still
                                // yields symmetric pairs if the return data are stored below.
                                currentData_Back.RefValue = currentData_To.RefValue;

                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ReadingValueUp, out temp))
                                    currentData_To.UUTValue = temp;
                                else
                                    currentData_To.UUTValue = double.NaN;

                                currentData_Back.UUTValue = currentData_To.UUTValue;
                                //数据添加
                                data_To.Add(currentData_To);
                                data_Back.Add(currentData_Back);
                            }
                        }

                        // DivisionMethod is reset to OneWay on every cycle. Since the condition
                        // below does not depend on the cycle, the value left after the last cycle
                        // is the same as after the first. With zero cycles the profile keeps its
                        // initial value.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int i = 0; i < data_To.Count; i++)
                        {
                            (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(data_To[i]);
                        }

                        //JJG模式下，同时保存返回数据
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG ||
                         scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.FromHighToLowToHigh)
                        {
                            // Return points are stored under JJG or in high-to-low-to-high mode,
                            // after the same cycle's up points and in reverse list order. In
                            // low-to-high-to-low mode outside JJG, the return points are built but
                            // never stored.
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            // Walking backward restores ascending sequence numbers, since
                            // data_Back was filled with descending ones.
                            for (int i = data_Back.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(data_Back[i]);
                            }
                        }
                    }
                    // Both the UUT and the reference decimal digits take the same StandardBit
                    // value.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                }
                else if (scanedTask.TaskData.Status == TestDataType.ASLeft || scanedTask.TaskData.Status == TestDataType.ASFoundAndASLeft)
                {
                    //升压
                    for (int j = 0; j < scanedTask.TaskData.AsLeftCycles; j++)
                    {
                        // Same construction as the as-found block, but it reads the as-left list
                        // and cycle count while still writing into AsFoundData. The status switch
                        // below moves or keeps this set.
                        data_To = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        data_Back = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        // As before, the as-left list is split evenly per cycle by integer
                        // division, and any remainder is ignored.
                        int pPointsPerCycleCount = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int i = j * pPointsPerCycleCount; i < j * pPointsPerCycleCount + pPointsPerCycleCount; i++)
                        {
                            CalibrationPointInfo info = new CalibrationPointInfo();
                            info.SequenceNumber = i + 1;
                            info.Unit = scanedTask.TaskData.OutputingUnit;
                            info.SetPoint = scanedTask.TaskData.CalibrationPointValue[i % pPointsPerCycleCount];
                            info.SetPoint = info.SetPoint.RoundDouble45();
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.FromLowToHighToLow ||
                                scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.FromHighToLowToHigh)
                            {
                                //数据图表是有状态的，所以需要分别保存
                                DigitalPressureGaugeSetPointData currentData_To = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, info);
                                // The owner passed is AsFoundData, matching the collection these
                                // points are added to.
                                DigitalPressureGaugeSetPointData currentData_Back = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, info);
                                currentData_To.SequenceNumber = ((i % pPointsPerCycleCount) + 1);
                                currentData_Back.SequenceNumber = ((pPointsPerCycleCount + pPointsPerCycleCount) - (i % pPointsPerCycleCount));
                                currentData_To.CycleIndex = j + 1;
                                currentData_Back.CycleIndex = j + 1;
                                currentData_To.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                currentData_Back.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                currentData_To.CalibrationPoint = info;
                                currentData_Back.CalibrationPoint = info;
                                double temp = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueUp, out temp))
                                    currentData_To.RefValue = temp;
                                else
                                    currentData_To.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueDown, out temp))
                                    currentData_Back.RefValue = temp;
                                else
                                    currentData_Back.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueUp, out temp))
                                    currentData_To.UUTValue = temp;
                                else
                                    currentData_To.UUTValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueDown, out temp))
                                    currentData_Back.UUTValue = temp;
                                else
                                    currentData_Back.UUTValue = double.NaN;
                                //数据添加
                                data_To.Add(currentData_To);
                                data_Back.Add(currentData_Back);
                            }
                            else
                            {
                                // One-way as-left readings, again owned by and stored into
                                // AsFoundData.
                                DigitalPressureGaugeSetPointData currentData_To = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, info);
                                DigitalPressureGaugeSetPointData currentData_Back = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, info);
                                currentData_To.SequenceNumber = ((i % pPointsPerCycleCount) + 1);
                                currentData_Back.SequenceNumber = ((pPointsPerCycleCount + pPointsPerCycleCount) - (i % pPointsPerCycleCount));
                                currentData_To.CycleIndex = j + 1;
                                currentData_Back.CycleIndex = j + 1;
                                currentData_To.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                currentData_Back.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                currentData_To.CalibrationPoint = info;
                                currentData_Back.CalibrationPoint = info;
                                double temp = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueUp, out temp))
                                    currentData_To.RefValue = temp;
                                else
                                    currentData_To.RefValue = double.NaN;


                                currentData_Back.RefValue = currentData_To.RefValue;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueUp, out temp))
                                    currentData_To.UUTValue = temp;
                                else
                                    currentData_To.UUTValue = double.NaN;

                                currentData_Back.UUTValue = currentData_To.UUTValue;
                                //数据添加
                                data_To.Add(currentData_To);
                                data_Back.Add(currentData_Back);
                            }
                        }

                        // Same per-cycle OneWay reset as in the as-found block.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int i = 0; i < data_To.Count; i++)
                        {
                            (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(data_To[i]);
                        }

                        //JJG模式下，同时保存返回数据
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG ||
                         scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.FromHighToLowToHigh)
                        {
                            // The return-data rule follows the as-left process mode here.
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            for (int i = data_Back.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(data_Back[i]);
                            }
                        }
                    }
                    // The digit counts on AsFoundData come from the as-left StandardBit, because
                    // this set holds as-left readings.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }


                //如果是校准业务，实测的时候也是获取AsLeft的数据
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    //升压
                    for (int j = 0; j < scanedTask.TaskData.AsLeftCycles; j++)
                    {
                        // This block runs in calibration mode or under ISO17025 whatever the
                        // status, and writes into AsLeftData with its own profile. The first block
                        // ran under the same condition, so in these modes each test data is filled
                        // from its own scanned list.
                        data_To = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        data_Back = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        // The per-cycle split uses the as-left list and cycle count, with the same
                        // integer division and ignored remainder.
                        int pPointsPerCycleCount = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int i = j * pPointsPerCycleCount; i < j * pPointsPerCycleCount + pPointsPerCycleCount; i++)
                        {
                            CalibrationPointInfo info = new CalibrationPointInfo();
                            info.SequenceNumber = i + 1;
                            info.Unit = scanedTask.TaskData.OutputingUnit;
                            info.SetPoint = scanedTask.TaskData.CalibrationPointValue[i % pPointsPerCycleCount];
                            info.SetPoint = info.SetPoint.RoundDouble45();
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.FromLowToHighToLow ||
                                scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.FromHighToLowToHigh)
                            {
                                //数据图表是有状态的，所以需要分别保存
                                DigitalPressureGaugeSetPointData currentData_To = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, info);
                                // The owner here is AsLeftData, matching where these points are
                                // stored.
                                DigitalPressureGaugeSetPointData currentData_Back = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, info);
                                currentData_To.SequenceNumber = ((i % pPointsPerCycleCount) + 1);
                                currentData_Back.SequenceNumber = ((pPointsPerCycleCount + pPointsPerCycleCount) - (i % pPointsPerCycleCount));
                                currentData_To.CycleIndex = j + 1;
                                currentData_Back.CycleIndex = j + 1;
                                currentData_To.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                currentData_Back.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                currentData_To.CalibrationPoint = info;
                                currentData_Back.CalibrationPoint = info;
                                double temp = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueUp, out temp))
                                    currentData_To.RefValue = temp;
                                else
                                    currentData_To.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueDown, out temp))
                                    currentData_Back.RefValue = temp;
                                else
                                    currentData_Back.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueUp, out temp))
                                    currentData_To.UUTValue = temp;
                                else
                                    currentData_To.UUTValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueDown, out temp))
                                    currentData_Back.UUTValue = temp;
                                else
                                    currentData_Back.UUTValue = double.NaN;
                                //数据添加
                                data_To.Add(currentData_To);
                                data_Back.Add(currentData_Back);
                            }
                            else
                            {
                                DigitalPressureGaugeSetPointData currentData_To = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, info);
                                DigitalPressureGaugeSetPointData currentData_Back = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, info);
                                currentData_To.SequenceNumber = ((i % pPointsPerCycleCount) + 1);
                                currentData_Back.SequenceNumber = ((pPointsPerCycleCount + pPointsPerCycleCount) - (i % pPointsPerCycleCount));
                                currentData_To.CycleIndex = j + 1;
                                currentData_Back.CycleIndex = j + 1;
                                currentData_To.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                currentData_Back.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                currentData_To.CalibrationPoint = info;
                                currentData_Back.CalibrationPoint = info;
                                // The starting value does not matter, because TryParse always
                                // assigns its out parameter.
                                double temp = 0;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueUp, out temp))
                                    currentData_To.RefValue = temp;
                                else
                                    currentData_To.RefValue = double.NaN;


                                currentData_Back.RefValue = currentData_To.RefValue;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueUp, out temp))
                                    currentData_To.UUTValue = temp;
                                else
                                    currentData_To.UUTValue = double.NaN;
                                currentData_Back.UUTValue = currentData_To.UUTValue;
                                //数据添加
                                data_To.Add(currentData_To);
                                data_Back.Add(currentData_Back);
                            }
                        }

                        // Same OneWay reset, now on the as-left profile, which is a separate
                        // object from the as-found one.
                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int i = 0; i < data_To.Count; i++)
                        {
                            (calibrationRecord.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(data_To[i]);
                        }

                        //JJG模式下，同时保存返回数据
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG ||
                         scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.FromHighToLowToHigh)
                        {
                            // Return points go into AsLeftData under the same rule as the other
                            // blocks.
                            calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            for (int i = data_Back.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(data_Back[i]);
                            }
                        }
                    }
                    // Digit counts for the as-left set come from the as-left StandardBit.
                    calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }
                // The task status decides which filled sets are kept. A null set is skipped by the
                // calculation step and, from here on, treated as absent.
                switch (scanedTask.TaskData.Status)
                {
                    // An as-found task keeps only AsFoundData.
                    case TestDataType.ASFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case TestDataType.ASLeft:
                        // In verification mode under JJG, AsFoundData, which the second block
                        // filled from the as-left list, is kept and AsLeftData is dropped.
                        if ((!GlobalParam.Instance.IsCalibrationMode) && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else
                        {
                            // In verification mode under a standard that is neither JJG nor
                            // ISO17025, the as-left readings sitting in AsFoundData move to
                            // AsLeftData. In calibration mode or under ISO17025, AsLeftData
                            // already holds them from the third block.
                            if ((!GlobalParam.Instance.IsCalibrationMode) && calibrationRecord.UUTConfiguration.StandardType != IndustryStandardType.ISO17025)
                            {
                                calibrationRecord.AsLeftData = calibrationRecord.AsFoundData;
                            }
                            // In every non-JJG-verification case of an as-left task, AsFoundData
                            // is cleared, so only the as-left set remains.
                            calibrationRecord.AsFoundData = null;
                        }
                        break;
                    case TestDataType.ASFoundAndASLeft:
                        // A combined task keeps both sets unless it is verification under JJG,
                        // where only AsFoundData remains.
                        if ((!GlobalParam.Instance.IsCalibrationMode) && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                }
                #endregion
                // The calculation has its own catch, so a calculation failure is only logged and
                // the record is still saved and reported.
                try
                {
                    if (calibrationRecord.AsFoundData != null)
                    {
                        // Each surviving set is given the record's UUTInfo before Calculate runs.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;

                        calibrationRecord.AsFoundData.Calculate();
                        // When both sets exist, this result is overwritten by the as-left result
                        // below.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;

                        calibrationRecord.AsLeftData.Calculate();
                        // The as-left result wins whenever AsLeftData survived.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception e)
                {
                    // Only logged, so the import carries on to saving without a result from the
                    // failed set.
                    Cal2Logger.Instance.Exception(e);
                }

                // Saved even if the calculation failed. If saving throws, the outer catch runs and
                // recordNos is not extended.
                CalibrationDataDAO.SaveForDataCenter(calibrationRecord);

                // recordNos gathers numbers across calls, each followed by two spaces. Starting
                // empty, records R1 and R2 give "[R1]  [R2]  ".
                recordNos = recordNos + string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception e)
            {
                // Any failure above shows the task name with the localized failure text and logs
                // the exception. The record may be partly filled, and nothing is appended to
                // recordNos.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                  string.Format("{0} {1}", scanedTask.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                Cal2Logger.Instance.Exception(e);
            }
        }
    }
}
