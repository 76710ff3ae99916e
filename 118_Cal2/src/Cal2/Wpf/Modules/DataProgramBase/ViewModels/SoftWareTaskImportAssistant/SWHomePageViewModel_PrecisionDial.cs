/*
 * Builds and saves one precision pressure gauge calibration record from a SELVENO2000HashTable, a
 * table of text fields read by number. The method first fills the instrument description and loads
 * a fixed UUT profile. It then switches calibration items on or off from a six-part result string
 * and builds a pressure profile from up to sixteen set points. Next it creates as-found data, plus
 * as-left data in calibration mode, as upward and downward passes for each cycle, converts that
 * data, sets item results and calculates it. It reads and writes shared state in
 * GlobalParam.Instance, uutTypeList, RecordNoPrefix and ImportRecordNos.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase.Configuration;
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    public partial class SWHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Fills calibrationRecord in place and returns nothing. The caller must supply a record
        /// whose CalibrationInfo already exists, because every later step dereferences it.
        /// defaultData is read only by field number. A field that fails to parse usually ends the
        /// whole import, except where a local try or TryParse absorbs it.
        /// </summary>
        public void ImportPrecisionDialTask(SELVENO2000HashTable defaultData,CalibrationRecord calibrationRecord)
        {
            // Any exception that escapes this block means CalibrationDataDAO.SaveForDataCenter is
            // never reached. The record is not saved, and the user is told which record number
            // failed.
            try
            {
                // A new PrecisionPressureGaugeInfo replaces any UUTInfo already on the record. The
                // many casts further down depend on it being this type.
                calibrationRecord.UUTInfo = new PrecisionPressureGaugeInfo();
                // FirstOrDefault returns null when uutTypeList has no entry with this ID. The Name
                // read on the next statement then throws, and the import fails through the outer
                // catch.
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().FirstOrDefault(t => { return t.UUTTypeID == 100110; });
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
                // The instrument name is copied from the chosen UUT type, not from the imported
                // fields.
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                // Fields 7, 12, 9 and 18 are copied as text without checks. Empty or odd values
                // are stored as they are.
                calibrationRecord.UUTInfo.FactoryNo = defaultData[7];
                calibrationRecord.UUTInfo.SampleNo = defaultData[12];
                calibrationRecord.UUTInfo.Model = defaultData[9];
                calibrationRecord.UUTInfo.Manufacturer = defaultData[18];
                // DateTime.Parse uses the current culture and throws on an empty or malformed
                // field 19. That aborts the import before anything is saved.
                calibrationRecord.UUTInfo.ManufactureDate = DateTime.Parse(defaultData[19]);
                // After the customer field, the next statements parse fields 20 and 21 as the
                // lower and upper range with field 22 as the unit, and field 23 as the resolution.
                // Each is a plain double.Parse, so any non-numeric value aborts the import.
                calibrationRecord.UUTInfo.Customer = defaultData[4];
                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range = new PressureRange(
                    double.Parse(defaultData[20]), double.Parse(defaultData[21]), defaultData[22]);
                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Resolution = double.Parse(defaultData[23]);

                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).WorkMeidum = defaultData[90];

                // Field 25 is trimmed before matching. Only the two exact literals below select
                // FirstCalibration or InServiceCalibration; any other text, including an empty
                // field, falls to FollowUpCalibration.
                switch (defaultData[25].ToString().Trim())
                {
                    case "首次检定":
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).ServiceCondition = ServiceConditionType.FirstCalibration;
                        break;
                    case "使用中检定":
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).ServiceCondition = ServiceConditionType.InServiceCalibration;
                        break;
                    default:
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).ServiceCondition = ServiceConditionType.FollowUpCalibration;
                        break;
                }
                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.G;
                // The UUT profile is always fetched by this fixed key, whatever the imported
                // fields contain. The item list and industry norms used below come from it.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetUUTProfile("B36281BF2E8B411E974642D6615BB23D");


                // Both helpers take a collection, so the single profile is wrapped in a
                // one-element ObservableCollection. They must run before the item list is read on
                // the next lines, so that its items exist and carry their stored settings.
                CalibrationItemHelper.Init(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                // The record's item configuration is set to the profile's CalibrationItemList. The
                // Where/All statements below change the SelectedStatus of the items in that list.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

                // A substring test: any field 28 text containing "300分格" anywhere selects the
                // 300-box gauge type and puts the NonLinear item into calibration. Any other text,
                // including empty, excludes NonLinear and selects the common gauge type.
                if (defaultData[28].ToString().Contains("300分格"))
                {
                    // All stops at the first false. Because the lambda always returns true, every
                    // item whose Code matches is visited and updated. The Where/All pair therefore
                    // serves as a for-each over the matching items, and does nothing if no item
                    // has that code.
                    calibrationRecord.CalibrationInfo.CalibrationItemConfig
                        .Where(t => t.Code == "NonLinear")
                        .All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).PrecisionGaugeType = PrecisionPressureGaugeType.PrecisionGauge300Box;
                }
                else
                {
                    calibrationRecord.CalibrationInfo.CalibrationItemConfig
                        .Where(t => t.Code == "NonLinear")
                        .All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).PrecisionGaugeType = PrecisionPressureGaugeType.CommonPrecisionGauge;
                }

                // TappedChanges, ReadingError and HysteresisError join by default here. If field
                // 360 holds a usable result string, the block further down sets them again from
                // its own positions, so these defaults only last when that string is absent or
                // malformed.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig
                    .Where(t => t.Code == "TappedChanges")
                    .All(t =>
                    {
                        t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                        return true;
                    });

                calibrationRecord.CalibrationInfo.CalibrationItemConfig
                    .Where(t => t.Code == "ReadingError")
                    .All(t =>
                    {
                        t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                        return true;
                    });

                calibrationRecord.CalibrationInfo.CalibrationItemConfig
                    .Where(t => t.Code == "HysteresisError")
                    .All(t =>
                    {
                        t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                        return true;
                    });

                // The six flags record which items the result string placed into calibration. They
                // stay false when field 360 is empty or has the wrong number of parts. In that
                // case no Pass or UnPass status is written for those items later on.
                string[] resultUUTStrArray = null;
                bool appearanceCheckFlag = false;
                bool zeroErrorFlag = false;
                bool readingErrorFlag = false;
                bool hysteresisErrorFlag = false;
                bool tappedChangesFlag = false;
                bool indicatorSmothnessErrorFlag = false;
                // Only a non-blank field 360 is split. A blank field leaves resultUUTStrArray
                // null, and the item statuses set above stay as they are.
                if (defaultData[360].Trim() != string.Empty)
                {
                    resultUUTStrArray = defaultData[360].Trim().Split(new char[] { '|' });
                    // The string is split on '|'. Exactly six parts are used as they are, and five
                    // parts get a sixth part appended. Any other count, for example "a|b|c",
                    // discards the array, so nothing in the following block runs.
                    switch (resultUUTStrArray.Length)
                    {
                        case 6:
                            break;
                        case 5:
                            // The fix-up is written back into defaultData[360] itself before
                            // splitting again. For example, "合格|合格|合格|合格|合格" becomes six parts,
                            // and the IndicatorSmothness position then counts as present.
                            defaultData[360] = defaultData[360] + "|合格";
                            resultUUTStrArray = defaultData[360].Trim().Split(new char[] { '|' });
                            break;
                        // An unexpected part count is treated as if no result string existed,
                        // rather than as an error.
                        default:
                            resultUUTStrArray = null;
                            break;
                    }
                }
                //默认没有外观检查和示值平滑性检查项目
                if (resultUUTStrArray != null)
                {

                    // Each position maps to one item: 0 AppearanceCheck, 1 ZeroError, 2
                    // ReadingError, 3 HysteresisError, 4 TappedChanges and 5 IndicatorSmothness. A
                    // part equal to any of the three literals joins its item and sets its flag.
                    // Anything else, such as an empty part, marks the item NeverCalibration. The
                    // comparison is exact and case-sensitive, and parts are not trimmed.
                    if (resultUUTStrArray[0].Equals("合格") || resultUUTStrArray[0].Equals("不合格") || resultUUTStrArray[0].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where<CalibrationItem>(t => { return t.Code == "AppearanceCheck"; }).All(t =>
                       {
                           t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                           return true;
                       }); ;
                        appearanceCheckFlag = true;
                    }
                    else { calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where<CalibrationItem>(t => { return t.Code == "AppearanceCheck"; }).All(t =>
                       { 
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                           return true;
                       }); ;
                        appearanceCheckFlag = false;
                    }

                    if (resultUUTStrArray[1].Equals("合格") || resultUUTStrArray[1].Equals("不合格") || resultUUTStrArray[1].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where<CalibrationItem>(t => { return t.Code == "ZeroError"; }).All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        }); ;
                        zeroErrorFlag = true;
                    }
                    else { 
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where<CalibrationItem>(t => { return t.Code == "ZeroError"; }).All(t =>
                       {
                           t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                           return true;
                       }); ;
                        zeroErrorFlag = false;
                    }

                    if (resultUUTStrArray[2].Equals("合格") || resultUUTStrArray[2].Equals("不合格") || resultUUTStrArray[2].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where<CalibrationItem>(t => { return t.Code == "ReadingError"; }).All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        }); ;
                        readingErrorFlag = true;
                    }
                    else { calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where<CalibrationItem>(t => { return t.Code == "ReadingError"; }).All(t =>
                       {
                           t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                           return true;
                       }); ;
                        readingErrorFlag = false;
                    }

                    if (resultUUTStrArray[3].Equals("合格") || resultUUTStrArray[3].Equals("不合格") || resultUUTStrArray[3].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where<CalibrationItem>(t => { return t.Code == "HysteresisError"; }).All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        }); ;
                        hysteresisErrorFlag = true;
                    }
                    else { calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where<CalibrationItem>(t => { return t.Code == "HysteresisError"; }).All(t =>
                       {
                           t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                           return true;
                       }); ;
                        hysteresisErrorFlag = false;
                    }

                    if (resultUUTStrArray[4].Equals("合格") || resultUUTStrArray[4].Equals("不合格") || resultUUTStrArray[4].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where<CalibrationItem>(t => { return t.Code == "TappedChanges"; }).All(t =>
                         {
                             t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                             return true;
                         }); ;
                        tappedChangesFlag = true;
                    }
                    else { calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where<CalibrationItem>(t => { return t.Code == "TappedChanges"; }).All(t =>
                       { 
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                           return true;
                       }); ;
                        tappedChangesFlag = false;
                    }

                    // This last position only exists because the five-part case was padded above.
                    // For a five-part input it therefore always joins IndicatorSmothness.
                    if (resultUUTStrArray[5].Equals("合格") || resultUUTStrArray[5].Equals("不合格") || resultUUTStrArray[5].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where<CalibrationItem>(t => { return t.Code == "IndicatorSmothness"; }).All(t =>
                         { 
                             t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                             return true;
                         }); ;
                        indicatorSmothnessErrorFlag = true;
                    }
                    else { calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where<CalibrationItem>(t => { return t.Code == "IndicatorSmothness"; }).All(t =>
                       { 
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                           return true;
                       }); ;
                        indicatorSmothnessErrorFlag = false;
                    }

                }




                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Uncertainty = defaultData[11];
                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(defaultData[10], 7);
                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.ToString();
                // This try/catch decides whether the imported accuracy is already known. First
                // throws when no list value matches, and the catch then registers the value as a
                // custom accuracy.
                try
                {
                    // Values match within 0.00001. For example, an FSPercent of 0.2500001 matches
                    // a listed 0.25, because the difference of 1e-7 is under the tolerance, so
                    // nothing new is stored. The result itself is not used.
                    var accuracyNow = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList
                        .AsEnumerable()
                        .Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent) < 0.00001)
                        .First();
                }
                catch
                {
                    // The new value is appended to the shared in-memory list. It is then persisted
                    // at once, so later imports in the same session find it and do not add it
                    // again.
                    GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent);
                    // The whole custom list is written as one string joined with ':' under the
                    // CalSettings section and the PrecisionPressureGauge key. It takes effect when
                    // Save runs.
                    SystemSetDAO sysSetting = new SystemSetDAO("", "CalSettings");
                    sysSetting.SetValue("", "CalSettings", "CustomAccuracyList", "PrecisionPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                    sysSetting.Save();
                }


                // The record number is the view model's RecordNoPrefix followed by field 1. The
                // same field 1 identifies the task in the failure message.
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + defaultData[1];



                calibrationRecord.CalibrationInfo.CertificateNo = defaultData[2];

                // int.Parse throws on a blank or fractional interval in field 26, which aborts the
                // import. The interval type is fixed in code, not read from the data.
                calibrationRecord.CalibrationInfo.CalIntervalValue = int.Parse(defaultData[26]);
                calibrationRecord.CalibrationInfo.CalIntervalDateType = 30;
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is computed from whatever CalibrationDate the record already holds,
                // plus the interval just set. So CalibrationDate must be set before this method is
                // called for the date to be meaningful.
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, (int)calibrationRecord.CalibrationInfo.CalIntervalValue, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                // The same field 45 date goes to both the calibration info and the UUT info. A
                // malformed date aborts the import.
                calibrationRecord.CalibrationInfo.ReceivedDate = DateTime.Parse(defaultData[45]);

                calibrationRecord.UUTInfo.ReceivedDate = DateTime.Parse(defaultData[45]);
                // Norms are copied only when the profile has at least one. The first norm's code
                // and name become the record's primary norm, and every norm, the first included,
                // is wrapped as a SerializableIndustryNorm in a new list.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (IndustryNorm industryNormItem in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(industryNormItem);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
                    }
                }


                //if the standard is jjg then the wizard is verification;
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                    // For JJG profiles, JJGCalibrationMode mirrors the global IsCalibrationMode.
                    // For other standard types both BusinessType and JJGCalibrationMode keep their
                    // existing values.
                    if (GlobalParam.Instance.IsCalibrationMode)
                    {
                        calibrationRecord.JJGCalibrationMode = true;
                    }
                    else
                    {
                        calibrationRecord.JJGCalibrationMode = false;
                    }
                }


                //calibrationProfile
                var calibrationProfile=new PressureCalibrationProfile();
                // The profile shares the same PressureRange object that was assigned to the UUT
                // info above.
                calibrationProfile.Range=(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range;
                calibrationProfile.IsTapping = true;

                // Set points come from fields 410 to 425, so there are at most sixteen. Reading
                // stops at the first field that does not parse: if 410 to 414 hold numbers and 415
                // is empty, five points are taken and later fields are ignored even if they hold
                // numbers.
                List<double> spdataList = new List<double>();
                for (int m = 410; m < 426; m++)
                {
                    double cPD_FullPressure = double.NaN;
                    if (double.TryParse(defaultData[m], out cPD_FullPressure)) spdataList.Add(cPD_FullPressure);
                    else
                    {
                        break;
                    }
                }
                // Zero counts as a positive set point. For example, -0.1, 0, 0.5 and 1.0 give
                // SetPointNumber 3 and NegativeSetPointNumber 1.
                calibrationProfile.SetPointNumber = spdataList.Where(t => (double)t >= 0).Count();
                calibrationProfile.NegativeSetPointNumber = spdataList.Where(t => (double)t < 0).Count();
                calibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                for (int m = 0; m < spdataList.Count; m++)
                {
                    // Each profile point is rounded to 7 digits and numbered from 1 in field
                    // order.
                    var pointInfo = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(spdataList[m],7));
                    pointInfo.SequenceNumber = m + 1;
                    calibrationProfile.Points.Add(pointInfo);
                }
                // Field 31 gives the cycle count. It is parsed here and again in the loop below,
                // and a non-integer aborts the import.
                calibrationProfile.Cycles = int.Parse(defaultData[31]);

                // As-found and as-left data are built on the same profile object and the same
                // shared accuracy settings. The set-point entries created below are attached to
                // each of them.
                calibrationRecord.AsFoundData = new PrecisePressureGauge_TestData((calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo), calibrationProfile,
                    GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                calibrationRecord.AsLeftData = new PrecisePressureGauge_TestData((calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo), calibrationProfile,
                    GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                // These two collections are replaced on every pass of the loops below. The initial
                // instances here are never filled.
                var CalibrationPointSetPointEntitiesAsFound = new ObservableCollection<DialPressureGaugeSetPointData>();
                var CalibrationPointSetPointEntitiesAsLeft = new ObservableCollection<DialPressureGaugeSetPointData>();

                // The layout is relative to 430. Set-point values sit 20 fields lower, at 410 plus
                // the point index. Tapped readings take 40 fields per cycle, the first 20 for the
                // upward pass and the next 20 for the downward pass.
                int sIndex = 430;
                // Pass k=0 is the upward pass and k=1 the downward pass. For three cycles and five
                // points this makes 3 × 2 × 5 = 30 entries for each data set.
                for (int j = 0; j < int.Parse(defaultData[31]); j++)
                {
                    for (int k = 0; k < 2; k++)
                    {
                        // Fresh collections mean each pass holds only its own points. This lets
                        // the downward pass be added in reverse order below.
                        CalibrationPointSetPointEntitiesAsFound = new ObservableCollection<DialPressureGaugeSetPointData>();
                        CalibrationPointSetPointEntitiesAsLeft = new ObservableCollection<DialPressureGaugeSetPointData>();

                        // The entries are built in two branches: indices below the negative count
                        // fill the negative points, and the rest fill zero and the positive
                        // points.
                        for (int i = 0; i < spdataList.Count; i++)
                        {
                            int realIndex = 0;
                            int offsetIndex = calibrationProfile.NegativeSetPointNumber;
                            // With N negative points, index i reads field 410 + (N − i − 1), so
                            // the first N set-point fields are taken in reverse. For N = 2, i = 0
                            // reads field 411 and i = 1 reads field 410, while the later points
                            // keep their own order.
                            if (i < calibrationProfile.NegativeSetPointNumber)
                            {
                                realIndex = offsetIndex - i - 1;
                                CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                pointInfo.SequenceNumber = i + 1;
                                pointInfo.Unit = defaultData[22];
                                // This field is one of those already parsed into spdataList, so
                                // the parse succeeds here. The set point is rounded to 7 digits,
                                // while RefValue below keeps the unrounded parse of the same
                                // field.
                                pointInfo.SetPoint = double.Parse(defaultData[sIndex - 20 + realIndex]);
                                pointInfo.SetPoint = DecimalDigitsRound.RoundDouble45(pointInfo.SetPoint,7);
                                var dialPressureGaugeSPDAsFound = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, pointInfo);
                                var dialPressureGaugeSPDAsLeft = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, pointInfo);

                                // The upward pass numbers points 1 to n. The downward pass numbers
                                // them 2n − i, so with n = 5, i = 4 gets 6 and i = 0 gets 10.
                                // Added in reverse, each cycle then runs in sequence from 1 to 10.
                                if (k == 0)
                                {
                                    dialPressureGaugeSPDAsFound.SequenceNumber = i + 1;
                                    dialPressureGaugeSPDAsLeft.SequenceNumber = i + 1;
                                }
                                else
                                {
                                    dialPressureGaugeSPDAsFound.SequenceNumber =
                                        2 * spdataList.Count - i;
                                    dialPressureGaugeSPDAsLeft.SequenceNumber =
                                        2 * spdataList.Count - i;
                                }
                                dialPressureGaugeSPDAsFound.CycleIndex = j + 1;
                                dialPressureGaugeSPDAsFound.CalibrationPoint = pointInfo;
                                dialPressureGaugeSPDAsLeft.CycleIndex = j + 1;
                                dialPressureGaugeSPDAsLeft.CalibrationPoint = pointInfo;

                                double tmp = double.NaN;

                                // The same field that gave the set point is parsed again. The NaN
                                // branch would only be taken if that field failed to parse.
                                if (double.TryParse(defaultData[sIndex - 20 + realIndex], out tmp))
                                {
                                    dialPressureGaugeSPDAsFound.RefValue = tmp;
                                    dialPressureGaugeSPDAsLeft.RefValue = tmp;
                                }
                                else
                                {
                                    dialPressureGaugeSPDAsFound.RefValue = double.NaN;
                                    dialPressureGaugeSPDAsLeft.RefValue = double.NaN;
                                }

                                // The tapped reading for point r, pass k and cycle j sits at 430 +
                                // r + 20k + 40j. For example, r = 3, k = 1, j = 1 reads field 493.
                                // A blank field gives NaN instead of aborting.
                                if (double.TryParse(defaultData[sIndex + realIndex + k * 20 + j * 40], out tmp))
                                {
                                    dialPressureGaugeSPDAsFound.TappedUUTValue = tmp;
                                    dialPressureGaugeSPDAsLeft.TappedUUTValue = tmp;
                                }
                                else
                                {
                                    dialPressureGaugeSPDAsFound.TappedUUTValue = double.NaN;
                                    dialPressureGaugeSPDAsLeft.TappedUUTValue = double.NaN;
                                }


                                // A failure in this block is swallowed. NotTappedUUTValue then
                                // keeps whatever the entry was constructed with, and the entry is
                                // still added.
                                try
                                {
                                    // The non-tapped reading is read first at 1000 + r + 20k +
                                    // 40j. If that field does not parse, the value becomes the
                                    // tapped reading plus the field 120 places past the tapped
                                    // one. For r = 3, k = 1, j = 1, that sums fields 493 and 613.
                                    if (double.TryParse(defaultData[sIndex + 570 + realIndex + k * 20 + j * 40], out tmp))
                                    {
                                        dialPressureGaugeSPDAsFound.NotTappedUUTValue = tmp;
                                        dialPressureGaugeSPDAsLeft.NotTappedUUTValue = tmp;
                                    }
                                    else
                                    {
                                        dialPressureGaugeSPDAsFound.NotTappedUUTValue = double.Parse(
                                            defaultData[sIndex + realIndex + k * 20 + j * 40]) +
                                            double.Parse(defaultData[sIndex + 120 + realIndex + k * 20 + j * 40]);
                                        dialPressureGaugeSPDAsLeft.NotTappedUUTValue = double.Parse(
                                              defaultData[sIndex + realIndex + k * 20 + j * 40]) +
                                              double.Parse(defaultData[sIndex + 120 + realIndex + k * 20 + j * 40]);
                                    }
                                }
                                catch
                                {
                                }
                                CalibrationPointSetPointEntitiesAsFound.Add(dialPressureGaugeSPDAsFound);
                                CalibrationPointSetPointEntitiesAsLeft.Add(dialPressureGaugeSPDAsLeft);

                            }
                            else
                            {
                                // The positive branch repeats the negative one exactly except that
                                // it uses the point index directly. Any change to the field
                                // offsets has to be made in both branches.
                                realIndex = i;
                                CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                pointInfo.SequenceNumber = i + 1;
                                pointInfo.Unit = defaultData[22];
                                // As above, this field lies within the already parsed set-point
                                // range, so the parse succeeds.
                                pointInfo.SetPoint = double.Parse(defaultData[sIndex - 20 + realIndex]);
                                pointInfo.SetPoint = DecimalDigitsRound.RoundDouble45(pointInfo.SetPoint,7);
                                var dialPressureGaugeSPDAsFound = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, pointInfo);
                                var dialPressureGaugeSPDAsLeft = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, pointInfo);
                                if (k == 0)
                                {
                                    dialPressureGaugeSPDAsFound.SequenceNumber = i + 1;
                                    dialPressureGaugeSPDAsLeft.SequenceNumber = i + 1;
                                }
                                else
                                {
                                    dialPressureGaugeSPDAsFound.SequenceNumber =
                                        2 * spdataList.Count - i;
                                    dialPressureGaugeSPDAsLeft.SequenceNumber =
                                      2 * spdataList.Count - i;
                                }
                                dialPressureGaugeSPDAsFound.CycleIndex = j + 1;
                                dialPressureGaugeSPDAsFound.CalibrationPoint = pointInfo;
                                dialPressureGaugeSPDAsLeft.CycleIndex = j + 1;
                                dialPressureGaugeSPDAsLeft.CalibrationPoint = pointInfo;
                                double tmp = double.NaN;
                                if (double.TryParse(defaultData[sIndex - 20 + realIndex], out tmp))
                                {
                                    dialPressureGaugeSPDAsFound.RefValue = tmp;
                                    dialPressureGaugeSPDAsLeft.RefValue = tmp;
                                }
                                else
                                {
                                    dialPressureGaugeSPDAsFound.RefValue = double.NaN;
                                    dialPressureGaugeSPDAsLeft.RefValue = double.NaN;
                                }
                                // Same tapped-reading layout as in the negative branch: 430 + r +
                                // 20k + 40j, with NaN for a blank field.
                                if (double.TryParse(defaultData[sIndex + realIndex + k * 20 + j * 40], out tmp))
                                {
                                    dialPressureGaugeSPDAsFound.TappedUUTValue = tmp;
                                    dialPressureGaugeSPDAsLeft.TappedUUTValue = tmp;
                                }
                                else
                                {
                                    dialPressureGaugeSPDAsFound.TappedUUTValue = double.NaN;
                                    dialPressureGaugeSPDAsLeft.TappedUUTValue = double.NaN;
                                }


                                try
                                {
                                    // Same fallback as the negative branch: field 1000 + r + 20k +
                                    // 40j, or else the tapped reading plus the field 120 places
                                    // further on. A failure leaves the value unset.
                                    if (double.TryParse(defaultData[sIndex + 570 + realIndex + k * 20 + j * 40], out tmp))
                                    {
                                        dialPressureGaugeSPDAsFound.NotTappedUUTValue = tmp;
                                        dialPressureGaugeSPDAsLeft.NotTappedUUTValue = tmp;
                                    }
                                    else
                                    {
                                        dialPressureGaugeSPDAsFound.NotTappedUUTValue = double.Parse(
                                            defaultData[sIndex + realIndex + k * 20 + j * 40]) +
                                            double.Parse(defaultData[sIndex + 120 + realIndex + k * 20 + j * 40]);
                                        dialPressureGaugeSPDAsLeft.NotTappedUUTValue = double.Parse(
                                            defaultData[sIndex + realIndex + k * 20 + j * 40]) +
                                            double.Parse(defaultData[sIndex + 120 + realIndex + k * 20 + j * 40]);
                                    }
                                }
                                catch
                                {

                                }
                                CalibrationPointSetPointEntitiesAsFound.Add(dialPressureGaugeSPDAsFound);
                                CalibrationPointSetPointEntitiesAsLeft.Add(dialPressureGaugeSPDAsLeft);
                            }
                        }
                        // This is assigned on every pass with the same value. Only the as-found
                        // profile is set here.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                        // Upward entries are appended in point order, and downward entries in
                        // reverse. The as-found SourcePressureData therefore holds, for each
                        // cycle, a rising then a falling sweep.
                        if (k == 0)
                        {
                            for (int i = 0; i < CalibrationPointSetPointEntitiesAsFound.Count; i++)
                            {
                                (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(CalibrationPointSetPointEntitiesAsFound[i]);
                                // As-left entries are kept only in calibration mode. Otherwise
                                // they are built but dropped, and the as-left data is cleared
                                // after the loops.
                                if (GlobalParam.Instance.IsCalibrationMode) 
                                {
                                (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(CalibrationPointSetPointEntitiesAsLeft[i]);
                               }
                            }
                        }
                        else
                        {
                            // Counting down from the last point makes the downward sweep start at
                            // the highest set point, matching the 2n − i sequence numbers.
                            for (int i = CalibrationPointSetPointEntitiesAsFound.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(CalibrationPointSetPointEntitiesAsFound[i]);
                                if (GlobalParam.Instance.IsCalibrationMode)
                                {
                                    (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(CalibrationPointSetPointEntitiesAsLeft[i]);
                                }
                            }
                        }
                    }
                }
                // Outside calibration mode the record keeps only as-found data, so the as-left
                // branch below is skipped.
                if (!GlobalParam.Instance.IsCalibrationMode)
                {
                    calibrationRecord.AsLeftData = null;
                }

                // Failures in conversion, result setting or calculation are only logged. The
                // record is still saved afterwards, possibly without a calculated result.
                try
                {
                    bool resultOfAppearanceCheckFlag = false;
                    bool resultOfZero = false;
                    bool resultOfReadingError = false;
                    bool resultOfHysteresisErrorFlag = false;
                    bool resultOfTappedChanges = false;
                    bool resultOfIndicatorSmothnessErrorFlag = false;
                    // Appearance and zero results are read only when the appearance item is
                    // present; reading and hysteresis results follow their own items. A field not
                    // exactly equal to "不合格" counts as a pass.
                    if (appearanceCheckFlag)
                    {
                        if (defaultData[68].Equals("不合格")) resultOfAppearanceCheckFlag = false;
                        else resultOfAppearanceCheckFlag = true;
                        if (defaultData[363].Equals("不合格")) resultOfZero = false;
                        else resultOfZero = true;
                    }
                    if (readingErrorFlag)
                    {
                        if (defaultData[364].Equals("不合格")) resultOfReadingError = false;
                        else resultOfReadingError = true;
                    }
                    if (hysteresisErrorFlag)
                    {
                        if (defaultData[365].Equals("不合格")) resultOfHysteresisErrorFlag = false;
                        else resultOfHysteresisErrorFlag = true;
                    }
                    if (zeroErrorFlag)
                    {
                        if (defaultData[105].Equals("合格") && defaultData[106].Equals("合格")) resultOfTappedChanges = true;
                        else resultOfTappedChanges = false;
                    }
                    if (indicatorSmothnessErrorFlag)
                    {
                        if (defaultData[104].Equals("不合格")) resultOfIndicatorSmothnessErrorFlag = false;
                        else resultOfIndicatorSmothnessErrorFlag = true;
                    }



                    // As-found data is always present at this point, but the null check keeps the
                    // block symmetric with the as-left one.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        string msg = string.Empty;
                        // GetTransformTestData returns a new test data object that replaces the
                        // stored one. Its msg output is not used. If the result is not
                        // JJG49_2013_TestData, the casts below throw, the inner catch logs the
                        // exception, and saving still goes ahead.
                        calibrationRecord.AsFoundData=ISODataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsFoundData, calibrationRecord.UUTConfiguration, ref msg);
                        // Item results are written only for items that the result string placed
                        // into calibration. Items whose flag is false keep whatever status the
                        // converted data has.
                        if (appearanceCheckFlag)
                        {
                            if (resultOfAppearanceCheckFlag) ((JJG49_2013_TestData)calibrationRecord.AsFoundData).TestItemOfAppearanceCheck = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                            else ((JJG49_2013_TestData)calibrationRecord.AsFoundData).TestItemOfAppearanceCheck = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass;
                            if (resultOfZero) ((JJG49_2013_TestData)calibrationRecord.AsFoundData).IsPassFirstItem = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                            else ((JJG49_2013_TestData)calibrationRecord.AsFoundData).IsPassFirstItem = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass;
                        }
                        if (readingErrorFlag)
                        {
                            if (resultOfReadingError) ((JJG49_2013_TestData)calibrationRecord.AsFoundData).IsPassSecondItem = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                            else ((JJG49_2013_TestData)calibrationRecord.AsFoundData).IsPassSecondItem = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass;
                        }
                        if (hysteresisErrorFlag)
                        {
                            if (resultOfHysteresisErrorFlag) ((JJG49_2013_TestData)calibrationRecord.AsFoundData).IsPassThirdItem = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                            else ((JJG49_2013_TestData)calibrationRecord.AsFoundData).IsPassThirdItem = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass;
                        }
                        // Unlike the if/else pairs above, these pairs write nothing at all when
                        // their flag is false.
                        if (zeroErrorFlag && resultOfTappedChanges) ((JJG49_2013_TestData)calibrationRecord.AsFoundData).IsPassZeroError = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                        if (zeroErrorFlag && !resultOfTappedChanges) ((JJG49_2013_TestData)calibrationRecord.AsFoundData).IsPassZeroError = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass;
                        if (indicatorSmothnessErrorFlag && resultOfIndicatorSmothnessErrorFlag) ((JJG49_2013_TestData)calibrationRecord.AsFoundData).IsPassIndicatorSmothnessItem = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                        if (indicatorSmothnessErrorFlag && !resultOfIndicatorSmothnessErrorFlag) ((JJG49_2013_TestData)calibrationRecord.AsFoundData).IsPassIndicatorSmothnessItem = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass;
                        
                        // Calculate must run after every item status is set, because TestResult,
                        // copied next, comes from it.
                        calibrationRecord.AsFoundData.Calculate();
                        // With as-left data present this result is overwritten below, so in
                        // calibration mode the record's result is the as-left one.
                        calibrationRecord.CalibrationInfo.CalibrationResult =calibrationRecord.AsFoundData.TestResult;
                    }
                    // The as-left data gets the same conversion and item statuses as the as-found
                    // data. The exception is that the zero and smoothness results are written to
                    // the TestItemOf properties instead.
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        string msg = string.Empty;
                        calibrationRecord.AsLeftData =ISODataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsLeftData, calibrationRecord.UUTConfiguration, ref msg);
                        if (appearanceCheckFlag)
                        {
                            if (resultOfAppearanceCheckFlag) ((JJG49_2013_TestData)calibrationRecord.AsLeftData).TestItemOfAppearanceCheck = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                            else ((JJG49_2013_TestData)calibrationRecord.AsLeftData).TestItemOfAppearanceCheck = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass;
                            if (resultOfZero) ((JJG49_2013_TestData)calibrationRecord.AsLeftData).IsPassFirstItem = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                            else ((JJG49_2013_TestData)calibrationRecord.AsLeftData).IsPassFirstItem = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass;
                        }
                        if (readingErrorFlag)
                        {
                            if (resultOfReadingError) ((JJG49_2013_TestData)calibrationRecord.AsLeftData).IsPassSecondItem = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                            else ((JJG49_2013_TestData)calibrationRecord.AsLeftData).IsPassSecondItem = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass;
                        }
                        if (hysteresisErrorFlag)
                        {
                            if (resultOfHysteresisErrorFlag) ((JJG49_2013_TestData)calibrationRecord.AsLeftData).IsPassThirdItem = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                            else ((JJG49_2013_TestData)calibrationRecord.AsLeftData).IsPassThirdItem = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass;
                        }
                        if (zeroErrorFlag && resultOfTappedChanges) ((JJG49_2013_TestData)calibrationRecord.AsLeftData).TestItemOfIsPassZeroError = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                        if (zeroErrorFlag && !resultOfTappedChanges) ((JJG49_2013_TestData)calibrationRecord.AsLeftData).TestItemOfIsPassZeroError = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass;
                        if (indicatorSmothnessErrorFlag && resultOfIndicatorSmothnessErrorFlag) ((JJG49_2013_TestData)calibrationRecord.AsLeftData).TestItemOfIndicatorSmothness = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                        if (indicatorSmothnessErrorFlag && !resultOfIndicatorSmothnessErrorFlag) ((JJG49_2013_TestData)calibrationRecord.AsLeftData).TestItemOfIndicatorSmothness = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass;

                        calibrationRecord.AsLeftData.Calculate();
                        // This assignment comes last, so the as-left result replaces the as-found
                        // result set above.
                        calibrationRecord.CalibrationInfo.CalibrationResult =calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                // Saving happens only when every step outside the inner try succeeded. Failures
                // inside the inner try were logged and do not stop the save.
                CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                // Each imported record adds its number in brackets followed by two spaces. For
                // example, prefix "R" and field 1 "0012" add "[R0012]  ".
                ImportRecordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // The user sees field 1 and a localized import-failure text. Nothing is saved for
                // this task, and the exception is logged.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", defaultData[1],LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
