/*
 * Turns one scanned pressure-gauge task into a saved calibration record. The task's error value,
 * or a company value of 200, picks a dial or a precision gauge type. That choice sets the UUT
 * info, default configuration, accuracy, record number, interval and norms, and a set-point
 * profile. The flat reading lists are then split into per-cycle blocks of up-stroke and
 * down-stroke entries, which go into AsFoundData and AsLeftData according to calibration mode,
 * standard and task status. The set the status does not keep is dropped, the rest are calculated,
 * and the record is saved and its number appended to recordNos. Along the way the code reads
 * GlobalParam.Instance settings, uutTypeList, IsNotMatchUUT and the tempUUT passed by reference.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    using Cal2.MetrologyBase;
    using Cal2.Util;
    using Cal2.Wpf.Business.Base.DataClass;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase.Localization;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cal2.DataAccess;
    using Cal2.DataAccess.Config;
    using Cal2.DataAccess.DataClass;
    using DomainModel;
    using DomainModel.Calibration;
    using DomainModel.Calibration.CalibrationPoint;
    using DomainModel.Calibration.Profiles;
    using DomainModel.Calibration.SetPointData;
    using DomainModel.Calibration.TestData;
    using DomainModel.Calibration.UUTInfo;
    using DomainModel.Common;
    using DomainModel.TestConfiguration;

    public partial class APCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Builds and saves one record from scanedTask. calibrationRecord is passed by value, so
        /// when GetUUTDetailInfo returns a different record, only the local variable changes, and
        /// the record saved is that local one. recordNos and tempUUT are ref parameters. recordNos
        /// gains this record's number only when the save is reached. tempUUT may be set by
        /// GetUUTDetailInfo and is read later to choose the calibration interval. The method
        /// returns nothing, and a failure shows only as the message box and the log entry.
        /// </summary>
        public void ImportDialData(ScanedTask scanedTask, CalibrationRecord calibrationRecord, ref string recordNos,
            ref UUT tempUUT)
        {
            // RunTestMode2 is called before the try block, so an exception it throws reaches the
            // caller instead of the failure message below.
            RunTestMode2(ref scanedTask);
            // Everything from here to the save forms one unit. An exception at any step jumps to
            // the catch at the end, so the record is not saved. Settings written earlier, such as
            // a custom accuracy saved to CalSettings, stay written.
            try
            {
                // Lists of up-stroke (right) and down-stroke (left) set-point entries for the
                // cycle being built. The same two variables serve the as-found pass, the
                // as-found-from-as-left pass and the as-left pass, and each cycle replaces them.
                ObservableCollection<DialPressureGaugeSetPointData> asFoundRightData;
                ObservableCollection<DialPressureGaugeSetPointData> asFoundLeftData;
                // A full-span error of 1.0 or more, or a Company value of 200, imports the task as
                // a dial gauge. Anything else imports it as a precision gauge. The same test is
                // repeated before each cast to a test-data class below, and the two must stay
                // identical.
                if (scanedTask.TaskData.RangeErrorValue - 1.0f >= 0.0f || (int)ACalProductInfo.Company == 200)
                {
                    #region Record

                    // A new info object replaces whatever UUTInfo the caller's record held. Later
                    // steps therefore start from the object's defaults plus what is set here and
                    // by GetUUTDetailInfo.
                    calibrationRecord.UUTInfo = new DialPressureGaugeInfo();
                    // FirstOrDefault takes the first entry with a matching type ID when
                    // uutTypeList holds several, and yields null when it holds none.
                    calibrationRecord.UUTInfo.UUTType =
                        uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE).FirstOrDefault();
                    // Both gauge kinds use the pressure-instrument classification. Only UUTType
                    // and the info class differ between the branches.
                    calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                    // If type 100100 is missing from uutTypeList, UUTType is null and this throws
                    // into the outer failure path.
                    calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                    // Without a matched UUT, only the task name is recorded, as the factory
                    // number.
                    if (IsNotMatchUUT)
                    {
                        // GetUUTDetailInfo is not called on this path, so tempUUT keeps whatever
                        // the caller passed in. The interval step below still reads that value.
                        calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;
                    }
                    else
                    {
                        // GetUUTDetailInfo may return a different record and sets tempUUT through
                        // ref. All later steps use the returned record.
                        calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskData.TaskName, ref tempUUT);
                    }

                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range =
                        new PressureRange(scanedTask.TaskData.OutputingLow, scanedTask.TaskData.OutputingHigh,
                            GetValidOutputUnit(scanedTask.TaskData));
                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Resolution =
                        DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.Resolution, 7);
                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).ServiceCondition =
                        GlobalParam.Instance.DefaultServiceCondition;
                    // Pressure types other than these three leave SensorType unset.
                    switch (scanedTask.TaskData.PressureType)
                    {
                        // Absolute, differential and gauge pressure map one to one onto sensor
                        // types A, D and G.
                        case Selbera.Comm.Data.Common.PressureType.Absolute:
                            (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType =
                                PressureSensorType.A;
                            break;
                        case Selbera.Comm.Data.Common.PressureType.Differential:
                            (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType =
                                PressureSensorType.D;
                            break;
                        case Selbera.Comm.Data.Common.PressureType.Gauge:
                            (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType =
                                PressureSensorType.G;
                            break;
                        default:
                            break;
                    }

                    #endregion

                    #region ConfigInfo

                    // The default profile for the UUT type supplies the standard type, items and
                    // norms that the rest of the import depends on.
                    calibrationRecord.UUTConfiguration =
                        UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                    // Init and the settings load below each receive a one-element collection that
                    // wraps the same configuration, so both act only on the profile just fetched.
                    // Both must run after UUTConfiguration is assigned. The rest of the method
                    // reads that configuration, including its StandardType and IndustryNorms.
                    CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>
                    {
                        calibrationRecord.UUTConfiguration
                    });
                    // Item settings are loaded after Init and before the item list is copied to
                    // CalibrationInfo, so the record takes the stored selections.
                    GlobalParamDAO.LoadCalibrationItemsSetting(
                        new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
                    (calibrationRecord.CalibrationInfo.CalibrationItemConfig) =
                        calibrationRecord.UUTConfiguration.CalibrationItemList;
                    // The TappedChanges adjustment applies only under the JJG standard. Other
                    // standards keep the item statuses exactly as Init and the settings load left
                    // them.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        // The first TappedChanges item with the default service condition decides
                        // the status for every TappedChanges item in the record's config. The
                        // break stops at that first match. Any selection other than
                        // JoinCalibration maps to NeverCalibration.
                        foreach (var i in calibrationRecord.UUTConfiguration.CalibrationItemList)
                        {
                            // Both conditions must hold. A TappedChanges item under another
                            // service condition is skipped, and the loop goes on looking for one
                            // under the default condition. If none matches, no status changes.
                            if (i.ServiceCondition == GlobalParam.Instance.DefaultServiceCondition &&
                                i.Code == "TappedChanges")
                            {
                                // Inside the foreach only item properties change, not the list
                                // being enumerated, so the enumeration stays valid.
                                if (i.SelectedStatus == CalibrationItemConfig.JoinCalibration)
                                {
                                    // All is used only to run the assignment on each match. The
                                    // lambda returns true so that every item is visited.
                                    calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(
                                        t => t.Code == "TappedChanges").All(
                                        t =>
                                        {
                                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                                            return true;
                                        });
                                }
                                else
                                {
                                    calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(
                                        t => t.Code == "TappedChanges").All(
                                        t =>
                                        {
                                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                            return true;
                                        });
                                }
                                break;
                            }
                        }
                    }

                    #endregion

                    #region ConfigInfo

                    (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy = new PressureAccuracy();
                    // JJG records treat the task's error value as a verification level. Other
                    // standards treat it as a percent of full span.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.Type =
                            AccuracyType.VerificationLevel;
                    else
                        (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.Type = AccuracyType.FullSpan;
                    (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent =
                        DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.RangeErrorValue, 7);

                    // AccuracyStr is built after Type and FSPercent are both set, so the text
                    // reflects the final, standard-dependent accuracy type and the rounded value.
                    calibrationRecord.UUTInfo.AccuracyStr =
                        (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.ToString();
                    double specifiedAccuracy;
                    // For example, with configured accuracies 1.0, 1.6 and 2.5 and a task value of
                    // 1.6, First returns 1.6 and the catch is skipped. A task value of 4.0 matches
                    // none, so First throws and the catch registers 4.0. Any other exception in
                    // the lookup also leads to the same registration.
                    try
                    {
                        // The match uses a 1E-05 tolerance rather than ==, because FSPercent comes
                        // from a rounded float. The result itself is not used later; the lookup
                        // exists to detect an unknown accuracy.
                        specifiedAccuracy =
                            (GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(
                                t =>
                                    Math.Abs(t - (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent) <
                                    1E-05)).First();
                    }
                    catch (Exception)
                    {
                        // Reached when First finds no configured accuracy within 1E-05 of the
                        // task's value. The value is appended to the custom list and the whole
                        // list is saved colon-joined, so later imports match it. Each miss adds an
                        // entry and saves again.
                        GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.Add(
                            (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent);
                        // A new settings accessor is created for each miss. The value written
                        // under CalSettings, CustomAccuracyList and DialPressureGauge is the full
                        // custom list, not just the new entry.
                        var systemSetDAO = new SystemSetDAO("", "CalSettings");
                        // The custom list is joined into one string with ':' between entries. The
                        // number text for each entry comes from JoinWithIC.
                        systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge",
                            DataConverter.JoinWithIC(
                                GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.ToArray(),
                                ":"));
                        // Save writes the setting at once, during the import, whether or not this
                        // task later reaches the save of its record.
                        systemSetDAO.Save();
                    }

                    // SetRecordNo works on the record in place. Its outcome is checked right after
                    // through CalibrationInfo.RecordNo, and an empty result triggers the prefix
                    // fallback.
                    SetRecordNo(calibrationRecord);
                    // If SetRecordNo leaves the number empty, it falls back to prefix plus task
                    // name. For example, prefix "R" and task "G01" give "R01"... more exactly,
                    // "RG01".
                    if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                        calibrationRecord.CalibrationInfo.RecordNo =
                            GlobalParam.Instance.Prefix + scanedTask.TaskData.TaskName;

                    #region CalibratingPeriod

                    // An interval stored on the matched UUT takes priority. The per-type period
                    // table is used only when the UUT lacks a value or date type.
                    if (tempUUT != null && tempUUT.CalInterval != null && tempUUT.CalIntervalDateType != null)
                    {
                        // The value and the date type are copied together, and both must be
                        // non-null for this path. A UUT holding only one of them falls back to the
                        // period table for both.
                        calibrationRecord.CalibrationInfo.CalIntervalValue = tempUUT.CalInterval;
                        calibrationRecord.CalibrationInfo.CalIntervalDateType = tempUUT.CalIntervalDateType;
                    }
                    else
                    {
                        // The period table is queried with the UUTInfo built above, so it sees the
                        // type, range, resolution and sensor type already set.
                        var calibratingPeriodDefinition =
                            CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                        // A null result leaves CalIntervalValue and CalIntervalDateType as the
                        // record already had them, whether from the caller or from
                        // GetUUTDetailInfo.
                        if (calibratingPeriodDefinition != null)
                        {
                            calibrationRecord.CalibrationInfo.CalIntervalValue =
                                calibratingPeriodDefinition.Value;
                            // The table entry supplies a date-type object, so its ID is stored.
                            // The UUT path fills the same property directly from tempUUT.
                            calibrationRecord.CalibrationInfo.CalIntervalDateType =
                                calibratingPeriodDefinition.DateType.ID;
                        }
                    }

                    // The due date counts from CalibrationDate. This method never sets that date,
                    // so it is whatever the record held on entry or received from
                    // GetUUTDetailInfo.
                    calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                    // CalIntervalValue is cast to int. If neither source set it, this depends on
                    // the default value of CalIntervalValue.
                    calibrationRecord.CalibrationInfo.DueDate =
                        CalibrationIntervalDateType.GetCalRecordDueDatetime(
                            calibrationRecord.CalibrationInfo.CalibrationDate,
                            (int)calibrationRecord.CalibrationInfo.CalIntervalValue,
                            calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                    #endregion CalibratingPeriod

                    #region Norm

                    // The first norm supplies the code and name. Every norm is then copied into a
                    // serializable list. With no norms, these fields stay as they were.
                    if (calibrationRecord.UUTConfiguration.IndustryNorms != null &&
                        calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                    {
                        // ElementAt(0) takes the first norm in the configuration's order. For
                        // example, with norms N1 and N2, the code and name come from N1, while
                        // IndustryNormList gets entries for N1 and then N2.
                        calibrationRecord.CalibrationInfo.IndustryNormCode =
                            calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                        calibrationRecord.CalibrationInfo.IndustryNormName =
                            calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                        // A new list replaces any existing one, so norms already on the record are
                        // not carried over.
                        calibrationRecord.CalibrationInfo.IndustryNormList =
                            new ObservableCollection<SerializableIndustryNorm>();
                        foreach (var industryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                        {
                            // Each norm is stored as a SerializableIndustryNorm built from it, not
                            // as the norm object itself.
                            var serializeNorm = new SerializableIndustryNorm(industryNorm);
                            calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializeNorm);
                        }
                    }

                    #endregion Norm

                    // JJG records are verifications. JJGCalibrationMode follows the global
                    // calibration-mode switch. Every other standard is a calibration with the mode
                    // forced on.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        // Under JJG this if/else leaves JJGCalibrationMode equal to
                        // IsCalibrationMode. The same global switch later decides which reading
                        // branch runs and which data set survives.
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

                    #region calibrationRecord.AsFoundData

                    // A single profile describes the set points for both result sets. Its range is
                    // the one just placed on UUTInfo, so it follows the task's low and high
                    // outputs and the output unit.
                    var profile = new PressureCalibrationProfile();
                    profile.Range = (calibrationRecord.UUTInfo as PressureGaugeInfo).Range;
                    // IsTapping comes straight from the task. The reading loops test the same
                    // IsTapped flag to decide whether untapped readings are parsed.
                    profile.IsTapping = scanedTask.TaskData.IsTapped;
                    // Zero and positive set points count as positive. For example, values −10, 0
                    // and 50 give 2 positive and 1 negative.
                    profile.SetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t >= 0).Count();
                    // Both counts come from the same list, so they always add up to the number of
                    // set points.
                    profile.NegativeSetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t < 0).Count();
                    profile.Points = new ObservableCollection<CalibrationPointInfo>();
                    // SequenceNumber is one-based and follows the task's point order.
                    for (int i = 0; i < scanedTask.TaskData.CalibrationPointValue.Count; i++)
                    {
                        // Each set point is rounded to seven decimals with RoundDouble45. The
                        // reading loops round their set points the same way.
                        var p = new CalibrationPointInfo(
                            DecimalDigitsRound.RoundDouble45(
                                scanedTask.TaskData.CalibrationPointValue[i], 7));
                        // For example, set points 0, 50 and 100 get sequence numbers 1, 2 and 3.
                        p.SequenceNumber = i + 1;
                        profile.Points.Add(p);
                    }

                    // When a task has both sets, the as-left cycle count goes into the profile.
                    // Other statuses leave Cycles unset.
                    switch (scanedTask.TaskData.Status)
                    {
                        // AsLeft and AsLeftAndAsFound share this case and both take AsLeftCycles.
                        case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsLeft:
                        case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsLeftAndAsFound:
                            profile.Cycles = scanedTask.TaskData.AsLeftCycles;
                            break;
                        case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFound:
                            profile.Cycles = scanedTask.TaskData.AsFoundCycles;
                            break;
                        default: break;
                    }

                    // Both data sets are built from the same profile object. Their DivisionMethod
                    // is later written through AsFoundData.Profile and AsLeftData.Profile.
                    calibrationRecord.AsFoundData = new DialPressureGauge_TestData(
                        calibrationRecord.UUTInfo as DialPressureGaugeInfo, profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                    // AsLeftData is always created here, even when the status switch near the end
                    // will clear it. This keeps the as-left pass able to bind entries to it
                    // whatever the status.
                    calibrationRecord.AsLeftData = new DialPressureGauge_TestData(
                        calibrationRecord.UUTInfo as DialPressureGaugeInfo, profile, GlobalParam.Instance.DialPressureGauge.Accuracy);

                    #endregion
                }
                else
                {
                    #region Record

                    // Follows the dial branch step for step, using PrecisionPressureGaugeInfo, the
                    // precise gauge type ID and the PrecisionPressureGauge settings in place of
                    // the dial ones.
                    calibrationRecord.UUTInfo = new PrecisionPressureGaugeInfo();
                    calibrationRecord.UUTInfo.UUTType =
                        uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE).FirstOrDefault();
                    calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                    // UUTType comes from FirstOrDefault. If type 100110 is not in uutTypeList,
                    // this throws and the outer catch reports the task as failed.
                    calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                    // As in the dial branch, an unmatched UUT keeps the caller's tempUUT and
                    // records the task name as the factory number.
                    if (IsNotMatchUUT)
                    {
                        calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;
                    }
                    else
                    {
                        calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskData.TaskName, ref tempUUT);
                    }
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range =
                        new PressureRange(scanedTask.TaskData.OutputingLow, scanedTask.TaskData.OutputingHigh,
                            GetValidOutputUnit(scanedTask.TaskData));
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Resolution =
                        DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.Resolution, 7);
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).ServiceCondition =
                        GlobalParam.Instance.DefaultServiceCondition;
                    switch (scanedTask.TaskData.PressureType)
                    {
                        case Selbera.Comm.Data.Common.PressureType.Absolute:
                            (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType =
                                PressureSensorType.A;
                            break;
                        case Selbera.Comm.Data.Common.PressureType.Differential:
                            (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType =
                                PressureSensorType.D;
                            break;
                        case Selbera.Comm.Data.Common.PressureType.Gauge:
                            (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType =
                                PressureSensorType.G;
                            break;
                        default:
                            break;
                    }

                    #endregion

                    #region ConfigInfo

                    // The default profile is fetched by the precise gauge type, so the item list,
                    // norms and standard type may differ from those a dial task gets.
                    calibrationRecord.UUTConfiguration =
                        UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                    CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>
                    {
                        calibrationRecord.UUTConfiguration
                    });
                    GlobalParamDAO.LoadCalibrationItemsSetting(
                        new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
                    (calibrationRecord.CalibrationInfo.CalibrationItemConfig) =
                        calibrationRecord.UUTConfiguration.CalibrationItemList;
                    // The TappedChanges adjustment below works the same way as in the dial branch,
                    // on this branch's configuration.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        foreach (var i in calibrationRecord.UUTConfiguration.CalibrationItemList)
                        {
                            if (i.ServiceCondition == GlobalParam.Instance.DefaultServiceCondition &&
                                i.Code == "TappedChanges")
                            {
                                if (i.SelectedStatus == CalibrationItemConfig.JoinCalibration)
                                {
                                    calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(
                                        t => t.Code == "TappedChanges").All(
                                        t =>
                                        {
                                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                                            return true;
                                        });
                                }
                                else
                                {
                                    calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(
                                        t => t.Code == "TappedChanges").All(
                                        t =>
                                        {
                                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                            return true;
                                        });
                                }
                                break;
                            }
                        }
                    }

                    #endregion
                    #region ConfigInfo

                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy = new PressureAccuracy();
                    // On this branch RangeErrorValue is below 1.0. For example, a task error value
                    // of 0.25 lands here, and FSPercent is stored as 0.25.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type =
                            AccuracyType.VerificationLevel;
                    else
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type = AccuracyType.FullSpan;
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent =
                        DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.RangeErrorValue, 7);
                    calibrationRecord.UUTInfo.AccuracyStr =
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.ToString();
                    double specifiedAccuracy;
                    // A miss here registers the value in the precision list only and leaves the
                    // dial list untouched, so one number can be custom in one list and standard in
                    // the other.
                    try
                    {
                        // A tolerance match of 1E-05 against configured accuracies. A miss throws
                        // from First and is handled in the catch below.
                        specifiedAccuracy =
                            (GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(
                                t =>
                                    Math.Abs(
                                        t -
                                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent) <
                                    1E-05)).First();
                    }
                    catch (Exception)
                    {
                        // Same custom-accuracy registration as the dial branch, stored under the
                        // PrecisionPressureGauge key.
                        GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent);
                        var systemSetDAO = new SystemSetDAO("", "CalSettings");
                        systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "PrecisionPressureGauge",
                            DataConverter.JoinWithIC(
                                GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                        systemSetDAO.Save();
                    }

                    SetRecordNo(calibrationRecord);
                    // This branch falls back to RecordNoPrefix, while the dial branch uses
                    // GlobalParam.Instance.Prefix. For example, with RecordNoPrefix "P" and task
                    // name "T7", an empty record number becomes "PT7".
                    if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                        calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskData.TaskName;
                    #region CalibratingPeriod

                    // An interval stored on the matched UUT takes priority, as in the dial branch.
                    // Otherwise the period table is used. If the table has no entry, the existing
                    // interval stays.
                    if (tempUUT != null && tempUUT.CalInterval != null && tempUUT.CalIntervalDateType != null)
                    {
                        calibrationRecord.CalibrationInfo.CalIntervalValue = tempUUT.CalInterval;
                        calibrationRecord.CalibrationInfo.CalIntervalDateType = tempUUT.CalIntervalDateType;
                    }
                    else
                    {
                        var cp = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                        if (cp != null)
                        {
                            calibrationRecord.CalibrationInfo.CalIntervalValue = cp.Value;
                            calibrationRecord.CalibrationInfo.CalIntervalDateType = cp.DateType.ID;
                        }
                    }

                    calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                    calibrationRecord.CalibrationInfo.DueDate =
                        CalibrationIntervalDateType.GetCalRecordDueDatetime(
                            calibrationRecord.CalibrationInfo.CalibrationDate,
                            (int)calibrationRecord.CalibrationInfo.CalIntervalValue,
                            calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                    #endregion CalibratingPeriod

                    #region Norm

                    // Norms are copied as in the dial branch, here taken from the precise gauge's
                    // default configuration.
                    if (calibrationRecord.UUTConfiguration.IndustryNorms != null &&
                        calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                    {
                        calibrationRecord.CalibrationInfo.IndustryNormCode =
                            calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                        calibrationRecord.CalibrationInfo.IndustryNormName =
                            calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                        calibrationRecord.CalibrationInfo.IndustryNormList =
                            new ObservableCollection<SerializableIndustryNorm>();
                        foreach (var industryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                        {
                            var serializeNorm = new SerializableIndustryNorm(industryNorm);
                            calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializeNorm);
                        }
                    }

                    #endregion Norm

                    // The business type and JJGCalibrationMode follow the same rule as in the dial
                    // branch.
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

                    #region calibrationRecord.AsFoundData

                    // The profile is assembled exactly as for dial gauges. Only the test-data
                    // class built from it differs.
                    var profile = new PressureCalibrationProfile();
                    profile.Range = (calibrationRecord.UUTInfo as PressureGaugeInfo).Range;
                    profile.IsTapping = scanedTask.TaskData.IsTapped;
                    profile.SetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t >= 0).Count();
                    profile.NegativeSetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t < 0).Count();
                    profile.Points = new ObservableCollection<CalibrationPointInfo>();
                    for (int i = 0; i < scanedTask.TaskData.CalibrationPointValue.Count; i++)
                    {
                        var p = new CalibrationPointInfo(
                            DecimalDigitsRound.RoundDouble45(
                                scanedTask.TaskData.CalibrationPointValue[i], 7));
                        p.SequenceNumber = i + 1;
                        profile.Points.Add(p);
                    }

                    switch (scanedTask.TaskData.Status)
                    {
                        case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsLeft:
                        case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsLeftAndAsFound:
                            profile.Cycles = scanedTask.TaskData.AsLeftCycles;
                            break;
                        case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFound:
                            profile.Cycles = scanedTask.TaskData.AsFoundCycles;
                            break;
                        default: break;
                    }

                    // The precise test data receives the PrecisionPressureGauge accuracy settings
                    // in place of the dial ones. The set-point entries added later are still
                    // DialPressureGaugeSetPointData objects.
                    calibrationRecord.AsFoundData = new PrecisePressureGauge_TestData(
                        calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo, profile,
                        GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                    calibrationRecord.AsLeftData = new PrecisePressureGauge_TestData(
                        calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo, profile,
                        GlobalParam.Instance.PrecisionPressureGauge.Accuracy);

                    #endregion
                }

                // Both variables are assigned before the branches, and each loop below replaces
                // them for every cycle.
                asFoundRightData = new ObservableCollection<DialPressureGaugeSetPointData>();
                asFoundLeftData = new ObservableCollection<DialPressureGaugeSetPointData>();

                #region AsFound

                // As-found readings are imported in calibration mode, under ISO17025, or when the
                // task is as-found only. Otherwise, if the task holds as-left data, that data
                // fills AsFoundData in the branch below.
                if (GlobalParam.Instance.IsCalibrationMode ||
                    calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 ||
                    scanedTask.TaskData.Status == Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFound)
                {
                    // When AsFoundCycles is zero or below, the loop does nothing and AsFoundData
                    // gets no readings. Only the digit counts after the loop are set.
                    for (int i = 0; i < scanedTask.TaskData.AsFoundCycles; i++)
                    {
                        // The collections are recreated each cycle, so every cycle's points are
                        // appended to SourcePressureData once.
                        asFoundRightData = new ObservableCollection<DialPressureGaugeSetPointData>();
                        asFoundLeftData = new ObservableCollection<DialPressureGaugeSetPointData>();
                        // Integer division splits the flat reading list into equal per-cycle
                        // blocks. For example, 22 readings over 2 cycles give a block of 11, so
                        // cycle 1 reads indices 0 to 10 and cycle 2 reads indices 11 to 21. Any
                        // remainder past cycles × block is never read. The loop body runs only
                        // when AsFoundCycles is above zero, so this division never sees a zero
                        // divisor.
                        var block = scanedTask.AsFoundCalibrationDataList.Count /
                                    scanedTask.TaskData.AsFoundCycles;
                        // j is the absolute index into AsFoundCalibrationDataList, and j % block
                        // is the position within the cycle, which picks the set point. For
                        // example, with block 11, j = 13 is the third point of cycle 2 and reads
                        // CalibrationPointValue[2]. If block exceeds the number of set points,
                        // that index throws and the outer catch fails the task.
                        for (int j = i * block; j < i * block + block; j++)
                        {
                            // SequenceNumber here is the absolute one-based index, 14 for j = 13,
                            // unlike the per-cycle numbers the entries get below.
                            // GetValidOutputUnit is called again for every point.
                            var calibrationPointInfo = new CalibrationPointInfo
                            {
                                SequenceNumber = j + 1,
                                Unit = GetValidOutputUnit(scanedTask.TaskData),
                                SetPoint = scanedTask.TaskData.CalibrationPointValue[j % block]
                            };
                            // The set point is rounded to seven decimals, the same rounding the
                            // profile's points received.
                            calibrationPointInfo.SetPoint =
                                DecimalDigitsRound.RoundDouble45(calibrationPointInfo.SetPoint, 7);

                            // Modes 022303 and 022302 record separate up and down values at each
                            // point. Other modes supply only the up values.
                            if (scanedTask.TaskData.AsFoundProcessMode ==
                                Selbera.Comm.Data.APC.TaskProcessMode.TaskMode022303 ||
                                scanedTask.TaskData.AsFoundProcessMode ==
                                Selbera.Comm.Data.APC.TaskProcessMode.TaskMode022302)
                            {
                                // The right and left entries share one CalibrationPointInfo
                                // instance and are both bound to AsFoundData. The CalibrationPoint
                                // assignments below set that same instance explicitly.
                                var calibrationDataRight = new DialPressureGaugeSetPointData(
                                    calibrationRecord.AsFoundData, calibrationPointInfo);
                                var calibrationDataLeft = new DialPressureGaugeSetPointData(
                                    calibrationRecord.AsFoundData, calibrationPointInfo);
                                calibrationDataRight.SequenceNumber = j % block + 1;
                                // Down-stroke points are numbered from the top so that up and down
                                // together run 1 to 2 × block. For example, with block 5, right
                                // points get 1 to 5 and left points get 10 down to 6 (j % block 0
                                // gives 10, j % block 4 gives 6).
                                calibrationDataLeft.SequenceNumber = 2 * block - j % block;
                                // CycleIndex is one-based: cycle i = 0 gives 1, so every entry
                                // from the same cycle carries the same index.
                                calibrationDataRight.CycleIndex = i + 1;
                                calibrationDataLeft.CycleIndex = i + 1;

                                // Both entries take the as-found standard digits as their data
                                // digits.
                                calibrationDataRight.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                calibrationDataLeft.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                calibrationDataRight.CalibrationPoint = calibrationPointInfo;
                                calibrationDataLeft.CalibrationPoint = calibrationPointInfo;

                                // TryParse always overwrites tempValue and sets it to 0 when
                                // parsing fails. Each failing case below therefore assigns NaN
                                // explicitly instead of reading tempValue.
                                double tempValue = double.NaN;

                                // Every unparsable reading becomes NaN instead of throwing, so one
                                // bad field does not abort the import. Calculate then sees NaN for
                                // that point.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueUp,
                                    out tempValue))
                                    calibrationDataRight.RefValue = tempValue;
                                else
                                    calibrationDataRight.RefValue = double.NaN;
                                // double.TryParse without a format provider uses the current
                                // culture, so a reading text such as "1.5" parses according to the
                                // machine's decimal separator. A null or empty field simply fails
                                // and yields NaN.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueDown,
                                    out tempValue))
                                    calibrationDataLeft.RefValue = tempValue;
                                else
                                    calibrationDataLeft.RefValue = double.NaN;

                                // ReadingValueUp and ReadingValueDown fill TappedUUTValue for the
                                // two strokes. The untapped fields are read only for tapped tasks,
                                // below.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueUp,
                                    out tempValue))
                                    calibrationDataRight.TappedUUTValue = tempValue;
                                else
                                    calibrationDataRight.TappedUUTValue = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueDown,
                                    out tempValue))
                                    calibrationDataLeft.TappedUUTValue = tempValue;
                                else
                                    calibrationDataLeft.TappedUUTValue = double.NaN;

                                // Only tapped tasks carry ReadingValueNoTapped fields. For
                                // untapped tasks those fields are ignored.
                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (double.TryParse(
                                        scanedTask.AsFoundCalibrationDataList[j].ReadingValueNoTappedUp,
                                        out tempValue))
                                        calibrationDataRight.NotTappedUUTValue = tempValue;
                                    else
                                        calibrationDataRight.NotTappedUUTValue = double.NaN;
                                    if (double.TryParse(
                                        scanedTask.AsFoundCalibrationDataList[j].ReadingValueNoTappedDown,
                                        out tempValue))
                                        calibrationDataLeft.NotTappedUUTValue = tempValue;
                                    else
                                        calibrationDataLeft.NotTappedUUTValue = double.NaN;
                                }
                                else
                                {
                                    // When the gauge is not tapped, no separate untapped reading
                                    // exists. The tapped reading is reused so the tapping
                                    // difference computes to zero rather than NaN.
                                    calibrationDataRight.NotTappedUUTValue = calibrationDataRight.TappedUUTValue;
                                    calibrationDataLeft.NotTappedUUTValue = calibrationDataLeft.TappedUUTValue;
                                }

                                // Entries are collected first and moved into the test data only
                                // after the inner loop, where the gauge type decides which class
                                // to cast to.
                                asFoundRightData.Add(calibrationDataRight);
                                asFoundLeftData.Add(calibrationDataLeft);
                            }
                            else
                            {
                                // This path builds the same pair of entries, but every left value
                                // is copied from the right one. When the left list is appended
                                // under JJG, the down-stroke entries repeat the up-stroke values
                                // in reverse order.
                                var calibrationDataRight = new DialPressureGaugeSetPointData(
                                    calibrationRecord.AsFoundData, calibrationPointInfo);
                                var calibrationDataLeft = new DialPressureGaugeSetPointData(
                                    calibrationRecord.AsFoundData, calibrationPointInfo);
                                calibrationDataRight.SequenceNumber = j % block + 1;
                                calibrationDataLeft.SequenceNumber = 2 * block - j % block;
                                calibrationDataRight.CycleIndex = i + 1;
                                calibrationDataLeft.CycleIndex = i + 1;

                                calibrationDataRight.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                calibrationDataLeft.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                calibrationDataRight.CalibrationPoint = calibrationPointInfo;
                                calibrationDataLeft.CalibrationPoint = calibrationPointInfo;

                                double tempValue = double.NaN;

                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueUp,
                                    out tempValue))
                                    calibrationDataRight.RefValue = tempValue;
                                else
                                    calibrationDataRight.RefValue = double.NaN;
                                // In modes other than 022303 and 022302, each point has only an up
                                // reading. The left entry copies the right values, so both strokes
                                // carry identical data.
                                calibrationDataLeft.RefValue = calibrationDataRight.RefValue;

                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueUp,
                                    out tempValue))
                                    calibrationDataRight.TappedUUTValue = tempValue;
                                else
                                    calibrationDataRight.TappedUUTValue = double.NaN;
                                // Copied from the right entry, because this mode gives no separate
                                // down reading.
                                calibrationDataLeft.TappedUUTValue = calibrationDataRight.TappedUUTValue;

                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (double.TryParse(
                                        scanedTask.AsFoundCalibrationDataList[j].ReadingValueNoTappedUp,
                                        out tempValue))
                                        calibrationDataRight.NotTappedUUTValue = tempValue;
                                    else
                                        calibrationDataRight.NotTappedUUTValue = double.NaN;
                                    // With no down-stroke reading in this mode, the left
                                    // not-tapped value mirrors the right one.
                                    calibrationDataLeft.NotTappedUUTValue = calibrationDataRight.NotTappedUUTValue;
                                }
                                else
                                {
                                    calibrationDataRight.NotTappedUUTValue = calibrationDataRight.TappedUUTValue;
                                    // Both entries take the right tapped value, since in this mode
                                    // left already equals right.
                                    calibrationDataLeft.NotTappedUUTValue = calibrationDataRight.TappedUUTValue;
                                }

                                asFoundRightData.Add(calibrationDataRight);
                                asFoundLeftData.Add(calibrationDataLeft);
                            }
                        }

                        // This repeats the test that chose the gauge type at the top. That keeps
                        // the cast here matching the test-data class that was actually built:
                        // DialPressureGauge_TestData when true, PrecisePressureGauge_TestData
                        // otherwise. If the two tests differ, the cast throws.
                        if (scanedTask.TaskData.RangeErrorValue - 1.0f >= 0.0f ||
                            (int)ACalProductInfo.Company == 200)
                        {
                            // OneWay is set again in every cycle and may then be replaced. The
                            // inputs of that decision do not change between cycles, so every cycle
                            // reaches the same method.
                            calibrationRecord.AsFoundData.Profile.DivisionMethod =
                                CalibrationPointDivisionMethod.OneWay;
                            // For example, with block 11 and two cycles where down strokes are
                            // appended, SourcePressureData holds 22 entries after cycle 1 and 44
                            // after cycle 2. They run cycle 1 up, cycle 1 down, cycle 2 up, cycle
                            // 2 down.
                            for (int j = 0; j < asFoundRightData.Count; j++)
                            {
                                ((DialPressureGauge_TestData) calibrationRecord.AsFoundData).
                                    SourcePressureData.Add(asFoundRightData[j]);
                            }

                            // Mode 022303 also parses separate down-stroke readings, but outside
                            // JJG those left entries are built and not appended here. Only mode
                            // 022302 or the JJG standard brings the down stroke into the data.
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG
                                ||
                                scanedTask.TaskData.AsFoundProcessMode ==
                                Selbera.Comm.Data.APC.TaskProcessMode.TaskMode022302)
                            {
                                // Symmetric overrides the OneWay set just above. It applies only
                                // when down-stroke readings are appended, which happens for JJG or
                                // TaskMode022302. Otherwise only the up-stroke readings are
                                // stored.
                                calibrationRecord.AsFoundData.Profile.DivisionMethod =
                                    CalibrationPointDivisionMethod.Symmetric;
                                // The left list is appended in reverse. Its sequence numbers were
                                // assigned descending, so after appending, SourcePressureData runs
                                // 1 to 2 × block in order: up-stroke first, then down-stroke.
                                for (int j = asFoundLeftData.Count - 1; j > -1; j--)
                                {
                                    ((DialPressureGauge_TestData) calibrationRecord.AsFoundData).
                                        SourcePressureData.Add(asFoundLeftData[j]);
                                }
                            }
                        }
                        else
                        {
                            // The same transfer for precise gauges. The entries added are
                            // DialPressureGaugeSetPointData objects, placed in
                            // PrecisePressureGauge_TestData.SourcePressureData.
                            calibrationRecord.AsFoundData.Profile.DivisionMethod =
                                CalibrationPointDivisionMethod.OneWay;
                            for (int j = 0; j < asFoundRightData.Count; j++)
                            {
                                ((PrecisePressureGauge_TestData) calibrationRecord.AsFoundData).
                                    SourcePressureData.Add(asFoundRightData[j]);
                            }

                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG
                                ||
                                scanedTask.TaskData.AsFoundProcessMode ==
                                Selbera.Comm.Data.APC.TaskProcessMode.TaskMode022302)
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod =
                                    CalibrationPointDivisionMethod.Symmetric;
                                for (int j = asFoundLeftData.Count - 1; j > -1; j--)
                                {
                                    ((PrecisePressureGauge_TestData) calibrationRecord.AsFoundData).
                                        SourcePressureData.Add(asFoundLeftData[j]);
                                }
                            }
                        }
                    }

                    // Both UUT and reference digits take the as-found standard digits. The task
                    // supplies no separate UUT digit count.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                }
                else if (scanedTask.TaskData.Status ==
                         Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsLeft
                         || scanedTask.TaskData.Status ==
                         Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsLeftAndAsFound)
                {
                    // In this branch the as-left readings are loaded into AsFoundData, using the
                    // as-left cycles, process mode and digits. This covers JJG verification
                    // outside calibration mode, where only one result set is kept.
                    for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                    {
                        asFoundRightData = new ObservableCollection<DialPressureGaugeSetPointData>();
                        asFoundLeftData = new ObservableCollection<DialPressureGaugeSetPointData>();
                        // The same block split as the as-found path, applied to
                        // AsLeftCalibrationDataList and AsLeftCycles. For example, 10 readings
                        // over 2 cycles give a block of 5. The loop body runs only when
                        // AsLeftCycles is above zero, so the divisor is never zero.
                        var block = scanedTask.AsLeftCalibrationDataList.Count /
                                    scanedTask.TaskData.AsLeftCycles;
                        // Indices run through AsLeftCalibrationDataList. Set points still come
                        // from CalibrationPointValue by position within the cycle, the same list
                        // the as-found pass uses.
                        for (int j = i * block; j < i * block + block; j++)
                        {
                            var calibrationPointInfo = new CalibrationPointInfo
                            {
                                SequenceNumber = j + 1,
                                Unit = GetValidOutputUnit(scanedTask.TaskData),
                                SetPoint = scanedTask.TaskData.CalibrationPointValue[j % block]
                            };
                            calibrationPointInfo.SetPoint =
                                DecimalDigitsRound.RoundDouble45(calibrationPointInfo.SetPoint, 7);

                            // The mode test uses AsLeftProcessMode, so the choice between separate
                            // and copied down-stroke readings follows how the as-left run was
                            // recorded.
                            if (scanedTask.TaskData.AsLeftProcessMode ==
                                Selbera.Comm.Data.APC.TaskProcessMode.TaskMode022303 ||
                                scanedTask.TaskData.AsLeftProcessMode ==
                                Selbera.Comm.Data.APC.TaskProcessMode.TaskMode022302)
                            {
                                // The points are bound to AsFoundData because this branch fills
                                // the as-found set from as-left readings.
                                var calibrationDataRight = new DialPressureGaugeSetPointData(
                                    calibrationRecord.AsFoundData, calibrationPointInfo);
                                var calibrationDataLeft = new DialPressureGaugeSetPointData(
                                    calibrationRecord.AsFoundData, calibrationPointInfo);
                                calibrationDataRight.SequenceNumber = j % block + 1;
                                calibrationDataLeft.SequenceNumber = 2 * block - j % block;
                                calibrationDataRight.CycleIndex = i + 1;
                                calibrationDataLeft.CycleIndex = i + 1;

                                // The data digits come from AsLeftStandardBit, consistent with the
                                // digit counts set on AsFoundData after this loop.
                                calibrationDataRight.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                calibrationDataLeft.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                calibrationDataRight.CalibrationPoint = calibrationPointInfo;
                                calibrationDataLeft.CalibrationPoint = calibrationPointInfo;

                                double tempValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp,
                                    out tempValue))
                                    calibrationDataRight.RefValue = tempValue;
                                else
                                    calibrationDataRight.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueDown,
                                    out tempValue))
                                    calibrationDataLeft.RefValue = tempValue;
                                else
                                    calibrationDataLeft.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp,
                                    out tempValue))
                                    calibrationDataRight.TappedUUTValue = tempValue;
                                else
                                    calibrationDataRight.TappedUUTValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueDown,
                                    out tempValue))
                                    calibrationDataLeft.TappedUUTValue = tempValue;
                                else
                                    calibrationDataLeft.TappedUUTValue = double.NaN;

                                // Tapped and untapped readings are handled as in the as-found
                                // pass, now taken from the as-left list.
                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (double.TryParse(
                                        scanedTask.AsLeftCalibrationDataList[j].ReadingValueNoTappedUp,
                                        out tempValue))
                                        calibrationDataRight.NotTappedUUTValue = tempValue;
                                    else
                                        calibrationDataRight.NotTappedUUTValue = double.NaN;
                                    if (double.TryParse(
                                        scanedTask.AsLeftCalibrationDataList[j].ReadingValueNoTappedDown,
                                        out tempValue))
                                        calibrationDataLeft.NotTappedUUTValue = tempValue;
                                    else
                                        calibrationDataLeft.NotTappedUUTValue = double.NaN;
                                }
                                else
                                {
                                    calibrationDataRight.NotTappedUUTValue = calibrationDataRight.TappedUUTValue;
                                    calibrationDataLeft.NotTappedUUTValue = calibrationDataLeft.TappedUUTValue;
                                }

                                asFoundRightData.Add(calibrationDataRight);
                                asFoundLeftData.Add(calibrationDataLeft);
                            }
                            else
                            {
                                var calibrationDataRight = new DialPressureGaugeSetPointData(
                                    calibrationRecord.AsFoundData, calibrationPointInfo);
                                var calibrationDataLeft = new DialPressureGaugeSetPointData(
                                    calibrationRecord.AsFoundData, calibrationPointInfo);
                                calibrationDataRight.SequenceNumber = j % block + 1;
                                calibrationDataLeft.SequenceNumber = 2 * block - j % block;
                                calibrationDataRight.CycleIndex = i + 1;
                                calibrationDataLeft.CycleIndex = i + 1;

                                calibrationDataRight.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                calibrationDataLeft.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                calibrationDataRight.CalibrationPoint = calibrationPointInfo;
                                calibrationDataLeft.CalibrationPoint = calibrationPointInfo;

                                double tempValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp,
                                    out tempValue))
                                    calibrationDataRight.RefValue = tempValue;
                                else
                                    calibrationDataRight.RefValue = double.NaN;
                                calibrationDataLeft.RefValue = calibrationDataRight.RefValue;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp,
                                    out tempValue))
                                    calibrationDataRight.TappedUUTValue = tempValue;
                                else
                                    calibrationDataRight.TappedUUTValue = double.NaN;
                                calibrationDataLeft.TappedUUTValue = calibrationDataRight.TappedUUTValue;

                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (double.TryParse(
                                        scanedTask.AsLeftCalibrationDataList[j].ReadingValueNoTappedUp,
                                        out tempValue))
                                        calibrationDataRight.NotTappedUUTValue = tempValue;
                                    else
                                        calibrationDataRight.NotTappedUUTValue = double.NaN;
                                    calibrationDataLeft.NotTappedUUTValue = calibrationDataRight.NotTappedUUTValue;
                                }
                                else
                                {
                                    calibrationDataRight.NotTappedUUTValue = calibrationDataRight.TappedUUTValue;
                                    calibrationDataLeft.NotTappedUUTValue = calibrationDataRight.TappedUUTValue;
                                }

                                asFoundRightData.Add(calibrationDataRight);
                                asFoundLeftData.Add(calibrationDataLeft);
                            }
                        }

                        // Same gauge-type test as at the top, so the cast matches the class that
                        // was built.
                        if (scanedTask.TaskData.RangeErrorValue - 1.0f >= 0.0f ||
                            (int)ACalProductInfo.Company == 200)
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod =
                                CalibrationPointDivisionMethod.OneWay;
                            for (int j = 0; j < asFoundRightData.Count; j++)
                            {
                                ((DialPressureGauge_TestData) calibrationRecord.AsFoundData).
                                    SourcePressureData.Add(asFoundRightData[j]);
                            }

                            // The Symmetric decision here tests AsLeftProcessMode, while the
                            // as-found pass tests AsFoundProcessMode.
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG
                                ||
                                scanedTask.TaskData.AsLeftProcessMode ==
                                Selbera.Comm.Data.APC.TaskProcessMode.TaskMode022302)
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod =
                                    CalibrationPointDivisionMethod.Symmetric;
                                for (int j = asFoundLeftData.Count - 1; j > -1; j--)
                                {
                                    ((DialPressureGauge_TestData) calibrationRecord.AsFoundData).
                                        SourcePressureData.Add(asFoundLeftData[j]);
                                }
                            }
                        }
                        else
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod =
                                CalibrationPointDivisionMethod.OneWay;
                            for (int j = 0; j < asFoundRightData.Count; j++)
                            {
                                ((PrecisePressureGauge_TestData) calibrationRecord.AsFoundData).
                                    SourcePressureData.Add(asFoundRightData[j]);
                            }

                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG
                                ||
                                scanedTask.TaskData.AsLeftProcessMode ==
                                Selbera.Comm.Data.APC.TaskProcessMode.TaskMode022302)
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod =
                                    CalibrationPointDivisionMethod.Symmetric;
                                for (int j = asFoundLeftData.Count - 1; j > -1; j--)
                                {
                                    ((PrecisePressureGauge_TestData) calibrationRecord.AsFoundData).
                                        SourcePressureData.Add(asFoundLeftData[j]);
                                }
                            }
                        }
                    }

                    // The as-left digits are used because this branch fills AsFoundData from
                    // as-left readings.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    // These as-left digits are stored on AsFoundData, matching the DataDigits
                    // given to every entry in this branch.
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }

                #endregion

                #region AsLeft

                // A separate as-left set is built only in calibration mode or under ISO17025.
                // Otherwise AsLeftData keeps only the profile it was created with.
                if (GlobalParam.Instance.IsCalibrationMode ||
                    calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    // In calibration mode or under ISO17025 this pass runs after the as-found
                    // pass, so the record can hold both sets. It reads the same
                    // AsLeftCalibrationDataList that the middle branch uses in other cases.
                    for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                    {
                        asFoundRightData = new ObservableCollection<DialPressureGaugeSetPointData>();
                        asFoundLeftData = new ObservableCollection<DialPressureGaugeSetPointData>();
                        // Same block split for the as-left pass. Each cycle i covers indices i ×
                        // block up to i × block + block − 1 of AsLeftCalibrationDataList.
                        var block = scanedTask.AsLeftCalibrationDataList.Count /
                                    scanedTask.TaskData.AsLeftCycles;
                        // Indexing and set-point selection match the as-found pass exactly. Only
                        // the source list, cycle count, process mode and target set differ.
                        for (int j = i * block; j < i * block + block; j++)
                        {
                            var calibrationPointInfo = new CalibrationPointInfo
                            {
                                SequenceNumber = j + 1,
                                Unit = GetValidOutputUnit(scanedTask.TaskData),
                                SetPoint = scanedTask.TaskData.CalibrationPointValue[j % block]
                            };
                            calibrationPointInfo.SetPoint =
                                DecimalDigitsRound.RoundDouble45(calibrationPointInfo.SetPoint, 7);

                            if (scanedTask.TaskData.AsLeftProcessMode ==
                                Selbera.Comm.Data.APC.TaskProcessMode.TaskMode022303
                                || scanedTask.TaskData.AsLeftProcessMode ==
                                Selbera.Comm.Data.APC.TaskProcessMode.TaskMode022302)
                            {
                                // Symmetric is set per point here, but the block after the inner
                                // loop resets the division method to OneWay, and to Symmetric only
                                // for JJG or mode 022302.
                                calibrationRecord.AsLeftData.Profile.DivisionMethod =
                                    CalibrationPointDivisionMethod.Symmetric;
                                // The entries are bound to AsLeftData here, so they belong to the
                                // as-left set that is calculated after the as-found one.
                                var calibrationDataRight = new DialPressureGaugeSetPointData(
                                    calibrationRecord.AsLeftData, calibrationPointInfo);
                                var calibrationDataLeft = new DialPressureGaugeSetPointData(
                                    calibrationRecord.AsLeftData, calibrationPointInfo);
                                calibrationDataRight.SequenceNumber = j % block + 1;
                                calibrationDataLeft.SequenceNumber = 2 * block - j % block;
                                calibrationDataRight.CycleIndex = i + 1;
                                calibrationDataLeft.CycleIndex = i + 1;

                                calibrationDataRight.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                calibrationDataLeft.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                calibrationDataRight.CalibrationPoint = calibrationPointInfo;
                                calibrationDataLeft.CalibrationPoint = calibrationPointInfo;

                                double tempValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp,
                                    out tempValue))
                                    calibrationDataRight.RefValue = tempValue;
                                else
                                    calibrationDataRight.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueDown,
                                    out tempValue))
                                    calibrationDataLeft.RefValue = tempValue;
                                else
                                    calibrationDataLeft.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp,
                                    out tempValue))
                                    calibrationDataRight.TappedUUTValue = tempValue;
                                else
                                    calibrationDataRight.TappedUUTValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueDown,
                                    out tempValue))
                                    calibrationDataLeft.TappedUUTValue = tempValue;
                                else
                                    calibrationDataLeft.TappedUUTValue = double.NaN;

                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (double.TryParse(
                                        scanedTask.AsLeftCalibrationDataList[j].ReadingValueNoTappedUp,
                                        out tempValue))
                                        calibrationDataRight.NotTappedUUTValue = tempValue;
                                    else
                                        calibrationDataRight.NotTappedUUTValue = double.NaN;
                                    if (double.TryParse(
                                        scanedTask.AsLeftCalibrationDataList[j].ReadingValueNoTappedDown,
                                        out tempValue))
                                        calibrationDataLeft.NotTappedUUTValue = tempValue;
                                    else
                                        calibrationDataLeft.NotTappedUUTValue = double.NaN;
                                }
                                else
                                {
                                    calibrationDataRight.NotTappedUUTValue = calibrationDataRight.TappedUUTValue;
                                    calibrationDataLeft.NotTappedUUTValue = calibrationDataLeft.TappedUUTValue;
                                }

                                asFoundRightData.Add(calibrationDataRight);
                                asFoundLeftData.Add(calibrationDataLeft);
                            }
                            else
                            {
                                // Like the Symmetric assignment in the other branch, this
                                // per-point setting is overwritten after the inner loop, where the
                                // standard and the process mode decide the final method.
                                calibrationRecord.AsLeftData.Profile.DivisionMethod =
                                    CalibrationPointDivisionMethod.OneWay;
                                var calibrationDataRight = new DialPressureGaugeSetPointData(
                                    calibrationRecord.AsLeftData, calibrationPointInfo);
                                var calibrationDataLeft = new DialPressureGaugeSetPointData(
                                    calibrationRecord.AsLeftData, calibrationPointInfo);
                                calibrationDataRight.SequenceNumber = j % block + 1;
                                calibrationDataLeft.SequenceNumber = 2 * block - j % block;
                                calibrationDataRight.CycleIndex = i + 1;
                                calibrationDataLeft.CycleIndex = i + 1;

                                calibrationDataRight.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                calibrationDataLeft.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                calibrationDataRight.CalibrationPoint = calibrationPointInfo;
                                calibrationDataLeft.CalibrationPoint = calibrationPointInfo;

                                // The initial value does not matter, because every path assigns
                                // RefValue from either the parse result or NaN.
                                double tempValue = 0;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp,
                                    out tempValue))
                                    calibrationDataRight.RefValue = tempValue;
                                else
                                    calibrationDataRight.RefValue = double.NaN;
                                calibrationDataLeft.RefValue = calibrationDataRight.RefValue;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp,
                                    out tempValue))
                                    calibrationDataRight.TappedUUTValue = tempValue;
                                else
                                    calibrationDataRight.TappedUUTValue = double.NaN;
                                calibrationDataLeft.TappedUUTValue = calibrationDataRight.TappedUUTValue;

                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (double.TryParse(
                                        scanedTask.AsLeftCalibrationDataList[j].ReadingValueNoTappedUp,
                                        out tempValue))
                                        calibrationDataRight.NotTappedUUTValue = tempValue;
                                    else
                                        calibrationDataRight.NotTappedUUTValue = double.NaN;
                                    calibrationDataLeft.NotTappedUUTValue = calibrationDataRight.NotTappedUUTValue;
                                }
                                else
                                {
                                    calibrationDataRight.NotTappedUUTValue = calibrationDataRight.TappedUUTValue;
                                    calibrationDataLeft.NotTappedUUTValue = calibrationDataRight.TappedUUTValue;
                                }

                                asFoundRightData.Add(calibrationDataRight);
                                asFoundLeftData.Add(calibrationDataLeft);
                            }
                        }

                        // Same gauge-type test as at the top, so the cast below matches the
                        // AsLeftData class that was built.
                        if (scanedTask.TaskData.RangeErrorValue - 1.0f >= 0.0f ||
                            (int)ACalProductInfo.Company == 200)
                        {
                            // For example, a JJG record with AsLeftCycles 2 ends with the
                            // Symmetric method. Its SourcePressureData then holds cycle 1 up,
                            // cycle 1 down, cycle 2 up and cycle 2 down, in that order.
                            calibrationRecord.AsLeftData.Profile.DivisionMethod =
                                CalibrationPointDivisionMethod.OneWay;
                            for (int j = 0; j < asFoundRightData.Count; j++)
                            {
                                ((DialPressureGauge_TestData) calibrationRecord.AsLeftData).
                                    SourcePressureData.Add(asFoundRightData[j]);
                            }

                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG
                                ||
                                scanedTask.TaskData.AsLeftProcessMode ==
                                Selbera.Comm.Data.APC.TaskProcessMode.TaskMode022302)
                            {
                                calibrationRecord.AsLeftData.Profile.DivisionMethod =
                                    CalibrationPointDivisionMethod.Symmetric;
                                for (int j = asFoundLeftData.Count - 1; j > -1; j--)
                                {
                                    ((DialPressureGauge_TestData) calibrationRecord.AsLeftData).
                                        SourcePressureData.Add(asFoundLeftData[j]);
                                }
                            }
                        }
                        else
                        {
                            calibrationRecord.AsLeftData.Profile.DivisionMethod =
                                CalibrationPointDivisionMethod.OneWay;
                            for (int j = 0; j < asFoundRightData.Count; j++)
                            {
                                ((PrecisePressureGauge_TestData) calibrationRecord.AsLeftData).
                                    SourcePressureData.Add(asFoundRightData[j]);
                            }

                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG
                                ||
                                scanedTask.TaskData.AsLeftProcessMode ==
                                Selbera.Comm.Data.APC.TaskProcessMode.TaskMode022302)
                            {
                                calibrationRecord.AsLeftData.Profile.DivisionMethod =
                                    CalibrationPointDivisionMethod.Symmetric;
                                for (int j = asFoundLeftData.Count - 1; j > -1; j--)
                                {
                                    ((PrecisePressureGauge_TestData) calibrationRecord.AsLeftData).
                                        SourcePressureData.Add(asFoundLeftData[j]);
                                }
                            }
                        }
                    }

                    // The as-left set uses the as-left standard digits for both UUT and reference.
                    calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }

                #endregion

                // This decides which result sets survive. As-found-only tasks drop AsLeftData. JJG
                // verification outside calibration mode keeps only AsFoundData, which then holds
                // the as-left readings. Otherwise an as-left-only task drops AsFoundData.
                switch (scanedTask.TaskData.Status)
                {
                    // Status AsFound always clears AsLeftData, whatever mode or standard applied,
                    // because only the as-found readings were meant to be kept.
                    case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    // Status AsLeft under JJG outside calibration mode: the middle branch filled
                    // AsFoundData with the as-left readings and the as-left pass was skipped, so
                    // AsLeftData is cleared. In calibration mode the as-left pass filled
                    // AsLeftData, so AsFoundData is cleared instead.
                    case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsLeft:
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else
                            calibrationRecord.AsFoundData = null;
                        break;
                    // AsLeftAndAsFound keeps both sets except under JJG outside calibration mode.
                    // In calibration mode or under ISO17025 both passes ran, so both sets carry
                    // readings.
                    case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsLeftAndAsFound:
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                    // Any other status keeps both sets as they were built.
                    default:
                        break;
                }

                // Calculation failures are only logged, so the record is still saved and numbered,
                // possibly without a result.
                try
                {
                    // AsLeft is calculated second, so when both sets exist the record's
                    // CalibrationResult is the as-left result.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        // UUTInfo is assigned before Calculate because GetUUTDetailInfo may have
                        // replaced the record after the test data was constructed.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        // Calculate runs on whatever readings were appended. An exception from the
                        // as-found calculation also skips the as-left calculation, since both
                        // share one try.
                        calibrationRecord.AsFoundData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult =
                            calibrationRecord.AsFoundData.TestResult;
                    }

                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        // When AsFoundData was cleared, this is the only calculation, and it alone
                        // sets CalibrationResult.
                        calibrationRecord.AsLeftData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult =
                            calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // The exception is only logged. CalibrationResult then holds whatever was last
                    // assigned, which may be the as-found result or the record's earlier value.
                    Cal2Logger.Instance.Exception(ex);
                }

                // Saving happens only after a full build. Any exception above this line skips the
                // save and shows the failure message instead.
                CalibrationDataBAO.SaveForDataCenter(calibrationRecord);

                // RecordNos accumulates across calls through ref. Each imported record adds "[no]"
                // followed by two spaces.
                recordNos += String.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // A failure in any step reports the task by name, logs the exception, and calls
                // RunTestMode. Nothing for this task is saved.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), String.Format("{0} {1}", scanedTask.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                // The user sees only the task name and a localized failure text. The exception
                // details go only to the log.
                Cal2Logger.Instance.Exception(ex);
                // RunTestMode receives the task by value here, whereas RunTestMode2 took it by
                // reference before the try.
                RunTestMode(scanedTask);
            }
        }
    }
}
