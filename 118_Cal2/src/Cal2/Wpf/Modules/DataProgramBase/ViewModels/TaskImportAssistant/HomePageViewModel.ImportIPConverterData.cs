/*
 * Builds and saves a calibration record for an I/P converter from a task scanned off a field
 * device. A single method fills the record in order: the unit's identity, signals, range and
 * accuracy, then the default profile and its calibration items, the record number, interval and
 * due date, the norms and business type, and a set-point profile. It then turns the scanned
 * as-found and as-left reading lists into round-trip set-point rows. A final switch on the task
 * status decides which of the two test-data sets survives. Whatever remains is calculated and
 * saved, and its record number is appended to the caller's running list.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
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
using Cal2.UserPlugs;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Windows.Mvvm;
using XmasDevices = Selbera.Comm.Devices;
using XmasData = Selbera.Comm.Data;
using XmasCommon = Selbera.Comm.Common.Data.DataEnumeration;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    public partial class HomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Fills the caller's record in place and appends "[recordNo]  " to recordNos after a
        /// successful save, so repeated calls over several tasks build one summary string such as
        /// "[R1]  [R2]  ". Any exception outside the inner calculation block is caught here, shown
        /// to the user with the task name, and logged; recordNos is then left unchanged.
        /// </summary>
        public void ImportIPConverterData(ScanedTask scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            try
            {
                // The rest of the method casts UUTInfo back to IPConvertersInfo, so it must be
                // this type before any of the later steps.
                calibrationRecord.UUTInfo = new IPConvertersInfo();
                // FirstOrDefault yields null when no type has this ID; the Name access on the next
                // line then throws, and the outer catch reports the task as failed.
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where<UUTType>(t => t.UUTTypeID == 1001100).FirstOrDefault();
                calibrationRecord.UUTInfo.UUTClassification = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(CalibrationObjectType.Pressure);
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                // The scanned task name is used as the unit's factory number. It is also used
                // later as the record-number fallback.
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;
                (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal = new Signal();
                (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal.Type = SignalType.ElectricSignal;
                (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal.LRV = scanedTask.TaskData.OutputingLow;
                (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal.URV = scanedTask.TaskData.OutputingHigh;
                (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal.Unit = scanedTask.TaskData.OutputingUnit;
                (calibrationRecord.UUTInfo as IPConvertersInfo).OutputSignal = new PressureRange(scanedTask.TaskData.InputingLow, scanedTask.TaskData.InputingHigh, scanedTask.TaskData.InputingUnit);
                (calibrationRecord.UUTInfo as IPConvertersInfo).Range = new PressureRange(scanedTask.TaskData.InputingLow, scanedTask.TaskData.InputingHigh, scanedTask.TaskData.InputingUnit);
                (calibrationRecord.UUTInfo as IPConvertersInfo).Resolution = scanedTask.TaskData.Resolution;
                (calibrationRecord.UUTInfo as IPConvertersInfo).TransferFunction = scanedTask.TaskData.XmittransferFuncion == XmasCommon.TransferFunction.Linear ? TransferFunction.Linear : TransferFunction.Square;
                (calibrationRecord.UUTInfo as IPConvertersInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                // Pressure types other than A, D and G match no case and leave SensorType at
                // whatever the new IPConvertersInfo set it to.
                switch (scanedTask.TaskData.PressureType)
                {
                    case XmasData.Common.PressureType.A:
                        (calibrationRecord.UUTInfo as IPConvertersInfo).SensorType = PressureSensorType.A;
                        break;
                    case XmasData.Common.PressureType.D:
                        (calibrationRecord.UUTInfo as IPConvertersInfo).SensorType = PressureSensorType.D;
                        break;
                    case XmasData.Common.PressureType.G:
                        (calibrationRecord.UUTInfo as IPConvertersInfo).SensorType = PressureSensorType.G;
                        break;
                }
                // The default profile depends on UUTType chosen above. Its item list is
                // initialised and loaded from settings before it is exposed as the record's item
                // configuration.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    // All is used only to run the assignment on each item coded "TappedChanges".
                    // The lambda returns true so that All never stops early and every matching
                    // item is updated. A tapped unit joins that item; any other unit never
                    // calibrates it.
                    if (scanedTask.TaskData.IsTapped)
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

                (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy = new PressureAccuracy();
                // JJG records express accuracy as a verification level, and all other standards
                // use full span. In both cases the percent is the task's range error rounded to 7
                // digits.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                else
                    (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.Type = AccuracyType.FullSpan;
                (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.RangeErrorValue, 7);
                (calibrationRecord.UUTInfo as IPConvertersInfo).AccuracyStr = (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.ToString();

                // Declared here but only created after the record number, interval and norms are
                // set up.
                IPConvertersCalibrationProfile profile = null;

                // First throws when no configured accuracy lies within 1e-05 of the unit's
                // percent, and the result itself is not used. The catch therefore acts as the "not
                // found" branch: an unlisted accuracy is added to the custom list, and the whole
                // list is saved joined with ":".
                try
                {
                    var value = GlobalParam.Instance.IPConverters.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.FSPercent) < 1e-05).First();
                }
                catch
                {
                    GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.FSPercent);
                    var dao = new SystemSetDAO("", "CalSettings");
                    dao.SetValue("", "CalSettings", "CustomAccuracyList", "IPConverters", DataConverter.JoinWithIC(GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList.ToArray(), ":"));
                    dao.Save();
                }

                // Without the plugin's record-number hook, the number is the global prefix plus
                // the next serial for this classification and type. If no serial is returned, the
                // prefix plus the task name is used instead.
                if (!UserPlugsBase.UserPluginProfile.EnabledGetRecordNo)
                {
                    SerialNumber sn = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);

                    if (sn != null)
                        calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + sn.CurrentSerialNumberString;
                    else
                        calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + scanedTask.TaskData.TaskName;
                }
                else
                {
                    calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
                }

                // Interval value and unit come from the global I/P converter settings. The due
                // date is then computed from the record's existing calibration date, so that date
                // must already be set on the incoming record.
                calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.IPConverters.CalIntervalValue;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.IPConverters.CalIntervalDateTypeID;
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                // The first norm in the profile becomes the record's norm code and name. Every
                // norm, the first included, is also copied into a serializable list.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (IndustryNorm norm in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm serializableIndustryNorm = new SerializableIndustryNorm(norm);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                    }
                }

                // JJG records are verifications whose JJG calibration mode follows the global
                // setting. Every other standard is a calibration with the mode forced on.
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

                // Set points are split by sign and rounded to 7 digits. For points {0, 25, 50,
                // -25}, SetPointNumber is 3, NegativeSetPointNumber is 1, and the points get
                // sequence numbers 1 to 4.
                profile = new IPConvertersCalibrationProfile();
                profile.ElectricRange = (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal;
                profile.SetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t >= 0).Count();
                profile.NegativeSetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t < 0).Count();
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                for (int i = 0; i < scanedTask.TaskData.CalibrationPointValue.Count; i++)
                {
                    CalibrationPointInfo cpi = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.CalibrationPointValue[i], 7));
                    cpi.SequenceNumber = i + 1;
                    profile.Points.Add(cpi);
                }
                // Statuses other than these three leave Cycles at the profile's default.
                switch (scanedTask.TaskData.Status)
                {
                    case XmasCommon.TestDataType.AsFound:
                        profile.Cycles = scanedTask.TaskData.AsFoundCycles;
                        break;
                    case XmasCommon.TestDataType.AsLeft:
                    case XmasCommon.TestDataType.Adjusted:
                        profile.Cycles = scanedTask.TaskData.AsLeftCycles;
                        break;
                }

                // Both test-data sets start from the same unit info, profile and accuracy
                // settings. The switch near the end decides which of them is kept.
                calibrationRecord.AsFoundData = new JJG23_1989_TestData(calibrationRecord.UUTInfo as IPConvertersInfo, profile, GlobalParam.Instance.IPConverters.Accuracy);
                calibrationRecord.AsLeftData = new JJG23_1989_TestData(calibrationRecord.UUTInfo as IPConvertersInfo, profile, GlobalParam.Instance.IPConverters.Accuracy);

                (calibrationRecord.AsFoundData as JJG23_1989_TestData).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                // As-found rows are built from the as-found list in calibration mode, under
                // ISO17025, or when the task itself is as-found. Otherwise, an as-left or adjusted
                // task's as-left readings are loaded into AsFoundData by the branch below.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 || scanedTask.TaskData.Status == XmasCommon.TestDataType.AsFound)
                {
                    // The reading list is split evenly by cycle count. With 10 rows and 2 cycles,
                    // step is 5: cycle 0 takes rows 0 to 4 and cycle 1 takes rows 5 to 9. Integer
                    // division drops leftover rows, and with zero cycles the loop, and its
                    // division, never runs.
                    for (int i = 0; i < scanedTask.TaskData.AsFoundCycles; i++)
                    {
                        int step = scanedTask.AsFoundCalibrationDataList.Count / scanedTask.TaskData.AsFoundCycles;
                        for (int j = i * step; j < (i * step) + step; j++)
                        {
                            CalibrationPointInfo cpi = new CalibrationPointInfo();
                            // Sequence numbers run on across cycles (6 to 10 in the second cycle
                            // above). j % step restarts the set-point index at 0 for each cycle,
                            // so CalibrationPointValue needs at least step entries.
                            cpi.SequenceNumber = j + 1;
                            cpi.Unit = scanedTask.TaskData.OutputingUnit;
                            cpi.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % step];
                            cpi.SetPoint = DecimalDigitsRound.RoundDouble45(cpi.SetPoint, 7);

                            // Up and UpDown tasks carry readings for both directions. Each of the
                            // four values becomes NaN when its text does not parse under the
                            // current culture.
                            if (scanedTask.TaskData.AsFoundProcessMode == XmasData.APC.TaskProcessMode.UpDown || scanedTask.TaskData.AsFoundProcessMode == XmasData.APC.TaskProcessMode.Up)
                            {
                                RoundTripIPConvertersSetPointData newDPSetPointData = new RoundTripIPConvertersSetPointData();

                                newDPSetPointData.TestData = calibrationRecord.AsFoundData;
                                newDPSetPointData.CalibrationPoint = cpi;
                                newDPSetPointData.SequenceNumber = j + 1;
                                newDPSetPointData.CycleIndex = i;
                                double temp = double.NaN;
                                // TryParse leaves temp at 0 on failure, so the explicit NaN keeps
                                // unparsed readings apart from a real zero.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueUp, out temp))
                                    newDPSetPointData.AscRefValue = temp;
                                else
                                    newDPSetPointData.AscRefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueDown, out temp))
                                    newDPSetPointData.DescRefValue = temp;
                                else
                                    newDPSetPointData.DescRefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueUp, out temp))
                                    newDPSetPointData.AscUUTValue = temp;
                                else
                                    newDPSetPointData.AscUUTValue = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueDown, out temp))
                                    newDPSetPointData.DescUUTValue = temp;
                                else
                                    newDPSetPointData.DescUUTValue = double.NaN;

                                (calibrationRecord.AsFoundData as JJG23_1989_TestData).PressureData.Add(newDPSetPointData);
                            }
                            else
                            {
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                RoundTripIPConvertersSetPointData newDPSetPointData = new RoundTripIPConvertersSetPointData();

                                // In the other process modes, only the up readings are parsed and
                                // then copied to the down side, so both directions of each row
                                // hold the same values.
                                newDPSetPointData.TestData = calibrationRecord.AsFoundData;
                                newDPSetPointData.CalibrationPoint = cpi;
                                newDPSetPointData.SequenceNumber = j + 1;
                                newDPSetPointData.CycleIndex = i;
                                double temp = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueUp, out temp))
                                    newDPSetPointData.AscRefValue = temp;
                                else
                                    newDPSetPointData.AscRefValue = double.NaN;
                                newDPSetPointData.DescRefValue = newDPSetPointData.AscRefValue;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueUp, out temp))
                                    newDPSetPointData.AscUUTValue = temp;
                                else
                                    newDPSetPointData.AscUUTValue = double.NaN;
                                newDPSetPointData.DescUUTValue = newDPSetPointData.AscUUTValue;
                                (calibrationRecord.AsFoundData as JJG23_1989_TestData).PressureData.Add(newDPSetPointData);
                            }
                        }
                    }
                    // The task's as-found decimal digits are used for both the unit and the
                    // reference values.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                }
                else if (scanedTask.TaskData.Status == XmasCommon.TestDataType.AsLeft || scanedTask.TaskData.Status == XmasCommon.TestDataType.Adjusted)
                {
                    // Same slicing as the as-found loop, but over the as-left list. These rows
                    // still go into AsFoundData, whose test data they point to, and the status
                    // switch below decides whether they stay there or move to AsLeftData.
                    for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                    {
                        int step = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int j = i * step; j < (i * step) + step; j++)
                        {
                            CalibrationPointInfo cpi = new CalibrationPointInfo();
                            cpi.SequenceNumber = j + 1;
                            cpi.Unit = scanedTask.TaskData.OutputingUnit;
                            cpi.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % step];
                            cpi.SetPoint = DecimalDigitsRound.RoundDouble45(cpi.SetPoint, 7);
                            if (scanedTask.TaskData.AsLeftProcessMode == XmasData.APC.TaskProcessMode.UpDown || scanedTask.TaskData.AsLeftProcessMode == XmasData.APC.TaskProcessMode.Up)
                            {
                                RoundTripIPConvertersSetPointData newDPSetPointData = new RoundTripIPConvertersSetPointData();

                                newDPSetPointData.TestData = calibrationRecord.AsFoundData;
                                newDPSetPointData.CalibrationPoint = cpi;
                                newDPSetPointData.SequenceNumber = j + 1;
                                newDPSetPointData.CycleIndex = i;
                                double temp = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out temp))
                                    newDPSetPointData.AscRefValue = temp;
                                else
                                    newDPSetPointData.AscRefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueDown, out temp))
                                    newDPSetPointData.DescRefValue = temp;
                                else
                                    newDPSetPointData.DescRefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out temp))
                                    newDPSetPointData.AscUUTValue = temp;
                                else
                                    newDPSetPointData.AscUUTValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueDown, out temp))
                                    newDPSetPointData.DescUUTValue = temp;
                                else
                                    newDPSetPointData.DescUUTValue = double.NaN;

                                (calibrationRecord.AsFoundData as JJG23_1989_TestData).PressureData.Add(newDPSetPointData);
                            }
                            else
                            {
                                // In one-way modes the profile is marked OneWay before the row is
                                // filled, and each row's down values copy its up values.
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                RoundTripIPConvertersSetPointData newDPSetPointData = new RoundTripIPConvertersSetPointData();

                                newDPSetPointData.TestData = calibrationRecord.AsFoundData;
                                newDPSetPointData.CalibrationPoint = cpi;
                                newDPSetPointData.SequenceNumber = j + 1;
                                newDPSetPointData.CycleIndex = i;

                                double temp = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out temp))
                                    newDPSetPointData.AscRefValue = temp;
                                else
                                    newDPSetPointData.AscRefValue = double.NaN;
                                newDPSetPointData.DescRefValue = newDPSetPointData.AscRefValue;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out temp))
                                    newDPSetPointData.AscUUTValue = temp;
                                else
                                    newDPSetPointData.AscUUTValue = double.NaN;
                                newDPSetPointData.DescUUTValue = newDPSetPointData.AscUUTValue;
                                (calibrationRecord.AsFoundData as JJG23_1989_TestData).PressureData.Add(newDPSetPointData);
                            }
                        }
                    }
                    // Decimal digits here come from the as-left setting because these rows hold
                    // as-left readings.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }

                (calibrationRecord.AsLeftData as JJG23_1989_TestData).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                // AsLeftData is only filled in calibration mode or under ISO17025. In other cases
                // its PressureData stays empty until the switch below drops it or replaces it.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    // Same slicing and sequencing as above; here every row points to AsLeftData.
                    for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                    {
                        int step = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;

                        for (int j = i * step; j < (i * step) + step; j++)
                        {
                            CalibrationPointInfo cpi = new CalibrationPointInfo();
                            cpi.SequenceNumber = j + 1;
                            cpi.Unit = scanedTask.TaskData.OutputingUnit;
                            cpi.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % step];
                            cpi.SetPoint = DecimalDigitsRound.RoundDouble45(cpi.SetPoint, 7);

                            if (scanedTask.TaskData.AsLeftProcessMode == XmasData.APC.TaskProcessMode.UpDown || scanedTask.TaskData.AsLeftProcessMode == XmasData.APC.TaskProcessMode.Up)
                            {
                                RoundTripIPConvertersSetPointData newDPSetPointData = new RoundTripIPConvertersSetPointData();

                                newDPSetPointData.TestData = calibrationRecord.AsLeftData;
                                newDPSetPointData.CalibrationPoint = cpi;
                                newDPSetPointData.SequenceNumber = j + 1;
                                newDPSetPointData.CycleIndex = i;
                                double temp = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out temp))
                                    newDPSetPointData.AscRefValue = temp;
                                else
                                    newDPSetPointData.AscRefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueDown, out temp))
                                    newDPSetPointData.DescRefValue = temp;
                                else
                                    newDPSetPointData.DescRefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out temp))
                                    newDPSetPointData.AscUUTValue = temp;
                                else
                                    newDPSetPointData.AscUUTValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueDown, out temp))
                                    newDPSetPointData.DescUUTValue = temp;
                                else
                                    newDPSetPointData.DescUUTValue = double.NaN;
                                (calibrationRecord.AsLeftData as JJG23_1989_TestData).PressureData.Add(newDPSetPointData);
                            }
                            else
                            {
                                // One-way rows mirror up values into the down side, as in the
                                // as-found loops.
                                RoundTripIPConvertersSetPointData newDPSetPointData = new RoundTripIPConvertersSetPointData();

                                newDPSetPointData.TestData = calibrationRecord.AsLeftData;
                                newDPSetPointData.CalibrationPoint = cpi;
                                newDPSetPointData.SequenceNumber = j + 1;
                                newDPSetPointData.CycleIndex = i;

                                double temp = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out temp))
                                    newDPSetPointData.AscRefValue = temp;
                                else
                                    newDPSetPointData.AscRefValue = double.NaN;
                                newDPSetPointData.DescRefValue = newDPSetPointData.AscRefValue;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out temp))
                                    newDPSetPointData.AscUUTValue = temp;
                                else
                                    newDPSetPointData.AscUUTValue = double.NaN;
                                newDPSetPointData.DescUUTValue = newDPSetPointData.AscUUTValue;
                                (calibrationRecord.AsLeftData as JJG23_1989_TestData).PressureData.Add(newDPSetPointData);
                            }
                        }
                    }
                    // Decimal digits for the as-left set come from the task's as-left setting.
                    calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }

                // Case trace, where "JJG verification" means not calibration mode with a JJG
                // profile. AsFound keeps only AsFoundData. AsLeft under JJG verification keeps the
                // as-left readings held in AsFoundData. AsLeft under another non-ISO17025 standard
                // moves them into AsLeftData. AsLeft in calibration mode or under ISO17025 drops
                // the as-found set and keeps the AsLeftData filled above. Adjusted under JJG
                // verification drops AsLeftData; otherwise both sets are kept.
                switch (scanedTask.TaskData.Status)
                {
                    case XmasCommon.TestDataType.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case XmasCommon.TestDataType.AsLeft:
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else
                        {
                            // Here AsFoundData holds the as-left readings, because the as-found
                            // block was skipped, so the same object is reused as AsLeftData.
                            if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType != IndustryStandardType.ISO17025)
                                calibrationRecord.AsLeftData = calibrationRecord.AsFoundData;
                            calibrationRecord.AsFoundData = null;
                        }
                        break;
                    case XmasCommon.TestDataType.Adjusted:
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                }
                // Each surviving set gets the final unit info and is calculated. When both exist,
                // the as-left result is written last and becomes the record's result.
                try
                {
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
                    // A calculation failure is only logged, so the record is still saved below,
                    // with no result from the set that failed.
                    Cal2Logger.Instance.Exception(ex);
                }
                // recordNos is appended only after the save returns, so a failed save leaves the
                // summary without this record.
                CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // The message pairs the task name with a localized failure text. The exception
                // itself goes only to the log.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", scanedTask.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
