/*
 * Builds one calibration record for an I/P converter from a scanned task, saves it, and reports
 * the record number back to the caller. The method first describes the instrument from the task's
 * ranges, units, pressure type and accuracy, and loads the default profile for that type. That
 * profile's standard type steers the later choices, so it must be loaded before any of them. The
 * method then builds a shared set-point profile, turns the scanned readings into as-found and/or
 * as-left set-point data, keeps only the data sets that fit the task status and mode, and runs the
 * calculation. Errors are shown to the user and logged rather than rethrown, and an accuracy value
 * not found in the predefined list is added to a persisted custom list as a side effect.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Selbera.Comm.Data;
using Selbera.Comm.Common;
using Selbera.Comm.Data.APC;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Calibration;
using Cal2.DataAccess.DataClass;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;

using Newtonsoft.Json;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.Business.Base.DataClass;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    public partial class HomePageViewModel : EmbedToolViewModel
    {

        /// <summary>
        /// Fills calibrationRecord in place from scanedTask and saves it. After a successful save
        /// it appends "[RecordNo]  " to recordNos, so repeated calls build one combined list. After
        /// a failure recordNos is not changed.
        /// </summary>
        public void ImportIPConverterData(ScanedTask scanedTask,CalibrationRecord calibrationRecord, ref string recordNos)
        {
            // Any exception in the steps below ends the import of this task. The outer catch shows
            // the task name with a failure message and logs the error.
            try
            {
                calibrationRecord.UUTInfo = new IPConvertersInfo();
                // Picks the I/P converter type from uutTypeList. If no entry matches, UUTType is
                // null, reading its Name on the line after next throws, and the outer handler
                // reports the import as failed.
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS).FirstOrDefault();
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                // The task name becomes the factory number. The electric input signal then takes
                // its bounds and unit from the task's Outputing fields, while OutputSignal and
                // Range are both built as pressure ranges from the Inputing fields. A Linear
                // transfer function stays Linear and every other value becomes Square.
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;

                (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal = new Signal();
                (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal.Type = SignalType.ElectricSignal;
                (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal.LRV = scanedTask.TaskData.OutputingLow;
                (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal.URV = scanedTask.TaskData.OutputingHigh;
                (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal.Unit = scanedTask.TaskData.OutputingUnit;
                (calibrationRecord.UUTInfo as IPConvertersInfo).OutputSignal = new PressureRange(scanedTask.TaskData.InputingLow, scanedTask.TaskData.InputingHigh, scanedTask.TaskData.InputingUnit);
                (calibrationRecord.UUTInfo as IPConvertersInfo).Range = new PressureRange(scanedTask.TaskData.InputingLow, scanedTask.TaskData.InputingHigh, scanedTask.TaskData.InputingUnit);
                (calibrationRecord.UUTInfo as IPConvertersInfo).Resolution = scanedTask.TaskData.Resolution;

                (calibrationRecord.UUTInfo as IPConvertersInfo).TransferFunction = 
                    scanedTask.TaskData.XmittransferFuncion == Selbera.Comm.Common.Data.DataEnumeration.TransferFunction.Linear? 
                    DomainModel.TransferFunction.Linear:
                    DomainModel.TransferFunction.Square;
                (calibrationRecord.UUTInfo as IPConvertersInfo).ServiceCondition = DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;

                // Maps the scanned pressure type to the sensor letter D, A or G. Any other value
                // leaves SensorType as the new IPConvertersInfo set it.
                switch (scanedTask.TaskData.PressureType)
                {
                    case Selbera.Comm.Data.Common.PressureType.Differential:
                        (calibrationRecord.UUTInfo as IPConvertersInfo).SensorType = PressureSensorType.D;
                        break;
                    case Selbera.Comm.Data.Common.PressureType.Absolute:
                        (calibrationRecord.UUTInfo as IPConvertersInfo).SensorType = PressureSensorType.A;
                        break;
                    case Selbera.Comm.Data.Common.PressureType.Gauge:
                        (calibrationRecord.UUTInfo as IPConvertersInfo).SensorType = PressureSensorType.G;
                        break;
                    default:
                        break;
                }

                // The default profile for the chosen type supplies StandardType, IndustryNorms and
                // the calibration item list. Every JJG or ISO17025 decision below reads this
                // configuration, so it has to be loaded first.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);


                //---Set Cal Item

                CalibrationItemHelper.Init(new ObservableCollection<DomainModel.TestConfiguration.UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                // The item settings are loaded into the profile's item list before that list is
                // handed to the record on the next line. That way the record starts from the
                // stored settings and not from an empty configuration.
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                // Under JJG the "TappedChanges" item follows the scanned IsTapped flag: it is
                // joined when the task is tapped and set to never be calibrated otherwise. Under
                // other standards it keeps the loaded setting.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    if (scanedTask.TaskData.IsTapped)
                    {
                        // All() is used here only to visit each matching item. The lambda always
                        // returns true, so enumeration never stops early and every "TappedChanges"
                        // entry gets the new status.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                    }
                    else
                    {
                        // Same pattern as above, giving every "TappedChanges" entry the
                        // never-calibrate status when the task is not tapped.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });

                    }
                   
                }


                (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy = new PressureAccuracy();
                // JJG states accuracy as a verification level and other standards as a percentage
                // of full span. In both cases FSPercent is the scanned range error converted to
                // double and rounded to 7 decimal places, and AccuracyStr is taken from the
                // finished accuracy object.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                }
                else
                {
                    (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.Type = AccuracyType.FullSpan;
                }
                (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.FSPercent = Cal2.Util.DecimalDigitsRound.RoundDouble45(Convert.ToDouble(scanedTask.TaskData.RangeErrorValue),7);
                (calibrationRecord.UUTInfo).AccuracyStr = (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.ToString();
                // Checks whether the accuracy value is one of the predefined choices, with a
                // tolerance of 0.00001 because the values are doubles. First() throws when nothing
                // matches, and the catch treats any exception as "not found". Only AccuracyList is
                // searched here, not CustomAccuracyList.
                try
                {
                    double select=GlobalParam.Instance.IPConverters.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    
                    //When not found, add to custom
                    GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.FSPercent);
                    // The whole custom list is written back as one ":"-joined string under
                    // "CustomAccuracyList" / "IPConverters" in the "CalSettings" section. It is
                    // saved right away, so the added value persists beyond this import.
                    var systemSetDAO = new SystemSetDAO("", "CalSettings");
                    systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "IPConverters", DataConverter.JoinWithIC(GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList.ToArray(), ":"));
                    systemSetDAO.Save();
                }

                // The record number is generated with the global prefix. This number is what gets
                // appended to recordNos after the save.
                SnHelper.SetRecordNo(calibrationRecord,GlobalParam.Instance.Prefix);


                // The calibration interval comes from a period definition looked up by the UUT
                // info. Without one, the interval value and date type keep what the record already
                // held.
                CalibratingPeriodDefinition calPeriodDefinition = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                if (calPeriodDefinition != null)
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = calPeriodDefinition.Value;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = calPeriodDefinition.DateType.ID;
                }
                // The list of interval date types is attached to the record, and the due date is
                // then derived from the calibration date, the interval value and its date type.
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                //====Deal with JJG=========

                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // The first norm in the profile supplies the record's norm code and name. The
                    // loop then copies every norm, in profile order, into a new list of
                    // serializable norms.
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calibrationRecord.CalibrationInfo.IndustryNormList = new System.Collections.ObjectModel.ObservableCollection<SerializableIndustryNorm>();
                    foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        var tmp = new SerializableIndustryNorm(item);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(tmp);
                    }

                }
                // JJG records are verifications, and their JJGCalibrationMode follows the global
                // calibration-mode switch. Every other standard is recorded as a calibration with
                // the flag always true.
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





                // One profile object is built from the scanned set points and passed to both test
                // data objects created further down.
                IPConvertersCalibrationProfile testProfile = new IPConvertersCalibrationProfile();
                testProfile.ElectricRange = (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal;

                // Zero counts as a non-negative point. Example: set points {-10, 0, 50, 100} give
                // SetPointNumber 3 and NegativeSetPointNumber 1.
                testProfile.SetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t >= 0).Count();
                testProfile.NegativeSetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t < 0).Count(); ;
                testProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                // Each scanned set point is rounded to 7 decimal places and numbered from 1 in
                // scan order.
                for (int i = 0; i < scanedTask.TaskData.CalibrationPointValue.Count; i++)
                {
                    CalibrationPointInfo calibrationPoint = new CalibrationPointInfo(Cal2.Util.DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.CalibrationPointValue[i],7));
                    calibrationPoint.SequenceNumber = i + 1;
                    testProfile.Points.Add(calibrationPoint);
                }
                // An as-found-only task uses the as-found cycle count, and as-left or both tasks
                // use the as-left count. Any other status leaves Cycles at the new profile's
                // starting value.
                switch (scanedTask.TaskData.Status)
                {
                    case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.ASFOUND:
                        testProfile.Cycles = scanedTask.TaskData.AsFoundCycles;
                        break;
                    case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.ASLEFT:
                    case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.BOTH:
                        testProfile.Cycles = scanedTask.TaskData.AsLeftCycles;
                        break;
                    default:
                        break;
                }
                // Both slots start with a data object built from the same UUT info, profile and
                // accuracy settings. The switch after the filling blocks decides which of them
                // survives.
                calibrationRecord.AsFoundData = new JJG23_1989_TestData(calibrationRecord.UUTInfo as IPConvertersInfo, testProfile, GlobalParam.Instance.IPConverters.Accuracy);
                calibrationRecord.AsLeftData = new JJG23_1989_TestData(calibrationRecord.UUTInfo as IPConvertersInfo, testProfile, GlobalParam.Instance.IPConverters.Accuracy);

                //------------------1.As found data-----------------

                (calibrationRecord.AsFoundData as JJG23_1989_TestData).PressureData = new System.Collections.ObjectModel.ObservableCollection<RoundTripIPConvertersSetPointData>();
                // The as-found slot is filled from the as-found readings in calibration mode,
                // under ISO17025, or when the task carries only as-found data. Otherwise an
                // as-left or both task reaches the else-if branch, which fills this slot from the
                // as-left readings instead.
                if (DomainModel.TestConfiguration.GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 || scanedTask.TaskData.Status == Selbera.Comm.Common.Data.DataEnumeration.TestDataType.ASFOUND)
                {
                    // When AsFoundCycles is 0 the loop body never runs, so the per-cycle division
                    // on the next line is never reached with a zero divisor.
                    for (int cycles = 0; cycles < scanedTask.TaskData.AsFoundCycles; cycles++)
                    {
                        // count is the number of readings per cycle, found by integer division.
                        // Example: 10 readings over 2 cycles give 5 per cycle, and with 11
                        // readings the 11th is never read.
                        int count = scanedTask.AsFoundCalibrationDataList.Count / (scanedTask.TaskData.AsFoundCycles);
                        // number covers only this cycle's readings. With count 5, cycle 1 covers
                        // indices 5 to 9, and SequenceNumber keeps counting across cycles as 6 to
                        // 10.
                        for (int number = cycles * (count); number < cycles * (count) + count; number++)
                        {
                            CalibrationPointInfo calibrationPoint = new CalibrationPointInfo();
                            calibrationPoint.SequenceNumber = number + 1;
                            calibrationPoint.Unit = scanedTask.TaskData.OutputingUnit;
                            // number % count is the position inside the cycle, so index 7 with
                            // count 5 takes set point 2. If CalibrationPointValue holds fewer than
                            // count entries, this index is out of range and the outer handler
                            // reports a failed import.
                            calibrationPoint.SetPoint = scanedTask.TaskData.CalibrationPointValue[(number) % (count)];
                            calibrationPoint.SetPoint = Cal2.Util.DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);
                            // The all-way and ascending-only modes both read separate up and down
                            // values. Every other process mode goes to the one-way branch.
                            if (scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.AllWay || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.AscWay)
                            {
                                RoundTripIPConvertersSetPointData roundtripIPConvertersSetPointData = new RoundTripIPConvertersSetPointData();
                                roundtripIPConvertersSetPointData.TestData = calibrationRecord.AsFoundData; ;
                                roundtripIPConvertersSetPointData.CalibrationPoint = calibrationPoint;
                                roundtripIPConvertersSetPointData.SequenceNumber = number + 1;
                                roundtripIPConvertersSetPointData.CycleIndex = cycles;
                                double doubleOutValue = 0;
                                // Double.TryParse uses the current culture's number format. A
                                // reading that does not parse becomes NaN and stays in the data
                                // instead of aborting the import.
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[number].StandardValueUp, out doubleOutValue))
                                    roundtripIPConvertersSetPointData.AscRefValue = doubleOutValue;
                                else roundtripIPConvertersSetPointData.AscRefValue = double.NaN;
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[number].StandardValueDown, out doubleOutValue))
                                    roundtripIPConvertersSetPointData.DescRefValue = doubleOutValue;
                                else roundtripIPConvertersSetPointData.DescRefValue = double.NaN;
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[number].ReadingValueUp, out doubleOutValue))
                                    roundtripIPConvertersSetPointData.AscUUTValue = doubleOutValue;
                                else roundtripIPConvertersSetPointData.AscUUTValue = double.NaN;
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[number].ReadingValueDown, out doubleOutValue))
                                    roundtripIPConvertersSetPointData.DescUUTValue = doubleOutValue;
                                else roundtripIPConvertersSetPointData.DescUUTValue = double.NaN;
                                (calibrationRecord.AsFoundData as JJG23_1989_TestData).PressureData.Add(roundtripIPConvertersSetPointData);
                            }
                            else//oneway
                            {
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                RoundTripIPConvertersSetPointData roundtripIPConvertersSetPointData = new RoundTripIPConvertersSetPointData();
                                roundtripIPConvertersSetPointData.TestData = calibrationRecord.AsFoundData; ;
                                roundtripIPConvertersSetPointData.CalibrationPoint = calibrationPoint;
                                roundtripIPConvertersSetPointData.SequenceNumber = number + 1;
                                roundtripIPConvertersSetPointData.CycleIndex = cycles;
                                double doubleOutValue = 0;
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[number].StandardValueUp, out doubleOutValue))
                                    roundtripIPConvertersSetPointData.AscRefValue = doubleOutValue;
                                else roundtripIPConvertersSetPointData.AscRefValue = double.NaN;
                                // One-way data has no separate descending pass, so the descending
                                // reference value repeats the ascending one.
                                roundtripIPConvertersSetPointData.DescRefValue = roundtripIPConvertersSetPointData.AscRefValue;
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[number].ReadingValueUp, out doubleOutValue))
                                    roundtripIPConvertersSetPointData.AscUUTValue = doubleOutValue;
                                else roundtripIPConvertersSetPointData.AscUUTValue = double.NaN;
                                // Likewise the descending UUT value repeats the ascending one,
                                // which gives the calculation identical up and down readings for
                                // one-way points.
                                roundtripIPConvertersSetPointData.DescUUTValue = roundtripIPConvertersSetPointData.AscUUTValue;
                                (calibrationRecord.AsFoundData as JJG23_1989_TestData).PressureData.Add(roundtripIPConvertersSetPointData);
                            }
                        }
                    }
                    // The UUT and the reference decimal digits both take the task's as-found
                    // standard-bit value.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                }
                else if (scanedTask.TaskData.Status == Selbera.Comm.Common.Data.DataEnumeration.TestDataType.ASLEFT || scanedTask.TaskData.Status == Selbera.Comm.Common.Data.DataEnumeration.TestDataType.BOTH)//asleft
                {
                    // Reached for an as-left or both task outside calibration mode and outside
                    // ISO17025. Here the as-left readings go into the as-found slot, and each
                    // point's TestData refers to AsFoundData for that reason. The same zero-cycle
                    // guard and per-cycle split apply as above.
                    for (int cycles = 0; cycles < scanedTask.TaskData.AsLeftCycles; cycles++)
                    {
                        // Example: 8 as-left readings over 2 cycles give 4 readings per cycle,
                        // taken from indices 0 to 3 and then 4 to 7.
                        int count = scanedTask.AsLeftCalibrationDataList.Count / (scanedTask.TaskData.AsLeftCycles);
                        for (int number = cycles * (count); number < cycles * (count) + count; number++)
                        {
                            CalibrationPointInfo calibrationPoint = new CalibrationPointInfo();
                            calibrationPoint.SequenceNumber = number + 1;
                            calibrationPoint.Unit = scanedTask.TaskData.OutputingUnit;
                            // The set point again comes from the position inside the cycle, so
                            // every cycle repeats the same set point sequence.
                            calibrationPoint.SetPoint = scanedTask.TaskData.CalibrationPointValue[(number) % (count)];
                            calibrationPoint.SetPoint = Cal2.Util.DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);
                            // The process mode here is the as-left one, because the readings being
                            // stored come from the as-left list.
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.AllWay || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.AscWay)
                            {
                                RoundTripIPConvertersSetPointData roundtripIPConvertersSetPointData = new RoundTripIPConvertersSetPointData();
                                roundtripIPConvertersSetPointData.TestData = calibrationRecord.AsFoundData; ;
                                roundtripIPConvertersSetPointData.CalibrationPoint = calibrationPoint;
                                roundtripIPConvertersSetPointData.SequenceNumber = number + 1;
                                roundtripIPConvertersSetPointData.CycleIndex = cycles;
                                double doubleOutValue = 0;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[number].StandardValueUp, out doubleOutValue))
                                    roundtripIPConvertersSetPointData.AscRefValue = doubleOutValue;
                                else roundtripIPConvertersSetPointData.AscRefValue = double.NaN;
                                // As in the as-found block, unparsable up or down readings become
                                // NaN.
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[number].StandardValueDown, out doubleOutValue))
                                    roundtripIPConvertersSetPointData.DescRefValue = doubleOutValue;
                                else roundtripIPConvertersSetPointData.DescRefValue = double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[number].ReadingValueUp, out doubleOutValue))
                                    roundtripIPConvertersSetPointData.AscUUTValue = doubleOutValue;
                                else roundtripIPConvertersSetPointData.AscUUTValue = double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[number].ReadingValueDown, out doubleOutValue))
                                    roundtripIPConvertersSetPointData.DescUUTValue = doubleOutValue;
                                else roundtripIPConvertersSetPointData.DescUUTValue = double.NaN;
                                (calibrationRecord.AsFoundData as JJG23_1989_TestData).PressureData.Add(roundtripIPConvertersSetPointData);
                            }
                            else//oneway
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                RoundTripIPConvertersSetPointData roundtripIPConvertersSetPointData = new RoundTripIPConvertersSetPointData();
                                roundtripIPConvertersSetPointData.TestData = calibrationRecord.AsFoundData; ;
                                roundtripIPConvertersSetPointData.CalibrationPoint = calibrationPoint;
                                roundtripIPConvertersSetPointData.SequenceNumber = number + 1;
                                roundtripIPConvertersSetPointData.CycleIndex = cycles;
                                double doubleOutValue = 0;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[number].StandardValueUp, out doubleOutValue))
                                    roundtripIPConvertersSetPointData.AscRefValue = doubleOutValue;
                                else roundtripIPConvertersSetPointData.AscRefValue = double.NaN;
                                // One-way: the descending reference value repeats the ascending
                                // one.
                                roundtripIPConvertersSetPointData.DescRefValue = roundtripIPConvertersSetPointData.AscRefValue;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[number].ReadingValueUp, out doubleOutValue))
                                    roundtripIPConvertersSetPointData.AscUUTValue = doubleOutValue;
                                else roundtripIPConvertersSetPointData.AscUUTValue = double.NaN;
                                // One-way: the descending UUT value repeats the ascending one.
                                roundtripIPConvertersSetPointData.DescUUTValue = roundtripIPConvertersSetPointData.AscUUTValue;
                                (calibrationRecord.AsFoundData as JJG23_1989_TestData).PressureData.Add(roundtripIPConvertersSetPointData);
                            }

                        }
                    }
                    // The decimal digits on the as-found slot come from the as-left standard bit,
                    // matching the readings it now holds.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;

                }


                //------------------2.As left data-----------------

                (calibrationRecord.AsLeftData as JJG23_1989_TestData).PressureData = new System.Collections.ObjectModel.ObservableCollection<RoundTripIPConvertersSetPointData>();
                // The as-left slot is filled from as-left readings only in calibration mode or
                // under ISO17025, whatever the task status. For an as-found-only task, the set
                // built here is discarded by the switch below.
                if (DomainModel.TestConfiguration.GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {


                    // A zero as-left cycle count skips the loop, so the division on the next lines
                    // never runs with a zero divisor.
                    for (int cycles = 0; cycles < scanedTask.TaskData.AsLeftCycles; cycles++)
                    {

                        // Example: 12 as-left readings over 3 cycles give count 4, so the cycles
                        // read indices 0-3, 4-7 and 8-11.
                        int count = scanedTask.AsLeftCalibrationDataList.Count / (scanedTask.TaskData.AsLeftCycles);
                        for (int number = cycles * (count); number < cycles * (count) + count; number++)
                        {
                            CalibrationPointInfo calibrationPoint = new CalibrationPointInfo();
                            calibrationPoint.SequenceNumber = number + 1;
                            calibrationPoint.Unit = scanedTask.TaskData.OutputingUnit;
                            // The set point index wraps per cycle. With count 4, reading index 9
                            // uses set point 1 and gets SequenceNumber 10.
                            calibrationPoint.SetPoint = scanedTask.TaskData.CalibrationPointValue[(number) % (count)];
                            calibrationPoint.SetPoint = Cal2.Util.DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.AllWay || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.AscWay)
                            {
                                RoundTripIPConvertersSetPointData roundtripIPConvertersSetPointData = new RoundTripIPConvertersSetPointData();
                                roundtripIPConvertersSetPointData.TestData = calibrationRecord.AsLeftData; ;
                                roundtripIPConvertersSetPointData.CalibrationPoint = calibrationPoint;
                                roundtripIPConvertersSetPointData.SequenceNumber = number + 1;
                                roundtripIPConvertersSetPointData.CycleIndex = cycles;
                                double doubleOutValue = 0;
                                // Unparsable as-left readings become NaN; parsing follows the
                                // current culture.
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[number].StandardValueUp, out doubleOutValue))
                                    roundtripIPConvertersSetPointData.AscRefValue = doubleOutValue;
                                else roundtripIPConvertersSetPointData.AscRefValue = double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[number].StandardValueDown, out doubleOutValue))
                                    roundtripIPConvertersSetPointData.DescRefValue = doubleOutValue;
                                else roundtripIPConvertersSetPointData.DescRefValue = double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[number].ReadingValueUp, out doubleOutValue))
                                    roundtripIPConvertersSetPointData.AscUUTValue = doubleOutValue;
                                else roundtripIPConvertersSetPointData.AscUUTValue = double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[number].ReadingValueDown, out doubleOutValue))
                                    roundtripIPConvertersSetPointData.DescUUTValue = doubleOutValue;
                                else roundtripIPConvertersSetPointData.DescUUTValue = double.NaN;
                                (calibrationRecord.AsLeftData as JJG23_1989_TestData).PressureData.Add(roundtripIPConvertersSetPointData);
                            }
                            else//oneway
                            {
                                RoundTripIPConvertersSetPointData roundtripIPConvertersSetPointData = new RoundTripIPConvertersSetPointData();
                                roundtripIPConvertersSetPointData.TestData = calibrationRecord.AsLeftData; ;
                                roundtripIPConvertersSetPointData.CalibrationPoint = calibrationPoint;
                                roundtripIPConvertersSetPointData.SequenceNumber = number + 1;
                                roundtripIPConvertersSetPointData.CycleIndex = cycles;
                                double doubleOutValue = 0;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[number].StandardValueUp, out doubleOutValue))
                                    roundtripIPConvertersSetPointData.AscRefValue = doubleOutValue;
                                else roundtripIPConvertersSetPointData.AscRefValue = double.NaN;
                                // One-way as-left data copies the ascending reference value into
                                // the descending one.
                                roundtripIPConvertersSetPointData.DescRefValue = roundtripIPConvertersSetPointData.AscRefValue;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[number].ReadingValueUp, out doubleOutValue))
                                    roundtripIPConvertersSetPointData.AscUUTValue = doubleOutValue;
                                else roundtripIPConvertersSetPointData.AscUUTValue = double.NaN;
                                // One-way as-left data also copies the ascending UUT value into
                                // the descending one.
                                roundtripIPConvertersSetPointData.DescUUTValue = roundtripIPConvertersSetPointData.AscUUTValue;
                                (calibrationRecord.AsLeftData as JJG23_1989_TestData).PressureData.Add(roundtripIPConvertersSetPointData);
                            }
                        }
                    }
                    // Decimal digits for both UUT and reference follow the as-left standard bit.
                    calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;

                }




                // Decides which data sets survive. As-found only drops AsLeftData. As-left in JJG
                // verification drops AsLeftData, because its readings were stored in AsFoundData,
                // and as-left in every other case drops AsFoundData. Both in JJG verification
                // drops AsLeftData, and otherwise both are kept. An unknown status keeps both.
                switch (scanedTask.TaskData.Status)
                {
                    case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.ASFOUND:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.ASLEFT:
                        if (!DomainModel.TestConfiguration.GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else
                            calibrationRecord.AsFoundData = null;
                        break;
                    case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.BOTH:
                        if (!DomainModel.TestConfiguration.GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                    default:
                        break;
                }


                // A calculation failure is logged and does not stop the record from being saved
                // below.
                try
                {
                    // As-found is calculated before as-left. When both exist, the as-left result
                    // overwrites CalibrationResult, so the record's final result comes from the
                    // as-left data.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        // The data set gets the finished UUT info before Calculate is called.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    if (calibrationRecord.AsLeftData != null)
                    {
                        // The as-left data set likewise gets the finished UUT info before
                        // Calculate is called.
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ee)
                {
                    // The error is only logged, so the record is still saved with whatever result
                    // was set before the failure.
                    Cal2Logger.Instance.Exception(ee);
                }


                //---Save record

                CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                // Runs only after a successful save. Example: after two imported tasks with record
                // numbers A1 and A2, recordNos ends with "[A1]  [A2]  ".
                recordNos += String.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);

            }
            catch (Exception ee)
            {
                // The message names the task that failed, using localized strings. The exception
                // is then logged and not rethrown, so the method returns normally.
                ACalMessageBox.ShowInfo(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), 
                    String.Format("{0} {1}", scanedTask.TaskData.TaskName, Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                Cal2Logger.Instance.Exception(ee);
            }
        }


    }


}
