/*
 * Turns pressure-gauge test results held on an HPC device into saved calibration records. With
 * mode false, every selected entry of ResultList becomes its own record. With mode true, the first
 * selected entries of FoundResultList and LeftResultList merge into one record, the first filling
 * AsFoundData and the second AsLeftData. Each path picks a dial or precision gauge type from the
 * instrument's accuracy, fills UUT info, profile, accuracy, record number, interval and norms, and
 * builds rising and falling set-point entries per cycle before Calculate and SaveForDataCenter.
 * The dial and precision paths repeat the same steps with different types and settings, so a
 * change to one copy usually belongs in the others.
 */
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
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
    using Cal2.UserPlugin;
    using Cal2.UserPlugs.UserPlugsBase;
    using Cal2.Util;
    using Cal2.Wpf.Modules.LabDevices.ViewModels;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.EmbedTools;
    using Cal2.Wpf.ModuleBase.Localization;
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Selbera.Comm.Devices.HPCTask;
    using HPCBase = Selbera.Comm.Devices.HPCBase;
    using PressureType = Selbera.Comm.Data.Common.PressureType;

    public partial class HPCHomePageViewModel : Cal2.Wpf.ModuleBase.EmbedTools.EmbedToolViewModel
    {
        /// <summary>
        /// 导入XMAS14.x版上位机软件新采集到的HPC46任务的数据
        /// </summary>
        /// <param name="taskSelect">用户数据模型，包含选择导入的任务信息以及任务单个结果信息，以及被测仪表的基本信息</param>
        /// <param name="lab">测量实验室</param>
        /// <param name="mode">操作模式，true为Astm任务模式，false为Found任务模式</param>
        private void ImportDialData(ScanedTask taskSelect, LabDevice lab, bool mode, ref string recordNos)
        {
            // Every exception from here on lands in the single catch at the end. This includes
            // device reads, missing arrays, out-of-range indexes and saving. Records already saved
            // stay saved, and the remaining results of this task are skipped.
            try
            {
                // Every record built in this call, in either mode, takes its name, factory number,
                // range, scale division, accuracy, input unit, pressure type and remark from this
                // one instrument. Only dates, environment, set points and readings come from the
                // individual results.
                DIInstrumentPressure instrumentInDevice = null;
                // The instrument is read from TaskInstrument.InstrumentID before readTask runs. A
                // non-pressure instrument gives null here, and a pressure instrument that is not a
                // dial gauge gives a null dialPressureGaugeInDevice. Either way the first member
                // access on it throws into the catch.
                instrumentInDevice = ((HPCBase)HPCdeviceInstance).GetTaskInstrument(taskSelect.TaskInstrument.InstrumentID).Result as DIInstrumentPressure;
                // Both the dial and the precision branches below read their instrument data from
                // this one variable. The choice between those branches is made later from
                // AccuracyFS, not from the instrument's type.
                DIInstrumentPressureDialGauge dialPressureGaugeInDevice = instrumentInDevice as DIInstrumentPressureDialGauge;
                // All three start as empty result objects rather than null. Mode false replaces
                // only usedResultInDevice, once per selected entry. Mode true replaces
                // astmResultInDevice and foundResultInDevice only when its list has a selected
                // entry, so a side that is never fetched stays an empty object.
                DITestResultInfo astmResultInDevice = new DITestResultInfo();
                DITestResultInfo foundResultInDevice = new DITestResultInfo();
                DITestResultInfo usedResultInDevice = new DITestResultInfo();
                // ResultList, FoundResultList and LeftResultList are only filled once readTask has
                // pulled the results from the device. This call must stay before any of them is
                // read.
                if (!taskSelect.IsHaveReadTask)
                {
                    //需要从设备中提取任务结果数据
                    readTask(taskSelect);
                }
                // isUpDown is true when the rising and falling input arrays are not both present
                // with equal length. The data is then handled as one-way, and each falling entry
                // copies the rising reading.
                bool isUpDown = false;
                // isTapping decides whether NotTappedUUTValue is read for each entry and sets
                // IsTapping on the profile. For JJG profiles it also chooses whether the
                // TappedChanges item is joined or never calibrated.
                bool isTapping = false;

                /**以下是换向任务的操作模式**/
                if (!mode)
                {
                    // mode false: every selected entry of ResultList becomes its own record, saved
                    // separately. An empty list saves nothing and shows nothing.
                    if (taskSelect.ResultList.Count > 0)
                    {
                        //构造真实的用于显示的数据记录
                        foreach (TaskResultInfo item in taskSelect.ResultList)
                        {
                            // These are reset for each result so that flags and data from the
                            // previous record cannot carry into this one.
                            usedResultInDevice = new DITestResultInfo();
                            isUpDown = false;
                            isTapping = false;
                            // A record is created for every entry, but only selected entries are
                            // filled and saved.
                            var calibrationRecord = InliCommonRecord(lab);
                            // Unselected entries are never fetched from the device and add nothing
                            // to recordNos or ImportTaskCount. Example: a list of three with only
                            // the second selected saves one record.
                            if (item.IsSelected)
                            {
                                // ProcessDatas holds one entry per cycle. Cycle 0 alone decides
                                // isUpDown and isTapping for all cycles, and an empty array throws
                                // into the catch.
                                usedResultInDevice = ((HPCBase)HPCdeviceInstance).GetTaskAResult(item.TaskResultInstance.Id).Result;
                                if (usedResultInDevice.ProcessDatas[0].InputUpDatas != null && usedResultInDevice.ProcessDatas[0].InputDownDatas != null && usedResultInDevice.ProcessDatas[0].InputDownDatas.Length == usedResultInDevice.ProcessDatas[0].InputUpDatas.Length)
                                {
                                    isUpDown = false;
                                }
                                else
                                {
                                    // Example: InputUpDatas of 5 with InputDownDatas null, or with
                                    // InputDownDatas of 4, lands here, and the falling entries
                                    // copy the rising readings. A null InputUpDatas lands here
                                    // too, and the reading loops below then throw into the catch
                                    // at InputUpDatas[i] as soon as there is one set point.
                                    isUpDown = true;
                                }
                                // Only tapping process data carries the not-tapped readings. Plain
                                // process data gives null here and leaves isTapping false.
                                DITappingTestProcessData tappingTestProcess = usedResultInDevice.ProcessDatas[0] as DITappingTestProcessData;
                                // Example: both not-tapped arrays present, with OutputUpDatas and
                                // OutputDownDatas of 5 each, sets isTapping. With
                                // OutputDownNotTappedDatas null it stays false even though the
                                // result holds tapping data. The not-tapped arrays' own lengths
                                // are never compared, so ones shorter than CalPoints throw later
                                // at their index.
                                if (tappingTestProcess != null)
                                {
                                    //带振动压
                                    if (tappingTestProcess.OutputUpNotTappedDatas != null && tappingTestProcess.OutputDownNotTappedDatas != null && tappingTestProcess.OutputDownDatas.Length == tappingTestProcess.OutputUpDatas.Length)
                                    {
                                        // Tapping needs both not-tapped arrays present, but the
                                        // length test is made on the tapped output arrays. A null
                                        // OutputUpDatas or OutputDownDatas throws at that test.
                                        isTapping = true;
                                    }
                                }
                                // Gauges with AccuracyFS of 1 or more go in as dial gauges (type
                                // 100100), and so does every gauge when ACalProductInfo.Company is
                                // 200. All others go in as precision gauges (type 100110).
                                // Example: 1.6 takes this branch, and 0.25 takes the precision
                                // branch unless the company check holds.
                                if (dialPressureGaugeInDevice.AccuracyFS >= 1F || (int)ACalProductInfo.Company == 200)
                                {
                                    //基础信息的选择
                                    calibrationRecord.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo();
                                    // FirstOrDefault leaves UUTType null if uutTypeList has no
                                    // entry with this ID. Later dereferences of UUTType then throw
                                    // into the catch.
                                    calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100100).FirstOrDefault();
                                    // Dial and precision records both use classification 100 and
                                    // differ only in the type ID looked up. This classification's
                                    // ClassID and the type ID together select the serial-number
                                    // counter further down.
                                    calibrationRecord.UUTInfo.UUTClassification = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(100);
                                    // Name and factory number are the instrument's, so every
                                    // record imported from one task in this mode carries the same
                                    // UUTName and FactoryNo. Only the record number, date and data
                                    // tell those records apart.
                                    calibrationRecord.UUTInfo.UUTName = dialPressureGaugeInDevice.DeviceName;
                                    calibrationRecord.UUTInfo.FactoryNo = dialPressureGaugeInDevice.SN;

                                    // Range and resolution come from the device instrument, not
                                    // from the task result. Every record imported for this
                                    // instrument therefore gets the same values.
                                    double LRV = floatToDouble(dialPressureGaugeInDevice.InputInfo.LRV);
                                    double URV = floatToDouble(dialPressureGaugeInDevice.InputInfo.URV);
                                    // In mode false ScaleDivision goes through floatToDouble,
                                    // while both mode-true branches round it with RoundDouble45 to
                                    // 7 digits, so the two modes do not derive Resolution the same
                                    // way.
                                    double resolution = floatToDouble(dialPressureGaugeInDevice.ScaleDivision);

                                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range = new PressureRange(LRV, URV, dialPressureGaugeInDevice.InputInfo.Unit.Name);
                                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Resolution = resolution;
                                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                                    // Pressure types other than these three leave SensorType at
                                    // whatever the new gauge info was created with.
                                    switch (dialPressureGaugeInDevice.InputInfo.PressureType)
                                    {
                                        case PressureType.Absolute:
                                            (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.A;
                                            break;
                                        case PressureType.Differential:
                                            (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.D;
                                            break;
                                        case PressureType.Gauge:
                                            (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.G;
                                            break;
                                        default:
                                            break;
                                    }
                                    ///四个项目模板选择
                                    calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                                    // Init and LoadCalibrationItemsSetting each get their own
                                    // one-item collection holding the same configuration.
                                    // CalibrationItemList is read only after both have run.
                                    var mlist = new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>();
                                    mlist.Add(calibrationRecord.UUTConfiguration);
                                    CalibrationItemHelper.Init(mlist);
                                    mlist = new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>();
                                    mlist.Add(calibrationRecord.UUTConfiguration);
                                    GlobalParamDAO.LoadCalibrationItemsSetting(mlist);
                                    // TappedChanges below is set through CalibrationItemConfig
                                    // after Init and LoadCalibrationItemsSetting have both run.
                                    // The status chosen from isTapping is therefore the last one
                                    // this method writes for that item.
                                    calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                                    // Under any other standard, TappedChanges keeps whatever
                                    // status the two setup calls left on it, whatever isTapping
                                    // says.
                                    if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                                    {
                                        // Where(...).All(...) is used here to set a value on every
                                        // matching item. The lambda always returns true, so All
                                        // never stops early and every TappedChanges entry is
                                        // updated. A lambda that returned false would stop after
                                        // the first match.
                                        if (isTapping)
                                            calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                                            {
                                                t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                                                return true;
                                            });
                                        else
                                            calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                                            {
                                                t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                                return true;
                                            });

                                    }
                                    //服务状态的精度设置
                                    //仪表测试精度
                                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy = new PressureAccuracy();

                                    // JJG profiles grade accuracy by verification level and all
                                    // others by full span. FSPercent is filled the same way in
                                    // both cases.
                                    if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                                    else
                                    {
                                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.Type = AccuracyType.FullSpan;
                                    }
                                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent = Cal2.Util.DecimalDigitsRound.RoundDouble45(dialPressureGaugeInDevice.AccuracyFS, 7);//精度
                                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.ToString();
                                    // First throws when no entry of AccuracyList lies within
                                    // 0.00001 of FSPercent. The catch then appends FSPercent to
                                    // CustomAccuracyList and writes the whole list, joined with
                                    // ':', under the DialPressureGauge key of CalSettings. Only
                                    // AccuracyList is searched, not CustomAccuracyList. Example:
                                    // 1.6 against a listed 1.6 writes nothing, while 1.25 with no
                                    // listed 1.25 is appended. Any other exception inside the try
                                    // takes the same path.
                                    try
                                    {
                                        // An empty AccuracyList always reaches the catch, as does
                                        // a value that matches no entry. CustomAccuracyList is not
                                        // searched, so a value an earlier record already put there
                                        // reaches the Add again.
                                        var usedAccuracy = (GlobalParam.Instance.DialPressureGauge.Accuracy).AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                                    }
                                    catch
                                    {
                                        (GlobalParam.Instance.DialPressureGauge.Accuracy).CustomAccuracyList.Add((calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent);
                                        SystemSetDAO accountDAO = new SystemSetDAO("", "CalSettings");
                                        accountDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge", GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));
                                        // Save runs before the record itself is saved. A failure
                                        // later in this record therefore still leaves the new
                                        // accuracy stored in CalSettings and in the in-memory
                                        // list.
                                        accountDAO.Save();
                                    }
                                    //流水号的生成
                                    if (!UserPluginProfile.EnabledGetRecordNo)
                                    {
                                        // Without the plug-in, the number comes from the per-type
                                        // serial counter, prefixed with P06Prefix. When no counter
                                        // is returned, the task instrument name follows the same
                                        // prefix instead. With the plug-in enabled,
                                        // UserPluginHelper supplies the whole number and no prefix
                                        // is added.
                                        var serialNumber = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                                        // Within one call, records that fall back to the
                                        // instrument name all get the same number, because the
                                        // name does not change between results. Example: two
                                        // selected results with no counter returned both become
                                        // P06Prefix followed by that same name.
                                        if (serialNumber != null)
                                            calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + serialNumber.CurrentSerialNumberString;
                                        else
                                            calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + taskSelect.TaskInstrument.Name;
                                    }
                                    else
                                    {
                                        // The plug-in receives the type picked above, the 100100
                                        // entry in this branch, and its return value is used
                                        // unchanged as the record number.
                                        calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
                                    }
                                    // The interval comes from the dial-gauge defaults. DueDate
                                    // below is derived from it, so it must be set first.
                                    calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.DialPressureGauge.CalIntervalValue;
                                    // The value and the date type together drive DueDate further
                                    // down, where the value is cast to int. A fractional value
                                    // such as 1.5 counts as 1 there.
                                    calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.DialPressureGauge.CalIntervalDateTypeID;
                                    calibrationRecord.CalibrationInfo.CalIntervalTypes = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();
                                    // The remark is the instrument's notes, so every record of one
                                    // call shares the same text.
                                    calibrationRecord.CalibrationInfo.Remark = dialPressureGaugeInDevice.Notes;
                                    // Only the first norm fills the code and name, while the list
                                    // keeps all of them. With no norms these fields keep their
                                    // defaults.
                                    if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                                    {
                                        // The Count check above guarantees that index 0 exists.
                                        // The code and the name both come from that first norm.
                                        calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                                        calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                                        // A new list is built for each record, holding one
                                        // SerializableIndustryNorm per profile norm in profile
                                        // order.
                                        calibrationRecord.CalibrationInfo.IndustryNormList = new System.Collections.ObjectModel.ObservableCollection<SerializableIndustryNorm>();
                                        foreach (var industryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                                        {
                                            var serializableIndustryNorm = new SerializableIndustryNorm(industryNorm);
                                            calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                                        }
                                    }
                                    // JJG profiles are saved as verification, with
                                    // JJGCalibrationMode following the global calibration-mode
                                    // switch. Every other standard is saved as calibration with
                                    // JJGCalibrationMode always true.
                                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                                    {
                                        // Only the profile's standard decides the business type.
                                        // The mode argument and the result type play no part in
                                        // it.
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

                                    // Date, temperature and humidity come from the device result.
                                    // DueDate is derived from this date, so the date has to be set
                                    // first.
                                    calibrationRecord.CalibrationInfo.CalibrationDate = usedResultInDevice.ExecuteDateTime;
                                    calibrationRecord.CalibrationInfo.Temperature = usedResultInDevice.Temperature.ToString();
                                    calibrationRecord.CalibrationInfo.Humidity = usedResultInDevice.Humidity.ToString();
                                    // DueDate is built from the calibration date, the interval
                                    // value cast to int and the interval date type set above.
                                    calibrationRecord.CalibrationInfo.DueDate = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, (int)calibrationRecord.CalibrationInfo.CalIntervalValue, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                                    //校准数据
                                    //基本测试数据
                                    var baseProfile = new PressureCalibrationProfile();
                                    // The profile lists each set point once, numbered from 1. The
                                    // per-cycle entries added further down carry the rising and
                                    // falling readings.
                                    baseProfile.Range = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range;
                                    // IsTapping follows cycle 0 of the result, as isTapping does,
                                    // although the loops below read every cycle on its own.
                                    baseProfile.IsTapping = isTapping;
                                    // SetPointNumber, Points and Cycles describe the data added
                                    // below: CalPoints.Length set points per direction and Repeats
                                    // cycles.
                                    baseProfile.SetPointNumber = usedResultInDevice.CalPoints.Length;//校准点数
                                    baseProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                                    // An empty CalPoints gives a profile with no points, and every
                                    // per-cycle loop below then adds no entries. A Repeats of 0
                                    // does the same. Either way the record is still calculated and
                                    // saved with empty data sets.
                                    for (int index = 0; index < usedResultInDevice.CalPoints.Length; index++)
                                    {
                                        // Profile points go through RoundDouble45 with 7 digits.
                                        // The per-cycle set points below go through floatToDouble
                                        // instead.
                                        CalibrationPointInfo point = new CalibrationPointInfo(Cal2.Util.DecimalDigitsRound.RoundDouble45(usedResultInDevice.CalPoints[index], 7));
                                        point.SequenceNumber = index + 1;
                                        baseProfile.Points.Add(point);
                                    }
                                    // Each cycle reads ProcessDatas[cycle]. ProcessDatas needs at
                                    // least Repeats entries, or the loop throws into the catch.
                                    baseProfile.Cycles = usedResultInDevice.Repeats;//循环数

                                    // Both sets start without readings. Which one receives the
                                    // device readings depends on the branch and ResultType below.
                                    calibrationRecord.AsFoundData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, baseProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                                    // AsLeftData gets the same arguments as AsFoundData, so the
                                    // two sets start identical and differ only in which entries
                                    // the loops below append to them.
                                    calibrationRecord.AsLeftData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, baseProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                                    // Readings are split across the two sets only in calibration
                                    // mode or for ISO17025 profiles. Otherwise the else branch
                                    // fills AsFoundData alone.
                                    var sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                    var sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();

                                    //构造多个循环的设定值
                                    if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                                    {
                                        //找到一个输入带回程数据的设定值的循环，
                                        if (usedResultInDevice.ResultType == TaskResultTypes.REFERENCE)
                                        {
                                            //1.生成以左结果显示的值
                                            for (int cycle = 0; cycle < usedResultInDevice.Repeats; cycle++)
                                            {
                                                // A REFERENCE result puts its readings into
                                                // AsLeftData, and AsFoundData then gets the same set
                                                // points without readings. If ResultType is neither
                                                // REFERENCE nor FOUND, both sets stay empty but are
                                                // still calculated and saved. The two collections
                                                // are recreated each cycle, so each cycle is
                                                // appended as its own block.
                                                sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                                sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                                // processData is null unless this cycle holds
                                                // tapping data. It is only read when isTapping is
                                                // set.
                                                var processData = usedResultInDevice.ProcessDatas[cycle] as DITappingTestProcessData;
                                                // dataInProcess is the same cycle entry without a
                                                // cast. It supplies the input and output readings
                                                // that every process data carries, tapping or not.
                                                var dataInProcess = usedResultInDevice.ProcessDatas[cycle];
                                                // i runs over the result's set points, so this
                                                // cycle's InputUpDatas and OutputUpDatas, and for
                                                // two-way data the Down arrays, need at least
                                                // CalPoints.Length entries. Example: in a
                                                // non-tapping result, 5 set points with an
                                                // OutputDownDatas of 4 throw into the catch at i =
                                                // 4, because only the input arrays' lengths were
                                                // compared.
                                                for (int i = 0; i < usedResultInDevice.CalPoints.Length; i++)
                                                {
                                                    // Each cycle builds fresh point objects, unlike
                                                    // baseProfile.Points, which holds one per set point
                                                    // for the whole record.
                                                    CalibrationPointInfo point = new CalibrationPointInfo();
                                                    point.SequenceNumber = i + 1;
                                                    // The unit is the instrument's input unit name, the
                                                    // same one given to Range, so every entry reports
                                                    // the range's unit.
                                                    point.Unit = dialPressureGaugeInDevice.InputInfo.Unit.Name;
                                                    double setPointValue = floatToDouble(usedResultInDevice.CalPoints[i]);

                                                    point.SetPoint = setPointValue;// 输入压力设定值
                                                    //2、生成带回程压力数据的循环数据
                                                    if (!isUpDown)
                                                    {
                                                        // Each set point gets a rising entry and a falling
                                                        // entry that share the same point object. Sequence
                                                        // numbers run 1..n rising and 2n down to n+1
                                                        // falling, and CycleIndex is 1-based. Example with 5
                                                        // set points: i = 0 gives 1 and 10, and i = 4 gives
                                                        // 5 and 6.
                                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                                        pressurePointData1.SequenceNumber = i + 1;
                                                        pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                        pressurePointData1.CycleIndex = cycle + 1;
                                                        pressurePointData2.CycleIndex = cycle + 1;

                                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                                        // Two-way data: the falling entry takes its own
                                                        // reading at the same index from InputDownDatas and
                                                        // OutputDownDatas.
                                                        pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                                        pressurePointData2.RefValue = dataInProcess.InputDownDatas[i];

                                                        // TappedUUTValue is read for every kind of process
                                                        // data. When isTapping is false it is the only UUT
                                                        // reading an entry receives.
                                                        pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                                        pressurePointData2.TappedUUTValue = dataInProcess.OutputDownDatas[i];

                                                        // isTapping was judged on cycle 0 only. A later
                                                        // cycle that is not tapping data leaves processData
                                                        // null, and the not-tapped read below then throws
                                                        // into the catch.
                                                        if (isTapping)
                                                        {
                                                            // Not-tapped readings are set only for tapping data.
                                                            // Otherwise NotTappedUUTValue keeps its default.
                                                            pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                                            pressurePointData2.NotTappedUUTValue = processData.OutputDownNotTappedDatas[i];
                                                        }

                                                        // Rising and falling entries go to separate lists in
                                                        // set-point order. The block after this loop appends
                                                        // the falling list in reverse.
                                                        sourcePressureDataUp.Add(pressurePointData1);
                                                        sourcePressureDataDown.Add(pressurePointData2);

                                                    }
                                                    else
                                                    {

                                                        // One-way data: the falling entry repeats the rising
                                                        // readings, so each set point appears twice with
                                                        // identical values.
                                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                                        pressurePointData1.SequenceNumber = i + 1;
                                                        pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                        pressurePointData1.CycleIndex = cycle + 1;
                                                        pressurePointData2.CycleIndex = cycle + 1;

                                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                                        // Only the rising arrays are read in this branch, so
                                                        // InputDownDatas and OutputDownDatas may be null or
                                                        // of another length here.
                                                        pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                                        pressurePointData2.RefValue = pressurePointData1.RefValue;

                                                        pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                                        pressurePointData2.TappedUUTValue = pressurePointData1.TappedUUTValue;

                                                        if (isTapping)
                                                        {
                                                            // isTapping still required both not-tapped arrays to
                                                            // be non-null, although only OutputUpNotTappedDatas
                                                            // is read in this branch.
                                                            pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                                            pressurePointData2.NotTappedUUTValue = pressurePointData1.NotTappedUUTValue;
                                                        }

                                                        sourcePressureDataUp.Add(pressurePointData1);
                                                        sourcePressureDataDown.Add(pressurePointData2);

                                                    }


                                                }
                                                // OneWay is used only when the data is one-way and
                                                // the profile is ISO17025. One-way data under any
                                                // other standard is stored Symmetric, with falling
                                                // entries that repeat the rising readings.
                                                // DivisionMethod is set on both sets here, because
                                                // the set-point-only loop below leaves it alone.
                                                if (isUpDown && calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                                                {
                                                    //如果是单向的数据还需保存这些数据点
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    // OneWay keeps only the rising list, and the falling
                                                    // entries built for this cycle are dropped. Example
                                                    // with 3 set points and 2 cycles: AsLeftData gets
                                                    // sequences 1, 2, 3 of cycle 1, then 1, 2, 3 of
                                                    // cycle 2, six entries in all.
                                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                                    {
                                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                                    }
                                                }
                                                else
                                                {
                                                    //如果是来回的数据，还需要反着保存回程数据
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    // Symmetric keeps both passes. Example with 3 set
                                                    // points and 2 cycles: six entries per cycle, twelve
                                                    // in AsLeftData.
                                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                                    {
                                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                                    }
                                                    // Falling entries are appended last-first, so each
                                                    // cycle reads as a rising then a falling pass.
                                                    // Example with 3 set points: sequence 1, 2, 3 for
                                                    // p1, p2, p3, then 4, 5, 6 for p3, p2, p1.
                                                    for (int index = sourcePressureDataDown.Count - 1; index > -1; index--)
                                                    {
                                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataDown[index]);
                                                    }
                                                }
                                            }
                                            //3.生成以右结果显示的值
                                            for (int cycle = 0; cycle < usedResultInDevice.Repeats; cycle++)
                                            {
                                                // Set points only. AsFoundData gets the same layout
                                                // as AsLeftData, with no readings, so the two sets
                                                // line up point for point.
                                                sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                                sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                                // This loop reads no process data, only CalPoints
                                                // and Repeats, so short process arrays cannot make
                                                // it fail. The readings loop above would already
                                                // have thrown in that case.
                                                for (int i = 0; i < usedResultInDevice.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo point = new CalibrationPointInfo();
                                                    point.SequenceNumber = i + 1;
                                                    point.Unit = dialPressureGaugeInDevice.InputInfo.Unit.Name;
                                                    double setPointValue = floatToDouble(usedResultInDevice.CalPoints[i]);

                                                    point.SetPoint = setPointValue;// 输入压力设定值
                                                    //2、生成带回程压力数据的循环数据
                                                    if (!isUpDown)
                                                    {
                                                        // These entries are built with AsFoundData, the set
                                                        // whose SourcePressureData receives them below, and
                                                        // carry no readings. In every branch the set passed
                                                        // to the constructor is the set the entry is
                                                        // appended to, so a change to one needs the same
                                                        // change to the other.
                                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                        pressurePointData1.SequenceNumber = i + 1;
                                                        pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                        pressurePointData1.CycleIndex = cycle + 1;
                                                        pressurePointData2.CycleIndex = cycle + 1;

                                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值
                                                        sourcePressureDataUp.Add(pressurePointData1);
                                                        sourcePressureDataDown.Add(pressurePointData2);

                                                    }
                                                    else
                                                    {

                                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                        pressurePointData1.SequenceNumber = i + 1;
                                                        pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                        pressurePointData1.CycleIndex = cycle + 1;
                                                        pressurePointData2.CycleIndex = cycle + 1;

                                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值
                                                        sourcePressureDataUp.Add(pressurePointData1);
                                                        sourcePressureDataDown.Add(pressurePointData2);

                                                    }


                                                }
                                                // This follows the same layout rule as the readings
                                                // loop above, but does not touch DivisionMethod.
                                                if (isUpDown && calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                                                {
                                                    //如果是单向的数据还需保存这些数据点
                                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                                    {
                                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                                    }
                                                }
                                                else
                                                {
                                                    //如果是来回的数据，还需要反着保存回程数据
                                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                                    {
                                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                                    }
                                                    for (int index = sourcePressureDataDown.Count - 1; index > -1; index--)
                                                    {
                                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataDown[index]);
                                                    }
                                                }
                                            }

                                        }
                                        // A FOUND result is the mirror case: readings go to
                                        // AsFoundData, and AsLeftData gets set points only.
                                        if (usedResultInDevice.ResultType == TaskResultTypes.FOUND)
                                        {
                                            //1.生成以左结果显示的值
                                            for (int cycle = 0; cycle < usedResultInDevice.Repeats; cycle++)
                                            {
                                                // Compared with the REFERENCE branch, only the
                                                // receiving set swaps. Sizes, sequence numbers,
                                                // cycle indexes and the DivisionMethod rule stay the
                                                // same.
                                                sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                                sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                                var processData = usedResultInDevice.ProcessDatas[cycle] as DITappingTestProcessData;
                                                var dataInProcess = usedResultInDevice.ProcessDatas[cycle];
                                                for (int i = 0; i < usedResultInDevice.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo point = new CalibrationPointInfo();
                                                    point.SequenceNumber = i + 1;
                                                    point.Unit = dialPressureGaugeInDevice.InputInfo.Unit.Name;
                                                    double setPointValue = floatToDouble(usedResultInDevice.CalPoints[i]);

                                                    point.SetPoint = setPointValue;// 输入压力设定值
                                                    //2、生成带回程压力数据的循环数据
                                                    if (!isUpDown)
                                                    {
                                                        // Entries are built with AsFoundData, which this
                                                        // branch fills with readings and appends them to.
                                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                        pressurePointData1.SequenceNumber = i + 1;
                                                        pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                        pressurePointData1.CycleIndex = cycle + 1;
                                                        pressurePointData2.CycleIndex = cycle + 1;

                                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                                        pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                                        pressurePointData2.RefValue = dataInProcess.InputDownDatas[i];

                                                        pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                                        pressurePointData2.TappedUUTValue = dataInProcess.OutputDownDatas[i];

                                                        if (isTapping)
                                                        {
                                                            pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                                            pressurePointData2.NotTappedUUTValue = processData.OutputDownNotTappedDatas[i];
                                                        }

                                                        sourcePressureDataUp.Add(pressurePointData1);
                                                        sourcePressureDataDown.Add(pressurePointData2);

                                                    }
                                                    else
                                                    {

                                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                        pressurePointData1.SequenceNumber = i + 1;
                                                        pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                        pressurePointData1.CycleIndex = cycle + 1;
                                                        pressurePointData2.CycleIndex = cycle + 1;

                                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                                        pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                                        pressurePointData2.RefValue = pressurePointData1.RefValue;

                                                        pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                                        pressurePointData2.TappedUUTValue = pressurePointData1.TappedUUTValue;

                                                        if (isTapping)
                                                        {
                                                            pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                                            pressurePointData2.NotTappedUUTValue = pressurePointData1.NotTappedUUTValue;
                                                        }

                                                        sourcePressureDataUp.Add(pressurePointData1);
                                                        sourcePressureDataDown.Add(pressurePointData2);

                                                    }


                                                }
                                                if (isUpDown && calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                                                {
                                                    //如果是单向的数据还需保存这些数据点
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                                    {
                                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                                    }
                                                }
                                                else
                                                {
                                                    //如果是来回的数据，还需要反着保存回程数据
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                                    {
                                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                                    }
                                                    for (int index = sourcePressureDataDown.Count - 1; index > -1; index--)
                                                    {
                                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataDown[index]);
                                                    }
                                                }
                                            }
                                            //3.生成以右结果显示的值
                                            for (int cycle = 0; cycle < usedResultInDevice.Repeats; cycle++)
                                            {
                                                sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                                sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                                for (int i = 0; i < usedResultInDevice.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo point = new CalibrationPointInfo();
                                                    point.SequenceNumber = i + 1;
                                                    point.Unit = dialPressureGaugeInDevice.InputInfo.Unit.Name;
                                                    double setPointValue = floatToDouble(usedResultInDevice.CalPoints[i]);

                                                    point.SetPoint = setPointValue;// 输入压力设定值
                                                    //2、生成带回程压力数据的循环数据
                                                    if (!isUpDown)
                                                    {
                                                        // AsLeftData entries here hold set points only, with
                                                        // RefValue and the UUT values left at their
                                                        // defaults.
                                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                                        pressurePointData1.SequenceNumber = i + 1;
                                                        pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                        pressurePointData1.CycleIndex = cycle + 1;
                                                        pressurePointData2.CycleIndex = cycle + 1;

                                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值
                                                        sourcePressureDataUp.Add(pressurePointData1);
                                                        sourcePressureDataDown.Add(pressurePointData2);

                                                    }
                                                    else
                                                    {

                                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                                        pressurePointData1.SequenceNumber = i + 1;
                                                        pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                        pressurePointData1.CycleIndex = cycle + 1;
                                                        pressurePointData2.CycleIndex = cycle + 1;

                                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值
                                                        sourcePressureDataUp.Add(pressurePointData1);
                                                        sourcePressureDataDown.Add(pressurePointData2);

                                                    }


                                                }
                                                if (isUpDown && calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                                                {
                                                    //如果是单向的数据还需保存这些数据点
                                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                                    {
                                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                                    }

                                                }
                                                else
                                                {
                                                    //如果是来回的数据，还需要反着保存回程数据
                                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                                    {
                                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                                    }
                                                    for (int index = sourcePressureDataDown.Count - 1; index > -1; index--)
                                                    {
                                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataDown[index]);
                                                    }
                                                }
                                            }
                                        }
                                        // Both sets were constructed above, so both blocks run.
                                        // UUTInfo must be assigned before Calculate. AsLeftData is
                                        // calculated last, so its TestResult is the one left in
                                        // CalibrationResult.
                                        if (calibrationRecord.AsFoundData != null)
                                        {
                                            calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                                            // Calculate also runs on the set without readings.
                                            // That is AsFoundData for a REFERENCE result,
                                            // AsLeftData for a FOUND one, and both when ResultType
                                            // is neither.
                                            calibrationRecord.AsFoundData.Calculate();
                                            calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                                        }
                                        if (calibrationRecord.AsLeftData != null)
                                        {
                                            calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                                            calibrationRecord.AsLeftData.Calculate();
                                            calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                                        }
                                        // The record is saved before its number is added to
                                        // recordNos, so a failed save leaves its number out of the
                                        // list.
                                        CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                                        // Example: two saved records add [A]  [B]   after whatever
                                        // recordNos already held, each number in brackets followed
                                        // by two spaces.
                                        recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                                        // ImportTaskCount counts saved records, not tasks. In this
                                        // mode one task can add several.
                                        ImportTaskCount += 1;
                                    }
                                    else
                                    {
                                        // Outside calibration mode with a non-ISO17025 profile,
                                        // only AsFoundData receives readings. It is always
                                        // Symmetric, one-way data included. AsLeftData stays empty
                                        // and is not calculated.
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                                        // ResultType is not checked in this branch, so the
                                        // readings of a REFERENCE result, or of a result of any
                                        // other type, also land in AsFoundData.
                                        for (int cycle = 0; cycle < usedResultInDevice.Repeats; cycle++)
                                        {
                                            sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                            sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                            var processData = usedResultInDevice.ProcessDatas[cycle] as DITappingTestProcessData;
                                            var dataInProcess = usedResultInDevice.ProcessDatas[cycle];
                                            for (int i = 0; i < usedResultInDevice.CalPoints.Length; i++)
                                            {
                                                CalibrationPointInfo point = new CalibrationPointInfo();
                                                point.SequenceNumber = i + 1;
                                                point.Unit = dialPressureGaugeInDevice.InputInfo.Unit.Name;
                                                double setPointValue = floatToDouble(usedResultInDevice.CalPoints[i]);

                                                point.SetPoint = setPointValue;// 输入压力设定值
                                                //2、生成带回程压力数据的循环数据
                                                if (!isUpDown)
                                                {
                                                    DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                    DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                    pressurePointData1.SequenceNumber = i + 1;
                                                    pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                    pressurePointData1.CycleIndex = cycle + 1;
                                                    pressurePointData2.CycleIndex = cycle + 1;

                                                    pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                    pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                                    pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                                    pressurePointData2.RefValue = dataInProcess.InputDownDatas[i];

                                                    pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                                    pressurePointData2.TappedUUTValue = dataInProcess.OutputDownDatas[i];

                                                    if (isTapping)
                                                    {
                                                        pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                                        pressurePointData2.NotTappedUUTValue = processData.OutputDownNotTappedDatas[i];
                                                    }

                                                    sourcePressureDataUp.Add(pressurePointData1);
                                                    sourcePressureDataDown.Add(pressurePointData2);

                                                }
                                                else
                                                {

                                                    DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                    DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                    pressurePointData1.SequenceNumber = i + 1;
                                                    pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                    pressurePointData1.CycleIndex = cycle + 1;
                                                    pressurePointData2.CycleIndex = cycle + 1;

                                                    pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                    pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                                    pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                                    pressurePointData2.RefValue = pressurePointData1.RefValue;

                                                    pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                                    pressurePointData2.TappedUUTValue = pressurePointData1.TappedUUTValue;

                                                    if (isTapping)
                                                    {
                                                        pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                                        pressurePointData2.NotTappedUUTValue = pressurePointData1.NotTappedUUTValue;
                                                    }

                                                    sourcePressureDataUp.Add(pressurePointData1);
                                                    sourcePressureDataDown.Add(pressurePointData2);

                                                }


                                            }
                                            //如果是来回的数据，还需要反着保存回程数据

                                            for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                            {
                                                (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                            }
                                            // Example with 2 set points: each cycle appends
                                            // sequence 1 and 2 rising, then 3 and 4 falling for p2
                                            // and p1.
                                            for (int index = sourcePressureDataDown.Count - 1; index > -1; index--)
                                            {
                                                (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataDown[index]);
                                            }


                                        }
                                        // Only AsFoundData is calculated here, so
                                        // CalibrationResult is its TestResult.
                                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                                        calibrationRecord.AsFoundData.Calculate();
                                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                                        CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                                        recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                                        ImportTaskCount += 1;
                                    }

                                }
                                else
                                {
                                    //基础信息的选择
                                    calibrationRecord.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo();
                                    // Precision-gauge branch. It follows the same steps as the
                                    // dial branch, but uses type 100110, the
                                    // PrecisionPressureGauge settings and
                                    // PrecisePressureGauge_TestData.
                                    calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100110).FirstOrDefault();
                                    // Same classification as the dial branch. Only the type ID
                                    // differs, 100110 here, and it also decides the default
                                    // profile and the record-number counter.
                                    calibrationRecord.UUTInfo.UUTClassification = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(100);
                                    calibrationRecord.UUTInfo.UUTName = dialPressureGaugeInDevice.DeviceName;
                                    calibrationRecord.UUTInfo.FactoryNo = dialPressureGaugeInDevice.SN;
                                    // SubUUTType takes the first sub-type, so the type needs at
                                    // least one. An empty list throws into the catch.
                                    calibrationRecord.UUTInfo.SubUUTType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList[0];
                                    // From here the steps match the dial branch apart from the
                                    // settings used. The one extra step in this branch is the
                                    // SubUUTType assignment above.
                                    double LRV = floatToDouble(dialPressureGaugeInDevice.InputInfo.LRV);
                                    double URV = floatToDouble(dialPressureGaugeInDevice.InputInfo.URV);
                                    double resolution = floatToDouble(dialPressureGaugeInDevice.ScaleDivision);

                                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range = new PressureRange(LRV, URV, dialPressureGaugeInDevice.InputInfo.Unit.Name);
                                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Resolution = resolution;
                                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                                    switch (dialPressureGaugeInDevice.InputInfo.PressureType)
                                    {
                                        case PressureType.Absolute:
                                            (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.A;
                                            break;
                                        case PressureType.Differential:
                                            (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.D;
                                            break;
                                        case PressureType.Gauge:
                                            (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.G;
                                            break;
                                        default:
                                            break;
                                    }
                                    ///四个项目模板选择
                                    calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                                    var mlist = new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>();
                                    mlist.Add(calibrationRecord.UUTConfiguration);
                                    CalibrationItemHelper.Init(mlist);
                                    mlist = new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>();
                                    mlist.Add(calibrationRecord.UUTConfiguration);
                                    GlobalParamDAO.LoadCalibrationItemsSetting(mlist);
                                    calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                                    // As in the dial branch, only JJG profiles change
                                    // TappedChanges, using this record's isTapping.
                                    if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                                    {
                                        if (isTapping)
                                            calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                                            {
                                                t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                                                return true;
                                            });
                                        else
                                            calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                                            {
                                                t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                                return true;
                                            });
                                    }
                                    //服务状态的精度设置
                                    //仪表测试精度
                                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy = new PressureAccuracy();

                                    if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                                    else
                                    {
                                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type = AccuracyType.FullSpan;
                                    }
                                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent = Cal2.Util.DecimalDigitsRound.RoundDouble45(dialPressureGaugeInDevice.AccuracyFS, 7);//精度
                                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.ToString();
                                    // This is the same lookup against the PrecisionPressureGauge
                                    // list. An unmatched value is written under the
                                    // PrecisionPressureGauge key.
                                    try
                                    {
                                        var usedAccuracy = (GlobalParam.Instance.PrecisionPressureGauge.Accuracy).AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                                    }
                                    catch
                                    {
                                        // The value is added to the precision list only. The dial
                                        // list is left alone even when it lacks the same value.
                                        GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent);
                                        SystemSetDAO accountDAO = new SystemSetDAO("", "CalSettings");
                                        accountDAO.SetValue("", "CalSettings", "CustomAccuracyList", "PrecisionPressureGauge", GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));
                                        // This is saved before the record itself, so a failure
                                        // later in this record keeps the added value.
                                        accountDAO.Save();
                                    }
                                    //流水号的生成
                                    if (!UserPluginProfile.EnabledGetRecordNo)
                                    {
                                        // The counter is requested with the precision type's ID
                                        // rather than 100100.
                                        var serialNumber = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                                        if (serialNumber != null)
                                            calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + serialNumber.CurrentSerialNumberString;
                                        else
                                            calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + taskSelect.TaskInstrument.Name;
                                    }
                                    else
                                    {
                                        calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
                                    }
                                    // Interval values come from the PrecisionPressureGauge
                                    // settings, so dial and precision records can get different
                                    // due dates from the same calibration date.
                                    calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.PrecisionPressureGauge.CalIntervalValue;
                                    calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.PrecisionPressureGauge.CalIntervalDateTypeID;
                                    calibrationRecord.CalibrationInfo.CalIntervalTypes = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();
                                    calibrationRecord.CalibrationInfo.Remark = dialPressureGaugeInDevice.Notes;
                                    if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                                    {
                                        calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                                        calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                                        calibrationRecord.CalibrationInfo.IndustryNormList = new System.Collections.ObjectModel.ObservableCollection<SerializableIndustryNorm>();
                                        foreach (var industryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                                        {
                                            var serializableIndustryNorm = new SerializableIndustryNorm(industryNorm);
                                            calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                                        }
                                    }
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

                                    // CalibrationDate is this result's ExecuteDateTime, so each
                                    // record of one call carries its own result's date.
                                    calibrationRecord.CalibrationInfo.CalibrationDate = usedResultInDevice.ExecuteDateTime;
                                    // DueDate is computed right after CalibrationDate, which it
                                    // depends on.
                                    calibrationRecord.CalibrationInfo.DueDate = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, (int)calibrationRecord.CalibrationInfo.CalIntervalValue, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                                    // Here the environment is set after DueDate, while the dial
                                    // branch sets it before. DueDate reads only the date and the
                                    // interval, so the order makes no difference.
                                    calibrationRecord.CalibrationInfo.Temperature = usedResultInDevice.Temperature.ToString();
                                    calibrationRecord.CalibrationInfo.Humidity = usedResultInDevice.Humidity.ToString();
                                    //校准数据
                                    //基本测试数据
                                    var baseProfile = new PressureCalibrationProfile();
                                    baseProfile.Range = (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range;
                                    // IsTapping follows cycle 0 of usedResultInDevice, as in the
                                    // dial branch.
                                    baseProfile.IsTapping = isTapping;
                                    baseProfile.SetPointNumber = usedResultInDevice.CalPoints.Length;//校准点数
                                    baseProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                                    for (int index = 0; index < usedResultInDevice.CalPoints.Length; index++)
                                    {
                                        CalibrationPointInfo point = new CalibrationPointInfo(Cal2.Util.DecimalDigitsRound.RoundDouble45(usedResultInDevice.CalPoints[index], 7));
                                        point.SequenceNumber = index + 1;
                                        baseProfile.Points.Add(point);
                                    }
                                    baseProfile.Cycles = usedResultInDevice.Repeats;//循环数
                                    // PrecisePressureGauge_TestData is built with the
                                    // PrecisionPressureGauge accuracy settings, while the dial
                                    // branch passes the DialPressureGauge ones to its own type.
                                    calibrationRecord.AsFoundData = new PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo, baseProfile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                                    calibrationRecord.AsLeftData = new PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo, baseProfile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                                    // The per-point entries are DialPressureGaugeSetPointData here
                                    // too, added to the SourcePressureData of
                                    // PrecisePressureGauge_TestData.
                                    var sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                    var sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                    //构造多个循环的设定值
                                    if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                                    {
                                        // REFERENCE puts readings into AsLeftData and set points
                                        // only into AsFoundData, as in the dial branch.
                                        if (usedResultInDevice.ResultType == TaskResultTypes.REFERENCE)
                                        {
                                            //1.生成以左结果显示的值
                                            for (int cycle = 0; cycle < usedResultInDevice.Repeats; cycle++)
                                            {
                                                sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                                sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                                var processData = usedResultInDevice.ProcessDatas[cycle] as DITappingTestProcessData;
                                                var dataInProcess = usedResultInDevice.ProcessDatas[cycle];
                                                for (int i = 0; i < usedResultInDevice.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo point = new CalibrationPointInfo();
                                                    point.SequenceNumber = i + 1;
                                                    point.Unit = dialPressureGaugeInDevice.InputInfo.Unit.Name;
                                                    double setPointValue = floatToDouble(usedResultInDevice.CalPoints[i]);
                                                    point.SetPoint = setPointValue;// 输入压力设定值
                                                    //2、生成带回程压力数据的循环数据
                                                    if (!isUpDown)
                                                    {
                                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                                        pressurePointData1.SequenceNumber = i + 1;
                                                        pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                        pressurePointData1.CycleIndex = cycle + 1;
                                                        pressurePointData2.CycleIndex = cycle + 1;

                                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                                        pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                                        pressurePointData2.RefValue = dataInProcess.InputDownDatas[i];

                                                        pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                                        pressurePointData2.TappedUUTValue = dataInProcess.OutputDownDatas[i];
                                                        if (isTapping)
                                                        {
                                                            pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                                            pressurePointData2.NotTappedUUTValue = processData.OutputDownNotTappedDatas[i];
                                                        }

                                                        sourcePressureDataUp.Add(pressurePointData1);
                                                        sourcePressureDataDown.Add(pressurePointData2);

                                                    }
                                                    else
                                                    {

                                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                                        pressurePointData1.SequenceNumber = i + 1;
                                                        pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                        pressurePointData1.CycleIndex = cycle + 1;
                                                        pressurePointData2.CycleIndex = cycle + 1;

                                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                                        pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                                        pressurePointData2.RefValue = pressurePointData1.RefValue;

                                                        pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                                        pressurePointData2.TappedUUTValue = pressurePointData1.TappedUUTValue;
                                                        if (isTapping)
                                                        {
                                                            pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                                            pressurePointData2.NotTappedUUTValue = pressurePointData1.NotTappedUUTValue;
                                                        }
                                                        sourcePressureDataUp.Add(pressurePointData1);
                                                        sourcePressureDataDown.Add(pressurePointData2);

                                                    }


                                                }
                                                if (isUpDown && calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                                                {
                                                    //如果是单向的数据还需保存这些数据点
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    // OneWay keeps only the rising list of this cycle,
                                                    // and sourcePressureDataDown is dropped.
                                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                                    {
                                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                                    }
                                                }
                                                else
                                                {
                                                    //如果是来回的数据，还需要反着保存回程数据
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                                    {
                                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                                    }
                                                    for (int index = sourcePressureDataDown.Count - 1; index > -1; index--)
                                                    {
                                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataDown[index]);
                                                    }
                                                }
                                            }
                                            //3.生成以右结果显示的值
                                            for (int cycle = 0; cycle < usedResultInDevice.Repeats; cycle++)
                                            {
                                                sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                                sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                                // Set points only for AsFoundData, laid out like the
                                                // readings set so the two match entry for entry.
                                                for (int i = 0; i < usedResultInDevice.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo point = new CalibrationPointInfo();
                                                    point.SequenceNumber = i + 1;
                                                    point.Unit = dialPressureGaugeInDevice.InputInfo.Unit.Name;
                                                    double setPointValue = floatToDouble(usedResultInDevice.CalPoints[i]);

                                                    point.SetPoint = setPointValue;// 输入压力设定值
                                                    //2、生成带回程压力数据的循环数据
                                                    if (!isUpDown)
                                                    {
                                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                        pressurePointData1.SequenceNumber = i + 1;
                                                        pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                        pressurePointData1.CycleIndex = cycle + 1;
                                                        pressurePointData2.CycleIndex = cycle + 1;

                                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值
                                                        sourcePressureDataUp.Add(pressurePointData1);
                                                        sourcePressureDataDown.Add(pressurePointData2);

                                                    }
                                                    else
                                                    {

                                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                        pressurePointData1.SequenceNumber = i + 1;
                                                        pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                        pressurePointData1.CycleIndex = cycle + 1;
                                                        pressurePointData2.CycleIndex = cycle + 1;

                                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值
                                                        sourcePressureDataUp.Add(pressurePointData1);
                                                        sourcePressureDataDown.Add(pressurePointData2);

                                                    }


                                                }
                                                if (isUpDown && calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                                                {
                                                    //如果是单向的数据还需保存这些数据点
                                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                                    {
                                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                                    }
                                                }
                                                else
                                                {
                                                    //如果是来回的数据，还需要反着保存回程数据
                                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                                    {
                                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                                    }
                                                    for (int index = sourcePressureDataDown.Count - 1; index > -1; index--)
                                                    {
                                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataDown[index]);
                                                    }
                                                }
                                            }
                                        }
                                        // FOUND puts readings into AsFoundData and set points only
                                        // into AsLeftData.
                                        if (usedResultInDevice.ResultType == TaskResultTypes.FOUND)
                                        {
                                            //1.生成以左结果显示的值
                                            for (int cycle = 0; cycle < usedResultInDevice.Repeats; cycle++)
                                            {
                                                // A FOUND result fills AsFoundData with readings,
                                                // mirroring the dial FOUND branch.
                                                sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                                sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                                var processData = usedResultInDevice.ProcessDatas[cycle] as DITappingTestProcessData;
                                                var dataInProcess = usedResultInDevice.ProcessDatas[cycle];
                                                for (int i = 0; i < usedResultInDevice.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo point = new CalibrationPointInfo();
                                                    point.SequenceNumber = i + 1;
                                                    point.Unit = dialPressureGaugeInDevice.InputInfo.Unit.Name;
                                                    double setPointValue = floatToDouble(usedResultInDevice.CalPoints[i]);
                                                    point.SetPoint = setPointValue;// 输入压力设定值
                                                    //2、生成带回程压力数据的循环数据
                                                    if (!isUpDown)
                                                    {
                                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                        pressurePointData1.SequenceNumber = i + 1;
                                                        pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                        pressurePointData1.CycleIndex = cycle + 1;
                                                        pressurePointData2.CycleIndex = cycle + 1;

                                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                                        pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                                        pressurePointData2.RefValue = dataInProcess.InputDownDatas[i];

                                                        pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                                        pressurePointData2.TappedUUTValue = dataInProcess.OutputDownDatas[i];

                                                        if (isTapping)
                                                        {
                                                            pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                                            pressurePointData2.NotTappedUUTValue = processData.OutputDownNotTappedDatas[i];
                                                        }


                                                        sourcePressureDataUp.Add(pressurePointData1);
                                                        sourcePressureDataDown.Add(pressurePointData2);

                                                    }
                                                    else
                                                    {

                                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                        pressurePointData1.SequenceNumber = i + 1;
                                                        pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                        pressurePointData1.CycleIndex = cycle + 1;
                                                        pressurePointData2.CycleIndex = cycle + 1;

                                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                                        pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                                        pressurePointData2.RefValue = pressurePointData1.RefValue;

                                                        pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                                        pressurePointData2.TappedUUTValue = pressurePointData1.TappedUUTValue;
                                                        if (isTapping)
                                                        {
                                                            pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                                            pressurePointData2.NotTappedUUTValue = pressurePointData1.NotTappedUUTValue;
                                                        }


                                                        sourcePressureDataUp.Add(pressurePointData1);
                                                        sourcePressureDataDown.Add(pressurePointData2);

                                                    }


                                                }
                                                // AsFoundData is set first here, the reverse of the
                                                // REFERENCE branch. Both get the same value.
                                                if (isUpDown && calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                                                {
                                                    //如果是单向的数据还需保存这些数据点
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                                    {
                                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                                    }
                                                }
                                                else
                                                {
                                                    //如果是来回的数据，还需要反着保存回程数据
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                                    {
                                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                                    }
                                                    for (int index = sourcePressureDataDown.Count - 1; index > -1; index--)
                                                    {
                                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataDown[index]);
                                                    }
                                                }
                                            }
                                            //3.生成以右结果显示的值
                                            for (int cycle = 0; cycle < usedResultInDevice.Repeats; cycle++)
                                            {
                                                sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                                sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                                for (int i = 0; i < usedResultInDevice.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo point = new CalibrationPointInfo();
                                                    point.SequenceNumber = i + 1;
                                                    point.Unit = dialPressureGaugeInDevice.InputInfo.Unit.Name;
                                                    double setPointValue = floatToDouble(usedResultInDevice.CalPoints[i]);
                                                    point.SetPoint = setPointValue;// 输入压力设定值
                                                    //2、生成带回程压力数据的循环数据
                                                    if (!isUpDown)
                                                    {
                                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                                        pressurePointData1.SequenceNumber = i + 1;
                                                        pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                        pressurePointData1.CycleIndex = cycle + 1;
                                                        pressurePointData2.CycleIndex = cycle + 1;

                                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值
                                                        sourcePressureDataUp.Add(pressurePointData1);
                                                        sourcePressureDataDown.Add(pressurePointData2);

                                                    }
                                                    else
                                                    {

                                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                                        pressurePointData1.SequenceNumber = i + 1;
                                                        pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                        pressurePointData1.CycleIndex = cycle + 1;
                                                        pressurePointData2.CycleIndex = cycle + 1;

                                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值
                                                        sourcePressureDataUp.Add(pressurePointData1);
                                                        sourcePressureDataDown.Add(pressurePointData2);

                                                    }


                                                }
                                                if (isUpDown && calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                                                {
                                                    //如果是单向的数据还需保存这些数据点
                                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                                    {
                                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                                    }
                                                }
                                                else
                                                {
                                                    //如果是来回的数据，还需要反着保存回程数据
                                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                                    {
                                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                                    }
                                                    for (int index = sourcePressureDataDown.Count - 1; index > -1; index--)
                                                    {
                                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataDown[index]);
                                                    }
                                                }
                                            }
                                        }
                                        // AsLeftData is calculated last, so its TestResult is the
                                        // one kept in CalibrationResult.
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
                                        // As in the dial branch, the number reaches recordNos only
                                        // after the save returns.
                                        CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                                        recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);

                                        ImportTaskCount += 1;
                                    }
                                    else
                                    {
                                        // Only AsFoundData receives readings here, always
                                        // Symmetric. AsLeftData is neither filled nor calculated.
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                                        // As in the dial else branch, ResultType is not checked,
                                        // so any result fills AsFoundData.
                                        for (int cycle = 0; cycle < usedResultInDevice.Repeats; cycle++)
                                        {
                                            sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                            sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                            var processData = usedResultInDevice.ProcessDatas[cycle] as DITappingTestProcessData;
                                            var dataInProcess = usedResultInDevice.ProcessDatas[cycle];
                                            for (int i = 0; i < usedResultInDevice.CalPoints.Length; i++)
                                            {
                                                CalibrationPointInfo point = new CalibrationPointInfo();
                                                point.SequenceNumber = i + 1;
                                                point.Unit = dialPressureGaugeInDevice.InputInfo.Unit.Name;
                                                double setPointValue = floatToDouble(usedResultInDevice.CalPoints[i]);

                                                point.SetPoint = setPointValue;// 输入压力设定值
                                                //2、生成带回程压力数据的循环数据
                                                if (!isUpDown)
                                                {
                                                    DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                    DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                    pressurePointData1.SequenceNumber = i + 1;
                                                    pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                    pressurePointData1.CycleIndex = cycle + 1;
                                                    pressurePointData2.CycleIndex = cycle + 1;

                                                    pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                    pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                                    pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                                    pressurePointData2.RefValue = dataInProcess.InputDownDatas[i];

                                                    pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                                    pressurePointData2.TappedUUTValue = dataInProcess.OutputDownDatas[i];

                                                    if (isTapping)
                                                    {
                                                        pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                                        pressurePointData2.NotTappedUUTValue = processData.OutputDownNotTappedDatas[i];
                                                    }

                                                    sourcePressureDataUp.Add(pressurePointData1);
                                                    sourcePressureDataDown.Add(pressurePointData2);

                                                }
                                                else
                                                {

                                                    DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                    DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                                    pressurePointData1.SequenceNumber = i + 1;
                                                    pressurePointData2.SequenceNumber = 2 * usedResultInDevice.CalPoints.Length - i;
                                                    pressurePointData1.CycleIndex = cycle + 1;
                                                    pressurePointData2.CycleIndex = cycle + 1;

                                                    pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                                    pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                                    pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                                    pressurePointData2.RefValue = pressurePointData1.RefValue;

                                                    pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                                    pressurePointData2.TappedUUTValue = pressurePointData1.TappedUUTValue;
                                                    if (isTapping)
                                                    {
                                                        pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                                        pressurePointData2.NotTappedUUTValue = pressurePointData1.NotTappedUUTValue;
                                                    }

                                                    sourcePressureDataUp.Add(pressurePointData1);
                                                    sourcePressureDataDown.Add(pressurePointData2);

                                                }



                                            }
                                            //如果是来回的数据，还需要反着保存回程数据

                                            for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                            {
                                                (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                            }
                                            // Example with 4 set points: sequence 1 to 4 rising,
                                            // then 5 to 8 for p4 down to p1.
                                            for (int index = sourcePressureDataDown.Count - 1; index > -1; index--)
                                            {
                                                (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataDown[index]);
                                            }


                                        }
                                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                                        calibrationRecord.AsFoundData.Calculate();
                                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                                        CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                                        recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);

                                        ImportTaskCount += 1;
                                    }

                                }
                            }
                        }
                    }
                    /**以上是换向任务的操作模式**/
                }
                /**以下是对比任务的操作模式**/
                else
                {
                    // mode true: one record is built from two results. The first selected entry of
                    // FoundResultList goes into astmResultInDevice, and the first selected entry
                    // of LeftResultList goes into foundResultInDevice.
                    var calibrationRecord = InliCommonRecord(lab);
                    // astmResultExit is set from FoundResultList and foundResultExit from
                    // LeftResultList. When both exist, the first fills AsFoundData and the second
                    // AsLeftData. A second result on its own also goes to AsLeftData.
                    bool astmResultExit = false;
                    bool foundResultExit = false;
                    // These are per-result flags, combined into isUpDown and isTapping once it is
                    // known which results exist.
                    bool astmUpDown = false;
                    bool foundUpDown = false;
                    bool astmTapping = false;
                    bool foundTapping = false;
                    // An empty FoundResultList leaves astmResultExit false without any device
                    // read.
                    if (taskSelect.FoundResultList.Count > 0)
                    {
                        // Only the first selected entry counts. The break ignores any further
                        // selections in the list.
                        foreach (var item in taskSelect.FoundResultList)
                        {
                            if (item.IsSelected)
                            {
                                astmResultExit = true;
                                // Only this first selected entry is fetched. Later selected
                                // entries are never requested from the device.
                                astmResultInDevice = ((HPCBase)HPCdeviceInstance).GetTaskAResult(item.TaskResultInstance.Id).Result;
                                break;
                            }
                        }
                        // These tests read ProcessDatas[0] of the first result, so an empty
                        // ProcessDatas throws into the catch before any record work.
                        if (astmResultExit)
                        {
                            // These are the same one-way and tapping tests as for single results,
                            // each run on cycle 0 of its own result.
                            if (!(astmResultInDevice.ProcessDatas[0].InputUpDatas != null && astmResultInDevice.ProcessDatas[0].InputDownDatas != null && astmResultInDevice.ProcessDatas[0].InputDownDatas.Length == astmResultInDevice.ProcessDatas[0].InputUpDatas.Length))
                            {
                                // Example: InputUpDatas and InputDownDatas of 6 each leave
                                // astmUpDown false, while a null InputDownDatas sets it true.
                                astmUpDown = true;
                            }
                            var astmProcess = astmResultInDevice.ProcessDatas[0] as DITappingTestProcessData;
                            if (astmProcess != null)
                            {
                                //带振动压
                                if (astmProcess.OutputUpNotTappedDatas != null && astmProcess.OutputDownNotTappedDatas != null && astmProcess.OutputDownDatas.Length == astmProcess.OutputUpDatas.Length)
                                {
                                    astmTapping = true;
                                }
                            }
                        }
                    }
                    // LeftResultList is handled the same way, its first selected entry filling
                    // foundResultInDevice and running the same cycle-0 checks.
                    if (taskSelect.LeftResultList.Count > 0)
                    {
                        foreach (var item in taskSelect.LeftResultList)
                        {
                            if (item.IsSelected)
                            {
                                foundResultExit = true;
                                // As for the first list, only the first selected entry is fetched
                                // from the device.
                                foundResultInDevice = ((HPCBase)HPCdeviceInstance).GetTaskAResult(item.TaskResultInstance.Id).Result;
                                break;
                            }
                        }
                        if (foundResultExit)
                        {
                            if (!(foundResultInDevice.ProcessDatas[0].InputUpDatas != null && foundResultInDevice.ProcessDatas[0].InputDownDatas != null && foundResultInDevice.ProcessDatas[0].InputDownDatas.Length == foundResultInDevice.ProcessDatas[0].InputUpDatas.Length))
                            {
                                foundUpDown = true;
                            }
                            var foundProcess = foundResultInDevice.ProcessDatas[0] as DITappingTestProcessData;
                            if (foundProcess != null)
                            {
                                //带振动压
                                if (foundProcess.OutputUpNotTappedDatas != null && foundProcess.OutputDownNotTappedDatas != null && foundProcess.OutputDownDatas.Length == foundProcess.OutputUpDatas.Length)
                                {
                                    foundTapping = true;
                                }
                            }
                        }
                    }
                    // With nothing selected in either list, the method returns without a record or
                    // a message.
                    if (!astmResultExit && !foundResultExit)
                    {
                        //没有数据可选
                        return;
                    }
                    else if (astmResultExit == true && foundResultExit == false)
                    {
                        // Only the first result exists, so its flags are used as they are.
                        isUpDown = astmUpDown;
                        isTapping = astmTapping;
                    }
                    else if (astmResultExit == false && foundResultExit == true)
                    {
                        // Only the second result exists, so its flags are used as they are.
                        isUpDown = foundUpDown;
                        isTapping = foundTapping;
                    }
                    else
                    {
                        // When both results exist they must describe the same run. That means the
                        // same set points, compared exactly with no tolerance, the same count, the
                        // same one-way and tapping state, and the same number of repeats. Any
                        // difference returns without saving or showing a message. Example: set
                        // points 0, 0.5, 1.0 against 0, 0.5, 1.0001 return here.
                        if (astmResultInDevice.CalPoints.Length == foundResultInDevice.CalPoints.Length)
                        {
                            for (int index = 0; index < astmResultInDevice.CalPoints.Length; index++)
                            {
                                // This is an exact float comparison, so set points that display
                                // alike but differ in the last bit still end the import here.
                                if (astmResultInDevice.CalPoints[index] != foundResultInDevice.CalPoints[index])
                                {
                                    // This return bypasses the catch as well, so nothing is
                                    // logged, and the record made by InliCommonRecord is dropped.
                                    return;
                                }
                            }
                        }
                        // The later loops index the second result with the first result's
                        // CalPoints length and Repeats. This check is what keeps those indexes in
                        // range.
                        if (astmResultInDevice.CalPoints.Length != foundResultInDevice.CalPoints.Length || astmUpDown != foundUpDown || astmTapping != foundTapping || astmResultInDevice.Repeats != foundResultInDevice.Repeats)
                            return;
                        // Both results agreed on every checked property, so taking the first
                        // result's flags loses nothing.
                        isUpDown = astmUpDown;
                        isTapping = astmTapping;

                    }
                    if (astmResultExit == true && foundResultExit == false)
                    {
                        isUpDown = astmUpDown;
                        isTapping = astmTapping;
                    }
                    if (astmResultExit == false && foundResultExit == true)
                    {
                        isUpDown = foundUpDown;
                        isTapping = foundTapping;
                    }
                    // This is the same dial or precision split as for single results.
                    if (dialPressureGaugeInDevice.AccuracyFS >= 1F || (int)ACalProductInfo.Company == 200)
                    {
                        //基础信息的选择
                        calibrationRecord.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo();
                        calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100100).FirstOrDefault();
                        calibrationRecord.UUTInfo.UUTClassification = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(100);
                        calibrationRecord.UUTInfo.UUTName = dialPressureGaugeInDevice.DeviceName;
                        calibrationRecord.UUTInfo.FactoryNo = dialPressureGaugeInDevice.SN;

                        double LRV = floatToDouble(dialPressureGaugeInDevice.InputInfo.LRV);
                        double URV = floatToDouble(dialPressureGaugeInDevice.InputInfo.URV);
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range = new PressureRange(LRV, URV, dialPressureGaugeInDevice.InputInfo.Unit.Name);
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Resolution = Cal2.Util.DecimalDigitsRound.RoundDouble45(dialPressureGaugeInDevice.ScaleDivision, 7);
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                        switch (dialPressureGaugeInDevice.InputInfo.PressureType)
                        {
                            case PressureType.Absolute:
                                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.A;
                                break;
                            case PressureType.Differential:
                                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.D;
                                break;
                            case PressureType.Gauge:
                                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.G;
                                break;
                            default:
                                break;
                        }
                        ///四个项目模板选择
                        calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                        var mlist = new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>();
                        mlist.Add(calibrationRecord.UUTConfiguration);
                        CalibrationItemHelper.Init(mlist);
                        mlist = new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>();
                        mlist.Add(calibrationRecord.UUTConfiguration);
                        GlobalParamDAO.LoadCalibrationItemsSetting(mlist);
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                        // isTapping is the combined flag chosen above. With both results it is the
                        // value both agreed on.
                        if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                        {
                            if (isTapping)
                                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                                {
                                    t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                                    return true;
                                });
                            else
                                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                                {
                                    t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                    return true;
                                });
                        }
                        //服务状态的精度设置
                        //仪表测试精度
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy = new PressureAccuracy();

                        if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                            (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                        else
                        {
                            (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.Type = AccuracyType.FullSpan;
                        }
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent = Cal2.Util.DecimalDigitsRound.RoundDouble45(dialPressureGaugeInDevice.AccuracyFS, 7);//精度
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.ToString();
                        // Same lookup and append as in mode false, run once for this single
                        // record.
                        try
                        {
                            var usedAccuracy = (GlobalParam.Instance.DialPressureGauge.Accuracy).AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                        }
                        catch
                        {
                            (GlobalParam.Instance.DialPressureGauge.Accuracy).CustomAccuracyList.Add((calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent);
                            SystemSetDAO accountDAO = new SystemSetDAO("", "CalSettings");
                            accountDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge", GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));
                            accountDAO.Save();
                        }
                        //流水号的生成
                        if (!UserPluginProfile.EnabledGetRecordNo)
                        {
                            var serialNumber = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                            if (serialNumber != null)
                                calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + serialNumber.CurrentSerialNumberString;
                            else
                                calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + taskSelect.TaskInstrument.Name;
                        }
                        else
                        {
                            calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
                        }
                        calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.DialPressureGauge.CalIntervalValue;
                        calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.DialPressureGauge.CalIntervalDateTypeID;
                        calibrationRecord.CalibrationInfo.CalIntervalTypes = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();
                        calibrationRecord.CalibrationInfo.Remark = dialPressureGaugeInDevice.Notes;
                        if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                        {
                            calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                            calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                            calibrationRecord.CalibrationInfo.IndustryNormList = new System.Collections.ObjectModel.ObservableCollection<SerializableIndustryNorm>();
                            foreach (var industryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                            {
                                var serializableIndustryNorm = new SerializableIndustryNorm(industryNorm);
                                calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                            }
                        }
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
                        // Whenever the first result exists, it supplies the date, the environment
                        // and the profile size, and it fills AsFoundData with readings. The second
                        // result adds AsLeftData readings only when it is present.
                        if (astmResultExit == true && foundResultExit == true || astmResultExit == true && foundResultExit == false)
                        {
                            //使用Astm中的参数 显示在左边
                            calibrationRecord.CalibrationInfo.CalibrationDate = astmResultInDevice.ExecuteDateTime;
                            // DueDate is built from the first result's date, so when both results
                            // exist the second result's ExecuteDateTime is not stored in the
                            // record.
                            calibrationRecord.CalibrationInfo.DueDate = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, (int)calibrationRecord.CalibrationInfo.CalIntervalValue, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                            // Temperature and humidity are also the first result's. The second
                            // result's environment values are not read when both exist.
                            calibrationRecord.CalibrationInfo.Temperature = astmResultInDevice.Temperature.ToString();
                            calibrationRecord.CalibrationInfo.Humidity = astmResultInDevice.Humidity.ToString();
                            //校准数据
                            //基本测试数据
                            var baseProfile = new PressureCalibrationProfile();
                            baseProfile.Range = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range;
                            baseProfile.IsTapping = isTapping;
                            baseProfile.SetPointNumber = astmResultInDevice.CalPoints.Length;//校准点数
                            baseProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                            for (int index = 0; index < astmResultInDevice.CalPoints.Length; index++)
                            {
                                CalibrationPointInfo point = new CalibrationPointInfo(Cal2.Util.DecimalDigitsRound.RoundDouble45(astmResultInDevice.CalPoints[index], 7));
                                point.SequenceNumber = index + 1;
                                baseProfile.Points.Add(point);
                            }
                            // Cycles is the first result's Repeats, which the check above made
                            // equal to the second's when both exist.
                            baseProfile.Cycles = astmResultInDevice.Repeats;//循环数

                            // Profile size comes from the first result. The second result is read
                            // with the same sizes, which the match check above guarantees.
                            calibrationRecord.AsFoundData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, baseProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                            calibrationRecord.AsLeftData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, baseProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                            var sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                            var sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                            //1.生成以左结果显示的值
                            for (int cycle = 0; cycle < astmResultInDevice.Repeats; cycle++)
                            {
                                sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                // isTapping was judged on cycle 0 only, so a later cycle that is
                                // not tapping data leaves processData null and throws into the
                                // catch when isTapping is set.
                                var processData = astmResultInDevice.ProcessDatas[cycle] as DITappingTestProcessData;
                                var dataInProcess = astmResultInDevice.ProcessDatas[cycle];
                                for (int i = 0; i < astmResultInDevice.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo point = new CalibrationPointInfo();
                                    point.SequenceNumber = i + 1;
                                    point.Unit = dialPressureGaugeInDevice.InputInfo.Unit.Name;
                                    double setPointValue = floatToDouble(astmResultInDevice.CalPoints[i]);

                                    point.SetPoint = setPointValue;// 输入压力设定值
                                    //2、生成带回程压力数据的循环数据
                                    if (!isUpDown)
                                    {
                                        // In mode true the first result's readings go to
                                        // AsFoundData, the opposite of a REFERENCE result in mode
                                        // false.
                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                        pressurePointData1.SequenceNumber = i + 1;
                                        pressurePointData2.SequenceNumber = 2 * astmResultInDevice.CalPoints.Length - i;
                                        pressurePointData1.CycleIndex = cycle + 1;
                                        pressurePointData2.CycleIndex = cycle + 1;

                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                        pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                        pressurePointData2.RefValue = dataInProcess.InputDownDatas[i];

                                        pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                        pressurePointData2.TappedUUTValue = dataInProcess.OutputDownDatas[i];

                                        if (isTapping)
                                        {
                                            pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                            pressurePointData2.NotTappedUUTValue = processData.OutputDownNotTappedDatas[i];
                                        }

                                        sourcePressureDataUp.Add(pressurePointData1);
                                        sourcePressureDataDown.Add(pressurePointData2);

                                    }
                                    else
                                    {

                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                        pressurePointData1.SequenceNumber = i + 1;
                                        pressurePointData2.SequenceNumber = 2 * astmResultInDevice.CalPoints.Length - i;
                                        pressurePointData1.CycleIndex = cycle + 1;
                                        pressurePointData2.CycleIndex = cycle + 1;

                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                        pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                        pressurePointData2.RefValue = pressurePointData1.RefValue;

                                        pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                        pressurePointData2.TappedUUTValue = pressurePointData1.TappedUUTValue;

                                        if (isTapping)
                                        {
                                            pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                            pressurePointData2.NotTappedUUTValue = pressurePointData1.NotTappedUUTValue;
                                        }

                                        sourcePressureDataUp.Add(pressurePointData1);
                                        sourcePressureDataDown.Add(pressurePointData2);

                                    }


                                }
                                // DivisionMethod is decided here from the combined isUpDown and
                                // the standard. The second-result loop below does not change it.
                                if (isUpDown && calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                                {
                                    //如果是单向的数据还需保存这些数据点
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                    {
                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                    }
                                }
                                else
                                {
                                    //如果是来回的数据，还需要反着保存回程数据
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                    {
                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                    }
                                    for (int index = sourcePressureDataDown.Count - 1; index > -1; index--)
                                    {
                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataDown[index]);
                                    }
                                }
                            }
                            //3.生成以右结果显示的值
                            for (int cycle = 0; cycle < astmResultInDevice.Repeats; cycle++)
                            {
                                sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                // These placeholders are replaced only when the second result
                                // exists. Without it, AsLeftData receives set points with no
                                // readings.
                                var processData = new DITappingTestProcessData();
                                var dataInProcess = new DITestProcessData();
                                // foundResultExit is false only when the first result stands
                                // alone. The placeholders are then never read, because every
                                // reading below checks the same flag.
                                if (foundResultExit)
                                {
                                    // Indexed with the first result's cycle count, which the
                                    // Repeats check above keeps in range.
                                    processData = foundResultInDevice.ProcessDatas[cycle] as DITappingTestProcessData;
                                    dataInProcess = foundResultInDevice.ProcessDatas[cycle];
                                }
                                for (int i = 0; i < astmResultInDevice.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo point = new CalibrationPointInfo();
                                    point.SequenceNumber = i + 1;
                                    point.Unit = dialPressureGaugeInDevice.InputInfo.Unit.Name;
                                    double setPointValue = floatToDouble(astmResultInDevice.CalPoints[i]);

                                    point.SetPoint = setPointValue;// 输入压力设定值
                                    //2、生成带回程压力数据的循环数据
                                    if (!isUpDown)
                                    {
                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                        pressurePointData1.SequenceNumber = i + 1;
                                        pressurePointData2.SequenceNumber = 2 * astmResultInDevice.CalPoints.Length - i;
                                        pressurePointData1.CycleIndex = cycle + 1;
                                        pressurePointData2.CycleIndex = cycle + 1;

                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值
                                        // The second result's readings at index i fill AsLeftData.
                                        // i is bounded by the first result's CalPoints length,
                                        // which the match check made equal to the second's.
                                        if (foundResultExit)
                                        {
                                            pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                            pressurePointData2.RefValue = dataInProcess.InputDownDatas[i];
                                            pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                            pressurePointData2.TappedUUTValue = dataInProcess.OutputDownDatas[i];
                                            if (isTapping)
                                            {
                                                // foundTapping was judged on cycle 0 only, so a
                                                // later cycle of the second result that is not
                                                // tapping data leaves processData null and throws
                                                // here.
                                                pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                                pressurePointData2.NotTappedUUTValue = processData.OutputDownNotTappedDatas[i];
                                            }
                                        }

                                        sourcePressureDataUp.Add(pressurePointData1);
                                        sourcePressureDataDown.Add(pressurePointData2);
                                    }
                                    else
                                    {

                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                        pressurePointData1.SequenceNumber = i + 1;
                                        pressurePointData2.SequenceNumber = 2 * astmResultInDevice.CalPoints.Length - i;
                                        pressurePointData1.CycleIndex = cycle + 1;
                                        pressurePointData2.CycleIndex = cycle + 1;

                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值
                                        if (foundResultExit)
                                        {
                                            // For one-way data of the second result, the falling
                                            // entries copy the rising readings, as for the first
                                            // result.
                                            pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                            pressurePointData2.RefValue = pressurePointData1.RefValue;
                                            pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                            pressurePointData2.TappedUUTValue = pressurePointData1.TappedUUTValue;
                                            if (isTapping)
                                            {
                                                pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                                pressurePointData2.NotTappedUUTValue = pressurePointData1.NotTappedUUTValue;
                                            }
                                        }

                                        sourcePressureDataUp.Add(pressurePointData1);
                                        sourcePressureDataDown.Add(pressurePointData2);

                                    }


                                }
                                if (isUpDown && calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                                {
                                    //如果是单向的数据还需保存这些数据点
                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                    {
                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                    }
                                }
                                else
                                {
                                    //如果是来回的数据，还需要反着保存回程数据
                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                    {
                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                    }
                                    for (int index = sourcePressureDataDown.Count - 1; index > -1; index--)
                                    {
                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataDown[index]);
                                    }
                                }
                            }

                            // AsLeftData is calculated last, so CalibrationResult holds its
                            // TestResult.
                            calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                            calibrationRecord.AsFoundData.Calculate();
                            // When the first result stands alone, AsLeftData holds set points
                            // without readings, yet it is calculated last. CalibrationResult
                            // therefore ends up as that empty set's TestResult.
                            calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                            calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                            calibrationRecord.AsLeftData.Calculate();
                            calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                            CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                            recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                            ImportTaskCount += 1;
                        }
                        else
                        {

                            //将ASTM, 的值显示在左边，将found的值显示在右边
                            calibrationRecord.CalibrationInfo.CalibrationDate = foundResultInDevice.ExecuteDateTime;
                            // Only the second result exists here. Its readings go to AsLeftData,
                            // and AsFoundData gets set points only.
                            calibrationRecord.CalibrationInfo.DueDate = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, (int)calibrationRecord.CalibrationInfo.CalIntervalValue, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                            // Temperature and humidity come from the second result, the only one
                            // present.
                            calibrationRecord.CalibrationInfo.Temperature = foundResultInDevice.Temperature.ToString();
                            calibrationRecord.CalibrationInfo.Humidity = foundResultInDevice.Humidity.ToString();
                            //校准数据
                            //基本测试数据
                            var baseProfile = new PressureCalibrationProfile();
                            baseProfile.Range = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range;
                            baseProfile.IsTapping = isTapping;
                            // The second result alone sizes the profile, its Points and its Cycles
                            // here.
                            baseProfile.SetPointNumber = foundResultInDevice.CalPoints.Length;//校准点数
                            baseProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                            for (int index = 0; index < foundResultInDevice.CalPoints.Length; index++)
                            {
                                CalibrationPointInfo point = new CalibrationPointInfo(Cal2.Util.DecimalDigitsRound.RoundDouble45(foundResultInDevice.CalPoints[index], 7));
                                point.SequenceNumber = index + 1;
                                baseProfile.Points.Add(point);
                            }
                            // Cycles is the second result's Repeats here, and it bounds both cycle
                            // loops below.
                            baseProfile.Cycles = foundResultInDevice.Repeats;//循环数

                            calibrationRecord.AsFoundData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, baseProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                            calibrationRecord.AsLeftData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, baseProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                            var sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                            var sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                            // Its readings fill AsLeftData, the same set the second result fills
                            // when both exist, so the second result always ends up in AsLeftData.
                            for (int cycle = 0; cycle < foundResultInDevice.Repeats; cycle++)
                            {
                                sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                var processData = foundResultInDevice.ProcessDatas[cycle] as DITappingTestProcessData;
                                var dataInProcess = foundResultInDevice.ProcessDatas[cycle];
                                for (int i = 0; i < foundResultInDevice.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo point = new CalibrationPointInfo();
                                    point.SequenceNumber = i + 1;
                                    point.Unit = dialPressureGaugeInDevice.InputInfo.Unit.Name;
                                    double setPointValue = floatToDouble(foundResultInDevice.CalPoints[i]);

                                    point.SetPoint = setPointValue;// 输入压力设定值
                                    //2、生成带回程压力数据的循环数据
                                    if (!isUpDown)
                                    {
                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                        pressurePointData1.SequenceNumber = i + 1;
                                        pressurePointData2.SequenceNumber = 2 * foundResultInDevice.CalPoints.Length - i;
                                        pressurePointData1.CycleIndex = cycle + 1;
                                        pressurePointData2.CycleIndex = cycle + 1;

                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                        pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                        pressurePointData2.RefValue = dataInProcess.InputDownDatas[i];

                                        pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                        pressurePointData2.TappedUUTValue = dataInProcess.OutputDownDatas[i];
                                        if (isTapping)
                                        {
                                            pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                            pressurePointData2.NotTappedUUTValue = processData.OutputDownNotTappedDatas[i];
                                        }

                                        sourcePressureDataUp.Add(pressurePointData1);
                                        sourcePressureDataDown.Add(pressurePointData2);
                                        // This is set on every point and then again after the loop
                                        // by the DivisionMethod block below.
                                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                                    }
                                    else
                                    {

                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                        pressurePointData1.SequenceNumber = i + 1;
                                        pressurePointData2.SequenceNumber = 2 * foundResultInDevice.CalPoints.Length - i;
                                        pressurePointData1.CycleIndex = cycle + 1;
                                        pressurePointData2.CycleIndex = cycle + 1;

                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                        pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                        pressurePointData2.RefValue = pressurePointData1.RefValue;

                                        pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                        pressurePointData2.TappedUUTValue = pressurePointData1.TappedUUTValue;
                                        if (isTapping)
                                        {
                                            pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                            pressurePointData2.NotTappedUUTValue = pressurePointData1.NotTappedUUTValue;
                                        }

                                        sourcePressureDataUp.Add(pressurePointData1);
                                        sourcePressureDataDown.Add(pressurePointData2);

                                    }


                                }
                                if (isUpDown && calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                                {
                                    //如果是单向的数据还需保存这些数据点
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                    {
                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                    }
                                }
                                else
                                {
                                    //如果是来回的数据，还需要反着保存回程数据
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                    {
                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                    }
                                    for (int index = sourcePressureDataDown.Count - 1; index > -1; index--)
                                    {
                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataDown[index]);
                                    }
                                }
                            }
                            // Set points only for AsFoundData, sized from the second result
                            // because the first is absent.
                            for (int cycle = 0; cycle < foundResultInDevice.Repeats; cycle++)
                            {
                                sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                for (int i = 0; i < foundResultInDevice.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo point = new CalibrationPointInfo();
                                    point.SequenceNumber = i + 1;
                                    point.Unit = dialPressureGaugeInDevice.InputInfo.Unit.Name;
                                    double setPointValue = floatToDouble(foundResultInDevice.CalPoints[i]);

                                    point.SetPoint = setPointValue;// 输入压力设定值
                                    if (!isUpDown)
                                    {
                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                        pressurePointData1.SequenceNumber = i + 1;
                                        pressurePointData2.SequenceNumber = 2 * foundResultInDevice.CalPoints.Length - i;
                                        pressurePointData1.CycleIndex = cycle + 1;
                                        pressurePointData2.CycleIndex = cycle + 1;

                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值
                                        sourcePressureDataUp.Add(pressurePointData1);
                                        sourcePressureDataDown.Add(pressurePointData2);
                                    }
                                    else
                                    {
                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                        pressurePointData1.SequenceNumber = i + 1;
                                        pressurePointData2.SequenceNumber = 2 * foundResultInDevice.CalPoints.Length - i;
                                        pressurePointData1.CycleIndex = cycle + 1;
                                        pressurePointData2.CycleIndex = cycle + 1;

                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值
                                        sourcePressureDataUp.Add(pressurePointData1);
                                        sourcePressureDataDown.Add(pressurePointData2);
                                    }
                                }
                                if (isUpDown && calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                                {
                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                    {
                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                    }
                                }
                                else
                                {
                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                    {
                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                    }
                                    for (int index = sourcePressureDataDown.Count - 1; index > -1; index--)
                                    {
                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(sourcePressureDataDown[index]);
                                    }
                                }
                            }
                            calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                            calibrationRecord.AsFoundData.Calculate();
                            calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                            calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                            calibrationRecord.AsLeftData.Calculate();
                            // AsFoundData holds no readings here, and AsLeftData, calculated last,
                            // gives CalibrationResult from the second result's readings.
                            calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                            CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                            recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                            ImportTaskCount += 1;
                        }


                    }
                    else
                    {
                        //基础信息的选择
                        calibrationRecord.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo();
                        // Precision type 100110, as in mode false.
                        calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100110).FirstOrDefault();
                        calibrationRecord.UUTInfo.UUTClassification = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(100);
                        calibrationRecord.UUTInfo.UUTName = dialPressureGaugeInDevice.DeviceName;
                        calibrationRecord.UUTInfo.FactoryNo = dialPressureGaugeInDevice.SN;
                        // SubUUTType takes the first sub-type, so an empty list throws into the
                        // catch.
                        calibrationRecord.UUTInfo.SubUUTType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList[0];

                        double LRV = floatToDouble(dialPressureGaugeInDevice.InputInfo.LRV);
                        // Resolution just below is rounded with RoundDouble45 to 7 digits, as in
                        // the dial branch of this mode.
                        double URV = floatToDouble(dialPressureGaugeInDevice.InputInfo.URV);
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range = new PressureRange(LRV, URV, dialPressureGaugeInDevice.InputInfo.Unit.Name);
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Resolution = Cal2.Util.DecimalDigitsRound.RoundDouble45(dialPressureGaugeInDevice.ScaleDivision, 7);
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                        switch (dialPressureGaugeInDevice.InputInfo.PressureType)
                        {
                            case PressureType.Absolute:
                                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.A;
                                break;
                            case PressureType.Differential:
                                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.D;
                                break;
                            case PressureType.Gauge:
                                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.G;
                                break;
                            default:
                                break;
                        }
                        ///四个项目模板选择
                        calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                        var mlist = new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>();
                        mlist.Add(calibrationRecord.UUTConfiguration);
                        CalibrationItemHelper.Init(mlist);
                        mlist = new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>();
                        mlist.Add(calibrationRecord.UUTConfiguration);
                        GlobalParamDAO.LoadCalibrationItemsSetting(mlist);
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                        // As elsewhere, only JJG profiles set TappedChanges, here from the
                        // combined isTapping.
                        if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                        {
                            if (isTapping)
                                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                                {
                                    t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                                    return true;
                                });
                            else
                                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                                {
                                    t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                    return true;
                                });
                        }
                        //服务状态的精度设置
                        //仪表测试精度
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy = new PressureAccuracy();

                        if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                            (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                        else
                        {
                            (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type = AccuracyType.FullSpan;
                        }
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent = Cal2.Util.DecimalDigitsRound.RoundDouble45(dialPressureGaugeInDevice.AccuracyFS, 7);//精度
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.ToString();
                        try
                        {
                            var usedAccuracy = (GlobalParam.Instance.PrecisionPressureGauge.Accuracy).AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                        }
                        catch
                        {
                            (GlobalParam.Instance.PrecisionPressureGauge.Accuracy).CustomAccuracyList.Add((calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent);
                            // The value is written under the PrecisionPressureGauge key, as in
                            // mode false.
                            SystemSetDAO accountDAO = new SystemSetDAO("", "CalSettings");
                            accountDAO.SetValue("", "CalSettings", "CustomAccuracyList", "PrecisionPressureGauge", GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));
                            accountDAO.Save();
                        }
                        //流水号的生成
                        if (!UserPluginProfile.EnabledGetRecordNo)
                        {
                            var serialNumber = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                            if (serialNumber != null)
                                calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + serialNumber.CurrentSerialNumberString;
                            else
                                calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + taskSelect.TaskInstrument.Name;
                        }
                        else
                        {
                            calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
                        }
                        calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.PrecisionPressureGauge.CalIntervalValue;
                        calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.PrecisionPressureGauge.CalIntervalDateTypeID;
                        calibrationRecord.CalibrationInfo.CalIntervalTypes = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();
                        calibrationRecord.CalibrationInfo.Remark = dialPressureGaugeInDevice.Notes;
                        if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                        {
                            calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                            calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                            calibrationRecord.CalibrationInfo.IndustryNormList = new System.Collections.ObjectModel.ObservableCollection<SerializableIndustryNorm>();
                            foreach (var industryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                            {
                                var serializableIndustryNorm = new SerializableIndustryNorm(industryNorm);
                                calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                            }
                        }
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
                        // The first result leads here as in the dial branch, with the second
                        // result filling AsLeftData readings only when present.
                        if (astmResultExit == true && foundResultExit == true || astmResultExit == true && foundResultExit == false)
                        {
                            //使用Astm中的参数 显示在左边
                            calibrationRecord.CalibrationInfo.CalibrationDate = astmResultInDevice.ExecuteDateTime;
                            // DueDate comes from the first result's date, as in the dial branch of
                            // this mode.
                            calibrationRecord.CalibrationInfo.DueDate = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, (int)calibrationRecord.CalibrationInfo.CalIntervalValue, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                            calibrationRecord.CalibrationInfo.Temperature = astmResultInDevice.Temperature.ToString();
                            calibrationRecord.CalibrationInfo.Humidity = astmResultInDevice.Humidity.ToString();
                            //校准数据
                            //基本测试数据
                            var baseProfile = new PressureCalibrationProfile();
                            baseProfile.Range = (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range;
                            baseProfile.IsTapping = isTapping;
                            baseProfile.SetPointNumber = astmResultInDevice.CalPoints.Length;//校准点数
                            baseProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                            for (int index = 0; index < astmResultInDevice.CalPoints.Length; index++)
                            {
                                CalibrationPointInfo point = new CalibrationPointInfo(Cal2.Util.DecimalDigitsRound.RoundDouble45(astmResultInDevice.CalPoints[index], 7));
                                point.SequenceNumber = index + 1;
                                baseProfile.Points.Add(point);
                            }
                            baseProfile.Cycles = astmResultInDevice.Repeats;//循环数
                            calibrationRecord.AsFoundData = new PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo, baseProfile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                            calibrationRecord.AsLeftData = new PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo, baseProfile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                            var sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                            var sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                            //1.生成以左结果显示的值
                            for (int cycle = 0; cycle < astmResultInDevice.Repeats; cycle++)
                            {
                                sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                var processData = astmResultInDevice.ProcessDatas[cycle] as DITappingTestProcessData;
                                var dataInProcess = astmResultInDevice.ProcessDatas[cycle];
                                for (int i = 0; i < astmResultInDevice.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo point = new CalibrationPointInfo();
                                    point.SequenceNumber = i + 1;
                                    point.Unit = dialPressureGaugeInDevice.InputInfo.Unit.Name;
                                    double setPointValue = floatToDouble(astmResultInDevice.CalPoints[i]);
                                    point.SetPoint = setPointValue;// 输入压力设定值
                                    //2、生成带回程压力数据的循环数据
                                    if (!isUpDown)
                                    {
                                        // The first result's readings go to AsFoundData.
                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                        pressurePointData1.SequenceNumber = i + 1;
                                        pressurePointData2.SequenceNumber = 2 * astmResultInDevice.CalPoints.Length - i;
                                        pressurePointData1.CycleIndex = cycle + 1;
                                        pressurePointData2.CycleIndex = cycle + 1;

                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                        pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                        pressurePointData2.RefValue = dataInProcess.InputDownDatas[i];

                                        pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                        pressurePointData2.TappedUUTValue = dataInProcess.OutputDownDatas[i];
                                        if (isTapping)
                                        {
                                            pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                            pressurePointData2.NotTappedUUTValue = processData.OutputDownNotTappedDatas[i];
                                        }

                                        sourcePressureDataUp.Add(pressurePointData1);
                                        sourcePressureDataDown.Add(pressurePointData2);

                                    }
                                    else
                                    {

                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                        pressurePointData1.SequenceNumber = i + 1;
                                        pressurePointData2.SequenceNumber = 2 * astmResultInDevice.CalPoints.Length - i;
                                        pressurePointData1.CycleIndex = cycle + 1;
                                        pressurePointData2.CycleIndex = cycle + 1;

                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                        pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                        pressurePointData2.RefValue = pressurePointData1.RefValue;

                                        pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                        pressurePointData2.TappedUUTValue = pressurePointData1.TappedUUTValue;
                                        if (isTapping)
                                        {
                                            pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                            pressurePointData2.NotTappedUUTValue = pressurePointData1.NotTappedUUTValue;
                                        }

                                        sourcePressureDataUp.Add(pressurePointData1);
                                        sourcePressureDataDown.Add(pressurePointData2);

                                    }


                                }
                                // OneWay needs one-way data and an ISO17025 profile together. Any
                                // other combination stores both passes.
                                if (isUpDown && calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                                {
                                    //如果是单向的数据还需保存这些数据点
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                    {
                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                    }
                                }
                                else
                                {
                                    //如果是来回的数据，还需要反着保存回程数据
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                    {
                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                    }
                                    for (int index = sourcePressureDataDown.Count - 1; index > -1; index--)
                                    {
                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataDown[index]);
                                    }
                                }
                            }
                            //3.生成以右结果显示的值
                            for (int cycle = 0; cycle < astmResultInDevice.Repeats; cycle++)
                            {
                                sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                // The placeholders are replaced only when the second result
                                // exists. Otherwise AsLeftData gets set points without readings.
                                var processData = new DITappingTestProcessData();
                                var dataInProcess = new DITestProcessData();
                                // The placeholders are replaced only when the second result
                                // exists. With the first result alone they are never read, since
                                // every reading below checks foundResultExit.
                                if (foundResultExit)
                                {
                                    // foundTapping was judged on cycle 0 only, so a non-tapping
                                    // later cycle leaves processData null and throws into the
                                    // catch when isTapping is set.
                                    processData = foundResultInDevice.ProcessDatas[cycle] as DITappingTestProcessData;
                                    dataInProcess = foundResultInDevice.ProcessDatas[cycle];
                                }
                                for (int i = 0; i < astmResultInDevice.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo point = new CalibrationPointInfo();
                                    point.SequenceNumber = i + 1;
                                    point.Unit = dialPressureGaugeInDevice.InputInfo.Unit.Name;
                                    double setPointValue = floatToDouble(astmResultInDevice.CalPoints[i]);
                                    point.SetPoint = setPointValue;// 输入压力设定值
                                    //2、生成带回程压力数据的循环数据
                                    if (!isUpDown)
                                    {
                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                        pressurePointData1.SequenceNumber = i + 1;
                                        pressurePointData2.SequenceNumber = 2 * astmResultInDevice.CalPoints.Length - i;
                                        pressurePointData1.CycleIndex = cycle + 1;
                                        pressurePointData2.CycleIndex = cycle + 1;

                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值
                                        if (foundResultExit)
                                        {
                                            pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                            pressurePointData2.RefValue = dataInProcess.InputDownDatas[i];

                                            pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                            pressurePointData2.TappedUUTValue = dataInProcess.OutputDownDatas[i];
                                            if (isTapping)
                                            {
                                                pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                                pressurePointData2.NotTappedUUTValue = processData.OutputDownNotTappedDatas[i];
                                            }
                                        }

                                        sourcePressureDataUp.Add(pressurePointData1);
                                        sourcePressureDataDown.Add(pressurePointData2);

                                    }
                                    else
                                    {

                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                        pressurePointData1.SequenceNumber = i + 1;
                                        pressurePointData2.SequenceNumber = 2 * astmResultInDevice.CalPoints.Length - i;
                                        pressurePointData1.CycleIndex = cycle + 1;
                                        pressurePointData2.CycleIndex = cycle + 1;

                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值
                                        if (foundResultExit)
                                        {
                                            pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                            pressurePointData2.RefValue = pressurePointData1.RefValue;

                                            pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                            pressurePointData2.TappedUUTValue = pressurePointData1.TappedUUTValue;
                                            if (isTapping)
                                            {
                                                pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                                pressurePointData2.NotTappedUUTValue = pressurePointData1.NotTappedUUTValue;
                                            }
                                        }

                                        sourcePressureDataUp.Add(pressurePointData1);
                                        sourcePressureDataDown.Add(pressurePointData2);

                                    }


                                }
                                if (isUpDown && calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                                {
                                    //如果是单向的数据还需保存这些数据点
                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                    {
                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                    }
                                }
                                else
                                {
                                    //如果是来回的数据，还需要反着保存回程数据
                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                    {
                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                    }
                                    for (int index = sourcePressureDataDown.Count - 1; index > -1; index--)
                                    {
                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataDown[index]);
                                    }
                                }
                            }

                            // AsLeftData is calculated last, so its TestResult is the one saved.
                            calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                            calibrationRecord.AsFoundData.Calculate();
                            calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                            calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                            calibrationRecord.AsLeftData.Calculate();
                            // With only the first result, AsLeftData is an empty set, yet its
                            // TestResult is what CalibrationResult keeps.
                            calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                            CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                            recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);

                            ImportTaskCount += 1;
                        }
                        else
                        {

                            //将ASTM, 的值显示在左边，将found的值显示在右边
                            calibrationRecord.CalibrationInfo.CalibrationDate = foundResultInDevice.ExecuteDateTime;
                            // Only the second result exists here. Its readings go to AsLeftData,
                            // and AsFoundData gets set points only.
                            calibrationRecord.CalibrationInfo.DueDate = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, (int)calibrationRecord.CalibrationInfo.CalIntervalValue, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                            // The environment values come from the second result, the only one
                            // present.
                            calibrationRecord.CalibrationInfo.Temperature = foundResultInDevice.Temperature.ToString();
                            calibrationRecord.CalibrationInfo.Humidity = foundResultInDevice.Humidity.ToString();
                            //校准数据
                            //基本测试数据
                            var baseProfile = new PressureCalibrationProfile();
                            baseProfile.Range = (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range;
                            baseProfile.IsTapping = isTapping;
                            baseProfile.SetPointNumber = foundResultInDevice.CalPoints.Length;//校准点数
                            baseProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                            for (int index = 0; index < foundResultInDevice.CalPoints.Length; index++)
                            {
                                CalibrationPointInfo point = new CalibrationPointInfo(Cal2.Util.DecimalDigitsRound.RoundDouble45(foundResultInDevice.CalPoints[index], 7));
                                point.SequenceNumber = index + 1;
                                baseProfile.Points.Add(point);
                            }
                            baseProfile.Cycles = foundResultInDevice.Repeats;//循环数

                            calibrationRecord.AsFoundData = new PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo, baseProfile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                            calibrationRecord.AsLeftData = new PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo, baseProfile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                            var sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                            var sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                            // Readings fill AsLeftData, the slot the second result always takes.
                            for (int cycle = 0; cycle < foundResultInDevice.Repeats; cycle++)
                            {
                                sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                var processData = foundResultInDevice.ProcessDatas[cycle] as DITappingTestProcessData;
                                var dataInProcess = foundResultInDevice.ProcessDatas[cycle];
                                for (int i = 0; i < foundResultInDevice.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo point = new CalibrationPointInfo();
                                    point.SequenceNumber = i + 1;
                                    point.Unit = dialPressureGaugeInDevice.InputInfo.Unit.Name;
                                    double setPointValue = floatToDouble(foundResultInDevice.CalPoints[i]);

                                    point.SetPoint = setPointValue;// 输入压力设定值
                                    //2、生成带回程压力数据的循环数据
                                    if (!isUpDown)
                                    {
                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                        pressurePointData1.SequenceNumber = i + 1;
                                        pressurePointData2.SequenceNumber = 2 * foundResultInDevice.CalPoints.Length - i;
                                        pressurePointData1.CycleIndex = cycle + 1;
                                        pressurePointData2.CycleIndex = cycle + 1;

                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                        pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                        pressurePointData2.RefValue = dataInProcess.InputDownDatas[i];

                                        pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                        pressurePointData2.TappedUUTValue = dataInProcess.OutputDownDatas[i];

                                        if (isTapping)
                                        {
                                            pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                            pressurePointData2.NotTappedUUTValue = processData.OutputDownNotTappedDatas[i];
                                        }

                                        sourcePressureDataUp.Add(pressurePointData1);
                                        sourcePressureDataDown.Add(pressurePointData2);
                                        // This is overwritten after the loop by the DivisionMethod
                                        // block below.
                                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                                    }
                                    else
                                    {

                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                        pressurePointData1.SequenceNumber = i + 1;
                                        pressurePointData2.SequenceNumber = 2 * foundResultInDevice.CalPoints.Length - i;
                                        pressurePointData1.CycleIndex = cycle + 1;
                                        pressurePointData2.CycleIndex = cycle + 1;

                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值


                                        pressurePointData1.RefValue = dataInProcess.InputUpDatas[i];
                                        pressurePointData2.RefValue = pressurePointData1.RefValue;

                                        pressurePointData1.TappedUUTValue = dataInProcess.OutputUpDatas[i];
                                        pressurePointData2.TappedUUTValue = pressurePointData1.TappedUUTValue;
                                        if (isTapping)
                                        {
                                            pressurePointData1.NotTappedUUTValue = processData.OutputUpNotTappedDatas[i];
                                            pressurePointData2.NotTappedUUTValue = pressurePointData1.NotTappedUUTValue;
                                        }


                                        sourcePressureDataUp.Add(pressurePointData1);
                                        sourcePressureDataDown.Add(pressurePointData2);

                                    }


                                }
                                if (isUpDown && calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                                {
                                    //如果是单向的数据还需保存这些数据点
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                    {
                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                    }
                                }
                                else
                                {
                                    //如果是来回的数据，还需要反着保存回程数据
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                    {
                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                    }
                                    for (int index = sourcePressureDataDown.Count - 1; index > -1; index--)
                                    {
                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataDown[index]);
                                    }
                                }
                            }
                            // Set points only for AsFoundData, sized from the second result.
                            for (int cycle = 0; cycle < foundResultInDevice.Repeats; cycle++)
                            {
                                sourcePressureDataUp = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                sourcePressureDataDown = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointData>();
                                for (int i = 0; i < foundResultInDevice.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo point = new CalibrationPointInfo();
                                    point.SequenceNumber = i + 1;
                                    point.Unit = dialPressureGaugeInDevice.InputInfo.Unit.Name;
                                    double setPointValue = floatToDouble(foundResultInDevice.CalPoints[i]);

                                    point.SetPoint = setPointValue;// 输入压力设定值
                                    if (!isUpDown)
                                    {
                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                        pressurePointData1.SequenceNumber = i + 1;
                                        pressurePointData2.SequenceNumber = 2 * foundResultInDevice.CalPoints.Length - i;
                                        pressurePointData1.CycleIndex = cycle + 1;
                                        pressurePointData2.CycleIndex = cycle + 1;

                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值
                                        sourcePressureDataUp.Add(pressurePointData1);
                                        sourcePressureDataDown.Add(pressurePointData2);
                                    }
                                    else
                                    {
                                        DialPressureGaugeSetPointData pressurePointData1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                        DialPressureGaugeSetPointData pressurePointData2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                        pressurePointData1.SequenceNumber = i + 1;
                                        pressurePointData2.SequenceNumber = 2 * foundResultInDevice.CalPoints.Length - i;
                                        pressurePointData1.CycleIndex = cycle + 1;
                                        pressurePointData2.CycleIndex = cycle + 1;

                                        pressurePointData1.CalibrationPoint = point;// 输入压力设定值
                                        pressurePointData2.CalibrationPoint = point;// 输入压力设定值
                                        sourcePressureDataUp.Add(pressurePointData1);
                                        sourcePressureDataDown.Add(pressurePointData2);
                                    }
                                }
                                if (isUpDown && calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                                {
                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                    {
                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                    }
                                }
                                else
                                {
                                    for (int index = 0; index < sourcePressureDataUp.Count; index++)
                                    {
                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataUp[index]);
                                    }
                                    for (int index = sourcePressureDataDown.Count - 1; index > -1; index--)
                                    {
                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourcePressureDataDown[index]);
                                    }
                                }
                            }
                            calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                            // Both sets are calculated, the empty AsFoundData first and the second
                            // result's AsLeftData last.
                            calibrationRecord.AsFoundData.Calculate();
                            calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                            calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                            calibrationRecord.AsLeftData.Calculate();
                            calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                            CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                            recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                            // Mode true saves at most one record per call, so ImportTaskCount
                            // rises by at most one here.
                            ImportTaskCount += 1;
                        }


                    }
                }
                /**以上是对比任务的操作模式**/
            }
            catch (Exception ex)
            {
                // The message names only the task instrument. Nothing is rethrown, so recordNos
                // and ImportTaskCount keep whatever was added before the failure.
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                // Both strings come from LanguageHelper keys and are built before the dispatch, so
                // the lambda only shows them.
                string message = string.Format("{0} {1}", taskSelect.TaskInstrument.Name, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(info, message);
                });
                // The exception details go only to the log, while the user sees the generic
                // message.
                Cal2Logger.Instance.Exception(ex);
            }

        }
    }
}
