/*
 * Turns the test results held by one scanned pressure-gauge task into saved calibration records.
 * ImportDialData reads the task's results once. It then chooses a dial or a precision gauge record
 * from the instrument's accuracy and fills the shared record fields: UUT info, profile, accuracy,
 * record number, interval, norms, dates and environment. Next it builds per-cycle set-point data
 * for the as-found and as-left data, calculates them, saves the record and appends its number to
 * recordNos. All of this works on the calibrationRecord member and on view-model state such as
 * uutTypeList, IsNotSearchUUT and ImportTaskCount.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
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
using Cal2.Metro.Controls;
using Cal2.MetrologyBase;
using Cal2.Util;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.HPCTask;
using Cal2.Wpf.Modules.Calibrator.Views.HPCTaskImportAssistant;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Builds calibration records from the selected results of one scanned task and saves them.
        /// When mode is false, each selected entry in ResultList becomes its own record. When mode
        /// is true, the first selected entry of FoundResultList (the up result) and of
        /// LeftResultList (the decrease result) are combined into one record. The RecordNo of each
        /// saved record is appended to recordNos as "[no]  ". Any exception is logged and shown to
        /// the user, and IsTaskResultImported is set to false.
        /// </summary>
        void ImportDialData(ScanedTask taskSelect, LabDevice lab, bool mode, ref string recordNos)
        {
            // Everything below runs inside this one try. A failure in any step ends the whole
            // import in the catch at the bottom, not just the current result. That includes a
            // device read, a type lookup, a settings save, or an index past the end of a reading
            // array. Nothing here undoes records that were already saved, and their numbers stay
            // in recordNos because recordNos is passed by ref and is appended after each save.
            try
            {
                DIInstrumentPressure instrument = null;
                // The instrument comes straight from the scanned task. It is the only source of
                // device name, serial number, range, scale division, accuracy and notes for every
                // record built below, whichever mode is used.
                instrument = taskSelect.TaskInstrument;
                // Without an instrument there is no gauge data to build a record from, so nothing
                // is imported.
                if (instrument == null)
                {
                    return;
                }
                // The code below reads diDial's members without checking it for null. The task
                // instrument is therefore expected to be a DIInstrumentPressureDialGauge, not just
                // any DIInstrumentPressure. The same cast is repeated later when the point unit
                // and the record-number fallback are read from taskSelect.TaskInstrument.
                DIInstrumentPressureDialGauge diDial = instrument as DIInstrumentPressureDialGauge;
                // The three result holders start as empty objects, not null. In paired mode,
                // tempUpDownTestResultInfo and decreaseTestResultInfo keep these empty objects
                // when nothing is selected in their list, and the standard-info fallback further
                // down reads them in that state. notTappedTestResultInfo is only used in
                // independent mode, where it is replaced for every result.
                DITestResultInfo tempUpDownTestResultInfo = new DITestResultInfo();
                DITestResultInfo decreaseTestResultInfo = new DITestResultInfo();
                DITestResultInfo notTappedTestResultInfo = new DITestResultInfo();
                // The results are read from the device only once per task. Later imports reuse
                // what IsHaveReadTask marks as already read.
                if (!taskSelect.IsHaveReadTask)
                {
                    readTask(taskSelect);
                }

                // isSingle marks one-way data, that is an up pass without a matching down pass.
                // isTapping marks data that carries readings taken before tapping. Every set-point
                // loop below branches on both. One-way adds only increase entries, two-way adds
                // increase and decrease entries, and isTapping decides where NotTappedUUTValue is
                // read from.
                bool isSingle = false;
                bool isTapping = false;
                // Independent mode: every selected result is a complete record on its own.
                if (!mode)
                {
                    // An empty ResultList imports nothing. The method then ends without an error,
                    // without a message, and with recordNos and ImportTaskCount unchanged.
                    if (taskSelect.ResultList.Count > 0)
                    {
                        // Each pass rebuilds the single calibrationRecord member and saves it
                        // before moving on. The next pass starts again from InliCommonRecord, so
                        // no record object is shared between two saved results. A result that
                        // stops early in a return, however, also stops all later passes.
                        foreach (TaskResultInfo item in taskSelect.ResultList)
                        {
                            // The per-result state is reset so that flags from the previous result
                            // cannot leak into this one.
                            notTappedTestResultInfo = new DITestResultInfo();
                            isSingle = false;
                            isTapping = false;
                            // The common record fields are initialised before the selection check,
                            // so this runs for unselected items too.
                            InliCommonRecord(lab, item);

                            // Unselected results stop here, after InliCommonRecord has run for
                            // them. They add nothing to recordNos or ImportTaskCount and do not
                            // touch InitCDPModuleInfo.
                            if (item.IsSelected)
                            {
                                // GetTaskAResult looks up the full result by the instance Id. A
                                // null answer leads to the return below, which shows no message,
                                // logs nothing and leaves IsTaskResultImported as it was. Records
                                // saved for earlier results in the list stay saved.
                                notTappedTestResultInfo = GetTaskAResult(item.TaskResultInstance.Id);
                                if (notTappedTestResultInfo == null)
                                {
                                    // This return leaves the whole method, so the results after
                                    // this one in the list are not imported either.
                                    return;
                                }
                                ////判断是否为单向
                                if (notTappedTestResultInfo.ProcessDatas[0].InputUpDatas != null && notTappedTestResultInfo.ProcessDatas[0].InputDownDatas != null && notTappedTestResultInfo.ProcessDatas[0].InputDownDatas.Length == notTappedTestResultInfo.ProcessDatas[0].InputUpDatas.Length)
                                {
                                    // Two-way data needs both input arrays in the first cycle, and
                                    // they must have equal length. Example: 6 up and 6 down
                                    // readings give isSingle false. A null down array, or 6 up
                                    // with 5 down, gives isSingle true. Only ProcessDatas[0] is
                                    // examined, so every later cycle is read with the shape of the
                                    // first one.
                                    isSingle = false;
                                }
                                else
                                {
                                    isSingle = true;
                                }

                                // The as cast gives null for a plain DITestProcessData, so a
                                // result without tapping readings leaves isTapping false without
                                // an exception. Like the one-way test, this looks only at the
                                // first cycle, and the flag then applies to every cycle read
                                // below.
                                DITappingTestProcessData tappingTestProcessData = notTappedTestResultInfo.ProcessDatas[0] as DITappingTestProcessData;
                                // Only a tapping process data carries the readings taken before
                                // tapping. The test needs both not-tapped arrays to be present.
                                if (tappingTestProcessData != null)
                                {
                                    // The length check is on the tapped output arrays, not on the
                                    // not-tapped ones.
                                    if (tappingTestProcessData.OutputUpNotTappedDatas != null && tappingTestProcessData.OutputDownNotTappedDatas != null && tappingTestProcessData.OutputDownDatas.Length == tappingTestProcessData.OutputUpDatas.Length)
                                    {
                                        // Example: a tapping cycle that has both not-tapped arrays
                                        // and 5 tapped up and 5 tapped down outputs sets
                                        // isTapping. The same cycle with 5 up and 4 down outputs
                                        // leaves it false, and then the tapped outputs are reused
                                        // as the not-tapped readings.
                                        isTapping = true;
                                    }
                                }

                                // The standard info of this result is handed over before any UUT
                                // field is filled. It is handed over again for each selected
                                // result, so the call that precedes a given save always belongs to
                                // the result being saved.
                                InitCDPModuleInfo(notTappedTestResultInfo.InputStandardInfos);
                                // An accuracy of 1 %FS or coarser, or company code 200, is
                                // recorded as a dial gauge (type 100100). Everything else becomes
                                // a precision gauge (type 100110).
                                if (diDial.AccuracyFS >= 1 || (int)ACalProductInfo.Company == 200)
                                {
                                    // A new DialPressureGaugeInfo replaces whatever UUTInfo the
                                    // record held before, so every UUT field from here on is set
                                    // on this fresh object. All later casts to
                                    // DialPressureGaugeInfo in this branch depend on this
                                    // assignment.
                                    calibrationRecord.UUTInfo = new DialPressureGaugeInfo();
                                    // FirstOrDefault gives null when uutTypeList has no 100100
                                    // entry. The profile lookup below then gets a null type.
                                    calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE).FirstOrDefault();
                                    calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                                    // Name and id come from the device description read with the
                                    // task. The factory number comes from one of two sources
                                    // below: either diDial.SN directly, or GetUUTDetailInfo with
                                    // that serial number.
                                    calibrationRecord.UUTInfo.UUTName = diDial.DeviceName;
                                    calibrationRecord.UUTInfo.UUTID = diDial.Id.ToString("N");
                                    // uut stays null unless GetUUTDetailInfo assigns it through
                                    // its ref parameter. A null uut later makes the calibration
                                    // interval fall back to the period table for the UUT type.
                                    UUT uut = null;
                                    // With IsNotSearchUUT only the serial number is copied.
                                    // Otherwise GetUUTDetailInfo may fill uut, whose interval is
                                    // preferred further down.
                                    if (IsNotSearchUUT)
                                    {
                                        calibrationRecord.UUTInfo.FactoryNo = diDial.SN;
                                    }
                                    else
                                    {
                                        // GetUUTDetailInfo receives the record itself and the
                                        // serial number, so it can write UUT fields into
                                        // calibrationRecord as well as hand back a UUT through
                                        // uut.
                                        GetUUTDetailInfo(calibrationRecord, diDial.SN, ref uut);
                                    }
                                    calibrationRecord.UUTInfo.InstallLocation = diDial.Location;
                                    // LRV becomes the range minimum and URV the maximum, both
                                    // converted with floatToDouble. Example: LRV 0 and URV 1.6
                                    // with a unit named "MPa" give a PressureRange from 0 to 1.6
                                    // in that unit, which is also the range given to the profile
                                    // further down.
                                    double min = floatToDouble(diDial.InputInfo.LRV);
                                    double max = floatToDouble(diDial.InputInfo.URV);
                                    double division = floatToDouble(diDial.ScaleDivision);
                                    // This overwrites the value from the line above, so the
                                    // resolution is ScaleDivision rounded to 6 decimals. Example:
                                    // 0.0200000003 becomes 0.02.
                                    division = DecimalDigitsRound.RoundDouble45(diDial.ScaleDivision, 6);
                                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range = new PressureRange(min, max, diDial.InputInfo.Unit.Name);
                                    // A range whose unit could not be resolved ends the import
                                    // here, before any record is saved.
                                    if ((calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range.Unit == null) return;
                                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Resolution = division;
                                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                                    // Pressure types other than these three leave SensorType at
                                    // its default.
                                    switch (diDial.InputInfo.PressureType)
                                    {
                                        case Selbera.Comm.Data.Common.PressureType.Absolute: (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.A; break;
                                        case Selbera.Comm.Data.Common.PressureType.Differential: (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.D; break;
                                        case Selbera.Comm.Data.Common.PressureType.Gauge: (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.G; break;
                                    }
                                    // The default profile is cloned into a one-item list because
                                    // both helpers below work on collections. Init has to run
                                    // before the stored item settings are loaded over it.
                                    calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                                    // Two lists are built around the same configuration object.
                                    // The first goes to CalibrationItemHelper.Init and the second
                                    // to GlobalParamDAO.LoadCalibrationItemsSetting. Because both
                                    // lists hold that one object, the settings loader works on the
                                    // configuration as Init left it.
                                    ObservableCollection<UUTConfiguration> uutConfigList = new ObservableCollection<UUTConfiguration>();
                                    uutConfigList.Add(calibrationRecord.UUTConfiguration);
                                    CalibrationItemHelper.Init(uutConfigList);
                                    uutConfigList = new ObservableCollection<UUTConfiguration>();
                                    uutConfigList.Add(calibrationRecord.UUTConfiguration);
                                    GlobalParamDAO.LoadCalibrationItemsSetting(uutConfigList);
                                    // The record's CalibrationItemConfig is assigned the
                                    // configuration's own CalibrationItemList. Changing the
                                    // TappedChanges item below therefore changes the entry that
                                    // both the record and its configuration point to.
                                    calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                                    // Only JJG configurations touch the TappedChanges item. Under
                                    // any other standard its SelectedStatus stays as loaded from
                                    // the stored settings, whatever isTapping says.
                                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                                    {
                                        // All() is used only to apply the assignment to every
                                        // "TappedChanges" item. The lambda returns true so that no
                                        // item is skipped. The item is included only when tapping
                                        // readings exist.
                                        if (isTapping)
                                            calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = Cal2.DomainModel.TestConfiguration.CalibrationItemConfig.JoinCalibration; return true; });
                                        else
                                            calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = Cal2.DomainModel.TestConfiguration.CalibrationItemConfig.NeverCalibration; return true; });
                                    }

                                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy = new PressureAccuracy();
                                    // JJG gauges are graded by verification level, and all other
                                    // standards by full-span percent. FSPercent is filled from
                                    // AccuracyFS in both cases and rounded to 7 decimals. Example:
                                    // an AccuracyFS of 1.6 read as 1.60000002 becomes 1.6.
                                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                                    else
                                    {
                                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.Type = AccuracyType.FullSpan;
                                    }
                                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(diDial.AccuracyFS, 7);
                                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.ToString();
                                    // First() throws when FSPercent is not among the standard
                                    // grades (compared within 1e-5). The catch is what registers
                                    // the value as a custom grade.
                                    try
                                    {
                                        double a = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                                    }
                                    catch
                                    {
                                        // The catch takes every exception, not only the one
                                        // First() throws for a missing grade. Any failure while
                                        // comparing against AccuracyList therefore also adds
                                        // FSPercent to the custom list and saves that list.
                                        GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent);
                                        // The custom list is saved as one ":"-joined string under
                                        // CalSettings/CustomAccuracyList/DialPressureGauge.
                                        // Example: 1.6 and 2.5 are stored as "1.6:2.5".
                                        SystemSetDAO systemSetDAO = new SystemSetDAO("", "CalSettings");
                                        systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                                        systemSetDAO.Save();
                                    }
                                    // SetRecordNo runs once the UUT info and accuracy are
                                    // complete. Example for the fallback below: with an empty
                                    // generated number, a RecordNoPrefix of "IMP" and a device
                                    // name of "G7", RecordNo becomes "IMPG7", with no separator
                                    // added.
                                    SetRecordNo(calibrationRecord);
                                    // When no number was generated, the fallback is RecordNoPrefix
                                    // followed by the device name.
                                    if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                                        calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).DeviceName;
                                    // An interval set on the UUT itself wins. Otherwise the period
                                    // table for this UUT type is used.
                                    if (uut != null && uut.CalInterval != null && uut.CalIntervalDateType != null)
                                    {
                                        // The UUT's interval wins only when both the interval and
                                        // its date type are present. One without the other sends
                                        // the lookup to the period table instead.
                                        calibrationRecord.CalibrationInfo.CalIntervalValue = uut.CalInterval;
                                        calibrationRecord.CalibrationInfo.CalIntervalDateType = uut.CalIntervalDateType;
                                    }
                                    else
                                    {
                                        // This local named CalibrationInfo holds a period
                                        // definition and is not calibrationRecord.CalibrationInfo.
                                        // When the table has no entry for the UUT info, both
                                        // interval fields keep their earlier values, and DueDate
                                        // is then computed only if CalIntervalValue already had
                                        // one.
                                        CalibratingPeriodDefinition CalibrationInfo = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                                        if (CalibrationInfo != null)
                                        {
                                            calibrationRecord.CalibrationInfo.CalIntervalValue = CalibrationInfo.Value;
                                            // The date type is stored as its ID. DueDate below is
                                            // computed from CalIntervalValue together with
                                            // CalIntervalDateTypeObject, so the two assignments
                                            // here must happen before it.
                                            calibrationRecord.CalibrationInfo.CalIntervalDateType = CalibrationInfo.DateType.ID;
                                        }
                                    }
                                    // CalIntervalTypes gets the full list of interval date types,
                                    // whichever type was chosen above. Only CalIntervalDateType
                                    // says which one applies.
                                    calibrationRecord.CalibrationInfo.CalIntervalTypes = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();
                                    // The device notes become the record remark unchanged, in both
                                    // gauge kinds and both modes.
                                    calibrationRecord.CalibrationInfo.Remark = diDial.Notes;
                                    // Example: a configuration with norms N1 and N2 gives
                                    // IndustryNormCode and IndustryNormName from N1, and an
                                    // IndustryNormList holding serializable copies of N1 and N2 in
                                    // that order. A null or empty norm collection leaves all three
                                    // fields as they were.
                                    if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                                    {
                                        calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                                        calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                                        calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                                        foreach (IndustryNorm c in calibrationRecord.UUTConfiguration.IndustryNorms)
                                        {
                                            SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(c);
                                            calibrationRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
                                        }
                                    }
                                    // JJG records are verifications, and their JJGCalibrationMode
                                    // follows the global calibration-mode switch. Every other
                                    // standard is recorded as a calibration, with
                                    // JJGCalibrationMode always true.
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

                                    // The calibration date and the environment values come from
                                    // the result's own execution time and readings, not from the
                                    // moment of import. Importing the same result on another day
                                    // therefore gives the same dates.
                                    calibrationRecord.CalibrationInfo.CalibrationDate = notTappedTestResultInfo.ExecuteDateTime;
                                    // The received date is set to one day before the test.
                                    // Example: a test run at 10:00 on day 5 gives 10:00 on day 4.
                                    calibrationRecord.CalibrationInfo.ReceivedDate = notTappedTestResultInfo.ExecuteDateTime.AddDays(-1);
                                    // VerificationDate is cleared explicitly on every imported
                                    // record, in all branches.
                                    calibrationRecord.CalibrationInfo.VerificationDate = null;
                                    calibrationRecord.CalibrationInfo.Temperature = notTappedTestResultInfo.Temperature.ToString();
                                    // The unit comes from the default ambient setting, not from
                                    // the device reading.
                                    calibrationRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                                    calibrationRecord.CalibrationInfo.Humidity = notTappedTestResultInfo.Humidity.ToString();
                                    // The due date is computed only when the UUT or the period
                                    // table gave an interval.
                                    if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                                        calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                                    // One profile instance is passed to both test data objects
                                    // below. Example: 5 cal points and 3 repeats give
                                    // SetPointNumber 5, Cycles 3 and profile points numbered 1 to
                                    // 5, with each point value rounded to 7 decimals.
                                    PressureCalibrationProfile calibrationProfile = new PressureCalibrationProfile();
                                    calibrationProfile.Range = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range;
                                    calibrationProfile.IsTapping = isTapping;
                                    calibrationProfile.SetPointNumber = notTappedTestResultInfo.CalPoints.Length;
                                    calibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                                    // The profile points are rounded to 7 decimals. The set-point
                                    // data below uses the unrounded values.
                                    for (int i = 0; i < notTappedTestResultInfo.CalPoints.Length; i++)
                                    {
                                        CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(notTappedTestResultInfo.CalPoints[i], 7));
                                        calibrationPointTemp.SequenceNumber = i + 1;
                                        calibrationProfile.Points.Add(calibrationPointTemp);
                                    }
                                    calibrationProfile.Cycles = notTappedTestResultInfo.Repeats;
                                    // Both test data objects exist before any set-point entry is
                                    // made, because each DialPressureGaugeSetPointData is
                                    // constructed with the test data it belongs to. They use the
                                    // global dial gauge accuracy settings.
                                    calibrationRecord.AsFoundData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, calibrationProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                                    calibrationRecord.AsLeftData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, calibrationProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                                    // These two lists only carry one cycle's entries from the
                                    // point loop into SourcePressureData. They are replaced at the
                                    // start of every cycle, so nothing from an earlier cycle is
                                    // copied twice.
                                    ObservableCollection<DialPressureGaugeSetPointData> decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                    ObservableCollection<DialPressureGaugeSetPointData> increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                    // In calibration mode, or under ISO17025, both as-found and
                                    // as-left data are built. Otherwise only as-found data is
                                    // filled (see the else branch).
                                    if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                    {
                                        // With sound, the measured readings go to as-left and
                                        // as-found gets set points only. Without sound it is the
                                        // other way round.
                                        if (notTappedTestResultInfo.ResultType == TaskResultTypes.TestWithSound)
                                        {
                                            // ProcessDatas must hold at least Repeats entries, one
                                            // per cycle.
                                            for (int k = 0; k < notTappedTestResultInfo.Repeats; k++)
                                            {
                                                decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                // tempTappingData is null when this cycle's entry is
                                                // plain process data. It is read only when isTapping
                                                // is true, and isTapping was decided from the first
                                                // cycle, so a tapping first cycle means every
                                                // cycle's entry is read as tapping data.
                                                DITappingTestProcessData tempTappingData = notTappedTestResultInfo.ProcessDatas[k] as DITappingTestProcessData;
                                                DITestProcessData tempNotTappedTestResultInfo = notTappedTestResultInfo.ProcessDatas[k];
                                                // One pass per calibration point. Each point gets
                                                // its own CalibrationPointInfo, which the increase
                                                // and decrease entries of that point share.
                                                for (int i = 0; i < notTappedTestResultInfo.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo();
                                                    calibrationPointTemp.SequenceNumber = i + 1;
                                                    // The point unit is the instrument input unit, the
                                                    // same one the range above was built with, so set
                                                    // points and range are expressed in one unit.
                                                    calibrationPointTemp.Unit = (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).InputInfo.Unit.Name;
                                                    double point = floatToDouble(notTappedTestResultInfo.CalPoints[i]);
                                                    calibrationPointTemp.SetPoint = (double)point;
                                                    // isSingle is fixed per result, so every point of
                                                    // every cycle takes the same branch.
                                                    if (!isSingle)
                                                    {
                                                        // DivisionMethod is written here for each point and
                                                        // written again after the point loop. The assignment
                                                        // after the loop is the one that remains.
                                                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                        // Both entries are built for AsLeftData from the
                                                        // same point. They differ only in sequence number
                                                        // and in which reading arrays feed them.
                                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                                        setPointDataIncrease.SequenceNumber = i + 1;
                                                        // The decrease pass is numbered after the increase
                                                        // pass, counting down. Example: with 5 points, the
                                                        // increase readings are 1..5 and the decrease
                                                        // readings are 10..6 for i = 0..4.
                                                        setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                        setPointDataIncrease.CycleIndex = k + 1;
                                                        setPointDataDecrease.CycleIndex = k + 1;
                                                        // DataDigits comes from this cycle's OutputDecimals,
                                                        // so the digit count can differ from one cycle to
                                                        // the next.
                                                        setPointDataIncrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                        setPointDataDecrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                        // Up and down readings are kept separate in two-way
                                                        // mode, so hysteresis is available to Calculate.
                                                        setPointDataIncrease.RefValue = tempNotTappedTestResultInfo.InputUpDatas[i];
                                                        setPointDataDecrease.RefValue = tempNotTappedTestResultInfo.InputDownDatas[i];
                                                        // Reference values are the input readings and tapped
                                                        // values are the output readings at the same index.
                                                        // Example: for point index 2 with input up 0.8 and
                                                        // output up 0.79, the increase entry gets RefValue
                                                        // 0.8 and TappedUUTValue 0.79.
                                                        setPointDataIncrease.TappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                        setPointDataDecrease.TappedUUTValue = tempNotTappedTestResultInfo.OutputDownDatas[i];
                                                        if (isTapping)
                                                        {
                                                            // With tapping, the not-tapped reading comes from
                                                            // the tapping arrays. Without tapping, the tapped
                                                            // reading is reused for it.
                                                            setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                                            setPointDataDecrease.NotTappedUUTValue = tempTappingData.OutputDownNotTappedDatas[i];
                                                        }
                                                        else
                                                        {
                                                            setPointDataIncrease.NotTappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                            setPointDataDecrease.NotTappedUUTValue = tempNotTappedTestResultInfo.OutputDownDatas[i];
                                                        }
                                                        // Both lists are filled in ascending point order.
                                                        // Only when they are copied into SourcePressureData
                                                        // after the loop is the decrease list walked
                                                        // backwards.
                                                        increasedata.Add(setPointDataIncrease);
                                                        decreasedata.Add(setPointDataDecrease);
                                                    }
                                                    else
                                                    {
                                                        // In one-way results only the up arrays are read.
                                                        // Example with 4 points: the increase entries get
                                                        // sequence numbers 1 to 4. The decrease entries
                                                        // built alongside would be numbered 8 down to 5.
                                                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                                        setPointDataIncrease.SequenceNumber = i + 1;
                                                        setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                        setPointDataIncrease.CycleIndex = k + 1;
                                                        setPointDataDecrease.CycleIndex = k + 1;
                                                        setPointDataIncrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                        setPointDataDecrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                        // InputUpDatas and OutputUpDatas must have at least
                                                        // as many entries as CalPoints, because the index
                                                        // runs over the calibration points and not over the
                                                        // readings.
                                                        setPointDataIncrease.RefValue = tempNotTappedTestResultInfo.InputUpDatas[i];
                                                        // In one-way mode the decrease entry only mirrors
                                                        // the increase entry and is never added to any list.
                                                        setPointDataDecrease.RefValue = setPointDataIncrease.RefValue;
                                                        setPointDataIncrease.TappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                        setPointDataDecrease.TappedUUTValue = setPointDataIncrease.TappedUUTValue;
                                                        if (isTapping)
                                                        {
                                                            setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                                            setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                                        }
                                                        else
                                                        {
                                                            setPointDataIncrease.NotTappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                            setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                                        }
                                                        // Only the increase entry reaches a list here, so
                                                        // decreasedata stays empty for one-way results
                                                        // throughout the cycle.
                                                        increasedata.Add(setPointDataIncrease);
                                                    }
                                                }
                                                // Both data sets get the same DivisionMethod, so the
                                                // as-left readings and the as-found set points
                                                // describe one point layout.
                                                if (isSingle)
                                                {
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    // Entries go into AsLeftData in the order they were
                                                    // built. Example with 3 points and 2 cycles: cycle 1
                                                    // appends 1, 2, 3, and cycle 2 appends 1, 2, 3
                                                    // again, this time with CycleIndex 2.
                                                    for (int i = 0; i < increasedata.Count; i++)
                                                    {
                                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                                    }
                                                }
                                                else
                                                {
                                                    // In two-way results, SourcePressureData grows by
                                                    // twice the point count for each cycle. Example: 4
                                                    // points and 2 cycles give 16 entries in AsLeftData.
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    for (int i = 0; i < increasedata.Count; i++)
                                                    {
                                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                                    }
                                                    // The decrease list is added in reverse so that each
                                                    // cycle runs in SequenceNumber order. Example with 3
                                                    // points: 1, 2, 3, 4, 5, 6.
                                                    for (int i = decreasedata.Count - 1; i > -1; i--)
                                                    {
                                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(decreasedata[i]);
                                                    }
                                                }
                                            }

                                            // The other data set gets set points with no readings,
                                            // so both data sets share the same point layout.
                                            for (int k = 0; k < notTappedTestResultInfo.Repeats; k++)
                                            {
                                                // This pass reads no process data, only CalPoints
                                                // and Repeats. It therefore succeeds as long as the
                                                // measured pass before it did.
                                                decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                for (int i = 0; i < notTappedTestResultInfo.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo();
                                                    calibrationPointTemp.SequenceNumber = i + 1;
                                                    calibrationPointTemp.Unit = (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).InputInfo.Unit.Name;
                                                    double point = floatToDouble(notTappedTestResultInfo.CalPoints[i]);
                                                    calibrationPointTemp.SetPoint = (double)point;
                                                    if (!isSingle)
                                                    {
                                                        // These AsFoundData entries get a point, a sequence
                                                        // number and a cycle index, but no RefValue,
                                                        // TappedUUTValue, NotTappedUUTValue or DataDigits.
                                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                        setPointDataIncrease.SequenceNumber = i + 1;
                                                        setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                        setPointDataIncrease.CycleIndex = k + 1;
                                                        setPointDataDecrease.CycleIndex = k + 1;
                                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                        increasedata.Add(setPointDataIncrease);
                                                        decreasedata.Add(setPointDataDecrease);
                                                    }
                                                    else
                                                    {
                                                        // One-way set-point entries: as in the measured
                                                        // pass, only the increase entry is collected,
                                                        // numbered 1 to n for n points.
                                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                        setPointDataIncrease.SequenceNumber = i + 1;
                                                        setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                        setPointDataIncrease.CycleIndex = k + 1;
                                                        setPointDataDecrease.CycleIndex = k + 1;
                                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                        increasedata.Add(setPointDataIncrease);
                                                    }
                                                }
                                                // The DivisionMethod set here matches the one set in
                                                // the measured pass, because isSingle is the same
                                                // for both passes.
                                                if (isSingle)
                                                {
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    for (int i = 0; i < increasedata.Count; i++)
                                                    {
                                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                                    }
                                                }
                                                else
                                                {
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    // After this pass AsFoundData holds as many entries
                                                    // as AsLeftData. That is the point count per cycle
                                                    // for one-way data, or twice the point count for
                                                    // two-way data.
                                                    for (int i = 0; i < increasedata.Count; i++)
                                                    {
                                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                                    }
                                                    for (int i = decreasedata.Count - 1; i > -1; i--)
                                                    {
                                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(decreasedata[i]);
                                                    }
                                                }
                                            }
                                        }
                                        // The result type is checked separately, so a type that is
                                        // neither value fills neither data set, and Calculate runs
                                        // on the empty data.
                                        if (notTappedTestResultInfo.ResultType == TaskResultTypes.TestWithoutSound)
                                        {
                                            // This loop reads ProcessDatas[k] for every cycle, so
                                            // Repeats must not exceed the number of process data
                                            // entries. Here the readings go into AsFoundData.
                                            for (int k = 0; k < notTappedTestResultInfo.Repeats; k++)
                                            {
                                                decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                // As in the sound case, a null tempTappingData is
                                                // harmless unless isTapping is true.
                                                DITappingTestProcessData tempTappingData = notTappedTestResultInfo.ProcessDatas[k] as DITappingTestProcessData;
                                                DITestProcessData tempNotTappedTestResultInfo = notTappedTestResultInfo.ProcessDatas[k];
                                                for (int i = 0; i < notTappedTestResultInfo.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo();
                                                    calibrationPointTemp.SequenceNumber = i + 1;
                                                    calibrationPointTemp.Unit = (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).InputInfo.Unit.Name;
                                                    double point = floatToDouble(notTappedTestResultInfo.CalPoints[i]);
                                                    calibrationPointTemp.SetPoint = (double)point;
                                                    if (!isSingle)
                                                    {
                                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                        setPointDataIncrease.SequenceNumber = i + 1;
                                                        setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                        setPointDataIncrease.CycleIndex = k + 1;
                                                        setPointDataDecrease.CycleIndex = k + 1;
                                                        setPointDataIncrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                        setPointDataDecrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                        // The readings are copied as they come from the
                                                        // process data, with no floatToDouble conversion.
                                                        // The decrease-only paired branch converts them
                                                        // instead.
                                                        setPointDataIncrease.RefValue = tempNotTappedTestResultInfo.InputUpDatas[i];
                                                        setPointDataDecrease.RefValue = tempNotTappedTestResultInfo.InputDownDatas[i];
                                                        setPointDataIncrease.TappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                        setPointDataDecrease.TappedUUTValue = tempNotTappedTestResultInfo.OutputDownDatas[i];
                                                        if (isTapping)
                                                        {
                                                            setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                                            setPointDataDecrease.NotTappedUUTValue = tempTappingData.OutputDownNotTappedDatas[i];
                                                        }
                                                        else
                                                        {
                                                            setPointDataIncrease.NotTappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                            setPointDataDecrease.NotTappedUUTValue = tempNotTappedTestResultInfo.OutputDownDatas[i];
                                                        }
                                                        // Each list holds one cycle. They are recreated at
                                                        // the top of the cycle loop, so entries cannot pile
                                                        // up across cycles.
                                                        increasedata.Add(setPointDataIncrease);
                                                        decreasedata.Add(setPointDataDecrease);
                                                    }
                                                    else
                                                    {
                                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                        setPointDataIncrease.SequenceNumber = i + 1;
                                                        setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                        setPointDataIncrease.CycleIndex = k + 1;
                                                        setPointDataDecrease.CycleIndex = k + 1;
                                                        setPointDataIncrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                        setPointDataDecrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataIncrease.RefValue = tempNotTappedTestResultInfo.InputUpDatas[i];
                                                        setPointDataDecrease.RefValue = setPointDataIncrease.RefValue;
                                                        setPointDataIncrease.TappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                        setPointDataDecrease.TappedUUTValue = setPointDataIncrease.TappedUUTValue;
                                                        if (isTapping)
                                                        {
                                                            setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                                            setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                                        }
                                                        else
                                                        {
                                                            setPointDataIncrease.NotTappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                            setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                                        }
                                                        increasedata.Add(setPointDataIncrease);
                                                    }
                                                }
                                                // With isSingle no decrease entries were ever
                                                // collected, so copying increasedata alone gives the
                                                // complete one-way cycle.
                                                if (isSingle)
                                                {
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    for (int i = 0; i < increasedata.Count; i++)
                                                    {
                                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                                    }
                                                }
                                                else
                                                {
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    for (int i = 0; i < increasedata.Count; i++)
                                                    {
                                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                                    }
                                                    // Example for 3 points in two-way mode: increasedata
                                                    // holds 1, 2, 3 and decreasedata holds 6, 5, 4.
                                                    // Walking decreasedata backwards appends 4, 5, 6.
                                                    for (int i = decreasedata.Count - 1; i > -1; i--)
                                                    {
                                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(decreasedata[i]);
                                                    }
                                                }
                                            }

                                            // Without sound, AsLeftData gets only set points,
                                            // built just like the AsFoundData set points of the
                                            // sound case. It ends with the same number of entries
                                            // as AsFoundData.
                                            for (int k = 0; k < notTappedTestResultInfo.Repeats; k++)
                                            {
                                                decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                for (int i = 0; i < notTappedTestResultInfo.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo();
                                                    calibrationPointTemp.SequenceNumber = i + 1;
                                                    calibrationPointTemp.Unit = (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).InputInfo.Unit.Name;
                                                    double point = floatToDouble(notTappedTestResultInfo.CalPoints[i]);
                                                    calibrationPointTemp.SetPoint = (double)point;
                                                    if (!isSingle)
                                                    {
                                                        // Entries for AsLeftData carry no readings or digit
                                                        // counts, only point, sequence number and cycle.
                                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                                        setPointDataIncrease.SequenceNumber = i + 1;
                                                        setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                        setPointDataIncrease.CycleIndex = k + 1;
                                                        setPointDataDecrease.CycleIndex = k + 1;
                                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                        increasedata.Add(setPointDataIncrease);
                                                        decreasedata.Add(setPointDataDecrease);
                                                    }
                                                    else
                                                    {
                                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                                        setPointDataIncrease.SequenceNumber = i + 1;
                                                        setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                        setPointDataIncrease.CycleIndex = k + 1;
                                                        setPointDataDecrease.CycleIndex = k + 1;
                                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                        increasedata.Add(setPointDataIncrease);
                                                    }
                                                }
                                                // AsFoundData is set before AsLeftData here. Both
                                                // get the same value, so the order has no effect.
                                                if (isSingle)
                                                {
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    for (int i = 0; i < increasedata.Count; i++)
                                                    {
                                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                                    }
                                                }
                                                else
                                                {
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    for (int i = 0; i < increasedata.Count; i++)
                                                    {
                                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                                    }
                                                    for (int i = decreasedata.Count - 1; i > -1; i--)
                                                    {
                                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(decreasedata[i]);
                                                    }
                                                }
                                            }
                                        }

                                        // The as-left verdict overwrites the as-found one, so the
                                        // record carries the as-left result whenever as-left data
                                        // exists.
                                        if (calibrationRecord.AsFoundData != null)
                                        {
                                            // UUTInfo is attached just before Calculate, so the
                                            // calculation sees the finished UUT info, including
                                            // range, resolution, sensor type and accuracy.
                                            calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                                            calibrationRecord.AsFoundData.Calculate();
                                            calibrationRecord.CalibrationInfo.CalibrationResult = (calibrationRecord.AsFoundData).TestResult;
                                        }
                                        if (calibrationRecord.AsLeftData != null)
                                        {
                                            calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                                            // With sound, AsLeftData holds the readings and
                                            // AsFoundData only set points. Without sound it is the
                                            // reverse. In both cases the as-left verdict is the
                                            // one kept on the record.
                                            calibrationRecord.AsLeftData.Calculate();
                                            calibrationRecord.CalibrationInfo.CalibrationResult = (calibrationRecord.AsLeftData).TestResult;
                                        }

                                        // The record and the device go to SaveToDataCenterAndDUT.
                                        // The record number is appended only after the save
                                        // returns, so a failing save adds nothing to recordNos and
                                        // goes to the catch.
                                        SaveToDataCenterAndDUT(calibrationRecord, diDial);
                                        // Example: RecordNo "R-12" appends "[R-12]  " with two
                                        // trailing spaces. Two saved records then give "[R-12]
                                        // [R-13]  ".
                                        recordNos += String.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                                        // ImportTaskCount counts saved records, not tasks. A task
                                        // with three selected results that all import raises it by
                                        // three.
                                        ImportTaskCount++;
                                    }
                                    else
                                    {
                                        // Verification mode: only as-found is filled. AsLeftData
                                        // stays as created and is neither filled nor calculated.
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                        // Every cycle reads ProcessDatas[k] straight into
                                        // AsFoundData. This branch has no set-point-only pass.
                                        for (int k = 0; k < notTappedTestResultInfo.Repeats; k++)
                                        {
                                            decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                            increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                            // tempTappingData may be null for plain process data.
                                            // It is read only when isTapping is true.
                                            DITappingTestProcessData tempTappingData = notTappedTestResultInfo.ProcessDatas[k] as DITappingTestProcessData;
                                            DITestProcessData tempNotTappedTestResultInfo = notTappedTestResultInfo.ProcessDatas[k];
                                            for (int i = 0; i < notTappedTestResultInfo.CalPoints.Length; i++)
                                            {
                                                CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo();
                                                calibrationPointTemp.SequenceNumber = i + 1;
                                                calibrationPointTemp.Unit = (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).InputInfo.Unit.Name;
                                                double point = floatToDouble(notTappedTestResultInfo.CalPoints[i]);
                                                calibrationPointTemp.SetPoint = (double)point;
                                                if (!isSingle)
                                                {
                                                    // Two-way verification entries belong to AsFoundData
                                                    // and carry the full reading set: inputs, tapped
                                                    // outputs and not-tapped outputs for both passes.
                                                    DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                    DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                    setPointDataIncrease.SequenceNumber = i + 1;
                                                    setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                    setPointDataIncrease.CycleIndex = k + 1;
                                                    setPointDataDecrease.CycleIndex = k + 1;
                                                    setPointDataIncrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                    setPointDataDecrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                    setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                    setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                    setPointDataIncrease.RefValue = tempNotTappedTestResultInfo.InputUpDatas[i];
                                                    setPointDataDecrease.RefValue = tempNotTappedTestResultInfo.InputDownDatas[i];
                                                    setPointDataIncrease.TappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                    setPointDataDecrease.TappedUUTValue = tempNotTappedTestResultInfo.OutputDownDatas[i];
                                                    if (isTapping)
                                                    {
                                                        setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                                        setPointDataDecrease.NotTappedUUTValue = tempTappingData.OutputDownNotTappedDatas[i];
                                                    }
                                                    else
                                                    {
                                                        setPointDataIncrease.NotTappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                        setPointDataDecrease.NotTappedUUTValue = tempNotTappedTestResultInfo.OutputDownDatas[i];
                                                    }
                                                    increasedata.Add(setPointDataIncrease);
                                                    decreasedata.Add(setPointDataDecrease);
                                                }
                                                else
                                                {
                                                    // For one-way data this replaces the Symmetric value
                                                    // set before the loop. The assignment after the
                                                    // point loop sets it again.
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                    DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                    setPointDataIncrease.SequenceNumber = i + 1;
                                                    setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                    setPointDataIncrease.CycleIndex = k + 1;
                                                    setPointDataDecrease.CycleIndex = k + 1;
                                                    setPointDataIncrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                    setPointDataDecrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                    setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                    setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                    setPointDataIncrease.RefValue = tempNotTappedTestResultInfo.InputUpDatas[i];
                                                    setPointDataDecrease.RefValue = setPointDataIncrease.RefValue;
                                                    setPointDataIncrease.TappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                    setPointDataDecrease.TappedUUTValue = setPointDataIncrease.TappedUUTValue;
                                                    if (isTapping)
                                                    {
                                                        setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                                        setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                                    }
                                                    else
                                                    {
                                                        setPointDataIncrease.NotTappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                        setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                                    }
                                                    increasedata.Add(setPointDataIncrease);
                                                }
                                            }
                                            // AsLeftData's DivisionMethod is set here too,
                                            // although it receives no entries in this branch.
                                            if (isSingle)
                                            {
                                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                for (int i = 0; i < increasedata.Count; i++)
                                                {
                                                    (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                                }
                                            }
                                            else
                                            {
                                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                for (int i = 0; i < increasedata.Count; i++)
                                                {
                                                    (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                                }
                                                // Backwards copy of the decrease list. Example with
                                                // 2 points: increase 1, 2 and then decrease 3, 4,
                                                // for each cycle in turn.
                                                for (int i = decreasedata.Count - 1; i > -1; i--)
                                                {
                                                    (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(decreasedata[i]);
                                                }
                                            }
                                        }

                                        // In this branch the verdict always comes from the
                                        // as-found data.
                                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                                        calibrationRecord.AsFoundData.Calculate();
                                        calibrationRecord.CalibrationInfo.CalibrationResult = (calibrationRecord.AsFoundData).TestResult;

                                        // A save failure jumps to the catch before recordNos or
                                        // ImportTaskCount change.
                                        SaveToDataCenterAndDUT(calibrationRecord, diDial);
                                        recordNos += String.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                                        ImportTaskCount++;
                                    }
                                }
                                else
                                {
                                    // Precision gauge: the same steps as the dial branch, plus the
                                    // first sub-type of the UUT type.
                                    calibrationRecord.UUTInfo = new PrecisionPressureGaugeInfo();
                                    // The lookup uses P_PRECISE_DIAL_PRESSURE_GAUGE, so from here
                                    // on the UUT type, the default profile and the period lookup
                                    // all follow the precision type.
                                    calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE).FirstOrDefault();
                                    calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                                    calibrationRecord.UUTInfo.UUTName = diDial.DeviceName;
                                    // This assumes the 100110 type exists and has at least one
                                    // sub-type. Otherwise it throws and the outer catch reports
                                    // the failure.
                                    calibrationRecord.UUTInfo.SubUUTType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList[0];
                                    calibrationRecord.UUTInfo.UUTID = diDial.Id.ToString("N");
                                    UUT uut = null;
                                    if (IsNotSearchUUT)
                                    {
                                        // Only the serial number is copied when UUT search is off.
                                        // uut then stays null, and the interval comes from the
                                        // period table.
                                        calibrationRecord.UUTInfo.FactoryNo = diDial.SN;
                                    }
                                    else
                                    {
                                        GetUUTDetailInfo(calibrationRecord, diDial.SN, ref uut);
                                    }
                                    calibrationRecord.UUTInfo.InstallLocation = diDial.Location;
                                    double min = floatToDouble(diDial.InputInfo.LRV);
                                    double max = floatToDouble(diDial.InputInfo.URV);
                                    double division = floatToDouble(diDial.ScaleDivision);
                                    // The resolution uses the same 6-decimal rounding of
                                    // ScaleDivision as the dial gauge. The floatToDouble value
                                    // from the line before is replaced.
                                    division = DecimalDigitsRound.RoundDouble45(diDial.ScaleDivision, 6);
                                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range = new PressureRange(min, max, diDial.InputInfo.Unit.Name);
                                    // This return leaves the method inside the try, so the catch
                                    // does not run. IsTaskResultImported, recordNos and
                                    // ImportTaskCount keep their values, and no message is shown.
                                    if ((calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range.Unit == null) return;
                                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Resolution = division;
                                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                                    switch (diDial.InputInfo.PressureType)
                                    {
                                        case Selbera.Comm.Data.Common.PressureType.Absolute: (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.A; break;
                                        case Selbera.Comm.Data.Common.PressureType.Differential: (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.D; break;
                                        case Selbera.Comm.Data.Common.PressureType.Gauge: (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.G; break;
                                    }
                                    // The default profile is fetched for the precision type. Its
                                    // StandardType, not that of the dial profile, decides between
                                    // JJG and other handling from here on.
                                    calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                                    ObservableCollection<UUTConfiguration> uutConfigList = new ObservableCollection<UUTConfiguration>();
                                    uutConfigList.Add(calibrationRecord.UUTConfiguration);
                                    CalibrationItemHelper.Init(uutConfigList);
                                    uutConfigList = new ObservableCollection<UUTConfiguration>();
                                    uutConfigList.Add(calibrationRecord.UUTConfiguration);
                                    GlobalParamDAO.LoadCalibrationItemsSetting(uutConfigList);
                                    calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                                    // The TappedChanges item follows isTapping only under JJG, as
                                    // for dial gauges.
                                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                                    {
                                        if (isTapping)
                                            calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = Cal2.DomainModel.TestConfiguration.CalibrationItemConfig.JoinCalibration; return true; });
                                        else
                                            calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = Cal2.DomainModel.TestConfiguration.CalibrationItemConfig.NeverCalibration; return true; });
                                    }

                                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy = new PressureAccuracy();
                                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                                    else
                                    {
                                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type = AccuracyType.FullSpan;
                                    }
                                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(diDial.AccuracyFS, 7);
                                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.ToString();
                                    try
                                    {
                                        // The precision gauge grades are read without a cast and
                                        // are saved under their own "PrecisionPressureGauge" key.
                                        double a = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                                    }
                                    catch
                                    {
                                        // The grade goes into the precision gauge's own custom
                                        // list, which is kept apart from the dial gauge list.
                                        GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent);
                                        SystemSetDAO systemSetDAO = new SystemSetDAO("", "CalSettings");
                                        systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "PrecisionPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                                        systemSetDAO.Save();
                                    }
                                    // The fallback record number below also reads the device name
                                    // from the task instrument.
                                    SetRecordNo(calibrationRecord);
                                    if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                                        calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).DeviceName;
                                    // The interval comes from the UUT when it has both values, and
                                    // otherwise from the period table for the precision UUT info.
                                    if (uut != null && uut.CalInterval != null && uut.CalIntervalDateType != null)
                                    {
                                        calibrationRecord.CalibrationInfo.CalIntervalValue = uut.CalInterval;
                                        calibrationRecord.CalibrationInfo.CalIntervalDateType = uut.CalIntervalDateType;
                                    }
                                    else
                                    {
                                        CalibratingPeriodDefinition CalibrationInfo = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                                        if (CalibrationInfo != null)
                                        {
                                            calibrationRecord.CalibrationInfo.CalIntervalValue = CalibrationInfo.Value;
                                            calibrationRecord.CalibrationInfo.CalIntervalDateType = CalibrationInfo.DateType.ID;
                                        }
                                    }
                                    // The list of date types is set whether or not an interval was
                                    // found.
                                    calibrationRecord.CalibrationInfo.CalIntervalTypes = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();
                                    calibrationRecord.CalibrationInfo.Remark = diDial.Notes;
                                    if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                                    {
                                        calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                                        calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                                        calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                                        foreach (IndustryNorm c in calibrationRecord.UUTConfiguration.IndustryNorms)
                                        {
                                            SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(c);
                                            calibrationRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
                                        }
                                    }
                                    // JJG means a verification record. Its JJGCalibrationMode
                                    // follows IsCalibrationMode, and other standards always set it
                                    // to true.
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

                                    // CalibrationDate is set before DueDate, because DueDate is
                                    // counted from it.
                                    calibrationRecord.CalibrationInfo.CalibrationDate = notTappedTestResultInfo.ExecuteDateTime;
                                    calibrationRecord.CalibrationInfo.ReceivedDate = notTappedTestResultInfo.ExecuteDateTime.AddDays(-1);
                                    calibrationRecord.CalibrationInfo.VerificationDate = null;
                                    // Here DueDate is computed before the environment fields,
                                    // unlike the dial branch. Both compute it only when
                                    // CalIntervalValue is set.
                                    if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                                        calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                                    // Temperature and humidity are stored as text made with
                                    // ToString(). The temperature unit comes from the ambient
                                    // default, not from the device.
                                    calibrationRecord.CalibrationInfo.Temperature = notTappedTestResultInfo.Temperature.ToString();
                                    calibrationRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                                    calibrationRecord.CalibrationInfo.Humidity = notTappedTestResultInfo.Humidity.ToString();
                                    // The precision profile takes point count, rounded points and
                                    // cycle count from this result, exactly as the dial profile
                                    // does.
                                    PressureCalibrationProfile calibrationProfile = new PressureCalibrationProfile();
                                    calibrationProfile.Range = (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range;
                                    calibrationProfile.IsTapping = isTapping;
                                    calibrationProfile.SetPointNumber = notTappedTestResultInfo.CalPoints.Length;
                                    calibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                                    for (int i = 0; i < notTappedTestResultInfo.CalPoints.Length; i++)
                                    {
                                        CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(notTappedTestResultInfo.CalPoints[i], 7));
                                        calibrationPointTemp.SequenceNumber = i + 1;
                                        calibrationProfile.Points.Add(calibrationPointTemp);
                                    }
                                    calibrationProfile.Cycles = notTappedTestResultInfo.Repeats;
                                    // The precision test data uses the PrecisionPressureGauge
                                    // accuracy settings instead of the dial gauge ones.
                                    calibrationRecord.AsFoundData = new PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo, calibrationProfile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                                    calibrationRecord.AsLeftData = new PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo, calibrationProfile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                                    // Both lists are replaced at the start of every cycle. The
                                    // instances made here are never filled.
                                    ObservableCollection<DialPressureGaugeSetPointData> decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                    ObservableCollection<DialPressureGaugeSetPointData> increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                    // The same calibration-mode or ISO17025 test as in the dial
                                    // branch decides between filling both data sets and filling
                                    // as-found only.
                                    if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                    {
                                        if (notTappedTestResultInfo.ResultType == TaskResultTypes.TestWithSound)
                                        {
                                            // ProcessDatas[k] is read for every cycle, so the
                                            // result must hold at least Repeats process data
                                            // entries.
                                            for (int k = 0; k < notTappedTestResultInfo.Repeats; k++)
                                            {
                                                decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                DITappingTestProcessData tempTappingData = notTappedTestResultInfo.ProcessDatas[k] as DITappingTestProcessData;
                                                DITestProcessData tempNotTappedTestResultInfo = notTappedTestResultInfo.ProcessDatas[k];
                                                for (int i = 0; i < notTappedTestResultInfo.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo();
                                                    calibrationPointTemp.SequenceNumber = i + 1;
                                                    calibrationPointTemp.Unit = (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).InputInfo.Unit.Name;
                                                    double point = floatToDouble(notTappedTestResultInfo.CalPoints[i]);
                                                    calibrationPointTemp.SetPoint = (double)point;
                                                    if (!isSingle)
                                                    {
                                                        // In the two-way precision branch, DivisionMethod is
                                                        // not set inside the point loop. It is set only
                                                        // after the loop.
                                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                                        setPointDataIncrease.SequenceNumber = i + 1;
                                                        setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                        setPointDataIncrease.CycleIndex = k + 1;
                                                        setPointDataDecrease.CycleIndex = k + 1;
                                                        setPointDataIncrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                        setPointDataDecrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataIncrease.RefValue = tempNotTappedTestResultInfo.InputUpDatas[i];
                                                        setPointDataDecrease.RefValue = tempNotTappedTestResultInfo.InputDownDatas[i];
                                                        setPointDataIncrease.TappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                        setPointDataDecrease.TappedUUTValue = tempNotTappedTestResultInfo.OutputDownDatas[i];
                                                        if (isTapping)
                                                        {
                                                            setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                                            setPointDataDecrease.NotTappedUUTValue = tempTappingData.OutputDownNotTappedDatas[i];
                                                        }
                                                        else
                                                        {
                                                            setPointDataIncrease.NotTappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                            setPointDataDecrease.NotTappedUUTValue = tempNotTappedTestResultInfo.OutputDownDatas[i];
                                                        }
                                                        increasedata.Add(setPointDataIncrease);
                                                        decreasedata.Add(setPointDataDecrease);
                                                    }
                                                    else
                                                    {
                                                        // Set-point data is typed as dial data even for
                                                        // precision gauges. The precision test data accepts
                                                        // it into SourcePressureData.
                                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                        // One-way entries for AsLeftData. Only the increase
                                                        // entry is later added, with sequence numbers 1 to
                                                        // n.
                                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                                        setPointDataIncrease.SequenceNumber = i + 1;
                                                        setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                        setPointDataIncrease.CycleIndex = k + 1;
                                                        setPointDataDecrease.CycleIndex = k + 1;
                                                        setPointDataIncrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                        setPointDataDecrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataIncrease.RefValue = tempNotTappedTestResultInfo.InputUpDatas[i];
                                                        setPointDataDecrease.RefValue = setPointDataIncrease.RefValue;
                                                        setPointDataIncrease.TappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                        setPointDataDecrease.TappedUUTValue = setPointDataIncrease.TappedUUTValue;
                                                        if (isTapping)
                                                        {
                                                            setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                                            setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                                        }
                                                        else
                                                        {
                                                            setPointDataIncrease.NotTappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                            setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                                        }
                                                        increasedata.Add(setPointDataIncrease);
                                                    }
                                                }
                                                // DivisionMethod for both data sets is decided here,
                                                // after the point loop, from isSingle.
                                                if (isSingle)
                                                {
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    for (int i = 0; i < increasedata.Count; i++)
                                                    {
                                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                                    }
                                                }
                                                else
                                                {
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    for (int i = 0; i < increasedata.Count; i++)
                                                    {
                                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                                    }
                                                    // Example with 5 points: after 1 to 5 from
                                                    // increasedata, this appends 6 to 10 by walking
                                                    // decreasedata (10 down to 6) from its end.
                                                    for (int i = decreasedata.Count - 1; i > -1; i--)
                                                    {
                                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(decreasedata[i]);
                                                    }
                                                }
                                            }

                                            // Second pass with set points only, for AsFoundData.
                                            // It uses no process data.
                                            for (int k = 0; k < notTappedTestResultInfo.Repeats; k++)
                                            {
                                                decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                for (int i = 0; i < notTappedTestResultInfo.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo();
                                                    calibrationPointTemp.SequenceNumber = i + 1;
                                                    calibrationPointTemp.Unit = (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).InputInfo.Unit.Name;
                                                    double point = floatToDouble(notTappedTestResultInfo.CalPoints[i]);
                                                    calibrationPointTemp.SetPoint = (double)point;
                                                    if (!isSingle)
                                                    {
                                                        // Bare entries for AsFoundData: point, sequence and
                                                        // cycle only.
                                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                        setPointDataIncrease.SequenceNumber = i + 1;
                                                        setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                        setPointDataIncrease.CycleIndex = k + 1;
                                                        setPointDataDecrease.CycleIndex = k + 1;
                                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                        increasedata.Add(setPointDataIncrease);
                                                        decreasedata.Add(setPointDataDecrease);
                                                    }
                                                    else
                                                    {
                                                        // The one-way method set inside the loop on
                                                        // AsFoundData is set again after the loop.
                                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                        setPointDataIncrease.SequenceNumber = i + 1;
                                                        setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                        setPointDataIncrease.CycleIndex = k + 1;
                                                        setPointDataDecrease.CycleIndex = k + 1;
                                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                        increasedata.Add(setPointDataIncrease);
                                                    }
                                                }
                                                // After this pass AsFoundData mirrors the layout of
                                                // AsLeftData, cycle by cycle.
                                                if (isSingle)
                                                {
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    for (int i = 0; i < increasedata.Count; i++)
                                                    {
                                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                                    }
                                                }
                                                else
                                                {
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    for (int i = 0; i < increasedata.Count; i++)
                                                    {
                                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                                    }
                                                    for (int i = decreasedata.Count - 1; i > -1; i--)
                                                    {
                                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(decreasedata[i]);
                                                    }
                                                }
                                            }
                                        }
                                        // Without sound, AsFoundData gets the readings in the
                                        // first loop and AsLeftData the set points in the second
                                        // loop.
                                        if (notTappedTestResultInfo.ResultType == TaskResultTypes.TestWithoutSound)
                                        {
                                            // One pass per cycle, reading ProcessDatas[k] into
                                            // AsFoundData.
                                            for (int k = 0; k < notTappedTestResultInfo.Repeats; k++)
                                            {
                                                decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                DITappingTestProcessData tempTappingData = notTappedTestResultInfo.ProcessDatas[k] as DITappingTestProcessData;
                                                DITestProcessData tempNotTappedTestResultInfo = notTappedTestResultInfo.ProcessDatas[k];
                                                for (int i = 0; i < notTappedTestResultInfo.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo();
                                                    calibrationPointTemp.SequenceNumber = i + 1;
                                                    calibrationPointTemp.Unit = (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).InputInfo.Unit.Name;
                                                    double point = floatToDouble(notTappedTestResultInfo.CalPoints[i]);
                                                    calibrationPointTemp.SetPoint = (double)point;
                                                    if (!isSingle)
                                                    {
                                                        // Two-way readings for AsFoundData: inputs as
                                                        // reference values, outputs as tapped values, and
                                                        // not-tapped values depending on isTapping.
                                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                        setPointDataIncrease.SequenceNumber = i + 1;
                                                        setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                        setPointDataIncrease.CycleIndex = k + 1;
                                                        setPointDataDecrease.CycleIndex = k + 1;
                                                        setPointDataIncrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                        setPointDataDecrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataIncrease.RefValue = tempNotTappedTestResultInfo.InputUpDatas[i];
                                                        setPointDataDecrease.RefValue = tempNotTappedTestResultInfo.InputDownDatas[i];
                                                        setPointDataIncrease.TappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                        setPointDataDecrease.TappedUUTValue = tempNotTappedTestResultInfo.OutputDownDatas[i];
                                                        if (isTapping)
                                                        {
                                                            setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                                            setPointDataDecrease.NotTappedUUTValue = tempTappingData.OutputDownNotTappedDatas[i];
                                                        }
                                                        else
                                                        {
                                                            setPointDataIncrease.NotTappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                            setPointDataDecrease.NotTappedUUTValue = tempNotTappedTestResultInfo.OutputDownDatas[i];
                                                        }
                                                        increasedata.Add(setPointDataIncrease);
                                                        decreasedata.Add(setPointDataDecrease);
                                                    }
                                                    else
                                                    {
                                                        // The one-way method is set here on AsFoundData, the
                                                        // data set that receives these entries.
                                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                        setPointDataIncrease.SequenceNumber = i + 1;
                                                        setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                        setPointDataIncrease.CycleIndex = k + 1;
                                                        setPointDataDecrease.CycleIndex = k + 1;
                                                        setPointDataIncrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                        setPointDataDecrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataIncrease.RefValue = tempNotTappedTestResultInfo.InputUpDatas[i];
                                                        setPointDataDecrease.RefValue = setPointDataIncrease.RefValue;
                                                        setPointDataIncrease.TappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                        setPointDataDecrease.TappedUUTValue = setPointDataIncrease.TappedUUTValue;
                                                        if (isTapping)
                                                        {
                                                            setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                                            setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                                        }
                                                        else
                                                        {
                                                            setPointDataIncrease.NotTappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                            setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                                        }
                                                        increasedata.Add(setPointDataIncrease);
                                                    }
                                                }
                                                // With one-way data only increasedata is copied,
                                                // because decreasedata never received entries.
                                                if (isSingle)
                                                {
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    for (int i = 0; i < increasedata.Count; i++)
                                                    {
                                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                                    }
                                                }
                                                else
                                                {
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    for (int i = 0; i < increasedata.Count; i++)
                                                    {
                                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                                    }
                                                    for (int i = decreasedata.Count - 1; i > -1; i--)
                                                    {
                                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(decreasedata[i]);
                                                    }
                                                }
                                            }

                                            // Set points only, for AsLeftData, so both data sets
                                            // share the point layout.
                                            for (int k = 0; k < notTappedTestResultInfo.Repeats; k++)
                                            {
                                                decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                                for (int i = 0; i < notTappedTestResultInfo.CalPoints.Length; i++)
                                                {
                                                    CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo();
                                                    calibrationPointTemp.SequenceNumber = i + 1;
                                                    calibrationPointTemp.Unit = (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).InputInfo.Unit.Name;
                                                    double point = floatToDouble(notTappedTestResultInfo.CalPoints[i]);
                                                    calibrationPointTemp.SetPoint = (double)point;
                                                    if (!isSingle)
                                                    {
                                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                                        setPointDataIncrease.SequenceNumber = i + 1;
                                                        setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                        setPointDataIncrease.CycleIndex = k + 1;
                                                        setPointDataDecrease.CycleIndex = k + 1;
                                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                        increasedata.Add(setPointDataIncrease);
                                                        decreasedata.Add(setPointDataDecrease);
                                                    }
                                                    else
                                                    {
                                                        // AsFoundData's method is set while AsLeftData
                                                        // entries are built. Both end up OneWay after the
                                                        // loop either way.
                                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                                        setPointDataIncrease.SequenceNumber = i + 1;
                                                        setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                        setPointDataIncrease.CycleIndex = k + 1;
                                                        setPointDataDecrease.CycleIndex = k + 1;
                                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                        increasedata.Add(setPointDataIncrease);
                                                    }
                                                }
                                                // Both methods are set again here from isSingle,
                                                // whatever was written inside the loop.
                                                if (isSingle)
                                                {
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    for (int i = 0; i < increasedata.Count; i++)
                                                    {
                                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                                    }
                                                }
                                                else
                                                {
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                    for (int i = 0; i < increasedata.Count; i++)
                                                    {
                                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                                    }
                                                    for (int i = decreasedata.Count - 1; i > -1; i--)
                                                    {
                                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(decreasedata[i]);
                                                    }
                                                }
                                            }
                                        }

                                        if (calibrationRecord.AsFoundData != null)
                                        {
                                            calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                                            // Calculate works on the SourcePressureData filled
                                            // above. AsFoundData's verdict is written first and
                                            // can be replaced by the as-left one.
                                            calibrationRecord.AsFoundData.Calculate();
                                            calibrationRecord.CalibrationInfo.CalibrationResult = (calibrationRecord.AsFoundData).TestResult;
                                        }
                                        if (calibrationRecord.AsLeftData != null)
                                        {
                                            calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                                            calibrationRecord.AsLeftData.Calculate();
                                            calibrationRecord.CalibrationInfo.CalibrationResult = (calibrationRecord.AsLeftData).TestResult;
                                        }

                                        // A precision record adds its number to recordNos and
                                        // raises ImportTaskCount exactly like a dial record.
                                        SaveToDataCenterAndDUT(calibrationRecord, diDial);
                                        recordNos += String.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                                        ImportTaskCount++;
                                    }
                                    else
                                    {
                                        // Verification mode for precision gauges starts from a
                                        // symmetric layout. One-way results switch it inside the
                                        // point loop.
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                        for (int k = 0; k < notTappedTestResultInfo.Repeats; k++)
                                        {
                                            decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                            increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                            // tempTappingData is read only when isTapping is true.
                                            // Otherwise it may be null.
                                            DITappingTestProcessData tempTappingData = notTappedTestResultInfo.ProcessDatas[k] as DITappingTestProcessData;
                                            DITestProcessData tempNotTappedTestResultInfo = notTappedTestResultInfo.ProcessDatas[k];
                                            for (int i = 0; i < notTappedTestResultInfo.CalPoints.Length; i++)
                                            {
                                                CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo();
                                                calibrationPointTemp.SequenceNumber = i + 1;
                                                calibrationPointTemp.Unit = (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).InputInfo.Unit.Name;
                                                double point = floatToDouble(notTappedTestResultInfo.CalPoints[i]);
                                                calibrationPointTemp.SetPoint = (double)point;
                                                if (!isSingle)
                                                {
                                                    // Two-way entries go to AsFoundData with full
                                                    // readings, because this branch has no as-left data.
                                                    DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                    DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                    setPointDataIncrease.SequenceNumber = i + 1;
                                                    setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                    setPointDataIncrease.CycleIndex = k + 1;
                                                    setPointDataDecrease.CycleIndex = k + 1;
                                                    setPointDataIncrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                    setPointDataDecrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                    setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                    setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                    setPointDataIncrease.RefValue = tempNotTappedTestResultInfo.InputUpDatas[i];
                                                    setPointDataDecrease.RefValue = tempNotTappedTestResultInfo.InputDownDatas[i];
                                                    setPointDataIncrease.TappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                    setPointDataDecrease.TappedUUTValue = tempNotTappedTestResultInfo.OutputDownDatas[i];
                                                    if (isTapping)
                                                    {
                                                        setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                                        setPointDataDecrease.NotTappedUUTValue = tempTappingData.OutputDownNotTappedDatas[i];
                                                    }
                                                    else
                                                    {
                                                        setPointDataIncrease.NotTappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                        setPointDataDecrease.NotTappedUUTValue = tempNotTappedTestResultInfo.OutputDownDatas[i];
                                                    }
                                                    increasedata.Add(setPointDataIncrease);
                                                    decreasedata.Add(setPointDataDecrease);
                                                }
                                                else
                                                {
                                                    // One-way: only the up arrays are read, and the
                                                    // decrease entry built beside it is never collected.
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                    DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                                    setPointDataIncrease.SequenceNumber = i + 1;
                                                    setPointDataDecrease.SequenceNumber = (2 * notTappedTestResultInfo.CalPoints.Length) - i;
                                                    setPointDataIncrease.CycleIndex = k + 1;
                                                    setPointDataDecrease.CycleIndex = k + 1;
                                                    setPointDataIncrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                    setPointDataDecrease.DataDigits = tempNotTappedTestResultInfo.OutputDecimals;
                                                    setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                                    setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                                    setPointDataIncrease.RefValue = tempNotTappedTestResultInfo.InputUpDatas[i];
                                                    setPointDataDecrease.RefValue = setPointDataIncrease.RefValue;
                                                    setPointDataIncrease.TappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                    setPointDataDecrease.TappedUUTValue = setPointDataIncrease.TappedUUTValue;
                                                    if (isTapping)
                                                    {
                                                        setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                                        setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                                    }
                                                    else
                                                    {
                                                        setPointDataIncrease.NotTappedUUTValue = tempNotTappedTestResultInfo.OutputUpDatas[i];
                                                        setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                                    }
                                                    increasedata.Add(setPointDataIncrease);
                                                }
                                            }
                                            // This branch adds both lists without checking
                                            // isSingle. In one-way mode the decrease list is
                                            // empty, so only the increase entries are added.
                                            for (int i = 0; i < increasedata.Count; i++)
                                            {
                                                (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                            }
                                            // Decrease entries were numbered from 2n down to n+1,
                                            // so walking the list from its end appends n+1 to 2n.
                                            // Example with n = 5: 6, 7, 8, 9, 10.
                                            for (int i = decreasedata.Count - 1; i > -1; i--)
                                            {
                                                (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(decreasedata[i]);
                                            }
                                        }

                                        // The verdict comes from AsFoundData only, after its UUT
                                        // info is set.
                                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                                        calibrationRecord.AsFoundData.Calculate();
                                        calibrationRecord.CalibrationInfo.CalibrationResult = (calibrationRecord.AsFoundData).TestResult;

                                        // The save, the record-number text and the counter run in
                                        // the same order as in every other branch.
                                        SaveToDataCenterAndDUT(calibrationRecord, diDial);
                                        recordNos += String.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                                        ImportTaskCount++;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    #region ---数据获取与筛查---
                    // Paired mode: the as-found (up) result and the as-left (decrease) result are
                    // merged into one record.
                    InliCommonRecord(lab, taskSelect);
                    // isUp and isDecrease tell whether a result was selected in each list. The
                    // Single and Tapping flags describe that result's data. All of them are merged
                    // into isSingle and isTapping further down.
                    bool isUp = false;
                    bool isDecrease = false;
                    bool isUpSingle = false;
                    bool isDecreaseSingle = false;
                    bool isUpTapping = false;
                    bool isDecreaseTapping = false;
                    // An empty FoundResultList is skipped entirely, so isUp stays false and
                    // tempUpDownTestResultInfo keeps its empty object.
                    if (taskSelect.FoundResultList.Count > 0)
                    {
                        // Only the first selected entry of each list is used. Any further
                        // selections are ignored.
                        foreach (TaskResultInfo item in taskSelect.FoundResultList)
                        {
                            if (item.IsSelected)
                            {
                                isUp = true;
                                // The up result is fetched by instance Id. Unlike independent
                                // mode, it is not checked for null before its ProcessDatas are
                                // read below.
                                tempUpDownTestResultInfo = GetTaskAResult(item.TaskResultInstance.Id);
                                break;
                            }
                        }
                        if (isUp)
                        {
                            ////判断是否为单向
                            if (tempUpDownTestResultInfo.ProcessDatas[0].InputUpDatas != null && tempUpDownTestResultInfo.ProcessDatas[0].InputDownDatas != null && tempUpDownTestResultInfo.ProcessDatas[0].InputDownDatas.Length == tempUpDownTestResultInfo.ProcessDatas[0].InputUpDatas.Length)
                            {
                                // Example: an up result whose first cycle has 5 up and 5 down
                                // inputs gives isUpSingle false. A null down array gives true.
                                isUpSingle = false;
                            }
                            else
                            {
                                isUpSingle = true;
                            }

                            // The tapping test uses the up result's first cycle, as in independent
                            // mode.
                            DITappingTestProcessData tappingTestProcessData = tempUpDownTestResultInfo.ProcessDatas[0] as DITappingTestProcessData;
                            if (tappingTestProcessData != null)
                            {
                                if (tappingTestProcessData.OutputUpNotTappedDatas != null && tappingTestProcessData.OutputDownNotTappedDatas != null && tappingTestProcessData.OutputDownDatas.Length == tappingTestProcessData.OutputUpDatas.Length)
                                {
                                    // isUpTapping is set only for tapping data with both
                                    // not-tapped arrays and equal tapped output lengths.
                                    isUpTapping = true;
                                }
                            }
                        }
                    }
                    // The decrease side goes through the same selection and checks, on
                    // LeftResultList. Only its first selected entry counts.
                    if (taskSelect.LeftResultList.Count > 0)
                    {
                        foreach (TaskResultInfo item in taskSelect.LeftResultList)
                        {
                            if (item.IsSelected)
                            {
                                isDecrease = true;
                                // The decrease result is fetched by Id, likewise without a null
                                // check before its first cycle is read.
                                decreaseTestResultInfo = GetTaskAResult(item.TaskResultInstance.Id);
                                break;
                            }
                        }
                        if (isDecrease)
                        {
                            ////判断是否为单向
                            if (decreaseTestResultInfo.ProcessDatas[0].InputUpDatas != null && decreaseTestResultInfo.ProcessDatas[0].InputDownDatas != null && decreaseTestResultInfo.ProcessDatas[0].InputDownDatas.Length == decreaseTestResultInfo.ProcessDatas[0].InputUpDatas.Length)
                            {
                                // Two-way decrease data needs both input arrays present with equal
                                // lengths in the first cycle.
                                isDecreaseSingle = false;
                            }
                            else
                            {
                                isDecreaseSingle = true;
                            }

                            DITappingTestProcessData tappingTestProcessData = decreaseTestResultInfo.ProcessDatas[0] as DITappingTestProcessData;
                            if (tappingTestProcessData != null)
                            {
                                if (tappingTestProcessData.OutputUpNotTappedDatas != null && tappingTestProcessData.OutputDownNotTappedDatas != null && tappingTestProcessData.OutputDownDatas.Length == tappingTestProcessData.OutputUpDatas.Length)
                                {
                                    // isDecreaseTapping must later match isUpTapping when both
                                    // results are selected.
                                    isDecreaseTapping = true;
                                }
                            }
                        }
                    }
                    // The standard info comes from the up result when present, otherwise from the
                    // decrease result.
                    if (tempUpDownTestResultInfo.InputStandardInfos != null)
                        InitCDPModuleInfo(tempUpDownTestResultInfo.InputStandardInfos);
                    else
                        InitCDPModuleInfo(decreaseTestResultInfo.InputStandardInfos);
                    #region ---上下行任务都存在---
                    // With nothing selected in either list there is nothing to import.
                    if (!isUp && !isDecrease)
                    {
                        // InitCDPModuleInfo has already run by this point, even when neither list
                        // had a selection.
                        return;
                    }
                    // The single & evaluates both flags, and for bools it gives the same result as
                    // &&. When both sides are present, their data must agree before one record is
                    // built from them.
                    if (isUp & isDecrease)
                    {
                        // The two results must share the same set points, in the same order. Any
                        // mismatch drops the import without a record.
                        if (tempUpDownTestResultInfo.CalPoints.Length == decreaseTestResultInfo.CalPoints.Length)
                        {
                            // Set points are compared exactly, with no tolerance. Example: 0, 0.4
                            // and 0.8 on both sides pass. 0.8 against 0.80001 returns.
                            for (int i = 0; i < tempUpDownTestResultInfo.CalPoints.Length; i++)
                            {
                                if (tempUpDownTestResultInfo.CalPoints[i] != decreaseTestResultInfo.CalPoints[i])
                                {
                                    // This return leaves recordNos, ImportTaskCount and
                                    // IsTaskResultImported unchanged and shows no message.
                                    return;
                                }
                            }
                        }

                        // Point count, direction, tapping and cycle count must also agree. After
                        // that, the flags of the up result stand for both.
                        if ((tempUpDownTestResultInfo.CalPoints.Length != decreaseTestResultInfo.CalPoints.Length || isUpSingle != isDecreaseSingle || isUpTapping != isDecreaseTapping) || tempUpDownTestResultInfo.Repeats != decreaseTestResultInfo.Repeats)
                        {
                            // Example: both sides two-way with 3 repeats pass. An up result with 3
                            // repeats and a decrease result with 2 return, as does a one-way up
                            // result paired with a two-way decrease result.
                            return;
                        }
                        // After the checks both sides agree, so the up flags stand for the pair.
                        isSingle = isUpSingle;
                        isTapping = isUpTapping;
                    }
                    //如果只有上行任务
                    if (isUp && isDecrease == false)
                    {
                        // Up only: its flags decide the layout, and decreaseTestResultInfo stays
                        // the empty object.
                        isSingle = isUpSingle;
                        isTapping = isUpTapping;
                    }

                    //如果只有下行任务
                    if (isUp == false && isDecrease)
                    {
                        // Decrease only: its flags decide the layout, and tempUpDownTestResultInfo
                        // stays the empty object.
                        isSingle = isDecreaseSingle;
                        isTapping = isDecreaseTapping;
                    }
                    #endregion
                    // The gauge kind is chosen by the same accuracy and company rule as in
                    // independent mode.
                    if (diDial.AccuracyFS >= 1 || (int)ACalProductInfo.Company == 200)
                    {
                        // One dial record is built from the merged flags. The UUT, profile,
                        // accuracy and interval fields are filled as in independent mode.
                        calibrationRecord.UUTInfo = new DialPressureGaugeInfo();
                        calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE).FirstOrDefault();
                        calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                        calibrationRecord.UUTInfo.UUTName = diDial.DeviceName;
                        calibrationRecord.UUTInfo.UUTID = diDial.Id.ToString("N");
                        // uut is set only through GetUUTDetailInfo and decides whether the UUT's
                        // own interval is used.
                        UUT uut = null;
                        if (IsNotSearchUUT)
                        {
                            calibrationRecord.UUTInfo.FactoryNo = diDial.SN;
                        }
                        else
                        {
                            GetUUTDetailInfo(calibrationRecord, diDial.SN, ref uut);
                        }
                        calibrationRecord.UUTInfo.InstallLocation = diDial.Location;
                        // Range bounds come from the instrument input, converted with
                        // floatToDouble.
                        double min = floatToDouble(diDial.InputInfo.LRV);
                        double max = floatToDouble(diDial.InputInfo.URV);
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range = new PressureRange(min, max, diDial.InputInfo.Unit.Name);
                        // This return leaves the method without a record and without going through
                        // the catch.
                        if ((calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range.Unit == null) return;
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45(diDial.ScaleDivision, 6);
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                        switch (diDial.InputInfo.PressureType)
                        {
                            case Selbera.Comm.Data.Common.PressureType.Absolute: (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.A; break;
                            case Selbera.Comm.Data.Common.PressureType.Differential: (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.D; break;
                            case Selbera.Comm.Data.Common.PressureType.Gauge: (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.G; break;
                        }

                        // The default dial profile for this record. Its StandardType steers the
                        // TappedChanges item, the accuracy type and the business type below.
                        calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                        ObservableCollection<UUTConfiguration> uutConfigList = new ObservableCollection<UUTConfiguration>();
                        uutConfigList.Add(calibrationRecord.UUTConfiguration);
                        CalibrationItemHelper.Init(uutConfigList);
                        uutConfigList = new ObservableCollection<UUTConfiguration>();
                        uutConfigList.Add(calibrationRecord.UUTConfiguration);
                        GlobalParamDAO.LoadCalibrationItemsSetting(uutConfigList);
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                        // TappedChanges follows the merged isTapping, which is the same for both
                        // sides whenever both were selected.
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            if (isTapping)
                                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = Cal2.DomainModel.TestConfiguration.CalibrationItemConfig.JoinCalibration; return true; });
                            else
                                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = Cal2.DomainModel.TestConfiguration.CalibrationItemConfig.NeverCalibration; return true; });
                        }

                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy = new PressureAccuracy();
                        // JJG uses the verification-level accuracy type. Every other standard uses
                        // full span.
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                            (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                        else
                        {
                            (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.Type = AccuracyType.FullSpan;
                        }
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(diDial.AccuracyFS, 7);
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.ToString();
                        // A grade that is not in AsListedAccuracy raises an exception in First(),
                        // which adds it to the dial custom list and saves that list.
                        try
                        {
                            double a = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                        }
                        catch
                        {
                            GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent);
                            SystemSetDAO systemSetDAO = new SystemSetDAO("", "CalSettings");
                            systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                            systemSetDAO.Save();
                        }
                        // The generated number, or the prefix plus device name, becomes the one
                        // record number of the pair.
                        SetRecordNo(calibrationRecord);
                        if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                            calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).DeviceName;
                        // The UUT's interval is preferred when both its parts are present.
                        if (uut != null && uut.CalInterval != null && uut.CalIntervalDateType != null)
                        {
                            calibrationRecord.CalibrationInfo.CalIntervalValue = uut.CalInterval;
                            calibrationRecord.CalibrationInfo.CalIntervalDateType = uut.CalIntervalDateType;
                        }
                        else
                        {
                            CalibratingPeriodDefinition CalibrationInfo = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                            if (CalibrationInfo != null)
                            {
                                calibrationRecord.CalibrationInfo.CalIntervalValue = CalibrationInfo.Value;
                                calibrationRecord.CalibrationInfo.CalIntervalDateType = CalibrationInfo.DateType.ID;
                            }
                        }
                        // The date type list is attached whether or not an interval was found.
                        calibrationRecord.CalibrationInfo.CalIntervalTypes = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();
                        calibrationRecord.CalibrationInfo.Remark = diDial.Notes;
                        if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                        {
                            calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                            calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                            calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                            foreach (IndustryNorm c in calibrationRecord.UUTConfiguration.IndustryNorms)
                            {
                                SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(c);
                                calibrationRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
                            }
                        }
                        // JJG gives a verification record, and anything else a calibration with
                        // JJGCalibrationMode true.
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
                        // When an up result exists it supplies the dates, environment, points and
                        // cycles. The decrease-only case is handled in the else branch.
                        if ((isUp && isDecrease) || (isUp && isDecrease == false))
                        {
                            // The condition above amounts to isUp alone. The up result supplies
                            // the calibration date, the environment and the profile even when a
                            // decrease result exists. Example: up run on day 5 and decrease run on
                            // day 6 give CalibrationDate day 5 and ReceivedDate day 4.
                            calibrationRecord.CalibrationInfo.CalibrationDate = tempUpDownTestResultInfo.ExecuteDateTime;
                            calibrationRecord.CalibrationInfo.ReceivedDate = tempUpDownTestResultInfo.ExecuteDateTime.AddDays(-1);
                            calibrationRecord.CalibrationInfo.VerificationDate = null;
                            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                            calibrationRecord.CalibrationInfo.Temperature = tempUpDownTestResultInfo.Temperature.ToString();
                            calibrationRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                            calibrationRecord.CalibrationInfo.Humidity = tempUpDownTestResultInfo.Humidity.ToString();

                            // Profile points, point count and cycles come from the up result.
                            PressureCalibrationProfile calibrationProfile = new PressureCalibrationProfile();
                            calibrationProfile.Range = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range;
                            calibrationProfile.IsTapping = isTapping;
                            calibrationProfile.SetPointNumber = tempUpDownTestResultInfo.CalPoints.Length;
                            calibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                            for (int i = 0; i < tempUpDownTestResultInfo.CalPoints.Length; i++)
                            {
                                CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(tempUpDownTestResultInfo.CalPoints[i], 7));
                                calibrationPointTemp.SequenceNumber = i + 1;
                                calibrationProfile.Points.Add(calibrationPointTemp);
                            }
                            calibrationProfile.Cycles = tempUpDownTestResultInfo.Repeats;
                            // AsFoundData always receives the up readings here and is created
                            // before AsLeftData.
                            calibrationRecord.AsFoundData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, calibrationProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                            // AsLeftData is created only when a decrease result exists. The
                            // isDecrease guards below depend on this.
                            if (isDecrease) calibrationRecord.AsLeftData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, calibrationProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                            ObservableCollection<DialPressureGaugeSetPointData> decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                            ObservableCollection<DialPressureGaugeSetPointData> increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();

                            // One pass per up-result cycle, reading its ProcessDatas[k].
                            for (int k = 0; k < tempUpDownTestResultInfo.Repeats; k++)
                            {
                                decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                // tempTappingData is used only when isTapping is true.
                                DITappingTestProcessData tempTappingData = tempUpDownTestResultInfo.ProcessDatas[k] as DITappingTestProcessData;
                                DITestProcessData tempUpTestResultInfo = tempUpDownTestResultInfo.ProcessDatas[k];
                                for (int i = 0; i < tempUpDownTestResultInfo.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo();
                                    calibrationPointTemp.SequenceNumber = i + 1;
                                    calibrationPointTemp.Unit = (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).InputInfo.Unit.Name;
                                    double point = floatToDouble(tempUpDownTestResultInfo.CalPoints[i]);
                                    calibrationPointTemp.SetPoint = (double)point;
                                    if (!isSingle)
                                    {

                                        // The up-result entries go to AsFoundData whatever the
                                        // result type. Paired mode does not look at ResultType.
                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                        setPointDataIncrease.SequenceNumber = i + 1;
                                        setPointDataDecrease.SequenceNumber = (2 * tempUpDownTestResultInfo.CalPoints.Length) - i;
                                        setPointDataIncrease.CycleIndex = k + 1;
                                        setPointDataDecrease.CycleIndex = k + 1;
                                       
                                        setPointDataIncrease.DataDigits = tempUpTestResultInfo.OutputDecimals;
                                        setPointDataDecrease.DataDigits = tempUpTestResultInfo.OutputDecimals;
                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                        setPointDataIncrease.RefValue = tempUpTestResultInfo.InputUpDatas[i];
                                        setPointDataDecrease.RefValue = tempUpTestResultInfo.InputDownDatas[i];
                                        setPointDataIncrease.TappedUUTValue = tempUpTestResultInfo.OutputUpDatas[i];
                                        setPointDataDecrease.TappedUUTValue = tempUpTestResultInfo.OutputDownDatas[i];
                                        if (isTapping)
                                        {
                                            setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                            setPointDataDecrease.NotTappedUUTValue = tempTappingData.OutputDownNotTappedDatas[i];
                                        }
                                        else
                                        {
                                            setPointDataIncrease.NotTappedUUTValue = tempUpTestResultInfo.OutputUpDatas[i];
                                            setPointDataDecrease.NotTappedUUTValue = tempUpTestResultInfo.OutputDownDatas[i];
                                        }
                                        increasedata.Add(setPointDataIncrease);
                                        decreasedata.Add(setPointDataDecrease);
                                    }
                                    else
                                    {
                                        // One-way up data: only increase entries are collected,
                                        // and AsFoundData is marked OneWay.
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                        setPointDataIncrease.SequenceNumber = i + 1;
                                        setPointDataDecrease.SequenceNumber = (2 * tempUpDownTestResultInfo.CalPoints.Length) - i;
                                        setPointDataIncrease.CycleIndex = k + 1;
                                        setPointDataDecrease.CycleIndex = k + 1;
                                        setPointDataIncrease.DataDigits = tempUpTestResultInfo.OutputDecimals;
                                        setPointDataDecrease.DataDigits = tempUpTestResultInfo.OutputDecimals;
                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                        setPointDataIncrease.RefValue = tempUpTestResultInfo.InputUpDatas[i];
                                        setPointDataDecrease.RefValue = setPointDataIncrease.RefValue;
                                        setPointDataIncrease.TappedUUTValue = tempUpTestResultInfo.OutputUpDatas[i];
                                        setPointDataDecrease.TappedUUTValue = setPointDataIncrease.TappedUUTValue;
                                        if (isTapping)
                                        {
                                            setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                            setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                        }
                                        else
                                        {
                                            setPointDataIncrease.NotTappedUUTValue = tempUpTestResultInfo.OutputUpDatas[i];
                                            setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                        }
                                        increasedata.Add(setPointDataIncrease);
                                    }

                                }
                                // AsLeftData exists only with isDecrease, so its DivisionMethod is
                                // guarded. AsFoundData's is set without a guard.
                                if (isSingle)
                                {
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    if (isDecrease) calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    for (int i = 0; i < increasedata.Count; i++)
                                    {
                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                    }
                                }
                                else
                                {
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    if (isDecrease) calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    for (int i = 0; i < increasedata.Count; i++)
                                    {
                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                    }
                                    // Example with 4 points: after 1 to 4, the decrease entries
                                    // are appended as 5, 6, 7, 8 for each cycle.
                                    for (int i = decreasedata.Count - 1; i > -1; i--)
                                    {
                                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(decreasedata[i]);
                                    }
                                }
                            }
                            // The as-left block runs only when a decrease result was selected and
                            // AsLeftData was created.
                            if (isDecrease)
                            {
                                // The cycle count of the up result is used here. It equals that of
                                // the decrease result, because of the check above.
                                for (int k = 0; k < tempUpDownTestResultInfo.Repeats; k++)
                                {
                                    // Fresh lists for each decrease cycle.
                                    decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                    increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();

                                    // The placeholders are replaced straight away, since this
                                    // block runs only when isDecrease is true.
                                    DITappingTestProcessData tempTappingData = new DITappingTestProcessData();
                                    DITestProcessData tempDecreaseTestResultInfo = new DITestProcessData();
                                    // The decrease result supplies cycle k. Its ProcessDatas must
                                    // hold at least as many entries as the up result's Repeats,
                                    // which equals its own after the check above.
                                    if (isDecrease) { tempTappingData = decreaseTestResultInfo.ProcessDatas[k] as DITappingTestProcessData; tempDecreaseTestResultInfo = decreaseTestResultInfo.ProcessDatas[k]; }
                                    // The points are taken from the up result. Their equality with
                                    // the decrease result was checked earlier.
                                    for (int i = 0; i < tempUpDownTestResultInfo.CalPoints.Length; i++)
                                    {
                                        CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo();
                                        calibrationPointTemp.SequenceNumber = i + 1;
                                        calibrationPointTemp.Unit = (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).InputInfo.Unit.Name;
                                        double point = floatToDouble(tempUpDownTestResultInfo.CalPoints[i]);
                                        calibrationPointTemp.SetPoint = (double)point;

                                        if (!isSingle)
                                        {
                                            // Two-way entries for AsLeftData take both passes from
                                            // the decrease result: the reference values and
                                            // outputs of its up and down arrays.
                                            DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                            DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                            setPointDataIncrease.SequenceNumber = i + 1;
                                            setPointDataDecrease.SequenceNumber = (2 * tempUpDownTestResultInfo.CalPoints.Length) - i;
                                            setPointDataIncrease.CycleIndex = k + 1;
                                            setPointDataDecrease.CycleIndex = k + 1;
                                            setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                            setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                            if (isDecrease)
                                            {
                                                setPointDataIncrease.DataDigits = tempDecreaseTestResultInfo.OutputDecimals;
                                                setPointDataDecrease.DataDigits = tempDecreaseTestResultInfo.OutputDecimals;

                                                // This repeats the assignment just above it and has
                                                // no further effect.
                                                setPointDataIncrease.DataDigits = tempDecreaseTestResultInfo.OutputDecimals;
                                                setPointDataDecrease.DataDigits = tempDecreaseTestResultInfo.OutputDecimals;


                                                // The as-left data gets the decrease result's inputs
                                                // and outputs, while the set points themselves come
                                                // from the up result.
                                                setPointDataIncrease.RefValue = tempDecreaseTestResultInfo.InputUpDatas[i];
                                                setPointDataDecrease.RefValue = tempDecreaseTestResultInfo.InputDownDatas[i];
                                                setPointDataIncrease.TappedUUTValue = tempDecreaseTestResultInfo.OutputUpDatas[i];
                                                setPointDataDecrease.TappedUUTValue = tempDecreaseTestResultInfo.OutputDownDatas[i];
                                                if (isTapping)
                                                {
                                                    setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                                    setPointDataDecrease.NotTappedUUTValue = tempTappingData.OutputDownNotTappedDatas[i];
                                                }
                                                else
                                                {
                                                    setPointDataIncrease.NotTappedUUTValue = tempDecreaseTestResultInfo.OutputUpDatas[i];
                                                    setPointDataDecrease.NotTappedUUTValue = tempDecreaseTestResultInfo.OutputDownDatas[i];
                                                }
                                            }
                                            increasedata.Add(setPointDataIncrease);
                                            decreasedata.Add(setPointDataDecrease);
                                        }
                                        else
                                        {
                                            // One-way entries for AsLeftData are built from the
                                            // decrease result's up arrays only.
                                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                            DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                            DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                            setPointDataIncrease.SequenceNumber = i + 1;
                                            setPointDataDecrease.SequenceNumber = (2 * tempUpDownTestResultInfo.CalPoints.Length) - i;
                                            setPointDataIncrease.CycleIndex = k + 1;
                                            setPointDataDecrease.CycleIndex = k + 1;
                                            setPointDataIncrease.DataDigits = tempDecreaseTestResultInfo.OutputDecimals;
                                            setPointDataDecrease.DataDigits = tempDecreaseTestResultInfo.OutputDecimals;
                                          
                                            setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                            setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                            setPointDataIncrease.RefValue = tempDecreaseTestResultInfo.InputUpDatas[i];
                                            setPointDataDecrease.RefValue = setPointDataIncrease.RefValue;
                                            setPointDataIncrease.TappedUUTValue = tempDecreaseTestResultInfo.OutputUpDatas[i];
                                            setPointDataDecrease.TappedUUTValue = setPointDataIncrease.TappedUUTValue;
                                            if (isTapping)
                                            {
                                                setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                                setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                            }
                                            else
                                            {
                                                setPointDataIncrease.NotTappedUUTValue = tempDecreaseTestResultInfo.OutputUpDatas[i];
                                                setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                            }
                                            increasedata.Add(setPointDataIncrease);
                                        }
                                    }
                                    // The method for both sets is decided here, and AsLeftData is
                                    // guarded by isDecrease.
                                    if (isSingle)
                                    {
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        if (isDecrease) calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        for (int i = 0; i < increasedata.Count; i++)
                                        {
                                            (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                        }
                                    }
                                    else
                                    {
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                        if (isDecrease) calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                        for (int i = 0; i < increasedata.Count; i++)
                                        {
                                            (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                        }
                                        for (int i = decreasedata.Count - 1; i > -1; i--)
                                        {
                                            (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(decreasedata[i]);
                                        }
                                    }
                                }
                            }
                            if (isUp)
                            {
                                calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                                calibrationRecord.AsFoundData.Calculate();
                                calibrationRecord.CalibrationInfo.CalibrationResult = (calibrationRecord.AsFoundData).TestResult;
                            }
                            // When both results exist, the as-left verdict replaces the as-found
                            // one.
                            if (isDecrease)
                            {
                                calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                                calibrationRecord.AsLeftData.Calculate();
                                calibrationRecord.CalibrationInfo.CalibrationResult = (calibrationRecord.AsLeftData).TestResult;
                            }

                            // Both sides end up in one saved record, and recordNos gains one
                            // number for the pair.
                            SaveToDataCenterAndDUT(calibrationRecord, diDial);
                            recordNos += String.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                            ImportTaskCount++;
                        }
                        else
                        {
                            // Decrease-only: the decrease result supplies all shared fields, and
                            // as-found exists only when isUp is set, which is false here.
                            calibrationRecord.CalibrationInfo.CalibrationDate = decreaseTestResultInfo.ExecuteDateTime;
                            // Decrease only: the receive date is one day before the decrease
                            // result's execution time.
                            calibrationRecord.CalibrationInfo.ReceivedDate = decreaseTestResultInfo.ExecuteDateTime.AddDays(-1);
                            calibrationRecord.CalibrationInfo.VerificationDate = null;
                            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                            // The environment values come from the decrease result.
                            calibrationRecord.CalibrationInfo.Temperature = decreaseTestResultInfo.Temperature.ToString();
                            calibrationRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                            calibrationRecord.CalibrationInfo.Humidity = decreaseTestResultInfo.Humidity.ToString();
                            // The profile takes its point count, points and cycles from the
                            // decrease result.
                            PressureCalibrationProfile calibrationProfile = new PressureCalibrationProfile();
                            calibrationProfile.Range = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range;
                            calibrationProfile.IsTapping = isTapping;
                            calibrationProfile.SetPointNumber = decreaseTestResultInfo.CalPoints.Length;
                            calibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                            for (int i = 0; i < decreaseTestResultInfo.CalPoints.Length; i++)
                            {
                                CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(decreaseTestResultInfo.CalPoints[i], 7));
                                calibrationPointTemp.SequenceNumber = i + 1;
                                calibrationProfile.Points.Add(calibrationPointTemp);
                            }
                            calibrationProfile.Cycles = decreaseTestResultInfo.Repeats;
                            // isUp is always false in this branch, so AsFoundData keeps its
                            // previous value.
                            if (isUp) calibrationRecord.AsFoundData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, calibrationProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                            // AsLeftData is the only data set created in this branch and receives
                            // every entry built below.
                            calibrationRecord.AsLeftData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, calibrationProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                            ObservableCollection<DialPressureGaugeSetPointData> decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                            ObservableCollection<DialPressureGaugeSetPointData> increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                            // One pass per decrease cycle, reading ProcessDatas[k].
                            for (int k = 0; k < decreaseTestResultInfo.Repeats; k++)
                            {
                                decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();

                                // tempTappingData is read only under isTapping.
                                DITappingTestProcessData tempTappingData = decreaseTestResultInfo.ProcessDatas[k] as DITappingTestProcessData;
                                DITestProcessData tempDecreaseTestResultInfo = decreaseTestResultInfo.ProcessDatas[k];
                                for (int i = 0; i < decreaseTestResultInfo.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo();
                                    calibrationPointTemp.SequenceNumber = i + 1;
                                    calibrationPointTemp.Unit = (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).InputInfo.Unit.Name;
                                    double point = floatToDouble(decreaseTestResultInfo.CalPoints[i]);
                                    calibrationPointTemp.SetPoint = (double)point;
                                    if (!isSingle)
                                    {
                                        // Two-way decrease entries for AsLeftData, with sequence
                                        // numbers 1 to n up and 2n down to n+1.
                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                        setPointDataIncrease.SequenceNumber = i + 1;
                                        setPointDataDecrease.SequenceNumber = (2 * decreaseTestResultInfo.CalPoints.Length) - i;
                                        setPointDataIncrease.CycleIndex = k + 1;
                                        setPointDataDecrease.CycleIndex = k + 1;
                                        setPointDataIncrease.DataDigits = tempDecreaseTestResultInfo.OutputDecimals;
                                        setPointDataDecrease.DataDigits = tempDecreaseTestResultInfo.OutputDecimals;
                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                        // floatToDouble is used here instead of a plain cast. The
                                        // readings are otherwise the same as in the other
                                        // branches.
                                        double refUp = floatToDouble(tempDecreaseTestResultInfo.InputUpDatas[i]);
                                        double refDown = floatToDouble(tempDecreaseTestResultInfo.InputDownDatas[i]);
                                        double outputUp = floatToDouble(tempDecreaseTestResultInfo.OutputUpDatas[i]);
                                        double outputDown = floatToDouble(tempDecreaseTestResultInfo.OutputDownDatas[i]);
                                        setPointDataIncrease.RefValue = refUp;
                                        setPointDataDecrease.RefValue = refDown;
                                        setPointDataIncrease.TappedUUTValue = outputUp;
                                        setPointDataDecrease.TappedUUTValue = outputDown;
                                        if (isTapping)
                                        {
                                            // The not-tapped readings are converted with
                                            // floatToDouble too, so all values in this branch pass
                                            // through the same conversion.
                                            double notTappedUp = floatToDouble(tempTappingData.OutputUpNotTappedDatas[i]);
                                            double notTappedDown = floatToDouble(tempTappingData.OutputDownNotTappedDatas[i]);
                                            setPointDataIncrease.NotTappedUUTValue = notTappedUp;
                                            setPointDataDecrease.NotTappedUUTValue = notTappedDown;
                                        }
                                        else
                                        {
                                            // Without tapping, the converted tapped outputs are
                                            // reused as not-tapped values.
                                            setPointDataIncrease.NotTappedUUTValue = outputUp;
                                            setPointDataDecrease.NotTappedUUTValue = outputDown;
                                        }
                                        increasedata.Add(setPointDataIncrease);
                                        decreasedata.Add(setPointDataDecrease);
                                        // DivisionMethod for AsLeftData is set inside the point
                                        // loop here and set again after it.
                                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    }
                                    else
                                    {
                                        // This line dereferences AsFoundData, which this branch
                                        // does not create.
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                        setPointDataIncrease.SequenceNumber = i + 1;
                                        setPointDataDecrease.SequenceNumber = (2 * decreaseTestResultInfo.CalPoints.Length) - i;
                                        setPointDataIncrease.CycleIndex = k + 1;
                                        setPointDataDecrease.CycleIndex = k + 1;
                                        setPointDataIncrease.DataDigits = tempDecreaseTestResultInfo.OutputDecimals;
                                        setPointDataDecrease.DataDigits = tempDecreaseTestResultInfo.OutputDecimals;
                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                        setPointDataIncrease.RefValue = tempDecreaseTestResultInfo.InputUpDatas[i];
                                        setPointDataDecrease.RefValue = setPointDataIncrease.RefValue;
                                        setPointDataIncrease.TappedUUTValue = tempDecreaseTestResultInfo.OutputUpDatas[i];
                                        setPointDataDecrease.TappedUUTValue = setPointDataIncrease.TappedUUTValue;
                                        if (isTapping)
                                        {
                                            setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                            setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                        }
                                        else
                                        {
                                            setPointDataIncrease.NotTappedUUTValue = tempDecreaseTestResultInfo.OutputUpDatas[i];
                                            setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                        }
                                        increasedata.Add(setPointDataIncrease);
                                    }
                                }
                                // isUp is false here, so only AsLeftData's method is actually set.
                                if (isSingle)
                                {
                                    if (isUp) calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    for (int i = 0; i < increasedata.Count; i++)
                                    {
                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                    }
                                }
                                else
                                {
                                    if (isUp) calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    for (int i = 0; i < increasedata.Count; i++)
                                    {
                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                    }
                                    // Decrease entries are appended from the end of the list, so
                                    // each cycle runs in ascending sequence order.
                                    for (int i = decreasedata.Count - 1; i > -1; i--)
                                    {
                                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(decreasedata[i]);
                                    }
                                }
                            }
                            // isUp is false in this branch, so this block is not reached.
                            if (isUp)
                            {
                                for (int k = 0; k < decreaseTestResultInfo.Repeats; k++)
                                {
                                    decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                    increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                    for (int i = 0; i < decreaseTestResultInfo.CalPoints.Length; i++)
                                    {
                                        CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo();
                                        calibrationPointTemp.SequenceNumber = i + 1;
                                        calibrationPointTemp.Unit = (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).InputInfo.Unit.Name;
                                        double point = floatToDouble(decreaseTestResultInfo.CalPoints[i]);
                                        calibrationPointTemp.SetPoint = (double)point;
                                        if (!isSingle)
                                        {
                                            DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                            DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                            setPointDataIncrease.SequenceNumber = i + 1;
                                            setPointDataDecrease.SequenceNumber = (2 * decreaseTestResultInfo.CalPoints.Length) - i;
                                            setPointDataIncrease.CycleIndex = k + 1;
                                            setPointDataDecrease.CycleIndex = k + 1;
                                            setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                            setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                            increasedata.Add(setPointDataIncrease);
                                            decreasedata.Add(setPointDataDecrease);
                                        }
                                        else
                                        {
                                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                            DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                            DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                            setPointDataIncrease.SequenceNumber = i + 1;
                                            setPointDataDecrease.SequenceNumber = (2 * decreaseTestResultInfo.CalPoints.Length) - i;
                                            setPointDataIncrease.CycleIndex = k + 1;
                                            setPointDataDecrease.CycleIndex = k + 1;
                                           
                                            setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                            setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                            increasedata.Add(setPointDataIncrease);
                                        }

                                    }
                                    if (isSingle)
                                    {
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        for (int i = 0; i < increasedata.Count; i++)
                                        {
                                            (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                        }
                                    }
                                    else
                                    {
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                        for (int i = 0; i < increasedata.Count; i++)
                                        {
                                            (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                        }
                                        for (int i = decreasedata.Count - 1; i > -1; i--)
                                        {
                                            (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(decreasedata[i]);
                                        }
                                    }
                                }
                            }
                            // isUp is false here as well, so only the as-left verdict below is
                            // written.
                            if (isUp)
                            {
                                calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                                calibrationRecord.AsFoundData.Calculate();
                                calibrationRecord.CalibrationInfo.CalibrationResult = (calibrationRecord.AsFoundData).TestResult;
                            }
                            // Only the as-left data is calculated, and it alone sets the verdict.
                            calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                            calibrationRecord.AsLeftData.Calculate();
                            calibrationRecord.CalibrationInfo.CalibrationResult = (calibrationRecord.AsLeftData).TestResult;
                            // The decrease-only record is saved with the as-left verdict and
                            // counted like any other record.
                            SaveToDataCenterAndDUT(calibrationRecord, diDial);
                            recordNos += String.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                            ImportTaskCount++;
                        }

                    }
                    else
                    {
                        // Precision gauge variant of the paired import, with the same rules as the
                        // dial variant above.
                        calibrationRecord.UUTInfo = new PrecisionPressureGaugeInfo();
                        // The precision UUT type is looked up. The sub-type read right after it
                        // takes the first entry of its sub-type list.
                        calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE).FirstOrDefault();
                        calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                        calibrationRecord.UUTInfo.UUTName = diDial.DeviceName;
                        calibrationRecord.UUTInfo.SubUUTType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList[0];
                        calibrationRecord.UUTInfo.UUTID = diDial.Id.ToString("N");
                        UUT uut = null;
                        // With UUT search off, only the serial number is copied and uut stays
                        // null.
                        if (IsNotSearchUUT)
                        {
                            calibrationRecord.UUTInfo.FactoryNo = diDial.SN;
                        }
                        else
                        {
                            GetUUTDetailInfo(calibrationRecord, diDial.SN, ref uut);
                        }
                        calibrationRecord.UUTInfo.InstallLocation = diDial.Location;
                        double min = floatToDouble(diDial.InputInfo.LRV);
                        double max = floatToDouble(diDial.InputInfo.URV);
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range = new PressureRange(min, max, diDial.InputInfo.Unit.Name);
                        // This return skips the catch and leaves the counters and recordNos as
                        // they were.
                        if ((calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range.Unit == null) return;
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45(diDial.ScaleDivision, 6);
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                        switch (diDial.InputInfo.PressureType)
                        {
                            case Selbera.Comm.Data.Common.PressureType.Absolute: (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.A; break;
                            case Selbera.Comm.Data.Common.PressureType.Differential: (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.D; break;
                            case Selbera.Comm.Data.Common.PressureType.Gauge: (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.G; break;
                        }
                        // The precision default profile decides the standard handling for the
                        // pair.
                        calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                        ObservableCollection<UUTConfiguration> uutConfigList = new ObservableCollection<UUTConfiguration>();
                        uutConfigList.Add(calibrationRecord.UUTConfiguration);
                        CalibrationItemHelper.Init(uutConfigList);
                        uutConfigList = new ObservableCollection<UUTConfiguration>();
                        uutConfigList.Add(calibrationRecord.UUTConfiguration);
                        GlobalParamDAO.LoadCalibrationItemsSetting(uutConfigList);
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                        // TappedChanges follows the merged isTapping under JJG only.
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            if (isTapping)
                                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = Cal2.DomainModel.TestConfiguration.CalibrationItemConfig.JoinCalibration; return true; });
                            else
                                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = Cal2.DomainModel.TestConfiguration.CalibrationItemConfig.NeverCalibration; return true; });
                        }

                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy = new PressureAccuracy();
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                            (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                        else
                        {
                            (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type = AccuracyType.FullSpan;
                        }
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(diDial.AccuracyFS, 7);
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.ToString();
                        try
                        {
                            // A grade not found in the precision list raises an exception, and the
                            // catch below adds and saves it.
                            double a = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                        }
                        catch
                        {
                            // The grade goes into the precision gauge custom list, stored under
                            // its own key.
                            GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent);
                            SystemSetDAO systemSetDAO = new SystemSetDAO("", "CalSettings");
                            systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "PrecisionPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                            systemSetDAO.Save();
                        }
                        // One record number for the paired precision record.
                        SetRecordNo(calibrationRecord);
                        if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                            calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).DeviceName;
                        // The UUT's interval is preferred when both of its values exist.
                        if (uut != null && uut.CalInterval != null && uut.CalIntervalDateType != null)
                        {
                            calibrationRecord.CalibrationInfo.CalIntervalValue = uut.CalInterval;
                            calibrationRecord.CalibrationInfo.CalIntervalDateType = uut.CalIntervalDateType;
                        }
                        else
                        {
                            CalibratingPeriodDefinition CalibrationInfo = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                            if (CalibrationInfo != null)
                            {
                                calibrationRecord.CalibrationInfo.CalIntervalValue = CalibrationInfo.Value;
                                calibrationRecord.CalibrationInfo.CalIntervalDateType = CalibrationInfo.DateType.ID;
                            }
                        }
                        // The full list of date types is attached to the record.
                        calibrationRecord.CalibrationInfo.CalIntervalTypes = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();
                        calibrationRecord.CalibrationInfo.Remark = diDial.Notes;
                        if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                        {
                            calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                            calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                            calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                            foreach (IndustryNorm c in calibrationRecord.UUTConfiguration.IndustryNorms)
                            {
                                SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(c);
                                calibrationRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
                            }
                        }
                        // JJG gives a verification record with JJGCalibrationMode following
                        // IsCalibrationMode.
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
                        // The up result, when present, drives the record. Otherwise the decrease
                        // result does.
                        if ((isUp && isDecrease) || (isUp && isDecrease == false))
                        {
                            // The up result supplies the dates and, through the condition above,
                            // the whole record layout.
                            calibrationRecord.CalibrationInfo.CalibrationDate = tempUpDownTestResultInfo.ExecuteDateTime;
                            calibrationRecord.CalibrationInfo.ReceivedDate = tempUpDownTestResultInfo.ExecuteDateTime.AddDays(-1);
                            calibrationRecord.CalibrationInfo.VerificationDate = null;
                            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                            calibrationRecord.CalibrationInfo.Temperature = tempUpDownTestResultInfo.Temperature.ToString();
                            calibrationRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                            calibrationRecord.CalibrationInfo.Humidity = tempUpDownTestResultInfo.Humidity.ToString();
                            // Profile points, count and cycles come from the up result.
                            PressureCalibrationProfile calibrationProfile = new PressureCalibrationProfile();
                            calibrationProfile.Range = (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range;
                            calibrationProfile.IsTapping = isTapping;
                            calibrationProfile.SetPointNumber = tempUpDownTestResultInfo.CalPoints.Length;
                            calibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                            for (int i = 0; i < tempUpDownTestResultInfo.CalPoints.Length; i++)
                            {
                                CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(tempUpDownTestResultInfo.CalPoints[i], 7));
                                calibrationPointTemp.SequenceNumber = i + 1;
                                calibrationProfile.Points.Add(calibrationPointTemp);
                            }
                            calibrationProfile.Cycles = tempUpDownTestResultInfo.Repeats;
                            // AsFoundData is created from the up result, and AsLeftData is created
                            // only with a decrease result.
                            calibrationRecord.AsFoundData = new PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo, calibrationProfile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                            if (isDecrease) calibrationRecord.AsLeftData = new PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo, calibrationProfile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                            ObservableCollection<DialPressureGaugeSetPointData> decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                            ObservableCollection<DialPressureGaugeSetPointData> increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                            // One pass per up-result cycle into AsFoundData.
                            for (int k = 0; k < tempUpDownTestResultInfo.Repeats; k++)
                            {
                                decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                DITappingTestProcessData tempTappingData = tempUpDownTestResultInfo.ProcessDatas[k] as DITappingTestProcessData;
                                DITestProcessData tempUpTestResultInfo = tempUpDownTestResultInfo.ProcessDatas[k];
                                for (int i = 0; i < tempUpDownTestResultInfo.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo();
                                    calibrationPointTemp.SequenceNumber = i + 1;
                                    calibrationPointTemp.Unit = (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).InputInfo.Unit.Name;
                                    double point = floatToDouble(tempUpDownTestResultInfo.CalPoints[i]);
                                    calibrationPointTemp.SetPoint = (double)point;
                                    if (!isSingle)
                                    {

                                        // Two-way up entries for AsFoundData with full readings.
                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                        setPointDataIncrease.SequenceNumber = i + 1;
                                        setPointDataDecrease.SequenceNumber = (2 * tempUpDownTestResultInfo.CalPoints.Length) - i;
                                        setPointDataIncrease.CycleIndex = k + 1;
                                        setPointDataDecrease.CycleIndex = k + 1;
                                      
                                        setPointDataIncrease.DataDigits = tempUpTestResultInfo.OutputDecimals;
                                        setPointDataDecrease.DataDigits = tempUpTestResultInfo.OutputDecimals;
                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                        setPointDataIncrease.RefValue = tempUpTestResultInfo.InputUpDatas[i];
                                        setPointDataDecrease.RefValue = tempUpTestResultInfo.InputDownDatas[i];
                                        setPointDataIncrease.TappedUUTValue = tempUpTestResultInfo.OutputUpDatas[i];
                                        setPointDataDecrease.TappedUUTValue = tempUpTestResultInfo.OutputDownDatas[i];
                                        if (isTapping)
                                        {
                                            setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                            setPointDataDecrease.NotTappedUUTValue = tempTappingData.OutputDownNotTappedDatas[i];
                                        }
                                        else
                                        {
                                            setPointDataIncrease.NotTappedUUTValue = tempUpTestResultInfo.OutputUpDatas[i];
                                            setPointDataDecrease.NotTappedUUTValue = tempUpTestResultInfo.OutputDownDatas[i];
                                        }
                                        increasedata.Add(setPointDataIncrease);
                                        decreasedata.Add(setPointDataDecrease);
                                    }
                                    else
                                    {
                                        // One-way up entries. Only the increase entry is
                                        // collected.
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                        setPointDataIncrease.SequenceNumber = i + 1;
                                        setPointDataDecrease.SequenceNumber = (2 * tempUpDownTestResultInfo.CalPoints.Length) - i;
                                        setPointDataIncrease.CycleIndex = k + 1;
                                        setPointDataDecrease.CycleIndex = k + 1;
                                        setPointDataIncrease.DataDigits = tempUpTestResultInfo.OutputDecimals;
                                        setPointDataDecrease.DataDigits = tempUpTestResultInfo.OutputDecimals;
                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                        setPointDataIncrease.RefValue = tempUpTestResultInfo.InputUpDatas[i];
                                        setPointDataDecrease.RefValue = setPointDataIncrease.RefValue;
                                        setPointDataIncrease.TappedUUTValue = tempUpTestResultInfo.OutputUpDatas[i];
                                        setPointDataDecrease.TappedUUTValue = setPointDataIncrease.TappedUUTValue;
                                        if (isTapping)
                                        {
                                            setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                            setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                        }
                                        else
                                        {
                                            setPointDataIncrease.NotTappedUUTValue = tempUpTestResultInfo.OutputUpDatas[i];
                                            setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                        }
                                        increasedata.Add(setPointDataIncrease);
                                    }

                                }
                                // AsLeftData's method is set only when it exists.
                                if (isSingle)
                                {
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    if (isDecrease) calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    for (int i = 0; i < increasedata.Count; i++)
                                    {
                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                    }
                                }
                                else
                                {
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    if (isDecrease) calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    for (int i = 0; i < increasedata.Count; i++)
                                    {
                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                    }
                                    for (int i = decreasedata.Count - 1; i > -1; i--)
                                    {
                                        (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(decreasedata[i]);
                                    }
                                }
                            }
                            // As-left entries come from the decrease result, cycle by cycle.
                            if (isDecrease)
                            {
                                for (int k = 0; k < tempUpDownTestResultInfo.Repeats; k++)
                                {
                                    decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                    increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();

                                    DITappingTestProcessData tempTappingData = new DITappingTestProcessData();
                                    DITestProcessData tempDecreaseTestResultInfo = new DITestProcessData();
                                    // The placeholders made just above are replaced at once, since
                                    // this block runs only when isDecrease is true.
                                    if (isDecrease) { tempTappingData = decreaseTestResultInfo.ProcessDatas[k] as DITappingTestProcessData; tempDecreaseTestResultInfo = decreaseTestResultInfo.ProcessDatas[k]; }
                                    for (int i = 0; i < tempUpDownTestResultInfo.CalPoints.Length; i++)
                                    {
                                        CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo();
                                        calibrationPointTemp.SequenceNumber = i + 1;
                                        calibrationPointTemp.Unit = (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).InputInfo.Unit.Name;
                                        double point = floatToDouble(tempUpDownTestResultInfo.CalPoints[i]);
                                        calibrationPointTemp.SetPoint = (double)point;
                                        if (!isSingle)
                                        {
                                            // Two-way as-left entries. The readings come from the
                                            // decrease result.
                                            DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                            DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                            setPointDataIncrease.SequenceNumber = i + 1;
                                            setPointDataDecrease.SequenceNumber = (2 * tempUpDownTestResultInfo.CalPoints.Length) - i;
                                            setPointDataIncrease.CycleIndex = k + 1;
                                            setPointDataDecrease.CycleIndex = k + 1;
                                            setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                            setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                            // This check is always true inside the isDecrease
                                            // block. Readings and digits are copied only under it.
                                            if (isDecrease)
                                            {
                                                setPointDataIncrease.DataDigits = tempDecreaseTestResultInfo.OutputDecimals;
                                                setPointDataDecrease.DataDigits = tempDecreaseTestResultInfo.OutputDecimals;
                                                setPointDataIncrease.RefValue = tempDecreaseTestResultInfo.InputUpDatas[i];
                                                setPointDataDecrease.RefValue = tempDecreaseTestResultInfo.InputDownDatas[i];
                                                setPointDataIncrease.TappedUUTValue = tempDecreaseTestResultInfo.OutputUpDatas[i];
                                                setPointDataDecrease.TappedUUTValue = tempDecreaseTestResultInfo.OutputDownDatas[i];
                                                if (isTapping)
                                                {
                                                    setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                                    setPointDataDecrease.NotTappedUUTValue = tempTappingData.OutputDownNotTappedDatas[i];
                                                }
                                                else
                                                {
                                                    setPointDataIncrease.NotTappedUUTValue = tempDecreaseTestResultInfo.OutputUpDatas[i];
                                                    setPointDataDecrease.NotTappedUUTValue = tempDecreaseTestResultInfo.OutputDownDatas[i];
                                                }
                                            }
                                            increasedata.Add(setPointDataIncrease);
                                            decreasedata.Add(setPointDataDecrease);
                                        }
                                        else
                                        {
                                            // One-way as-left entries built from the decrease
                                            // result's up arrays.
                                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                            DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                            DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                            setPointDataIncrease.SequenceNumber = i + 1;
                                            setPointDataDecrease.SequenceNumber = (2 * tempUpDownTestResultInfo.CalPoints.Length) - i;
                                            setPointDataIncrease.CycleIndex = k + 1;
                                            setPointDataDecrease.CycleIndex = k + 1;
                                            setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                            setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                            if (isDecrease)
                                            {
                                                setPointDataIncrease.DataDigits = tempDecreaseTestResultInfo.OutputDecimals;
                                                setPointDataDecrease.DataDigits = tempDecreaseTestResultInfo.OutputDecimals;
                                                setPointDataIncrease.RefValue = tempDecreaseTestResultInfo.InputUpDatas[i];
                                                setPointDataDecrease.RefValue = setPointDataIncrease.RefValue;
                                                setPointDataIncrease.TappedUUTValue = tempDecreaseTestResultInfo.OutputUpDatas[i];
                                                setPointDataDecrease.TappedUUTValue = setPointDataIncrease.TappedUUTValue;
                                                if (isTapping)
                                                {
                                                    setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                                    setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                                }
                                                else
                                                {
                                                    setPointDataIncrease.NotTappedUUTValue = tempDecreaseTestResultInfo.OutputUpDatas[i];
                                                    setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                                }
                                            }
                                            increasedata.Add(setPointDataIncrease);
                                        }
                                    }
                                    // Both methods are set from isSingle, with AsLeftData guarded.
                                    if (isSingle)
                                    {
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        if (isDecrease) calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        for (int i = 0; i < increasedata.Count; i++)
                                        {
                                            (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                        }
                                    }
                                    else
                                    {
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                        if (isDecrease) calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                        for (int i = 0; i < increasedata.Count; i++)
                                        {
                                            (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                        }
                                        for (int i = decreasedata.Count - 1; i > -1; i--)
                                        {
                                            (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(decreasedata[i]);
                                        }
                                    }
                                }
                            }
                            // The as-found verdict is written first and replaced by the as-left
                            // one when a decrease result exists.
                            if (isUp)
                            {
                                calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                                calibrationRecord.AsFoundData.Calculate();
                                calibrationRecord.CalibrationInfo.CalibrationResult = (calibrationRecord.AsFoundData).TestResult;
                            }
                            if (isDecrease)
                            {
                                calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                                calibrationRecord.AsLeftData.Calculate();
                                calibrationRecord.CalibrationInfo.CalibrationResult = (calibrationRecord.AsLeftData).TestResult;
                            }

                            // One paired precision record is saved and counted.
                            SaveToDataCenterAndDUT(calibrationRecord, diDial);
                            recordNos += String.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                            ImportTaskCount++;
                        }
                        else
                        {
                            // Decrease-only precision record: the decrease result supplies the
                            // dates, environment, points and cycles.
                            calibrationRecord.CalibrationInfo.CalibrationDate = decreaseTestResultInfo.ExecuteDateTime;
                            calibrationRecord.CalibrationInfo.ReceivedDate = decreaseTestResultInfo.ExecuteDateTime.AddDays(-1);
                            calibrationRecord.CalibrationInfo.VerificationDate = null;
                            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                            calibrationRecord.CalibrationInfo.Temperature = decreaseTestResultInfo.Temperature.ToString();
                            calibrationRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                            calibrationRecord.CalibrationInfo.Humidity = decreaseTestResultInfo.Humidity.ToString();
                            // The profile comes from the decrease result.
                            PressureCalibrationProfile calibrationProfile = new PressureCalibrationProfile();
                            calibrationProfile.Range = (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range;
                            calibrationProfile.IsTapping = isTapping;
                            calibrationProfile.SetPointNumber = decreaseTestResultInfo.CalPoints.Length;
                            calibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                            for (int i = 0; i < decreaseTestResultInfo.CalPoints.Length; i++)
                            {
                                CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(decreaseTestResultInfo.CalPoints[i], 7));
                                calibrationPointTemp.SequenceNumber = i + 1;
                                calibrationProfile.Points.Add(calibrationPointTemp);
                            }
                            calibrationProfile.Cycles = decreaseTestResultInfo.Repeats;
                            // As in the dial branch, isUp is false here, so only as-left data is
                            // created.
                            if (isUp) calibrationRecord.AsFoundData = new PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo, calibrationProfile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                            // Only AsLeftData is created here, and all entries below go into it.
                            calibrationRecord.AsLeftData = new PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo, calibrationProfile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                            ObservableCollection<DialPressureGaugeSetPointData> decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                            ObservableCollection<DialPressureGaugeSetPointData> increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                            // One pass per decrease cycle.
                            for (int k = 0; k < decreaseTestResultInfo.Repeats; k++)
                            {
                                decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();

                                // tempTappingData is read only when isTapping is true.
                                DITappingTestProcessData tempTappingData = decreaseTestResultInfo.ProcessDatas[k] as DITappingTestProcessData;
                                DITestProcessData tempDecreaseTestResultInfo = decreaseTestResultInfo.ProcessDatas[k];
                                for (int i = 0; i < decreaseTestResultInfo.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo();
                                    calibrationPointTemp.SequenceNumber = i + 1;
                                    calibrationPointTemp.Unit = (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).InputInfo.Unit.Name;
                                    double point = floatToDouble(decreaseTestResultInfo.CalPoints[i]);
                                    calibrationPointTemp.SetPoint = (double)point;
                                    if (!isSingle)
                                    {
                                        // Two-way as-left entries with full readings from the
                                        // decrease result.
                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                        setPointDataIncrease.SequenceNumber = i + 1;
                                        setPointDataDecrease.SequenceNumber = (2 * decreaseTestResultInfo.CalPoints.Length) - i;
                                        setPointDataIncrease.CycleIndex = k + 1;
                                        setPointDataDecrease.CycleIndex = k + 1;
                                        setPointDataIncrease.DataDigits = tempDecreaseTestResultInfo.OutputDecimals;
                                        setPointDataDecrease.DataDigits = tempDecreaseTestResultInfo.OutputDecimals;
                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                        setPointDataIncrease.RefValue = tempDecreaseTestResultInfo.InputUpDatas[i];
                                        setPointDataDecrease.RefValue = tempDecreaseTestResultInfo.InputDownDatas[i];
                                        setPointDataIncrease.TappedUUTValue = tempDecreaseTestResultInfo.OutputUpDatas[i];
                                        setPointDataDecrease.TappedUUTValue = tempDecreaseTestResultInfo.OutputDownDatas[i];
                                        if (isTapping)
                                        {
                                            setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                            setPointDataDecrease.NotTappedUUTValue = tempTappingData.OutputDownNotTappedDatas[i];
                                        }
                                        else
                                        {
                                            setPointDataIncrease.NotTappedUUTValue = tempDecreaseTestResultInfo.OutputUpDatas[i];
                                            setPointDataDecrease.NotTappedUUTValue = tempDecreaseTestResultInfo.OutputDownDatas[i];
                                        }
                                        increasedata.Add(setPointDataIncrease);
                                        decreasedata.Add(setPointDataDecrease);
                                        // The method is set inside the loop and again after it.
                                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    }
                                    else
                                    {
                                        // One-way as-left entries; only the increase entry is
                                        // collected.
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                        DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPointTemp);
                                        setPointDataIncrease.SequenceNumber = i + 1;
                                        setPointDataDecrease.SequenceNumber = (2 * decreaseTestResultInfo.CalPoints.Length) - i;
                                        setPointDataIncrease.CycleIndex = k + 1;
                                        setPointDataDecrease.CycleIndex = k + 1;
                                        setPointDataIncrease.DataDigits = tempDecreaseTestResultInfo.OutputDecimals;
                                        setPointDataDecrease.DataDigits = tempDecreaseTestResultInfo.OutputDecimals;
                                        setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                        setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                        setPointDataIncrease.RefValue = tempDecreaseTestResultInfo.InputUpDatas[i];
                                        setPointDataDecrease.RefValue = setPointDataIncrease.RefValue;
                                        setPointDataIncrease.TappedUUTValue = tempDecreaseTestResultInfo.OutputUpDatas[i];
                                        setPointDataDecrease.TappedUUTValue = setPointDataIncrease.TappedUUTValue;
                                        if (isTapping)
                                        {
                                            setPointDataIncrease.NotTappedUUTValue = tempTappingData.OutputUpNotTappedDatas[i];
                                            setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                        }
                                        else
                                        {
                                            setPointDataIncrease.NotTappedUUTValue = tempDecreaseTestResultInfo.OutputUpDatas[i];
                                            setPointDataDecrease.NotTappedUUTValue = setPointDataIncrease.NotTappedUUTValue;
                                        }
                                        increasedata.Add(setPointDataIncrease);
                                    }
                                }
                                // isUp is false, so only AsLeftData's method is set.
                                if (isSingle)
                                {
                                    if (isUp) calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    for (int i = 0; i < increasedata.Count; i++)
                                    {
                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                    }
                                }
                                else
                                {
                                    if (isUp) calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    for (int i = 0; i < increasedata.Count; i++)
                                    {
                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                    }
                                    for (int i = decreasedata.Count - 1; i > -1; i--)
                                    {
                                        (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(decreasedata[i]);
                                    }
                                }
                            }
                            // isUp is false in this branch, so this set-point block for
                            // AsFoundData never runs.
                            if (isUp)
                            {
                                for (int k = 0; k < decreaseTestResultInfo.Repeats; k++)
                                {
                                    decreasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                    increasedata = new ObservableCollection<DialPressureGaugeSetPointData>();
                                    for (int i = 0; i < decreaseTestResultInfo.CalPoints.Length; i++)
                                    {
                                        CalibrationPointInfo calibrationPointTemp = new CalibrationPointInfo();
                                        calibrationPointTemp.SequenceNumber = i + 1;
                                        calibrationPointTemp.Unit = (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).InputInfo.Unit.Name;
                                        double point = floatToDouble(decreaseTestResultInfo.CalPoints[i]);
                                        calibrationPointTemp.SetPoint = (double)point;
                                        if (!isSingle)
                                        {
                                            DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                            DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                            setPointDataIncrease.SequenceNumber = i + 1;
                                            setPointDataDecrease.SequenceNumber = (2 * decreaseTestResultInfo.CalPoints.Length) - i;
                                            setPointDataIncrease.CycleIndex = k + 1;
                                            setPointDataDecrease.CycleIndex = k + 1;
                                            setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                            setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                            increasedata.Add(setPointDataIncrease);
                                            decreasedata.Add(setPointDataDecrease);
                                        }
                                        else
                                        {
                                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                            DialPressureGaugeSetPointData setPointDataIncrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                            DialPressureGaugeSetPointData setPointDataDecrease = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPointTemp);
                                            setPointDataIncrease.SequenceNumber = i + 1;
                                            setPointDataDecrease.SequenceNumber = (2 * decreaseTestResultInfo.CalPoints.Length) - i;
                                            setPointDataIncrease.CycleIndex = k + 1;
                                            setPointDataDecrease.CycleIndex = k + 1;
                                           
                                            setPointDataIncrease.CalibrationPoint = calibrationPointTemp;
                                            setPointDataDecrease.CalibrationPoint = calibrationPointTemp;
                                            increasedata.Add(setPointDataIncrease);
                                        }

                                    }
                                    if (isSingle)
                                    {
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        for (int i = 0; i < increasedata.Count; i++)
                                        {
                                            (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                        }
                                    }
                                    else
                                    {
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                        for (int i = 0; i < increasedata.Count; i++)
                                        {
                                            (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(increasedata[i]);
                                        }
                                        for (int i = decreasedata.Count - 1; i > -1; i--)
                                        {
                                            (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(decreasedata[i]);
                                        }
                                    }
                                }
                            }
                            if (isUp)
                            {
                                calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                                calibrationRecord.AsFoundData.Calculate();
                                calibrationRecord.CalibrationInfo.CalibrationResult = (calibrationRecord.AsFoundData).TestResult;
                            }
                            // The record's verdict is the as-left verdict.
                            calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                            // The as-left data is calculated, and its verdict is the record's
                            // verdict.
                            calibrationRecord.AsLeftData.Calculate();
                            calibrationRecord.CalibrationInfo.CalibrationResult = (calibrationRecord.AsLeftData).TestResult;
                            // The decrease-only precision record is saved and counted.
                            SaveToDataCenterAndDUT(calibrationRecord, diDial);
                            recordNos += String.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                            ImportTaskCount++;
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Any failure marks the whole import as not done. The message names the device and
                // is shown on the UI thread.
                IsTaskResultImported = false;
                // IsTaskResultImported is cleared first. info is the localized caption.
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                // Example: device name "PG-01" and failure text T give the message "PG-01 T".
                string message = string.Format("{0} {1}", (taskSelect.TaskInstrument as DIInstrumentPressureDialGauge).DeviceName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                // The message box is shown through DispatcherInvoke with strings that were built
                // beforehand.
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(info, message);
                });
                // The exception is logged and not rethrown, so the caller returns normally, with
                // recordNos holding any numbers saved before the failure.
                Cal2Logger.Instance.Exception(ex);
            }
        }

    }
}
