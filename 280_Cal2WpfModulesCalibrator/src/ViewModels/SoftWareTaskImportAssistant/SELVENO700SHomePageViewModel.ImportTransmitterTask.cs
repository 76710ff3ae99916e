/*
 * Turns one imported record, held in a SELVENO2000HashTable keyed by the TransmitterFieldId
 * constants, into a pressure-transmitter CalibrationRecord and saves it. ImportTransmitterTask
 * fills the UUT info from fixed slots, loads a fixed UUT configuration profile and marks
 * calibration items as joined or skipped from a pipe-separated status field. It then builds the
 * set-point profile and the ascending and descending readings of each cycle into as-found and, in
 * calibration mode, as-left test data. Both are converted to JJG test data, given appearance,
 * insulation and static-pressure results and calculated, and the record is stored and its number
 * appended to ImportRecordNos. An exception outside the inner conversion block aborts the import,
 * is logged and is reported to the user.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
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
    using Cal2.Util;
    using Cal2.Wpf.Business.Base.DataClass;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase.EmbedTools;
    using Cal2.Wpf.ModuleBase.Localization;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;

    public partial class SELVENO700SHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Import transmitter task.
        /// </summary>
        /// <param name="defaultData">SELVENO2000HashTable.</param>
        /// <param name="calibrationRecord">CalibrationRecord.</param>
        public void ImportTransmitterTask(SELVENO2000HashTable defaultData, CalibrationRecord calibrationRecord)
        {
            // Everything up to the save runs inside this try, so a failing parse or a null
            // anywhere before the save skips the save and ends in the catch at the bottom, which
            // reports the record number as a failed import.
            try
            {
                // The UUT info is replaced by a fresh PressureTransmitterInfo first, so every
                // later "as PressureTransmitterInfo" cast in this method finds that type and is
                // not null.
                calibrationRecord.UUTInfo = new PressureTransmitterInfo();
                //设备类型
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == (int)(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_TRANSMITTER)).FirstOrDefault();
                // The classification comes from the helper, not from the imported data, so every
                // record imported here is filed under pressure instruments.
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(Cal2.Wpf.ModuleBase.UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                // The name is taken from the UUT type looked up just above; if uutTypeList holds
                // no entry with the transmitter ID, FirstOrDefault gives null, this line throws,
                // and the outer catch reports the record as failed.
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                // The identification fields are copied as raw strings from their fixed slots, with
                // no trimming or checking.
                calibrationRecord.UUTInfo.FactoryNo = defaultData[TransmitterFieldId.UUTSerialID];
                // The sample number comes from its own slot, separate from the factory number read
                // just above.
                calibrationRecord.UUTInfo.SampleNo = defaultData[TransmitterFieldId.SampleNo];
                calibrationRecord.UUTInfo.Model = defaultData[TransmitterFieldId.Model];
                calibrationRecord.UUTInfo.Manufacturer = defaultData[TransmitterFieldId.Manufacturer];
                // DateTime.Parse throws on an empty or unparseable manufacture date, which aborts
                // the whole import through the outer catch.
                calibrationRecord.UUTInfo.ManufactureDate = DateTime.Parse(defaultData[TransmitterFieldId.ManufactureDate]);
                // The customer text is copied unchanged; the range limits, unit and resolution
                // that follow go through DataConverter.ICStringToDouble rather than
                // double.TryParse.
                calibrationRecord.UUTInfo.Customer = defaultData[TransmitterFieldId.Customer];
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Range = new Cal2.MetrologyBase.PressureRange(DataConverter.ICStringToDouble(defaultData[TransmitterFieldId.LowerRangeLimit]), DataConverter.ICStringToDouble(defaultData[TransmitterFieldId.UpperRangeLimit]), defaultData[TransmitterFieldId.PressureUnit]);
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DataConverter.ICStringToDouble(defaultData[TransmitterFieldId.PressureResolution]);

                (calibrationRecord.UUTInfo as PressureTransmitterInfo).WorkMeidum = defaultData[TransmitterFieldId.SensorMaterial];
                // Any sensor-type text containing the linear keyword gives a Linear transfer
                // function; every other text, including an empty one, falls to Square.
                if (defaultData[TransmitterFieldId.SensorType].Contains("线性"))
                {
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransferFunction = TransferFunction.Linear;
                }
                else
                {
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransferFunction = TransferFunction.Square;
                }

                // The output signal is built in its own try so that a malformed signal field falls
                // back to a default signal instead of aborting the import.
                Signal outputSignal = new Signal();
                // Failures from the split or from ICStringToDouble both land in the catch below,
                // which logs them and keeps going.
                try
                {
                    // The signal text is split on single spaces; only a result of exactly four
                    // tokens is treated as an electric signal.
                    string[] tempSignalString = defaultData[TransmitterFieldId.OutpuSignal].ToString().Split(' ');
                    // For example "4 ~ 20 mA" splits into "4", "~", "20", "mA": token 0 gives LRV
                    // 4, token 2 gives URV 20, token 3 gives the unit, and token 1 is ignored.
                    if (tempSignalString.Length == 4)
                    {
                        // Four tokens mark an electric output, so the type is set before the
                        // bounds are parsed.
                        outputSignal.Type = SignalType.ElectricSignal;
                        // Lower value from the first token, upper from the third; a non-numeric
                        // token throws into the fallback below.
                        outputSignal.LRV = DataConverter.ICStringToDouble(tempSignalString[0]);
                        // The third token is taken as the upper value, skipping the separator
                        // token between the two numbers.
                        outputSignal.URV = DataConverter.ICStringToDouble(tempSignalString[2]);
                        // The fourth token is used verbatim as the unit, with no check against
                        // known units.
                        outputSignal.Unit = tempSignalString[3];
                    }
                    else
                    {
                        // Any other token count, such as a blank field or extra spaces, makes the
                        // output a pressure signal spanning the UUT's own range.
                        outputSignal.Type = SignalType.Pressure;
                        // The bounds reuse the range limits already read for the UUT range, so the
                        // signal and the range agree.
                        outputSignal.LRV = DataConverter.ICStringToDouble(defaultData[TransmitterFieldId.LowerRangeLimit]);
                        // Upper bound from the same slot as the UUT range's upper limit.
                        outputSignal.URV = DataConverter.ICStringToDouble(defaultData[TransmitterFieldId.UpperRangeLimit]);
                        // The unit is the UUT pressure unit, matching the range set above.
                        outputSignal.Unit = defaultData[TransmitterFieldId.PressureUnit].ToString();
                    }
                }
                catch(Exception e)
                {
                    //出错则使用默认的4-20mA输出信号
                    outputSignal.Type = SignalType.ElectricSignal;
                    // The fallback bounds are fixed at 4 and 20 regardless of what the field
                    // contained.
                    outputSignal.LRV = 4;
                    outputSignal.URV = 20;
                    // The unit string here is fixed, so a partly parsed signal is fully
                    // overwritten by this default.
                    outputSignal.Unit = "mA";

                    // The exception is only logged; the import continues with the default signal.
                    Cal2Logger.Instance.Exception(e);
                }

                (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal = outputSignal;

                (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == (int)(Cal2.Wpf.ModuleBase.UUTType.UUTGroup.TTPressureTransmitterInfo)).FirstOrDefault();

                // The service condition text is trimmed and matched exactly; the first literal
                // maps to FirstCalibration, the second to InServiceCalibration.
                switch (defaultData[TransmitterFieldId.ServiceCondition].ToString().Trim())
                {
                    // Exact, case-sensitive match after trimming; surrounding whitespace in the
                    // source field is tolerated.
                    case "首次检定":
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).ServiceCondition = ServiceConditionType.FirstCalibration;
                        // Each case ends with a break so only one ServiceCondition value is
                        // assigned.
                        break;
                    // Second recognised literal; it maps to in-service calibration.
                    case "使用中检定":
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).ServiceCondition = ServiceConditionType.InServiceCalibration;
                        // Break keeps the default branch from running after this match.
                        break;
                    // Anything unrecognised, including an empty field, is treated as a follow-up
                    // calibration.
                    default:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).ServiceCondition = ServiceConditionType.FollowUpCalibration;
                        // The default case is the only path for unknown texts, so a typo in the
                        // source silently becomes FollowUpCalibration.
                        break;
                }

                // Only the one listed literal selects a differential-pressure sensor; every other
                // value falls to gauge.
                switch (defaultData[TransmitterFieldId.SensorStyle].ToString().Trim())
                {
                    // Exact match after trimming selects SensorType D.
                    case "差压变送器":
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType = PressureSensorType.D;
                        // Break ends the match so the gauge default is not applied.
                        break;
                    // Empty or unknown sensor styles are all recorded as gauge (G).
                    default:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType = PressureSensorType.G;
                        // Break closes the sensor-style switch.
                        break;
                }


                #region 从UUTConfigurationProfile.xml中获得配置信息

                // A fixed profile key is used, so every transmitter imported here gets the same
                // UUT configuration, whatever its model.
                calibrationRecord.UUTConfiguration = Cal2.DataAccess.Config.UUTProfileDAO.GetUUTProfile("C6E9C88967B840D4880879B64D376046");

                // The helper is initialised with a one-element collection holding only this
                // profile, before the settings load that follows.
                Cal2.DataAccess.Config.CalibrationItemHelper.Init(new ObservableCollection<Cal2.DomainModel.TestConfiguration.UUTConfiguration> { calibrationRecord.UUTConfiguration });
                // Item settings are loaded for that same single profile; the null second argument
                // is passed through as is.
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<Cal2.DomainModel.TestConfiguration.UUTConfiguration> { calibrationRecord.UUTConfiguration }, null);
                // From here on the item statuses are changed through
                // CalibrationInfo.CalibrationItemConfig, which now refers to the profile's item
                // list.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

                // All is used only to visit items: its lambda always returns true, so it never
                // stops early and every item coded ReadingError is marked as joining the
                // calibration.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ReadingError").All(t =>
                   {
                       // Reading error is always joined, whatever the imported status field says.
                       t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                       // Returning true keeps All iterating to the end of the matches.
                       return true;
                   });

                // Hysteresis error is likewise joined unconditionally, with the same always-true
                // All loop.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "HysteresisError").All(t =>
                   {
                       // Set for every matching item; an absent code simply matches nothing.
                       t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                       // True keeps the loop going over any further matches.
                       return true;
                   });



                // The item status array stays null unless the status field holds a usable count of
                // entries.
                string[] information = null;
                // These flags start false, so when no status array is found every optional item
                // keeps its profile setting and the later status and result blocks are skipped.
                bool bIsPassAppearanceCheck = false;
                // Set true only when the second status entry is one of the three recognised words.
                bool bIsPassTightnessItem = false;
                // Set true only when the third status entry is one of the recognised words.
                bool bIsPassInsulationResistanceItem = false;
                // Set true only when the fourth status entry is one of the recognised words.
                bool bIsPassInsulationIntensityItem = false;
                // Set true only when the seventh status entry is one of the recognised words.
                bool bIsPassStaticPressure = false;

                // A blank status field leaves information null.
                if (defaultData[TransmitterFieldId.MyUseless].Trim() != string.Empty)
                {
                    // The trimmed field is split on the pipe character into positional status
                    // entries.
                    information = defaultData[TransmitterFieldId.MyUseless].Trim().Split('|');

                    // Seven entries are used as they are.
                    if (information.Length == 7)
                    {
                        //因为DAC PC1.5.0.6 版本上次退出时可能存储值为七个。
                    }
                    else if (information.Length == 6)
                    {
                        // With six entries a passing seventh entry is appended, both in the source
                        // table and in the array re-split below, so six and seven entries are
                        // handled alike; for example "a|b|c|d|e|f" becomes seven entries with the
                        // last one the pass word.
                        defaultData[TransmitterFieldId.MyUseless] = defaultData[TransmitterFieldId.MyUseless] + "|合格";
                        // The split is repeated on the updated field so information now has seven
                        // entries.
                        information = defaultData[TransmitterFieldId.MyUseless].Trim().Split('|');
                    }
                    else
                    {
                        // Any other count discards the array, which leaves every status flag
                        // false.
                        information = null;
                    }
                }

                // Entries 0, 1, 2, 3 and 6 drive, in that order, appearance, tightness, insulation
                // resistance, insulation strength and static pressure.
                if (information != null)
                {

                    // Any of the three recognised words (pass, fail or under verification) means
                    // the item was done, so it joins the calibration; any other text means it was
                    // not performed.
                    if (information[0].Equals("合格") || information[0].Equals("不合格") || information[0].Equals("检定中"))
                    {
                        // Marks every AppearanceCheck item as joined, again using All only for its
                        // side effect.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "AppearanceCheck").All(t =>
                        {
                            // JoinCalibration is assigned to each matching item.
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            // True keeps All moving to the next match.
                            return true;
                        });

                        // Records that appearance results are to be read later in the status
                        // block.
                        bIsPassAppearanceCheck = true;
                    }
                    else
                    {
                        // Unrecognised text excludes the appearance check from this calibration.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "AppearanceCheck").All(t =>
                        {
                            // NeverCalibration is assigned to every matching item.
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            // True keeps All visiting every match.
                            return true;
                        });
                        // Appearance results will not be read or applied to the test data.
                        bIsPassAppearanceCheck = false;
                    }

                    // Second entry decides the tightness item in the same way.
                    if (information[1].Equals("合格") || information[1].Equals("不合格") || information[1].Equals("检定中"))
                    {
                        // Joins every Tightness item.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "Tightness").All(t =>
                        {
                            // Status set on each matching item.
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            // Always true so no item is skipped.
                            return true;
                        });

                        // Enables reading the tightness status later.
                        bIsPassTightnessItem = true;
                    }
                    else
                    {
                        // Excludes every Tightness item.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "Tightness").All(t =>
                        {
                            // NeverCalibration for each matching item.
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            // Always true so every match is visited.
                            return true;
                        });
                        // Tightness status will not be read later.
                        bIsPassTightnessItem = false;
                    }

                    // Third entry decides insulation resistance.
                    if (information[2].Equals("合格") || information[2].Equals("不合格") || information[2].Equals("检定中"))
                    {
                        // Joins every InsulationResistance item.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationResistance").All(t =>
                        {
                            // Status set on each matching item.
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            // Always true so no item is skipped.
                            return true;
                        });

                        // Enables the insulation-resistance result later applied to the JJG data.
                        bIsPassInsulationResistanceItem = true;
                    }
                    else
                    {
                        // Excludes every InsulationResistance item.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationResistance").All(t =>
                        {
                            // NeverCalibration for each matching item.
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            // Always true so every match is visited.
                            return true;
                        });
                        // No insulation-resistance result will be set on the test data.
                        bIsPassInsulationResistanceItem = false;
                    }


                    // Fourth entry decides insulation strength; entries 4 and 5 are not consulted.
                    if (information[3].Equals("合格") || information[3].Equals("不合格") || information[3].Equals("检定中"))
                    {
                        // Joins every InsulationStrength item.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationStrength").All(t =>
                        {
                            // Status set on each matching item.
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            // Always true so no item is skipped.
                            return true;
                        });

                        // Enables reading the electric-strength status later.
                        bIsPassInsulationIntensityItem = true;
                    }
                    else
                    {
                        // Excludes every InsulationStrength item.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationStrength").All(t =>
                        {
                            // NeverCalibration for each matching item.
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            // Always true so every match is visited.
                            return true;
                        });
                        // Electric-strength status will not be read later.
                        bIsPassInsulationIntensityItem = false;
                    }

                    // Seventh entry, which the six-entry case above fills with the pass word,
                    // decides static pressure.
                    if (information[6].Equals("合格") || information[6].Equals("不合格") || information[6].Equals("检定中"))
                    {
                        // Joins every StaticPressure item.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "StaticPressure").All(t =>
                        {
                            // Status set on each matching item.
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            // Always true so no item is skipped.
                            return true;
                        });

                        // Enables filling static-pressure data into the JJG test data.
                        bIsPassStaticPressure = true;
                    }
                    else
                    {
                        // Excludes every StaticPressure item.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "StaticPressure").All(t =>
                        {
                            // NeverCalibration for each matching item.
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            // Always true so every match is visited.
                            return true;
                        });
                        // Static-pressure data will not be filled in.
                        bIsPassStaticPressure = false;
                    }
                }
                #endregion

                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Uncertainty = defaultData[TransmitterFieldId.TATcRating];
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(defaultData[TransmitterFieldId.MyAccuracy], 7);
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).AccuracyStr = (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.ToString();

                // This try is a lookup: First throws when no configured accuracy grade lies within
                // 0.00001 of the imported FSPercent, and the catch then registers the value as a
                // custom grade; a match leaves the settings untouched.
                try
                {
                    // The matched value is not used; the call exists only for its exception on a
                    // miss, e.g. an imported 0.075 against a list without 0.075 goes to the catch.
                    double temp = (GlobalParam.Instance.PressureTransmitter.Accuracy as AccuracyGradesSetting).AccuracyList.Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    (GlobalParam.Instance.PressureTransmitter.Accuracy as AccuracyGradesSetting).CustomAccuracyList.Add((calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent);

                    // The custom list is persisted so the new grade is available later, not only
                    // in this session's GlobalParam.
                    SystemSetDAO systemSetDAO = new SystemSetDAO(String.Empty, "CalSettings");
                    // The whole custom list is written, joined with ":" through JoinWithIC, under
                    // the CalSettings section and PressureTransmitter key.
                    systemSetDAO.SetValue(
                        String.Empty,
                        "CalSettings",
                        "CustomAccuracyList",
                        "PressureTransmitter",
                        DataConverter.JoinWithIC((GlobalParam.Instance.PressureTransmitter.Accuracy as AccuracyGradesSetting).CustomAccuracyList.ToArray(), ":"));
                    // Save commits the value set above; without it the change stays in the DAO
                    // object only.
                    systemSetDAO.Save();
                }

                // RecordNoPrefix is prepended to the imported record number, and this prefixed
                // number is what ImportRecordNos later lists.
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + defaultData[TransmitterFieldId.TheRecordNumber];

                //证书号
                calibrationRecord.CalibrationInfo.CertificateNo = defaultData[TransmitterFieldId.CertificateNumber];

                // The interval defaults to 12 and is replaced only when the cycle field parses as
                // an integer, so a blank or non-numeric field keeps 12.
                calibrationRecord.CalibrationInfo.CalIntervalValue = 12;
                // Receives the parsed cycle; left unused when parsing fails.
                int iCycle;
                // int.TryParse never throws, so a bad cycle field never aborts the import.
                if (int.TryParse(defaultData[TransmitterFieldId.Cycle], out iCycle))
                {
                    // For example a cycle field of "24" sets the interval value to 24.
                    calibrationRecord.CalibrationInfo.CalIntervalValue = iCycle;
                }

                // Interval value and date type must both be set before the due date is computed
                // below, since that computation reads both.
                calibrationRecord.CalibrationInfo.CalIntervalDateType = 30;
                // The list of interval types is loaded before CalIntervalDateTypeObject is read
                // for the due date.
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is derived from the record's CalibrationDate, the interval value
                // and the date-type object chosen above.
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                //收发日期
                calibrationRecord.CalibrationInfo.ReceivedDate = DateTime.Parse(defaultData[TransmitterFieldId.CalibrationDate]);
                // The same received date is written to both the calibration info and the UUT info;
                // a bad date aborts the import through the outer catch.
                calibrationRecord.UUTInfo.ReceivedDate = DateTime.Parse(defaultData[TransmitterFieldId.CalibrationDate]);

                // Norms are copied only when the profile lists at least one; otherwise the norm
                // fields keep their previous values.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // The first norm in the profile becomes the record's norm code and name.
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    // Name of the same first norm.
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;

                    // A fresh list replaces any existing one, so it ends with exactly the
                    // profile's norms.
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    // Each norm is wrapped in a SerializableIndustryNorm in profile order.
                    foreach (IndustryNorm oIndustryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        // The wrapper is built from the norm object.
                        SerializableIndustryNorm item = new SerializableIndustryNorm(oIndustryNorm);
                        // Added in the order the profile yields them.
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(item);
                    }
                }

                // Only JJG-standard profiles change the business type and the JJG calibration
                // flag; others keep their existing values.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    // JJG profiles are recorded as verification business.
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                    // The flag simply mirrors GlobalParam's calibration mode.
                    if (GlobalParam.Instance.IsCalibrationMode)
                    {
                        // Calibration mode on.
                        calibrationRecord.JJGCalibrationMode = true;
                    }
                    else
                    {
                        // Calibration mode off.
                        calibrationRecord.JJGCalibrationMode = false;
                    }
                }

                #region 检定点设置

                // The profile takes the UUT range built earlier, so set points are interpreted in
                // that range.
                PressureCalibrationProfile tempProfile = new PressureCalibrationProfile()
                {
                        Range = (calibrationRecord.UUTInfo as PressureTransmitterInfo).Range,
                        IsTapping = true
                    };

                // Set points are read from slots 410 to 424 in order, at most fifteen of them.
                List<double> points = new List<double>();

                // These slots are exactly SETPOINT − 20 + index for index 0 to 14, which the
                // reading loops below also use for set points.
                for (int i = 410; i < 425; i++)
                {
                    // NaN is only the initial value; TryParse overwrites it.
                    double value = double.NaN;

                    // double.TryParse here uses the current culture, unlike the ICStringToDouble
                    // calls used elsewhere.
                    if (double.TryParse(defaultData[i], out value))
                        points.Add(value);
                    else
                    {
                        // Reading stops at the first unparseable slot, so for example values in
                        // 410 to 414 and a blank 415 give five points and later slots are ignored.
                        break;//第一个出错。后面肯定没有了。
                    }
                }

                // Points at zero or above count as positive set points; zero counts as positive.
                tempProfile.SetPointNumber = points.Where(t => t >= 0).Count();
                // Negative points are counted separately; for points −10, 0, 50, 100 this gives 3
                // positive and 1 negative.
                tempProfile.NegativeSetPointNumber = points.Where(t => t < 0).Count();
                // A new collection replaces any points the profile held.
                tempProfile.Points = new ObservableCollection<CalibrationPointInfo>();

                // Each parsed value becomes one profile point, in reading order.
                for (int i = 0; i < points.Count; i++)
                {
                    // Set points are rounded to 7 digits with RoundDouble45.
                    CalibrationPointInfo item = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(points[i], 7));

                    // Sequence numbers start at 1.
                    item.SequenceNumber = i + 1;

                    // Added in the same order as the points list.
                    tempProfile.Points.Add(item);
                }

                // int.Parse throws on a blank or non-numeric cycle count, aborting the import
                // through the outer catch.
                tempProfile.Cycles = int.Parse(defaultData[TransmitterFieldId.CycleCount]);

                #endregion

                // As-found and as-left data start from the same UUT info, profile and accuracy
                // settings.
                calibrationRecord.AsFoundData = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as PressureTransmitterInfo, tempProfile, GlobalParam.Instance.PressureTransmitter.Accuracy as AccuracyGradesSetting);
                // As-left data is built here even when it is later discarded outside calibration
                // mode.
                calibrationRecord.AsLeftData = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as PressureTransmitterInfo, tempProfile, GlobalParam.Instance.PressureTransmitter.Accuracy as AccuracyGradesSetting);

                //转换CST700S数据到 TestData

                var listAsFoundData = new ObservableCollection<PressureTransmitterSetPointData>();//转换缓存
                // Both buffers are recreated for every direction of every cycle below.
                var listAsLeftData = new ObservableCollection<PressureTransmitterSetPointData>();

                // All slot arithmetic below is relative to SETPOINT (430): set points at 410 +
                // index, reference EMF at 430 + index, UUT readings from 450 on.
                int dataIndexInDefaultData = TransmitterFieldId.SETPOINT;

                // Outer loop over cycles; the count is re-parsed on each test, with the same value
                // each time.
                for (int i = 0; i < int.Parse(defaultData[TransmitterFieldId.CycleCount]); i++)
                {
                    // j = 0 is the rising pass and j = 1 the falling pass.
                    for (int j = 0; j < 2; j++)//升降
                    {
                        // Fresh buffers per pass, so each pass appends only its own readings.
                        listAsFoundData = new ObservableCollection<PressureTransmitterSetPointData>();
                        // Fresh as-left buffer for this pass.
                        listAsLeftData = new ObservableCollection<PressureTransmitterSetPointData>();

                        // One entry per set point, in the order the points were read.
                        for (int k = 0; k < points.Count; k++)
                        {
                            // Each entry gets its own CalibrationPointInfo, shared by its as-found
                            // and as-left data.
                            CalibrationPointInfo pointInfo;
                            // Offset of this point's slot relative to the set-point block.
                            int index;
                            // Copy of the negative count used in the index formula below.
                            int negaiveSetPointNumber = tempProfile.NegativeSetPointNumber;
                            // The first NegativeSetPointNumber entries take the negative branch,
                            // which walks the slots in reverse.
                            if (k < tempProfile.NegativeSetPointNumber)
                            {
                                // Reversed slot: with 2 negative points, k = 0 reads offset 1 and
                                // k = 1 reads offset 0.
                                index = negaiveSetPointNumber - k - 1;
                                // A new point info per entry, so as-found and as-left share it but
                                // entries do not.
                                pointInfo = new CalibrationPointInfo();
                                // Point sequence number follows k.
                                pointInfo.SequenceNumber = k + 1;
                                // Unit is the UUT pressure unit.
                                pointInfo.Unit = defaultData[TransmitterFieldId.PressureUnit].ToString();

                                // Set point comes from slot 410 + index, e.g. index 1 reads slot
                                // 411.
                                pointInfo.SetPoint = DataConverter.ICStringToDouble(defaultData[dataIndexInDefaultData - 20 + index]);
                                // Rounded to 7 digits like the profile points.
                                pointInfo.SetPoint = DecimalDigitsRound.RoundDouble45(pointInfo.SetPoint, 7);

                                // Both set-point data objects share the same point info.
                                PressureTransmitterSetPointData pressureTransmitterSetPointDataFound = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, pointInfo);
                                // As-left data tied to the as-left test data.
                                PressureTransmitterSetPointData pressureTransmitterSetPointDataLeft = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, pointInfo);

                                // Rising pass: sequence numbers 1 to n in point order.
                                if (j == 0) //升压
                                {
                                    // k = 0 gets 1.
                                    pressureTransmitterSetPointDataFound.SequenceNumber = k + 1;
                                    // Same number for as-left.
                                    pressureTransmitterSetPointDataLeft.SequenceNumber = k + 1;
                                }
                                else //降压
                                {
                                    // Falling pass numbers run from 2n down: with n = 5 points, k
                                    // = 0 gets 10 and k = 4 gets 6.
                                    pressureTransmitterSetPointDataFound.SequenceNumber = 2 * points.Count - k;
                                    // Same number for as-left.
                                    pressureTransmitterSetPointDataLeft.SequenceNumber = 2 * points.Count - k;
                                }

                                // Cycles are numbered from 1.
                                pressureTransmitterSetPointDataFound.CycleIndex = i + 1;
                                // Point info assigned again as CalibrationPoint after
                                // construction.
                                pressureTransmitterSetPointDataFound.CalibrationPoint = pointInfo;

                                // As-left gets the same cycle index.
                                pressureTransmitterSetPointDataLeft.CycleIndex = i + 1;
                                // And the same point info.
                                pressureTransmitterSetPointDataLeft.CalibrationPoint = pointInfo;
                                //读数值
                                double tempData = double.NaN;
                                // The reference value is read from the set-point slot again, this
                                // time unrounded and with TryParse; a failed parse gives NaN.
                                if (double.TryParse(defaultData[dataIndexInDefaultData - 20 + index], out tempData))
                                {
                                    // Same reference for both data sets.
                                    pressureTransmitterSetPointDataFound.RefValue = tempData;
                                    // As-left copy.
                                    pressureTransmitterSetPointDataLeft.RefValue = tempData;
                                }
                                else
                                {
                                    // NaN marks an unreadable reference.
                                    pressureTransmitterSetPointDataFound.RefValue = double.NaN;
                                    // As-left NaN.
                                    pressureTransmitterSetPointDataLeft.RefValue = double.NaN;
                                }

                                // Reference EMF from slot 430 + index.
                                if (double.TryParse(defaultData[dataIndexInDefaultData + index], out tempData))
                                {
                                    // Same EMF for both.
                                    pressureTransmitterSetPointDataFound.RefEMF = tempData;
                                    // As-left copy.
                                    pressureTransmitterSetPointDataLeft.RefEMF = tempData;
                                }
                                else
                                {
                                    // NaN on failure.
                                    pressureTransmitterSetPointDataFound.RefEMF = double.NaN;
                                    // As-left NaN.
                                    pressureTransmitterSetPointDataLeft.RefEMF = double.NaN;
                                }

                                // UUT reading at 450 + index + 20·j + 40·i: each cycle has a
                                // 40-slot block split into rising then falling halves of 20; e.g.
                                // cycle i = 1, falling j = 1, index 3 reads slot 513.
                                if (double.TryParse(defaultData[dataIndexInDefaultData + index + 20 + j * 20 + i * 40], out tempData))
                                {
                                    // Same UUT reading for both data sets.
                                    pressureTransmitterSetPointDataFound.UUTValue = tempData;
                                    // As-left copy.
                                    pressureTransmitterSetPointDataLeft.UUTValue = tempData;
                                }
                                else
                                {
                                    // NaN on failure.
                                    pressureTransmitterSetPointDataFound.UUTValue = double.NaN;
                                    // As-left NaN.
                                    pressureTransmitterSetPointDataLeft.UUTValue = double.NaN;
                                }

                                // Entries are buffered in k order.
                                listAsFoundData.Add(pressureTransmitterSetPointDataFound);
                                // As-left buffer.
                                listAsLeftData.Add(pressureTransmitterSetPointDataLeft);
                                // Skips the positive-point code below for negative entries.
                                continue;
                            }

                            //正压
                            index = k;
                            // Positive points use index = k directly, so slots are read forward.
                            pointInfo = new CalibrationPointInfo();
                            // Point sequence number follows k.
                            pointInfo.SequenceNumber = k + 1;
                            // Unit is the UUT pressure unit.
                            pointInfo.Unit = defaultData[TransmitterFieldId.PressureUnit].ToString();

                            // Set point from slot 410 + k.
                            pointInfo.SetPoint = DataConverter.ICStringToDouble(defaultData[dataIndexInDefaultData - 20 + index]);
                            // Rounded to 7 digits.
                            pointInfo.SetPoint = DecimalDigitsRound.RoundDouble45(pointInfo.SetPoint, 7);

                            // As-found data with this point info.
                            PressureTransmitterSetPointData pressureTransmitterSetPointDataFound2 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, pointInfo);
                            // As-left data with the same point info.
                            PressureTransmitterSetPointData pressureTransmitterSetPointDataLeft2 = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, pointInfo);

                            // Same numbering as the negative branch: 1 to n rising.
                            if (j == 0) //升压
                            {
                                // k + 1.
                                pressureTransmitterSetPointDataFound2.SequenceNumber = k + 1;
                                // Same for as-left.
                                pressureTransmitterSetPointDataLeft2.SequenceNumber = k + 1;
                            }
                            else //降压
                            {
                                // 2n − k falling.
                                pressureTransmitterSetPointDataFound2.SequenceNumber = 2 * points.Count - k;
                                // Same for as-left.
                                pressureTransmitterSetPointDataLeft2.SequenceNumber = 2 * points.Count - k;
                            }

                            // Cycle numbered from 1.
                            pressureTransmitterSetPointDataFound2.CycleIndex = i + 1;
                            // Point info assigned.
                            pressureTransmitterSetPointDataFound2.CalibrationPoint = pointInfo;

                            // As-left cycle index.
                            pressureTransmitterSetPointDataLeft2.CycleIndex = i + 1;
                            // As-left point info.
                            pressureTransmitterSetPointDataLeft2.CalibrationPoint = pointInfo;

                            // NaN is the initial value before TryParse.
                            double tempData2 = double.NaN;
                            // Reference value from the set-point slot, unrounded; NaN if
                            // unparseable.
                            if (double.TryParse(defaultData[dataIndexInDefaultData - 20 + index], out tempData2))
                            {
                                // Same reference for both.
                                pressureTransmitterSetPointDataFound2.RefValue = tempData2;
                                // As-left copy.
                                pressureTransmitterSetPointDataLeft2.RefValue = tempData2;
                            }
                            else
                            {
                                // NaN on failure.
                                pressureTransmitterSetPointDataFound2.RefValue = double.NaN;
                                // As-left NaN.
                                pressureTransmitterSetPointDataLeft2.RefValue = double.NaN;
                            }

                            // Reference EMF from slot 430 + k.
                            if (double.TryParse(defaultData[dataIndexInDefaultData + index], out tempData2))
                            {
                                // Same EMF for both.
                                pressureTransmitterSetPointDataFound2.RefEMF = tempData2;
                                // As-left copy.
                                pressureTransmitterSetPointDataLeft2.RefEMF = tempData2;
                            }
                            else
                            {
                                // NaN on failure.
                                pressureTransmitterSetPointDataFound2.RefEMF = double.NaN;
                                // As-left NaN.
                                pressureTransmitterSetPointDataLeft2.RefEMF = double.NaN;
                            }

                            // UUT reading from the same cycle/direction block formula as the
                            // negative branch.
                            if (double.TryParse(defaultData[dataIndexInDefaultData + index + 20 + j * 20 + i * 40], out tempData2))
                            {
                                // Same reading for both.
                                pressureTransmitterSetPointDataFound2.UUTValue = tempData2;
                                // As-left copy.
                                pressureTransmitterSetPointDataLeft2.UUTValue = tempData2;
                            }
                            else
                            {
                                // NaN on failure.
                                pressureTransmitterSetPointDataFound2.UUTValue = double.NaN;
                                // As-left NaN.
                                pressureTransmitterSetPointDataLeft2.UUTValue = double.NaN;
                            }

                            // Buffered in k order.
                            listAsFoundData.Add(pressureTransmitterSetPointDataFound2);
                            // As-left buffer.
                            listAsLeftData.Add(pressureTransmitterSetPointDataLeft2);
                        }

                        // Symmetric division is set on the as-found profile after each pass.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                        // Rising entries are appended in point order.
                        if (j == 0)
                        {
                            // Appends index 0 upward, so sequence numbers 1 to n arrive in order.
                            for (int index = 0; index < listAsFoundData.Count; index++)
                            {
                                (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(listAsFoundData[index]);

                                // As-left data is filled only in calibration mode.
                                if (GlobalParam.Instance.IsCalibrationMode)
                                {
                                    (calibrationRecord.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(listAsLeftData[index]);
                                }
                            }
                        }
                        else
                        {
                            // Falling entries are appended in reverse, so with 5 points they
                            // arrive as sequence numbers 6, 7, 8, 9, 10.
                            for (int index = listAsFoundData.Count - 1; index > -1; index--)
                            {
                                (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(listAsFoundData[index]);

                                // As-left again only in calibration mode.
                                if (GlobalParam.Instance.IsCalibrationMode)
                                {
                                    (calibrationRecord.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(listAsLeftData[index]);
                                }
                            }
                        }
                    }
                }

                // Outside calibration mode the as-left data is dropped, so its block below is
                // skipped and the result comes from as-found data alone.
                if (!GlobalParam.Instance.IsCalibrationMode)
                {
                    // Null is what the AsLeftData check below tests for.
                    calibrationRecord.AsLeftData = null;
                }
                
                // Errors in conversion, status handling or calculation are only logged here; the
                // record is still saved with whatever was set before the failure.
                try
                {
                    // Status flags default to false and are read only when the matching item was
                    // found in the status field.
                    bool status1 = false;
                    // Number status flag.
                    bool status2 = false;
                    // Function status flag.
                    bool status3 = false;
                    // Mechanical function status flag.
                    bool status4 = false;
                    // Tightness status flag.
                    bool status5 = false;
                    // Insulation status flag.
                    bool status6 = false;
                    // Electric strength status flag.
                    bool status7 = false;

                    // Appearance covers four separate status fields.
                    if (bIsPassAppearanceCheck)
                    {
                        // Only the fail literal counts as failed; any other text, including blank,
                        // counts as pass.
                        if (defaultData[TransmitterFieldId.AppearanceStatus].Equals("不合格"))
                            status1 = false;
                        else
                            status1 = true;

                        // Same rule for the number status.
                        if (defaultData[TransmitterFieldId.NumberStatus].Equals("不合格"))
                            status2 = false;
                        else
                            status2 = true;

                        // Same rule for the function status.
                        if (defaultData[TransmitterFieldId.FunctionStatus].Equals("不合格"))
                            status3 = false;
                        else
                            status3 = true;

                        // Same rule for the mechanical function status.
                        if (defaultData[TransmitterFieldId.MechanicalFunctionStatus].Equals("不合格"))
                            status4 = false;
                        else
                            status4 = true;
                    }

                    // Tightness status read only when that item joined.
                    if (bIsPassTightnessItem)
                    {
                        // Fail literal means false, anything else true.
                        if (defaultData[TransmitterFieldId.Tightness].Equals("不合格"))
                            status5 = false;
                        else
                            status5 = true;
                    }

                    // Insulation status read only when insulation resistance joined.
                    if (bIsPassInsulationResistanceItem)
                    {
                        // Fail literal means false, anything else true.
                        if (defaultData[TransmitterFieldId.Insulation].Equals("不合格"))
                            status6 = false;
                        else
                            status6 = true;
                    }

                    // Electric strength read only when insulation strength joined.
                    if (bIsPassInsulationIntensityItem)
                    {
                        // Fail literal means false, anything else true.
                        if (defaultData[TransmitterFieldId.ElectricStrength].Equals("不合格"))
                            status7 = false;
                        else
                            status7 = true;
                    }


                    // Applies results to the as-found data and derives the record result from it.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        // The record's UUT info is attached before conversion.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;

                        // Receives the helper's out message, which is not inspected here.
                        string ret = string.Empty;
                        // The helper returns a new object that replaces AsFoundData; the
                        // JJG882_2004_TestData casts below assume that type, and if it is another
                        // type the as-cast yields null and the access throws into the catch below.
                        calibrationRecord.AsFoundData = TestDataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsFoundData, calibrationRecord.UUTConfiguration, out ret);

                        // The appearance result is set only when appearance joined.
                        if (bIsPassAppearanceCheck)
                        {
                            // Pass needs all four appearance statuses to pass; one failure gives
                            // UnPass.
                            if (status1 && status2 && status3 && status4)
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                        }
                        // Insulation resistance result set only when that item joined.
                        if (bIsPassInsulationResistanceItem)
                        {
                            // Pass or UnPass from status6.
                            if (status6)
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.UnPass;
                        }

                        // Static-pressure data is filled only when that item joined.
                        if (bIsPassStaticPressure)
                        {
                            // bool.TryParse leaves false for anything other than "true" or "false"
                            // in any casing, so an empty field takes the lower-value branch.
                            bool isRangeChange = false;
                            // The parse result is discarded; only the out value matters.
                            bool.TryParse(defaultData[TransmitterFieldId.IsStaticPressureRangeValueChange].ToString(), out isRangeChange);

                            // Range-value change fills both lower and upper values.
                            if (isRangeChange)
                            {
                                // A new data object replaces any existing static-pressure value.
                                StaticPressureSetPointData oStaticPressureData = new StaticPressureSetPointData();
                                // Type marks both limits as changed.
                                oStaticPressureData.StaticPressureValueChangeType = StaticPressureType.RangeValueChange;
                                // Each TryParse below leaves its field at its default when the
                                // slot does not parse.
                                double db = 0;
                                // Lower and upper values under atmosphere, then lower and upper
                                // values under static pressure, each from its own slot.
                                if (double.TryParse(defaultData[TransmitterFieldId.LowerStaticPressureRangeValue], out db)) oStaticPressureData.LowerUnderAtmosphereValue = db;
                                // Upper value under atmosphere.
                                if (double.TryParse(defaultData[TransmitterFieldId.UpperStaticPressureRangeValue], out db)) oStaticPressureData.UpperUnderAtmosphereValue = db;
                                // Lower value under static pressure.
                                if (double.TryParse(defaultData[TransmitterFieldId.LowerStaticPressureRangeValueInBar], out db)) oStaticPressureData.LowerUnderStaticPressure = db;
                                // Upper value under static pressure.
                                if (double.TryParse(defaultData[TransmitterFieldId.UpperStaticPressureRangeValueInBar], out db)) oStaticPressureData.UpperUnderStaticPressure = db;

                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).StaticPressureValue = oStaticPressureData;
                            }
                            else
                            {

                                // The lower-value-change case reads a separate pair of slots for
                                // its two values.
                                StaticPressureSetPointData oStaticPressureData = new StaticPressureSetPointData();
                                // Only lower values are filled for this type.
                                oStaticPressureData.StaticPressureValueChangeType = StaticPressureType.LowerValueChange;
                                // Unparseable slots leave fields at defaults.
                                double db = 0;
                                // Lower value under atmosphere from the alternate slot.
                                if (double.TryParse(defaultData[TransmitterFieldId.LowerStaticPressureRangeValue1], out db)) oStaticPressureData.LowerUnderAtmosphereValue = db;
                                // Lower value under static pressure from the alternate slot.
                                if (double.TryParse(defaultData[TransmitterFieldId.LowerStaticPressureRangeValueInBar1], out db)) oStaticPressureData.LowerUnderStaticPressure = db;

                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).StaticPressureValue = oStaticPressureData;
                            }

                            // Static pressure and its tolerance are set only when their slots
                            // parse.
                            double db2 = 0;
                            // The static pressure carries the UUT pressure unit.
                            if (double.TryParse(defaultData[TransmitterFieldId.StaticPressure], out db2)) (calibrationRecord.AsFoundData as JJG882_2004_TestData).StaticPressure = new Pressure(db2, defaultData[TransmitterFieldId.PressureUnit]);
                            // Tolerance stored as a plain number.
                            if (double.TryParse(defaultData[TransmitterFieldId.StaticPressureAccuracy], out db2)) (calibrationRecord.AsFoundData as JJG882_2004_TestData).ToleranceOfStaticPressure = db2;
                        }
                        (calibrationRecord.AsFoundData as JJG882_2004_TestData).Calculate();
                        // The record result comes from the calculated as-found data; an as-left
                        // result below overwrites it.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }

                    // Present only in calibration mode; it repeats the as-found steps on the
                    // as-left data.
                    if (calibrationRecord.AsLeftData != null)
                    {
                        // UUT info attached before conversion.
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        // Out message not inspected.
                        string ret = string.Empty;
                        // Replaces AsLeftData with the converted object.
                        calibrationRecord.AsLeftData = TestDataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsLeftData, calibrationRecord.UUTConfiguration, out ret);

                        // Appearance result only when appearance joined.
                        if (bIsPassAppearanceCheck)
                        {
                            // All four statuses must pass.
                            if (status1 && status2 && status3 && status4)
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                        }
                        // Insulation resistance result only when joined.
                        if (bIsPassInsulationResistanceItem)
                        {
                            // Pass or UnPass from status6.
                            if (status6)
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.UnPass;
                        }
                        // Static-pressure data only when joined.
                        if (bIsPassStaticPressure)
                        {
                            // Same parse rule as for as-found: only "true" selects the range-value
                            // branch.
                            bool isRangeChange = false;
                            // Only the out value is used.
                            bool.TryParse(defaultData[TransmitterFieldId.IsStaticPressureRangeValueChange].ToString(), out isRangeChange);

                            // Range-value change fills both limits.
                            if (isRangeChange)
                            {
                                // New data object for as-left.
                                StaticPressureSetPointData oStaticPressureData = new StaticPressureSetPointData();
                                // Both limits changed.
                                oStaticPressureData.StaticPressureValueChangeType = StaticPressureType.RangeValueChange;
                                // Unparseable slots leave defaults.
                                double db = 0;
                                // Lower value under atmosphere.
                                if (double.TryParse(defaultData[TransmitterFieldId.LowerStaticPressureRangeValue], out db)) oStaticPressureData.LowerUnderAtmosphereValue = db;
                                // Upper value under atmosphere.
                                if (double.TryParse(defaultData[TransmitterFieldId.UpperStaticPressureRangeValue], out db)) oStaticPressureData.UpperUnderAtmosphereValue = db;
                                // Lower value under static pressure.
                                if (double.TryParse(defaultData[TransmitterFieldId.LowerStaticPressureRangeValueInBar], out db)) oStaticPressureData.LowerUnderStaticPressure = db;
                                // Upper value under static pressure.
                                if (double.TryParse(defaultData[TransmitterFieldId.UpperStaticPressureRangeValueInBar], out db)) oStaticPressureData.UpperUnderStaticPressure = db;

                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).StaticPressureValue = oStaticPressureData;
                            }
                            else
                            {
                                // Lower-value change uses the alternate slots.
                                StaticPressureSetPointData oStaticPressureData = new StaticPressureSetPointData();
                                // Only lower values filled.
                                oStaticPressureData.StaticPressureValueChangeType = StaticPressureType.LowerValueChange;
                                // Unparseable slots leave defaults.
                                double db = 0;
                                // Lower value under atmosphere.
                                if (double.TryParse(defaultData[TransmitterFieldId.LowerStaticPressureRangeValue1], out db)) oStaticPressureData.LowerUnderAtmosphereValue = db;
                                // Lower value under static pressure.
                                if (double.TryParse(defaultData[TransmitterFieldId.LowerStaticPressureRangeValueInBar1], out db)) oStaticPressureData.LowerUnderStaticPressure = db;

                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).StaticPressureValue = oStaticPressureData;
                            }

                            // Static pressure and tolerance only when parseable.
                            double db2 = 0;
                            // Carries the UUT pressure unit.
                            if (double.TryParse(defaultData[TransmitterFieldId.StaticPressure], out db2)) (calibrationRecord.AsLeftData as JJG882_2004_TestData).StaticPressure = new Pressure(db2, defaultData[TransmitterFieldId.PressureUnit]);
                            // Tolerance as a plain number.
                            if (double.TryParse(defaultData[TransmitterFieldId.StaticPressureAccuracy], out db2)) (calibrationRecord.AsLeftData as JJG882_2004_TestData).ToleranceOfStaticPressure = db2;
                        }
                        (calibrationRecord.AsLeftData as JJG882_2004_TestData).Calculate();
                        // In calibration mode the as-left result overrides the as-found one.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // Logged only; execution continues to the save.
                    Cal2Logger.Instance.Exception(ex);
                }

                // The record is saved even when the block above logged an error.
                CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                // Each saved record adds its prefixed number in brackets followed by two spaces,
                // e.g. "[R001]  ".
                ImportRecordNos += String.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);

            }
            catch (Exception ex)
            {
                // The message is shown through DispatcherInvoke, and the save and the
                // ImportRecordNos entry are skipped for this record.
                DispatcherInvoke(new Action(() =>
                {
                    // The message names the raw record number from the table, without
                    // RecordNoPrefix.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), String.Format("{0} {1}", defaultData[TransmitterFieldId.TheRecordNumber], LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                }));
                // The exception is logged after the message is dispatched.
                Cal2Logger.Instance.Exception(ex);
            }
        }


        /// <summary>
        /// Integer keys into the imported SELVENO2000HashTable; each constant is one fixed slot
        /// read by ImportTransmitterTask.
        /// </summary>
        public class TransmitterFieldId
        {
            /// <summary>
            /// 记录编号
            /// </summary>
            public const int TheRecordNumber = 0x1;

            /// <summary>
            /// 证书编号
            /// </summary>
            public const int CertificateNumber = 0x2;

            /// <summary>
            /// 客户
            /// </summary>
            public const int Customer = 0x4;

            /// <summary>
            /// 工厂编号
            /// </summary>
            public const int UUTSerialID = 0x7;

            /// <summary>
            /// 型号
            /// </summary>
            public const int Model = 0x9;

            /// <summary>
            /// 测量不确定度
            /// </summary>
            public const int TATcRating = 0xb;

            /// <summary>
            /// 样机编号
            /// </summary>
            public const int SampleNo = 0xc;

            /// <summary>
            /// 制造厂
            /// </summary>
            public const int Manufacturer = 0x12;

            /// <summary>
            /// 出厂日期
            /// </summary>
            public const int ManufactureDate = 0x13;

            /// <summary>
            /// 下限
            /// </summary>
            public const int LowerRangeLimit = 0x14;

            /// <summary>
            /// 上限
            /// </summary>
            public const int UpperRangeLimit = 0x15;

            /// <summary>
            /// 压力单位
            /// </summary>
            public const int PressureUnit = 0x16;

            /// <summary>
            /// 分辨力
            /// </summary>
            public const int PressureResolution = 0x17;

            /// <summary>
            /// 工作介质
            /// </summary>
            public const int SensorMaterial = 0x5a;


            /// <summary>
            /// Slot whose text is searched for the linear keyword to choose the transfer function.
            /// </summary>
            public const int SensorType = 0xf;

            /// <summary>
            /// 输出信号
            /// </summary>
            public const int OutpuSignal = 0x1c;

            /// <summary>
            /// Slot rounded to 7 digits into the accuracy's FSPercent and checked against the
            /// configured grades.
            /// </summary>
            public const int MyAccuracy = 0xa;

            /// <summary>
            /// Slot holding the pipe-separated item statuses; a six-entry value is extended in
            /// place with a passing seventh entry.
            /// </summary>
            public const int MyUseless = 0x168;

            /// <summary>
            /// 检定周期
            /// </summary>
            public const int Cycle = 0x1a;

            /// <summary>
            /// 检定类型
            /// </summary>
            public const int ServiceCondition = 0x19;

            /// <summary>
            /// 输出类型
            /// </summary>
            public const int SensorStyle = 0x1e;

            /// <summary>
            /// 检定循环
            /// </summary>
            public const int CycleCount = 0x21;

            /// <summary>
            /// 收发日期
            /// </summary>
            public const int CalibrationDate = 0x2D;

            /// <summary>
            /// Appearance status; only the fail literal counts as failed.
            /// </summary>
            public const int AppearanceStatus = 0x41;
            /// <summary>
            /// Number status, part of the appearance check.
            /// </summary>
            public const int NumberStatus = 0x16B;
            /// <summary>
            /// Function status, part of the appearance check.
            /// </summary>
            public const int FunctionStatus = 0x16C;
            /// <summary>
            /// Mechanical function status, part of the appearance check.
            /// </summary>
            public const int MechanicalFunctionStatus = 0x16D;
            /// <summary>
            /// Tightness status, read only when tightness joined.
            /// </summary>
            public const int Tightness = 0x170;
            /// <summary>
            /// 绝缘状态
            /// </summary>
            public const int Insulation = 0x43;
            /// <summary>
            /// 电气强度
            /// </summary>
            public const int ElectricStrength = 0x44;

            /// <summary>
            /// Parsed with bool.TryParse; true selects the range-value-change static-pressure data.
            /// </summary>
            public const int IsStaticPressureRangeValueChange = 0x63;
            /// <summary>
            /// 下限值
            /// </summary>
            public const int LowerStaticPressureRangeValue = 0x28A;
            /// <summary>
            /// 下限值
            /// </summary>
            public const int LowerStaticPressureRangeValue1 = 0x28F;

            /// <summary>
            /// 下限静压
            /// </summary>
            public const int LowerStaticPressureRangeValueInBar = 0x294;

            /// <summary>
            /// 下限静压
            /// </summary>
            public const int LowerStaticPressureRangeValueInBar1 = 0x290;


            /// <summary>
            /// 上限值
            /// </summary>
            public const int UpperStaticPressureRangeValue = 0x28B;

            /// <summary>
            /// 上限静压
            /// </summary>
            public const int UpperStaticPressureRangeValueInBar = 0x295;


            /// <summary>
            /// 静压
            /// </summary>
            public const int StaticPressure = 0x68;

            /// <summary>
            /// 静压误差
            /// </summary>
            public const int StaticPressureAccuracy = 0x61;


            /// <summary>
            /// 设定点数据起始位置
            /// </summary>
            public const int SETPOINT = 430;
        }
    }
}
