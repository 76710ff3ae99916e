/*
 * Builds a calibration record for an I/P converter from one scanned pressure-controller task and
 * saves it for the data center. The task's range, resolution, transfer function, pressure type and
 * accuracy fill the UUT info. A default UUT profile supplies the calibration items, and global
 * settings supply the record number, interval and due date. The task's set points and its as-found
 * and as-left reading lists become round-trip set-point data, which is then calculated. The record
 * number of each saved record is appended to the caller's `recordNos` string, and any failure
 * shows a localized import-failure message naming the task.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.UserPlugin;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Common.Data;
using DataEnumeration = Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC;
using TaskProcessMode = Selbera.Comm.Data.APC.TaskProcessMode;

using Cal2.UserPlugs.UserPlugsBase;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    /// <summary>
    /// 压力控制器TASK导入视图模型
    /// </summary>
    public partial class APCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// 导入IP转换器对应的数据
        /// </summary>
        public void ImportIPConverterData(ScanedTask scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            // Every step sits inside this try, so a failure anywhere (a missing UUT type, a short
            // point list, a null interval) skips the save and the `recordNos` update and ends in
            // the message box at the bottom.
            try
            {
                #region UUTInfo
                // The record's UUT info is replaced with a fresh `IPConvertersInfo`, and the casts
                // below rely on that concrete type.
                calibrationRecord.UUTInfo = new IPConvertersInfo();
                // `FirstOrDefault` returns null when no entry has ID 1001100; the `Name` read on
                // the next line then throws, and the outer catch reports the task as failed.
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 1001100).FirstOrDefault();
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                // When `IsNotMatchUUT` is true, the task name is used directly as the factory
                // number. Otherwise `GetUUTDetailInfo` is handed the record and the task name, and
                // its return value replaces `calibrationRecord` for the rest of the method.
                if (IsNotMatchUUT)
                {
                    calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;
                }
                else
                {
                    calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskData.TaskName);
                }

                ((IPConvertersInfo)calibrationRecord.UUTInfo).InputSignal = new Signal();
                ((IPConvertersInfo)calibrationRecord.UUTInfo).InputSignal.Type = SignalType.ElectricSignal;
                ((IPConvertersInfo)calibrationRecord.UUTInfo).InputSignal.LRV = scanedTask.TaskData.OutputingLow;
                ((IPConvertersInfo)calibrationRecord.UUTInfo).InputSignal.URV = scanedTask.TaskData.OutputingHigh;
                ((IPConvertersInfo)calibrationRecord.UUTInfo).InputSignal.Unit = scanedTask.TaskData.OutputingUnit;
                ((IPConvertersInfo)calibrationRecord.UUTInfo).OutputSignal = new PressureRange(scanedTask.TaskData.InputingLow, scanedTask.TaskData.InputingHigh, scanedTask.TaskData.InputingUnit);
                ((PressureGaugeInfo)(IPConvertersInfo)calibrationRecord.UUTInfo).Range = new PressureRange(scanedTask.TaskData.InputingLow, scanedTask.TaskData.InputingHigh, scanedTask.TaskData.InputingUnit);
                ((PressureGaugeInfo)(IPConvertersInfo)calibrationRecord.UUTInfo).Resolution = scanedTask.TaskData.Resolution;
                ((IPConvertersInfo)calibrationRecord.UUTInfo).TransferFunction = scanedTask.TaskData.XmittransferFuncion == DataEnumeration.TransferFunction.Linear ? DomainModel.TransferFunction.Linear : DomainModel.TransferFunction.Square;
                ((PressureGaugeInfo)(IPConvertersInfo)calibrationRecord.UUTInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                // An absolute, differential or gauge task pressure type picks sensor type A, D or
                // G; any other value leaves `SensorType` as the fresh info object set it.
                switch (scanedTask.TaskData.PressureType)
                {
                    // Absolute pressure maps to sensor type A.
                    case PressureType.Absolute:
                        ((PressureGaugeInfo)(IPConvertersInfo)calibrationRecord.UUTInfo).SensorType = PressureSensorType.A;
                        break;
                    // Differential pressure maps to sensor type D.
                    case PressureType.Differential:
                        ((PressureGaugeInfo)(IPConvertersInfo)calibrationRecord.UUTInfo).SensorType = PressureSensorType.D;
                        break;
                    // Gauge pressure maps to sensor type G.
                    case PressureType.Gauge:
                        ((PressureGaugeInfo)(IPConvertersInfo)calibrationRecord.UUTInfo).SensorType = PressureSensorType.G;
                        break;
                }

                // The default profile for the UUT type must be loaded first, because the two calls
                // below and the item-config read after them all work on it.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                // Both helpers take a collection, so the single configuration is wrapped in a
                // one-element collection each time.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });

                // The record's item config is the profile's own `CalibrationItemList`, so the
                // status changes below are made on that list.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                // Only JJG-standard profiles adjust the "TappedChanges" item; other standards keep
                // whatever status the loaded settings gave it.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {

                    // `All` stops at the first element whose lambda returns false. Because the
                    // lambda always returns true, `All` acts as a for-each that sets the status on
                    // every item coded "TappedChanges".
                    if (scanedTask.TaskData.IsTapped)

                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges")
                        .All(t =>
                        {
                            // A tapped instrument includes the tapped-change item in the
                            // calibration.
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                    else
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges")
                        .All(t =>
                        {
                            // An untapped instrument excludes the tapped-change item from
                            // calibration.
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                }
                #endregion UUTInfo

                #region 精度

                ((PressureGaugeInfo)(IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy = new PressureAccuracy();
                // JJG records express accuracy as a verification level, and all other standards
                // express it as percent of full span. Either way the number comes from the task's
                // range error value, rounded to 7 decimal places.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    ((PressureGaugeInfo)(IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                else
                    ((PressureGaugeInfo)(IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy.Type = AccuracyType.FullSpan;
                ((PressureGaugeInfo)(IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.RangeErrorValue, 7);
                ((UUTBaseInfo)(IPConvertersInfo)calibrationRecord.UUTInfo).AccuracyStr = ((PressureGaugeInfo)(IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy.ToString();

                //如果导入的精度不在列表中，则添加并保存
                try
                {
                    // `First` throws when no listed accuracy is within 0.00001 of the imported
                    // value, and that exception is what sends control to the catch. For example,
                    // if 0.25 is listed, an import of 0.2500001 counts as present and nothing is
                    // saved.
                    double temp = GlobalParam.Instance.IPConverters.Accuracy.AccuracyList.AsEnumerable()
                        .Where(t => Math.Abs(t - ((PressureGaugeInfo)(IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    // The unmatched accuracy is added to the in-memory custom list first, so the
                    // persisted string below includes it.
                    GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList.Add(((PressureGaugeInfo)(IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy.FSPercent);
                    // The whole custom list is written back under
                    // "CalSettings"/"CustomAccuracyList"/"IPConverters" as one string joined with
                    // ":". For example, custom values 0.3 and 0.7 are stored as "0.3:0.7" by
                    // `DataConverter.JoinWithIC`.
                    SystemSetDAO oSystemSetDAO = new SystemSetDAO(string.Empty, "CalSettings");
                    oSystemSetDAO.SetValue(string.Empty, "CalSettings", "CustomAccuracyList", "IPConverters", DataConverter.JoinWithIC(GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList.ToArray(), ":"));
                    oSystemSetDAO.Save();
                }
                #endregion

                #region 记录编号
                // A user plugin, when enabled, supplies the record number for the UUT type instead
                // of the serial-number table.
                if (UserPluginProfile.EnabledGetRecordNo)
                {
                    calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
                }
                else
                {
                    // The serial number is looked up by classification and UUT type.
                    SerialNumber serialNumber = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                    // With a serial number, the record number is the global prefix plus its
                    // current serial string; without one, it falls back to the prefix plus the
                    // task name.
                    if (serialNumber != null)
                        calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + serialNumber.CurrentSerialNumberString;
                    else
                        calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + scanedTask.TaskData.TaskName;
                }
                //时间间隔、记录卡到期日、行业规范
                calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.IPConverters.CalIntervalValue;
                // The interval value and date-type ID come from the I/P converter settings, not
                // from the task.
                calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.IPConverters.CalIntervalDateTypeID;
                // The list of interval date types is attached to the record as well as the chosen
                // type ID.
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // `.Value` throws when the configured interval is null, which the outer catch
                // reports as a failed import. The due date is computed from the record's
                // calibration date using the interval assigned just above.
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                // A null or empty norm list leaves all three norm fields on the record untouched.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // The first norm in the profile becomes the record's main norm code and name.
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    // Every norm, including the first, is copied into a serializable wrapper, in
                    // profile order.
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        // Each profile norm is wrapped in a `SerializableIndustryNorm` before it
                        // is stored on the record.
                        var serializableIndustryNorm = new SerializableIndustryNorm(item);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                    }
                }

                // JJG records are verifications and follow the global calibration-mode flag. Every
                // other standard is a calibration and always sets `JJGCalibrationMode` to true.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    // JJG records are stored with the verification business type.
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                    // Under JJG, `JJGCalibrationMode` simply copies the global calibration-mode
                    // flag.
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
                    // Non-JJG standards always record the calibration business type.
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                    calibrationRecord.JJGCalibrationMode = true;
                }

                #endregion

                #region CalibrationProfile
                // One profile object is built here and handed to both the as-found and as-left
                // test data below.
                IPConvertersCalibrationProfile jJG23_1989Profile = new IPConvertersCalibrationProfile();
                // The electrical range is the input signal object set on the UUT info above, not a
                // copy.
                jJG23_1989Profile.ElectricRange = ((IPConvertersInfo)calibrationRecord.UUTInfo).InputSignal;
                // Points of zero and above count as ordinary set points, and negative points are
                // counted separately. For example, task points {-20, 0, 50, 100} give 3 and 1.
                jJG23_1989Profile.SetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t >= 0).Count();
                jJG23_1989Profile.NegativeSetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t < 0).Count(); //负压点的个数
                // The profile points follow the task's point order, with 1-based sequence numbers
                // and each value rounded to 7 decimal places.
                jJG23_1989Profile.Points = new ObservableCollection<CalibrationPointInfo>();
                for (int i = 0; i < scanedTask.TaskData.CalibrationPointValue.Count; i++)
                {
                    CalibrationPointInfo calibrationPointInfo = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.CalibrationPointValue[i], 7));
                    calibrationPointInfo.SequenceNumber = i + 1;
                    jJG23_1989Profile.Points.Add(calibrationPointInfo);
                }
                // An as-found task takes the as-found cycle count. As-left and combined tasks take
                // the as-left count, and any other status leaves `Cycles` unset here.
                switch (scanedTask.TaskData.Status)
                {
                    case DataEnumeration.TestDataType.AsFound:
                        jJG23_1989Profile.Cycles = scanedTask.TaskData.AsFoundCycles;
                        break;
                    case DataEnumeration.TestDataType.AsLeft:
                    case DataEnumeration.TestDataType.AsFoundAsLeft:
                        jJG23_1989Profile.Cycles = scanedTask.TaskData.AsLeftCycles;
                        break;
                }

                #endregion CalibrationProfile

                #region TestData
                // Both test data are built with the I/P converter accuracy settings; which of them
                // survive is decided by the switch after the data loops.
                calibrationRecord.AsFoundData = new JJG23_1989_TestData((IPConvertersInfo)calibrationRecord.UUTInfo, jJG23_1989Profile, GlobalParam.Instance.IPConverters.Accuracy);
                calibrationRecord.AsLeftData = new JJG23_1989_TestData((IPConvertersInfo)calibrationRecord.UUTInfo, jJG23_1989Profile, GlobalParam.Instance.IPConverters.Accuracy);

                // These two collections are created here and recreated on each as-left cycle
                // below.
                ObservableCollection<DigitalPressureGaugeSetPointData> AscPressureSetPoints = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                ObservableCollection<DigitalPressureGaugeSetPointData> DescPressureSetPoints = new ObservableCollection<DigitalPressureGaugeSetPointData>();

                #region AsFound
                ((JJG23_1989_TestData)calibrationRecord.AsFoundData).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                // The as-found list is filled from the as-found readings in calibration mode,
                // under ISO17025, or for an as-found task. Otherwise, for as-left or combined
                // tasks, the else-if branch fills the as-found data from the as-left readings, and
                // the switch below decides where they end up.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 || scanedTask.TaskData.Status == DataEnumeration.TestDataType.AsFound)
                {
                    // With zero cycles the loop body never runs, so the division on the next line
                    // is never reached.
                    for (int i = 0; i < scanedTask.TaskData.AsFoundCycles; i++)
                    {
                        // Readings are split evenly across cycles by integer division. For
                        // example, 12 readings over 2 cycles give 6 points per cycle, and cycle 1
                        // covers indices 6 to 11. With 13 readings, index 12 is never read.
                        int pointNum = scanedTask.AsFoundCalibrationDataList.Count / scanedTask.TaskData.AsFoundCycles;
                        for (int j = i * pointNum; j < i * pointNum + pointNum; j++)
                        {
                            CalibrationPointInfo calibrationPoint = new CalibrationPointInfo();
                            // Sequence numbers run across cycles, so the second cycle of 6 points
                            // is numbered 7 to 12.
                            calibrationPoint.SequenceNumber = j + 1;
                            calibrationPoint.Unit = scanedTask.TaskData.OutputingUnit;
                            // `j % pointNum` maps each cycle back to the task's set points (index
                            // 7 gives point 1). `CalibrationPointValue` must hold at least
                            // `pointNum` values, or the index throws and the import fails.
                            calibrationPoint.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % pointNum];
                            calibrationPoint.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);
                            // Ascending or single mode reads all four columns: standard and
                            // reading, up and down. A value that does not parse is stored as NaN
                            // rather than failing the import.
                            if (scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.Asc || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.Single)
                            {
                                // Each entry links back to the as-found test data and records its
                                // 0-based cycle index.
                                RoundTripIPConvertersSetPointData ss = new RoundTripIPConvertersSetPointData();
                                ss.TestData = calibrationRecord.AsFoundData;
                                ss.CalibrationPoint = calibrationPoint;
                                ss.SequenceNumber = j + 1;
                                ss.CycleIndex = i;
                                double value = Double.NaN;
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueUp, out value))
                                    ss.AscRefValue = value;
                                else
                                    ss.AscRefValue = Double.NaN;

                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueDown, out value))
                                    ss.DescRefValue = value;
                                else
                                    ss.DescRefValue = Double.NaN;
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueUp, out value))
                                    ss.AscUUTValue = value;
                                else
                                    ss.AscUUTValue = Double.NaN;

                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueDown, out value))
                                    ss.DescUUTValue = value;
                                else
                                    ss.DescUUTValue = Double.NaN;
                                ((JJG23_1989_TestData)calibrationRecord.AsFoundData).PressureData.Add(ss);
                            }
                            else
                            {
                                // In the other process modes the data are one-way. Only the "Up"
                                // columns are parsed, and the descending values copy the ascending
                                // ones, so each point's up and down values are identical.
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                RoundTripIPConvertersSetPointData ss = new RoundTripIPConvertersSetPointData();
                                ss.TestData = calibrationRecord.AsFoundData;
                                ss.CalibrationPoint = calibrationPoint;
                                ss.SequenceNumber = j + 1;
                                ss.CycleIndex = i;
                                double value = Double.NaN;
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueUp, out value))
                                    ss.AscRefValue = value;
                                else
                                    ss.AscRefValue = Double.NaN;
                                // The descending reference mirrors the ascending one because only
                                // one direction was measured.
                                ss.DescRefValue = ss.AscRefValue;
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueUp, out value))
                                    ss.AscUUTValue = value;
                                else
                                    ss.AscUUTValue = Double.NaN;
                                // The descending reading mirrors the ascending one, for the same
                                // reason.
                                ss.DescUUTValue = ss.AscUUTValue;
                                ((JJG23_1989_TestData)calibrationRecord.AsFoundData).PressureData.Add(ss);
                            }

                        }
                    }
                    // The task's as-found standard bit sets both the UUT and the reference decimal
                    // digits.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                }
                else if (scanedTask.TaskData.Status == DataEnumeration.TestDataType.AsLeft || scanedTask.TaskData.Status == DataEnumeration.TestDataType.AsFoundAsLeft)
                {
                    // This branch runs outside calibration mode and outside ISO17025, for as-left
                    // or combined tasks. It still writes into the as-found data; the status switch
                    // below may move it to the as-left slot or keep it.
                    for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                    {
                        // Both collections are recreated at the start of every as-left cycle.
                        AscPressureSetPoints = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        DescPressureSetPoints = new ObservableCollection<DigitalPressureGaugeSetPointData>();

                        // The as-left readings are split evenly per cycle in the same way as the
                        // as-found ones.
                        int pointNum = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int j = i * pointNum; j < i * pointNum + pointNum; j++)
                        {
                            CalibrationPointInfo calibrationPoint = new CalibrationPointInfo();
                            calibrationPoint.SequenceNumber = j + 1;
                            calibrationPoint.Unit = scanedTask.TaskData.OutputingUnit;
                            // `j % pointNum` indexes the task's set points for the as-left cycles
                            // too, so the same length requirement applies.
                            calibrationPoint.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % pointNum];
                            calibrationPoint.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);
                            // Ascending or single mode parses all four as-left columns, and
                            // unparsable values become NaN.
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Asc || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Single)
                            {
                                RoundTripIPConvertersSetPointData ss = new RoundTripIPConvertersSetPointData();
                                // These entries point at the as-found test data, because that is
                                // the collection this branch fills.
                                ss.TestData = calibrationRecord.AsFoundData;
                                ss.CalibrationPoint = calibrationPoint;
                                ss.SequenceNumber = j + 1;
                                ss.CycleIndex = i;
                                double value = Double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out value))
                                    ss.AscRefValue = value;
                                else
                                    ss.AscRefValue = Double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueDown, out value))
                                    ss.DescRefValue = value;
                                else
                                    ss.DescRefValue = Double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out value))
                                    ss.AscUUTValue = value;
                                else
                                    ss.AscUUTValue = Double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueDown, out value))
                                    ss.DescUUTValue = value;
                                else
                                    ss.DescUUTValue = Double.NaN;
                                ((JJG23_1989_TestData)calibrationRecord.AsFoundData).PressureData.Add(ss);
                            }
                            else
                            {
                                // One-way mode: only the up columns are read, and the descending
                                // values copy them.
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                RoundTripIPConvertersSetPointData ss = new RoundTripIPConvertersSetPointData();
                                ss.TestData = calibrationRecord.AsFoundData;
                                ss.CalibrationPoint = calibrationPoint;
                                ss.SequenceNumber = j + 1;
                                ss.CycleIndex = i;
                                double value = Double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out value))
                                    ss.AscRefValue = value;
                                else
                                    ss.AscRefValue = Double.NaN;

                                // The descending reference copies the ascending reference.
                                ss.DescRefValue = ss.AscRefValue;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out value))
                                    ss.AscUUTValue = value;
                                else
                                    ss.AscUUTValue = Double.NaN;

                                // The descending reading copies the ascending reading.
                                ss.DescUUTValue = ss.AscUUTValue;
                                ((JJG23_1989_TestData)calibrationRecord.AsFoundData).PressureData.Add(ss);
                            }
                        }
                    }
                    // The digits come from the as-left standard bit, because the readings used
                    // here are the as-left ones.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }
                #endregion AsFound

                #region AsLeft
                ((JJG23_1989_TestData)calibrationRecord.AsLeftData).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                // The as-left data is filled from the as-left readings only in calibration mode or
                // under ISO17025; otherwise its list stays empty and the switch below may drop it.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    // With zero as-left cycles nothing is added, and the division is never
                    // evaluated.
                    for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                    {

                        // Points per cycle are the as-left reading count divided by the cycle
                        // count, using integer division.
                        int pointNum = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int j = i * pointNum; j < i * pointNum + pointNum; j++)
                        {
                            CalibrationPointInfo calibrationPoint = new CalibrationPointInfo();
                            calibrationPoint.SequenceNumber = j + 1;
                            calibrationPoint.Unit = scanedTask.TaskData.OutputingUnit;
                            // `j % pointNum` selects the task set point for each as-left entry.
                            calibrationPoint.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % pointNum];
                            calibrationPoint.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);
                            // Ascending or single mode parses all four as-left columns into
                            // entries owned by the as-left data.
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Asc || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Single)
                            {
                                RoundTripIPConvertersSetPointData ss = new RoundTripIPConvertersSetPointData();
                                // Unlike the branches above, these entries belong to the as-left
                                // test data.
                                ss.TestData = calibrationRecord.AsLeftData;
                                ss.CalibrationPoint = calibrationPoint;
                                ss.SequenceNumber = j + 1;
                                ss.CycleIndex = i;
                                double value = Double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out value))
                                    ss.AscRefValue = value;
                                else
                                    ss.AscRefValue = Double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueDown, out value))
                                    ss.DescRefValue = value;
                                else
                                    ss.DescRefValue = Double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out value))
                                    ss.AscUUTValue = value;
                                else
                                    ss.AscUUTValue = Double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueDown, out value))
                                    ss.DescUUTValue = value;
                                else
                                    ss.DescUUTValue = Double.NaN;
                                ((JJG23_1989_TestData)calibrationRecord.AsLeftData).PressureData.Add(ss);
                            }
                            else
                            {
                                // One-way mode for as-left data: only the up columns are read.
                                RoundTripIPConvertersSetPointData ss = new RoundTripIPConvertersSetPointData();
                                ss.TestData = calibrationRecord.AsLeftData;
                                ss.CalibrationPoint = calibrationPoint;
                                ss.SequenceNumber = j + 1;
                                ss.CycleIndex = i;
                                double value = Double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out value))
                                    ss.AscRefValue = value;
                                else
                                    ss.AscRefValue = Double.NaN;
                                // The descending reference copies the ascending reference.
                                ss.DescRefValue = ss.AscRefValue;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out value))
                                    ss.AscUUTValue = value;
                                else
                                    ss.AscUUTValue = Double.NaN;
                                // The descending reading copies the ascending reading.
                                ss.DescUUTValue = ss.AscUUTValue;
                                ((JJG23_1989_TestData)calibrationRecord.AsLeftData).PressureData.Add(ss);
                            }
                        }

                    }
                    // The as-left standard bit sets both decimal-digit counts of the as-left data.
                    calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }

                #endregion AsLeft

                // This switch decides which filled data sets the record keeps; a status not listed
                // keeps both.
                switch (scanedTask.TaskData.Status)
                {
                    // An as-found task never keeps as-left data, whatever was filled.
                    case DataEnumeration.TestDataType.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case DataEnumeration.TestDataType.AsLeft:
                        // For an as-left task in JJG verification mode, the as-left readings stay
                        // in the as-found slot, and the as-left slot is cleared.
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else
                        {
                            // Outside calibration mode, under neither JJG nor ISO17025, the
                            // as-left readings were built into the as-found data, so that object
                            // moves to the as-left slot. In every non-JJG-verification case the
                            // as-found slot is then cleared.
                            if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType != IndustryStandardType.ISO17025)
                                calibrationRecord.AsLeftData = calibrationRecord.AsFoundData;
                            calibrationRecord.AsFoundData = null;
                        }
                        break;
                    // A combined task keeps both sets, except in JJG verification mode, where only
                    // the as-found slot, filled from the as-left readings, is kept.
                    case DataEnumeration.TestDataType.AsFoundAsLeft:
                        // JJG verification mode drops the as-left slot for combined tasks as well.
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                }
                // A calculation failure is only logged, so the record is still saved, possibly
                // without a result.
                try
                {
                    // Each surviving data set is given the final UUT info before it is calculated.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Calculate();
                        // The as-found result is recorded first.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    // When both data sets exist, the as-left result overwrites the as-found one as
                    // the record's calibration result.
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // A calculation error is logged here and does not reach the outer catch, so
                    // the save below still runs.
                    Cal2Logger.Instance.Exception(ex);
                }
                #endregion

                // The record is saved before its number is reported, so a failed save leaves
                // `recordNos` unchanged.
                CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                // Numbers accumulate across calls through the `ref` parameter, for example "[R001]
                // [R002]  ".
                recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // Any failure shows the task name with a localized import-failure message, and
                // then the exception is logged.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", scanedTask.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                // The exception is logged after the message box is shown, so it is recorded even
                // though the import was abandoned.
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
