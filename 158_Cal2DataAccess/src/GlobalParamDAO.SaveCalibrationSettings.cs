/*
 * Copies the calibration settings held on GlobalParam.Instance into one SystemSetDAO opened for
 * "CalSettings", with one SetValue call per setting, then calls Save once and returns true. Each
 * value goes under a key name plus a section. The section is "Global" for application-wide options
 * and a device-category name for each instrument group, so one key such as "SetPointNumber" holds
 * a separate value per category. Booleans become "1" or "0", enums become member names, and lists
 * become single strings. Most device groups are null-checked; a null group shows an information
 * box instead of being written, and the method moves on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.IntelligentRecognizer;

namespace Cal2.DataAccess
{
    public partial class GlobalParamDAO
    {
        /// <summary>
        /// 更改全局校准参数
        /// </summary>
        public static bool SaveCalibrationSettings()
        {

            // setDAO is the only writer used in this method. Every SetValue call, and the nested
            // SaveDigitalPressureGaugeStabilityProfile call, works on this instance, and Save is
            // called on it only after the last write. The constructor's first two arguments, ""
            // and "CalSettings", are repeated as the first two SetValue arguments on every line. A
            // new setting added here should use the same pair so it is written alongside the
            // others. The third argument is the key and the fourth is the section.
            SystemSetDAO setDAO = new SystemSetDAO("", "CalSettings");

            //更新校准设置参数
            setDAO.SetValue("", "CalSettings", "IsPreviewCalibrationDataFirst", "Global", GlobalParam.Instance.IsPreviewCalibrationDataFirst ? "1" : "0");
            // Each boolean flag is turned into text with a conditional expression, so true is
            // stored as "1" and false as "0". The same encoding is used for every flag in this
            // method, including the per-device and per-numbering flags further down. Any new flag
            // should follow it so the stored values stay uniform.
            setDAO.SetValue("", "CalSettings", "IsOneWayCalRoundTrip", "Global", GlobalParam.Instance.IsOneWayCalRoundTrip ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "IsShowErrorLineDataLable", "Global", GlobalParam.Instance.IsShowErrorLineDataLable ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "IsEnableNewUncertaintySystem", "Global", GlobalParam.Instance.IsEnableNewUncertaintySystem ? "1" : "0");
            // Key names do not have to match property names. IsRecordSystemLog is stored under
            // "IsRecord", and on the next line IsAutoCleanSystemLog is stored under "IsAutoClean".
            // Renaming a property changes nothing that is written. Changing the key string makes
            // this method write a different key and stop writing the old one.
            setDAO.SetValue("", "CalSettings", "IsRecord", "Global", GlobalParam.Instance.IsRecordSystemLog ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "IsAutoClean", "Global", GlobalParam.Instance.IsAutoCleanSystemLog ? "1" : "0");
            // AutoCleanInternal is converted with its own ToString, so the stored text is whatever
            // that type's ToString produces. The auto-clean interval and its unit on the next line
            // are saved as two separate keys.
            setDAO.SetValue("", "CalSettings", "AutoCleanInternal", "Global", GlobalParam.Instance.AutoCleanInternal.ToString());
            // Only the ID of AutoCleanDateType is stored, not the object itself. The .ID read has
            // no guard, so AutoCleanDateType must be non-null whenever this method runs.
            setDAO.SetValue("", "CalSettings", "AutoCleanDateType", "Global", GlobalParam.Instance.AutoCleanDateType.ID.ToString());

            // The protection flag and the password on the next line are written as a pair under
            // "Global". The flag is encoded as "1"/"0", while the password string is passed
            // through exactly as held on GlobalParam, with no conversion.
            setDAO.SetValue("", "CalSettings", "IsSystemLogProtectEnabled", "Global", GlobalParam.Instance.IsSystemLogProtectEnabled ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "SystemLogProtectPassWord", "Global", GlobalParam.Instance.SystemLogProtectPassWord);

            // The default pressure unit is persisted by its Name, so the name text is what
            // identifies the unit in storage. DefaultPressureUnit is dereferenced without a check
            // and must be non-null here.
            setDAO.SetValue("", "CalSettings", "DefaultPressureUnit", "Global", GlobalParam.Instance.DefaultPressureUnit.Name);

            // The six numbering settings are gathered into a local list only so that one loop can
            // write the same six fields for each of them. The list order is the write order. A
            // null property still becomes a null entry in the list and is dealt with inside the
            // loop rather than being skipped here.
            var NumberSettings = new List<NumberSetting>()
            {
                GlobalParam.Instance.ConsignationNoSetting,
                GlobalParam.Instance.FactoryNoSetting,
                GlobalParam.Instance.SampleNoSetting,
                GlobalParam.Instance.ReserveNoOneSetting,
                GlobalParam.Instance.ReserveNoTwoSetting,
                GlobalParam.Instance.DUTNoSetting
            };

            // Each iteration either writes all six keys for one numbering setting or, for a null
            // entry, writes nothing and shows a message. In either case the loop continues with
            // the next entry.
            foreach (var item in NumberSettings)
            {
                // A null entry does not stop the loop or the method. The else branch shows a
                // message and the remaining entries are still written. With two null entries the
                // message appears twice, once per entry.
                if (item != null)
                {
                    // Each key is built by prefixing the entry's DBName, so all six numbering
                    // settings sit side by side in the "Global" section. For example, a DBName of
                    // "Abc" produces the keys "AbcIsUsing", "AbcIsNecessary", "AbcIsRename",
                    // "AbcRename", "AbcIsMajor" and "AbcIsUnique". DBName therefore has to be
                    // distinct per entry for the six settings to land under different keys.
                    setDAO.SetValue("", "CalSettings", item.DBName + "IsUsing", "Global", item.IsUsing ? "1" : "0");
                    setDAO.SetValue("", "CalSettings", item.DBName + "IsNecessary", "Global", item.IsNecessary ? "1" : "0");
                    setDAO.SetValue("", "CalSettings", item.DBName + "IsRename", "Global", item.IsRename ? "1" : "0");
                    // Rename is the one non-boolean field in this group. It is passed as the raw
                    // string rather than encoded as "1"/"0", so any text it holds is stored
                    // unchanged.
                    setDAO.SetValue("", "CalSettings", item.DBName + "Rename", "Global", item.Rename);
                    setDAO.SetValue("", "CalSettings", item.DBName + "IsMajor", "Global", item.IsMajor ? "1" : "0");
                    setDAO.SetValue("", "CalSettings", item.DBName + "IsUnique", "Global", item.IsUnique ? "1" : "0");
                }
                else
                {
                    // Both the title and the text are looked up by key through
                    // LanguageHelper.Instance.GetString before being passed to
                    // ACalMessageBox.ShowInfo. The message is raised from inside the loop, so it
                    // fires once for each null entry.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NUMBERSAVEFAILED"));
                }
            }
            // From here each device category is written in its own block, and the category name is
            // passed as the section argument. With this guard, a null DialPressureGauge writes
            // nothing for that category and shows an information box instead. Nested members read
            // inside the block, such as Accuracy and RecognizerEstimatedAccuracy, are dereferenced
            // with no further checks. They must therefore be set whenever the gauge itself is
            // non-null.
            if (GlobalParam.Instance.DialPressureGauge != null)
            {
                setDAO.SetValue("", "CalSettings", "SetPointNumber",
                                "DialPressureGauge", GlobalParam.Instance.DialPressureGauge.SetPointNumber.ToString());
                setDAO.SetValue("", "CalSettings", "WordsOfCertificate", "DialPressureGauge",
                                GlobalParam.Instance.DialPressureGauge.WordsOfCertificate);
                // CustomAccuracyList is copied to an array and passed to JoinWithIC with ":" as
                // the argument. The whole list is therefore stored as one string value under a
                // single key rather than one key per entry. The same pattern is used for every
                // CustomAccuracyList written in this method.
                setDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge",
                                (GlobalParam.Instance.DialPressureGauge.Accuracy).CustomAccuracyList.ToArray().
                                JoinWithIC(":"));
                // DefaultAccuracy is converted with plain ToString. The estimated-accuracy doubles
                // below go through DoubleToICString instead. When editing, keep each key on the
                // conversion it already uses, so that the stored text format for that key does not
                // change.
                setDAO.SetValue("", "CalSettings", "DefaultAccuracy", "DialPressureGauge",
                                GlobalParam.Instance.DialPressureGauge.Accuracy.DefaultAccuracy.ToString());
                setDAO.SetValue("", "CalSettings", "EstimatedAccuracy", "DialPressureGauge",
                                GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy.DoubleToICString());
                // The recognizer estimate is split across two keys, an enabled flag and the
                // accuracy value on the next line. The value is written even when the flag is "0",
                // so turning the flag off does not discard the stored number.
                setDAO.SetValue("", "CalSettings", "RecognizerEstimatedAccuracyEnabled", "DialPressureGauge",
                                GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.IsEnabled ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "RecognizerEstimatedAccuracy", "DialPressureGauge",
                                GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy.DoubleToICString());
                // Enum.GetName stores the member's name, not its numeric value. Renumbering
                // CalculationMethod members therefore leaves stored names unchanged, but renaming
                // a member changes the text written. For a value that is not a defined member,
                // Enum.GetName returns null, and null is then what is passed to SetValue.
                setDAO.SetValue("", "CalSettings", "CalculationMethod", "DialPressureGauge",
                                Enum.GetName(typeof(CalculationMethod), GlobalParam.Instance.DialPressureGauge.CalculationMethod));
                setDAO.SetValue("", "CalSettings", "CalculationMethodAboutNotTappedValue", "DialPressureGauge",
                            Enum.GetName(typeof(CalculationMethodAboutNotTappedReadingError), GlobalParam.Instance.DialPressureGauge.CalculationMethodAboutNotTappedValue));
                // The rounding-mode ID is passed as-is, without a ToString call. The same is done
                // for the global SetPointDecimalDigitsRoundingOffMode and
                // SetIndicationErrorNumericalSymbolType near the end.
                setDAO.SetValue("", "CalSettings", "ToleranceDecimalDigitsRoundingOffMode", "DialPressureGauge",
                                GlobalParam.Instance.DialPressureGauge.ToleranceDecimalDigitsRoundingOffMode.ID);
                setDAO.SetValue("", "CalSettings", "EnableScaleMultiplier",
                                "DialPressureGauge", GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier ? "1" : "0");

                // The key "ReferenceValueRoundMehtod" is spelled this way in every device section
                // of this method. Writing it with different spelling would create a separate key
                // instead of updating this one.
                setDAO.SetValue("", "CalSettings", "ReferenceValueRoundMehtod",
                                "DialPressureGauge",
                                 Enum.GetName(typeof(ReferenceValueRoundingMethod),
                                 GlobalParam.Instance.DialPressureGauge.ReferenceValueRoundMehtod));
                setDAO.SetValue("", "CalSettings", "ZeroPointDisplayAsText", "DialPressureGauge",
                                GlobalParam.Instance.DialPressureGauge.ZeroPointDisplayAsText ? "1" : "0");
                // The four zero-point remarks are stored exactly as held on the gauge: with and
                // without pin, each in a pass and a fail variant. Unlike the vacuum remarks
                // further down, they are not passed through any default-substitution helper, so an
                // empty remark is stored empty.
                setDAO.SetValue("", "CalSettings", "HasShotpinZeroPointPassRemark", "DialPressureGauge",
                                GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointPassRemark);
                setDAO.SetValue("", "CalSettings", "HasShotpinZeroPointFailRemark", "DialPressureGauge",
                                GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointFailRemark);
                setDAO.SetValue("", "CalSettings", "NoShotpinZeroPointPassRemark", "DialPressureGauge",
                                GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointPassRemark);
                setDAO.SetValue("", "CalSettings", "NoShotpinZeroPointFailRemark", "DialPressureGauge",
                                GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointFailRemark);
                // The vacuum direction check is saved as one flag plus two numbers and two
                // remarks. The flag is written independently of the others, so the threshold, the
                // control pressure and the remarks are still stored when the check is disabled.
                setDAO.SetValue("", "CalSettings", "IsEnableVacuumDirectionCheck", "DialPressureGauge",
                                GlobalParam.Instance.DialPressureGauge.IsEnableVacuumDirectionCheck ? "1" : "0");
                // The threshold is first passed through
                // NormalizeVacuumDirectionCheckPositiveUpperLimitThreshold. Only the returned
                // double is converted with DoubleToICString and stored, so the persisted value can
                // differ from the property. The property itself is not reassigned here and keeps
                // its original value in memory.
                setDAO.SetValue("", "CalSettings", "VacuumDirectionCheckPositiveUpperLimitThreshold", "DialPressureGauge",
                                NormalizeVacuumDirectionCheckPositiveUpperLimitThreshold(GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckPositiveUpperLimitThreshold).DoubleToICString());
                // The control pressure follows the same pattern as the threshold.
                // NormalizeVacuumDirectionCheckControlPressure produces the value that is stored,
                // and DialPressureGauge.VacuumDirectionCheckControlPressure is left as it was.
                setDAO.SetValue("", "CalSettings", "VacuumDirectionCheckControlPressure", "DialPressureGauge",
                                NormalizeVacuumDirectionCheckControlPressure(GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckControlPressure).DoubleToICString());
                // The pass remark is passed, together with a language key, to
                // GetDefaultTextIfNullOrWhiteSpace, and that call's return value is what gets
                // stored. The fail remark below is handled the same way with its own key. The
                // properties on DialPressureGauge are not modified.
                setDAO.SetValue("", "CalSettings", "VacuumDirectionCheckPassRemark", "DialPressureGauge",
                                GetDefaultTextIfNullOrWhiteSpace(GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckPassRemark, "LANG_MODULE_DATACENTER_POINTTOWARDSVACUUM"));
                setDAO.SetValue("", "CalSettings", "VacuumDirectionCheckFailRemark", "DialPressureGauge",
                                GetDefaultTextIfNullOrWhiteSpace(GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckFailRemark, "LANG_MODULE_DATACENTER_NOTPOINTTOWARDSVACUUM"));
            }
            else
            {
                // Here the title and message are language key strings passed straight to ShowInfo.
                // This branch writes no "DialPressureGauge" key at all, and execution continues
                // with the next device group.
                ACalMessageBox.ShowInfo("LANG_MESSAGE_INFORMATION", "LANG_MESSAGE_DIAL_PRESSURE_GAUGE_INFORMATION_NOT_SAVE");
            }
            // This precision gauge block has the same guard pattern. A null group shows its own
            // message and writes nothing under "PrecisionPressureGauge".
            if (GlobalParam.Instance.PrecisionPressureGauge != null)
            {
                setDAO.SetValue("", "CalSettings", "SetPointNumber",
                                "PrecisionPressureGauge", GlobalParam.Instance.PrecisionPressureGauge.SetPointNumber.ToString());
                setDAO.SetValue("", "CalSettings", "WordsOfCertificate",
                                "PrecisionPressureGauge",
                                GlobalParam.Instance.PrecisionPressureGauge.WordsOfCertificate);
                setDAO.SetValue("", "CalSettings", "CustomAccuracyList",
                                "PrecisionPressureGauge",
                                (GlobalParam.Instance.PrecisionPressureGauge.Accuracy).CustomAccuracyList.ToArray().
                                JoinWithIC(":"));
                // This category keeps a second accuracy set, Accuracy_300, which is written under
                // keys carrying a "_300" suffix next to the plain CustomAccuracyList and
                // DefaultAccuracy keys. Both Accuracy and Accuracy_300 are dereferenced without
                // checks and must be non-null whenever the gauge is.
                setDAO.SetValue("", "CalSettings", "CustomAccuracyList_300",
                                "PrecisionPressureGauge", GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.
                                CustomAccuracyList.ToArray().JoinWithIC(":"));
                setDAO.SetValue("", "CalSettings", "DefaultAccuracy",
                                "PrecisionPressureGauge",
                                GlobalParam.Instance.PrecisionPressureGauge.Accuracy.DefaultAccuracy.ToString());
                setDAO.SetValue("", "CalSettings", "DefaultAccuracy_300", "PrecisionPressureGauge",
                                GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.DefaultAccuracy.ToString());
                setDAO.SetValue("", "CalSettings", "EstimatedAccuracy",
                                "PrecisionPressureGauge",
                                GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy.DoubleToICString());
                setDAO.SetValue("", "CalSettings", "CalculationMethod",
                                "PrecisionPressureGauge",
                                Enum.GetName(typeof(CalculationMethod), GlobalParam.Instance.PrecisionPressureGauge.CalculationMethod));
                setDAO.SetValue("", "CalSettings", "CalculationMethodAboutNotTappedValue", "PrecisionPressureGauge",
                            Enum.GetName(typeof(CalculationMethodAboutNotTappedReadingError), GlobalParam.Instance.PrecisionPressureGauge.CalculationMethodAboutNotTappedValue));
                // The recognizer flag and value pair is written here after the calculation
                // methods, whereas the dial gauge writes it before them. The order of SetValue
                // calls within a section does not change which key receives which value.
                setDAO.SetValue("", "CalSettings", "RecognizerEstimatedAccuracyEnabled", "PrecisionPressureGauge",
                                GlobalParam.Instance.PrecisionPressureGauge.RecognizerEstimatedAccuracy.IsEnabled ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "RecognizerEstimatedAccuracy", "PrecisionPressureGauge",
                                GlobalParam.Instance.PrecisionPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy.DoubleToICString());
                setDAO.SetValue("", "CalSettings", "ReferenceValueRoundMehtod",
                                "PrecisionPressureGauge",
                                 Enum.GetName(typeof(ReferenceValueRoundingMethod),
                                 GlobalParam.Instance.PrecisionPressureGauge.ReferenceValueRoundMehtod));
            }
            else
            {
                ACalMessageBox.ShowInfo("LANG_MESSAGE_INFORMATION", "LANG_MESSAGE_PRECISE_DIAL_PRESSURE_GAUGE_INFORMATION_NOT_SAVE");
            }
            // Section names do not always match property names: PressureTransmitter is stored
            // under "TransmitterPressureGauge". This group stores two set-point counts keyed by
            // accuracy class, and it writes no DefaultAccuracy or EstimatedAccuracy.
            if (GlobalParam.Instance.PressureTransmitter != null)
            {
                setDAO.SetValue("", "CalSettings", "ZeroPointOneAccuracySetPointNumber",
                               "TransmitterPressureGauge", GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber.ToString());
                setDAO.SetValue("", "CalSettings", "ZeroPointTwoAccuracySetPointNumber",
                                "TransmitterPressureGauge", GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber.ToString());
                setDAO.SetValue("", "CalSettings", "WordsOfCertificate",
                                "TransmitterPressureGauge",
                                GlobalParam.Instance.PressureTransmitter.WordsOfCertificate);
                setDAO.SetValue("", "CalSettings", "CustomAccuracyList",
                                "TransmitterPressureGauge",
                                (GlobalParam.Instance.PressureTransmitter.Accuracy).CustomAccuracyList.ToArray().
                                JoinWithIC(":"));
                setDAO.SetValue("", "CalSettings", "CalculationMethod",
                                "TransmitterPressureGauge",
                                Enum.GetName(typeof(CalculationMethod), GlobalParam.Instance.PressureTransmitter.CalculationMethod));
                setDAO.SetValue("", "CalSettings", "ReferenceValueRoundMehtod",
                                "TransmitterPressureGauge",
                                 Enum.GetName(typeof(ReferenceValueRoundingMethod),
                                 GlobalParam.Instance.PressureTransmitter.ReferenceValueRoundMehtod));
            }
            else
            {
                ACalMessageBox.ShowInfo("LANG_MESSAGE_INFORMATION", "LANG_MESSAGE_PRESSURE_TRANSMITTER_INFORMATION_NOT_SAVE");
            }
            // The digital pressure gauge, pressure switch, pressure sensor and pressure controller
            // groups are written with no null guard and have no information-box path. Each of
            // these four GlobalParam members must be non-null whenever this method is called.
            setDAO.SetValue("", "CalSettings", "ZeroPointZeroFiveAccuracySetPointNumber",
                            "DigitalPressureGauge",
                            GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber.ToString());
            setDAO.SetValue("", "CalSettings", "ZeroPointOneAccuracySetPointNumber",
                            "DigitalPressureGauge",
                            GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracySetPointNumber.ToString());
            setDAO.SetValue("", "CalSettings", "WordsOfCertificate", "DigitalPressureGauge",
                            GlobalParam.Instance.DigitalPressureGauge.WordsOfCertificate);
            setDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DigitalPressureGauge",
                            (GlobalParam.Instance.DigitalPressureGauge.Accuracy).CustomAccuracyList.ToArray().
                            JoinWithIC(":"));
            setDAO.SetValue("", "CalSettings", "CalculationMethod", "DigitalPressureGauge",
                           Enum.GetName(typeof(CalculationMethod), GlobalParam.Instance.DigitalPressureGauge.CalculationMethod));
            // The key "DigitalZeroPointZeroFiveAccuracyCycles" carries a "Digital" prefix that the
            // property lacks. The "ZeroPointOneAccuracyCycles" key two lines below does not have
            // the prefix, and the PressureScanner section stores the same-named property under the
            // unprefixed key.
            setDAO.SetValue("", "CalSettings", "DigitalZeroPointZeroFiveAccuracyCycles", "DigitalPressureGauge",
                            GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracyCycles.ToString());
            setDAO.SetValue("", "CalSettings", "ZeroPointOneAccuracyCycles",
                            "DigitalPressureGauge",
                            GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracyCycles.ToString());
            // The barometer calibration-and-adjustment option is one more "1"/"0" flag in the
            // "DigitalPressureGauge" section. Its key keeps the "Digital" prefix exactly as the
            // property name does.
            setDAO.SetValue("", "CalSettings", "DigitalEnableBarometerCalibrationAndAdjustment",
                            "DigitalPressureGauge", GlobalParam.Instance.DigitalPressureGauge.DigitalEnableBarometerCalibrationAndAdjustment ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "ReferenceValueRoundMehtod",
                            "DigitalPressureGauge",
                                 Enum.GetName(typeof(ReferenceValueRoundingMethod),
                                 GlobalParam.Instance.DigitalPressureGauge.ReferenceValueRoundMehtod));
            // The helper receives the same setDAO, so whatever it writes goes to the instance that
            // Save is called on at the end. Any call that shares setDAO must come before that
            // final Save for its writes to be included.
            SaveDigitalPressureGaugeStabilityProfile(setDAO);
            // The pressure switch is stored under the section "SwitchPressureGauge". Besides
            // certificate text, its accuracy list and rounding method, it has two behaviour flags,
            // and it writes no set-point count and no calculation method.
            setDAO.SetValue("", "CalSettings", "WordsOfCertificate",
                            "SwitchPressureGauge",
                            GlobalParam.Instance.PressureSwitch.WordsOfCertificate);
            setDAO.SetValue("", "CalSettings", "CustomAccuracyList",
                            "SwitchPressureGauge",
                            (GlobalParam.Instance.PressureSwitch.Accuracy).CustomAccuracyList.ToArray().
                                JoinWithIC(":"));
            setDAO.SetValue("", "CalSettings", "IsControlWorkPressure", "SwitchPressureGauge",
                            GlobalParam.Instance.PressureSwitch.IsControlWorkPressure ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "IsOnlyShowOriginalData", "SwitchPressureGauge",
                            GlobalParam.Instance.PressureSwitch.IsOnlyShowOriginalData ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "ReferenceValueRoundMehtod",
                            "SwitchPressureGauge",
                            Enum.GetName(typeof(ReferenceValueRoundingMethod),
                                         GlobalParam.Instance.PressureSwitch.ReferenceValueRoundMehtod));
            // The pressure sensor section mirrors the digital gauge's set-point counts for the two
            // accuracy classes. It writes no calculation method and no cycle counts.
            setDAO.SetValue("", "CalSettings", "WordsOfCertificate", "PressureSensor",
                          GlobalParam.Instance.PressureSensor.WordsOfCertificate);
            setDAO.SetValue("", "CalSettings", "ZeroPointZeroFiveAccuracySetPointNumber",
                            "PressureSensor", GlobalParam.Instance.PressureSensor.ZeroPointZeroFiveAccuracySetPointNumber.ToString());
            setDAO.SetValue("", "CalSettings", "ZeroPointOneAccuracySetPointNumber",
                            "PressureSensor",
                            GlobalParam.Instance.PressureSensor.ZeroPointOneAccuracySetPointNumber.ToString());
            setDAO.SetValue("", "CalSettings", "CustomAccuracyList",
                            "PressureSensor",
                            (GlobalParam.Instance.PressureSensor.Accuracy).CustomAccuracyList.ToArray().
                                JoinWithIC(":"));
            setDAO.SetValue("", "CalSettings", "ReferenceValueRoundMehtod",
                            "PressureSensor",
                                 Enum.GetName(typeof(ReferenceValueRoundingMethod),
                                 GlobalParam.Instance.PressureSensor.ReferenceValueRoundMehtod));
            // The pressure controller section carries the same set-point keys as the sensor
            // section, plus a CalculationMethod stored by enum member name.
            setDAO.SetValue("", "CalSettings", "WordsOfCertificate", "PressureController",
                            GlobalParam.Instance.PressureController.WordsOfCertificate);
            setDAO.SetValue("", "CalSettings", "ZeroPointZeroFiveAccuracySetPointNumber",
                            "PressureController", GlobalParam.Instance.PressureController.ZeroPointZeroFiveAccuracySetPointNumber.ToString());
            setDAO.SetValue("", "CalSettings", "ZeroPointOneAccuracySetPointNumber",
                            "PressureController",
                            GlobalParam.Instance.PressureController.ZeroPointOneAccuracySetPointNumber.ToString());
            setDAO.SetValue("", "CalSettings", "CustomAccuracyList",
                            "PressureController",
                            (GlobalParam.Instance.PressureController.Accuracy).CustomAccuracyList.ToArray().
                                JoinWithIC(":"));
            setDAO.SetValue("", "CalSettings", "CalculationMethod", "PressureController",
                           Enum.GetName(typeof(CalculationMethod), GlobalParam.Instance.PressureController.CalculationMethod));
            setDAO.SetValue("", "CalSettings", "ReferenceValueRoundMehtod",
                            "PressureController",
                                 Enum.GetName(typeof(ReferenceValueRoundingMethod),
                                 GlobalParam.Instance.PressureController.ReferenceValueRoundMehtod));

            // The sphygmomanometer block is guarded. A null group shows its information box, and
            // none of these six keys is written under "Sphygmomanometer" in that case.
            if (GlobalParam.Instance.Sphygmomanometer != null)
            {
                setDAO.SetValue("", "CalSettings", "SetPointNumber", "Sphygmomanometer", GlobalParam.Instance.Sphygmomanometer.SetPointNumber.ToString());
                setDAO.SetValue("", "CalSettings", "WordsOfCertificate", "Sphygmomanometer",
                                GlobalParam.Instance.Sphygmomanometer.WordsOfCertificate);
                setDAO.SetValue("", "CalSettings", "CustomAccuracyList", "Sphygmomanometer",
                                (GlobalParam.Instance.Sphygmomanometer.Accuracy).CustomAccuracyList.ToArray().
                                    JoinWithIC(":"));
                setDAO.SetValue("", "CalSettings", "EstimatedAccuracy", "Sphygmomanometer",
                                GlobalParam.Instance.Sphygmomanometer.DefaultEstimatedAccuracy.DoubleToICString());
                setDAO.SetValue("", "CalSettings", "CalculationMethod", "Sphygmomanometer",
                                Enum.GetName(typeof(CalculationMethod), GlobalParam.Instance.Sphygmomanometer.CalculationMethod));
                setDAO.SetValue("", "CalSettings", "ReferenceValueRoundMehtod",
                                "Sphygmomanometer",
                                 Enum.GetName(typeof(ReferenceValueRoundingMethod),
                                 GlobalParam.Instance.Sphygmomanometer.ReferenceValueRoundMehtod));
            }
            else
            {
                ACalMessageBox.ShowInfo("LANG_MESSAGE_INFORMATION", "LANG_MESSAGE_SPHYGMOMANOMETER_INFORMATION_NOT_SAVE");
            }
            // The pressure regulator block writes one set-point count, one accuracy list and one
            // estimated accuracy, plus two enum names stored through Enum.GetName.
            if (GlobalParam.Instance.PressureRegulator != null)
            {
                setDAO.SetValue("", "CalSettings", "SetPointNumber", "PressureRegulator", GlobalParam.Instance.PressureRegulator.SetPointNumber.ToString());
                setDAO.SetValue("", "CalSettings", "WordsOfCertificate", "PressureRegulator",
                                GlobalParam.Instance.PressureRegulator.WordsOfCertificate);
                setDAO.SetValue("", "CalSettings", "CustomAccuracyList", "PressureRegulator",
                                (GlobalParam.Instance.PressureRegulator.Accuracy).CustomAccuracyList.ToArray().
                                    JoinWithIC(":"));
                setDAO.SetValue("", "CalSettings", "EstimatedAccuracy", "PressureRegulator",
                                GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy.DoubleToICString());
                setDAO.SetValue("", "CalSettings", "CalculationMethod", "PressureRegulator",
                                Enum.GetName(typeof(CalculationMethod), GlobalParam.Instance.PressureRegulator.CalculationMethod));
                setDAO.SetValue("", "CalSettings", "CalculationMethodAboutNotTappedValue", "PressureRegulator",
                            Enum.GetName(typeof(CalculationMethodAboutNotTappedReadingError), GlobalParam.Instance.PressureRegulator.CalculationMethodAboutNotTappedValue));
                setDAO.SetValue("", "CalSettings", "ReferenceValueRoundMehtod",
                                "PressureRegulator",
                                 Enum.GetName(typeof(ReferenceValueRoundingMethod),
                                 GlobalParam.Instance.PressureRegulator.ReferenceValueRoundMehtod));
            }
            else
            {
                ACalMessageBox.ShowInfo("LANG_MESSAGE_INFORMATION", "LANG_MESSAGE_PRESSUREREGULATOR_INFORMATION_NOT_SAVE");
            }
            // The regulator-with-flowmeter category keeps two parallel sets of values, one for
            // pressure and one for the flowmeter. Each pair gets distinct keys, for example
            // "SetPointNumber" and "SetPointNumberFlowmeter", or "CustomAccuracyList" and
            // "CustomAccuracyListFlowmeter".
            if (GlobalParam.Instance.PressureRegulatorWithFlowmeter != null)
            {
                setDAO.SetValue("", "CalSettings", "EstimatedAccuracy", "PressureRegulatorWithFlowmeter",
                                GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy.DoubleToICString());
                // The flowmeter's estimated accuracy comes from DefaultFlowmeterEstimatedAccuracy
                // and is stored under its own key. The pressure estimate on the line above stays
                // separate from it.
                setDAO.SetValue("", "CalSettings", "FlowmeterEstimatedAccuracy", "PressureRegulatorWithFlowmeter",
                                GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultFlowmeterEstimatedAccuracy.DoubleToICString());
                setDAO.SetValue("", "CalSettings", "SetPointNumber", "PressureRegulatorWithFlowmeter", GlobalParam.Instance.PressureRegulatorWithFlowmeter.SetPointNumber.ToString());
                setDAO.SetValue("", "CalSettings", "SetPointNumberFlowmeter", "PressureRegulatorWithFlowmeter", GlobalParam.Instance.PressureRegulatorWithFlowmeter.SetPointNumberFlowmeter.ToString());
                setDAO.SetValue("", "CalSettings", "WordsOfCertificate", "PressureRegulatorWithFlowmeter",
                                GlobalParam.Instance.PressureRegulatorWithFlowmeter.WordsOfCertificate);
                setDAO.SetValue("", "CalSettings", "CustomAccuracyList", "PressureRegulatorWithFlowmeter",
                                (GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy).CustomAccuracyList.ToArray().
                                    JoinWithIC(":"));
                // AccuracyFlowmeter is an accuracy object separate from Accuracy. Its list is
                // joined the same way as Accuracy's but stored under
                // "CustomAccuracyListFlowmeter".
                setDAO.SetValue("", "CalSettings", "CustomAccuracyListFlowmeter", "PressureRegulatorWithFlowmeter",
                                (GlobalParam.Instance.PressureRegulatorWithFlowmeter.AccuracyFlowmeter).CustomAccuracyList.ToArray().
                                    JoinWithIC(":"));
                setDAO.SetValue("", "CalSettings", "CalculationMethod", "PressureRegulatorWithFlowmeter",
                                Enum.GetName(typeof(CalculationMethod), GlobalParam.Instance.PressureRegulatorWithFlowmeter.CalculationMethod));
                setDAO.SetValue("", "CalSettings", "CalculationMethodAboutNotTappedValue", "PressureRegulatorWithFlowmeter",
                                Enum.GetName(typeof(CalculationMethodAboutNotTappedReadingError), GlobalParam.Instance.PressureRegulatorWithFlowmeter.CalculationMethodAboutNotTappedValue));
                setDAO.SetValue("", "CalSettings", "ReferenceValueRoundMehtod",
                                "PressureRegulatorWithFlowmeter",
                                 Enum.GetName(typeof(ReferenceValueRoundingMethod),
                                 GlobalParam.Instance.PressureRegulatorWithFlowmeter.ReferenceValueRoundMehtod));
                // Only the density-list step is wrapped. If serialization or encoding throws, this
                // one key is skipped, the keys written above remain on setDAO, and the method
                // still goes on to the remaining groups and the final Save.
                try
                {
                    // The list is written only when it is non-null and has at least one entry. For
                    // a null or empty list this call writes nothing under
                    // "CustomMediumDensityList". FlowMediumDensity itself is read without a check.
                    if (GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowMediumDensity.CustomMediumDensityList != null
                        && GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowMediumDensity.CustomMediumDensityList.Count > 0)
                    {
                        // The list is binary-serialized, and the buffer of the returned object is
                        // Base64-encoded. The binary form can then be stored as an ordinary text
                        // value through the same SetValue call used for every other setting.
                        var memory = SerializerFactory.BinarySerialize(GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowMediumDensity.CustomMediumDensityList);
                        string str = Convert.ToBase64String(memory.GetBuffer());
                        setDAO.SetValue("", "CalSettings", "CustomMediumDensityList", "PressureRegulatorWithFlowmeter", str);
                    }
                }
                catch
                {

                }
            }
            else
            {
                // When the regulator-with-flowmeter group is null, none of its keys is written,
                // including the density list, and only the information box is shown.
                ACalMessageBox.ShowInfo("LANG_MESSAGE_INFORMATION", "LANG_MESSAGE_PRESSUREREGULATOR_INFORMATION_NOT_SAVE");
            }
            // The locomotive gauge block writes the same kinds of values as the dial gauge's core
            // block: DefaultAccuracy, estimated accuracy, both calculation-method enums and the
            // recognizer flag and value pair. It has no vacuum check or zero-point remarks.
            if (GlobalParam.Instance.LocomotivePressureGauge != null)
            {
                setDAO.SetValue("", "CalSettings", "SetPointNumber", "LocomotivePressureGauge", GlobalParam.Instance.LocomotivePressureGauge.SetPointNumber.ToString());
                setDAO.SetValue("", "CalSettings", "WordsOfCertificate", "LocomotivePressureGauge",
                                GlobalParam.Instance.LocomotivePressureGauge.WordsOfCertificate);
                setDAO.SetValue("", "CalSettings", "CustomAccuracyList",
                                "LocomotivePressureGauge",
                                (GlobalParam.Instance.LocomotivePressureGauge.Accuracy).CustomAccuracyList.ToArray().
                                    JoinWithIC(":"));
                setDAO.SetValue("", "CalSettings", "DefaultAccuracy", "LocomotivePressureGauge", GlobalParam.Instance.LocomotivePressureGauge.Accuracy.DefaultAccuracy.ToString());
                setDAO.SetValue("", "CalSettings", "EstimatedAccuracy", "LocomotivePressureGauge",
                                GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy.DoubleToICString());
                setDAO.SetValue("", "CalSettings", "CalculationMethod", "LocomotivePressureGauge",
                                Enum.GetName(typeof(CalculationMethod), GlobalParam.Instance.LocomotivePressureGauge.CalculationMethod));
                setDAO.SetValue("", "CalSettings", "CalculationMethodAboutNotTappedValue", "LocomotivePressureGauge",
                                Enum.GetName(typeof(CalculationMethodAboutNotTappedReadingError), GlobalParam.Instance.LocomotivePressureGauge.CalculationMethodAboutNotTappedValue));
                setDAO.SetValue("", "CalSettings", "RecognizerEstimatedAccuracyEnabled", "LocomotivePressureGauge",
                                GlobalParam.Instance.LocomotivePressureGauge.RecognizerEstimatedAccuracy.IsEnabled ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "RecognizerEstimatedAccuracy", "LocomotivePressureGauge",
                                GlobalParam.Instance.LocomotivePressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy.DoubleToICString());
                setDAO.SetValue("", "CalSettings", "ReferenceValueRoundMehtod",
                                "LocomotivePressureGauge",
                                 Enum.GetName(typeof(ReferenceValueRoundingMethod),
                                 GlobalParam.Instance.LocomotivePressureGauge.ReferenceValueRoundMehtod));

            }
            else
            {
                ACalMessageBox.ShowInfo("LANG_MESSAGE_INFORMATION", "LANG_MESSAGE_LOCOMOTIVEPRESSUREGAUGE_INFORMATION_NOT_SAVE");
            }
            // The IPConverters section holds only a set-point count, certificate text, an accuracy
            // list and two enum names.
            if (GlobalParam.Instance.IPConverters != null)
            {
                setDAO.SetValue("", "CalSettings", "SetPointNumber", "IPConverters", GlobalParam.Instance.IPConverters.SetPointNumber.ToString());
                setDAO.SetValue("", "CalSettings", "WordsOfCertificate", "IPConverters",
                                GlobalParam.Instance.IPConverters.WordsOfCertificate);
                setDAO.SetValue("", "CalSettings", "CustomAccuracyList", "IPConverters",
                                (GlobalParam.Instance.IPConverters.Accuracy).CustomAccuracyList.ToArray().
                                    JoinWithIC(":"));
                setDAO.SetValue("", "CalSettings", "CalculationMethod", "IPConverters",
                                Enum.GetName(typeof(CalculationMethod), GlobalParam.Instance.IPConverters.CalculationMethod));
                setDAO.SetValue("", "CalSettings", "ReferenceValueRoundMehtod",
                                "IPConverters",
                                 Enum.GetName(typeof(ReferenceValueRoundingMethod),
                                 GlobalParam.Instance.IPConverters.ReferenceValueRoundMehtod));
            }
            else
            {
                ACalMessageBox.ShowInfo("LANG_MESSAGE_INFORMATION", "LANG_MESSAGE_IPCONVERTERS_INFORMATION_NOT_SAVE");
            }
            // The aneroid barometer writes an estimated accuracy but no CustomAccuracyList. It is
            // the only guarded device block in this method that stores no accuracy list.
            if (GlobalParam.Instance.AneroidBarometer != null)
            {
                setDAO.SetValue("", "CalSettings", "SetPointNumber", "AneroidBarometer", GlobalParam.Instance.AneroidBarometer.SetPointNumber.ToString());
                setDAO.SetValue("", "CalSettings", "WordsOfCertificate", "AneroidBarometer",
                                GlobalParam.Instance.AneroidBarometer.WordsOfCertificate);
                setDAO.SetValue("", "CalSettings", "EstimatedAccuracy", "AneroidBarometer",
                                GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy.DoubleToICString());
                setDAO.SetValue("", "CalSettings", "CalculationMethod", "AneroidBarometer",
                                Enum.GetName(typeof(CalculationMethod), GlobalParam.Instance.AneroidBarometer.CalculationMethod));
                setDAO.SetValue("", "CalSettings", "ReferenceValueRoundMehtod",
                                "AneroidBarometer",
                                 Enum.GetName(typeof(ReferenceValueRoundingMethod),
                                 GlobalParam.Instance.AneroidBarometer.ReferenceValueRoundMehtod));
            }
            else
            {
                ACalMessageBox.ShowInfo("LANG_MESSAGE_INFORMATION", "LANG_MESSAGE_ANEROIDBAROMETER_INFORMATION_NOT_SAVE");
            }
            // The digital barometer stores the same five-key layout used for the IPConverters
            // section.
            if (GlobalParam.Instance.DigitalBarometer != null)
            {
                setDAO.SetValue("", "CalSettings", "SetPointNumber",
                                "DigitalBarometer", GlobalParam.Instance.DigitalBarometer.SetPointNumber.ToString());
                setDAO.SetValue("", "CalSettings", "WordsOfCertificate", "DigitalBarometer",
                                GlobalParam.Instance.DigitalBarometer.WordsOfCertificate);
                setDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DigitalBarometer",
                                (GlobalParam.Instance.DigitalBarometer.Accuracy).CustomAccuracyList.ToArray().
                                    JoinWithIC(":"));
                setDAO.SetValue("", "CalSettings", "CalculationMethod", "DigitalBarometer",
                                Enum.GetName(typeof(CalculationMethod), GlobalParam.Instance.DigitalBarometer.CalculationMethod));
                setDAO.SetValue("", "CalSettings", "ReferenceValueRoundMehtod",
                                 "DigitalBarometer",
                                 Enum.GetName(typeof(ReferenceValueRoundingMethod),
                                 GlobalParam.Instance.DigitalBarometer.ReferenceValueRoundMehtod));
            }
            else
            {
                ACalMessageBox.ShowInfo("LANG_MESSAGE_INFORMATION", "LANG_MESSAGE_DIGITALBAROMETER_INFORMATION_NOT_SAVE");
            }
            // The atmospheric pressure sensor also follows the five-key layout, under its own
            // section name.
            if (GlobalParam.Instance.AtmosphericPressureSensor != null)
            {
                setDAO.SetValue("", "CalSettings", "SetPointNumber", "AtmosphericPressureSensor",
                              GlobalParam.Instance.AtmosphericPressureSensor.SetPointNumber.ToString());
                setDAO.SetValue("", "CalSettings", "WordsOfCertificate",
                                "AtmosphericPressureSensor",
                                GlobalParam.Instance.AtmosphericPressureSensor.WordsOfCertificate);
                setDAO.SetValue("", "CalSettings", "CustomAccuracyList",
                                "AtmosphericPressureSensor",
                                (GlobalParam.Instance.AtmosphericPressureSensor.Accuracy).CustomAccuracyList.ToArray().
                                    JoinWithIC(":"));
                setDAO.SetValue("", "CalSettings", "CalculationMethod",
                                "AtmosphericPressureSensor",
                                Enum.GetName(typeof(CalculationMethod), GlobalParam.Instance.AtmosphericPressureSensor.CalculationMethod));
                setDAO.SetValue("", "CalSettings", "ReferenceValueRoundMehtod",
                                "AtmosphericPressureSensor",
                                 Enum.GetName(typeof(ReferenceValueRoundingMethod),
                                 GlobalParam.Instance.AtmosphericPressureSensor.ReferenceValueRoundMehtod));
            }
            else
            {
                ACalMessageBox.ShowInfo("LANG_MESSAGE_INFORMATION", "LANG_MESSAGE_ATMOSPHERICPRESSURESENSOR_INFORMATION_NOT_SAVE");
            }
            // The pressure scanner stores two set-point counts and two cycle counts for the two
            // accuracy classes. Its 0.05-class cycles key has no "Digital" prefix, unlike the
            // digital gauge's.
            if (GlobalParam.Instance.PressureScanner != null)
            {
                setDAO.SetValue("", "CalSettings", "ZeroPointZeroFiveAccuracySetPointNumber",
                                "PressureScanner",
                                GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracySetPointNumber.ToString());
                setDAO.SetValue("", "CalSettings", "ZeroPointOneAccuracySetPointNumber",
                                "PressureScanner",
                                GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracySetPointNumber.ToString());
                setDAO.SetValue("", "CalSettings", "WordsOfCertificate", "PressureScanner",
                                GlobalParam.Instance.PressureScanner.WordsOfCertificate);
                setDAO.SetValue("", "CalSettings", "CustomAccuracyList", "PressureScanner",
                                (GlobalParam.Instance.PressureScanner.Accuracy).CustomAccuracyList.ToArray().
                                    JoinWithIC(":"));
                setDAO.SetValue("", "CalSettings", "CalculationMethod", "PressureScanner",
                                Enum.GetName(typeof(CalculationMethod), GlobalParam.Instance.PressureScanner.CalculationMethod));
                setDAO.SetValue("", "CalSettings", "ZeroPointZeroFiveAccuracyCycles",
                                "PressureScanner",
                                GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracyCycles.ToString());
                setDAO.SetValue("", "CalSettings", "ZeroPointOneAccuracyCycles",
                                "PressureScanner",
                                GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracyCycles.ToString());
                setDAO.SetValue("", "CalSettings", "ReferenceValueRoundMehtod",
                                "PressureScanner",
                                 Enum.GetName(typeof(ReferenceValueRoundingMethod),
                                 GlobalParam.Instance.PressureScanner.ReferenceValueRoundMehtod));
            }
            else
            {
                ACalMessageBox.ShowInfo("LANG_MESSAGE_INFORMATION", "LANG_MESSAGE_PRESSURESCANNER_INFORMATION_NOT_SAVE");
            }
            // The blood pressure simulator writes no accuracy values at all, only the set-point
            // count, certificate text and the two enum names.
            if (GlobalParam.Instance.BloodPressureSimulator != null)
            {
                setDAO.SetValue("", "CalSettings", "SetPointNumber", "BloodPressureSimulator", GlobalParam.Instance.BloodPressureSimulator.SetPointNumber.ToString());
                setDAO.SetValue("", "CalSettings", "WordsOfCertificate", "BloodPressureSimulator",
                                GlobalParam.Instance.BloodPressureSimulator.WordsOfCertificate);
                setDAO.SetValue("", "CalSettings", "CalculationMethod",
                                "BloodPressureSimulator",
                                Enum.GetName(typeof(CalculationMethod), GlobalParam.Instance.BloodPressureSimulator.CalculationMethod));
                setDAO.SetValue("", "CalSettings", "ReferenceValueRoundMehtod",
                                "BloodPressureSimulator",
                                 Enum.GetName(typeof(ReferenceValueRoundingMethod),
                                 GlobalParam.Instance.BloodPressureSimulator.ReferenceValueRoundMehtod));
            }
            else
            {
                ACalMessageBox.ShowInfo("LANG_MESSAGE_INFORMATION", "LANG_MESSAGE_BLOODPRESSURESIMULATOR_INFORMATION_NOT_SAVE");
            }
            // These are global defaults, separate from the per-device CalculationMethod keys. They
            // carry a "Setting" suffix in their key names and are stored in the "Global" section.
            setDAO.SetValue("", "CalSettings", "CalculationMethodSetting",
                            "Global", Enum.GetName(typeof(CalculationMethod), GlobalParam.Instance.CalculationMethod));
            setDAO.SetValue("", "CalSettings", "CalculationMethodAboutNotTappedValueSetting",
                            "Global", Enum.GetName(typeof(CalculationMethodAboutNotTappedReadingError), GlobalParam.Instance.CalculationMethodAboutNotTappedValue));
            // A third enum type, CalculationMethodOfDifferentRanges, is stored by member name like
            // the other two. An undefined value again yields a null name.
            setDAO.SetValue("", "CalSettings", "CalculationMethodOfDiffRangeSetting",
                            "Global", Enum.GetName(typeof(CalculationMethodOfDifferentRanges), GlobalParam.Instance.CalculationMethodOfDiffRange));
            // The two options about the 90 to 100 percent range are independent "1"/"0" flags. The
            // method writes both regardless of each other's value.
            setDAO.SetValue("", "CalSettings", "RangeOf90To100PercentNotDownGradeCalculate",
                            "Global", GlobalParam.Instance.RangeOf90To100PercentNotDownGradeCalculate ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "PointAt90PercentWithinRangeOf90To100Percent",
                            "Global", GlobalParam.Instance.PointAt90PercentWithinRangeOf90To100Percent ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "SetPointDecimalDigitsRoundingOffMode",
                            "Global", GlobalParam.Instance.SetPointDecimalDigitsRoundingOffMode.ID);
            // As with the rounding mode above it, the symbol type is stored by its ID rather than
            // by a name or an enum value.
            setDAO.SetValue("", "CalSettings", "SetIndicationErrorNumericalSymbolType", "Global",
                            GlobalParam.Instance.SetIndicationErrorNumericalSymbolType.ID);
            setDAO.SetValue("", "CalSettings", "EnableAbsoluteValueOfTappedChang",
                            "Global", GlobalParam.Instance.EnableAbsoluteValueOfTappedChang ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "EnablePositiveErrorWithPlusSign",
                            "Global", GlobalParam.Instance.EnablePositiveErrorWithPlusSign ? "1" : "0");

            setDAO.SetValue("", "CalSettings", "IsSaveRecognizeImage",
                            "Global", GlobalParam.Instance.IsSaveRecognizeImage ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "IsShowRecognizeImage",
                            "Global", GlobalParam.Instance.IsShowRecognizeImage ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "IsAutoRecognizeDutInfoEnabled",
                            "Global", GlobalParam.Instance.IsAutoRecognizeDutInfoEnabled ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "IsPromptAfterAutoRecognize",
                            "Global", GlobalParam.Instance.IsPromptAfterAutoRecognize ? "1" : "0");
            // The field-config collection is turned into a single string by
            // RecognizerDutInfoFieldConfigHelper.SerializeRecognizerDutInfoFieldConfigs. That
            // string is stored under one key, like the joined accuracy lists.
            setDAO.SetValue("", "CalSettings", "RecognizerDutInfoFieldConfigs",
                            "Global",
                            RecognizerDutInfoFieldConfigHelper.SerializeRecognizerDutInfoFieldConfigs(GlobalParam.Instance.RecognizerDutInfoFieldConfigs));
            setDAO.SetValue("", "CalSettings", "AutoIdentifyDialInfoOnDeviceChange",
                            "Global", GlobalParam.Instance.AutoIdentifyDialInfoOnDeviceChange ? "1" : "0");
            // Math.Max clamps the stored cooldown to at least 3. A property value of 0 or 2 is
            // written as "3", while 10 is written as "10". Only the stored text is clamped;
            // GlobalParam.Instance.GaugeChangeRecognizeCooldownSeconds is not reassigned.
            setDAO.SetValue("", "CalSettings", "GaugeChangeRecognizeCooldownSeconds",
                            "Global", Math.Max(3, GlobalParam.Instance.GaugeChangeRecognizeCooldownSeconds).ToString());
            setDAO.SetValue("", "CalSettings", "IsUseDefaultWhenAccuracyMissing",
                            "Global", GlobalParam.Instance.IsUseDefaultWhenAccuracyMissing ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "IsAutoStartTestProgram",
                            "Global", GlobalParam.Instance.IsAutoStartTestProgram ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "AutoSetPressureCalProfile",
                            "Global", GlobalParam.Instance.AutoSetPressureCalProfile ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "IsSupportExportCalculationProcess",
                            "Global", GlobalParam.Instance.IsSupportExportCalculationProcess ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "IsEnableSharedREFAndCJC",
                            "Global", GlobalParam.Instance.IsEnableSharedREFAndCJC ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "IsEnableCoefficient",
                            "Global", GlobalParam.Instance.IsEnableCoefficient ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "IsGroupByTask",
                            "Global", GlobalParam.Instance.IsGroupByTask ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "IsFoolCalibrationMode",
                            "Global", GlobalParam.Instance.IsFoolCalibrationMode ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "IsForceKeepHiddenSheetData",
                            "Global", GlobalParam.Instance.IsForceKeepHiddenSheetData ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "IsAutoGetReferenceParameters",
                            "Global", GlobalParam.Instance.IsAutoGetReferenceParameters ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "IsEnableTemperatureRecordResetDefault",
                            "Global", GlobalParam.Instance.IsEnableTemperatureRecordResetDefault ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "IsEnableTaskSync",
                            "Global", GlobalParam.Instance.IsEnableTaskSync ? "1" : "0");
            // Order-number-as-record-number is saved as three keys. They are this flag, a digit
            // count written with ToString, and the connector string, which is passed unchanged.
            setDAO.SetValue("", "CalSettings", "IsEnableOrderNoAsRecordNo",
                            "Global", GlobalParam.Instance.IsEnableOrderNoAsRecordNo ? "1" : "0");
            setDAO.SetValue("", "CalSettings", "OrderNoAsRecordNoDisplayDigits",
                            "Global", GlobalParam.Instance.OrderNoAsRecordNoDisplayDigits.ToString());
            setDAO.SetValue("", "CalSettings", "OrderNoAsRecordNoConnector",
                            "Global", GlobalParam.Instance.OrderNoAsRecordNoConnector);

            // Save runs once, after every SetValue above and after the stability-profile helper.
            // return true follows it with no condition, so a caller receives true whenever no
            // exception escapes the method.
            setDAO.Save();
            return true;
        }
    }
}
