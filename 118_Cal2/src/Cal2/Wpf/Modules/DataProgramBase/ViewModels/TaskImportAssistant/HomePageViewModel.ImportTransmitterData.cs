/*
 * Turns one scanned transmitter task into a saved calibration record. ImportTransmitterData fills
 * the record's device info, configuration, calibration interval, industry norms and point profile
 * from the task settings. It then builds As-Found and As-Left test data from the task's raw
 * reading rows. Which rows land in which test data depends on
 * GlobalParam.Instance.IsCalibrationMode, the configuration's StandardType and the task's Status,
 * and a closing switch moves or drops the test data to match. Both remaining test data objects are
 * calculated and the record is saved through CalibrationDataDAO. The caller's recordNos string
 * collects each saved record number, while a failure shows a message naming the task and saves
 * nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;

using Selbera.Comm;
using Selbera.Comm.Common;
using Selbera.Comm.Common.Data;
using Selbera.Comm.Data.APC;
using TaskProcessMode = Selbera.Comm.Data.APC.TaskProcessMode;
using Selbera.Comm.Data.Common;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;
using Selbera.Comm.Serial;
using Selbera.Comm.Serial.Eventargs;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.IO.USB;
using Selbera.Comm.Common.Data.DevicesInfo.APC;

using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess.Config;

using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;

using Cal2.MetrologyBase;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.LabDevices.ViewModels;

using Cal2.Util;

using DomainModel_BC=Cal2.DomainModel.TestConfiguration;
using System.Windows.Threading;

using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.UserPlugin;
using System.Collections.Concurrent;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    public partial class HomePageViewModel : EmbedToolViewModel
    {
        #region 导入扫描数据
        /// <summary>
        /// Fills calibrationRecord in place from scanedTask; nothing is returned. Success shows
        /// only as the saved record and as "[RecordNo]  " appended to recordNos, so calling this
        /// once per task builds a string such as "[R1]  [R2]  ". The record must already carry a
        /// CalibrationInfo with a CalibrationDate, because the record number, interval and due date
        /// are written into it without creating it.
        /// </summary>
        public void ImportTransmitterData( ScanedTask scanedTask,CalibrationRecord calibrationRecord,ref string recordNos)
        {
            // Any exception below ends the import and is caught at the bottom. Examples are a UUT
            // type id with no match (FirstOrDefault gives null and .Name throws), too few point
            // values for the reading rows, a null interval value or a failed save. The user then
            // sees the task name with a failure text, and recordNos stays unchanged.
            try
            {
                // Every later cast to PressureTransmitterInfo relies on this object. With another
                // UUTInfo type those casts would yield null and the first property access would
                // throw into the outer catch.
                calibrationRecord.UUTInfo = new PressureTransmitterInfo();
                //UUTType
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100300).FirstOrDefault();
                //UUTClassification
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
                //UUT名称
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                // The task name serves as the factory number here and again as the record number
                // suffix when no serial number is available. The pressure range on the next line
                // comes from the task's Outputing low, high and unit fields, while the electrical
                // output signal further down uses the Inputing fields.
                calibrationRecord.UUTInfo.FactoryNo=scanedTask.TaskData.TaskName; //出厂编号
                (calibrationRecord.UUTInfo as PressureGaugeInfo).Range = new PressureRange(scanedTask.TaskData.OutputingLow , scanedTask.TaskData.OutputingHigh , scanedTask.TaskData.OutputingUnit);

                //UUTConfig
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                // Initializes the calibration items for this single configuration and loads their
                // saved settings before CalibrationItemList is read. The same three steps run
                // again after the business type is chosen.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<Cal2.DomainModel.TestConfiguration.UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                // Read after the two calls above, so the item list already reflects the loaded
                // settings.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy = new PressureAccuracy();
                // JJG configurations express accuracy as a verification level and every other
                // standard as a percent of full span. In both cases the number itself is the
                // task's RangeErrorValue rounded to 7 digits by RoundDouble45.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)//[old]UUT校验精度级别（此处认定对应量程百分比分0.25,0.5,0.75，类似config文件中定义精度等级）
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                else
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.Type = AccuracyType.FullSpan;
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45((double)scanedTask.TaskData.RangeErrorValue, 7); //[old]UUT额定误差


                #region
                // Checks whether the imported accuracy already exists in the system accuracy list,
                // matching within 1e-5, so 0.2500004 matches 0.25. First throws when nothing
                // matches, and the catch then adds the value to the custom accuracy list and
                // persists it. Any other exception in the lookup takes the same catch path.
                try {
                    // The found value is only a membership test; the result itself is not used
                    // further.
                    double tValue = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent) < 1e-5).First();
                } catch {
                    //导入的精度值不在系统内设置的范围内需要做保存
                    GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent);
                    // A settings accessor on the CalSettings section is created, then the value is
                    // written back and saved.
                    SystemSetDAO sys = new SystemSetDAO("", "CalSettings");
                    // The whole custom list is written, not just the new entry, joined by
                    // DataConverter.JoinWithIC with ':' under CustomAccuracyList. A new 0.3 added
                    // to an existing custom 0.15 therefore stores both values.
                    sys.SetValue("", "CalSettings", "CustomAccuracyList", "TransmitterPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.ToArray(), ":"));
                    // Without Save the new custom accuracy would exist only in GlobalParam for
                    // this session.
                    sys.Save();
                }
                #endregion
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).AccuracyStr = (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.ToString(); // 精度字符串

                //传感器类型
                switch (scanedTask.TaskData.PressureType)
                {
                    // Only G, A and D are mapped. Any other PressureType leaves SensorType at
                    // whatever the new PressureTransmitterInfo started with.
                    case PressureType.G : (calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType = PressureSensorType.G;break;
                    case PressureType.A: (calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType = PressureSensorType.A; break;
                    case PressureType.D: (calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType = PressureSensorType.D; break;
                } 

                //用户扩展功能
                if (!UserPluginProfile.EnabledGetRecordNo)
                {
                    //序列号
                  
                    SerialNumber serialNumber = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);

                    // GetUUTRecordNo is asked by classification id and UUT type id, with true as
                    // its last argument. When it returns null, the record number falls back to the
                    // prefix followed by the task name, so prefix "P" and task "T01" give "PT01".
                    if (serialNumber != null)
                        calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + serialNumber.CurrentSerialNumberString;   
                    else
                        calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + scanedTask.TaskData.TaskName; 
                
                }
                else
                { 
                    //用户扩展获取record号
                    calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
                }

                //TransmitterType
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030010).FirstOrDefault();

                // Resolution is 1 over 10 to the power of (digit count minus 2). AsFound tasks use
                // the As-Found digit count, while AsLeft and OK tasks use the As-Left count; for
                // example, 5 digits give 1/10^3 = 0.001. Other Status values leave Resolution
                // untouched, and the HART branch below may overwrite it.
                switch (scanedTask.TaskData.Status)
                {
                    // RoundDouble45 to 7 digits strips floating error from the power computation,
                    // so 1/Math.Pow(10,3) is stored as 0.001.
                    case TestDataType.AsFound:(calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsFoundCouloMBitNum - 2),7);break;
                    case TestDataType.AsLeft:
                    case TestDataType.OK: (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsLeftCouloMBitNum - 2),7); break;
                }

                // HART transmitters replace the sub type picked above with the one whose id is
                // 10030020 and take their process item from HARTXmitVType. OutputSignal is created
                // and filled only in the else branch.
                if (scanedTask.TaskData.IsHARTXmit)
                {
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030020).FirstOrDefault();
                    switch (scanedTask.TaskData.HARTXmitVType)
                    {
                        // AO keeps the resolution chosen by the Status switch above.
                        case HartProcessItem.AO: (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = DomainModel.HART.AO;
                            break;
                        // Percent readings get a fixed resolution of 1/10^3 = 0.001, whatever the
                        // task's digit counts are.
                        case HartProcessItem.Percent: (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = DomainModel.HART.Percent;
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, 3),7); 
                            break;
                        // PV readings use the full standard digit count without the minus 2
                        // applied above, so 4 digits give 0.0001. The inner switch follows the
                        // same Status split as before: AsFound takes the As-Found digits, while
                        // AsLeft and OK take the As-Left digits.
                        case HartProcessItem.PV: (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = DomainModel.HART.PV;
                            switch (scanedTask.TaskData.Status)
                            {
                                case TestDataType.AsFound: (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsFoundStandardBit),7); break;
                                case TestDataType.AsLeft:
                                case TestDataType.OK: (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsLeftStandardBit),7); break;
                            }
                            break;
                        // LOOP, like AO, keeps the resolution set from the Status switch.
                        case HartProcessItem.LOOP: (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = DomainModel.HART.LOOP; break;
                    }

                }
                else
                {
                    //Output
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal = new Signal();
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type = SignalType.ElectricSignal;
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.LRV = scanedTask.TaskData.InputingLow;
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.URV = scanedTask.TaskData.InputingHigh;
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Unit = scanedTask.TaskData.InputingUnit;
                }
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransferFunction = scanedTask.TaskData.XmittransferFuncion == Selbera.Comm.Common.Data.DataEnumeration.TransferFunction.Linear ? DomainModel.TransferFunction.Linear : DomainModel.TransferFunction.Square;


                //ServiceCondition
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

                //校准间隔
                calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.PressureTransmitter.CalIntervalValue;
                // The interval value and date type both come from the PressureTransmitter defaults
                // in GlobalParam. The due date below is derived from the record's CalibrationDate
                // and this interval. If the default CalIntervalValue is null, .Value throws and
                // the import fails through the outer catch.
                calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.PressureTransmitter.CalIntervalDateTypeID;
                // Supplies the full list of interval types for the record, taken from
                // CalibrationIntervalDateType.GetData.
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                //校准到期日期
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                #region RecordInfo
                #region 行业规范
                //行业规范
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // When norms exist, the first one's code and name become the record's norm.
                    // With a null or empty norm collection, none of these three fields is touched.
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    // A fresh list replaces any existing one, so the record holds exactly the
                    // configuration's norms, each wrapped once.
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var tIndustryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        // The wrapper is built per norm, keeping the configuration's order.
                        SerializableIndustryNorm serIndustryNorm = new SerializableIndustryNorm(tIndustryNorm);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(serIndustryNorm);
                    }

                }
                #endregion

                #region 业务类型
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    // JJG records count as Verification business.
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;//业务类型
                    //当前测试模式
                    if (GlobalParam.Instance.IsCalibrationMode)//[Old]是否执行了量值引用 执行量值引用就强来校准模式(如果要支持JJG量值引用此处需要修改)
                    {
                        // Under JJG, calibration mode follows the global switch: on when
                        // GlobalParam is in calibration mode and off otherwise.
                        calibrationRecord.JJGCalibrationMode = true;
                    }
                    else
                    {
                        calibrationRecord.JJGCalibrationMode = false;//[Old]读取计量模式设置PressureTransmitter_JJG
                    }
                }
                else
                {
                    // Every non-JJG standard counts as Calibration business.
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;//业务类型

                    // Non-JJG records always get JJGCalibrationMode true, whatever the global mode
                    // is.
                    calibrationRecord.JJGCalibrationMode = true;//[Old]读取计量模式设置PressureTransmitter_JJG
                }
                #endregion

                // Repeats the item initialization, settings load and CalibrationItemConfig
                // assignment from above. This time it runs after UUT info, interval, norms and
                // business type are all in place.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<Cal2.DomainModel.TestConfiguration.UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

                #endregion

                #region CalibrationProfile
                // One profile feeds both test data objects built below. It carries the UUT range,
                // the tapping flag, symmetric division as a starting point, the point counts and
                // the task's calibration points.
                PressureCalibrationProfile profile = new PressureCalibrationProfile();
                profile.Range = (calibrationRecord.UUTInfo as PressureTransmitterInfo).Range;

                // The tapping flag comes straight from the scanned task.
                profile.IsTapping = scanedTask.TaskData.IsTapped;
                // Symmetric is only the starting value; each test data's DivisionMethod is set
                // again per cycle while its rows are loaded.
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;//校准点方向
                // Points are counted by sign. Values [-10, 0, 50, 100] give SetPointNumber 3,
                // since zero counts with the positives, and NegativeSetPointNumber 1.
                profile.SetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t >= 0).Count();
                profile.NegativeSetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t < 0).Count();
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                for (var i = 0; i < scanedTask.TaskData.CalibrationPointValue.Count; i++)
                {
                    // Each point keeps the task's order and is rounded to 7 digits.
                    CalibrationPointInfo point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.CalibrationPointValue[i], 7));
                    // Profile points are numbered 1..n once. Reading rows number themselves
                    // separately per cycle below.
                    point.SequenceNumber = i + 1;
                    profile.Points.Add(point);
                }
                switch (scanedTask.TaskData.Status)
                {
                    // Cycle count follows Status the same way as Resolution: As-Found cycles for
                    // AsFound tasks and As-Left cycles for AsLeft and OK tasks. Other values leave
                    // the profile's default.
                    case TestDataType.AsFound:profile.Cycles = scanedTask.TaskData.AsFoundCycles;break;
                    case TestDataType.AsLeft:
                    case TestDataType.OK:profile.Cycles = scanedTask.TaskData.AsLeftCycles; break;
                }
                #endregion

                #region SetPointData
                // Both test data objects are created here, so later branches only fill, move or
                // drop them. The reference accuracy comes from the digital pressure gauge
                // settings.
                calibrationRecord.AsFoundData=new PressureTransmitter_TestData(calibrationRecord.UUTInfo as PressureTransmitterInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                // A separate object is built from the same UUT info and profile, so rows added to
                // AsFoundData do not appear in AsLeftData.
                calibrationRecord.AsLeftData = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as PressureTransmitterInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);;

                // These lists gather one cycle's rising and falling rows before they are appended
                // to SourcePressureData. They are recreated at the start of every cycle.
                ObservableCollection<PressureTransmitterSetPointData> setPointDataListUp =new ObservableCollection<PressureTransmitterSetPointData>();// 上升点数据
                ObservableCollection<PressureTransmitterSetPointData> setPointDataListDown = new ObservableCollection<PressureTransmitterSetPointData>();;// 下降点数据

                // As-Found rows go into AsFoundData whenever calibration mode is on, the standard
                // is ISO17025 or the task is an AsFound task. Otherwise an AsLeft or OK task loads
                // its As-Left rows into AsFoundData in the else branch. The Status switch near the
                // end then decides whether that object stays, becomes AsLeftData or is discarded.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType==IndustryStandardType.ISO17025 || scanedTask.TaskData.Status==TestDataType.AsFound)//AsFound数据必须有
                {

                    // The As-Found standard digit count sets both UUT and reference decimal
                    // places. Electrical signal strings below are rounded to
                    // ReferenceDecimalDigits, so this must be set before the rows are built.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;


                    // With zero cycles the loop body never runs, so no rows are loaded and the
                    // step division below never sees a zero divisor.
                    for (int j = 0; j < scanedTask.TaskData.AsFoundCycles; j++)//cycle
                    {
                        setPointDataListUp = new ObservableCollection<PressureTransmitterSetPointData>();
                        setPointDataListDown = new ObservableCollection<PressureTransmitterSetPointData>();
                        // Rows are read as consecutive blocks of step rows per cycle. With 10 rows
                        // and 2 cycles, step is 5: cycle 0 reads rows 0–4 and cycle 1 reads rows
                        // 5–9. With 11 rows the last row is not read, and with fewer rows than
                        // cycles step is 0 and no rows are read.
                        int step = scanedTask.AsFoundCalibrationDataList.Count / scanedTask.TaskData.AsFoundCycles;
                        for (int i = j * step; i < j * step + step; i++)//第j
                        {
                            CalibrationPointInfo cp = new CalibrationPointInfo();
                            // The point sequence keeps counting across cycles. With step 5, cycle
                            // 1 numbers its points 6..10, while row sequence numbers below restart
                            // every cycle.
                            cp.SequenceNumber = i + 1;
                            cp.Unit = scanedTask.TaskData.OutputingUnit;
                            // i % step maps every cycle back to point values 0..step-1.
                            // CalibrationPointValue must therefore hold at least step values, or
                            // the index runs past its end and the import fails through the outer
                            // catch.
                            cp.SetPoint = scanedTask.TaskData.CalibrationPointValue[i % step]; //标称值
                            cp.SetPoint = DecimalDigitsRound.RoundDouble45(cp.SetPoint, 7);

                            // Loop and one-way modes read separate rising and falling columns.
                            // Every other mode is treated as a single pass whose falling row
                            // copies the rising values.
                            if (scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.LoopProcess || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.OneWayProcess)
                            {

                                // Both rows share the same calibration point object and belong to
                                // AsFoundData.
                                PressureTransmitterSetPointData up = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cp);
                                PressureTransmitterSetPointData down = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cp);

                                // Rising rows are numbered 1..step, and falling rows count back
                                // from 2·step. With step 5, point index 0 gives up 1 and down 10,
                                // and index 4 gives up 5 and down 6, so one cycle covers 1..10.
                                up.SequenceNumber = i % step + 1;
                                down.SequenceNumber = 2 * step - i % step;
                                // CycleIndex is 1-based, so cycle j = 0 is stored as 1.
                                up.CycleIndex = j+1;
                                down.CycleIndex = j+1;
                                // 显示,判断位数
                                up.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                // DataDigits uses the same As-Found standard digit count as the
                                // test data's decimal places.
                                down.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                up.CalibrationPoint = cp;
                                down.CalibrationPoint = cp;

                                // A value that fails to parse is stored as NaN rather than
                                // skipped, so every point still has both rows. double.TryParse
                                // without a culture argument reads the strings with the current
                                // culture's decimal separator.
                                double d=double.NaN;
                                //数据
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].StandardValueUp , out d)) 
                                    up.RefValue = d;
                                else
                                    up.RefValue = double.NaN;
                                // The falling reference comes from its own Down column in this
                                // mode.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].StandardValueDown, out d))
                                    down.RefValue = d;
                                else
                                    down.RefValue = double.NaN;

                                // UUT readings follow the same rule: a failed parse gives NaN for
                                // that row only.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ReadingValueUp, out d))
                                    up.UUTValue =d;
                                else
                                    up.UUTValue = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ReadingValueDown, out d))
                                    down.UUTValue = d;
                                else
                                    down.UUTValue = double.NaN;

                                // For electrical output, each reference pressure is converted to
                                // the signal value through PressureToEMF. The result is rounded
                                // for display to the owning test data's ReferenceDecimalDigits, as
                                // set above.
                                if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)//电信号
                                {
                                    up.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(up.RefValue);
                                    up.RefEMFString = DecimalDigitsRound.Round(up.RefEMF, up.TestData.ReferenceDecimalDigits);

                                    down.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(down.RefValue);
                                    down.RefEMFString = DecimalDigitsRound.Round(down.RefEMF, down.TestData.ReferenceDecimalDigits);
                                }
                                // The index positions of the two lists match, so position k in
                                // each list belongs to the same point.
                                setPointDataListUp.Add(up);
                                setPointDataListDown.Add(down);
                            }

                            else//single process
                            {
                                // In single-pass mode the Down columns are never read: the falling
                                // row receives the rising reference and reading.
                                PressureTransmitterSetPointData up = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cp);
                                PressureTransmitterSetPointData down = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cp);
                                up.SequenceNumber = i % step + 1;
                                down.SequenceNumber = 2 * step - i % step;
                                up.CycleIndex = j+1;
                                down.CycleIndex = j+1;
                                up.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                down.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                up.CalibrationPoint = cp;
                                down.CalibrationPoint = cp;

                                //数据
                                double d=double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].StandardValueUp, out d))
                                    up.RefValue = d;
                                else
                                    up.RefValue = double.NaN;
                                // The copy keeps a NaN from a failed parse as well, so both rows
                                // of the point stay NaN together.
                                down.RefValue = up.RefValue;

                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ReadingValueUp, out d))
                                    up.UUTValue = d;
                                else
                                    up.UUTValue = double.NaN;
                                // Same mirroring for the UUT reading.
                                down.UUTValue = up.UUTValue;

                                if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)//电信号
                                {
                                    up.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(up.RefValue);
                                    up.RefEMFString = DecimalDigitsRound.Round(up.RefEMF, up.TestData.ReferenceDecimalDigits);

                                    down.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(down.RefValue);
                                    down.RefEMFString = DecimalDigitsRound.Round(down.RefEMF, down.TestData.ReferenceDecimalDigits);
                                }
                                setPointDataListUp.Add(up);
                                setPointDataListDown.Add(down);
                            }


                        }
                        // After each cycle the division method is reset to OneWay and the rising
                        // rows are appended in order.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int i = 0; i < setPointDataListUp.Count; i++)
                        {
                            (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataListUp[i]);
                        }
                        // JJG records and loop mode switch to Symmetric and also append the
                        // falling rows. In one-way or single-pass mode outside JJG, the falling
                        // rows are built but not appended.
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.LoopProcess)
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            // Falling rows are appended in reverse, so with step 5 one cycle's
                            // SourcePressureData reads up 1..5 and then down 6..10.
                            for (int i = setPointDataListDown.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataListDown[i]);
                            }
                        }
                    }//cycle

                }
                else if (scanedTask.TaskData.Status==TestDataType.AsLeft || scanedTask.TaskData.Status==TestDataType.OK)
                {
                    // Reached only outside calibration mode, with a standard other than ISO17025,
                    // for an AsLeft or OK task. AsFoundData is filled with As-Left rows and
                    // As-Left digit counts, mirroring the As-Found loop above.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;

                    // Zero As-Left cycles load nothing; the step split works as in the As-Found
                    // loop, with the same leftover-row behaviour.
                    for (int j = 0; j < scanedTask.TaskData.AsLeftCycles; j++)//cycle
                    {
                        setPointDataListUp = new ObservableCollection<PressureTransmitterSetPointData>();
                        setPointDataListDown = new ObservableCollection<PressureTransmitterSetPointData>();
                        int step = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int i = j * step; i < j * step + step; i++)//第j
                        {
                            CalibrationPointInfo cp = new CalibrationPointInfo();
                            cp.SequenceNumber = i + 1;
                            cp.Unit = scanedTask.TaskData.OutputingUnit;
                            // As above, CalibrationPointValue must hold at least step values.
                            cp.SetPoint = scanedTask.TaskData.CalibrationPointValue[i % step]; //标称值
                            cp.SetPoint = DecimalDigitsRound.RoundDouble45(cp.SetPoint, 7);
                            // Mode selection uses AsLeftProcessMode, matching the rows being read.
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.LoopProcess || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.OneWayProcess)
                            {

                                // Rows are attached to AsFoundData because that is the object
                                // being filled in this branch.
                                PressureTransmitterSetPointData up = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cp);
                                PressureTransmitterSetPointData down = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cp);

                                up.SequenceNumber = i % step + 1;
                                down.SequenceNumber = 2 * step - i % step;
                                up.CycleIndex = j + 1;
                                down.CycleIndex = j + 1;
                                // 显示,判断位数
                                up.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                down.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                up.CalibrationPoint = cp;
                                down.CalibrationPoint = cp;

                                //数据
                                double d=double.NaN;
                                // Unparsable strings become NaN, as in the As-Found loop.
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueUp, out d))
                                    up.RefValue = d;
                                else
                                    up.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueDown, out d))
                                    down.RefValue = d;
                                else
                                    down.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueUp, out d))
                                    up.UUTValue = d;
                                else
                                    up.UUTValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueDown, out d))
                                    down.UUTValue = d;
                                else
                                    down.UUTValue = double.NaN;

                                if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)//电信号
                                {
                                    up.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(up.RefValue);
                                    up.RefEMFString = DecimalDigitsRound.Round(up.RefEMF, up.TestData.ReferenceDecimalDigits);

                                    down.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(down.RefValue);
                                    down.RefEMFString = DecimalDigitsRound.Round(down.RefEMF, down.TestData.ReferenceDecimalDigits);
                                }
                                // Lists are per cycle and are appended to AsFoundData's
                                // SourcePressureData below.
                                setPointDataListUp.Add(up);
                                setPointDataListDown.Add(down);
                            }

                            else//single process
                            {
                                // Single pass: the falling row mirrors the rising one and the Down
                                // columns are ignored.
                                PressureTransmitterSetPointData up = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cp);
                                PressureTransmitterSetPointData down = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cp);
                                up.SequenceNumber = i % step + 1;
                                down.SequenceNumber = 2 * step - i % step;
                                up.CycleIndex = j + 1;
                                down.CycleIndex = j + 1;
                                up.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                down.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                up.CalibrationPoint = cp;
                                down.CalibrationPoint = cp;

                                //数据
                                double d = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueUp, out d))
                                    up.RefValue = d;
                                else
                                    up.RefValue = double.NaN;
                                down.RefValue = up.RefValue;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueUp, out d))
                                    up.UUTValue = d;
                                else
                                    up.UUTValue = double.NaN;
                                down.UUTValue = up.UUTValue;

                                if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)//电信号
                                {
                                    up.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(up.RefValue);
                                    up.RefEMFString = DecimalDigitsRound.Round(up.RefEMF, up.TestData.ReferenceDecimalDigits);

                                    down.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(down.RefValue);
                                    down.RefEMFString = DecimalDigitsRound.Round(down.RefEMF, down.TestData.ReferenceDecimalDigits);
                                }
                                setPointDataListUp.Add(up);
                                setPointDataListDown.Add(down);
                            }


                        }
                        // The append order matches the As-Found loop: rising rows first, then
                        // falling rows reversed for JJG or loop mode.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int i = 0; i < setPointDataListUp.Count; i++)
                        {
                            (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataListUp[i]);
                        }
                        // The condition uses the As-Left process mode, because As-Left rows were
                        // read here.
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.LoopProcess)
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            for (int i = setPointDataListDown.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataListDown[i]);
                            }
                        }
                    }//cycle
                }


                // AsLeftData is filled from the As-Left rows only in calibration mode or under
                // ISO17025. In every other case it keeps its unfilled state until the Status
                // switch below.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    // The As-Left digit count sets the decimal places for both UUT and reference
                    // values of AsLeftData.
                    calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;

                    // Cycle and step split as in the loops above: with 12 rows and 3 cycles, step
                    // is 4 and the cycles read rows 0–3, 4–7 and 8–11.
                    for (int j = 0; j < scanedTask.TaskData.AsLeftCycles; j++)//cycle
                    {
                        setPointDataListUp = new ObservableCollection<PressureTransmitterSetPointData>();
                        setPointDataListDown = new ObservableCollection<PressureTransmitterSetPointData>();
                        int step = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int i = j * step; i < j * step + step; i++)//第j
                        {
                            CalibrationPointInfo cp = new CalibrationPointInfo();
                            cp.SequenceNumber = i + 1;
                            cp.Unit = scanedTask.TaskData.OutputingUnit;
                            cp.SetPoint = scanedTask.TaskData.CalibrationPointValue[i % step]; //标称值
                            cp.SetPoint = DecimalDigitsRound.RoundDouble45(cp.SetPoint, 7);
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.LoopProcess || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.OneWayProcess)
                            {

                                // These rows belong to AsLeftData, so their RefEMFString rounding
                                // uses AsLeftData's ReferenceDecimalDigits.
                                PressureTransmitterSetPointData up = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cp);
                                PressureTransmitterSetPointData down = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cp);

                                up.SequenceNumber = i % step + 1;
                                down.SequenceNumber = 2 * step - i % step;
                                up.CycleIndex = j + 1;
                                down.CycleIndex = j + 1;
                                // 显示,判断位数
                                up.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                down.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                up.CalibrationPoint = cp;
                                down.CalibrationPoint = cp;

                                //数据
                                double d=double.NaN;
                                // Failed parses give NaN, as in the other loops.
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueUp, out d))
                                    up.RefValue = d;
                                else
                                    up.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueDown, out d))
                                    down.RefValue = d;
                                else
                                    down.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueUp, out d))
                                    up.UUTValue = d;
                                else
                                    up.UUTValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueDown, out d))
                                    down.UUTValue = d;
                                else
                                    down.UUTValue = double.NaN;

                                // Electrical output conversion works as in the As-Found loop.
                                if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)//电信号
                                {
                                    up.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(up.RefValue);
                                    up.RefEMFString = DecimalDigitsRound.Round(up.RefEMF, up.TestData.ReferenceDecimalDigits);

                                    down.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(down.RefValue);
                                    down.RefEMFString = DecimalDigitsRound.Round(down.RefEMF, down.TestData.ReferenceDecimalDigits);
                                }
                                setPointDataListUp.Add(up);
                                setPointDataListDown.Add(down);
                            }

                            else//single process
                            {
                                // Single pass: the falling row copies the rising reference and
                                // reading.
                                PressureTransmitterSetPointData up = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cp);
                                PressureTransmitterSetPointData down = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cp);
                                up.SequenceNumber = i % step + 1;
                                down.SequenceNumber = 2 * step - i % step;
                                up.CycleIndex = j + 1;
                                down.CycleIndex = j + 1;
                                up.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                down.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                // TryParse always overwrites d, setting 0 on failure, but the else
                                // branch stores NaN instead.
                                double d=0;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueUp, out d))
                                    up.RefValue = d;
                                else
                                    up.RefValue =double.NaN;
                                down.RefValue = up.RefValue;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueUp, out d))
                                    up.UUTValue = d;
                                else
                                    up.UUTValue = double.NaN;
                                down.UUTValue = up.UUTValue;
                                if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)//电信号
                                {
                                    up.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(up.RefValue);
                                    up.RefEMFString = DecimalDigitsRound.Round(up.RefEMF, up.TestData.ReferenceDecimalDigits);

                                    down.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(down.RefValue);
                                    down.RefEMFString = DecimalDigitsRound.Round(down.RefEMF, down.TestData.ReferenceDecimalDigits);
                                }

                                setPointDataListUp.Add(up);
                                setPointDataListDown.Add(down);
                            }


                        }
                        // Rising rows go in first and the division method is reset each cycle.
                        // Every cycle ends with the same value, since the condition below does not
                        // change between cycles.
                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int i = 0; i < setPointDataListUp.Count; i++)
                        {
                            (calibrationRecord.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataListUp[i]);
                        }
                        // JJG or loop mode adds the falling rows in reverse order, so sequence
                        // numbers run upward through the cycle.
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.LoopProcess)
                        {
                            calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            for (int i = setPointDataListDown.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataListDown[i]);
                            }
                        }

                    }//cycle
                }

                // Reconciles the test data with the task Status. AsFound tasks drop AsLeftData.
                // AsLeft tasks outside calibration mode under JJG drop AsLeftData and keep the
                // As-Left rows already in AsFoundData; otherwise AsFoundData is dropped. OK tasks
                // drop AsLeftData only outside calibration mode under JJG.
                switch (scanedTask.TaskData.Status)
                {
                    // An AsFound task keeps only As-Found results, even when AsLeftData was filled
                    // in calibration mode or under ISO17025.
                    case TestDataType.AsFound: calibrationRecord.AsLeftData = null; break;
                    case TestDataType.AsLeft:if(!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType==IndustryStandardType.JJG)
                                             {
                                                 calibrationRecord.AsLeftData = null; 
                                                     
                                             }
                                             else
                                             {
                                                 // This else covers calibration mode or a non-JJG
                                                 // standard. When neither calibration mode nor
                                                 // ISO17025 applies, AsLeftData was never filled, so
                                                 // AsFoundData, which holds the As-Left rows, takes
                                                 // its place before being cleared.
                                                 if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType != IndustryStandardType.ISO17025)
                                                     calibrationRecord.AsLeftData = calibrationRecord.AsFoundData;
                                                 // In calibration mode or under ISO17025, AsLeftData
                                                 // already holds the As-Left rows from the block
                                                 // above, so only AsFoundData is dropped.
                                                 calibrationRecord.AsFoundData = null;
                                             }

                        break;
                    case TestDataType.OK:
                        // Outside calibration mode under JJG, an OK task keeps only AsFoundData,
                        // which holds its As-Left rows; in all other cases both objects are kept.
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                    
                }

                //计算数据
                try {
                    // Each remaining test data receives the record's UUT info before Calculate.
                    // When both exist, the As-Left result overwrites the As-Found one as
                    // CalibrationResult.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        calibrationRecord.AsFoundData.UUTInfo=calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Calculate();
                        // With only AsFoundData present, its result becomes the record's result.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    if (calibrationRecord.AsLeftData != null)
                    {
                       calibrationRecord.AsLeftData.UUTInfo=calibrationRecord.UUTInfo;
                       calibrationRecord.AsLeftData.Calculate();
                       // Runs last, so an As-Left result always takes precedence.
                       calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch(Exception ex){Cal2Logger.Instance.Exception(ex);}

                #endregion

                // A calculation failure is only logged by the inner catch, so saving still happens
                // with whatever was computed. A save failure goes to the outer catch instead.
                CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                // Appended only after the save returns, as "[RecordNo]" followed by two spaces,
                // for example "[PT01]  ".
                recordNos+=String.Format("[{0}]  ",calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // Naming the task identifies which import failed; the record is not saved and
                // recordNos is left as it was.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", scanedTask.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                // The exception detail goes only to the log, not to the message box.
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion
    }
}
