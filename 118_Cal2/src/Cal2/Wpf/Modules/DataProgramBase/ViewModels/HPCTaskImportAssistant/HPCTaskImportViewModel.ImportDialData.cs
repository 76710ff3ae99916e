/*
 * Turns task results read from an HPC device into calibration records for one pressure-gauge task
 * and saves each record through CalibrationDataDAO.SaveForDataCenter. The task instrument is
 * fetched first. Its accuracy (and a company check) decides whether each record is built as a dial
 * gauge with type 100100 or as a precision gauge with type 100110. When mode is false, every
 * selected entry of ResultList becomes its own record. When mode is true, the first selected
 * as-found result and the first selected as-left result are merged into a single record, but only
 * if their set points, cycles, stroke mode and tap mode agree. For each record the code fills the
 * UUT info, loads the default profile, picks a record number and the interval, builds a shared
 * PressureCalibrationProfile, adds per-cycle set-point entries to AsFoundData and AsLeftData,
 * calls Calculate on them and saves. Every saved record adds its number to the caller's recordNos
 * string and increments ImportTaskCount.
 */
using System;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Selbera.Comm.Core.Manager;
using Selbera.Comm.Devices.HPCTask;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TestData;
using System.Collections.ObjectModel;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.UserPlugin;
using Cal2.UserPlugs.UserPlugsBase;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    /// <summary>
    /// HPC任务导入
    /// </summary>
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// 导入压力表信息
        /// </summary>
        /// <param name="taskSelect">选择项</param>
        /// <param name="lab">实验室</param>
        /// <param name="mode">数据种类</param>
        /// <param name="recordNos">结果名称集合</param>
        private void ImportDialData(ScanedTask taskSelect,Cal2.DomainModel.TestConfiguration.LabDevice lab, bool mode, ref string recordNos)
        {
            try
            {
                // Every failure inside this method, including a null instrument, a missing array
                // or a failed lookup, ends in the catch at the bottom. There the task name is
                // shown with a failure message and the exception is logged. Records saved before
                // the failure stay saved.
                DIInstrumentPressure instrument = null;
                //获取任务设备
                instrument = HPCdeviceInstance.GetTaskInstrument(taskSelect.TaskInstrument.InstrumentID).Result as DIInstrumentPressure;//设备
                // This is null when the task instrument is not a dial-gauge instrument. The first
                // member access on it then throws and lands in the outer catch.
                DIInstrumentPressureDialGauge dialInstrument = instrument as DIInstrumentPressureDialGauge;//压力表
                
                // Used only in the merged branch, as the starting value of foundTestResult. It is
                // replaced as soon as a selected as-found result is fetched.
                DITestResultInfo testResultFound=new DITestResultInfo();//核查数据结果
                // Same role for leftTestResult: an empty placeholder until a selected as-left
                // result is fetched.
                DITestResultInfo testResultLeft=new DITestResultInfo();//校准数据结果

                // In the per-entry branch this is replaced for every list entry. Only the copy
                // fetched for a selected entry is read.
                DITestResultInfo testResult= new DITestResultInfo();//当前的任务结果
                // Task results are loaded on demand. The result lists read below are only filled
                // after readTask has run for this task.
                if (!taskSelect.IsHaveReadTask)
                {
                    readTask(taskSelect);
                }
                // Shared by both branches and read by every point loop below. The per-entry branch
                // recomputes it for each entry from that entry's first process data. The merged
                // branch copies it from the found or left flag after the consistency checks.
                bool isUpDown = false; //是否正反行程
                // Also decided from the first process data only. Later cycles are assumed to have
                // the same shape, and their tap arrays are read whenever this flag is true.
                bool isWithTapData = false; //是否敲击数据
                // A false mode imports each selected entry of ResultList as its own record. A true
                // mode merges at most one selected as-found result and one selected as-left result
                // into a single record.
                if (!mode)//校准数据
                {
                    // An empty list imports nothing and saves no record in this call.
                    if (taskSelect.ResultList.Count > 0)//只导入选中的项
                    {
                        foreach (TaskResultInfo result in taskSelect.ResultList)
                        {
                            // Reset before the selection test so an unselected entry never sees
                            // the previous entry's result object.
                            testResult = new DITestResultInfo();
                            // The flags are reset per entry so that one result's stroke or tap
                            // shape does not carry over to the next entry.
                            isUpDown = false;
                            isWithTapData = false;
                            // A fresh record is built for every entry, but it is only filled and
                            // saved when the entry is selected.
                            CalibrationRecord calRecord = InliCommonRecord(lab);
                            // Unselected entries fall through with the record from
                            // InliCommonRecord left unused and unsaved.
                            if (result.IsSelected)
                            {
                                //获取任务明细数据
                                testResult = HPCdeviceInstance.GetTaskAResult(result.TaskResultInstance.Id).Result;
                                
                                //检测是否启用正反行程
                                if (testResult.ProcessDatas[0].InputUpDatas != null && testResult.ProcessDatas[0].InputDownDatas != null && testResult.ProcessDatas[0].InputDownDatas.Length == testResult.ProcessDatas[0].InputUpDatas.Length)
                                {
                                    //启用
                                    isUpDown = false;//上行程校准
                                }
                                else
                                {
                                    // The flag's meaning is inverted: true means only up-stroke
                                    // data exists. In that case the down-stroke entries below
                                    // reuse the up-stroke readings.
                                    isUpDown = true;//当前为任务为脱机任务，只有上行程数据
                                }
                                // The cast yields null when the first process data is a plain
                                // DITestProcessData. isWithTapData then stays false for this
                                // entry.
                                DITappingTestProcessData testResultProcess = testResult.ProcessDatas[0] as DITappingTestProcessData;

                                // The tap test needs both not-tapped arrays to be non-null, and
                                // the tapped output arrays to have equal lengths. If OutputUpDatas
                                // or OutputDownDatas were null here, the Length access would throw
                                // into the outer catch.
                                if (testResultProcess != null)
                                {
                                    //检测是否有敲击数据
                                    if (testResultProcess.OutputUpNotTappedDatas != null && testResultProcess.OutputDownNotTappedDatas != null && testResultProcess.OutputDownDatas.Length == testResultProcess.OutputUpDatas.Length)
                                    {
                                        // Once true, every point of every cycle reads
                                        // OutputUpNotTappedDatas, and in two-stroke mode
                                        // OutputDownNotTappedDatas too, from that cycle's tapping
                                        // process data.
                                        isWithTapData = true;//拥有敲击数据
                                    }
                                }

                                //检测精度是否带小数
                                if (dialInstrument.AccuracyFS >= 1 || (int)ACalProductInfo.Company == 200)
                                {
                                    //大量程压力表
                                    calRecord.UUTInfo = new DialPressureGaugeInfo();
                                    //导入被检设备基本信息
                                    calRecord.UUTInfo.UUTType = this.uutTypeList.AsEnumerable<UUTType>().Where(
                                         t => t.UUTTypeID == 100100).
                                             FirstOrDefault<UUTType>();

                                    // UUTType above comes from FirstOrDefault and is null when
                                    // uutTypeList has no entry with that ID. It is passed on as is
                                    // to the profile lookup and the record-number code.
                                    calRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
                                    // The device name and serial come from the dial-gauge view of
                                    // the task instrument. The general instrument object is not
                                    // read again after the cast.
                                    calRecord.UUTInfo.UUTName = dialInstrument.DeviceName;
                                    calRecord.UUTInfo.UUTID = dialInstrument.Id.ToString("N");
                                    // With IsNotSearchUUT set, only the factory number is copied
                                    // from the instrument serial. Otherwise GetUUTDetailInfo
                                    // receives the record and the serial and fills the UUT details
                                    // itself.
                                    if (IsNotSearchUUT)
                                    {
                                        calRecord.UUTInfo.FactoryNo = dialInstrument.SN;
                                    }
                                    else
                                    {
                                        GetUUTDetailInfo(calRecord, dialInstrument.SN);
                                    }
                                   
                                    //导入压力量程
                                    double lrv = floatToDouble(dialInstrument.InputInfo.LRV);
                                    // The range bounds and the scale division are widened with
                                    // floatToDouble without rounding. The accuracy below, by
                                    // contrast, goes through RoundDouble45.
                                    double urv = floatToDouble(dialInstrument.InputInfo.URV);
                                    double resolution = floatToDouble(dialInstrument.ScaleDivision);
                                    (calRecord.UUTInfo as DialPressureGaugeInfo).Range = new PressureRange(lrv, urv, dialInstrument.InputInfo.Unit.Name);
                                    // A range without a unit aborts the whole method, not just
                                    // this entry. Selected results later in the list are then not
                                    // imported.
                                    if ((calRecord.UUTInfo as DialPressureGaugeInfo).Range.Unit == null)
                                        return;
                                    //导入压力分辨力
                                    (calRecord.UUTInfo as DialPressureGaugeInfo).Resolution = resolution;
                                    //导入
                                    (calRecord.UUTInfo as DialPressureGaugeInfo).ServiceCondition =
                                                                   GlobalParam.Instance.DefaultServiceCondition;
                                    //导入压力计类型
                                    switch (dialInstrument.InputInfo.PressureType)
                                    {
                                        // A pressure type outside these three cases leaves
                                        // SensorType at whatever the new DialPressureGaugeInfo
                                        // holds.
                                        case Selbera.Comm.Data.Common.PressureType.Absolute:
                                            (calRecord.UUTInfo as PressureGaugeInfo).SensorType = PressureSensorType.A;
                                            break;
                                        case Selbera.Comm.Data.Common.PressureType.Differential:
                                            (calRecord.UUTInfo as PressureGaugeInfo).SensorType = PressureSensorType.D;
                                            break;
                                        case Selbera.Comm.Data.Common.PressureType.Gauge:
                                            (calRecord.UUTInfo as PressureGaugeInfo).SensorType = PressureSensorType.G;
                                            break;
                                    }
                                     

                                    //打开校准档案
                                    calRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calRecord.UUTInfo.UUTType);
                                    //修复校准项目无序的问题
                                    ObservableCollection<UUTConfiguration> UUTConfigList = new ObservableCollection<UUTConfiguration>();
                                    // The default profile for the UUT type is wrapped in a
                                    // one-element list because both helper calls take a collection
                                    // of configurations.
                                    UUTConfigList.Add(calRecord.UUTConfiguration);
                                    // The profile goes through CalibrationItemHelper.Init before
                                    // the user's item selection settings are loaded onto it. A
                                    // fresh one-element list is then used for the load.
                                    CalibrationItemHelper.Init(UUTConfigList);
                                    // A second list holding the same configuration object is used
                                    // for the settings load, so both calls act on
                                    // calRecord.UUTConfiguration itself.
                                    UUTConfigList = new ObservableCollection<UUTConfiguration>();
                                    UUTConfigList.Add(calRecord.UUTConfiguration);
                                    //自定义校准项目的选择状态
                                    GlobalParamDAO.LoadCalibrationItemsSetting(UUTConfigList);
                                    //保存JJG和ISO
                                    calRecord.CalibrationInfo.CalibrationItemConfig = calRecord.UUTConfiguration.CalibrationItemList;
                                    //选择校准项目是否为“校准”
                                    if (calRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                                    {
                                        //判断当前任务是否带有敲击数据--强制校准
                                        if (isWithTapData)
                                        {
                                            //强制校准
                                            calRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                                            {
                                                // All is used as a loop here. Because the lambda
                                                // always returns true, All visits every item whose
                                                // Code is TappedChanges and marks each one for
                                                // calibration. A lambda returning false would stop
                                                // after the first item.
                                                t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                                                return true;
                                            });
                                        }
                                        else
                                            calRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                                            {
                                                // Without tap data, the tapping item is forced off
                                                // under JJG. Under other standards the TappedChanges
                                                // status keeps whatever LoadCalibrationItemsSetting
                                                // gave it.
                                                t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                                return true;
                                            });
                                    }
                                    (calRecord.UUTInfo as DialPressureGaugeInfo).Accuracy = new PressureAccuracy();
                                    // JJG profiles express accuracy as a verification level. Every
                                    // other standard uses full-span percent.
                                    if (calRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                                        (calRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.Type = MetrologyBase.AccuracyType.VerificationLevel;
                                    else
                                    {
                                        (calRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.Type = MetrologyBase.AccuracyType.FullSpan;

                                    }
                                    (calRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent
                                        = DecimalDigitsRound.RoundDouble45(dialInstrument.AccuracyFS);

                                    (calRecord.UUTInfo as UUTBaseInfo).AccuracyStr = (calRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.ToString();

                                    // First throws when no configured accuracy lies within 0.00001
                                    // of the gauge's value. The catch treats that as an unknown
                                    // accuracy.
                                    try
                                    {
                                        double d = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.Where(t => Math.Abs(t - (calRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First<double>();
                                    }
                                    catch
                                    {
                                        // The unknown accuracy is appended and the whole custom
                                        // list is persisted joined with ":". For example, 0.4 and
                                        // 2.5 are stored as "0.4:2.5". The same value is appended
                                        // again on every import that misses the list.
                                        GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.Add((calRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent);
                                        // The unknown accuracy is written back under the
                                        // CalSettings section, keyed by CustomAccuracyList and
                                        // DialPressureGauge, so it is still there in later
                                        // sessions.
                                        SystemSetDAO systemSetDAO = new SystemSetDAO("", "CalSettings");
                                        systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge", DataConverter.JoinWithIC(
                                            GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.ToArray<double>(), ":"));
                                        // Nothing reaches storage until Save is called. SetValue
                                        // alone only stages the joined string.
                                        systemSetDAO.Save();
                                     }
                                     
                                    //导入记录编号
                                    if (!UserPluginProfile.EnabledGetRecordNo)
                                    {
                                        // A serial number is requested for this class and type.
                                        // When none comes back, the prefix is followed by the task
                                        // instrument name instead.
                                        SerialNumber sn = SerialNumberDAO.GetUUTRecordNo(calRecord.UUTInfo.UUTClassification.ClassID, calRecord.UUTInfo.UUTType.UUTTypeID,true);
                                        if (sn != null)
                                            calRecord.CalibrationInfo.RecordNo =P06Prefix+ sn.CurrentSerialNumberString;
                                        else
                                            calRecord.CalibrationInfo.RecordNo = P06Prefix + taskSelect.TaskInstrument.Name;
                                    }
                                    else//导入记录编号
                                    {
                                        // When the record-number plugin is enabled, it alone
                                        // decides the number and no prefix is added.
                                        calRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calRecord.UUTInfo.UUTType);
                                    }
                                    //导入校准间隔
                                    calRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.DialPressureGauge.CalIntervalValue;
                                    // The interval value and its date-type ID come from the global
                                    // dial-gauge settings and not from the task. Every dial record
                                    // gets the same interval.
                                    calRecord.CalibrationInfo.CalIntervalDateType
                                        = GlobalParam.Instance.DialPressureGauge.CalIntervalDateTypeID;
                                    // The full list of interval date types is attached so the
                                    // saved record carries the choices alongside the selected type
                                    // ID.
                                    calRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                                    //导入校准备注
                                    calRecord.CalibrationInfo.Remark = dialInstrument.Notes;
                                    //导入校准规范
                                    if (calRecord.UUTConfiguration.IndustryNorms != null && calRecord.UUTConfiguration.IndustryNorms.Count > 0)
                                    {
                                        // Only the first norm supplies the code and name. All
                                        // norms are copied into the serializable list.
                                        calRecord.CalibrationInfo.IndustryNormCode = calRecord.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Code;
                                        // The code and name come from element 0 in the
                                        // collection's own order. Reordering IndustryNorms changes
                                        // which norm the record shows.
                                        calRecord.CalibrationInfo.IndustryNormName = calRecord.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Name;
                                        // A new list is created on each import, so norms from an
                                        // earlier record are never shared with this one.
                                        calRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                                        foreach (IndustryNorm industryNorm in calRecord.UUTConfiguration.IndustryNorms)
                                        {
                                            SerializableIndustryNorm industryNormSerializable = new SerializableIndustryNorm(industryNorm);
                                            calRecord.CalibrationInfo.IndustryNormList.Add(industryNormSerializable);
                                        }
                                    }
                                    //导入业务类型
                                    if (calRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)//检定
                                    {
                                        // JJG profiles always become verification business,
                                        // whatever the calibration mode.
                                        calRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                                        // JJG records are verification business. They are flagged
                                        // for calibration mode only when the global calibration
                                        // mode is on. Other standards are always calibration in
                                        // calibration mode.
                                        if (GlobalParam.Instance.IsCalibrationMode)
                                        {
                                            calRecord.JJGCalibrationMode = true;
                                        }
                                        else
                                        {
                                            calRecord.JJGCalibrationMode = false;
                                        }
                                    }
                                    else
                                    {
                                        // Non-JJG standards are always calibration business with
                                        // JJGCalibrationMode set to true.
                                        calRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                                        calRecord.JJGCalibrationMode = true;
                                    }
                                    //导入校准日期
                                    calRecord.CalibrationInfo.CalibrationDate = testResult.ExecuteDateTime;
                                    //导入由于校准日期计算到期日
                                    calRecord.CalibrationInfo.Temperature = testResult.Temperature.ToString();
                                    calRecord.CalibrationInfo.Humidity = testResult.Humidity.ToString();
                                    // CalIntervalValue.Value throws when no interval is
                                    // configured. That aborts the import through the outer catch.
                                    calRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                                        calRecord.CalibrationInfo.CalibrationDate,
                                        calRecord.CalibrationInfo.CalIntervalValue.Value,
                                        calRecord.CalibrationInfo.CalIntervalDateTypeObject);

                                    //导入校准数据
                                    PressureCalibrationProfile profile = new PressureCalibrationProfile();
                                    // The profile carries the rounded set points. The readings
                                    // below use floatToDouble on the same set points, so the two
                                    // values may differ in their last digits.
                                    profile.Range = (calRecord.UUTInfo as PressureGaugeInfo).Range;
                                    // IsTapping follows the detected tap data and not the
                                    // TappedChanges item status, although under JJG the two were
                                    // just set to agree.
                                    profile.IsTapping = isWithTapData;
                                    // A task with no set points gives an empty profile. Every
                                    // point loop below then adds nothing, and the data sets are
                                    // calculated on empty source data.
                                    profile.SetPointNumber = testResult.CalPoints.Length;
                                    profile.Points = new ObservableCollection<CalibrationPointInfo>();
                                    for (int i = 0; i < testResult.CalPoints.Length; i++)
                                    {
                                        // Set points in the profile go through RoundDouble45. For
                                        // example, 1.5 rounds to 1.5, but a float such as 0.1f,
                                        // which widens to a long tail of digits, is rounded while
                                        // the per-point SetPoint values below keep the unrounded
                                        // floatToDouble result.
                                        CalibrationPointInfo point1 = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(testResult.CalPoints[i]));
                                        point1.SequenceNumber = i + 1;
                                        profile.Points.Add(point1);
                                    }
                                    // Cycles equals Repeats, and each cycle loop below reads
                                    // ProcessDatas[0] up to ProcessDatas[Repeats - 1].
                                    profile.Cycles = testResult.Repeats;
                                    // The as-found and as-left data are built on the same profile
                                    // object. A DivisionMethod set through either one is therefore
                                    // seen by both.
                                    calRecord.AsFoundData = new DialPressureGauge_TestData(calRecord.UUTInfo as DialPressureGaugeInfo, profile,
                                        GlobalParam.Instance.DialPressureGauge.Accuracy);
                                    // The same UUT info object, profile and global accuracy
                                    // settings are handed to both data sets, so a change made to
                                    // any of them through one data set is visible through the
                                    // other.
                                    calRecord.AsLeftData = new DialPressureGauge_TestData(calRecord.UUTInfo as DialPressureGaugeInfo, profile,
                                        GlobalParam.Instance.DialPressureGauge.Accuracy);

                                    // These starting lists are replaced at the top of every cycle
                                    // and are never filled here.
                                    ObservableCollection<DialPressureGaugeSetPointData> pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>();
                                    ObservableCollection<DialPressureGaugeSetPointData> pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();
                                    // Both as-found and as-left data are filled only in
                                    // calibration mode or under ISO17025. Otherwise only as-found
                                    // data is filled.
                                    if (GlobalParam.Instance.IsCalibrationMode || calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                    {
                                        // For an as-left result the real readings go into
                                        // AsLeftData. AsFoundData then receives placeholder points
                                        // with the same set points and cycles but no readings.
                                        if (testResult.ResultType == TaskResultTypes.AsLeft)//校准数据中也有回程数据，只不过数据结构不一样
                                        {
                                            // One pass per repeat. Cycle j reads ProcessDatas[j]
                                            // and tags its entries with CycleIndex j + 1.
                                            for (int j = 0; j < testResult.Repeats; j++)//保存校准结果
                                            {
                                                // Fresh lists per cycle keep each cycle's block in
                                                // SourcePressureData separate. Reusing them would
                                                // add the earlier cycles' entries again.
                                                pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>(); ;//用来保存上行程点
                                                pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();//用来保存下行程点

                                                // This is null when the cycle holds no tap data. It
                                                // is only dereferenced when tap data was detected,
                                                // which the first cycle alone decided.
                                                DITappingTestProcessData testProcessDataTap = testResult.ProcessDatas[j] as DITappingTestProcessData;//用来获取含有敲击数据的任务结果
                                                // The plain view of the same cycle supplies the
                                                // input and tapped output arrays. The tapping view
                                                // above is only needed for the not-tapped arrays.
                                                DITestProcessData testProcessData = testResult.ProcessDatas[j];
                                                // ProcessDatas needs at least Repeats entries. Each
                                                // input and output array needs at least as many
                                                // entries as there are set points.
                                                for (int i = 0; i < testResult.CalPoints.Length; i++)
                                                {
                                                    // One CalibrationPointInfo per set point is shared
                                                    // by the up and down entries of that point, both as
                                                    // constructor argument and as CalibrationPoint.
                                                    CalibrationPointInfo pointInfoUp = new CalibrationPointInfo();
                                                    pointInfoUp.SequenceNumber = i + 1;
                                                    // The unit name is read from the instrument for
                                                    // every point. A null Unit on the instrument would
                                                    // throw here, but the range check earlier already
                                                    // returned when the range unit was null.
                                                    pointInfoUp.Unit = dialInstrument.InputInfo.Unit.Name;
                                                    // SetPoint uses floatToDouble without rounding,
                                                    // unlike the rounded value in profile.Points for the
                                                    // same index.
                                                    double pointvalue = floatToDouble(testResult.CalPoints[i]);
                                                    pointInfoUp.SetPoint = pointvalue;
                                                    // isUpDown false means both strokes were recorded
                                                    // with matching input lengths, so each stroke reads
                                                    // its own arrays.
                                                    if (!isUpDown)//启用了正反行程
                                                    {
                                                        // Both entries are created against AsLeftData
                                                        // because this loop fills the as-left readings of an
                                                        // as-left result.
                                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);

                                                        pointInfoValueData.SequenceNumber = i + 1;
                                                        // Down-stroke sequence numbers count back from 2N.
                                                        // With 5 set points the up stroke gets 1 to 5 and
                                                        // the down stroke gets 10 down to 6, so adding the
                                                        // down list in reverse yields 1 to 10 in order.
                                                        pointInfoValueData2.SequenceNumber = 2 * testResult.CalPoints.Length - i;
                                                        // CycleIndex is one-based: the first repeat is cycle
                                                        // 1.
                                                        pointInfoValueData.CycleIndex = j + 1;//将重复性循环次数导入
                                                        pointInfoValueData2.CycleIndex = j + 1;

                                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;

                                                        // RefValue takes the input reading for the stroke
                                                        // and point. The up entry reads InputUpDatas[i] and
                                                        // the down entry reads InputDownDatas[i].
                                                        pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                                        pointInfoValueData2.RefValue = testProcessData.InputDownDatas[i];

                                                        // TappedUUTValue is always filled from the plain
                                                        // output arrays, whether tap data exists or not.
                                                        pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                                        pointInfoValueData2.TappedUUTValue = testProcessData.OutputDownDatas[i];
                                                        if (isWithTapData)//拥有敲击数据
                                                        {
                                                            // Only reached when tap data was detected on cycle
                                                            // 0. If cycle j's process data is not a tapping one,
                                                            // testProcessDataTap is null and this line throws
                                                            // into the outer catch.
                                                            pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                                            pointInfoValueData2.NotTappedUUTValue = testProcessDataTap.OutputDownNotTappedDatas[i];
                                                        }
                                                        // The up and down lists are filled in set-point
                                                        // order. Their order in SourcePressureData is
                                                        // decided by the add loops after the point loop.
                                                        pointUpDataList.Add(pointInfoValueData);
                                                        pointDownDataList.Add(pointInfoValueData2);
                                                    }
                                                    else
                                                    {
                                                        //设置为只上不下
                                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                                        // In up-only mode the down entry is still created
                                                        // and bound to AsLeftData. The ISO17025 test after
                                                        // the loop decides whether it is ever added.
                                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);

                                                        // Sequence numbers use the same 1..N and 2N..N+1
                                                        // scheme as the two-stroke path, so mirrored down
                                                        // entries still sort after the up entries.
                                                        pointInfoValueData.SequenceNumber = i + 1;
                                                        pointInfoValueData2.SequenceNumber = 2 * testResult.CalPoints.Length - i;
                                                        pointInfoValueData.CycleIndex = j + 1;//将重复性循环次数导入
                                                        pointInfoValueData2.CycleIndex = j + 1;
                                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;

                                                        // Only the up input array is read here.
                                                        // InputDownDatas may be null or of a different
                                                        // length in this mode.
                                                        pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                                        // With up-stroke data only, the down-stroke entry
                                                        // mirrors the up-stroke reading, so both strokes
                                                        // carry the same value.
                                                        pointInfoValueData2.RefValue = pointInfoValueData.RefValue;


                                                        // The down entry gets the same tapped value as the
                                                        // up entry rather than an index into
                                                        // OutputDownDatas.
                                                        pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                                        pointInfoValueData2.TappedUUTValue = pointInfoValueData.TappedUUTValue;
                                                        if (isWithTapData)//拥有敲击数据
                                                        {
                                                            pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                                            pointInfoValueData2.NotTappedUUTValue = pointInfoValueData.NotTappedUUTValue;
                                                        }
                                                        // Both lists are filled even in up-only mode. Under
                                                        // ISO17025 the down list is then dropped without
                                                        // being added.
                                                        pointUpDataList.Add(pointInfoValueData);
                                                        pointDownDataList.Add(pointInfoValueData2);
                                                    }
                                                }
                                                // A one-way division with only up-stroke points is
                                                // used only when the data is up-only and the
                                                // standard is ISO17025. Up-only data under other
                                                // standards still gets mirrored down points and a
                                                // symmetric division.
                                                if (isUpDown && calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//只有上行程
                                                {
                                                    // Set on every cycle, so the last cycle's choice
                                                    // stands. All cycles share the same isUpDown and
                                                    // standard, so the choice never changes between
                                                    // cycles.
                                                    calRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    calRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    // Only the up entries of this cycle are appended:
                                                    // with 3 set points and 2 repeats, AsLeftData ends
                                                    // with 6 entries, sequence numbers 1 to 3 twice.
                                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                                    {
                                                        ((calRecord.AsLeftData) as DialPressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                                    }
                                                }
                                                else
                                                {
                                                    // Set inside the cycle loop as well. It repeats the
                                                    // same value each time because neither isUpDown nor
                                                    // the standard changes between cycles.
                                                    calRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    calRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    //如第一组的正反行程必须全部导入，再导入第二组的
                                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                                    {
                                                        ((calRecord.AsLeftData) as DialPressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                                    }
                                                    // For 3 set points and 2 repeats, each cycle appends
                                                    // sequence numbers 1, 2, 3, then 4, 5, 6 from the
                                                    // reversed down list. SourcePressureData ends with
                                                    // 12 entries in two complete cycle blocks.
                                                    for (int f = pointDownDataList.Count - 1; f > -1; f--)
                                                    {
                                                        ((calRecord.AsLeftData) as DialPressureGauge_TestData).SourcePressureData.Add(pointDownDataList[f]);
                                                    }
                                                }
                                            }
                                            //导入核查数据
                                            for (int k = 0; k < testResult.Repeats; k++)//保存核查结果
                                            {
                                                // Placeholder pass for the as-found side: same
                                                // cycles and set points as the readings, but the
                                                // entries carry set points only.
                                                pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>(); ;//用来保存上行程点
                                                pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();//用来保存下行程点
                                                // Only set points are read in this loop, so the
                                                // process data arrays are not touched and cannot
                                                // throw here.
                                                for (int i = 0; i < testResult.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo pointInfoUp = new CalibrationPointInfo();
                                                    pointInfoUp.SequenceNumber = i + 1;
                                                    pointInfoUp.Unit = dialInstrument.InputInfo.Unit.Name;
                                                    double pointvalue = floatToDouble(testResult.CalPoints[i]);
                                                    pointInfoUp.SetPoint = pointvalue;
                                                    // Both branches of this test build identical
                                                    // placeholder entries. Only the add step afterwards
                                                    // depends on the stroke mode.
                                                    if (!isUpDown)
                                                    {
                                                        // Placeholders are bound to AsFoundData so its
                                                        // Calculate sees entries for every point and cycle,
                                                        // even without readings.
                                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                        pointInfoValueData.SequenceNumber = i + 1;
                                                        pointInfoValueData2.SequenceNumber = 2 * testResult.CalPoints.Length - i;
                                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                                        pointInfoValueData2.CycleIndex = k + 1;
                                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                                        pointUpDataList.Add(pointInfoValueData);
                                                        pointDownDataList.Add(pointInfoValueData2);
                                                    }
                                                    else
                                                    {
                                                        //设置为只上不下
                                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                        pointInfoValueData.SequenceNumber = i + 1;
                                                        pointInfoValueData2.SequenceNumber = 2 * testResult.CalPoints.Length - i;
                                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                                        pointInfoValueData2.CycleIndex = k + 1;
                                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                                        pointUpDataList.Add(pointInfoValueData);
                                                        pointDownDataList.Add(pointInfoValueData2);
                                                    }
                                                }

                                                // No DivisionMethod is set in this pass. It relies
                                                // on the value the readings pass above already put
                                                // on the shared profile.
                                                if (isUpDown && calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//只有上行程
                                                {
                                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                                    {
                                                        ((calRecord.AsFoundData) as DialPressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                                    }
                                                }
                                                else
                                                {
                                                    // Without the ISO17025 up-only case, placeholders
                                                    // are added in full symmetric order: up 1..N, then
                                                    // down N+1..2N, for each cycle.
                                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                                    {
                                                        ((calRecord.AsFoundData) as DialPressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                                    }
                                                    for (int f = pointDownDataList.Count - 1; f > -1; f--)
                                                    {
                                                        ((calRecord.AsFoundData) as DialPressureGauge_TestData).SourcePressureData.Add(pointDownDataList[f]);
                                                    }
                                                }
                                            }

                                        }
                                        //导入的是核查数据
                                        if (testResult.ResultType == TaskResultTypes.AsFound)
                                        {
                                            // Mirror of the as-left case: real readings go into
                                            // AsFoundData, and the second pass below fills
                                            // AsLeftData with set-point-only entries.
                                            for (int j = 0; j < testResult.Repeats; j++)//保存核查结果
                                            {
                                                pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>(); ;//用来保存上行程点
                                                pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();//用来保存下行程点
                                                // The tapping view is only read when isWithTapData
                                                // is true. Otherwise its null value does no harm.
                                                DITappingTestProcessData testProcessDataTap = testResult.ProcessDatas[j] as DITappingTestProcessData;//用来获取含有敲击数据的任务结果
                                                DITestProcessData testProcessData = testResult.ProcessDatas[j];
                                                for (int i = 0; i < testResult.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo pointInfoUp = new CalibrationPointInfo();
                                                    pointInfoUp.SequenceNumber = i + 1;
                                                    pointInfoUp.Unit = dialInstrument.InputInfo.Unit.Name;
                                                    double pointvalue = floatToDouble(testResult.CalPoints[i]);
                                                    pointInfoUp.SetPoint = pointvalue;
                                                    // Same stroke test as in the as-left pass, driven by
                                                    // the flag computed from ProcessDatas[0].
                                                    if (!isUpDown)
                                                    {
                                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                        pointInfoValueData.SequenceNumber = i + 1;
                                                        pointInfoValueData2.SequenceNumber = 2 * testResult.CalPoints.Length - i;
                                                        pointInfoValueData.CycleIndex = j + 1;//将重复性循环次数导入
                                                        pointInfoValueData2.CycleIndex = j + 1;
                                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;

                                                        // The up entry takes InputUpDatas[i] and the down
                                                        // entry takes InputDownDatas[i]. Both arrays need at
                                                        // least CalPoints.Length entries for every cycle.
                                                        pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                                        pointInfoValueData2.RefValue = testProcessData.InputDownDatas[i];

                                                        pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                                        pointInfoValueData2.TappedUUTValue = testProcessData.OutputDownDatas[i];
                                                        if (isWithTapData)
                                                        {
                                                            pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                                            pointInfoValueData2.NotTappedUUTValue = testProcessDataTap.OutputDownNotTappedDatas[i];
                                                        }
                                                        pointUpDataList.Add(pointInfoValueData);
                                                        pointDownDataList.Add(pointInfoValueData2);
                                                    }
                                                    else
                                                    {
                                                        //设置为只上不下
                                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                        pointInfoValueData.SequenceNumber = i + 1;
                                                        // With 4 set points, i = 0 gives 8 and i = 3 gives
                                                        // 5, so the mirrored down entries still number 5 to
                                                        // 8.
                                                        pointInfoValueData2.SequenceNumber = 2*testResult.CalPoints.Length -i;
                                                        pointInfoValueData.CycleIndex = j + 1;//将重复性循环次数导入
                                                        pointInfoValueData2.CycleIndex = j + 1;
                                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                                        // The mirrored down entry copies the up reading, so
                                                        // the two strokes hold identical values at each
                                                        // point in this mode.
                                                        pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                                        pointInfoValueData2.RefValue = pointInfoValueData.RefValue;

                                                        pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                                        pointInfoValueData2.TappedUUTValue = pointInfoValueData.TappedUUTValue;
                                                        if (isWithTapData)
                                                        {
                                                            pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                                            pointInfoValueData2.NotTappedUUTValue = pointInfoValueData.NotTappedUUTValue;
                                                        }
                                                        pointUpDataList.Add(pointInfoValueData);
                                                        pointDownDataList.Add(pointInfoValueData2);
                                                    }
                                                }
                                                // Up-only data under ISO17025 gives a one-way
                                                // profile with only the up entries added for each
                                                // cycle.
                                                if (isUpDown && calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//只有上行程
                                                {
                                                    // Setting the division through AsFoundData also
                                                    // changes what AsLeftData sees, because both use one
                                                    // profile object. The next line sets the same value
                                                    // again.
                                                    calRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    calRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                                    {
                                                        ((calRecord.AsFoundData) as DialPressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                                    }
                                                }
                                                else
                                                {
                                                    // Otherwise the shared profile is symmetric and both
                                                    // strokes are added in full.
                                                    calRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    calRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                                    {
                                                        ((calRecord.AsFoundData) as DialPressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                                    }
                                                    // Reversing the down list here puts the down entries
                                                    // in ascending sequence order, N+1 to 2N, after the
                                                    // up entries.
                                                    for (int f = pointDownDataList.Count - 1; f > -1; f--)
                                                    {
                                                        ((calRecord.AsFoundData) as DialPressureGauge_TestData).SourcePressureData.Add(pointDownDataList[f]);
                                                    }
                                                }
                                            }
                                            //导入校准数据
                                            for (int k = 0; k < testResult.Repeats; k++)//保存校准结果
                                            {
                                                // Set-point-only placeholders for AsLeftData, built
                                                // the same way as the as-found placeholders in the
                                                // as-left case.
                                                pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>(); ;//用来保存上行程点
                                                pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();//用来保存下行程点
                                                for (int i = 0; i < testResult.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo pointInfoUp = new CalibrationPointInfo();
                                                    pointInfoUp.SequenceNumber = i + 1;
                                                    pointInfoUp.Unit = dialInstrument.InputInfo.Unit.Name;
                                                    double pointvalue = floatToDouble(testResult.CalPoints[i]);
                                                    pointInfoUp.SetPoint = pointvalue;
                                                    // Both branches are identical here as well. The
                                                    // stroke flag only changes which entries are added
                                                    // after the loop.
                                                    if (!isUpDown)
                                                    {
                                                        // Bound to AsLeftData, which holds no readings when
                                                        // the imported result was an as-found one.
                                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                                        pointInfoValueData.SequenceNumber = i + 1;
                                                        pointInfoValueData2.SequenceNumber = 2 * testResult.CalPoints.Length - i;
                                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                                        pointInfoValueData2.CycleIndex = k + 1;
                                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;

                                                        pointUpDataList.Add(pointInfoValueData);
                                                        pointDownDataList.Add(pointInfoValueData2);
                                                    }
                                                    else
                                                    {
                                                        //设置为只上不下
                                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                                        pointInfoValueData.SequenceNumber = i + 1;
                                                        pointInfoValueData2.SequenceNumber = 2 * testResult.CalPoints.Length - i;
                                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                                        pointInfoValueData2.CycleIndex = k + 1;
                                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                                        pointUpDataList.Add(pointInfoValueData);
                                                        pointDownDataList.Add(pointInfoValueData2);
                                                    }
                                                }
                                                // Same add rule as the readings pass. Under ISO17025
                                                // with up-only data, only up placeholders are added.
                                                if (isUpDown && calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//只有上行程
                                                {
                                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                                    {
                                                        ((calRecord.AsLeftData) as DialPressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                                    }
                                                }
                                                else
                                                {
                                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                                    {
                                                        ((calRecord.AsLeftData) as DialPressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                                    }
                                                    for (int f = pointDownDataList.Count - 1; f > -1; f--)
                                                    {
                                                        ((calRecord.AsLeftData) as DialPressureGauge_TestData).SourcePressureData.Add(pointDownDataList[f]);
                                                    }
                                                }
                                            }
                                        }

                                        //计算结果
                                        if (calRecord.AsFoundData != null)
                                        {
                                            // When ResultType is neither AsLeft nor AsFound,
                                            // neither pass above runs. Both data sets stay empty
                                            // but are still calculated and saved here.
                                            calRecord.AsFoundData.UUTInfo = calRecord.UUTInfo;
                                            // UUTInfo is assigned again right before Calculate, so
                                            // the calculation uses the fully filled UUT info
                                            // object of this record.
                                            calRecord.AsFoundData.Calculate();
                                            calRecord.CalibrationInfo.CalibrationResult = calRecord.AsFoundData.TestResult;
                                        }
                                        // Both data sets were created above, so both null tests
                                        // pass and both are calculated.
                                        if (calRecord.AsLeftData != null)
                                        {
                                            calRecord.AsLeftData.UUTInfo = calRecord.UUTInfo;
                                            calRecord.AsLeftData.Calculate();
                                            // The as-left result is written second and so replaces
                                            // the as-found result as the record's
                                            // CalibrationResult.
                                            calRecord.CalibrationInfo.CalibrationResult = calRecord.AsLeftData.TestResult;
                                        }
                                        // The record number is appended as "[number]" followed by
                                        // two spaces, for example "[P001]  ".
                                        CalibrationDataDAO.SaveForDataCenter(calRecord);
                                        // recordNos is passed by reference, so numbers from
                                        // earlier calls and earlier entries stay at the front. Two
                                        // records give, for example, "[A1]  [A2]  ".
                                        recordNos += String.Format("[{0}]  ", calRecord.CalibrationInfo.RecordNo);
                                        // Counted only after the save call returns. A save that
                                        // throws goes to the outer catch without counting.
                                        ImportTaskCount++;
                                    }
                                    else//核查数据
                                    {
                                        // Only as-found data is filled in this mode. It is always
                                        // symmetric, and up-only data is mirrored into down
                                        // points.
                                        calRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                        // Outside calibration mode and ISO17025, ResultType is not
                                        // checked: the readings of any selected result go into
                                        // AsFoundData.
                                        for (int k = 0; k < testResult.Repeats; k++)//保存核查结果
                                        {
                                            pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>(); ;//用来保存上行程点
                                            pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();//用来保存下行程点
                                            // Cycle k's tapping view is null when that cycle is
                                            // not a tapping process data. It is then only safe as
                                            // long as isWithTapData stays false.
                                            DITappingTestProcessData testProcessDataTap = testResult.ProcessDatas[k] as DITappingTestProcessData;//用来获取含有敲击数据的任务结果
                                            DITestProcessData testProcessData = testResult.ProcessDatas[k];
                                            for (int i = 0; i < testResult.CalPoints.Length; i++)
                                            {
                                                CalibrationPointInfo pointInfoUp = new CalibrationPointInfo();
                                                pointInfoUp.SequenceNumber = i + 1;
                                                pointInfoUp.Unit = dialInstrument.InputInfo.Unit.Name;
                                                double pointvalue = floatToDouble(testResult.CalPoints[i]);
                                                pointInfoUp.SetPoint = pointvalue;
                                                // Two-stroke data reads each stroke's own arrays.
                                                // Up-only data mirrors the up readings into the down
                                                // entries.
                                                if (!isUpDown)
                                                {
                                                    DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                    DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                    pointInfoValueData.SequenceNumber = i + 1;
                                                    pointInfoValueData2.SequenceNumber = 2 * testResult.CalPoints.Length - i;
                                                    pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                                    pointInfoValueData2.CycleIndex = k + 1;
                                                    pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                    pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                                    pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                                    // The down entry uses InputDownDatas[i] at the same
                                                    // index i as the up entry. The reversal happens only
                                                    // when the entries are added.
                                                    pointInfoValueData2.RefValue = testProcessData.InputDownDatas[i];

                                                    pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                                    pointInfoValueData2.TappedUUTValue = testProcessData.OutputDownDatas[i];
                                                    if (isWithTapData)//拥有敲击数据
                                                    {
                                                        pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                                        pointInfoValueData2.NotTappedUUTValue = testProcessDataTap.OutputDownNotTappedDatas[i];
                                                    }
                                                    pointUpDataList.Add(pointInfoValueData);
                                                    pointDownDataList.Add(pointInfoValueData2);
                                                }
                                                else
                                                {
                                                    //设置为只上不下
                                                    DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                    DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                    pointInfoValueData.SequenceNumber = i + 1;
                                                    pointInfoValueData2.SequenceNumber = 2 * testResult.CalPoints.Length - i;
                                                    pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                                    pointInfoValueData2.CycleIndex = k + 1;
                                                    pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                    pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                                    pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                                    pointInfoValueData2.RefValue = pointInfoValueData.RefValue;

                                                    pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                                    pointInfoValueData2.TappedUUTValue = pointInfoValueData.TappedUUTValue;
                                                    if (isWithTapData)//拥有敲击数据
                                                    {
                                                        pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                                        pointInfoValueData2.NotTappedUUTValue = pointInfoValueData.NotTappedUUTValue;
                                                    }
                                                    pointUpDataList.Add(pointInfoValueData);
                                                    pointDownDataList.Add(pointInfoValueData2);
                                                }
                                            }
                                            // Every cycle adds its up entries in order and then
                                            // the down entries in reverse, so each cycle forms one
                                            // block of 2N entries.
                                            for (int f = 0; f < pointUpDataList.Count; f++)
                                            {
                                                ((calRecord.AsFoundData) as DialPressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                            }
                                            // The mirrored down entries are always added here,
                                            // because this path never uses a one-way division.
                                            for (int f = pointDownDataList.Count - 1; f > -1; f--)
                                            {
                                                ((calRecord.AsFoundData) as DialPressureGauge_TestData).SourcePressureData.Add(pointDownDataList[f]);
                                            }

                                        }
                                        //计算结果
                                        calRecord.AsFoundData.UUTInfo = calRecord.UUTInfo;
                                        // AsLeftData keeps its empty points and is not calculated,
                                        // so the result comes from the as-found data alone.
                                        calRecord.AsFoundData.Calculate();
                                        // Only the as-found result is calculated and stored on the
                                        // record in this path.
                                        calRecord.CalibrationInfo.CalibrationResult = calRecord.AsFoundData.TestResult;
                                        // The record is saved with AsLeftData holding only its
                                        // constructor state, with no entries added.
                                        CalibrationDataDAO.SaveForDataCenter(calRecord);
                                        // Same record-number format as the calibration-mode path.
                                        recordNos += String.Format("[{0}]  ", calRecord.CalibrationInfo.RecordNo);
                                        // Each saved record counts once, whatever path built it.
                                        ImportTaskCount++;

                                    }
                                }
                                else
                                {
                                    //精密压力计
                                    calRecord.UUTInfo = new PrecisionPressureGaugeInfo();
                                    //导入被检设备基本信息
                                    calRecord.UUTInfo.UUTType = this.uutTypeList.AsEnumerable<UUTType>().Where(
                                         t => t.UUTTypeID == 100110).
                                             FirstOrDefault<UUTType>();

                                    calRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
                                    // Unlike the dial branch, this branch also sets SubUUTType to
                                    // element 0 of the type's SubUUTTypeList right after the name.
                                    // An empty or null list throws into the outer catch.
                                    calRecord.UUTInfo.UUTName = dialInstrument.DeviceName;
                                    (calRecord.UUTInfo as UUTBaseInfo).SubUUTType = calRecord.UUTInfo.UUTType.SubUUTTypeList[0];
                                    calRecord.UUTInfo.UUTID = dialInstrument.Id.ToString("N");
                                    // Same UUT lookup choice as the dial branch, using the
                                    // instrument serial in both cases.
                                    if (IsNotSearchUUT)
                                    {
                                        calRecord.UUTInfo.FactoryNo = dialInstrument.SN;
                                    }
                                    else
                                    {
                                        GetUUTDetailInfo(calRecord, dialInstrument.SN);
                                    }

                                    //导入压力量程
                                    double lrv = floatToDouble(dialInstrument.InputInfo.LRV);
                                    // The range bounds use the same floatToDouble widening as in
                                    // the dial branch.
                                    double urv = floatToDouble(dialInstrument.InputInfo.URV);
                                    // The dial branch uses floatToDouble for resolution, while the
                                    // merged import further down rounds ScaleDivision instead.
                                    double resolution = floatToDouble(dialInstrument.ScaleDivision);
                                    (calRecord.UUTInfo as PrecisionPressureGaugeInfo).Range = new PressureRange(lrv, urv, dialInstrument.InputInfo.Unit.Name);
                                    // Returning here ends the whole call, so selected entries
                                    // after this one are not imported.
                                    if ((calRecord.UUTInfo as PrecisionPressureGaugeInfo).Range.Unit == null)
                                        return;
                                   //导入压力分辨力
                                    (calRecord.UUTInfo as PrecisionPressureGaugeInfo).Resolution = resolution;
                                    //导入
                                    (calRecord.UUTInfo as PrecisionPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                                    //导入压力计类型
                                    switch (dialInstrument.InputInfo.PressureType)
                                    {
                                        // Pressure types outside the three cases leave SensorType
                                        // unchanged on the new precision info object.
                                        case Selbera.Comm.Data.Common.PressureType.Absolute:
                                            (calRecord.UUTInfo as PressureGaugeInfo).SensorType = PressureSensorType.A;
                                            break;
                                        case Selbera.Comm.Data.Common.PressureType.Differential:
                                            (calRecord.UUTInfo as PressureGaugeInfo).SensorType = PressureSensorType.D;
                                            break;
                                        case Selbera.Comm.Data.Common.PressureType.Gauge:
                                            (calRecord.UUTInfo as PressureGaugeInfo).SensorType = PressureSensorType.G;
                                            break;
                                    }

                                    //打开校准档案
                                    calRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calRecord.UUTInfo.UUTType);
                                    //修复校准项目无序的问题
                                    ObservableCollection<UUTConfiguration> UUTConfigList = new ObservableCollection<UUTConfiguration>();
                                    // The precision type's default profile goes through the same
                                    // Init-then-settings sequence as in the dial branch.
                                    UUTConfigList.Add(calRecord.UUTConfiguration);
                                    // Init runs before the item settings are loaded, so the loaded
                                    // selection states are applied to the initialised item list.
                                    CalibrationItemHelper.Init(UUTConfigList);
                                    // A separate list with the same configuration object is used
                                    // for the settings load.
                                    UUTConfigList = new ObservableCollection<UUTConfiguration>();
                                    UUTConfigList.Add(calRecord.UUTConfiguration);
                                    //自定义校准项目的选择状态
                                    GlobalParamDAO.LoadCalibrationItemsSetting(UUTConfigList);
                                    //保存JJG和ISO
                                    calRecord.CalibrationInfo.CalibrationItemConfig = calRecord.UUTConfiguration.CalibrationItemList;
                                    //选择校准项目是否为“校准”
                                    if (calRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                                    {
                                        //判断当前任务是否带有敲击数据--强制校准
                                        if (isWithTapData)
                                        {
                                            //强制校准
                                            calRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                                            {
                                                // Every TappedChanges item is forced into
                                                // calibration when tap data exists under JJG.
                                                t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                                                return true;
                                            });
                                        }
                                        else
                                            calRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                                            {
                                                // Without tap data the tapping item is excluded,
                                                // again for every matching item.
                                                t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                                return true;
                                            });
                                    }
                                    (calRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy = new PressureAccuracy();
                                    // JJG gives a verification-level accuracy type and any other
                                    // standard gives full span. The FS percent below is set the
                                    // same way in both cases.
                                    if (calRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                                        (calRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type = MetrologyBase.AccuracyType.VerificationLevel;
                                    else
                                    {
                                        (calRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type = MetrologyBase.AccuracyType.FullSpan;

                                    }
                                    (calRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent
                                        = DecimalDigitsRound.RoundDouble45(dialInstrument.AccuracyFS);

                                    (calRecord.UUTInfo as UUTBaseInfo).AccuracyStr = (calRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.ToString();
                                    try
                                    {
                                        double d = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList.Where(t => Math.Abs(t - (calRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First<double>();
                                    }
                                    catch
                                    {
                                        // Accuracies not in the precision list are appended to the
                                        // precision gauge's own custom list, kept apart from the
                                        // dial gauge list.
                                        GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.Add((calRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent);
                                        // The settings store is opened on the CalSettings section.
                                        // The key written below uses PrecisionPressureGauge, so
                                        // the dial list stays untouched.
                                        SystemSetDAO systemSetDAO = new SystemSetDAO("", "CalSettings");
                                        systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "PrecisionPressureGauge", DataConverter.JoinWithIC(
                                            GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.ToArray<double>(), ":"));
                                        // Persists the joined precision list.
                                        systemSetDAO.Save();
                                    }
                                    //导入记录编号
                                    if (!UserPluginProfile.EnabledGetRecordNo)
                                    {
                                        // The classification ID and the precision type ID select
                                        // the serial-number sequence, so precision and dial
                                        // records draw from different sequences.
                                        SerialNumber sn = SerialNumberDAO.GetUUTRecordNo(calRecord.UUTInfo.UUTClassification.ClassID, calRecord.UUTInfo.UUTType.UUTTypeID, true);
                                        if (sn != null)
                                            calRecord.CalibrationInfo.RecordNo =P06Prefix+ sn.CurrentSerialNumberString;
                                        else
                                            calRecord.CalibrationInfo.RecordNo = P06Prefix + taskSelect.TaskInstrument.Name;
                                    }
                                    else//导入记录编号
                                    {
                                        // The plugin receives only the UUT type and returns the
                                        // full number used as is.
                                        calRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calRecord.UUTInfo.UUTType);
                                    }
                                    //导入校准间隔
                                    calRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.PrecisionPressureGauge.CalIntervalValue;
                                    // Interval value and date type come from the precision gauge
                                    // settings.
                                    calRecord.CalibrationInfo.CalIntervalDateType
                                        = GlobalParam.Instance.PrecisionPressureGauge.CalIntervalDateTypeID;
                                    // The interval type choices are attached exactly as in the
                                    // dial branch.
                                    calRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                                    //导入校准备注
                                    calRecord.CalibrationInfo.Remark = dialInstrument.Notes;
                                    //导入校准规范
                                    if (calRecord.UUTConfiguration.IndustryNorms != null && calRecord.UUTConfiguration.IndustryNorms.Count > 0)
                                    {
                                        // The first norm supplies the code and name. All norms are
                                        // then wrapped as serializable copies.
                                        calRecord.CalibrationInfo.IndustryNormCode = calRecord.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Code;
                                        calRecord.CalibrationInfo.IndustryNormName = calRecord.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Name;
                                        calRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                                        foreach (IndustryNorm industryNorm in calRecord.UUTConfiguration.IndustryNorms)
                                        {
                                            SerializableIndustryNorm industryNormSerializable = new SerializableIndustryNorm(industryNorm);
                                            calRecord.CalibrationInfo.IndustryNormList.Add(industryNormSerializable);
                                        }
                                    }
                                    //导入业务类型
                                    if (calRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)//检定
                                    {
                                        // JJG gives verification business. The JJG flag then
                                        // follows the global calibration mode.
                                        calRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                                        // JJGCalibrationMode is true only when the global
                                        // calibration mode is on.
                                        if (GlobalParam.Instance.IsCalibrationMode)
                                        {
                                            calRecord.JJGCalibrationMode = true;
                                        }
                                        else
                                        {
                                            calRecord.JJGCalibrationMode = false;
                                        }
                                    }
                                    else
                                    {
                                        // Non-JJG records are calibration business and always set
                                        // the JJG flag.
                                        calRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                                        calRecord.JJGCalibrationMode = true;
                                    }
                                    //导入校准日期
                                    calRecord.CalibrationInfo.CalibrationDate = testResult.ExecuteDateTime;
                                    //导入由于校准日期计算到期日
                                    calRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                                       calRecord.CalibrationInfo.CalibrationDate,
                                       calRecord.CalibrationInfo.CalIntervalValue.Value,
                                       calRecord.CalibrationInfo.CalIntervalDateTypeObject);
                                   
                                    // Here the due date is computed before temperature and
                                    // humidity are copied. The dial branch does it the other way
                                    // round, with the same result.
                                    calRecord.CalibrationInfo.Temperature = testResult.Temperature.ToString();
                                    calRecord.CalibrationInfo.Humidity = testResult.Humidity.ToString();

                                    //导入校准数据
                                    PressureCalibrationProfile profile = new PressureCalibrationProfile();
                                    // The profile shares the precision info's range object and
                                    // does not copy it.
                                    profile.Range = (calRecord.UUTInfo as PrecisionPressureGaugeInfo).Range;
                                    profile.IsTapping = isWithTapData;
                                    // One profile point per task set point, so every process data
                                    // array must hold at least this many entries.
                                    profile.SetPointNumber = testResult.CalPoints.Length;
                                    profile.Points = new ObservableCollection<CalibrationPointInfo>();
                                    for (int i = 0; i < testResult.CalPoints.Length; i++)
                                    {
                                        // Profile points use the RoundDouble45 set points. Entries
                                        // below use the floatToDouble set points.
                                        CalibrationPointInfo point1 = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(testResult.CalPoints[i]));
                                        point1.SequenceNumber = i + 1;
                                        profile.Points.Add(point1);
                                    }
                                    // Cycles follow Repeats, and each cycle loop reads that many
                                    // process data entries.
                                    profile.Cycles = testResult.Repeats;
                                    // The precision data sets still hold dial-gauge set-point
                                    // objects, the same kind the dial branch uses.
                                    calRecord.AsFoundData = new PrecisePressureGauge_TestData(calRecord.UUTInfo as PrecisionPressureGaugeInfo, profile,
                                        GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                                    // Both precision data sets are built on the same profile
                                    // object, so a DivisionMethod set through either one applies
                                    // to both.
                                    calRecord.AsLeftData = new PrecisePressureGauge_TestData(calRecord.UUTInfo as PrecisionPressureGaugeInfo, profile,
                                        GlobalParam.Instance.PrecisionPressureGauge.Accuracy);

                                    // The lists hold DialPressureGaugeSetPointData even though the
                                    // data sets are PrecisePressureGauge_TestData.
                                    ObservableCollection<DialPressureGaugeSetPointData> pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>();
                                    ObservableCollection<DialPressureGaugeSetPointData> pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();
                                    // Both sides are filled only in calibration mode or under
                                    // ISO17025, the same rule as the dial branch.
                                    if (GlobalParam.Instance.IsCalibrationMode || calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                    {
                                        // For an as-left precision result the readings go into
                                        // AsLeftData, and AsFoundData gets set-point-only entries
                                        // afterwards.
                                        if (testResult.ResultType == TaskResultTypes.AsLeft)//校准数据中也有回程数据，只不过数据结构不一样
                                        {
                                            // Cycle j reads ProcessDatas[j], so ProcessDatas must
                                            // hold at least Repeats entries.
                                            for (int j = 0; j < testResult.Repeats; j++)//保存校准结果
                                            {
                                                pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>(); ;//用来保存上行程点
                                                pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();//用来保存下行程点

                                                // The tapping view may be null for any cycle. It is
                                                // dereferenced only when the first cycle showed tap
                                                // data.
                                                DITappingTestProcessData testProcessDataTap = testResult.ProcessDatas[j] as DITappingTestProcessData;//用来获取含有敲击数据的任务结果
                                                DITestProcessData testProcessData = testResult.ProcessDatas[j];
                                                for (int i = 0; i < testResult.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo pointInfoUp = new CalibrationPointInfo();
                                                    pointInfoUp.SequenceNumber = i + 1;
                                                    pointInfoUp.Unit = dialInstrument.InputInfo.Unit.Name;
                                                    double pointvalue = floatToDouble(testResult.CalPoints[i]);
                                                    pointInfoUp.SetPoint = pointvalue;
                                                    // Two-stroke readings: each stroke takes its own
                                                    // input and output arrays.
                                                    if (!isUpDown)//启用了正反行程
                                                    {
                                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);

                                                        pointInfoValueData.SequenceNumber = i + 1;
                                                        pointInfoValueData2.SequenceNumber = 2 * testResult.CalPoints.Length - i;
                                                        pointInfoValueData.CycleIndex = j + 1;//将重复性循环次数导入
                                                        pointInfoValueData2.CycleIndex = j + 1;

                                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;

                                                        // The up input reading goes to the up entry and the
                                                        // down input reading to the down entry, at the same
                                                        // index i.
                                                        pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                                        pointInfoValueData2.RefValue = testProcessData.InputDownDatas[i];

                                                        pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                                        pointInfoValueData2.TappedUUTValue = testProcessData.OutputDownDatas[i];
                                                        if (isWithTapData)//拥有敲击数据
                                                        {
                                                            // The not-tapped values come from the tapping view
                                                            // of the same cycle.
                                                            pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                                            pointInfoValueData2.NotTappedUUTValue = testProcessDataTap.OutputDownNotTappedDatas[i];
                                                        }
                                                        pointUpDataList.Add(pointInfoValueData);
                                                        pointDownDataList.Add(pointInfoValueData2);
                                                    }
                                                    else
                                                    {
                                                        //设置为只上不下
                                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);

                                                        pointInfoValueData.SequenceNumber = i + 1;
                                                        pointInfoValueData2.SequenceNumber = 2 * testResult.CalPoints.Length - i;
                                                        pointInfoValueData.CycleIndex = j + 1;//将重复性循环次数导入
                                                        pointInfoValueData2.CycleIndex = j + 1;
                                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;

                                                        // Up-only data: the down entry copies the up input
                                                        // reading.
                                                        pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                                        pointInfoValueData2.RefValue = pointInfoValueData.RefValue;


                                                        pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                                        pointInfoValueData2.TappedUUTValue = pointInfoValueData.TappedUUTValue;
                                                        if (isWithTapData)//拥有敲击数据
                                                        {
                                                            pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                                            pointInfoValueData2.NotTappedUUTValue = pointInfoValueData.NotTappedUUTValue;
                                                        }
                                                        pointUpDataList.Add(pointInfoValueData);
                                                        pointDownDataList.Add(pointInfoValueData2);
                                                    }
                                                }
                                                // ISO17025 with up-only data uses a one-way division
                                                // with up entries only.
                                                if (isUpDown && calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//只有上行程
                                                {
                                                    // Both data sets share this profile, so the second
                                                    // assignment repeats the value.
                                                    calRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    calRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                                    {
                                                        ((calRecord.AsLeftData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                                    }
                                                }
                                                else
                                                {
                                                    // Otherwise the shared profile is symmetric and both
                                                    // strokes are added.
                                                    calRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    calRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    //如第一组的正反行程必须全部导入，再导入第二组的
                                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                                    {
                                                        ((calRecord.AsLeftData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                                    }
                                                    // Reversed adding puts the down entries in ascending
                                                    // sequence order after the up entries of the same
                                                    // cycle.
                                                    for (int f = pointDownDataList.Count - 1; f > -1; f--)
                                                    {
                                                        ((calRecord.AsLeftData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointDownDataList[f]);
                                                    }
                                                }
                                            }
                                            //导入核查数据
                                            for (int k = 0; k < testResult.Repeats; k++)//保存核查结果
                                            {
                                                // The as-found placeholders get set points and cycle
                                                // numbers but no readings.
                                                pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>(); ;//用来保存上行程点
                                                pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();//用来保存下行程点
                                                for (int i = 0; i < testResult.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo pointInfoUp = new CalibrationPointInfo();
                                                    pointInfoUp.SequenceNumber = i + 1;
                                                    pointInfoUp.Unit = dialInstrument.InputInfo.Unit.Name;
                                                    double pointvalue = floatToDouble(testResult.CalPoints[i]);
                                                    pointInfoUp.SetPoint = pointvalue;
                                                    // Both branches build the same placeholder entries.
                                                    // Only the add step after the loop depends on the
                                                    // stroke mode.
                                                    if (!isUpDown)
                                                    {
                                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                        pointInfoValueData.SequenceNumber = i + 1;
                                                        pointInfoValueData2.SequenceNumber = 2 * testResult.CalPoints.Length - i;
                                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                                        pointInfoValueData2.CycleIndex = k + 1;
                                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                                        pointUpDataList.Add(pointInfoValueData);
                                                        pointDownDataList.Add(pointInfoValueData2);
                                                    }
                                                    else
                                                    {
                                                        //设置为只上不下
                                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                        pointInfoValueData.SequenceNumber = i + 1;
                                                        pointInfoValueData2.SequenceNumber = 2 * testResult.CalPoints.Length - i;
                                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                                        pointInfoValueData2.CycleIndex = k + 1;
                                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                                        pointUpDataList.Add(pointInfoValueData);
                                                        pointDownDataList.Add(pointInfoValueData2);
                                                    }
                                                }

                                                // The division method is left as the readings pass
                                                // set it. Only the add rule is applied here.
                                                if (isUpDown && calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//只有上行程
                                                {
                                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                                    {
                                                        ((calRecord.AsFoundData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                                    }
                                                }
                                                else
                                                {
                                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                                    {
                                                        ((calRecord.AsFoundData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                                    }
                                                    for (int f = pointDownDataList.Count - 1; f > -1; f--)
                                                    {
                                                        ((calRecord.AsFoundData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointDownDataList[f]);
                                                    }
                                                }
                                            }

                                        }
                                        //导入的是核查数据
                                        if (testResult.ResultType == TaskResultTypes.AsFound)
                                        {
                                            // For an as-found precision result the readings go
                                            // into AsFoundData. The placeholders for AsLeftData
                                            // follow.
                                            for (int j = 0; j < testResult.Repeats; j++)//保存核查结果
                                            {
                                                pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>(); ;//用来保存上行程点
                                                pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();//用来保存下行程点
                                                // The cast gives null for a non-tapping cycle. It is
                                                // dereferenced only when tap data was detected.
                                                DITappingTestProcessData testProcessDataTap = testResult.ProcessDatas[j] as DITappingTestProcessData;//用来获取含有敲击数据的任务结果
                                                DITestProcessData testProcessData = testResult.ProcessDatas[j];
                                                for (int i = 0; i < testResult.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo pointInfoUp = new CalibrationPointInfo();
                                                    pointInfoUp.SequenceNumber = i + 1;
                                                    pointInfoUp.Unit = dialInstrument.InputInfo.Unit.Name;
                                                    double pointvalue = floatToDouble(testResult.CalPoints[i]);
                                                    pointInfoUp.SetPoint = pointvalue;
                                                    if (!isUpDown)
                                                    {
                                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                        pointInfoValueData.SequenceNumber = i + 1;
                                                        pointInfoValueData2.SequenceNumber = 2 * testResult.CalPoints.Length - i;
                                                        pointInfoValueData.CycleIndex = j + 1;//将重复性循环次数导入
                                                        pointInfoValueData2.CycleIndex = j + 1;
                                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;

                                                        // Both strokes read their own input arrays at index
                                                        // i for cycle j.
                                                        pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                                        pointInfoValueData2.RefValue = testProcessData.InputDownDatas[i];

                                                        pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                                        pointInfoValueData2.TappedUUTValue = testProcessData.OutputDownDatas[i];
                                                        if (isWithTapData)
                                                        {
                                                            pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                                            pointInfoValueData2.NotTappedUUTValue = testProcessDataTap.OutputDownNotTappedDatas[i];
                                                        }
                                                        pointUpDataList.Add(pointInfoValueData);
                                                        pointDownDataList.Add(pointInfoValueData2);
                                                    }
                                                    else
                                                    {
                                                        //设置为只上不下
                                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                        pointInfoValueData.SequenceNumber = i + 1;
                                                        pointInfoValueData2.SequenceNumber = 2 * testResult.CalPoints.Length - i;
                                                        pointInfoValueData.CycleIndex = j + 1;//将重复性循环次数导入
                                                        pointInfoValueData2.CycleIndex = j + 1;
                                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                                        // Up-only data: one input reading per point, copied
                                                        // to both strokes.
                                                        pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                                        pointInfoValueData2.RefValue = pointInfoValueData.RefValue;

                                                        pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                                        pointInfoValueData2.TappedUUTValue = pointInfoValueData.TappedUUTValue;
                                                        if (isWithTapData)
                                                        {
                                                            pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                                            pointInfoValueData2.NotTappedUUTValue = pointInfoValueData.NotTappedUUTValue;
                                                        }
                                                        pointUpDataList.Add(pointInfoValueData);
                                                        pointDownDataList.Add(pointInfoValueData2);
                                                    }
                                                }
                                                // Same division rule as every other pass: one-way
                                                // only for up-only data under ISO17025.
                                                if (isUpDown && calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//只有上行程
                                                {
                                                    calRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    calRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                                    {
                                                        ((calRecord.AsFoundData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                                    }
                                                }
                                                else
                                                {
                                                    // Symmetric division for two-stroke data, or for
                                                    // up-only data under any standard other than
                                                    // ISO17025.
                                                    calRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    calRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                                    {
                                                        ((calRecord.AsFoundData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                                    }
                                                    for (int f = pointDownDataList.Count - 1; f > -1; f--)
                                                    {
                                                        ((calRecord.AsFoundData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointDownDataList[f]);
                                                    }
                                                }
                                            }
                                            //导入校准数据
                                            for (int k = 0; k < testResult.Repeats; k++)//保存校准结果
                                            {
                                                // Set-point-only entries for AsLeftData.
                                                pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>(); ;//用来保存上行程点
                                                pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();//用来保存下行程点
                                                for (int i = 0; i < testResult.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo pointInfoUp = new CalibrationPointInfo();
                                                    pointInfoUp.SequenceNumber = i + 1;
                                                    pointInfoUp.Unit = dialInstrument.InputInfo.Unit.Name;
                                                    double pointvalue = floatToDouble(testResult.CalPoints[i]);
                                                    pointInfoUp.SetPoint = pointvalue;
                                                    if (!isUpDown)
                                                    {
                                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                                        pointInfoValueData.SequenceNumber = i + 1;
                                                        pointInfoValueData2.SequenceNumber = 2 * testResult.CalPoints.Length - i;
                                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                                        pointInfoValueData2.CycleIndex = k + 1;
                                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;

                                                        pointUpDataList.Add(pointInfoValueData);
                                                        pointDownDataList.Add(pointInfoValueData2);
                                                    }
                                                    else
                                                    {
                                                        //设置为只上不下
                                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                                        pointInfoValueData.SequenceNumber = i + 1;
                                                        pointInfoValueData2.SequenceNumber = 2 * testResult.CalPoints.Length - i;
                                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                                        pointInfoValueData2.CycleIndex = k + 1;
                                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                                        pointUpDataList.Add(pointInfoValueData);
                                                        pointDownDataList.Add(pointInfoValueData2);
                                                    }
                                                }
                                                // Placeholders follow the same add rule as the
                                                // readings.
                                                if (isUpDown && calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//只有上行程
                                                {
                                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                                    {
                                                        ((calRecord.AsLeftData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                                    }
                                                }
                                                else
                                                {
                                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                                    {
                                                        ((calRecord.AsLeftData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                                    }
                                                    for (int f = pointDownDataList.Count - 1; f > -1; f--)
                                                    {
                                                        ((calRecord.AsLeftData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointDownDataList[f]);
                                                    }
                                                }
                                            }
                                        }

                                        //计算结果
                                        if (calRecord.AsFoundData != null)
                                        {
                                            // Both precision data sets exist at this point, so
                                            // both are calculated.
                                            calRecord.AsFoundData.UUTInfo = calRecord.UUTInfo;
                                            calRecord.AsFoundData.Calculate();
                                            calRecord.CalibrationInfo.CalibrationResult = calRecord.AsFoundData.TestResult;
                                        }
                                        // This null test always passes because AsLeftData was
                                        // created above.
                                        if (calRecord.AsLeftData != null)
                                        {
                                            calRecord.AsLeftData.UUTInfo = calRecord.UUTInfo;
                                            calRecord.AsLeftData.Calculate();
                                            // The as-left result, calculated second, becomes the
                                            // record's CalibrationResult.
                                            calRecord.CalibrationInfo.CalibrationResult = calRecord.AsLeftData.TestResult;
                                        }
                                        // One precision record is saved per selected entry in
                                        // calibration mode.
                                        CalibrationDataDAO.SaveForDataCenter(calRecord);
                                        // The record number is appended in brackets followed by
                                        // two spaces.
                                        recordNos += String.Format("[{0}]  ", calRecord.CalibrationInfo.RecordNo);
                                        // Counts the saved precision record.
                                        ImportTaskCount++;
                                    }
                                    else//核查数据
                                    {
                                        // The shared profile is set to symmetric once, before the
                                        // cycle loop, and is never changed in this path.
                                        calRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                        // Readings from any selected result go into AsFoundData
                                        // here, whatever its ResultType.
                                        for (int k = 0; k < testResult.Repeats; k++)//保存核查结果
                                        {
                                            pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>(); ;//用来保存上行程点
                                            pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();//用来保存下行程点
                                            // Per-cycle tapping view, used only for the not-tapped
                                            // values.
                                            DITappingTestProcessData testProcessDataTap = testResult.ProcessDatas[k] as DITappingTestProcessData;//用来获取含有敲击数据的任务结果
                                            DITestProcessData testProcessData = testResult.ProcessDatas[k];
                                            for (int i = 0; i < testResult.CalPoints.Length; i++)
                                            {
                                                CalibrationPointInfo pointInfoUp = new CalibrationPointInfo();
                                                pointInfoUp.SequenceNumber = i + 1;
                                                pointInfoUp.Unit = dialInstrument.InputInfo.Unit.Name;
                                                double pointvalue = floatToDouble(testResult.CalPoints[i]);
                                                pointInfoUp.SetPoint = pointvalue;
                                                // Two-stroke data uses separate down arrays. Up-only
                                                // data mirrors the up readings.
                                                if (!isUpDown)
                                                {
                                                    DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                    DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                    pointInfoValueData.SequenceNumber = i + 1;
                                                    pointInfoValueData2.SequenceNumber = 2 * testResult.CalPoints.Length - i;
                                                    pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                                    pointInfoValueData2.CycleIndex = k + 1;
                                                    pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                    pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                                    // Up input for the up entry, down input for the down
                                                    // entry.
                                                    pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                                    pointInfoValueData2.RefValue = testProcessData.InputDownDatas[i];

                                                    pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                                    pointInfoValueData2.TappedUUTValue = testProcessData.OutputDownDatas[i];
                                                    if (isWithTapData)//拥有敲击数据
                                                    {
                                                        pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                                        pointInfoValueData2.NotTappedUUTValue = testProcessDataTap.OutputDownNotTappedDatas[i];
                                                    }
                                                    pointUpDataList.Add(pointInfoValueData);
                                                    pointDownDataList.Add(pointInfoValueData2);
                                                }
                                                else
                                                {
                                                    //设置为只上不下
                                                    DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                    DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                                    pointInfoValueData.SequenceNumber = i + 1;
                                                    pointInfoValueData2.SequenceNumber = 2 * testResult.CalPoints.Length - i;
                                                    pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                                    pointInfoValueData2.CycleIndex = k + 1;
                                                    pointInfoValueData.CalibrationPoint = pointInfoUp;
                                                    pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                                    // Mirrored mode: the down entry repeats the up input
                                                    // value.
                                                    pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                                    pointInfoValueData2.RefValue = pointInfoValueData.RefValue;

                                                    pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                                    pointInfoValueData2.TappedUUTValue = pointInfoValueData.TappedUUTValue;
                                                    if (isWithTapData)//拥有敲击数据
                                                    {
                                                        pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                                        pointInfoValueData2.NotTappedUUTValue = pointInfoValueData.NotTappedUUTValue;
                                                    }
                                                    pointUpDataList.Add(pointInfoValueData);
                                                    pointDownDataList.Add(pointInfoValueData2);
                                                }
                                            }
                                            // Up entries in set-point order come first for each
                                            // cycle.
                                            for (int f = 0; f < pointUpDataList.Count; f++)
                                            {
                                                ((calRecord.AsFoundData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                            }
                                            // Down entries are then added in reverse, so each
                                            // cycle's block runs from sequence 1 to 2N.
                                            for (int f = pointDownDataList.Count - 1; f > -1; f--)
                                            {
                                                ((calRecord.AsFoundData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointDownDataList[f]);
                                            }

                                        }
                                        //计算结果
                                        calRecord.AsFoundData.UUTInfo = calRecord.UUTInfo;
                                        // Only AsFoundData is calculated in this path.
                                        calRecord.AsFoundData.Calculate();
                                        // The record's result comes from the as-found data alone.
                                        calRecord.CalibrationInfo.CalibrationResult = calRecord.AsFoundData.TestResult;
                                        // AsLeftData is saved with no entries added.
                                        CalibrationDataDAO.SaveForDataCenter(calRecord);
                                        recordNos += String.Format("[{0}]  ", calRecord.CalibrationInfo.RecordNo);
                                        // Counts the saved precision record.
                                        ImportTaskCount++;

                                    }
                                }
                            }
                        }
                    }
                }
                else//核查数据
                {
                    // One record is built from at most one as-found and one as-left result.
                    CalibrationRecord calRecord = InliCommonRecord(lab);
                    //校准数据的任务结果
                    bool haveFoundResult = false;
                    // The merged record needs at least one of the two flags. With both false the
                    // method returns before any UUT info is built.
                    bool haveLeftResult = false;
                    // Holds the placeholder object until a selected as-found result is fetched.
                    DITestResultInfo foundTestResult = testResultFound;
                    // Holds the placeholder object until a selected as-left result is fetched.
                    DITestResultInfo leftTestResult = testResultLeft;
                    //核查数据是否启用正反行程
                    bool isUpDownFound = false;
                    //校准数据是否启用正反行程
                    bool isUpDownLeft = false;
                    //核查数据是否有敲击数据
                    bool isWithTapDataFound = false;
                    //校准数据是否有敲击数据
                    bool isWithTapDataLeft = false;
                    //---------------------------------------------------------
                    if (taskSelect.FoundResultList.Count > 0)//只导入选中的项
                    {
                        // Only the first selected as-found result is used. Any further selections
                        // are ignored.
                        foreach (TaskResultInfo result in taskSelect.FoundResultList)
                        {
                            // IsSelected is checked in list order, so the earliest selected entry
                            // wins.
                            if (result.IsSelected)
                            {
                                // Set before the fetch, so a fetch that throws goes to the outer
                                // catch with nothing saved.
                                haveFoundResult = true;
                                //获取核查任务明细数据
                                foundTestResult = HPCdeviceInstance.GetTaskAResult(result.TaskResultInstance.Id).Result;
                                // Stops after the first selected as-found entry. Later selections
                                // are not fetched.
                                break;
                            }
                        }
                        // The stroke and tap checks run only on a fetched result.
                        if (haveFoundResult)
                        {
                            //检测是否启用正反行程
                            if ((foundTestResult.ProcessDatas[0].InputUpDatas != null && foundTestResult.ProcessDatas[0].InputDownDatas != null && foundTestResult.ProcessDatas[0].InputDownDatas.Length == foundTestResult.ProcessDatas[0].InputUpDatas.Length))
                            {
                                //启用
                                isUpDownFound = false;//上行程校准
                            }
                            else
                            {
                                // True means up-only data for the as-found result: the down arrays
                                // are missing or differ in length from the up arrays.
                                isUpDownFound = true;//当前为任务为脱机任务，只有上行程数据
                            }
                            // Tap detection for the as-found result uses its first process data
                            // only.
                            DITappingTestProcessData testResultProcess = foundTestResult.ProcessDatas[0] as DITappingTestProcessData;
                            // A non-tapping first process data leaves isWithTapDataFound false.
                            if (testResultProcess != null)
                            {
                                //检测是否有敲击数据
                                if (testResultProcess.OutputUpNotTappedDatas != null && testResultProcess.OutputDownNotTappedDatas != null && testResultProcess.OutputDownDatas.Length == testResultProcess.OutputUpDatas.Length)
                                {
                                    // Recorded separately from the as-left flag so the two can be
                                    // compared below.
                                    isWithTapDataFound = true;//拥有敲击数据
                                }
                            }
                        }
                    }
                    //---------------------------------------------------------
                    if (taskSelect.LeftResultList.Count > 0)//只导入选中的项
                    {
                        // Only the first selected as-left result is used. Any further selections
                        // are ignored.
                        foreach (TaskResultInfo result in taskSelect.LeftResultList)
                        {
                            // The earliest selected as-left entry is the only one used.
                            if (result.IsSelected)
                            {
                                // Flag set before the fetch. A failed fetch ends the call in the
                                // outer catch.
                                haveLeftResult = true;
                                //获取校准任务明细数据
                                leftTestResult = HPCdeviceInstance.GetTaskAResult(result.TaskResultInstance.Id).Result;
                                // Stops after the first selected as-left entry.
                                break;
                            }
                        }
                        // Stroke and tap checks for the as-left result, the same tests as for the
                        // as-found result.
                        if (haveLeftResult)
                        {
                            //检测是否启用正反行程
                            if ((leftTestResult.ProcessDatas[0].InputUpDatas != null && leftTestResult.ProcessDatas[0].InputDownDatas != null && leftTestResult.ProcessDatas[0].InputDownDatas.Length == leftTestResult.ProcessDatas[0].InputUpDatas.Length))
                            {
                                //启用
                                isUpDownLeft = false;//上行程校准
                            }
                            else
                            {
                                // True means up-only data for the as-left result.
                                isUpDownLeft = true;//当前为任务为脱机任务，只有上行程数据
                            }
                            // Tap detection again uses the first process data only.
                            DITappingTestProcessData testResultProcess = leftTestResult.ProcessDatas[0] as DITappingTestProcessData;
                            if (testResultProcess != null)
                            {
                                //检测是否有敲击数据
                                if (testResultProcess.OutputUpNotTappedDatas != null && testResultProcess.OutputDownNotTappedDatas != null && testResultProcess.OutputDownDatas.Length == testResultProcess.OutputUpDatas.Length)
                                {
                                    // Must match the as-found flag when both results are present.
                                    isWithTapDataLeft = true;//拥有敲击数据
                                }
                            }
                        }
                    }
                    //-----------------------------------------------------------
                    if (!haveFoundResult && !haveLeftResult)//没有获取到任务数据
                        return;
                    // Both results present: they are merged into one record only if their test
                    // shapes agree.
                    if (haveFoundResult && haveLeftResult)
                    {
                        //导入校准和核查数据等宗旨：校准数据与核查数据的数据信息应该一样
                        if (foundTestResult.CalPoints.Length == leftTestResult.CalPoints.Length)
                        {
                            // Exact comparison: set points 1.0 and 1.0000001 count as different
                            // and stop the import.
                            for (int i = 0; i < foundTestResult.CalPoints.Length; i++)
                            {
                                // Set points are compared exactly, not within a tolerance. Any
                                // difference stops the import without a message.
                                if (foundTestResult.CalPoints[i] != leftTestResult.CalPoints[i])
                                    return;
                            }
                        }
                        // Point count, stroke mode, tap mode and cycle count must all match.
                        // Otherwise nothing is imported and no message is shown.
                        if (foundTestResult.CalPoints.Length != leftTestResult.CalPoints.Length || isUpDownFound != isUpDownLeft
                            || isWithTapDataFound != isWithTapDataLeft || foundTestResult.Repeats != leftTestResult.Repeats)
                        {
                            //点数，循环次数，是否敲击，正反行程不一致，停止导入
                            return;
                        }
                        else
                        {
                            //两份数据中的测试信息一致
                            isUpDown = isUpDownFound;
                            // After the checks the found and left flags are equal, so taking the
                            // found ones is the same as taking the left ones.
                            isWithTapData = isWithTapDataFound;

                        }
                    }
                    else if (haveFoundResult && !haveLeftResult)
                    {
                        // As-found only: the shape comes from the as-found result.
                        isUpDown = isUpDownFound;
                        isWithTapData = isWithTapDataFound;

                    }
                    else if (!haveFoundResult && haveLeftResult)
                    {
                        // As-left only: the shape comes from the as-left result.
                        isUpDown = isUpDownLeft;
                        isWithTapData = isWithTapDataLeft;

                    }
                    //-----------------------------------------------------------
                    //检测精度是否带小数
                    if (dialInstrument.AccuracyFS >= 1 || (int)ACalProductInfo.Company == 200)
                    {
                        //大量程压力表
                        calRecord.UUTInfo = new DialPressureGaugeInfo();
                        //导入被检设备基本信息
                        calRecord.UUTInfo.UUTType = this.uutTypeList.AsEnumerable<UUTType>().Where(
                             t => t.UUTTypeID == 100100).
                                 FirstOrDefault<UUTType>();

                        // The merged dial record uses the same classification and type lookup as
                        // the per-entry branch.
                        calRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
                        // Name, ID and serial come from the dial instrument view, as in the
                        // per-entry branch.
                        calRecord.UUTInfo.UUTName = dialInstrument.DeviceName;
                        calRecord.UUTInfo.UUTID = dialInstrument.Id.ToString("N");
                        // IsNotSearchUUT chooses between copying the serial and calling
                        // GetUUTDetailInfo.
                        if (IsNotSearchUUT)
                        {
                            calRecord.UUTInfo.FactoryNo = dialInstrument.SN;
                        }
                        else
                        {
                            GetUUTDetailInfo(calRecord, dialInstrument.SN);
                        }
                        
                        //导入压力量程
                        double lrv = floatToDouble(dialInstrument.InputInfo.LRV);
                        // The range is built from floatToDouble bounds and the instrument's unit
                        // name.
                        double urv = floatToDouble(dialInstrument.InputInfo.URV);
                        (calRecord.UUTInfo as PressureGaugeInfo).Range = new PressureRange(lrv, urv, dialInstrument.InputInfo.Unit.Name);
                        
                        // A null unit ends the call here, before any record number is taken or any
                        // data is saved.
                        if ((calRecord.UUTInfo as PressureGaugeInfo).Range.Unit == null)
                            return;
                        //导入分辨力
                        (calRecord.UUTInfo as DialPressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45(dialInstrument.ScaleDivision);
                        //导入
                        (calRecord.UUTInfo as UUTBaseInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                        //导入压力计类型
                        switch (dialInstrument.InputInfo.PressureType)
                        {
                            // Only absolute, differential and gauge types set SensorType.
                            case Selbera.Comm.Data.Common.PressureType.Absolute:
                                (calRecord.UUTInfo as PressureGaugeInfo).SensorType = PressureSensorType.A;
                                break;
                            case Selbera.Comm.Data.Common.PressureType.Differential:
                                (calRecord.UUTInfo as PressureGaugeInfo).SensorType = PressureSensorType.D;
                                break;
                            case Selbera.Comm.Data.Common.PressureType.Gauge:
                                (calRecord.UUTInfo as PressureGaugeInfo).SensorType = PressureSensorType.G;
                                break;
                        }

                        //打开校准档案
                        calRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calRecord.UUTInfo.UUTType);
                        //修复校准项目无序的问题
                        ObservableCollection<UUTConfiguration> UUTConfigList = new ObservableCollection<UUTConfiguration>();
                        // Same Init-then-settings order as the per-entry branch.
                        UUTConfigList.Add(calRecord.UUTConfiguration);
                        // Init works on the same configuration object that the settings load then
                        // updates.
                        CalibrationItemHelper.Init(UUTConfigList);
                        UUTConfigList = new ObservableCollection<UUTConfiguration>();
                        UUTConfigList.Add(calRecord.UUTConfiguration);
                        //自定义校准项目的选择状态
                        GlobalParamDAO.LoadCalibrationItemsSetting(UUTConfigList);
                        //保存JJG和ISO
                        calRecord.CalibrationInfo.CalibrationItemConfig = calRecord.UUTConfiguration.CalibrationItemList;
                        //选择校准项目是否为“校准”
                        if (calRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                        {
                            //判断当前任务是否带有敲击数据--强制校准
                            if (isWithTapData)
                            {
                                //强制校准
                                calRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                                {
                                    // The merged tap flag decides the TappedChanges status under
                                    // JJG.
                                    t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                                    return true;
                                });
                            }
                            else
                                calRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                                {
                                    // Without merged tap data the tapping item is excluded under
                                    // JJG.
                                    t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                    return true;
                                });
                        }
                        (calRecord.UUTInfo as DialPressureGaugeInfo).Accuracy = new PressureAccuracy();
                        // Accuracy type follows the standard: verification level for JJG, full
                        // span otherwise.
                        if (calRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                            (calRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.Type = MetrologyBase.AccuracyType.VerificationLevel;
                        else
                        {
                            (calRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.Type = MetrologyBase.AccuracyType.FullSpan;

                        }
                        (calRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent
                            = DecimalDigitsRound.RoundDouble45(dialInstrument.AccuracyFS);

                        (calRecord.UUTInfo as UUTBaseInfo).AccuracyStr = (calRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.ToString();
                        // The lookup only serves to raise an exception when no listed accuracy is
                        // within 0.00001 of the record's value.
                        try
                        {
                            double d = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.Where(t => Math.Abs(t - (calRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First<double>();
                        }
                        catch
                        {
                            // Missed accuracies are appended to the dial gauge's custom list.
                            GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.Add((calRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent);
                            // The store is opened on CalSettings and the dial key is written
                            // below.
                            SystemSetDAO systemSetDAO = new SystemSetDAO("", "CalSettings");
                            systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge", DataConverter.JoinWithIC(
                                GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.ToArray<double>(), ":"));
                            // Saving persists the custom list for later sessions.
                            systemSetDAO.Save();
                        }
                        //导入记录编号
                        if (!UserPluginProfile.EnabledGetRecordNo)
                        {
                            // One serial number per merged record, from the dial class and type
                            // sequence.
                            SerialNumber sn = SerialNumberDAO.GetUUTRecordNo(calRecord.UUTInfo.UUTClassification.ClassID, calRecord.UUTInfo.UUTType.UUTTypeID, true);
                            if (sn != null)
                                calRecord.CalibrationInfo.RecordNo = P06Prefix+sn.CurrentSerialNumberString;
                            else
                                calRecord.CalibrationInfo.RecordNo = P06Prefix + taskSelect.TaskInstrument.Name;
                        }
                        else//导入记录编号
                        {
                            // With the plugin enabled, the number comes from UserPluginHelper
                            // alone.
                            calRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calRecord.UUTInfo.UUTType);
                        }
                        //导入校准间隔
                        calRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.DialPressureGauge.CalIntervalValue;
                        // The interval type ID comes from the dial gauge settings.
                        calRecord.CalibrationInfo.CalIntervalDateType
                            = GlobalParam.Instance.DialPressureGauge.CalIntervalDateTypeID;
                        // The interval type choices are attached to the record.
                        calRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                        //导入校准备注
                        calRecord.CalibrationInfo.Remark = dialInstrument.Notes;
                        //导入校准规范
                        if (calRecord.UUTConfiguration.IndustryNorms != null && calRecord.UUTConfiguration.IndustryNorms.Count > 0)
                        {
                            // First norm for code and name.
                            calRecord.CalibrationInfo.IndustryNormCode = calRecord.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Code;
                            calRecord.CalibrationInfo.IndustryNormName = calRecord.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Name;
                            calRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                            foreach (IndustryNorm industryNorm in calRecord.UUTConfiguration.IndustryNorms)
                            {
                                SerializableIndustryNorm industryNormSerializable = new SerializableIndustryNorm(industryNorm);
                                calRecord.CalibrationInfo.IndustryNormList.Add(industryNormSerializable);
                            }
                        }
                        //导入业务类型
                        if (calRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)//检定
                        {
                            // JJG records are verification business.
                            calRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                            // The JJG flag follows the global calibration mode.
                            if (GlobalParam.Instance.IsCalibrationMode)
                            {
                                calRecord.JJGCalibrationMode = true;
                            }
                            else
                            {
                                calRecord.JJGCalibrationMode = false;
                            }
                        }
                        else
                        {
                            // Non-JJG records are calibration business.
                            calRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                            calRecord.JJGCalibrationMode = true;
                        }
                        //判断当前是否带有核查数据，如果没有，采用校准数据的相关属性
                        if (haveFoundResult && haveLeftResult || haveFoundResult && !haveLeftResult)
                        {
                            //导入校准日期
                            calRecord.CalibrationInfo.CalibrationDate = foundTestResult.ExecuteDateTime;
                            //导入由于校准日期计算到期日
                            calRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                                calRecord.CalibrationInfo.CalibrationDate,
                                calRecord.CalibrationInfo.CalIntervalValue.Value,
                                calRecord.CalibrationInfo.CalIntervalDateTypeObject);

                            // The test above reduces to haveFoundResult, because && binds tighter
                            // than ||. Whenever an as-found result exists, its date, temperature
                            // and humidity are used and the as-left values are ignored.
                            calRecord.CalibrationInfo.Temperature = foundTestResult.Temperature.ToString();
                            // Humidity also comes from the as-found result in this path.
                            calRecord.CalibrationInfo.Humidity = foundTestResult.Humidity.ToString();


                            //导入校准数据
                            PressureCalibrationProfile profile = new PressureCalibrationProfile();
                            // The profile shares the dial info's range object.
                            profile.Range = (calRecord.UUTInfo as DialPressureGaugeInfo).Range;
                            // IsTapping follows the merged tap flag.
                            profile.IsTapping = isWithTapData;
                            // The point count comes from the as-found result. In the both-present
                            // case the as-left count was checked to be equal.
                            profile.SetPointNumber = foundTestResult.CalPoints.Length;
                            profile.Points = new ObservableCollection<CalibrationPointInfo>();
                            for (int i = 0; i < foundTestResult.CalPoints.Length; i++)
                            {
                                CalibrationPointInfo point1 = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(foundTestResult.CalPoints[i]));
                                point1.SequenceNumber = i + 1;
                                profile.Points.Add(point1);
                            }
                            // Cycles follow the as-found repeats, matched against the as-left
                            // repeats when both are present.
                            profile.Cycles = foundTestResult.Repeats;
                            // Both data sets share the profile, the dial info and the dial
                            // accuracy settings.
                            calRecord.AsFoundData = new DialPressureGauge_TestData(calRecord.UUTInfo as DialPressureGaugeInfo, profile,
                                GlobalParam.Instance.DialPressureGauge.Accuracy);
                            // AsLeftData is created even when only an as-found result was
                            // selected. It then gets set-point-only entries.
                            calRecord.AsLeftData = new DialPressureGauge_TestData(calRecord.UUTInfo as DialPressureGaugeInfo, profile,
                                GlobalParam.Instance.DialPressureGauge.Accuracy);

                            // These starting lists are replaced at the top of every cycle.
                            ObservableCollection<DialPressureGaugeSetPointData> pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>();
                            ObservableCollection<DialPressureGaugeSetPointData> pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();
                            // The as-found readings come from foundTestResult, one process data
                            // per cycle.
                            for (int k = 0; k < foundTestResult.Repeats; k++)//保存核查结果
                            {
                                // New lists for each cycle keep each cycle's entries separate.
                                pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>(); ;//用来保存上行程点
                                pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();//用来保存下行程点
                                // Tapping view of as-found cycle k, used only for the not-tapped
                                // values.
                                DITappingTestProcessData testProcessDataTap = foundTestResult.ProcessDatas[k] as DITappingTestProcessData;//用来获取含有敲击数据的任务结果
                                // The plain view supplies the input and tapped output arrays for
                                // cycle k.
                                DITestProcessData testProcessData = foundTestResult.ProcessDatas[k];
                                // Set points come from the as-found result.
                                for (int i = 0; i < foundTestResult.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo pointInfoUp = new CalibrationPointInfo();
                                    pointInfoUp.SequenceNumber = i + 1;
                                    pointInfoUp.Unit = dialInstrument.InputInfo.Unit.Name;
                                    // SetPoint is the unrounded floatToDouble value.
                                    double pointvalue = floatToDouble(foundTestResult.CalPoints[i]);
                                    pointInfoUp.SetPoint = pointvalue;
                                    // The merged stroke flag decides whether the down entries read
                                    // their own arrays.
                                    if (!isUpDown)
                                    {
                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                        pointInfoValueData.SequenceNumber = i + 1;
                                        // Down entries number from 2N down to N+1.
                                        pointInfoValueData2.SequenceNumber = 2 * foundTestResult.CalPoints.Length - i;
                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                        pointInfoValueData2.CycleIndex = k + 1;
                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                        // Up and down input readings go to their own entries.
                                        pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                        pointInfoValueData2.RefValue = testProcessData.InputDownDatas[i];

                                        pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                        pointInfoValueData2.TappedUUTValue = testProcessData.OutputDownDatas[i];
                                        if (isWithTapData)//拥有敲击数据
                                        {
                                            // The not-tapped values come from the tapping view
                                            // when tap data was detected.
                                            pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                            pointInfoValueData2.NotTappedUUTValue = testProcessDataTap.OutputDownNotTappedDatas[i];
                                        }
                                        pointUpDataList.Add(pointInfoValueData);
                                        pointDownDataList.Add(pointInfoValueData2);
                                    }
                                    else
                                    {
                                        //设置为只上不下
                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                        pointInfoValueData.SequenceNumber = i + 1;
                                        pointInfoValueData2.SequenceNumber = 2 * foundTestResult.CalPoints.Length - i;
                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                        pointInfoValueData2.CycleIndex = k + 1;
                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                        // Up-only mode copies the up input into the down entry.
                                        pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                        pointInfoValueData2.RefValue = pointInfoValueData.RefValue;

                                        pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                        pointInfoValueData2.TappedUUTValue = pointInfoValueData.TappedUUTValue;
                                        if (isWithTapData)//拥有敲击数据
                                        {
                                            pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                            pointInfoValueData2.NotTappedUUTValue = pointInfoValueData.NotTappedUUTValue;
                                        }
                                        pointUpDataList.Add(pointInfoValueData);
                                        pointDownDataList.Add(pointInfoValueData2);
                                    }
                                }
                                // ISO17025 with up-only data gives a one-way division for the
                                // shared profile.
                                if (isUpDown && calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//只有上行程
                                {
                                    // Both assignments hit the same profile object.
                                    calRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    calRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                    {
                                        ((calRecord.AsFoundData) as DialPressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                    }
                                }
                                else
                                {
                                    // Otherwise the shared profile is symmetric.
                                    calRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    calRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                    {
                                        ((calRecord.AsFoundData) as DialPressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                    }
                                    // Down entries are added in reverse so they sort after the up
                                    // entries.
                                    for (int f = pointDownDataList.Count - 1; f > -1; f--)
                                    {
                                        ((calRecord.AsFoundData) as DialPressureGauge_TestData).SourcePressureData.Add(pointDownDataList[f]);
                                    }
                                }
                            }
                            // The as-left loop runs over the as-found set points and cycles. This
                            // is valid only because the as-left result was checked to match them.
                            for (int k = 0; k < foundTestResult.Repeats; k++)//保存校准结果
                            {
                                // New lists for each as-left cycle.
                                pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>(); ;//用来保存上行程点
                                pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();//用来保存下行程点
                                // Without an as-left result these objects stay empty and no
                                // readings are read from them. The as-left points then carry set
                                // points only.
                                DITappingTestProcessData testProcessDataTap = new DITappingTestProcessData();
                                DITestProcessData testProcessData = new DITestProcessData();
                                if (haveLeftResult)
                                {
                                    // With an as-left result, cycle k reads the as-left process
                                    // data. The as-left repeats equal the as-found repeats after
                                    // the checks.
                                    testProcessDataTap = leftTestResult.ProcessDatas[k] as DITappingTestProcessData;//用来获取含有敲击数据的任务结果
                                    testProcessData = leftTestResult.ProcessDatas[k];
                                }
                                // The loop uses the as-found set points. The as-left readings are
                                // indexed by the same i.
                                for (int i = 0; i < foundTestResult.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo pointInfoUp = new CalibrationPointInfo();
                                    pointInfoUp.SequenceNumber = i + 1;
                                    pointInfoUp.Unit = dialInstrument.InputInfo.Unit.Name;
                                    // SetPoint is widened from the as-found array, which the
                                    // checks showed to equal the as-left array exactly.
                                    double pointvalue = floatToDouble(foundTestResult.CalPoints[i]);
                                    pointInfoUp.SetPoint = pointvalue;
                                    // The merged stroke flag applies to both sides.
                                    if (!isUpDown)
                                    {
                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                        pointInfoValueData.SequenceNumber = i + 1;
                                        pointInfoValueData2.SequenceNumber = 2 * foundTestResult.CalPoints.Length - i;
                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                        pointInfoValueData2.CycleIndex = k + 1;
                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                        // Readings are copied only when an as-left result exists.
                                        // Otherwise the entry keeps set points only.
                                        if (haveLeftResult)
                                        {
                                            // Up and down input readings of the as-left cycle.
                                            pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                            pointInfoValueData2.RefValue = testProcessData.InputDownDatas[i];

                                            pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                            pointInfoValueData2.TappedUUTValue = testProcessData.OutputDownDatas[i];
                                            if (isWithTapData)//拥有敲击数据
                                            {
                                                pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                                pointInfoValueData2.NotTappedUUTValue = testProcessDataTap.OutputDownNotTappedDatas[i];
                                            }
                                        }
                                        pointUpDataList.Add(pointInfoValueData);
                                        pointDownDataList.Add(pointInfoValueData2);
                                    }
                                    else
                                    {
                                        //设置为只上不下
                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                        pointInfoValueData.SequenceNumber = i + 1;
                                        pointInfoValueData2.SequenceNumber = 2 * foundTestResult.CalPoints.Length - i;
                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                        pointInfoValueData2.CycleIndex = k + 1;
                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                        // In up-only mode the readings are still only copied when
                                        // an as-left result exists.
                                        if (haveLeftResult)
                                        {
                                            pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                            pointInfoValueData2.RefValue = pointInfoValueData.RefValue;

                                            pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                            pointInfoValueData2.TappedUUTValue = pointInfoValueData.TappedUUTValue;
                                            if (isWithTapData)//拥有敲击数据
                                            {
                                                pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                                pointInfoValueData2.NotTappedUUTValue = pointInfoValueData.NotTappedUUTValue;
                                            }
                                        }
                                        pointUpDataList.Add(pointInfoValueData);
                                        pointDownDataList.Add(pointInfoValueData2);
                                    }
                                }
                                // Same add rule for the as-left entries.
                                if (isUpDown && calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//只有上行程
                                {
                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                    {
                                        ((calRecord.AsLeftData) as DialPressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                    }
                                }
                                else
                                {
                                    // Up entries first, then the down entries in reverse.
                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                    {
                                        ((calRecord.AsLeftData) as DialPressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                    }
                                    for (int f = pointDownDataList.Count - 1; f > -1; f--)
                                    {
                                        ((calRecord.AsLeftData) as DialPressureGauge_TestData).SourcePressureData.Add(pointDownDataList[f]);
                                    }
                                }
                            }
                            //计算结果
                            calRecord.AsFoundData.UUTInfo = calRecord.UUTInfo;
                            // As-found data is calculated first.
                            calRecord.AsFoundData.Calculate();
                            // This result is replaced two lines below.
                            calRecord.CalibrationInfo.CalibrationResult = calRecord.AsFoundData.TestResult;
                            // The record's UUT info is assigned to the as-left data before its
                            // calculation.
                            calRecord.AsLeftData.UUTInfo = calRecord.UUTInfo;
                            // Calculated even when the as-left entries hold only set points.
                            calRecord.AsLeftData.Calculate();
                            // The as-left result is the one kept on the record.
                            calRecord.CalibrationInfo.CalibrationResult = calRecord.AsLeftData.TestResult;
                            // One merged record is saved for the as-found and as-left pair.
                            CalibrationDataDAO.SaveForDataCenter(calRecord);
                            // The merged record adds a single entry to recordNos.
                            recordNos += String.Format("[{0}]  ", calRecord.CalibrationInfo.RecordNo);
                            // A merged import counts as one record.
                            ImportTaskCount++;
                        }
                        else
                        {
                            //导入校准日期
                            calRecord.CalibrationInfo.CalibrationDate = leftTestResult.ExecuteDateTime;
                            //导入由于校准日期计算到期日
                            calRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                                calRecord.CalibrationInfo.CalibrationDate,
                                calRecord.CalibrationInfo.CalIntervalValue.Value,
                                calRecord.CalibrationInfo.CalIntervalDateTypeObject);

                            // Without an as-found result, the as-left result supplies the date,
                            // temperature and humidity.
                            calRecord.CalibrationInfo.Temperature = leftTestResult.Temperature.ToString();
                            calRecord.CalibrationInfo.Humidity = leftTestResult.Humidity.ToString();

                            //导入校准数据
                            PressureCalibrationProfile profile = new PressureCalibrationProfile();
                            // The profile shares the dial info's range.
                            profile.Range = (calRecord.UUTInfo as DialPressureGaugeInfo).Range;
                            profile.IsTapping = isWithTapData;
                            // The point count comes from the as-left result.
                            profile.SetPointNumber = leftTestResult.CalPoints.Length;
                            profile.Points = new ObservableCollection<CalibrationPointInfo>();
                            for (int i = 0; i < leftTestResult.CalPoints.Length; i++)
                            {
                                CalibrationPointInfo point1 = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(leftTestResult.CalPoints[i]));
                                point1.SequenceNumber = i + 1;
                                profile.Points.Add(point1);
                            }
                            // Cycles follow the as-left repeats.
                            profile.Cycles = leftTestResult.Repeats;
                            // AsFoundData is created here even though only as-left readings exist.
                            // It gets set-point-only entries below.
                            calRecord.AsFoundData = new DialPressureGauge_TestData(calRecord.UUTInfo as DialPressureGaugeInfo, profile,
                                GlobalParam.Instance.DialPressureGauge.Accuracy);
                            calRecord.AsLeftData = new DialPressureGauge_TestData(calRecord.UUTInfo as DialPressureGaugeInfo, profile,
                                GlobalParam.Instance.DialPressureGauge.Accuracy);

                            // These starting lists are replaced in every cycle.
                            ObservableCollection<DialPressureGaugeSetPointData> pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>();
                            ObservableCollection<DialPressureGaugeSetPointData> pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();
                            // Cycle k reads as-left process data k.
                            for (int k = 0; k < leftTestResult.Repeats; k++)//保存校准结果
                            {
                                pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>(); ;//用来保存上行程点
                                pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();//用来保存下行程点
                                // Tapping view of as-left cycle k, dereferenced only with tap
                                // data.
                                DITappingTestProcessData testProcessDataTap = leftTestResult.ProcessDatas[k] as DITappingTestProcessData;//用来获取含有敲击数据的任务结果
                                DITestProcessData testProcessData = leftTestResult.ProcessDatas[k];
                                for (int i = 0; i < leftTestResult.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo pointInfoUp = new CalibrationPointInfo();
                                    pointInfoUp.SequenceNumber = i + 1;
                                    pointInfoUp.Unit = dialInstrument.InputInfo.Unit.Name;
                                    double pointvalue = floatToDouble(leftTestResult.CalPoints[i]);
                                    pointInfoUp.SetPoint = pointvalue;
                                    // The stroke flag here comes from the as-left result.
                                    if (!isUpDown)
                                    {
                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                        pointInfoValueData.SequenceNumber = i + 1;
                                        pointInfoValueData2.SequenceNumber = 2 * leftTestResult.CalPoints.Length - i;
                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                        pointInfoValueData2.CycleIndex = k + 1;
                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                        // Only this symmetric path converts the readings with
                                        // floatToDouble. The up-only path below assigns them
                                        // directly.
                                        pointInfoValueData.RefValue = floatToDouble(testProcessData.InputUpDatas[i]);
                                        pointInfoValueData2.RefValue = floatToDouble(testProcessData.InputDownDatas[i]);

                                        // Tapped outputs are also converted with floatToDouble in
                                        // this path only.
                                        pointInfoValueData.TappedUUTValue = floatToDouble(testProcessData.OutputUpDatas[i]);
                                        pointInfoValueData2.TappedUUTValue = floatToDouble(testProcessData.OutputDownDatas[i]);
                                        if (isWithTapData)//拥有敲击数据
                                        {
                                            // Not-tapped outputs are converted with floatToDouble
                                            // as well.
                                            pointInfoValueData.NotTappedUUTValue = floatToDouble(testProcessDataTap.OutputUpNotTappedDatas[i]);
                                            pointInfoValueData2.NotTappedUUTValue = floatToDouble(testProcessDataTap.OutputDownNotTappedDatas[i]);
                                        }
                                        pointUpDataList.Add(pointInfoValueData);
                                        pointDownDataList.Add(pointInfoValueData2);
                                        // The symmetric division is set again on every point,
                                        // which matches what is set after the point loop anyway.
                                        calRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    }
                                    else
                                    {
                                        //设置为只上不下
                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                        // The up-only path binds both entries to AsLeftData, as
                                        // the symmetric path does.
                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                        pointInfoValueData.SequenceNumber = i + 1;
                                        pointInfoValueData2.SequenceNumber = 2 * leftTestResult.CalPoints.Length - i;
                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                        pointInfoValueData2.CycleIndex = k + 1;
                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                        // Readings are assigned without floatToDouble here, unlike
                                        // the symmetric path above.
                                        pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                        pointInfoValueData2.RefValue = pointInfoValueData.RefValue;

                                        pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                        pointInfoValueData2.TappedUUTValue = pointInfoValueData.TappedUUTValue;
                                        if (isWithTapData)//拥有敲击数据
                                        {
                                            pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                            pointInfoValueData2.NotTappedUUTValue = pointInfoValueData.NotTappedUUTValue;
                                        }
                                        pointUpDataList.Add(pointInfoValueData);
                                        pointDownDataList.Add(pointInfoValueData2);
                                    }
                                }
                                // The division rule is the same as everywhere else. It may
                                // override the symmetric value set inside the point loop.
                                if (isUpDown && calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//只有上行程
                                {
                                    // Both assignments hit the shared profile.
                                    calRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    calRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                    {
                                        ((calRecord.AsLeftData) as DialPressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                    }
                                }
                                else
                                {
                                    // Symmetric division for the as-left-only record.
                                    calRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    calRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                    {
                                        ((calRecord.AsLeftData) as DialPressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                    }
                                    for (int f = pointDownDataList.Count - 1; f > -1; f--)
                                    {
                                        ((calRecord.AsLeftData) as DialPressureGauge_TestData).SourcePressureData.Add(pointDownDataList[f]);
                                    }
                                }
                            }
                            //导入核查数据
                            for (int k = 0; k < leftTestResult.Repeats; k++)//保存核查结果
                            {
                                // As-found placeholders follow, built from the as-left set points.
                                pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>(); ;//用来保存上行程点
                                pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();//用来保存下行程点
                                // The set points come from the as-left result.
                                for (int i = 0; i < leftTestResult.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo pointInfoUp = new CalibrationPointInfo();
                                    pointInfoUp.SequenceNumber = i + 1;
                                    pointInfoUp.Unit = dialInstrument.InputInfo.Unit.Name;
                                    double pointvalue = floatToDouble(leftTestResult.CalPoints[i]);
                                    pointInfoUp.SetPoint = pointvalue;
                                    // No stroke test here: both placeholder entries are always
                                    // built. The add rule below decides which are used.
                                    DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                    DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                    pointInfoValueData.SequenceNumber = i + 1;
                                    pointInfoValueData2.SequenceNumber = 2 * leftTestResult.CalPoints.Length - i;
                                    pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                    pointInfoValueData2.CycleIndex = k + 1;
                                    pointInfoValueData.CalibrationPoint = pointInfoUp;
                                    pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                    pointUpDataList.Add(pointInfoValueData);
                                    pointDownDataList.Add(pointInfoValueData2);
                                }
                                // Under ISO17025 with up-only data, only the up placeholders are
                                // added.
                                if (isUpDown && calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//只有上行程
                                {
                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                    {
                                        ((calRecord.AsFoundData) as DialPressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                    }
                                }
                                else
                                {
                                    // Otherwise full symmetric placeholders are added for each
                                    // cycle.
                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                    {
                                        ((calRecord.AsFoundData) as DialPressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                    }
                                    // Down placeholders are added in reverse.
                                    for (int f = pointDownDataList.Count - 1; f > -1; f--)
                                    {
                                        ((calRecord.AsFoundData) as DialPressureGauge_TestData).SourcePressureData.Add(pointDownDataList[f]);
                                    }
                                }
                            }
                            //计算结果
                            calRecord.AsFoundData.UUTInfo = calRecord.UUTInfo;
                            // The as-found placeholders are calculated first.
                            calRecord.AsFoundData.Calculate();
                            calRecord.CalibrationInfo.CalibrationResult = calRecord.AsFoundData.TestResult;
                            calRecord.AsLeftData.UUTInfo = calRecord.UUTInfo;
                            // The as-left readings are calculated second.
                            calRecord.AsLeftData.Calculate();
                            // The as-left result wins as CalibrationResult.
                            calRecord.CalibrationInfo.CalibrationResult = calRecord.AsLeftData.TestResult;
                            // One record is saved for the selected as-left result.
                            CalibrationDataDAO.SaveForDataCenter(calRecord);
                            recordNos += String.Format("[{0}]  ", calRecord.CalibrationInfo.RecordNo);
                            ImportTaskCount++;
                        }



                    }
                    else//精密压力计
                    {
                        // The merged precision record uses the precision type with ID 100110.
                        calRecord.UUTInfo = new PrecisionPressureGaugeInfo();
                        //导入被检设备基本信息
                        calRecord.UUTInfo.UUTType = this.uutTypeList.AsEnumerable<UUTType>().Where(
                             t => t.UUTTypeID == 100110).
                                 FirstOrDefault<UUTType>();

                        // Classification as in the other branches.
                        calRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
                        // The device name comes from the instrument.
                        calRecord.UUTInfo.UUTName = dialInstrument.DeviceName;
                        (calRecord.UUTInfo as UUTBaseInfo).SubUUTType = calRecord.UUTInfo.UUTType.SubUUTTypeList[0];
                        // The UUT ID is formatted from the instrument Id with "N".
                        calRecord.UUTInfo.UUTID = dialInstrument.Id.ToString("N");
                        if (IsNotSearchUUT)
                        {
                            calRecord.UUTInfo.FactoryNo = dialInstrument.SN;
                        }
                        else
                        {
                            GetUUTDetailInfo(calRecord, dialInstrument.SN);
                        }

                        //导入压力量程
                        double lrv = floatToDouble(dialInstrument.InputInfo.LRV);
                        // Both bounds are widened with floatToDouble.
                        double urv = floatToDouble(dialInstrument.InputInfo.URV);
                        (calRecord.UUTInfo as PrecisionPressureGaugeInfo).Range = new PressureRange(lrv, urv, dialInstrument.InputInfo.Unit.Name);
                        // A null unit ends the call with nothing saved.
                        if ((calRecord.UUTInfo as PrecisionPressureGaugeInfo).Range.Unit == null)
                            return;
                        (calRecord.UUTInfo as PrecisionPressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45(dialInstrument.ScaleDivision);
                        //导入
                        (calRecord.UUTInfo as PrecisionPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                        //导入压力计类型
                        switch (dialInstrument.InputInfo.PressureType)
                        {
                            // Only the three listed pressure types set SensorType.
                            case Selbera.Comm.Data.Common.PressureType.Absolute:
                                (calRecord.UUTInfo as PressureGaugeInfo).SensorType = PressureSensorType.A;
                                break;
                            case Selbera.Comm.Data.Common.PressureType.Differential:
                                (calRecord.UUTInfo as PressureGaugeInfo).SensorType = PressureSensorType.D;
                                break;
                            case Selbera.Comm.Data.Common.PressureType.Gauge:
                                (calRecord.UUTInfo as PressureGaugeInfo).SensorType = PressureSensorType.G;
                                break;
                        }

                        //打开校准档案
                        calRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calRecord.UUTInfo.UUTType);
                        //修复校准项目无序的问题
                        ObservableCollection<UUTConfiguration> UUTConfigList = new ObservableCollection<UUTConfiguration>();
                        // The precision profile goes through the same Init and settings load.
                        UUTConfigList.Add(calRecord.UUTConfiguration);
                        // Init runs before the item settings are loaded.
                        CalibrationItemHelper.Init(UUTConfigList);
                        UUTConfigList = new ObservableCollection<UUTConfiguration>();
                        UUTConfigList.Add(calRecord.UUTConfiguration);
                        //自定义校准项目的选择状态
                        GlobalParamDAO.LoadCalibrationItemsSetting(UUTConfigList);
                        //保存JJG和ISO
                        calRecord.CalibrationInfo.CalibrationItemConfig = calRecord.UUTConfiguration.CalibrationItemList;
                        //选择校准项目是否为“校准”
                        if (calRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                        {
                            //判断当前任务是否带有敲击数据--强制校准
                            if (isWithTapData)
                            {
                                //强制校准
                                calRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                                {
                                    // With merged tap data under JJG, the tapping item is always
                                    // calibrated.
                                    t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                                    return true;
                                });
                            }
                            else
                                calRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                                {
                                    // Without tap data the tapping item is excluded under JJG.
                                    t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                    return true;
                                });
                        }
                        (calRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy = new PressureAccuracy();
                        // Accuracy type follows the standard.
                        if (calRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                            (calRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type = MetrologyBase.AccuracyType.VerificationLevel;
                        else
                        {
                            (calRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type = MetrologyBase.AccuracyType.FullSpan;

                        }
                        (calRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent
                            = DecimalDigitsRound.RoundDouble45(dialInstrument.AccuracyFS);

                        (calRecord.UUTInfo as UUTBaseInfo).AccuracyStr = (calRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.ToString();
                        // Only the exception from First matters here. It marks the accuracy as not
                        // in the precision list.
                        try
                        {
                            double d = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList.Where(t => Math.Abs(t - (calRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First<double>();
                        }
                        catch
                        {
                            // A miss appends to the precision custom list.
                            GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.Add((calRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent);
                            // The store is opened on CalSettings and the PrecisionPressureGauge
                            // key is written below.
                            SystemSetDAO systemSetDAO = new SystemSetDAO("", "CalSettings");
                            systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "PrecisionPressureGauge", DataConverter.JoinWithIC(
                                GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.ToArray<double>(), ":"));
                            systemSetDAO.Save();
                        }
                        //导入记录编号
                        if (!UserPluginProfile.EnabledGetRecordNo)
                        {
                            // Serial number drawn from the precision class and type sequence.
                            SerialNumber sn = SerialNumberDAO.GetUUTRecordNo(calRecord.UUTInfo.UUTClassification.ClassID, calRecord.UUTInfo.UUTType.UUTTypeID, true);
                            if (sn != null)
                                calRecord.CalibrationInfo.RecordNo = P06Prefix + sn.CurrentSerialNumberString;
                            else
                                calRecord.CalibrationInfo.RecordNo = P06Prefix + taskSelect.TaskInstrument.Name;
                        }
                        else//导入记录编号
                        {
                            // With the plugin enabled, its number is used as is.
                            calRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calRecord.UUTInfo.UUTType);
                        }
                        //导入校准间隔
                        calRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.PrecisionPressureGauge.CalIntervalValue;
                        // The interval type comes from the precision gauge settings.
                        calRecord.CalibrationInfo.CalIntervalDateType
                            = GlobalParam.Instance.PrecisionPressureGauge.CalIntervalDateTypeID;
                        calRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                        //导入校准备注
                        calRecord.CalibrationInfo.Remark = dialInstrument.Notes;
                        //导入校准规范
                        if (calRecord.UUTConfiguration.IndustryNorms != null && calRecord.UUTConfiguration.IndustryNorms.Count > 0)
                        {
                            // The first norm supplies the code and name.
                            calRecord.CalibrationInfo.IndustryNormCode = calRecord.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Code;
                            calRecord.CalibrationInfo.IndustryNormName = calRecord.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Name;
                            calRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                            foreach (IndustryNorm industryNorm in calRecord.UUTConfiguration.IndustryNorms)
                            {
                                SerializableIndustryNorm industryNormSerializable = new SerializableIndustryNorm(industryNorm);
                                calRecord.CalibrationInfo.IndustryNormList.Add(industryNormSerializable);
                            }
                        }
                        //导入业务类型
                        if (calRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)//检定
                        {
                            // JJG gives verification business.
                            calRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                            // The JJG flag follows the global calibration mode.
                            if (GlobalParam.Instance.IsCalibrationMode)
                            {
                                calRecord.JJGCalibrationMode = true;
                            }
                            else
                            {
                                calRecord.JJGCalibrationMode = false;
                            }
                        }
                        else
                        {
                            // Non-JJG records are calibration business.
                            calRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                            calRecord.JJGCalibrationMode = true;
                        }
                        //判断当前是否带有核查数据，如果没有，采用校准数据的相关属性
                        if (haveFoundResult && haveLeftResult || haveFoundResult && !haveLeftResult)
                        {
                            //导入校准日期
                            calRecord.CalibrationInfo.CalibrationDate = foundTestResult.ExecuteDateTime;
                            //导入由于校准日期计算到期日
                            calRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                                 calRecord.CalibrationInfo.CalibrationDate,
                                 calRecord.CalibrationInfo.CalIntervalValue.Value,
                                 calRecord.CalibrationInfo.CalIntervalDateTypeObject);
                          
                            // As in the dial branch, the test above reduces to haveFoundResult,
                            // and the as-found conditions are recorded.
                            calRecord.CalibrationInfo.Temperature = foundTestResult.Temperature.ToString();
                            calRecord.CalibrationInfo.Humidity = foundTestResult.Humidity.ToString();

                            //导入校准数据
                            PressureCalibrationProfile profile = new PressureCalibrationProfile();
                            // The profile shares the precision range.
                            profile.Range = (calRecord.UUTInfo as PrecisionPressureGaugeInfo).Range;
                            profile.IsTapping = isWithTapData;
                            // The point count comes from the as-found result.
                            profile.SetPointNumber = foundTestResult.CalPoints.Length;
                            profile.Points = new ObservableCollection<CalibrationPointInfo>();
                            for (int i = 0; i < foundTestResult.CalPoints.Length; i++)
                            {
                                CalibrationPointInfo point1 = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(foundTestResult.CalPoints[i]));
                                point1.SequenceNumber = i + 1;
                                profile.Points.Add(point1);
                            }
                            // Cycles follow the as-found repeats.
                            profile.Cycles = foundTestResult.Repeats;
                            // Both precision data sets share one profile and the precision
                            // accuracy settings.
                            calRecord.AsFoundData = new PrecisePressureGauge_TestData(calRecord.UUTInfo as PrecisionPressureGaugeInfo, profile,
                                GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                            // Created even without an as-left result, in which case it gets set
                            // points only.
                            calRecord.AsLeftData = new PrecisePressureGauge_TestData(calRecord.UUTInfo as PrecisionPressureGaugeInfo, profile,
                                GlobalParam.Instance.PrecisionPressureGauge.Accuracy);

                            ObservableCollection<DialPressureGaugeSetPointData> pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>();
                            ObservableCollection<DialPressureGaugeSetPointData> pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();
                            // The as-found readings come from as-found process data k.
                            for (int k = 0; k < foundTestResult.Repeats; k++)//保存核查结果
                            {
                                pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>(); ;//用来保存上行程点
                                pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();//用来保存下行程点
                                // Tapping view for the not-tapped values of cycle k.
                                DITappingTestProcessData testProcessDataTap = foundTestResult.ProcessDatas[k] as DITappingTestProcessData;//用来获取含有敲击数据的任务结果
                                // Plain view for the input and tapped output arrays.
                                DITestProcessData testProcessData = foundTestResult.ProcessDatas[k];
                                for (int i = 0; i < foundTestResult.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo pointInfoUp = new CalibrationPointInfo();
                                    pointInfoUp.SequenceNumber = i + 1;
                                    pointInfoUp.Unit = dialInstrument.InputInfo.Unit.Name;
                                    double pointvalue = floatToDouble(foundTestResult.CalPoints[i]);
                                    pointInfoUp.SetPoint = pointvalue;
                                    // The merged stroke flag applies.
                                    if (!isUpDown)
                                    {
                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                        pointInfoValueData.SequenceNumber = i + 1;
                                        pointInfoValueData2.SequenceNumber = 2 * foundTestResult.CalPoints.Length - i;
                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                        pointInfoValueData2.CycleIndex = k + 1;
                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                        // Up and down inputs go to their own entries.
                                        pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                        pointInfoValueData2.RefValue = testProcessData.InputDownDatas[i];

                                        pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                        pointInfoValueData2.TappedUUTValue = testProcessData.OutputDownDatas[i];
                                        if (isWithTapData)//拥有敲击数据
                                        {
                                            pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                            pointInfoValueData2.NotTappedUUTValue = testProcessDataTap.OutputDownNotTappedDatas[i];
                                        }
                                        pointUpDataList.Add(pointInfoValueData);
                                        pointDownDataList.Add(pointInfoValueData2);
                                    }
                                    else
                                    {
                                        //设置为只上不下
                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                        pointInfoValueData.SequenceNumber = i + 1;
                                        pointInfoValueData2.SequenceNumber = 2 * foundTestResult.CalPoints.Length - i;
                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                        pointInfoValueData2.CycleIndex = k + 1;
                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                        // Up-only mode mirrors the up input.
                                        pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                        pointInfoValueData2.RefValue = pointInfoValueData.RefValue;

                                        pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                        pointInfoValueData2.TappedUUTValue = pointInfoValueData.TappedUUTValue;
                                        if (isWithTapData)//拥有敲击数据
                                        {
                                            pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                            pointInfoValueData2.NotTappedUUTValue = pointInfoValueData.NotTappedUUTValue;
                                        }
                                        pointUpDataList.Add(pointInfoValueData);
                                        pointDownDataList.Add(pointInfoValueData2);
                                    }
                                }
                                // The division rule for the shared precision profile.
                                if (isUpDown && calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//只有上行程
                                {
                                    calRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    calRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                    {
                                        ((calRecord.AsFoundData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                    }
                                }
                                else
                                {
                                    // Symmetric unless the data is up-only under ISO17025.
                                    calRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    calRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                    {
                                        ((calRecord.AsFoundData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                    }
                                    for (int f = pointDownDataList.Count - 1; f > -1; f--)
                                    {
                                        ((calRecord.AsFoundData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointDownDataList[f]);
                                    }
                                }
                            }
                            // The as-left pass runs over the as-found repeats and set points.
                            for (int k = 0; k < foundTestResult.Repeats; k++)//保存校准结果
                            {
                                pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>(); ;//用来保存上行程点
                                pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();//用来保存下行程点
                                // Without an as-left result these objects stay empty and no
                                // readings are taken from them. The as-left points then carry set
                                // points only.
                                DITappingTestProcessData testProcessDataTap = new DITappingTestProcessData();
                                DITestProcessData testProcessData = new DITestProcessData();
                                if (haveLeftResult)
                                {
                                    // With an as-left result, its cycle k supplies the readings.
                                    testProcessDataTap = leftTestResult.ProcessDatas[k] as DITappingTestProcessData;//用来获取含有敲击数据的任务结果
                                    testProcessData = leftTestResult.ProcessDatas[k];
                                }
                                // Indexed by the as-found set points. The checks guarantee an
                                // equal count when both results exist.
                                for (int i = 0; i < foundTestResult.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo pointInfoUp = new CalibrationPointInfo();
                                    pointInfoUp.SequenceNumber = i + 1;
                                    pointInfoUp.Unit = dialInstrument.InputInfo.Unit.Name;
                                    double pointvalue = floatToDouble(foundTestResult.CalPoints[i]);
                                    pointInfoUp.SetPoint = pointvalue;
                                    // The stroke flag is shared by both sides.
                                    if (!isUpDown)
                                    {
                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                        pointInfoValueData.SequenceNumber = i + 1;
                                        pointInfoValueData2.SequenceNumber = 2 * foundTestResult.CalPoints.Length - i;
                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                        pointInfoValueData2.CycleIndex = k + 1;
                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                        // Without an as-left result the entries keep set points
                                        // only.
                                        if (haveLeftResult)
                                        {
                                            pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                            pointInfoValueData2.RefValue = testProcessData.InputDownDatas[i];

                                            pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                            pointInfoValueData2.TappedUUTValue = testProcessData.OutputDownDatas[i];
                                            if (isWithTapData)//拥有敲击数据
                                            {
                                                pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                                pointInfoValueData2.NotTappedUUTValue = testProcessDataTap.OutputDownNotTappedDatas[i];
                                            }
                                        }
                                        pointUpDataList.Add(pointInfoValueData);
                                        pointDownDataList.Add(pointInfoValueData2);
                                    }
                                    else
                                    {
                                        //设置为只上不下
                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                        pointInfoValueData.SequenceNumber = i + 1;
                                        pointInfoValueData2.SequenceNumber = 2 * foundTestResult.CalPoints.Length - i;
                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                        pointInfoValueData2.CycleIndex = k + 1;
                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                        // Up-only readings are copied only with an as-left result.
                                        if (haveLeftResult)
                                        {
                                            pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                            pointInfoValueData2.RefValue = pointInfoValueData.RefValue;

                                            pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                            pointInfoValueData2.TappedUUTValue = pointInfoValueData.TappedUUTValue;
                                            if (isWithTapData)//拥有敲击数据
                                            {
                                                pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                                pointInfoValueData2.NotTappedUUTValue = pointInfoValueData.NotTappedUUTValue;
                                            }
                                        }
                                        pointUpDataList.Add(pointInfoValueData);
                                        pointDownDataList.Add(pointInfoValueData2);
                                    }
                                }
                                // Same add rule for the as-left entries.
                                if (isUpDown && calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//只有上行程
                                {
                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                    {
                                        ((calRecord.AsLeftData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                    }
                                }
                                else
                                {
                                    // Up entries, then down entries in reverse.
                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                    {
                                        ((calRecord.AsLeftData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                    }
                                    for (int f = pointDownDataList.Count - 1; f > -1; f--)
                                    {
                                        ((calRecord.AsLeftData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointDownDataList[f]);
                                    }
                                }
                            }
                            //计算结果
                            calRecord.AsFoundData.UUTInfo = calRecord.UUTInfo;
                            // The as-found result is calculated first.
                            calRecord.AsFoundData.Calculate();
                            // Replaced by the as-left result below.
                            calRecord.CalibrationInfo.CalibrationResult = calRecord.AsFoundData.TestResult;
                            calRecord.AsLeftData.UUTInfo = calRecord.UUTInfo;
                            // The as-left result is calculated last, so it wins as
                            // CalibrationResult.
                            calRecord.AsLeftData.Calculate();
                            calRecord.CalibrationInfo.CalibrationResult = calRecord.AsLeftData.TestResult;
                            // One merged precision record is saved.
                            CalibrationDataDAO.SaveForDataCenter(calRecord);
                            // A single record number is appended for the merged record.
                            recordNos += String.Format("[{0}]  ", calRecord.CalibrationInfo.RecordNo);
                            ImportTaskCount++;
                        }
                        else
                        {
                            //导入校准日期
                            calRecord.CalibrationInfo.CalibrationDate = leftTestResult.ExecuteDateTime;
                            //导入由于校准日期计算到期日
                            calRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                                  calRecord.CalibrationInfo.CalibrationDate,
                                  calRecord.CalibrationInfo.CalIntervalValue.Value,
                                  calRecord.CalibrationInfo.CalIntervalDateTypeObject);
                            // Without an as-found result, the as-left result supplies the
                            // conditions.
                            calRecord.CalibrationInfo.Temperature = leftTestResult.Temperature.ToString();
                            calRecord.CalibrationInfo.Humidity = leftTestResult.Humidity.ToString();

                            //导入校准数据
                            PressureCalibrationProfile profile = new PressureCalibrationProfile();
                            // The profile shares the precision range.
                            profile.Range = (calRecord.UUTInfo as PrecisionPressureGaugeInfo).Range;
                            profile.IsTapping = isWithTapData;
                            // The point count comes from the as-left result.
                            profile.SetPointNumber = leftTestResult.CalPoints.Length;
                            profile.Points = new ObservableCollection<CalibrationPointInfo>();
                            for (int i = 0; i < leftTestResult.CalPoints.Length; i++)
                            {
                                CalibrationPointInfo point1 = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(leftTestResult.CalPoints[i]));
                                point1.SequenceNumber = i + 1;
                                profile.Points.Add(point1);
                            }
                            // Cycles follow the as-left repeats.
                            profile.Cycles = leftTestResult.Repeats;
                            // AsFoundData gets set-point-only entries below.
                            calRecord.AsFoundData = new PrecisePressureGauge_TestData(calRecord.UUTInfo as PrecisionPressureGaugeInfo, profile,
                                GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                            calRecord.AsLeftData = new PrecisePressureGauge_TestData(calRecord.UUTInfo as PrecisionPressureGaugeInfo, profile,
                                GlobalParam.Instance.PrecisionPressureGauge.Accuracy);

                            ObservableCollection<DialPressureGaugeSetPointData> pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>();
                            ObservableCollection<DialPressureGaugeSetPointData> pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();
                            // As-left cycle k supplies the readings.
                            for (int k = 0; k < leftTestResult.Repeats; k++)//保存校准结果
                            {
                                pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>(); ;//用来保存上行程点
                                pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();//用来保存下行程点
                                // The tapping view is dereferenced only with tap data.
                                DITappingTestProcessData testProcessDataTap = leftTestResult.ProcessDatas[k] as DITappingTestProcessData;//用来获取含有敲击数据的任务结果
                                DITestProcessData testProcessData = leftTestResult.ProcessDatas[k];
                                for (int i = 0; i < leftTestResult.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo pointInfoUp = new CalibrationPointInfo();
                                    pointInfoUp.SequenceNumber = i + 1;
                                    pointInfoUp.Unit = dialInstrument.InputInfo.Unit.Name;
                                    double pointvalue = floatToDouble(leftTestResult.CalPoints[i]);
                                    pointInfoUp.SetPoint = pointvalue;
                                    // The as-left stroke flag decides between separate and
                                    // mirrored down readings.
                                    if (!isUpDown)
                                    {
                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                        pointInfoValueData.SequenceNumber = i + 1;
                                        pointInfoValueData2.SequenceNumber = 2 * leftTestResult.CalPoints.Length - i;
                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                        pointInfoValueData2.CycleIndex = k + 1;
                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                        // Readings are assigned directly here, whereas the dial
                                        // as-left-only path widens them with floatToDouble.
                                        pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                        pointInfoValueData2.RefValue = testProcessData.InputDownDatas[i];

                                        pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                        pointInfoValueData2.TappedUUTValue = testProcessData.OutputDownDatas[i];
                                        if (isWithTapData)//拥有敲击数据
                                        {
                                            pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                            pointInfoValueData2.NotTappedUUTValue = testProcessDataTap.OutputDownNotTappedDatas[i];
                                        }
                                        pointUpDataList.Add(pointInfoValueData);
                                        pointDownDataList.Add(pointInfoValueData2);
                                        // Set on every point. The value after the loop is what
                                        // remains.
                                        calRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    }
                                    else
                                    {
                                        //设置为只上不下
                                        DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                        DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsLeftData, pointInfoUp);
                                        pointInfoValueData.SequenceNumber = i + 1;
                                        pointInfoValueData2.SequenceNumber = 2 * leftTestResult.CalPoints.Length - i;
                                        pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                        pointInfoValueData2.CycleIndex = k + 1;
                                        pointInfoValueData.CalibrationPoint = pointInfoUp;
                                        pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                        // Up-only mode: the down entry repeats the up input.
                                        pointInfoValueData.RefValue = testProcessData.InputUpDatas[i];
                                        pointInfoValueData2.RefValue = pointInfoValueData.RefValue;

                                        pointInfoValueData.TappedUUTValue = testProcessData.OutputUpDatas[i];
                                        pointInfoValueData2.TappedUUTValue = pointInfoValueData.TappedUUTValue;
                                        if (isWithTapData)//拥有敲击数据
                                        {
                                            pointInfoValueData.NotTappedUUTValue = testProcessDataTap.OutputUpNotTappedDatas[i];
                                            pointInfoValueData2.NotTappedUUTValue = pointInfoValueData.NotTappedUUTValue;
                                        }
                                        pointUpDataList.Add(pointInfoValueData);
                                        pointDownDataList.Add(pointInfoValueData2);
                                    }
                                }
                                // Under ISO17025, up-only data makes the shared profile one-way.
                                if (isUpDown && calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//只有上行程
                                {
                                    calRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    calRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                    {
                                        ((calRecord.AsLeftData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                    }
                                }
                                else
                                {
                                    // Otherwise the shared profile is symmetric.
                                    calRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    calRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                    {
                                        ((calRecord.AsLeftData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                    }
                                    for (int f = pointDownDataList.Count - 1; f > -1; f--)
                                    {
                                        ((calRecord.AsLeftData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointDownDataList[f]);
                                    }
                                }
                            }
                            //导入核查数据
                            for (int k = 0; k < leftTestResult.Repeats; k++)//保存核查结果
                            {
                                // As-found placeholders built from the as-left set points.
                                pointUpDataList = new ObservableCollection<DialPressureGaugeSetPointData>(); ;//用来保存上行程点
                                pointDownDataList = new ObservableCollection<DialPressureGaugeSetPointData>();//用来保存下行程点
                                // Set points and cycles only, no readings.
                                for (int i = 0; i < leftTestResult.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo pointInfoUp = new CalibrationPointInfo();
                                    pointInfoUp.SequenceNumber = i + 1;
                                    pointInfoUp.Unit = dialInstrument.InputInfo.Unit.Name;
                                    double pointvalue = floatToDouble(leftTestResult.CalPoints[i]);
                                    pointInfoUp.SetPoint = pointvalue;
                                    // Both placeholder entries are always built. The add rule
                                    // below filters them.
                                    DialPressureGaugeSetPointData pointInfoValueData = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                    DialPressureGaugeSetPointData pointInfoValueData2 = new DialPressureGaugeSetPointData(calRecord.AsFoundData, pointInfoUp);
                                    pointInfoValueData.SequenceNumber = i + 1;
                                    pointInfoValueData2.SequenceNumber = 2 * leftTestResult.CalPoints.Length - i;
                                    pointInfoValueData.CycleIndex = k + 1;//将重复性循环次数导入
                                    pointInfoValueData2.CycleIndex = k + 1;
                                    pointInfoValueData.CalibrationPoint = pointInfoUp;
                                    pointInfoValueData2.CalibrationPoint = pointInfoUp;
                                    pointUpDataList.Add(pointInfoValueData);
                                    pointDownDataList.Add(pointInfoValueData2);
                                }
                                // Under ISO17025 with up-only data, only up placeholders are
                                // added.
                                if (isUpDown && calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//只有上行程
                                {
                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                    {
                                        ((calRecord.AsFoundData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                    }
                                }
                                else
                                {
                                    // Otherwise up placeholders, then down placeholders in
                                    // reverse.
                                    for (int f = 0; f < pointUpDataList.Count; f++)
                                    {
                                        ((calRecord.AsFoundData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointUpDataList[f]);
                                    }
                                    for (int f = pointDownDataList.Count - 1; f > -1; f--)
                                    {
                                        ((calRecord.AsFoundData) as PrecisePressureGauge_TestData).SourcePressureData.Add(pointDownDataList[f]);
                                    }
                                }
                            }
                            //计算结果
                            calRecord.AsFoundData.UUTInfo = calRecord.UUTInfo;
                            // The placeholders are calculated first.
                            calRecord.AsFoundData.Calculate();
                            // Overwritten by the as-left result two lines below.
                            calRecord.CalibrationInfo.CalibrationResult = calRecord.AsFoundData.TestResult;
                            calRecord.AsLeftData.UUTInfo = calRecord.UUTInfo;
                            // The as-left readings are calculated last.
                            calRecord.AsLeftData.Calculate();
                            // The record keeps the as-left result.
                            calRecord.CalibrationInfo.CalibrationResult = calRecord.AsLeftData.TestResult;
                            // One precision record is saved for the selected as-left result.
                            CalibrationDataDAO.SaveForDataCenter(calRecord);
                            recordNos += String.Format("[{0}]  ", calRecord.CalibrationInfo.RecordNo);
                            // Counts the merged precision record.
                            ImportTaskCount++;
                        }

                    }
                }
                 
            }
            catch (Exception ex)
            {
                // One message is shown per failed call, and it names only the task instrument. It
                // is shown through the dispatcher because the import may run off the UI thread.
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                // The message uses the task instrument name. If TaskInstrument itself were null,
                // building the message would throw out of the catch.
                string message = string.Format("{0} {1}", taskSelect.TaskInstrument.Name, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                // Both strings are built before the dispatch, so the closure only captures
                // finished text.
                DispatcherInvoke(() =>
                {
                    // The box shows the localized information title with the task-specific failure
                    // text.
                    ACalMessageBox.ShowInfo(info, message);
                });
                // The full exception goes to the log. The message box shows no detail of it.
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
