/*
 * Builds one electric-contact pressure gauge calibration record from a positional field table
 * (defaultData) and saves it to the data center. UUT info and item selection are filled first,
 * then calibration info. Next, AsFound test data is built from the tapped, untapped and set-point
 * blocks, along with AsLeft test data, which is kept only in calibration mode. Each kept data set
 * is then transformed, stamped with the imported verdicts and calculated. Finally the record is
 * saved and its number is appended to ImportRecordNos. The method also depends on uutTypeList,
 * RecordNoPrefix and GlobalParam.Instance, whose custom accuracy list it may extend and persist.
 * Failures while calculating results are only logged; any other failure abandons the record and
 * shows a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Common;
using System.Windows;
using Cal2.Wpf.Modules.Calibrator;
using System.Windows.Threading;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Util;
using Selbera.Comm.Devices.TAU;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
{
    /// <summary> SELVENO-700s首页 </summary>
    public partial class SELVENO700SHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Builds one electric-contact pressure gauge record from an imported field table and saves
        /// it. Fields are read by fixed index, so the index layout below must match the package
        /// that produced defaultData. Any exception that escapes the inner blocks aborts this
        /// record only: the user is told which record (field 1) failed and the error is logged.
        /// </summary>
        public void ImportElectConncetionDialTask(SELVENO2000HashTable defaultData, Cal2.DomainModel.Calibration.CalibrationRecord calibrationRecord)
        {
            // Nothing done before a failure is undone by this catch. For example, a custom
            // accuracy added and saved in the accuracy step stays saved even if a later parse of
            // field 45 or field 31 aborts the record.
            try
            {
                #region 导入数据


                #region UUTInfo

                // A new info object replaces whatever UUTInfo the record held, so every UUT field
                // below comes only from defaultData and configuration lookups. All later casts of
                // UUTInfo to ElectricContactPressureGaugeInfo with 'as' rely on this assignment to
                // produce a non-null object.
                calibrationRecord.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo();

                // Type 100105 is the fixed UUT type for this import. FirstOrDefault returns null
                // if it is not configured, and the Name read below then throws.
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100105).FirstOrDefault();

                // The classification is fetched through UUTTypeHelper with a fixed argument. It
                // does not depend on the UUT type found in the previous step.
                calibrationRecord.UUTInfo.UUTClassification = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(100);
                // UUTName comes from the configured type's Name, not from any imported field, so
                // renaming the type in configuration changes the name of imported records.
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;

                // Fields 7, 12, 9, 18 and 4 are copied as text with no trimming or validation. An
                // empty field gives an empty value on the record, not an error.
                calibrationRecord.UUTInfo.FactoryNo = defaultData[7];
                calibrationRecord.UUTInfo.SampleNo = defaultData[12];
                calibrationRecord.UUTInfo.Model = defaultData[9];
                calibrationRecord.UUTInfo.Manufacturer = defaultData[18];
                // DateTime.Parse throws on an empty or invalid date. That aborts the whole record,
                // as do bool.Parse on field 30 and DateTime.Parse on field 45.
                calibrationRecord.UUTInfo.ManufactureDate = DateTime.Parse(defaultData[19]);
                calibrationRecord.UUTInfo.Customer = defaultData[4];

                //指示式量程
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).Range = new PressureRange(DataConverter.ICStringToDouble(defaultData[20]), DataConverter.ICStringToDouble(defaultData[21]), defaultData[22]);

                //分辨力
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).Resolution = DataConverter.ICStringToDouble(defaultData[23]);

                //工作介质
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).WorkMeidum = defaultData[90];
                // Only the two exact texts map to first or in-service calibration. Anything else,
                // including empty, becomes follow-up calibration.
                switch (defaultData[25].ToString().Trim())
                {
                    // The switch compares the trimmed text of field 25, so leading or trailing
                    // spaces still match. Apart from that, the comparison is exact.
                    case "首次检定":
                        {
                            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).ServiceCondition = ServiceConditionType.FirstCalibration;
                            break;
                        }
                    case "使用中检定":
                        {
                            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).ServiceCondition = ServiceConditionType.InServiceCalibration;
                            break;
                        }
                    default:
                        {
                            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).ServiceCondition = ServiceConditionType.FollowUpCalibration;
                            break;
                        }
                }

                //表面类型
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).SensorType = PressureSensorType.G; //表压

                //检定项配置
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetUUTProfile("C48082ED3C1742C6990FAB500E227320");
                // Item settings are initialised and then loaded before CalibrationItemList is
                // taken, so selection status is applied to loaded items.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                // Init and LoadCalibrationItemsSetting each get a fresh one-element collection,
                // but both hold the same calibrationRecord.UUTConfiguration object, so both work
                // on that configuration. The second argument is passed as null.
                Cal2.DataAccess.GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);
                // From here on every selection change goes through
                // CalibrationInfo.CalibrationItemConfig, which is read back from the record after
                // this assignment.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

                // These three items are always included by default. A valid verdict list in field
                // 360 can still exclude them below.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                // All is used only as a loop. The lambda sets SelectedStatus and returns true, so
                // every item with a matching Code is visited. If no item has the code, nothing
                // changes and no error occurs.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ReadingError").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "HysteresisError").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });

                // itemResults stays null when field 360 is blank or has the wrong number of parts.
                // In that case the whole per-item selection block is skipped.
                string[] itemResults = null;
                // The isJoin flags remember which items the package marked as taking part. The
                // calculation stage reads an item's separate verdict field only when its flag is
                // true. Reading error, hysteresis and tapped changes have no flag, and no separate
                // verdict is read for them later.
                bool isJoinAppearanceCheck = false;
                bool isJoinOtherCheck = false;
                bool isJoinZeroError = false;
                bool isJoinIndicatorSmothness = false;
                bool isJoinElectricContact = false;
                bool isJoinInsulationResistance = false;
                bool isJoinInsulationStrength = false;

                // Field 360 holds eight '|'-separated item verdicts, in this order: appearance
                // (also covering smoothness and zero error), other check, reading error,
                // hysteresis, tapped changes, electric contact, insulation resistance, insulation
                // strength.
                if (defaultData[360].Trim() != string.Empty)
                {
                    // Trim applies to the whole field before splitting, but the parts themselves
                    // are not trimmed. A verdict with spaces around it therefore fails the exact
                    // comparisons below and marks its item as never calibrated.
                    itemResults = defaultData[360].Trim().Split(new char[] { '|' });
                    // With exactly eight parts, the verdicts are used as they are and nothing is
                    // changed.
                    if (itemResults.Length == 8)
                    {
                    }
                    else if (itemResults.Length == 7)
                    {
                        // A seven-part list has the insulation-strength entry missing. It is
                        // padded with a pass verdict so that index 7 exists and the item is
                        // included.
                        defaultData[360] = defaultData[360] + "|合格";
                        // The padded text is written back into defaultData, so the caller's table
                        // also holds the eight-part value afterwards. Splitting again yields eight
                        // parts, which makes indexes 0 to 7 below valid.
                        itemResults = defaultData[360].Trim().Split(new char[] { '|' });
                    }
                    else
                    {
                        // Any other count discards the verdicts. Item selection then keeps the
                        // three defaults set above and all isJoin flags stay false.
                        itemResults = null;
                    }
                }

                // Inside this block itemResults always has exactly eight entries, because any
                // other length was set to null above.
                if (itemResults != null)
                {
                    // An item takes part when its verdict is pass, fail or in progress. Any other
                    // text, including empty, marks it as never calibrated.
                    if (itemResults[0].Equals("合格") || itemResults[0].Equals("不合格") || itemResults[0].Equals("检定中"))
                    {
                        // The three items and their three flags are switched together here and in
                        // the else branch, so they always share one selection state driven by
                        // index 0.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "AppearanceCheck").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        isJoinAppearanceCheck = true;
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "IndicatorSmothness").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        isJoinIndicatorSmothness = true;
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ZeroError").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        isJoinZeroError = true;
                    }
                    else
                    {
                        // Setting NeverCalibration explicitly also overrides whatever status the
                        // profile loading above gave these items.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "AppearanceCheck").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        isJoinAppearanceCheck = false;
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "IndicatorSmothness").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        isJoinIndicatorSmothness = false;
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ZeroError").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        isJoinZeroError = false;
                    }

                    // Index 1 controls only the other-check item. Its three sub-verdicts are read
                    // much later, from fields 107 to 109, and only if this flag is true.
                    if (itemResults[1].Equals("合格") || itemResults[1].Equals("不合格") || itemResults[1].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "OtherCheck").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        isJoinOtherCheck = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "OtherCheck").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        isJoinOtherCheck = false;
                    }

                    // Indexes 2 to 4 can switch off the reading-error, hysteresis and
                    // tapped-change items that were set to join by default before this block.
                    if (itemResults[2].Equals("合格") || itemResults[2].Equals("不合格") || itemResults[2].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ReadingError").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ReadingError").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                    }

                    if (itemResults[3].Equals("合格") || itemResults[3].Equals("不合格") || itemResults[3].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "HysteresisError").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "HysteresisError").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                    }

                    if (itemResults[4].Equals("合格") || itemResults[4].Equals("不合格") || itemResults[4].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                    }

                    // The item code here is ElectricContactReadingError. The flag set with it
                    // decides whether switching-point data is built in the calculation stage.
                    if (itemResults[5].Equals("合格") || itemResults[5].Equals("不合格") || itemResults[5].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ElectricContactReadingError").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        isJoinElectricContact = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ElectricContactReadingError").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        isJoinElectricContact = false;
                    }

                    // For insulation resistance the flag only decides whether the numeric value in
                    // field 390 is stored later. No pass/fail status is written for this item.
                    if (itemResults[6].Equals("合格") || itemResults[6].Equals("不合格") || itemResults[6].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationResistance").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        isJoinInsulationResistance = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationResistance").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        isJoinInsulationResistance = false;
                    }

                    // When a seven-part list was padded above, this index holds the added pass
                    // text, so insulation strength is always joined in that case.
                    if (itemResults[7].Equals("合格") || itemResults[7].Equals("不合格") || itemResults[7].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationStrength").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        isJoinInsulationStrength = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationStrength").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        isJoinInsulationStrength = false;
                    }
                }

                //止销
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).StopPin = bool.Parse(defaultData[30]);

                //不确定度
                calibrationRecord.UUTInfo.Uncertainty = defaultData[11];

                //准确度等级
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45((defaultData[10]), 7);

                // AccuracyStr is taken from Accuracy.ToString() only after Type and FSPercent are
                // set, so the text reflects both values.
                calibrationRecord.UUTInfo.AccuracyStr = ((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).Accuracy).ToString();
                //更新导入的精度
                try
                {
                    // First() throws when the imported accuracy is not in the configured list. The
                    // catch then registers it as a custom accuracy and persists the list, so later
                    // records reuse it without saving again.
                    double temp = ((Cal2.DomainModel.Calibration.AccuracyGradesSetting)GlobalParam.Instance.DialPressureGauge.Accuracy).AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (double)(calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    ((Cal2.DomainModel.Calibration.AccuracyGradesSetting)GlobalParam.Instance.DialPressureGauge.Accuracy).CustomAccuracyList.Add((double)(calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).Accuracy.FSPercent);

                    // The settings object is opened on the CalSettings section. The SetValue call
                    // below writes the whole custom list each time, not just the newly added
                    // entry.
                    Cal2.DataAccess.DataClass.SystemSetDAO systemSetDAO = new Cal2.DataAccess.DataClass.SystemSetDAO("", "CalSettings");

                    // Custom accuracies are stored as a single colon-joined string under
                    // CalSettings/DialPressureGauge.
                    systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge", DataConverter.JoinWithIC(((Cal2.DomainModel.Calibration.AccuracyGradesSetting)GlobalParam.Instance.DialPressureGauge.Accuracy).CustomAccuracyList.ToArray(), ":"));

                    // Save persists the setting immediately, during the import of this single
                    // record, before any later step of the record can fail.
                    systemSetDAO.Save();
                }

                #endregion

                #region CalibrationInfo

                // The stored record number is RecordNoPrefix followed by field 1. The failure
                // message at the end shows field 1 alone, without the prefix.
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + defaultData[1];

                // The certificate number is copied as text from field 2 with no checks. An empty
                // field gives an empty certificate number.
                calibrationRecord.CalibrationInfo.CertificateNo = defaultData[2];

                // The interval defaults to 6 and is replaced only when field 26 is an integer. The
                // unit is fixed at 30.
                calibrationRecord.CalibrationInfo.CalIntervalValue = 6;
                // Worked values: "12" gives 12, while "", "12.5" or "twelve" fail TryParse and
                // leave the default of 6.
                int temp_CalIntervalValue = 0;
                if (int.TryParse(defaultData[26], out temp_CalIntervalValue))
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = temp_CalIntervalValue;
                }

                // The unit code is written before the interval types list is loaded. The due-date
                // call below then reads CalIntervalDateTypeObject from the record.
                calibrationRecord.CalibrationInfo.CalIntervalDateType = 30; //单位(天)
                // CalIntervalTypes is filled from CalibrationIntervalDateType.GetData before the
                // due date is computed, because the due-date call uses the record's interval type
                // object.
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is derived from CalibrationDate as already set on the record, and
                // not from the received date.
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                // Field 45 is parsed twice with the same text, once for the calibration info and
                // once for the UUT info. Both dates therefore always match.
                calibrationRecord.CalibrationInfo.ReceivedDate = DateTime.Parse(defaultData[45]);
                calibrationRecord.UUTInfo.ReceivedDate = DateTime.Parse(defaultData[45]);
                // If the configuration has no industry norms, or the list is null, the record's
                // norm code, name and list keep the values they already had.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null
                    && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // The first industry norm becomes the record's main norm, and every norm is
                    // copied into the serializable list.
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    // A new list is created before copying, so the result contains exactly the
                    // configuration's norms, in configuration order.
                    calibrationRecord.CalibrationInfo.IndustryNormList = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SerializableIndustryNorm>();
                    foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        // Each norm is wrapped in its own SerializableIndustryNorm built from the
                        // configuration item.
                        var serializableIndustryNorm = new Cal2.DomainModel.Calibration.SerializableIndustryNorm(item);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                    }
                }

                // For any other standard type, BusinessType and JJGCalibrationMode are left as
                // they were on the incoming record.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                    // JJG mode follows the global calibration-mode flag, the same flag that
                    // decides whether AsLeft data is kept.
                    if (GlobalParam.Instance.IsCalibrationMode)
                    {
                        calibrationRecord.JJGCalibrationMode = true;
                    }
                    else
                    {
                        calibrationRecord.JJGCalibrationMode = false;
                    }
                }

                #endregion

                #region TestData

                // This single profile object is passed to both the AsFound and AsLeft test data
                // constructors. The switching-point stage later writes its settings onto the same
                // object.
                DomainModel.Calibration.Profiles.ElectricContactPressureGaugeCalibrationProfile profile = new DomainModel.Calibration.Profiles.ElectricContactPressureGaugeCalibrationProfile();
                // The profile range is the same PressureRange built from fields 20, 21 and 22 for
                // the UUT info.
                profile.Range = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).Range;
                // The profile always uses tapped readings. Each set point is rounded to 7
                // decimals, and its sequence number starts at 1.
                profile.IsTapping = true;
                // DigitalValue keeps the parsed set points in package order. Its count fixes how
                // many points each ascending and descending pass produces.
                List<double> DigitalValue = new List<double>();
                // Set points occupy fields 410 to 425, at most 16 of them. Reading stops at the
                // first unparsable field, so a blank field ends the list and later fields are
                // ignored even if filled.
                for (int t1_TappedStdPressureValueIndex = 410; t1_TappedStdPressureValueIndex < 426; t1_TappedStdPressureValueIndex++)
                {
                    double tempValue1 = double.NaN;
                    // double.TryParse uses the current culture's number format here, whereas most
                    // other numeric fields go through DataConverter.ICStringToDouble.
                    if (double.TryParse(defaultData[t1_TappedStdPressureValueIndex], out tempValue1))
                        DigitalValue.Add(tempValue1);
                    else
                        break;
                }
                // Points below zero count as negative set points, and zero and above as positive.
                // The loops below assume all negative points come first in DigitalValue.
                profile.SetPointNumber = DigitalValue.Where(t => t >= 0).Count();
                // Example: set points -0.1, -0.05, 0, 0.5 and 1 give NegativeSetPointNumber 2 and
                // SetPointNumber 3, since zero counts as positive.
                profile.NegativeSetPointNumber = DigitalValue.Where(t => t < 0).Count();
                // Points is a new collection holding one CalibrationPointInfo per entry of
                // DigitalValue, in the same order.
                profile.Points = new System.Collections.ObjectModel.ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
                for (int i = 0; i < DigitalValue.Count; i++)
                {
                    var t1 = new DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(DigitalValue[i], 7));
                    t1.SequenceNumber = i + 1;
                    profile.Points.Add(t1);
                }
                // Field 31 gives the cycle count. Zero cycles gives empty test data.
                profile.Cycles = int.Parse(defaultData[31]);

                // AsFound and AsLeft are built from the same UUT info, profile and global accuracy
                // settings, so they start alike and differ only in the set-point data added below.
                calibrationRecord.AsFoundData = new Cal2.DomainModel.Calibration.TestData.ElectricContactPressureGauge_TestData((calibrationRecord.UUTInfo) as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo, profile, (Cal2.DomainModel.Calibration.AccuracyGradesSetting)GlobalParam.Instance.DialPressureGauge.Accuracy);
                calibrationRecord.AsLeftData = new Cal2.DomainModel.Calibration.TestData.ElectricContactPressureGauge_TestData((calibrationRecord.UUTInfo) as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo, profile, (Cal2.DomainModel.Calibration.AccuracyGradesSetting)GlobalParam.Instance.DialPressureGauge.Accuracy);

                //计算设定值及次序
                System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData> asfoundSetPointDataList = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData>();
                // These two lists gather one pass's points. After each pass they are appended to
                // the test data, in ascending or descending order.
                System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData> aslefSetPointDataList = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData>();

                // 430 is the base of the tapped reading block. Set points are read 20 fields
                // before it, untapped readings 40 fields after it, and the fallback addend 120
                // fields after it.
                int SourStartIndex = 430;

                // Each cycle runs one ascending pass (AscDesc 0) and one descending pass (AscDesc
                // 1). Field 31 is parsed again here, so it must be a valid integer; otherwise the
                // whole import fails.
                for (int TeatCycle = 0; TeatCycle < int.Parse(defaultData[31]); TeatCycle++)
                {

                    //数据处理
                    for (int AscDesc = 0; AscDesc < 2; AscDesc++)
                    {
                        // The lists are recreated for every pass, so each pass appends only its
                        // own points to the test data.
                        asfoundSetPointDataList = new System.Collections.ObjectModel.ObservableCollection<DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData>();
                        aslefSetPointDataList = new System.Collections.ObjectModel.ObservableCollection<DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData>();

                        // Each pass visits every set point once. With 5 points and 2 cycles, each
                        // kept data set receives 5 × 2 passes × 2 cycles = 20 set-point entries.
                        for (int i = 0; i < DigitalValue.Count; i++)
                        {
                            // indexModified is the slot within a 20-field block. negativeModified
                            // is the number of negative points, used to mirror negative slots.
                            int indexModified = 0;
                            int negativeModified = profile.NegativeSetPointNumber;

                            #region 负压
                            // The first NegativeSetPointNumber loop positions take the negative
                            // branch. All later positions take the positive branch.
                            if (i < profile.NegativeSetPointNumber)
                            {//负压阶段数据处理
                                // Negative points are stored in the package in reverse order, so
                                // the index is mirrored. With 3 negative points, i = 0, 1, 2 reads
                                // slots 2, 1, 0.
                                indexModified = negativeModified - i - 1;
                                //标准压力点（表实际用到的计量标准点）
                                var standardPressurePoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo();
                                // The standard point's sequence number is the loop position plus
                                // one, the same on both passes. Only the set-point data objects
                                // get pass-dependent numbers.
                                standardPressurePoint.SequenceNumber = i + 1;
                                // The unit is field 22, the same text used for the range unit.
                                standardPressurePoint.Unit = defaultData[22];
                                // The standard set point comes from the same 410-based block that
                                // filled DigitalValue (430 - 20 = 410).
                                standardPressurePoint.SetPoint = DataConverter.ICStringToDouble(defaultData[SourStartIndex - 20 + indexModified]);
                                // The set point is rounded to 7 decimals, as the profile points
                                // are.
                                standardPressurePoint.SetPoint = DecimalDigitsRound.RoundDouble45(standardPressurePoint.SetPoint, 7);
                                // Each test data set gets its own set-point object, but both
                                // objects wrap the same standardPressurePoint instance.
                                DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData asFoundSetPoint = new Cal2.DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, standardPressurePoint);
                                DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData asLeftSetPoint = new Cal2.DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, standardPressurePoint);
                                if (AscDesc == 0)
                                {
                                    // Ascending numbers run from 1 to DigitalValue.Count in loop
                                    // order.
                                    asFoundSetPoint.SequenceNumber = i + 1;
                                    asLeftSetPoint.SequenceNumber = i + 1;
                                }
                                else
                                {
                                    // On the descending pass, sequence numbers continue after the
                                    // ascending ones and count back. With 5 points, i = 0 gets 10
                                    // and i = 4 gets 6.
                                    asFoundSetPoint.SequenceNumber = 2 * DigitalValue.Count - i;
                                    asLeftSetPoint.SequenceNumber = 2 * DigitalValue.Count - i;
                                }
                                // CycleIndex is 1-based, so the first cycle is stored as 1.
                                asFoundSetPoint.CycleIndex = TeatCycle + 1;
                                // CalibrationPoint is assigned again after construction, so both
                                // objects end up referring to the same standardPressurePoint.
                                asFoundSetPoint.CalibrationPoint = standardPressurePoint;
                                asLeftSetPoint.CycleIndex = TeatCycle + 1;
                                asLeftSetPoint.CalibrationPoint = standardPressurePoint;
                                //AsFound 数据处理
                                double tempValue = double.NaN;
                                // This reads the same field as SetPoint, but as a raw, unrounded
                                // TryParse. An unparsable field gives NaN instead of throwing.
                                if (double.TryParse(defaultData[SourStartIndex - 20 + indexModified], out tempValue))
                                {
                                    // The reference value is the set-point field parsed without
                                    // rounding. It goes onto both data sets.
                                    asFoundSetPoint.RefValue = tempValue;

                                    asLeftSetPoint.RefValue = tempValue;
                                }
                                else
                                {
                                    asFoundSetPoint.RefValue = double.NaN;

                                    asLeftSetPoint.RefValue = double.NaN;
                                }
                                // Tapped reading index = 430 + indexModified + 20 per descending
                                // pass + 40 per cycle. For example, cycle 0, descending, point 2
                                // reads field 452. Cycle 1, ascending, point 2 reads field 472.
                                if (double.TryParse(defaultData[SourStartIndex + indexModified + AscDesc * 20 + TeatCycle * 40], out tempValue))
                                {
                                    // Example with no negative points: cycle 0, ascending, point 0
                                    // reads field 430, and the same point on the descending pass
                                    // reads 450.
                                    asFoundSetPoint.TappedUUTValue = tempValue;

                                    asLeftSetPoint.TappedUUTValue = tempValue;
                                }
                                else
                                {
                                    // A blank or unparsable tapped reading stores NaN, and the
                                    // import continues instead of aborting.
                                    asFoundSetPoint.TappedUUTValue = double.NaN;

                                    asLeftSetPoint.TappedUUTValue = double.NaN;
                                }
                                // Only the untapped reading is inside this try. The reference and
                                // tapped values above are already stored if it fails.
                                try
                                {
                                    // The untapped reading sits 40 fields after the tapped one.
                                    // For cycle 0, ascending, point 2, that is field 472.
                                    if (double.TryParse(defaultData[SourStartIndex + 40 + indexModified + AscDesc * 20 + TeatCycle * 40], out tempValue))
                                    {
                                        asFoundSetPoint.NotTappedUUTValue = tempValue;
                                        asLeftSetPoint.NotTappedUUTValue = tempValue;
                                    }
                                    else
                                    {
                                        // If there is no untapped value, it is rebuilt as tapped
                                        // reading + the field 120 after it. For cycle 0,
                                        // ascending, point 2, that is field 432 + field 552. Any
                                        // conversion failure is swallowed by the empty catch
                                        // below, so NotTappedUUTValue keeps its default.
                                        asFoundSetPoint.NotTappedUUTValue = DataConverter.ICStringToDouble(defaultData[(SourStartIndex + indexModified + AscDesc * 20 + TeatCycle * 40)]) + DataConverter.ICStringToDouble(defaultData[(SourStartIndex + 120 + indexModified + AscDesc * 20 + TeatCycle * 40)]);
                                        asLeftSetPoint.NotTappedUUTValue = DataConverter.ICStringToDouble(defaultData[(SourStartIndex + indexModified + AscDesc * 20 + TeatCycle * 40)]) + DataConverter.ICStringToDouble(defaultData[(SourStartIndex + 120 + indexModified + AscDesc * 20 + TeatCycle * 40)]);
                                    }

                                }
                                catch
                                { }
                                // Points are appended in loop order. Whether the test data
                                // receives them forwards or backwards is decided after the loop.
                                asfoundSetPointDataList.Add(asFoundSetPoint);
                                aslefSetPointDataList.Add(asLeftSetPoint);
                            }
                            #endregion
                            #region 正压
                            else
                            {//正压阶段数据处理
                                // Positive points use the loop index directly. With 2 negative
                                // points, the first positive point (i = 2) reads slot 2 of each
                                // 20-field block.
                                indexModified = i;
                                //标准压力点（表实际用到的计量标准点）
                                var standardPressurePoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo();
                                standardPressurePoint.SequenceNumber = i + 1;
                                standardPressurePoint.Unit = defaultData[22];
                                // Apart from how indexModified is chosen, this branch performs the
                                // same steps as the negative branch, reading the same field
                                // offsets.
                                standardPressurePoint.SetPoint = DataConverter.ICStringToDouble(defaultData[SourStartIndex - 20 + indexModified]);
                                standardPressurePoint.SetPoint = DecimalDigitsRound.RoundDouble45(standardPressurePoint.SetPoint, 7);
                                DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData asFoundSetPoint = new Cal2.DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, standardPressurePoint);
                                DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData asLeftSetPoint = new Cal2.DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, standardPressurePoint);
                                if (AscDesc == 0)
                                {
                                    asFoundSetPoint.SequenceNumber = i + 1;
                                    asLeftSetPoint.SequenceNumber = i + 1;
                                }
                                else
                                {
                                    // The descending numbering matches the negative branch. With 5
                                    // points, i = 2 gets 2 × 5 − 2 = 8.
                                    asFoundSetPoint.SequenceNumber = 2 * DigitalValue.Count - i;
                                    asLeftSetPoint.SequenceNumber = 2 * DigitalValue.Count - i;
                                }
                                asFoundSetPoint.CycleIndex = TeatCycle + 1;
                                asFoundSetPoint.CalibrationPoint = standardPressurePoint;
                                asLeftSetPoint.CycleIndex = TeatCycle + 1;
                                asLeftSetPoint.CalibrationPoint = standardPressurePoint;
                                //AsFound 数据处理
                                double tempValue = double.NaN;
                                if (double.TryParse(defaultData[SourStartIndex - 20 + indexModified], out tempValue))
                                {
                                    asFoundSetPoint.RefValue = tempValue;

                                    asLeftSetPoint.RefValue = tempValue;
                                }
                                else
                                {
                                    asFoundSetPoint.RefValue = double.NaN;

                                    asLeftSetPoint.RefValue = double.NaN;
                                }
                                // Example: cycle 1, descending pass, point 3 reads field 430 + 3 +
                                // 20 + 40 = 493.
                                if (double.TryParse(defaultData[SourStartIndex + indexModified + AscDesc * 20 + TeatCycle * 40], out tempValue))
                                {
                                    asFoundSetPoint.TappedUUTValue = tempValue;

                                    asLeftSetPoint.TappedUUTValue = tempValue;
                                }
                                else
                                {
                                    asFoundSetPoint.TappedUUTValue = double.NaN;

                                    asLeftSetPoint.TappedUUTValue = double.NaN;
                                }

                                try
                                {
                                    // For that same point the untapped value is field 430 + 40 + 3
                                    // + 20 + 40 = 533. If 533 does not parse, the fallback adds
                                    // fields 493 and 613.
                                    if (double.TryParse(defaultData[SourStartIndex + 40 + indexModified + AscDesc * 20 + TeatCycle * 40], out tempValue))
                                    {
                                        asFoundSetPoint.NotTappedUUTValue = tempValue;
                                        asLeftSetPoint.NotTappedUUTValue = tempValue;
                                    }
                                    else
                                    {
                                        asFoundSetPoint.NotTappedUUTValue = DataConverter.ICStringToDouble(defaultData[(SourStartIndex + indexModified + AscDesc * 20 + TeatCycle * 40)]) + DataConverter.ICStringToDouble(defaultData[(SourStartIndex + 120 + indexModified + AscDesc * 20 + TeatCycle * 40)]);
                                        asLeftSetPoint.NotTappedUUTValue = DataConverter.ICStringToDouble(defaultData[(SourStartIndex + indexModified + AscDesc * 20 + TeatCycle * 40)]) + DataConverter.ICStringToDouble(defaultData[(SourStartIndex + 120 + indexModified + AscDesc * 20 + TeatCycle * 40)]);
                                    }
                                }
                                catch
                                { }
                                asfoundSetPointDataList.Add(asFoundSetPoint);
                                aslefSetPointDataList.Add(asLeftSetPoint);
                            }
                            #endregion
                        }

                        (calibrationRecord.AsFoundData).Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;

                        // The ascending pass appends points in set-point order. The descending
                        // pass appends them in reverse, so SourcePressureData follows the actual
                        // pressure path.
                        if (AscDesc == 0)
                        {
                            // Example: with points A, B and C, the ascending pass appends A, B, C
                            // and the descending pass appends C, B, A, giving six entries per
                            // cycle.
                            for (int i = 0; i < asfoundSetPointDataList.Count; i++)
                            {
                                ((Cal2.DomainModel.Calibration.TestData.ElectricContactPressureGauge_TestData)(calibrationRecord.AsFoundData)).SourcePressureData.Add(asfoundSetPointDataList[i]);
                                // AsLeft data is filled only in calibration mode. In any other
                                // mode it is set to null after the loops, and every AsLeft step
                                // below is skipped.
                                if (GlobalParam.Instance.IsCalibrationMode)
                                {
                                    ((Cal2.DomainModel.Calibration.TestData.ElectricContactPressureGauge_TestData)(calibrationRecord.AsLeftData)).SourcePressureData.Add(aslefSetPointDataList[i]);
                                }
                            }
                        }
                        else
                        {
                            //下降
                            for (int i = asfoundSetPointDataList.Count - 1; i > -1; i--)
                            {
                                ((Cal2.DomainModel.Calibration.TestData.ElectricContactPressureGauge_TestData)(calibrationRecord.AsFoundData)).SourcePressureData.Add(asfoundSetPointDataList[i]);
                                // The AsLeft list is indexed like the AsFound list, because both
                                // were filled in the same loop with the same number of points.
                                if (GlobalParam.Instance.IsCalibrationMode)
                                {
                                    ((Cal2.DomainModel.Calibration.TestData.ElectricContactPressureGauge_TestData)(calibrationRecord.AsLeftData)).SourcePressureData.Add(aslefSetPointDataList[i]);
                                }
                            }
                        }

                    }
                }
                // Without calibration mode, only the AsFound data is kept and it alone supplies
                // the result.
                if (!GlobalParam.Instance.IsCalibrationMode)
                {
                    // Setting AsLeftData to null here makes the whole AsLeft block of the
                    // calculation stage skip, so the AsFound result becomes the record result.
                    calibrationRecord.AsLeftData = null;
                }

                #endregion
                #endregion

                #region Calculate

                // Failures while computing results are only logged. The record is still saved,
                // possibly without a computed result.
                try
                {
                    //检定项对应的试验结果
                    bool isPassAppreaentCheck = false;
                    // Each pass flag starts false and is set only when its item joined. Each one
                    // is read later only under that same isJoin condition.
                    bool isPassZeroError = false;
                    bool isPassIndicatorSmothness = false;
                    // isPassOxygenPressureGamugeItem, isPassTestIndicator and
                    // isPassDoubleIndicator hold the three other-check sub-verdicts from fields
                    // 107 to 109.
                    bool isPassOxygenPressureGamugeItem = false;
                    bool isPassTestIndicator = false;
                    bool isPassDoubleIndicator = false;
                    bool isPassInsulationStrength = false;

                    // A verdict counts as passed unless the text is exactly the fail string. Empty
                    // or other text passes.
                    if (isJoinAppearanceCheck)
                    {
                        // Field 68 holds the appearance verdict. Equals is exact, so a fail text
                        // with surrounding spaces counts as a pass.
                        if (defaultData[68].Equals("不合格")) isPassAppreaentCheck = false;
                        else isPassAppreaentCheck = true;
                    }
                    if (isJoinOtherCheck)
                    {
                        // Other check has three sub-verdicts in fields 107, 108 and 109, each
                        // reported separately.
                        if (defaultData[107].Equals("不合格")) isPassOxygenPressureGamugeItem = false;
                        else isPassOxygenPressureGamugeItem = true;
                        if (defaultData[108].Equals("不合格")) isPassTestIndicator = false;
                        else isPassTestIndicator = true;
                        if (defaultData[109].Equals("不合格")) isPassDoubleIndicator = false;
                        else isPassDoubleIndicator = true;
                    }
                    if (isJoinIndicatorSmothness)
                    {
                        // Field 104 holds the smoothness verdict and field 105 the zero-error
                        // verdict. Both are read only when index 0 of field 360 joined these
                        // items.
                        if (defaultData[104].Equals("不合格")) isPassIndicatorSmothness = false;
                        else isPassIndicatorSmothness = true;
                    }
                    if (isJoinZeroError)
                    {
                        if (defaultData[105].Equals("不合格")) isPassZeroError = false;
                        else isPassZeroError = true;
                    }
                    if (isJoinInsulationStrength)
                    {
                        // The insulation strength verdict is in field 391, and the insulation
                        // resistance value is in field 390.
                        if (defaultData[391].ToString() == "不合格") isPassInsulationStrength = false;
                        else isPassInsulationStrength = true;
                    }

                    // Switching-point building, the transform, verdict stamping and Calculate for
                    // AsFound all happen inside this block.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        try
                        {
                            // If the electric contact item did not join, the instrument and adjust
                            // types keep their previous values and no switching data is added.
                            if (isJoinElectricContact)
                            {
                                // The instrument type is direct-operated only when field 381
                                // contains that text; otherwise it is magnetic. The adjust type is
                                // always three-adjustment.
                                if (defaultData[381].Contains("直接作用式"))
                                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).InstrumentType = ElectricContactPressureGaugeType.DirectOperated;
                                else
                                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).InstrumentType = ElectricContactPressureGaugeType.OptimizedMagnetism;

                                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.ThreeAdjustment;

                                // electricContactSetPointList collects the standard points in
                                // build order. The data list holds one
                                // ElectricContactPressureGaugeSetPointData per point.
                                ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> electricContactSetPointList = new ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
                                ObservableCollection<DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData> asfoundElectricContactSetPointDataList = new ObservableCollection<DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData>();
                                // Every case sets the start index again before using it, so this
                                // first value only matters as a default.
                                int ElectricContactStartIndex = 870;

                                // Field 377 selects the switching-point layout. Upper limit: set
                                // points at 870-871, ascending switching values at 875-876,
                                // descending at 880-881. Lower limit: the same pattern from 885.
                                // Any other text: lower points first (sequence 1-2), then upper
                                // points (sequence 3-4).
                                switch (defaultData[377])
                                {
                                    // Case labels are compared with the exact, untrimmed text of
                                    // field 377.
                                    case "上限值检定":
                                        ElectricContactStartIndex = 870;
                                        for (int i = 0; i < 2; i++)
                                        {
                                            //标准压力点（表实际用到的计量标准点）
                                            var standardPressurePoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo();
                                            standardPressurePoint.SequenceNumber = i + 1;
                                            standardPressurePoint.Unit = defaultData[22];
                                            // Example for the upper-limit case, i = 1: the set
                                            // point comes from field 871, the ascending switching
                                            // value from 876 and the descending value from 881.
                                            standardPressurePoint.SetPoint = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + i]);
                                            standardPressurePoint.SetPoint = DecimalDigitsRound.RoundDouble45(standardPressurePoint.SetPoint, 7);

                                            electricContactSetPointList.Add(standardPressurePoint);

                                            // The data object is built with the last entry of
                                            // electricContactSetPointList, which is the
                                            // standardPressurePoint just added.
                                            DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData asfoundElectricContactSetPoint = new Cal2.DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData(calibrationRecord.AsFoundData, electricContactSetPointList[electricContactSetPointList.Count - 1]);
                                            asfoundElectricContactSetPoint.CalibrationPoint = standardPressurePoint;
                                            // BindingSetPoint holds the rounded set point as text,
                                            // so it matches SetPoint exactly.
                                            asfoundElectricContactSetPoint.CalibrationPoint.BindingSetPoint = standardPressurePoint.SetPoint.ToString();
                                            asfoundElectricContactSetPoint.SequenceNumber = i + 1;

                                            // Switching values go through ICStringToDouble. If
                                            // that conversion throws, the inner catch logs it and
                                            // no further switching points are built for this data
                                            // set.
                                            asfoundElectricContactSetPoint.AscSwitchingValue = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + 5 + i]);
                                            asfoundElectricContactSetPoint.DescSwitchingValue = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + 10 + i]);

                                            asfoundElectricContactSetPointDataList.Add(asfoundElectricContactSetPoint);
                                        }
                                        // Only the upper-limit and combined layouts record
                                        // upper-limit set points on the profile. The lower-limit
                                        // layout leaves them unchanged.
                                        profile.ElectricContactUpperLimitSetPoints = electricContactSetPointList;

                                        break;
                                    case "下限值检定":
                                        // The lower-limit case reads set points from 885 and 886,
                                        // ascending values from 890 and 891, and descending values
                                        // from 895 and 896.
                                        ElectricContactStartIndex = 885;
                                        for (int i = 0; i < 2; i++)
                                        {
                                            //标准压力点（表实际用到的计量标准点）
                                            var standardPressurePoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo();
                                            standardPressurePoint.SequenceNumber = i + 1;
                                            standardPressurePoint.Unit = defaultData[22];
                                            standardPressurePoint.SetPoint = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + i]);
                                            standardPressurePoint.SetPoint = DecimalDigitsRound.RoundDouble45(standardPressurePoint.SetPoint, 7);

                                            electricContactSetPointList.Add(standardPressurePoint);

                                            DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData dialGaugeElectricContactSetPoint = new Cal2.DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData(calibrationRecord.AsFoundData, electricContactSetPointList[electricContactSetPointList.Count - 1]);
                                            dialGaugeElectricContactSetPoint.CalibrationPoint = standardPressurePoint;
                                            dialGaugeElectricContactSetPoint.CalibrationPoint.BindingSetPoint = standardPressurePoint.SetPoint.ToString();
                                            dialGaugeElectricContactSetPoint.SequenceNumber = i + 1;

                                            dialGaugeElectricContactSetPoint.AscSwitchingValue = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + 5 + i]);
                                            dialGaugeElectricContactSetPoint.DescSwitchingValue = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + 10 + i]);

                                            asfoundElectricContactSetPointDataList.Add(dialGaugeElectricContactSetPoint);
                                        }
                                        break;
                                    // The combined layout builds four points, first the lower pair
                                    // from 885 and then the upper pair from 870.
                                    default:
                                        ElectricContactStartIndex = 885;
                                        for (int i = 0; i < 2; i++)
                                        {
                                            //标准压力点（表实际用到的计量标准点）
                                            var standardPressurePoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo();
                                            standardPressurePoint.SequenceNumber = i + 1;
                                            standardPressurePoint.Unit = defaultData[22];
                                            standardPressurePoint.SetPoint = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + i]);
                                            standardPressurePoint.SetPoint = DecimalDigitsRound.RoundDouble45(standardPressurePoint.SetPoint, 7);

                                            electricContactSetPointList.Add(standardPressurePoint);

                                            DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData dialGaugeElectricContactSetPoint = new Cal2.DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData(calibrationRecord.AsFoundData, electricContactSetPointList[electricContactSetPointList.Count - 1]);
                                            dialGaugeElectricContactSetPoint.CalibrationPoint = standardPressurePoint;
                                            dialGaugeElectricContactSetPoint.CalibrationPoint.BindingSetPoint = standardPressurePoint.SetPoint.ToString();
                                            dialGaugeElectricContactSetPoint.SequenceNumber = i + 1;

                                            dialGaugeElectricContactSetPoint.AscSwitchingValue = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + 5 + i]);
                                            dialGaugeElectricContactSetPoint.DescSwitchingValue = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + 10 + i]);

                                            asfoundElectricContactSetPointDataList.Add(dialGaugeElectricContactSetPoint);
                                        }
                                        // A new upper-limit list receives only the upper pair,
                                        // while electricContactSetPointList ends up holding all
                                        // four points.
                                        profile.ElectricContactUpperLimitSetPoints = new System.Collections.ObjectModel.ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
                                        ElectricContactStartIndex = 870;
                                        for (int i = 0; i < 2; i++)
                                        {
                                            var standardPressurePoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo();
                                            // Adding 2 numbers the upper pair after the lower
                                            // pair: i = 0 gets 3 and i = 1 gets 4.
                                            standardPressurePoint.SequenceNumber = i + 1 + 2;
                                            standardPressurePoint.Unit = defaultData[22];
                                            standardPressurePoint.SetPoint = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + i]);
                                            standardPressurePoint.SetPoint = DecimalDigitsRound.RoundDouble45(standardPressurePoint.SetPoint, 7);
                                            electricContactSetPointList.Add(standardPressurePoint);
                                            DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData dialGaugeElectricContactSetPoint = new Cal2.DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData(calibrationRecord.AsFoundData, electricContactSetPointList[electricContactSetPointList.Count - 1]);
                                            dialGaugeElectricContactSetPoint.CalibrationPoint = standardPressurePoint;
                                            dialGaugeElectricContactSetPoint.CalibrationPoint.BindingSetPoint = standardPressurePoint.SetPoint.ToString();
                                            dialGaugeElectricContactSetPoint.SequenceNumber = i + 1 + 2;

                                            dialGaugeElectricContactSetPoint.AscSwitchingValue = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + 5 + i]);
                                            dialGaugeElectricContactSetPoint.DescSwitchingValue = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + 10 + i]);

                                            asfoundElectricContactSetPointDataList.Add(dialGaugeElectricContactSetPoint);

                                            profile.ElectricContactUpperLimitSetPoints.Add(standardPressurePoint);
                                        }

                                        break;
                                }
                                // The profile enables the electric contact item only when at least
                                // one switching point was built. Any failure in this block is
                                // logged, and the import continues without switching data.
                                if (asfoundElectricContactSetPointDataList != null && asfoundElectricContactSetPointDataList.Count > 0)
                                {
                                    // The enable flag and the full point list are set on the
                                    // profile object that was passed to the test data
                                    // constructors.
                                    profile.EnableElectricContactPointTestItem = true;
                                    // ElectricContactSetPoints receives every point built: two for
                                    // the upper-limit and lower-limit cases, four for the combined
                                    // case.
                                    profile.ElectricContactSetPoints = electricContactSetPointList;

                                    foreach (var item in asfoundElectricContactSetPointDataList)
                                    {
                                        ((Cal2.DomainModel.Calibration.TestData.ElectricContactPressureGauge_TestData)calibrationRecord.AsFoundData).SourceElectricContactData.Add(item);
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Cal2Logger.Instance.Exception(e);
                        }

                        // The UUT info is attached before the transform, so the converted data
                        // carries the final instrument type.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;

                        string AsFoundTrasnformError = string.Empty;
                        // The transform returns a new test data object that replaces AsFoundData.
                        // Verdicts must therefore be written after this call, or they would be
                        // lost. The error text is not checked here.
                        calibrationRecord.AsFoundData = Cal2.DomainModel.Calibration.TestData.TestDataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsFoundData, calibrationRecord.UUTConfiguration, out AsFoundTrasnformError);

                        //修改检定项对应的试验结果
                        DomainModel.Calibration.TestData.JJG52_2013_TestIemData asFoundTestItemData = calibrationRecord.AsFoundData as DomainModel.Calibration.TestData.JJG52_2013_TestIemData;
                        // The transformed data is cast with 'as'. If the transform returns another
                        // type, this is null and the first verdict assignment throws, which the
                        // outer calculation catch logs.
                        if (isJoinAppearanceCheck)
                        {
                            if (isPassAppreaentCheck)
                                asFoundTestItemData.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else
                                asFoundTestItemData.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                        }
                        // Zero error and smoothness are stored as IsPass booleans on their item
                        // objects, not as a Pass/UnPass status.
                        if (isJoinZeroError)
                            asFoundTestItemData.TestItemOfIsPassZeroErrorWithCode.IsPass = isPassZeroError;
                        if (isJoinIndicatorSmothness)
                            asFoundTestItemData.TestItemOfIndicatorSmothnessWithCode.IsPass = isPassIndicatorSmothness;
                        if (isJoinOtherCheck)
                        {
                            if (isPassOxygenPressureGamugeItem)
                                asFoundTestItemData.IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                asFoundTestItemData.IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassTestIndicator)
                                asFoundTestItemData.IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                asFoundTestItemData.IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassDoubleIndicator)
                                asFoundTestItemData.IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                asFoundTestItemData.IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.UnPass;
                        }
                        if (isJoinInsulationStrength)
                        {
                            asFoundTestItemData.TestItemOfInsulationStrengthWithCode.IsPass = isPassInsulationStrength;
                        }
                        if (isJoinInsulationResistance)
                        {
                            // Example: field 390 "500" stores 500.0, while a value such as ">500"
                            // fails to parse and nothing is stored.
                            double insulationResistanceValue = 0;
                            // The resistance value is set only when it parses. Otherwise the
                            // transformed data keeps its own value.
                            if (double.TryParse(defaultData[390].ToString(), out insulationResistanceValue))
                                asFoundTestItemData.InsulationResistanceValue = insulationResistanceValue;
                        }
                        // Calculate runs after all verdicts are set, so the imported pass/fail
                        // flags affect the overall TestResult.
                        calibrationRecord.AsFoundData.Calculate();
                        // When AsLeft data exists, its result overwrites this one further down.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    // AsLeftData is non-null only in calibration mode, so this block runs only in
                    // that mode.
                    if (calibrationRecord.AsLeftData != null)
                    {
                        try
                        {
                            // This repeats the AsFound switching-point build against AsLeftData.
                            // Each data set needs its own point objects, because each constructor
                            // takes its owning test data.
                            if (isJoinElectricContact)
                            {
                                // The instrument type is set again from field 381 with the same
                                // result, since both data sets use the record's single UUTInfo.
                                if (defaultData[381].Contains("直接作用式"))
                                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).InstrumentType = ElectricContactPressureGaugeType.DirectOperated;
                                else
                                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).InstrumentType = ElectricContactPressureGaugeType.OptimizedMagnetism;

                                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.ThreeAdjustment;

                                ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> electricContactSetPointList = new ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
                                ObservableCollection<DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData> aslefElectricContactSetPointDataList = new ObservableCollection<DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData>();
                                // The same field layout as in the AsFound build is used, so both
                                // data sets read identical switching values.
                                int ElectricContactStartIndex = 870;

                                switch (defaultData[377])
                                {
                                    case "上限值检定":
                                        ElectricContactStartIndex = 870;
                                        for (int i = 0; i < 2; i++)
                                        {
                                            //标准压力点（表实际用到的计量标准点）
                                            var standardPressurePoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo();
                                            standardPressurePoint.SequenceNumber = i + 1;
                                            standardPressurePoint.Unit = defaultData[22];
                                            standardPressurePoint.SetPoint = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + i]);
                                            standardPressurePoint.SetPoint = DecimalDigitsRound.RoundDouble45(standardPressurePoint.SetPoint, 7);

                                            electricContactSetPointList.Add(standardPressurePoint);

                                            DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData aslefElectricContactSetPoint = new Cal2.DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData(calibrationRecord.AsLeftData, electricContactSetPointList[electricContactSetPointList.Count - 1]);
                                            aslefElectricContactSetPoint.CalibrationPoint = standardPressurePoint;
                                            aslefElectricContactSetPoint.CalibrationPoint.BindingSetPoint = standardPressurePoint.SetPoint.ToString();
                                            aslefElectricContactSetPoint.SequenceNumber = i + 1;

                                            aslefElectricContactSetPoint.AscSwitchingValue = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + 5 + i]);
                                            aslefElectricContactSetPoint.DescSwitchingValue = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + 10 + i]);

                                            aslefElectricContactSetPointDataList.Add(aslefElectricContactSetPoint);
                                        }
                                        // For the AsLeft pass, the profile's upper-limit points
                                        // are reassigned. They then refer to the AsLeft point
                                        // objects.
                                        profile.ElectricContactUpperLimitSetPoints = electricContactSetPointList;
                                        break;
                                    // As in the AsFound build, the lower-limit case leaves
                                    // profile.ElectricContactUpperLimitSetPoints untouched.
                                    case "下限值检定":
                                        ElectricContactStartIndex = 885;
                                        for (int i = 0; i < 2; i++)
                                        {
                                            //标准压力点（表实际用到的计量标准点）
                                            var standardPressurePoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo();
                                            standardPressurePoint.SequenceNumber = i + 1;
                                            standardPressurePoint.Unit = defaultData[22];
                                            standardPressurePoint.SetPoint = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + i]);
                                            standardPressurePoint.SetPoint = DecimalDigitsRound.RoundDouble45(standardPressurePoint.SetPoint, 7);

                                            electricContactSetPointList.Add(standardPressurePoint);

                                            DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData aslefElectricContactSetPoint = new Cal2.DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData(calibrationRecord.AsLeftData, electricContactSetPointList[electricContactSetPointList.Count - 1]);
                                            aslefElectricContactSetPoint.CalibrationPoint = standardPressurePoint;
                                            aslefElectricContactSetPoint.CalibrationPoint.BindingSetPoint = standardPressurePoint.SetPoint.ToString();
                                            aslefElectricContactSetPoint.SequenceNumber = i + 1;

                                            aslefElectricContactSetPoint.AscSwitchingValue = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + 5 + i]);
                                            aslefElectricContactSetPoint.DescSwitchingValue = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + 10 + i]);

                                            aslefElectricContactSetPointDataList.Add(aslefElectricContactSetPoint);
                                        }

                                        break;
                                    default:
                                        ElectricContactStartIndex = 885;
                                        for (int i = 0; i < 2; i++)
                                        {
                                            //标准压力点（表实际用到的计量标准点）
                                            var standardPressurePoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo();
                                            standardPressurePoint.SequenceNumber = i + 1;
                                            standardPressurePoint.Unit = defaultData[22];
                                            standardPressurePoint.SetPoint = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + i]);
                                            standardPressurePoint.SetPoint = DecimalDigitsRound.RoundDouble45(standardPressurePoint.SetPoint, 7);

                                            electricContactSetPointList.Add(standardPressurePoint);

                                            DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData aslefElectricContactSetPoint = new Cal2.DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData(calibrationRecord.AsLeftData, electricContactSetPointList[electricContactSetPointList.Count - 1]);
                                            aslefElectricContactSetPoint.CalibrationPoint = standardPressurePoint;
                                            aslefElectricContactSetPoint.CalibrationPoint.BindingSetPoint = standardPressurePoint.SetPoint.ToString();
                                            aslefElectricContactSetPoint.SequenceNumber = i + 1;

                                            aslefElectricContactSetPoint.AscSwitchingValue = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + 5 + i]);
                                            aslefElectricContactSetPoint.DescSwitchingValue = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + 10 + i]);

                                            aslefElectricContactSetPointDataList.Add(aslefElectricContactSetPoint);
                                        }
                                        // A new upper-limit list replaces the one built during the
                                        // AsFound step, and only the AsLeft pass's upper pair is
                                        // added to it.
                                        profile.ElectricContactUpperLimitSetPoints = new System.Collections.ObjectModel.ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
                                        ElectricContactStartIndex = 870;
                                        for (int i = 0; i < 2; i++)
                                        {
                                            var standardPressurePoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo();
                                            standardPressurePoint.SequenceNumber = i + 1 + 2;
                                            standardPressurePoint.Unit = defaultData[22];
                                            standardPressurePoint.SetPoint = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + i]);
                                            standardPressurePoint.SetPoint = DecimalDigitsRound.RoundDouble45(standardPressurePoint.SetPoint, 7);
                                            electricContactSetPointList.Add(standardPressurePoint);
                                            DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData asLeftElectricContactSetPoint = new Cal2.DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData(calibrationRecord.AsLeftData, electricContactSetPointList[electricContactSetPointList.Count - 1]);
                                            asLeftElectricContactSetPoint.CalibrationPoint = standardPressurePoint;
                                            asLeftElectricContactSetPoint.CalibrationPoint.BindingSetPoint = standardPressurePoint.SetPoint.ToString();
                                            asLeftElectricContactSetPoint.SequenceNumber = i + 1 + 2;

                                            asLeftElectricContactSetPoint.AscSwitchingValue = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + 5 + i]);
                                            asLeftElectricContactSetPoint.DescSwitchingValue = DataConverter.ICStringToDouble(defaultData[ElectricContactStartIndex + 10 + i]);
                                            aslefElectricContactSetPointDataList.Add(asLeftElectricContactSetPoint);
                                            profile.ElectricContactUpperLimitSetPoints.Add(standardPressurePoint);
                                        }
                                        break;
                                }
                                if (aslefElectricContactSetPointDataList != null && aslefElectricContactSetPointDataList.Count > 0)
                                {
                                    foreach (var item in aslefElectricContactSetPointDataList)
                                    {
                                        ((Cal2.DomainModel.Calibration.TestData.ElectricContactPressureGauge_TestData)calibrationRecord.AsLeftData).SourceElectricContactData.Add(item);
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Cal2Logger.Instance.Exception(e);
                        }

                        // As for AsFound, the record's UUTInfo is attached before the transform,
                        // so the transform sees the instrument type set above.
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;

                        string AsLeftTrasnformError = string.Empty;
                        // AsLeft is transformed the same way as AsFound, and the verdicts must
                        // follow the transform for the same reason.
                        calibrationRecord.AsLeftData = Cal2.DomainModel.Calibration.TestData.TestDataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsLeftData, calibrationRecord.UUTConfiguration, out AsLeftTrasnformError);

                        //修改检定项对应的试验结果
                        DomainModel.Calibration.TestData.JJG52_2013_TestIemData asLeftTestItemData = calibrationRecord.AsLeftData as DomainModel.Calibration.TestData.JJG52_2013_TestIemData;
                        // This verdict stamping repeats the AsFound stamping with the same pass
                        // flags, so both data sets carry identical imported verdicts.
                        if (isJoinAppearanceCheck)
                        {
                            if (isPassAppreaentCheck)
                                asLeftTestItemData.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else
                                asLeftTestItemData.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                        }
                        if (isJoinZeroError)
                            asLeftTestItemData.TestItemOfIsPassZeroErrorWithCode.IsPass = isPassZeroError;
                        if (isJoinIndicatorSmothness)
                            asLeftTestItemData.TestItemOfIndicatorSmothnessWithCode.IsPass = isPassIndicatorSmothness;
                        if (isJoinOtherCheck)
                        {
                            if (isPassOxygenPressureGamugeItem)
                                asLeftTestItemData.IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                asLeftTestItemData.IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassTestIndicator)
                                asLeftTestItemData.IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                asLeftTestItemData.IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassDoubleIndicator)
                                asLeftTestItemData.IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                asLeftTestItemData.IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.UnPass;
                        }
                        if (isJoinInsulationStrength)
                        {
                            asLeftTestItemData.TestItemOfInsulationStrengthWithCode.IsPass = isPassInsulationStrength;
                        }
                        if (isJoinInsulationResistance)
                        {
                            double insulationResistanceValue = 0;
                            if (double.TryParse(defaultData[390].ToString(), out insulationResistanceValue))
                                asLeftTestItemData.InsulationResistanceValue = insulationResistanceValue;
                        }
                        calibrationRecord.AsLeftData.Calculate();
                        // In calibration mode, the record result comes from the AsLeft data,
                        // overwriting the AsFound result.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // An exception anywhere in this stage ends it early. CalibrationResult then
                    // keeps whichever value it held at that moment, possibly the AsFound result,
                    // and the record is still saved.
                    Cal2Logger.Instance.Exception(ex);
                }

                #endregion


                //保存数据（加载单个任务）
                CalibrationDataBAO.SaveForDataCenter(calibrationRecord);

                // Only records that reached this point are listed as imported. Records that failed
                // earlier appear only in the message box.
                ImportRecordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // The message box is shown through the dispatcher, because the import may run off
                // the UI thread.
                DispatcherInvoke(new Action(() =>
                {
                    // The message combines field 1 (the record number without the prefix) with two
                    // localized strings. defaultData is captured by the lambda passed to
                    // DispatcherInvoke.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", defaultData[1], LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                }));
                // The exception is logged and not rethrown, so the caller sees a normal return
                // even when this record failed.
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
