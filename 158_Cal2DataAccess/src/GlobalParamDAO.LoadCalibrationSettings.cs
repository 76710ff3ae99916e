/*
 * Reads calibration settings one row at a time through SystemSetDAO.GetValue and writes them into
 * the shared GlobalParam.Instance object, which the rest of the application reads after startup. A
 * single static method in the partial GlobalParamDAO class does all the work in a fixed order. It
 * first sets a few global switches and the default pressure unit. It then calls LoadSystemLog,
 * LoadNumberSettings and LoadCalibratorTaskManagementSetting, works through one block per
 * instrument type, and ends with the global calculation, recognizer and record-number options.
 * Every lookup passes string.Empty and CategoryKind.CalSettingsStr, so rows differ only by
 * sub-category and key. Within this method, the only values read back after being written are the
 * null checks that create settings objects and the field configuration that two local flags
 * adjust.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.IntelligentRecognizer;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

#endregion

namespace Cal2.DataAccess
{
    public partial class GlobalParamDAO
    {
        #region 应用程序启动时装载常规数据，以便于应用程序可以在一个公用的位置访问常规数据。

        /// <summary>
        /// 校准设置
        /// </summary>
        /// <param name="dao"></param>
        public static void LoadCalibrationSettings(SystemSetDAO dao)
        {
            // Fills GlobalParam.Instance from the stored CalSettings rows. Each read follows the
            // same rule: if the row is missing, a built-in default applies; if the row is present,
            // its text is parsed. The exact fallback on a parse failure depends on the pattern
            // used at each step. Existing setting objects are reused when they are not null, so
            // references held elsewhere stay valid across a reload. The fixed system lists and the
            // custom lists are replaced on every call. IsLoadCalibrationSettings is set only at
            // the very end.
            SystemSet set = null;

            //----------------------------------------------------------
            // 新的校准设置
            //----------------------------------------------------------

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global,
                KeyKindGlobal.IsPreviewCalibrationDataFirst);
            // GetValue gives null when no row matches the sub-category and key, and every block
            // tests for that null before touching set.Value. The same local set is reused for
            // every lookup, so each block has to test it right after its own GetValue call and
            // before the next lookup overwrites it.
            if (set != null)
            {
                // Only a stored integer 1 enables preview. Non-numeric text parses to 0 and
                // disables it. With no row the property keeps its prior value.
                var flagValue = 0;
                // int.TryParse uses integer parsing that allows surrounding whitespace and a
                // leading sign. A stored " 1 " or "+1" therefore counts as 1 and enables preview,
                // while "1.0" or "true" fail, leave flagValue at 0 and disable it.
                int.TryParse(set.Value, out flagValue);
                // Worked cases for a stored row: "1" gives true, "2" gives false, and "01" gives
                // true because int.TryParse reads it as the integer 1.
                GlobalParam.Instance.IsPreviewCalibrationDataFirst = flagValue == 1 ? true : false;
            }
            // The one-way round-trip flag uses the Global sub-category, as the preview flag does.
            // Nothing is assigned before the read, so on a reload with the row removed, the value
            // from the previous load, or one set elsewhere at run time, stays in place.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global,
                KeyKindGlobal.IsOneWayCalRoundTrip);
            if (set != null)
            {
                // Same rule: exactly the integer 1 turns one-way round-trip on; anything else
                // turns it off when a row exists.
                var flagValue = 0;
                int.TryParse(set.Value, out flagValue);
                GlobalParam.Instance.IsOneWayCalRoundTrip = flagValue == 1 ? true : false;
            }

            //数据线显示示值
            GlobalParam.Instance.IsShowErrorLineDataLable = false;
            // Unlike the two flags above, this one is reset to false just before the lookup.
            // Deleting the stored row therefore turns the data label off on the next load.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global,
                KeyKindGlobal.IsShowErrorLineDataLable);
            if (set != null)
            {
                // string.Equals here is an exact ordinal match. A stored " 1" with a space, or
                // "1.0", gives false, whereas the int.TryParse reads above would accept " 1 " as
                // 1.
                GlobalParam.Instance.IsShowErrorLineDataLable = (set.Value.Equals("1"));
            } 

            //启用最新的不确定度体系
            GlobalParam.Instance.IsEnableNewUncertaintySystem = false;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global,
                KeyKindGlobal.IsEnableNewUncertaintySystem);
            if (set != null)
            {
                // This branch can only raise the flag. Any stored text other than "1" leaves the
                // false assigned just above, so a row holding "0" and a missing row end the same
                // way.
                if (set.Value.Equals("1"))
                    GlobalParam.Instance.IsEnableNewUncertaintySystem = true;
            }

            //初始化系统日志
            LoadSystemLog(dao);

            // A stored unit row wins over the company rule below even when its text is empty or
            // names no known unit. In that case the property gets whatever Unit.GetUnit returns
            // for that text.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global,
                               KeyKindGlobal.DefaultPressureUnit);
            if (set != null)
            {
                // The stored text goes to Unit.GetUnit unchanged, with no trimming or case change.
                // A stored "MPa" and a missing row for an IC company both lead to the same call.
                GlobalParam.Instance.DefaultPressureUnit = Unit.GetUnit(set.Value);
            }
            else
            {
                // With no stored unit, the default unit depends on the company. CompanyName.IC
                // gets MPa; all others get psi.
                if (ACalProductInfo.Company == CompanyName.IC)
                {
                    GlobalParam.Instance.DefaultPressureUnit = Unit.GetUnit("MPa");
                }
                else
                {
                    GlobalParam.Instance.DefaultPressureUnit = Unit.GetUnit("psi");
                }
            }
           
            // These run after the global flags and the default unit are set, and before any
            // per-instrument section.
            LoadNumberSettings(dao);
            // Unlike LoadSystemLog and LoadNumberSettings, this call gets no dao argument. It runs
            // after the default pressure unit is in place and before any instrument object is
            // created or refreshed.
            LoadCalibratorTaskManagementSetting();

            #region 模拟压力表

            // Every per-instrument section follows this shape: create the settings object only if
            // absent, then overwrite each stored field. Fields with no stored row and no explicit
            // default keep their previous value.
            if (GlobalParam.Instance.DialPressureGauge == null)
                GlobalParam.Instance.DialPressureGauge = new DialPressureGaugeCalibrationSetting();
            // The estimated-accuracy choices are assigned straight from
            // SystemSetHelper.EstimatedAccuracyList. They are not wrapped in a new
            // ObservableCollection, as the accuracy grade lists below are.
            GlobalParam.Instance.DialPressureGauge.EstimatedAccuracyList = SystemSetHelper.EstimatedAccuracyList;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge,
                KeyKindDialPressureGauge.EstimatedAccuracy);
            if (set != null)
            {
                double xc;
                // The company-based seed (0.2 or 1) applies only when a row exists. With no row
                // the default is 0.2 whatever the company. The seed remains the result only if the
                // conversion leaves xc untouched.
                xc = (ACalProductInfo.Company == CompanyName.IC) ? 0.2 : 1;
                // The property takes the value in the out argument whether or not ICStringToDouble
                // reports success. The recognizer reads further down use that report instead,
                // choosing between the stored value and 0.2.
                DataConverter.ICStringToDouble(set.Value, out xc);
                GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy = xc;
            }
            else
            {
                // The fallback when the row is absent; the company seed above is not used on this
                // path.
                GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy = 0.2;
            }
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge,
                KeyKindDialPressureGauge.SetPointNumber);
            if (set != null)
            {
                // int.TryParse sets its out value to 0 on failure. A row holding non-numeric text
                // therefore gives 0 set points, not the default of 5.
                var xc = 0;
                int.TryParse(set.Value, out xc);
                // Any integer that int.TryParse accepts is stored as is. A row holding "-3" or "0"
                // becomes the set-point count, because no range check is made here.
                GlobalParam.Instance.DialPressureGauge.SetPointNumber = xc;
            }
            else
            {
                // The default of 5 applies only when the row is missing.
                GlobalParam.Instance.DialPressureGauge.SetPointNumber = 5;
            }
            // The certificate wording is copied exactly as stored. A stored empty string replaces
            // earlier wording, while a missing row leaves the earlier wording in place, because
            // this field gets no default.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge,
                KeyKindDialPressureGauge.WordsOfCertificate);
            if (set != null)
            {
                GlobalParam.Instance.DialPressureGauge.WordsOfCertificate = set.Value;
            }

            // Here Accuracy is a DialAccuracyGradesSetting, the type that also carries the 0 to 90
            // and 90 to 100 tolerance lists filled below. Most other instruments use a plain
            // AccuracyGradesSetting.
            if (GlobalParam.Instance.DialPressureGauge.Accuracy == null)
                GlobalParam.Instance.DialPressureGauge.Accuracy = new DialAccuracyGradesSetting();
            // The system list is rebuilt from SystemSetHelper each time, so edits made to it at
            // run time are not kept across a reload.
            GlobalParam.Instance.DialPressureGauge.Accuracy.SystemAccuracyList =
                new ObservableCollection<double>(SystemSetHelper.DialPressureGaugeSystemAccuracyList);
            // All custom accuracy values for one instrument share a single stored text row, not
            // one row per value. This lookup does not touch the list, so clearing the list on the
            // next line before or after it gives the same result.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge,
                KeyKindDialPressureGauge.CustomAccuracyList);
            // The custom list is reset before reading, so values from a previous load do not
            // survive. It stays empty when no row exists. Stored entries are split on ':'.
            GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList = new ObservableCollection<double>();
            if (set != null)
            {
                // SplitWithIC splits the stored text on ':' into doubles. For example, "0.5:1.5"
                // gives two entries.
                var xc = DataConverter.SplitWithIC(set.Value, ':');
                // A new collection is assigned instead of adding items to the empty one. Code
                // still holding a collection reference from an earlier load keeps that old
                // instance and its items.
                GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList = new ObservableCollection<double>(xc);
            }

            // The default is set first. A stored value replaces it only when double.TryParse
            // succeeds, so unparsable text keeps 1.6.
            GlobalParam.Instance.DialPressureGauge.Accuracy.DefaultAccuracy = 1.6;
            // The default accuracy is a row of its own, separate from the custom list. This code
            // does not check that the parsed default is one of the system or custom grades.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge,
                KeyKindDialPressureGauge.DefaultAccuracy);
            if (set != null)
            {
                // The 1.6 in xc is replaced by double.TryParse, which writes its out argument
                // whether it succeeds or fails. The property changes only inside the success
                // branch.
                var xc = 1.6;
                // double.TryParse uses the current culture, so whether "1.6" or "1,6" parses
                // depends on the machine locale. The estimated-accuracy reads go through
                // DataConverter.ICStringToDouble instead.
                if (double.TryParse(set.Value, out xc))
                {
                    // With its default number styles, double.TryParse also accepts group
                    // separators. Under a culture that uses ',' for thousands, "1,6" therefore
                    // parses as 16 instead of failing. A parsed value is taken without a range
                    // check.
                    GlobalParam.Instance.DialPressureGauge.Accuracy.DefaultAccuracy = xc;
                }
            }

            // The two tolerance lists come only from SystemSetHelper. No stored row is read for
            // them, so they are rebuilt unchanged on every load and cannot be customised through
            // these settings.
            GlobalParam.Instance.DialPressureGauge.Accuracy.SystemAccuracyTolerance0_90List = new ObservableCollection<double>(SystemSetHelper.DialPressureGaugeSystemAccuracyListTolerance0_90);
            GlobalParam.Instance.DialPressureGauge.Accuracy.SystemAccuracyTolerance90_100List = new ObservableCollection<double>(SystemSetHelper.DialPressureGaugeSystemAccuracyListTolerance90_100);

            // This per-instrument CalculationMethod is separate from the global
            // GlobalParam.Instance.CalculationMethod read near the end of the method. Neither read
            // depends on the other.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge, KeyKindDialPressureGauge.CalculationMethod);
            if (set != null)
            {
                CalculationMethod temp;
                // Enum.TryParse is case-sensitive and accepts a member name or a numeric string. A
                // number that matches no member is still accepted. When parsing fails, the
                // property keeps whatever value it already had on the settings object.
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.DialPressureGauge.CalculationMethod = temp;
                }
            }

            // The not-tapped reading setting is read only for the dial gauge, the precision gauge,
            // the pressure regulator, the regulator with flowmeter and the locomotive gauge. The
            // other instrument blocks leave that property untouched.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge, KeyKindDialPressureGauge.CalculationMethodAboutNotTappedValue);
            if (set != null)
            {
                CalculationMethodAboutNotTappedReadingError temp;
                // The same Enum.TryParse rule as for CalculationMethod applies. A failed parse
                // leaves the value from construction or an earlier load.
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.DialPressureGauge.CalculationMethodAboutNotTappedValue = temp;
                }
            }

            // The key must match the stored key text exactly, spelling included, so it can change
            // only together with any rows already saved under it. Every instrument block except
            // the two indicator blocks reads this rounding method.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge, KeyKindDialPressureGauge.ReferenceValueRoundMehtod);
            if (set != null)
            {
                ReferenceValueRoundingMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.DialPressureGauge.ReferenceValueRoundMehtod = temp;
                }
            }

            // Only the dial, precision and locomotive gauge blocks create a
            // RecognizerEstimatedAccuracy object. It is made before its two rows are read, because
            // both reads write into it.
            if (GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy == null)
            {
                GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy = new EstimatedAccuracySetting();
            }

            // Tracing the expression below. With no row, set is null, so set?.Value.Equals("0") is
            // null and null != true is true. A stored "0" gives true != true, which is false. A
            // stored "1" gives false != true, which is true.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge, KeyKindDialPressureGauge.RecognizerEstimatedAccuracyEnabled);
            // Enabled unless the stored text is exactly "0". A missing row, an empty value or any
            // other text such as "false" all give true.
            GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.IsEnabled = set?.Value.Equals("0") != true;

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge, KeyKindDialPressureGauge.RecognizerEstimatedAccuracy);
            var recognizerDialPressureGaugeEstimatedAccuracyResult = 0.2;
            // The stored value is taken only when the conversion reports success. Otherwise 0.2 is
            // written, so a bad value and a missing row end the same way.
            if (set != null && DataConverter.ICStringToDouble(set.Value, out recognizerDialPressureGaugeEstimatedAccuracyResult))
            {
                GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy = recognizerDialPressureGaugeEstimatedAccuracyResult;
            }
            else
            {
                GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy = 0.2;
            }

            // Preserve is the default. A stored ID replaces it only when TryParseByID succeeds.
            GlobalParam.Instance.DialPressureGauge.ToleranceDecimalDigitsRoundingOffMode = DecimalDigitsRoundingOffMode.Preserve;
            // This mode is parsed by ID through DecimalDigitsRoundingOffMode.TryParseByID, not
            // Enum.TryParse. The stored text must therefore be in whatever ID form that method
            // accepts.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge, KeyKindDialPressureGauge.ToleranceDecimalDigitsRoundingOffMode);
            DecimalDigitsRoundingOffMode tempDecimalDigitsRoundingOffMode = default(DecimalDigitsRoundingOffMode);
            if (set != null)
            {
                // Rejected IDs leave Preserve in place. tempDecimalDigitsRoundingOffMode is
                // written only by the parse.
                if (DecimalDigitsRoundingOffMode.TryParseByID(set.Value, out tempDecimalDigitsRoundingOffMode))
                {
                    GlobalParam.Instance.DialPressureGauge.ToleranceDecimalDigitsRoundingOffMode = tempDecimalDigitsRoundingOffMode;
                }
            }

            //启用刻度尺设置
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge, KeyKindDialPressureGauge.EnableScaleMultiplier);
            if (set != null)
            {
                // With no row the property keeps its prior value. A row with any text other than
                // "1" sets it false.
                GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier = (set.Value.Equals("1"));
            }

            // ZeroPointDisplayAsText follows the same "1" rule. Nothing is assigned before the
            // read, so without a row it keeps the value from construction or an earlier load.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge, KeyKindDialPressureGauge.ZeroPointDisplayAsText);
            if (set != null)
            {
                 GlobalParam.Instance.DialPressureGauge.ZeroPointDisplayAsText = (set.Value.Equals("1"));
            }

            // The four zero-point remarks cover a gauge with and without a shot pin, each for pass
            // and fail. Each remark has its own key and its own language resource fallback.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge, KeyKindDialPressureGauge.HasShotpinZeroPointPassRemark);
            if (set != null)
            {
                // A stored empty string is kept as the remark. Only a missing row uses the
                // language resource.
                GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointPassRemark = set.Value;
            }
            else
            {
                // GetString runs once during this load, so the stored text is in the language
                // active at that moment. A later language switch does not change it until this
                // method runs again.
                GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointPassRemark = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_CLOSESTOPPIN");
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge, KeyKindDialPressureGauge.HasShotpinZeroPointFailRemark);
            if (set != null)
            {
                GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointFailRemark = set.Value;
            }
            else
            {
                // Same rule as the pass remark above: an empty stored value is kept, and only a
                // missing row uses the language resource.
                GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointFailRemark = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NOTCLOSESTOPPIN");
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge, KeyKindDialPressureGauge.NoShotpinZeroPointPassRemark);
            if (set != null)
            {
                GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointPassRemark = set.Value;
            }
            else
            {
                GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointPassRemark = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSIDETHEZEROMARK");
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge, KeyKindDialPressureGauge.NoShotpinZeroPointFailRemark);
            if (set != null)
            {
                GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointFailRemark = set.Value;
            }
            else
            {
                GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointFailRemark = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NOTINSIDETHEZEROMARK");
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge,KeyKindDialPressureGauge.IsEnableVacuumDirectionCheck);
            if (set != null)
            {
                // Only "1" enables the check. A missing row also disables it explicitly.
                GlobalParam.Instance.DialPressureGauge.IsEnableVacuumDirectionCheck = set.Value.Equals("1");
            }
            else
            {
                // This explicit false means a removed row turns the check off on reload. Fields
                // with only an if branch, such as EnableScaleMultiplier, keep their earlier value
                // instead.
                GlobalParam.Instance.DialPressureGauge.IsEnableVacuumDirectionCheck = false;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge, KeyKindDialPressureGauge.VacuumDirectionCheckPositiveUpperLimitThreshold);
            double vacuumPositiveUpperLimitThreshold = 0;
            // The stored value goes through
            // NormalizeVacuumDirectionCheckPositiveUpperLimitThreshold. The 0.3 used for a missing
            // or unconvertible value is assigned as is.
            if (set != null && DataConverter.ICStringToDouble(set.Value, out vacuumPositiveUpperLimitThreshold))
            {
                // Only a converted stored value goes through the normalizer. The else branch
                // writes its fallback directly.
                GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckPositiveUpperLimitThreshold =
                    NormalizeVacuumDirectionCheckPositiveUpperLimitThreshold(vacuumPositiveUpperLimitThreshold);
            }
            else
            {
                GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckPositiveUpperLimitThreshold = 0.3;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge, KeyKindDialPressureGauge.VacuumDirectionCheckControlPressure);
            double vacuumControlPressure = 0;
            // The stored value is normalized. The -0.07 fallback for a missing or unconvertible
            // value is assigned directly.
            if (set != null && DataConverter.ICStringToDouble(set.Value, out vacuumControlPressure))
            {
                GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckControlPressure =
                    NormalizeVacuumDirectionCheckControlPressure(vacuumControlPressure);
            }
            else
            {
                GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckControlPressure = -0.07;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge, KeyKindDialPressureGauge.VacuumDirectionCheckPassRemark);
            // An empty or whitespace-only stored remark is treated like a missing row and falls
            // back to the language resource. The shot-pin remarks above keep an empty stored value
            // instead.
            if (set != null && !string.IsNullOrWhiteSpace(set.Value))
            {
                GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckPassRemark = set.Value;
            }
            else
            {
                GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckPassRemark = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_POINTTOWARDSVACUUM");
            }

            // The fail remark uses the same whitespace rule as the pass remark, with its own
            // language key. An empty, whitespace-only or missing value gives the resource text.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DialPressureGauge, KeyKindDialPressureGauge.VacuumDirectionCheckFailRemark);
            if (set != null && !string.IsNullOrWhiteSpace(set.Value))
            {
                GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckFailRemark = set.Value;
            }
            else
            {
                GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckFailRemark = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NOTPOINTTOWARDSVACUUM");
            }

            #endregion

            #region 精密压力表

            // WordsOfCertificate is assigned only when a row exists. Otherwise the text already on
            // the object stays.
            if (GlobalParam.Instance.PrecisionPressureGauge == null)
                GlobalParam.Instance.PrecisionPressureGauge = new PrecisionDialPressureGaugeCalibrationSetting();

            // The precision gauge reads its certificate wording before its estimated-accuracy
            // list, the reverse of the dial gauge order. The reads are independent, so the order
            // has no effect on the result.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PrecisionPressureGauge,
                KeyKindPrecisionPressureGauge.WordsOfCertificate);
            if (set != null)
            {
                GlobalParam.Instance.PrecisionPressureGauge.WordsOfCertificate = set.Value;
            }

            // The precision gauge takes its choices from the same
            // SystemSetHelper.EstimatedAccuracyList source as the dial gauge, sphygmomanometer,
            // both regulators, locomotive gauge and aneroid barometer.
            GlobalParam.Instance.PrecisionPressureGauge.EstimatedAccuracyList = SystemSetHelper.EstimatedAccuracyList;
            
            set = dao.GetValue(
                string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PrecisionPressureGauge,
                KeyKindPrecisionPressureGauge.EstimatedAccuracy);

            if (set != null)
            {
                // Same seed rule as for the dial gauge: 0.2 or 1 depending on company when a row
                // exists. The missing-row default here is 0.1 instead.
                var xc = ACalProductInfo.Company == CompanyName.IC ? 0.2 : 1;
                // As for the dial gauge, the property takes the out value whatever
                // ICStringToDouble reports. Only the missing-row default differs: 0.1 here against
                // 0.2 there.
                DataConverter.ICStringToDouble(set.Value, out xc);

                GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy = xc;
            }
            else
            {
                GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy = 0.1;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PrecisionPressureGauge,
                KeyKindPrecisionPressureGauge.SetPointNumber);
            if (set != null)
            {
                // Unparsable text gives 0 set points here too; only a missing row gives 11.
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.PrecisionPressureGauge.SetPointNumber = xc;
            }
            else
            {
                // The missing-row default here is 11 set points, against 5 for the dial gauge. A
                // row holding "abc" still gives 0, as in the other set-point reads.
                GlobalParam.Instance.PrecisionPressureGauge.SetPointNumber = 11;
            }

            // The precision gauge has two grade settings. Accuracy is a plain
            // AccuracyGradesSetting with its own system list. Accuracy_300 below is a
            // PrecisionDial300AccuracyGradesSetting that also carries three tolerance lists.
            if (GlobalParam.Instance.PrecisionPressureGauge.Accuracy == null)
                GlobalParam.Instance.PrecisionPressureGauge.Accuracy = new AccuracyGradesSetting();
            GlobalParam.Instance.PrecisionPressureGauge.Accuracy.SystemAccuracyList =
                new ObservableCollection<double>(SystemSetHelper.PrecisePressureGaugeSystemAccuracyList);
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PrecisionPressureGauge,
                KeyKindPrecisionPressureGauge.CustomAccuracyList);
            // The custom list is emptied before the row is checked. With no row, the list is empty
            // after the load rather than holding values from a previous one.
            GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList = new ObservableCollection<double>();
            if (set != null)
            {
                var xc = DataConverter.SplitWithIC(set.Value, ':');
                GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList =
                    new ObservableCollection<double>(xc);
            }

            // 0.16 stays unless the stored text parses.
            GlobalParam.Instance.PrecisionPressureGauge.Accuracy.DefaultAccuracy = 0.16;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PrecisionPressureGauge,
                KeyKindPrecisionPressureGauge.DefaultAccuracy);
            if (set != null)
            {
                var xc = 0.16;
                // This is the same culture-dependent double.TryParse as the dial gauge default
                // accuracy. Only a successful parse replaces the 0.16 set just above.
                if (double.TryParse(set.Value, out xc))
                {
                    GlobalParam.Instance.PrecisionPressureGauge.Accuracy.DefaultAccuracy = xc;
                }
            }
            // Accuracy_300 has its own system list, its own custom-list key CustomAccuracyList_300
            // and its own default row DefaultAccuracy_300. All of these are separate from Accuracy
            // above.
            if (GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300 == null)
                GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300 = new PrecisionDial300AccuracyGradesSetting();
            GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.SystemAccuracyList =
               new ObservableCollection<double>(SystemSetHelper.PrecisePressureGaugeSystemAccuracyListGrid_300);
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PrecisionPressureGauge,
                KeyKindPrecisionPressureGauge.CustomAccuracyList_300);
            GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.CustomAccuracyList = new ObservableCollection<double>();
            if (set != null)
            {
                var xc = DataConverter.SplitWithIC(set.Value, ':');
                GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.CustomAccuracyList =
                    new ObservableCollection<double>(xc);
            }

            // The _300 default is 0.25. The 0.16 placed in xc below is overwritten by TryParse and
            // never used.
            GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.DefaultAccuracy = 0.25;
            // The _300 default row is read after the _300 custom list, and the two do not
            // interact. The parsed default is not checked against either list.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PrecisionPressureGauge,
                KeyKindPrecisionPressureGauge.DefaultAccuracy_300);
            if (set != null)
            {
                var xc = 0.16;
                if (double.TryParse(set.Value, out xc))
                {
                    GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.DefaultAccuracy = xc;
                }
            }
            // The three _300 tolerance lists, for zero, general and tapping, come only from
            // SystemSetHelper and are rebuilt on every load.
            GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.SystemAccuracyTolerance0List = new ObservableCollection<double>(SystemSetHelper.PrecisePressureGaugeSystemAccuracyListGrid_300_Tolerance0);
            GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.SystemAccuracyToleranceList = new ObservableCollection<double>(SystemSetHelper.PrecisePressureGaugeSystemAccuracyListGrid_300_Tolerance);
            GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.SystemAccuracyToleranceOfTappingList = new ObservableCollection<double>(SystemSetHelper.PrecisePressureGaugeSystemAccuracyListGrid_300_ToleranceofTapping);

            // The precision gauge reads CalculationMethod, the not-tapped method and the rounding
            // method with the same Enum.TryParse rule as the dial gauge. A failed parse keeps each
            // earlier value.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PrecisionPressureGauge, KeyKindPrecisionPressureGauge.CalculationMethod);
            if (set != null)
            {
                CalculationMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.PrecisionPressureGauge.CalculationMethod = temp;
                }
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PrecisionPressureGauge, KeyKindPrecisionPressureGauge.CalculationMethodAboutNotTappedValue);
            if (set != null)
            {
                CalculationMethodAboutNotTappedReadingError temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.PrecisionPressureGauge.CalculationMethodAboutNotTappedValue = temp;
                }
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PrecisionPressureGauge, KeyKindPrecisionPressureGauge.ReferenceValueRoundMehtod);
            if (set != null)
            {
                ReferenceValueRoundingMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.PrecisionPressureGauge.ReferenceValueRoundMehtod = temp;
                }
            }


            if (GlobalParam.Instance.PrecisionPressureGauge.RecognizerEstimatedAccuracy == null)
            {
                GlobalParam.Instance.PrecisionPressureGauge.RecognizerEstimatedAccuracy = new EstimatedAccuracySetting();
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PrecisionPressureGauge, KeyKindPrecisionPressureGauge.RecognizerEstimatedAccuracyEnabled);
            // Same enabled rule as the dial gauge: only a stored "0" disables the precision gauge
            // recognizer accuracy.
            GlobalParam.Instance.PrecisionPressureGauge.RecognizerEstimatedAccuracy.IsEnabled = set?.Value.Equals("0") != true;

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PrecisionPressureGauge, KeyKindPrecisionPressureGauge.RecognizerEstimatedAccuracy);
            // The precision recognizer falls back to 0.2, as the dial gauge does. The locomotive
            // gauge below uses 0.1.
            var recognizerPrecisionPressureGaugeEstimatedAccuracyResult = 0.2;
            if (set != null && DataConverter.ICStringToDouble(set.Value, out recognizerPrecisionPressureGaugeEstimatedAccuracyResult))
            {
                GlobalParam.Instance.PrecisionPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy = recognizerPrecisionPressureGaugeEstimatedAccuracyResult;
            }
            else
            {
                GlobalParam.Instance.PrecisionPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy = 0.2;
            }
            #endregion

            #region 压力变送器

            // The transmitter set-point counts default to 9 and 5 for the two accuracy classes.
            // Unparsable text gives 0.
            if (GlobalParam.Instance.PressureTransmitter == null)
                GlobalParam.Instance.PressureTransmitter = new PressureTransmitterCalibrationSetting();

            // The settings object is PressureTransmitter, but its rows live under
            // CategoryCalSettingsKind.TransmitterPressureGauge with
            // KeyKindTransmitterPressureGauge keys. These names must stay paired for the stored
            // rows to be found.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.TransmitterPressureGauge,
                KeyKindTransmitterPressureGauge.ZeroPointOneAccuracySetPointNumber);
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber = xc;
            }
            else
            {
                GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber = 9;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.TransmitterPressureGauge,
                KeyKindTransmitterPressureGauge.ZeroPointTwoAccuracySetPointNumber);
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber = xc;
            }
            else
            {
                GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber = 5;
            }
            // The transmitter has no estimated-accuracy row and no default-accuracy row here. Only
            // the two set-point counts, the wording, the grade lists and two methods are read.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.TransmitterPressureGauge,
                KeyKindTransmitterPressureGauge.WordsOfCertificate);
            if (set != null)
            {
                GlobalParam.Instance.PressureTransmitter.WordsOfCertificate = set.Value;
            }

            // Accuracy is a TransmitterAccuracyGradesSetting, which also carries the hysteresis
            // tolerance list set a few lines below.
            if (GlobalParam.Instance.PressureTransmitter.Accuracy == null)
                GlobalParam.Instance.PressureTransmitter.Accuracy = new TransmitterAccuracyGradesSetting();
            GlobalParam.Instance.PressureTransmitter.Accuracy.SystemAccuracyList =
                new ObservableCollection<double>(SystemSetHelper.PressureTransmitterSystemAccuracyList);
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.TransmitterPressureGauge, KeyKindTransmitterPressureGauge.CustomAccuracyList);
            GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList = new ObservableCollection<double>();
            if (set != null)
            {
                var xc = DataConverter.SplitWithIC(set.Value, ':');
                GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList =
                    new ObservableCollection<double>(xc);
            }
            // The hysteresis list comes only from SystemSetHelper, with no stored row, so it is
            // rebuilt unchanged on every load.
            GlobalParam.Instance.PressureTransmitter.Accuracy.SystemAccuracyToleranceOfHysteresisList = new ObservableCollection<double>(SystemSetHelper.PressureTransmitterSystemAccuracyList_ToleranceOfHysteresis);

            // The transmitter reads CalculationMethod and the rounding method but no not-tapped
            // method. That property keeps whatever value it already had.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.TransmitterPressureGauge, KeyKindTransmitterPressureGauge.CalculationMethod);
            if (set != null)
            {
                CalculationMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.PressureTransmitter.CalculationMethod = temp;
                }
            }          

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.TransmitterPressureGauge, KeyKindTransmitterPressureGauge.ReferenceValueRoundMehtod);
            if (set != null)
            {
                ReferenceValueRoundingMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.PressureTransmitter.ReferenceValueRoundMehtod = temp;
                }
            }
            #endregion

            #region 数字压力表

            // The digital gauge set-point counts default to 11 and 5. Unparsable text gives 0.
            if (GlobalParam.Instance.DigitalPressureGauge == null)
                GlobalParam.Instance.DigitalPressureGauge = new DigitalPressureGaugeCalibrationSetting();
            // The two counts use the ZeroPointZeroFive and ZeroPointOne keys, a different pair
            // from the transmitter's ZeroPointOne and ZeroPointTwo. Each count has its own
            // fallback.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DigitalPressureGauge,
                KeyKindDigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber);
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber = xc;
            }
            else
            {
                GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber = 11;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DigitalPressureGauge,
                KeyKindDigitalPressureGauge.ZeroPointOneAccuracySetPointNumber);
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracySetPointNumber = xc;
            }
            else
            {
                GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracySetPointNumber = 5;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DigitalPressureGauge,
                KeyKindDigitalPressureGauge.WordsOfCertificate);
            if (set != null)
            {
                GlobalParam.Instance.DigitalPressureGauge.WordsOfCertificate = set.Value;
            }

            // The digital gauge uses a plain AccuracyGradesSetting and reads no default-accuracy
            // row. Only the system and custom lists are filled.
            if (GlobalParam.Instance.DigitalPressureGauge.Accuracy == null)
                GlobalParam.Instance.DigitalPressureGauge.Accuracy = new AccuracyGradesSetting();
            GlobalParam.Instance.DigitalPressureGauge.Accuracy.SystemAccuracyList =
                new ObservableCollection<double>(SystemSetHelper.DigitalPressureGaugeSystemAccuracyList);
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DigitalPressureGauge,
                KeyKindDigitalPressureGauge.CustomAccuracyList);
            GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList = new ObservableCollection<double>();
            if (set != null)
            {
                var xc = DataConverter.SplitWithIC(set.Value, ':');
                GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList =
                    new ObservableCollection<double>(xc);
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DigitalPressureGauge, KeyKindDigitalPressureGauge.CalculationMethod);
            if (set != null)
            {
                CalculationMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.DigitalPressureGauge.CalculationMethod = temp;
                }
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DigitalPressureGauge, KeyKindDigitalPressureGauge.ReferenceValueRoundMehtod);
            if (set != null)
            {
                ReferenceValueRoundingMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.DigitalPressureGauge.ReferenceValueRoundMehtod = temp;
                }
            }

            // The cycle counts accept any integer int.TryParse accepts, so "0" or "-1" is stored
            // as is. Only text that fails to parse, or a missing row, gives the fallback.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DigitalPressureGauge,
                KeyKindDigitalPressureGauge.DigitalZeroPointZeroFiveAccuracyCycles);
            // Unlike the set-point counts, a value int.TryParse rejects falls back to the default
            // of 2 cycles, the same as a missing row.
            if (set != null && int.TryParse(set.Value, out var digitalZeroPointZeroFiveAccuracyCycles))
            {
                GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracyCycles = digitalZeroPointZeroFiveAccuracyCycles;
            }
            else
            {
                GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracyCycles = 2;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DigitalPressureGauge,
                KeyKindDigitalPressureGauge.ZeroPointOneAccuracyCycles);
            // A missing row or an unparsable value both give 1 cycle.
            if (set != null && int.TryParse(set.Value, out var digitalZeroPointOneAccuracyCycles))
            {
                GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracyCycles = digitalZeroPointOneAccuracyCycles;
            }
            else
            {
                GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracyCycles = 1;
            }

            // The key is a plain string literal, not a KeyKind constant. It must match the stored
            // key text exactly.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DigitalPressureGauge, "DigitalStabliltyIsStandardTestMethod");
            // An empty stored value counts as missing and gives false. Otherwise only "1" gives
            // true.
            if (set is not null && false == string.IsNullOrEmpty(set.Value))
            {
                GlobalParam.Instance.DigitalPressureGauge.DigitalStabliltyIsStandardTestMethod = set.Value == "1";
            }
            else
            {
                GlobalParam.Instance.DigitalPressureGauge.DigitalStabliltyIsStandardTestMethod = false;
            }

            // The key is IsCheckStabilityUnderZeroPointZeroFive while the property is
            // IsCheckStabilityBelowZeroPointZeroFive. This line is the only place pairing them, so
            // renaming one side needs this line changed too.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DigitalPressureGauge, KeyKindDigitalPressureGauge.IsCheckStabilityUnderZeroPointZeroFive);
            if (set is not null && false == string.IsNullOrEmpty(set.Value))
            {
                GlobalParam.Instance.DigitalPressureGauge.IsCheckStabilityBelowZeroPointZeroFive = set.Value == "1";
            }
            else
            {
                GlobalParam.Instance.DigitalPressureGauge.IsCheckStabilityBelowZeroPointZeroFive = false;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DigitalPressureGauge, KeyKindDigitalPressureGauge.StabilityNoteFirst);
            // An empty stored note is kept. Only a missing row uses the language resource.
            if (set is not null)
            {
                GlobalParam.Instance.DigitalPressureGauge.StabilityNoteFirst = set.Value;
            }
            else
            {
                GlobalParam.Instance.DigitalPressureGauge.StabilityNoteFirst = LanguageHelper.Instance.GetString("LANG_MODULE_VERIFICATIONRESULT_FIRST");
            }

            // The adjusted note follows the same rule as the first note: an empty stored value is
            // kept, and only a missing row uses the language resource.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DigitalPressureGauge, KeyKindDigitalPressureGauge.StabilityNoteAdjusted);
            if (set is not null)
            {
                GlobalParam.Instance.DigitalPressureGauge.StabilityNoteAdjusted = set.Value;
            }
            else
            {
                GlobalParam.Instance.DigitalPressureGauge.StabilityNoteAdjusted = LanguageHelper.Instance.GetString("LANG_MODULE_VERIFICATIONRESULT_ADJUSTED");
            }

            // Same rule as the two stability flags above: a null or empty value counts as missing
            // and gives false, and only "1" gives true.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DigitalPressureGauge, KeyKindDigitalPressureGauge.DigitalEnableBarometerCalibrationAndAdjustment);
            if (set is not null && false == string.IsNullOrEmpty(set.Value))
            {
                GlobalParam.Instance.DigitalPressureGauge.DigitalEnableBarometerCalibrationAndAdjustment = set.Value == "1";
            }
            else
            {
                GlobalParam.Instance.DigitalPressureGauge.DigitalEnableBarometerCalibrationAndAdjustment = false;
            }

            #endregion

            #region 压力开关

            // The switch block reads no set-point count, estimated accuracy or CalculationMethod.
            // Besides wording and grade lists, it reads two flags and the rounding method.
            if (GlobalParam.Instance.PressureSwitch == null)
                GlobalParam.Instance.PressureSwitch = new PressureSwitchCalibrationSetting();
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.SwitchPressureGauge,
                KeyKindSwitchPressureGauge.WordsOfCertificate);
            if (set != null)
            {
                GlobalParam.Instance.PressureSwitch.WordsOfCertificate = set.Value;
            }

            if (GlobalParam.Instance.PressureSwitch.Accuracy == null)
                GlobalParam.Instance.PressureSwitch.Accuracy = new AccuracyGradesSetting();
            GlobalParam.Instance.PressureSwitch.Accuracy.SystemAccuracyList =
                new ObservableCollection<double>(SystemSetHelper.PressureSwitchSystemAccuracyList);
            // Here the custom list is emptied before the lookup, the reverse of the other blocks.
            // The lookup does not touch the list, so the result is the same.
            GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList = new ObservableCollection<double>();
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.SwitchPressureGauge,
                KeyKindSwitchPressureGauge.CustomAccuracyList);
            if (set != null)
            {
                var xc = DataConverter.SplitWithIC(set.Value, ':');
                GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList =
                    new ObservableCollection<double>(xc);
            }

            // IsControlWorkPressure and IsOnlyShowOriginalData get no default before their reads.
            // With no row they keep the value from construction or an earlier load.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.SwitchPressureGauge,
                KeyKindSwitchPressureGauge.IsControlWorkPressure);
            if (set != null)
            {
                GlobalParam.Instance.PressureSwitch.IsControlWorkPressure = (set.Value.Equals("1"));
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.SwitchPressureGauge,
                KeyKindSwitchPressureGauge.IsOnlyShowOriginalData);
            if (set != null)
            {
                GlobalParam.Instance.PressureSwitch.IsOnlyShowOriginalData = (set.Value.Equals("1"));
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.SwitchPressureGauge,
                KeyKindSwitchPressureGauge.ReferenceValueRoundMehtod);
            if (set != null)
            {
                ReferenceValueRoundingMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.PressureSwitch.ReferenceValueRoundMehtod = temp;
                }
            }

            #endregion

            #region 压力传感器

            // The sensor block has the same shape as the transmitter block but uses the
            // ZeroPointZeroFive and ZeroPointOne keys, with fallbacks of 9 and 6. It reads no
            // CalculationMethod.
            if (GlobalParam.Instance.PressureSensor == null)
                GlobalParam.Instance.PressureSensor = new PressureSensorCalibrationSetting();
            // The category and keys for the pressure sensor are plain strings. They must match the
            // stored text exactly, including the "ReferenceValueRoundMehtod" spelling below.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, "PressureSensor",
                "ZeroPointZeroFiveAccuracySetPointNumber");
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.PressureSensor.ZeroPointZeroFiveAccuracySetPointNumber = xc;
            }
            else
            {
                GlobalParam.Instance.PressureSensor.ZeroPointZeroFiveAccuracySetPointNumber = 9;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, "PressureSensor",
                "ZeroPointOneAccuracySetPointNumber");
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.PressureSensor.ZeroPointOneAccuracySetPointNumber = xc;
            }
            else
            {
                GlobalParam.Instance.PressureSensor.ZeroPointOneAccuracySetPointNumber = 6;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, "PressureSensor",
                "WordsOfCertificate");
            if (set != null)
            {
                GlobalParam.Instance.PressureSensor.WordsOfCertificate = set.Value;
            }

            // The sensor grade setting is a plain AccuracyGradesSetting. Its system list comes
            // from SystemSetHelper.PressureSensorSystemAccuracyList and is rebuilt on every load.
            if (GlobalParam.Instance.PressureSensor.Accuracy == null)
                GlobalParam.Instance.PressureSensor.Accuracy = new AccuracyGradesSetting();
            GlobalParam.Instance.PressureSensor.Accuracy.SystemAccuracyList =
                new ObservableCollection<double>(SystemSetHelper.PressureSensorSystemAccuracyList);
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, "PressureSensor",
                "CustomAccuracyList");
            GlobalParam.Instance.PressureSensor.Accuracy.CustomAccuracyList = new ObservableCollection<double>();
            if (set != null)
            {
                var xc = DataConverter.SplitWithIC(set.Value, ':');
                GlobalParam.Instance.PressureSensor.Accuracy.CustomAccuracyList = new ObservableCollection<double>(xc);
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, "PressureSensor",
                "ReferenceValueRoundMehtod");
            if (set != null)
            {
                ReferenceValueRoundingMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.PressureSensor.ReferenceValueRoundMehtod = temp;
                }
            }

            #endregion

            #region 压力控制器

            // The controller set-point counts default to 11 and 6.
            if (GlobalParam.Instance.PressureController == null)
                GlobalParam.Instance.PressureController = new PressureControllerCalibrationSetting();
            // The controller counts use the same ZeroPointZeroFive and ZeroPointOne keys as the
            // digital gauge, each from KeyKindPressureController.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureController,
                KeyKindPressureController.ZeroPointZeroFiveAccuracySetPointNumber);
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.PressureController.ZeroPointZeroFiveAccuracySetPointNumber = xc;
            }
            else
            {
                GlobalParam.Instance.PressureController.ZeroPointZeroFiveAccuracySetPointNumber = 11;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureController,
                KeyKindPressureController.ZeroPointOneAccuracySetPointNumber);
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.PressureController.ZeroPointOneAccuracySetPointNumber = xc;
            }
            else
            {
                GlobalParam.Instance.PressureController.ZeroPointOneAccuracySetPointNumber = 6;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureController,
                KeyKindPressureController.WordsOfCertificate);
            if (set != null)
            {
                GlobalParam.Instance.PressureController.WordsOfCertificate = set.Value;
            }

            if (GlobalParam.Instance.PressureController.Accuracy == null)
                GlobalParam.Instance.PressureController.Accuracy = new AccuracyGradesSetting();
            GlobalParam.Instance.PressureController.Accuracy.SystemAccuracyList =
                new ObservableCollection<double>(SystemSetHelper.PressureConrollerSystemAccuracyList);
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureController, KeyKindPressureController.CustomAccuracyList);
            GlobalParam.Instance.PressureController.Accuracy.CustomAccuracyList = new ObservableCollection<double>();
            if (set != null)
            {
                var xc = DataConverter.SplitWithIC(set.Value, ':');
                GlobalParam.Instance.PressureController.Accuracy.CustomAccuracyList = new ObservableCollection<double>(xc);
            }

            // The controller reads CalculationMethod and the rounding method, but no not-tapped
            // method and no cycle counts.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PressureController, KeyKindPressureController.CalculationMethod);
            if (set != null)
            {
                CalculationMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.PressureController.CalculationMethod = temp;
                }
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PressureController,
                KeyKindPressureController.ReferenceValueRoundMehtod);
            if (set != null)
            {
                ReferenceValueRoundingMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.PressureController.ReferenceValueRoundMehtod = temp;
                }
            }
            #endregion

            #region 压力式血压计

            // The sphygmomanometer follows the dial gauge pattern for estimated accuracy, with 0.2
            // for a missing row. It falls back to 6 set points and has no default-accuracy row or
            // tolerance lists.
            if (GlobalParam.Instance.Sphygmomanometer == null)
                GlobalParam.Instance.Sphygmomanometer = new SphygmomanometerCalibrationSetting();
            GlobalParam.Instance.Sphygmomanometer.EstimatedAccuracyList = SystemSetHelper.EstimatedAccuracyList;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Sphygmomanometer,
                KeyKindSphygmomanometer.EstimatedAccuracy);
            if (set != null)
            {
                var xc = ACalProductInfo.Company == CompanyName.IC ? 0.2 : 1;
                DataConverter.ICStringToDouble(set.Value, out xc);
                GlobalParam.Instance.Sphygmomanometer.DefaultEstimatedAccuracy = xc;
            }
            else
            {
                GlobalParam.Instance.Sphygmomanometer.DefaultEstimatedAccuracy = 0.2;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Sphygmomanometer,
                KeyKindSphygmomanometer.SetPointNumber);
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.Sphygmomanometer.SetPointNumber = xc;
            }
            else
            {
                GlobalParam.Instance.Sphygmomanometer.SetPointNumber = 6;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Sphygmomanometer,
                KeyKindSphygmomanometer.WordsOfCertificate);
            if (set != null)
            {
                GlobalParam.Instance.Sphygmomanometer.WordsOfCertificate = set.Value;
            }

            if (GlobalParam.Instance.Sphygmomanometer.Accuracy == null)
                GlobalParam.Instance.Sphygmomanometer.Accuracy = new AccuracyGradesSetting();
            GlobalParam.Instance.Sphygmomanometer.Accuracy.SystemAccuracyList =
                new ObservableCollection<double>(SystemSetHelper.SphygmomanometerSystemAccuracyList);
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Sphygmomanometer,
                KeyKindSphygmomanometer.CustomAccuracyList);
            GlobalParam.Instance.Sphygmomanometer.Accuracy.CustomAccuracyList = new ObservableCollection<double>();
            if (set != null)
            {
                var xc = DataConverter.SplitWithIC(set.Value, ':');
                GlobalParam.Instance.Sphygmomanometer.Accuracy.CustomAccuracyList = new ObservableCollection<double>(xc);
            }

            // The sphygmomanometer reads CalculationMethod and the rounding method but not the
            // not-tapped method.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Sphygmomanometer,
                KeyKindSphygmomanometer.CalculationMethod);
            if (set != null)
            {
                CalculationMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.Sphygmomanometer.CalculationMethod = temp;
                }
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Sphygmomanometer, KeyKindSphygmomanometer.ReferenceValueRoundMehtod);
            if (set != null)
            {
                ReferenceValueRoundingMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.Sphygmomanometer.ReferenceValueRoundMehtod = temp;
                }
            }
            #endregion

            #region 压力调节器

            // The regulator uses the same fallbacks as the sphygmomanometer, 0.2 estimated
            // accuracy and 6 set points. It also reads the not-tapped method further down.
            if (GlobalParam.Instance.PressureRegulator == null)
                GlobalParam.Instance.PressureRegulator = new PressureRegulatorCalibrationSetting();
            GlobalParam.Instance.PressureRegulator.EstimatedAccuracyList = SystemSetHelper.EstimatedAccuracyList;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PressureRegulator,
                KeyKindPressureRegulator.EstimatedAccuracy);
            if (set != null)
            {
                var xc = ACalProductInfo.Company == CompanyName.IC ? 0.2 : 1;
                DataConverter.ICStringToDouble(set.Value, out xc);
                GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy = xc;
            }
            else
            {
                GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy = 0.2;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PressureRegulator,
                KeyKindPressureRegulator.SetPointNumber);
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.PressureRegulator.SetPointNumber = xc;
            }
            else
            {
                GlobalParam.Instance.PressureRegulator.SetPointNumber = 6;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PressureRegulator,
                KeyKindPressureRegulator.WordsOfCertificate);
            if (set != null)
            {
                GlobalParam.Instance.PressureRegulator.WordsOfCertificate = set.Value;
            }

            if (GlobalParam.Instance.PressureRegulator.Accuracy == null)
                GlobalParam.Instance.PressureRegulator.Accuracy = new AccuracyGradesSetting();
            GlobalParam.Instance.PressureRegulator.Accuracy.SystemAccuracyList =
                new ObservableCollection<double>(SystemSetHelper.PressureRegulatorSystemAccuracyList);
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PressureRegulator,
                KeyKindPressureRegulator.CustomAccuracyList);
            GlobalParam.Instance.PressureRegulator.Accuracy.CustomAccuracyList = new ObservableCollection<double>();
            if (set != null)
            {
                var xc = DataConverter.SplitWithIC(set.Value, ':');
                GlobalParam.Instance.PressureRegulator.Accuracy.CustomAccuracyList = new ObservableCollection<double>(xc);
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PressureRegulator,
                KeyKindPressureRegulator.CalculationMethod);
            if (set != null)
            {
                CalculationMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.PressureRegulator.CalculationMethod = temp;
                }
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PressureRegulator,
                KeyKindPressureRegulator.CalculationMethodAboutNotTappedValue);
            if (set != null)
            {
                CalculationMethodAboutNotTappedReadingError temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.PressureRegulator.CalculationMethodAboutNotTappedValue = temp;
                }
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PressureRegulator,
                KeyKindPressureRegulator.ReferenceValueRoundMehtod);
            if (set != null)
            {
                ReferenceValueRoundingMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.PressureRegulator.ReferenceValueRoundMehtod = temp;
                }
            }

            #endregion

            #region 压力调节流量计
            //压力调节器流量计

            if (GlobalParam.Instance.PressureRegulatorWithFlowmeter == null)
                GlobalParam.Instance.PressureRegulatorWithFlowmeter =
                    new PressureRegulatorWithFlowmeterCalibrationSetting();
            // The pressure and flowmeter estimated-accuracy lists both come from
            // SystemSetHelper.EstimatedAccuracyList.
            GlobalParam.Instance.PressureRegulatorWithFlowmeter.EstimatedAccuracyList =
                SystemSetHelper.EstimatedAccuracyList;
            GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowmeterEstimatedAccuracyList =
                SystemSetHelper.EstimatedAccuracyList;
            // The pressure-side estimated accuracy uses the same company seed and the same 0.2
            // missing-row fallback as the plain regulator.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureRegulatorWithFlowmeter,
                KeyKindPressureRegulatorWithFlowmeter.EstimatedAccuracy);
            if (set != null)
            {
                var xc = ACalProductInfo.Company == CompanyName.IC ? 0.2 : 1;
                DataConverter.ICStringToDouble(set.Value, out xc);
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy = xc;
            }
            else
            {
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy = 0.2;
            }

            // The flowmeter estimated accuracy has its own key and property, with the same company
            // seed and the same 0.2 missing-row fallback as the pressure side.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureRegulatorWithFlowmeter,
                KeyKindPressureRegulatorWithFlowmeter.FlowmeterEstimatedAccuracy);
            if (set != null)
            {
                var xc = ACalProductInfo.Company == CompanyName.IC ? 0.2 : 1;
                DataConverter.ICStringToDouble(set.Value, out xc);
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultFlowmeterEstimatedAccuracy = xc;
            }
            else
            {
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultFlowmeterEstimatedAccuracy = 0.2;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureRegulatorWithFlowmeter,
                KeyKindPressureRegulatorWithFlowmeter.SetPointNumber);
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.SetPointNumber = xc;
            }
            else
            {
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.SetPointNumber = 6;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureRegulatorWithFlowmeter,
                KeyKindPressureRegulatorWithFlowmeter.SetPointNumberFlowmeter);
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.SetPointNumberFlowmeter = xc;
            }
            else
            {
                // The flowmeter default is 3 set points; the pressure side defaults to 6.
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.SetPointNumberFlowmeter = 3;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureRegulatorWithFlowmeter,
                KeyKindPressureRegulatorWithFlowmeter.WordsOfCertificate);
            if (set != null)
            {
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.WordsOfCertificate = set.Value;
            }

            // The pressure-side grade list comes from
            // SystemSetHelper.PressureRegulatorWithFlowmeterSystemAccuracyList. The flowmeter
            // grade list below comes from SystemSetHelper.FlowmeterSystemAccuracyList.
            if (GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy == null)
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy = new AccuracyGradesSetting();
            GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy.SystemAccuracyList =
                new ObservableCollection<double>(SystemSetHelper.PressureRegulatorWithFlowmeterSystemAccuracyList);
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureRegulatorWithFlowmeter,
                KeyKindPressureRegulatorWithFlowmeter.CustomAccuracyList);
            GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy.CustomAccuracyList =
                new ObservableCollection<double>();
            if (set != null)
            {
                var xc = DataConverter.SplitWithIC(set.Value, ':');
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy.CustomAccuracyList =
                    new ObservableCollection<double>(xc);
            }

            // The flowmeter part has its own accuracy grades, separate from the pressure Accuracy
            // above.
            if (GlobalParam.Instance.PressureRegulatorWithFlowmeter.AccuracyFlowmeter == null)
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.AccuracyFlowmeter = new AccuracyGradesSetting();
            GlobalParam.Instance.PressureRegulatorWithFlowmeter.AccuracyFlowmeter.SystemAccuracyList =
                new ObservableCollection<double>(SystemSetHelper.FlowmeterSystemAccuracyList);
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureRegulatorWithFlowmeter,
                KeyKindPressureRegulatorWithFlowmeter.CustomAccuracyListFlowmeter);
            GlobalParam.Instance.PressureRegulatorWithFlowmeter.AccuracyFlowmeter.CustomAccuracyList =
                new ObservableCollection<double>();
            if (set != null)
            {
                var xc = DataConverter.SplitWithIC(set.Value, ':');
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.AccuracyFlowmeter.CustomAccuracyList =
                    new ObservableCollection<double>(xc);
            }

            // The density setting object is created only once. Later loads refresh its lists in
            // place on the same object.
            if (GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowMediumDensity == null)
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowMediumDensity =
                    new FlowTransferMediumDensitySetting();
            // The system density list is rebuilt from the built-in defaults on every load. Only
            // the custom list comes from storage.
            GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowMediumDensity.SystemMediumDensityList =
                FlowTransferMediumDensity.GetDefualtMediumDensityList();
            // Unlike the custom accuracy lists, the custom density list is not reset before this
            // read. With no row, it keeps the list from construction or an earlier load.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureRegulatorWithFlowmeter,
                KeyKindPressureRegulatorWithFlowmeter.CustomMediumDensityList);
            // The stored text is decoded from Base64 and the bytes are passed to
            // SerializerFactory.BinaryDeserialize with the
            // ObservableCollection<FlowTransferMediumDensity> type. The pattern match then assigns
            // the result only when it has that exact collection type.
            if (set != null)
            {
                // Convert.FromBase64String throws FormatException on text that is not valid
                // Base64. Nothing here catches it, so the rest of the load is skipped. If the
                // deserialized object is not an ObservableCollection<FlowTransferMediumDensity>,
                // the custom list is left as it was.
                if (SerializerFactory.BinaryDeserialize(typeof(ObservableCollection<FlowTransferMediumDensity>),
                        Convert.FromBase64String(set.Value)) is ObservableCollection<FlowTransferMediumDensity> result)
                    GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowMediumDensity.CustomMediumDensityList =
                        result;
            }

            // The regulator with flowmeter reads all three methods: calculation, not-tapped and
            // rounding, each under the Enum.TryParse rule.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureRegulatorWithFlowmeter,
                KeyKindPressureRegulatorWithFlowmeter.CalculationMethod);
            if (set != null)
            {
                CalculationMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.PressureRegulatorWithFlowmeter.CalculationMethod = temp;
                }
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureRegulatorWithFlowmeter,
                KeyKindPressureRegulatorWithFlowmeter.CalculationMethodAboutNotTappedValue);
            if (set != null)
            {
                CalculationMethodAboutNotTappedReadingError temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.PressureRegulatorWithFlowmeter.CalculationMethodAboutNotTappedValue = temp;
                }
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureRegulatorWithFlowmeter,
                KeyKindPressureRegulatorWithFlowmeter.ReferenceValueRoundMehtod);
            if (set != null)
            {
                ReferenceValueRoundingMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.PressureRegulatorWithFlowmeter.ReferenceValueRoundMehtod = temp;
                }
            }
            #endregion

            #region 机车压力表

            // The locomotive block combines the dial gauge pieces: estimated accuracy with 0.2 for
            // a missing row, 10 set points, a 1.6 default accuracy, two tolerance lists and a
            // recognizer block.
            if (GlobalParam.Instance.LocomotivePressureGauge == null)
                GlobalParam.Instance.LocomotivePressureGauge = new LocomotivePressureGaugeCalibrationSetting();
            GlobalParam.Instance.LocomotivePressureGauge.EstimatedAccuracyList = SystemSetHelper.EstimatedAccuracyList;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.LocomotivePressureGauge,
                KeyKindLocomotivePressureGauge.EstimatedAccuracy);
            if (set != null)
            {
                var xc = ACalProductInfo.Company == CompanyName.IC ? 0.2 : 1;
                DataConverter.ICStringToDouble(set.Value, out xc);

                GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy = xc;
            }
            else
            {
                GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy = 0.2;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.LocomotivePressureGauge,
                KeyKindLocomotivePressureGauge.SetPointNumber);
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.LocomotivePressureGauge.SetPointNumber = xc;
            }
            else
            {
                GlobalParam.Instance.LocomotivePressureGauge.SetPointNumber = 10;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.LocomotivePressureGauge,
                KeyKindLocomotivePressureGauge.WordsOfCertificate);
            if (set != null)
            {
                GlobalParam.Instance.LocomotivePressureGauge.WordsOfCertificate = set.Value;
            }

            // Here the default accuracy is set before the system list, the reverse of the dial
            // gauge order. The two do not depend on each other, so the order changes nothing.
            if (GlobalParam.Instance.LocomotivePressureGauge.Accuracy == null)
                GlobalParam.Instance.LocomotivePressureGauge.Accuracy = new LocomotiveAccuracyGradesSetting();
            // The locomotive default is 1.6. The 0.16 seed in xc is overwritten by TryParse.
            GlobalParam.Instance.LocomotivePressureGauge.Accuracy.DefaultAccuracy = 1.6;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.LocomotivePressureGauge,
                KeyKindLocomotivePressureGauge.DefaultAccuracy);
            if (set != null)
            {
                var xc = 0.16;
                // This is the same culture-dependent double.TryParse as the dial gauge default
                // accuracy. Only a successful parse replaces the 1.6 set above.
                if (double.TryParse(set.Value, out xc))
                {
                    GlobalParam.Instance.LocomotivePressureGauge.Accuracy.DefaultAccuracy = xc;
                }
            }
            GlobalParam.Instance.LocomotivePressureGauge.Accuracy.SystemAccuracyList =
                new ObservableCollection<double>(SystemSetHelper.LocomotivePressureGaugeSystemAccuracyList);
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.LocomotivePressureGauge,
                KeyKindLocomotivePressureGauge.CustomAccuracyList);
            GlobalParam.Instance.LocomotivePressureGauge.Accuracy.CustomAccuracyList = new ObservableCollection<double>();
            if (set != null)
            {
                var xc = DataConverter.SplitWithIC(set.Value, ':');
                GlobalParam.Instance.LocomotivePressureGauge.Accuracy.CustomAccuracyList = new ObservableCollection<double>(xc);
            }

            // The locomotive tolerance lists come from their own SystemSetHelper lists, not the
            // dial gauge ones, and are rebuilt on every load.
            GlobalParam.Instance.LocomotivePressureGauge.Accuracy.SystemAccuracyTolerance0_90List = new ObservableCollection<double>(SystemSetHelper.LocomotivePressureGaugeSystemAccuracyListTolerance0_90);
            GlobalParam.Instance.LocomotivePressureGauge.Accuracy.SystemAccuracyTolerance90_100List = new ObservableCollection<double>(SystemSetHelper.LocomotivePressureGaugeSystemAccuracyListTolerance90_100);
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.LocomotivePressureGauge, KeyKindLocomotivePressureGauge.CalculationMethod);
            if (set != null)
            {
                CalculationMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.LocomotivePressureGauge.CalculationMethod = temp;
                }
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.LocomotivePressureGauge, KeyKindLocomotivePressureGauge.CalculationMethodAboutNotTappedValue);
            if (set != null)
            {
                CalculationMethodAboutNotTappedReadingError temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.LocomotivePressureGauge.CalculationMethodAboutNotTappedValue = temp;
                }
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.LocomotivePressureGauge, KeyKindLocomotivePressureGauge.ReferenceValueRoundMehtod);
            if (set != null)
            {
                ReferenceValueRoundingMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.LocomotivePressureGauge.ReferenceValueRoundMehtod = temp;
                }
            }


            if (GlobalParam.Instance.LocomotivePressureGauge.RecognizerEstimatedAccuracy == null)
            {
                GlobalParam.Instance.LocomotivePressureGauge.RecognizerEstimatedAccuracy = new EstimatedAccuracySetting();
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.LocomotivePressureGauge, KeyKindLocomotivePressureGauge.RecognizerEstimatedAccuracyEnabled);
            // Same enabled rule as the dial and precision gauges: only a stored "0" disables it.
            GlobalParam.Instance.LocomotivePressureGauge.RecognizerEstimatedAccuracy.IsEnabled = set?.Value.Equals("0") != true;

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.LocomotivePressureGauge, KeyKindLocomotivePressureGauge.RecognizerEstimatedAccuracy);
            // The locomotive recognizer default is 0.1, not the 0.2 used by the dial and precision
            // gauges.
            var recognizerLocomotivePressureGaugeEstimatedAccuracyResult = 0.1;
            // A failed conversion or a missing row both fall back to 0.1.
            if (set != null && DataConverter.ICStringToDouble(set.Value, out recognizerLocomotivePressureGaugeEstimatedAccuracyResult))
            {
                GlobalParam.Instance.LocomotivePressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy = recognizerLocomotivePressureGaugeEstimatedAccuracyResult;
            }
            else
            {
                GlobalParam.Instance.LocomotivePressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy = 0.1;
            }

            #endregion

            #region IP转换器
            // IP converters read no estimated accuracy and no not-tapped method. They fall back to
            // 10 set points when the row is missing.
            if (GlobalParam.Instance.IPConverters == null)
                GlobalParam.Instance.IPConverters = new IPConvertersCalibrationSetting();
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.IPConverters,
                KeyKindIPConverters.SetPointNumber);
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.IPConverters.SetPointNumber = xc;
            }
            else
            {
                GlobalParam.Instance.IPConverters.SetPointNumber = 10;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.IPConverters,
                KeyKindIPConverters.WordsOfCertificate);
            if (set != null)
            {
                GlobalParam.Instance.IPConverters.WordsOfCertificate = set.Value;
            }

            // IPConvertersAccuracyGradesSetting carries the hysteresis list. Both system lists are
            // set before the custom list is read, and neither depends on the stored row.
            if (GlobalParam.Instance.IPConverters.Accuracy == null)
                GlobalParam.Instance.IPConverters.Accuracy = new IPConvertersAccuracyGradesSetting();

            GlobalParam.Instance.IPConverters.Accuracy.SystemAccuracyList =
                new ObservableCollection<double>(SystemSetHelper.IPConvertersSystemAccuracyList);

            GlobalParam.Instance.IPConverters.Accuracy.SystemAccuracyToleranceOfHysteresisList =
            new ObservableCollection<double>(SystemSetHelper.IPConvertersSystemAccuracyList_ToleranceOfHysteresis);

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.IPConverters,
                KeyKindIPConverters.CustomAccuracyList);
            GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList = new ObservableCollection<double>();
            if (set != null)
            {
                var xc = DataConverter.SplitWithIC(set.Value, ':');
                GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList = new ObservableCollection<double>(xc);
            }
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.IPConverters, KeyKindIPConverters.CalculationMethod);
            if (set != null)
            {
                CalculationMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.IPConverters.CalculationMethod = temp;
                }
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.IPConverters, KeyKindIPConverters.ReferenceValueRoundMehtod);
            if (set != null)
            {
                ReferenceValueRoundingMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.IPConverters.ReferenceValueRoundMehtod = temp;
                }
            }
            #endregion

            #region 气压计

            // The barometer has no custom accuracy list read here. Only the system list is set.
            if (GlobalParam.Instance.AneroidBarometer == null)
                GlobalParam.Instance.AneroidBarometer = new AneroidBarometerCalibrationSetting();

            GlobalParam.Instance.AneroidBarometer.EstimatedAccuracyList = SystemSetHelper.EstimatedAccuracyList;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.AneroidBarometer,
                KeyKindAneroidBarometer.EstimatedAccuracy);
            if (set != null)
            {
                // For the barometer the seed is 0.1 or 1 depending on company. The missing-row
                // default is 0.1.
                var xc = ACalProductInfo.Company == CompanyName.IC ? 0.1 : 1;
                DataConverter.ICStringToDouble(set.Value, out xc);
                GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy = xc;
            }
            else
            {
                GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy = 0.1;
            }

            // The aneroid barometer falls back to 5 set points when the row is missing.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.AneroidBarometer,
                KeyKindAneroidBarometer.SetPointNumber);
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.AneroidBarometer.SetPointNumber = xc;
            }
            else
            {
                GlobalParam.Instance.AneroidBarometer.SetPointNumber = 5;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.AneroidBarometer,
                KeyKindAneroidBarometer.WordsOfCertificate);
            if (set != null)
            {
                GlobalParam.Instance.AneroidBarometer.WordsOfCertificate = set.Value;
            }

            if (GlobalParam.Instance.AneroidBarometer.Accuracy == null)
                GlobalParam.Instance.AneroidBarometer.Accuracy = new AccuracyGradesSetting();
            GlobalParam.Instance.AneroidBarometer.Accuracy.SystemAccuracyList =
                new ObservableCollection<double>(SystemSetHelper.AneroidBarometerSystemAccuracyList);

            // The aneroid barometer reads CalculationMethod and the rounding method but no
            // not-tapped method.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.AneroidBarometer,
                KeyKindAneroidBarometer.CalculationMethod);
            if (set != null)
            {
                CalculationMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.AneroidBarometer.CalculationMethod = temp;
                }
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.AneroidBarometer,
                KeyKindAneroidBarometer.ReferenceValueRoundMehtod);
            if (set != null)
            {
                ReferenceValueRoundingMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.AneroidBarometer.ReferenceValueRoundMehtod = temp;
                }
            }
            #endregion

            #region 电子气压计

            // The digital barometer reads no estimated accuracy and falls back to 6 set points.
            // Unlike the aneroid barometer, it reads a custom accuracy list.
            if (GlobalParam.Instance.DigitalBarometer == null)
                GlobalParam.Instance.DigitalBarometer = new DigitalBarometerCalibrationSetting();
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DigitalBarometer,
                KeyKindDigitalBarometer.SetPointNumber);
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.DigitalBarometer.SetPointNumber = xc;
            }
            else
            {
                GlobalParam.Instance.DigitalBarometer.SetPointNumber = 6;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DigitalBarometer,
                KeyKindDigitalBarometer.WordsOfCertificate);
            if (set != null)
            {
                GlobalParam.Instance.DigitalBarometer.WordsOfCertificate = set.Value;
            }

            if (GlobalParam.Instance.DigitalBarometer.Accuracy == null)
                GlobalParam.Instance.DigitalBarometer.Accuracy = new AccuracyGradesSetting();
            GlobalParam.Instance.DigitalBarometer.Accuracy.SystemAccuracyList =
                new ObservableCollection<double>(SystemSetHelper.DigitalBarometerSystemAccuracyList);
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DigitalBarometer,
                KeyKindDigitalBarometer.CustomAccuracyList);
            GlobalParam.Instance.DigitalBarometer.Accuracy.CustomAccuracyList = new ObservableCollection<double>();
            if (set != null)
            {
                var xc = DataConverter.SplitWithIC(set.Value, ':');
                GlobalParam.Instance.DigitalBarometer.Accuracy.CustomAccuracyList =
                    new ObservableCollection<double>(xc);
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DigitalBarometer,
                KeyKindDigitalBarometer.CalculationMethod);
            if (set != null)
            {
                CalculationMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.DigitalBarometer.CalculationMethod = temp;
                }
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.DigitalBarometer,
                KeyKindDigitalBarometer.ReferenceValueRoundMehtod);
            if (set != null)
            {
                ReferenceValueRoundingMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.DigitalBarometer.ReferenceValueRoundMehtod = temp;
                }
            }
            #endregion

            #region 大气压力传感器
            // The atmospheric sensor defaults to 7 set points.
            if (GlobalParam.Instance.AtmosphericPressureSensor == null)
                GlobalParam.Instance.AtmosphericPressureSensor = new AtmosphericPressureSensorCalibrationSetting();
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.AtmosphericPressureSensor,
                KeyKindAtmosphericPressureSensor.SetPointNumber);
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.AtmosphericPressureSensor.SetPointNumber = xc;
            }
            else
            {
                GlobalParam.Instance.AtmosphericPressureSensor.SetPointNumber = 7;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.AtmosphericPressureSensor,
                KeyKindAtmosphericPressureSensor.WordsOfCertificate);
            if (set != null)
            {
                GlobalParam.Instance.AtmosphericPressureSensor.WordsOfCertificate = set.Value;
            }

            // The atmospheric sensor uses a plain AccuracyGradesSetting with its system list from
            // SystemSetHelper.AtmosphericPressureSensorSystemAccuracyList.
            if (GlobalParam.Instance.AtmosphericPressureSensor.Accuracy == null)
                GlobalParam.Instance.AtmosphericPressureSensor.Accuracy = new AccuracyGradesSetting();
            GlobalParam.Instance.AtmosphericPressureSensor.Accuracy.SystemAccuracyList =
                new ObservableCollection<double>(SystemSetHelper.AtmosphericPressureSensorSystemAccuracyList);
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.AtmosphericPressureSensor,
                KeyKindAtmosphericPressureSensor.CustomAccuracyList);
            GlobalParam.Instance.AtmosphericPressureSensor.Accuracy.CustomAccuracyList =
                new ObservableCollection<double>();
            if (set != null)
            {
                var xc = DataConverter.SplitWithIC(set.Value, ':');
                GlobalParam.Instance.AtmosphericPressureSensor.Accuracy.CustomAccuracyList =
                    new ObservableCollection<double>(xc);
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.AtmosphericPressureSensor, KeyKindAtmosphericPressureSensor.CalculationMethod);
            if (set != null)
            {
                CalculationMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.AtmosphericPressureSensor.CalculationMethod = temp;
                }
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.AtmosphericPressureSensor,
                KeyKindAtmosphericPressureSensor.ReferenceValueRoundMehtod);
            if (set != null)
            {
                ReferenceValueRoundingMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.AtmosphericPressureSensor.ReferenceValueRoundMehtod = temp;
                }
            }
            #endregion

            #region 压力扫描阀

            // The scanner set-point counts default to 11 and 5.
            if (GlobalParam.Instance.PressureScanner == null)
                GlobalParam.Instance.PressureScanner = new PressureScannerCalibrationSetting();
            // The scanner uses the same pair of count keys as the digital gauge and the same cycle
            // fallbacks of 2 and 1 further down.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureScanner,
                KeyKindPressureScanner.ZeroPointZeroFiveAccuracySetPointNumber);
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracySetPointNumber = xc;
            }
            else
            {
                GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracySetPointNumber = 11;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureScanner,
                KeyKindPressureScanner.ZeroPointOneAccuracySetPointNumber);
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracySetPointNumber = xc;
            }
            else
            {
                GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracySetPointNumber = 5;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureScanner,
                KeyKindPressureScanner.WordsOfCertificate);
            if (set != null)
            {
                GlobalParam.Instance.PressureScanner.WordsOfCertificate = set.Value;
            }

            if (GlobalParam.Instance.PressureScanner.Accuracy == null)
                GlobalParam.Instance.PressureScanner.Accuracy = new AccuracyGradesSetting();
            GlobalParam.Instance.PressureScanner.Accuracy.SystemAccuracyList =
                new ObservableCollection<double>(SystemSetHelper.PressureScannerSystemAccuracyList);
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureScanner, KeyKindPressureScanner.CustomAccuracyList);
            GlobalParam.Instance.PressureScanner.Accuracy.CustomAccuracyList = new ObservableCollection<double>();
            if (set != null)
            {
                var xc = DataConverter.SplitWithIC(set.Value, ':');
                GlobalParam.Instance.PressureScanner.Accuracy.CustomAccuracyList = new ObservableCollection<double>(xc);
            }

            // The scanner reads CalculationMethod between its custom list and its cycle counts. It
            // reads no not-tapped method.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureScanner, KeyKindPressureScanner.CalculationMethod);
            if (set != null)
            {
                CalculationMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.PressureScanner.CalculationMethod = temp;
                }
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureScanner, KeyKindPressureScanner.ZeroPointZeroFiveAccuracyCycles);
            // Same fallback as the digital gauge cycles: a bad or missing value gives 2.
            if (set != null && int.TryParse(set.Value, out var scannerZeroPointZeroFiveAccuracyCycles))
            {
                GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracyCycles = scannerZeroPointZeroFiveAccuracyCycles;
            }
            else
            {
                GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracyCycles = 2;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr,
                CategoryCalSettingsKind.PressureScanner, KeyKindPressureScanner.ZeroPointOneAccuracyCycles);
            // A bad or missing value gives 1 cycle.
            if (set != null && int.TryParse(set.Value, out var scannerZeroPointOneAccuracyCycles))
            {
                GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracyCycles = scannerZeroPointOneAccuracyCycles;
            }
            else
            {
                GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracyCycles = 1;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.PressureScanner, KeyKindPressureScanner.ReferenceValueRoundMehtod);
            if (set != null)
            {
                ReferenceValueRoundingMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.PressureScanner.ReferenceValueRoundMehtod = temp;
                }
            }
            #endregion

            #region 血压模拟器

            // The blood pressure simulator reads no accuracy lists. Only set points, certificate
            // words and the two methods are loaded.
            if (GlobalParam.Instance.BloodPressureSimulator == null)
                GlobalParam.Instance.BloodPressureSimulator = new BloodPressureSimulatorCalibrationSetting();
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.BloodPressureSimulator,
                KeyKindBloodPressureSimulator.SetPointNumber);
            if (set != null)
            {
                var xc = 0;
                int.TryParse(set.Value, out xc);
                GlobalParam.Instance.BloodPressureSimulator.SetPointNumber = xc;
            }
            else
            {
                // The simulator falls back to 5 set points when the row is missing. Unparsable
                // text still gives 0.
                GlobalParam.Instance.BloodPressureSimulator.SetPointNumber = 5;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.BloodPressureSimulator,
                KeyKindBloodPressureSimulator.WordsOfCertificate);
            if (set != null)
            {
                GlobalParam.Instance.BloodPressureSimulator.WordsOfCertificate = set.Value;
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.BloodPressureSimulator, KeyKindBloodPressureSimulator.CalculationMethod);
            if (set != null)
            {
                CalculationMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.BloodPressureSimulator.CalculationMethod = temp;
                }
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.BloodPressureSimulator, KeyKindBloodPressureSimulator.ReferenceValueRoundMehtod);
            if (set != null)
            {
                ReferenceValueRoundingMethod temp;
                if (Enum.TryParse(set.Value, out temp))
                {
                    GlobalParam.Instance.BloodPressureSimulator.ReferenceValueRoundMehtod = temp;
                }
            }
            #endregion

            #region 热电阻显示仪

            // The RTD and TC indicator blocks read no stored rows at all. They only make sure the
            // settings objects exist and set their accuracy lists.
            if (GlobalParam.Instance.Pro_RTDIndicator == null)
                GlobalParam.Instance.Pro_RTDIndicator = new Pro_RTDIndicatorSetting();

            // Both indicator settings receive the same SystemSetHelper.Pro_IndicatorAccuracyLis
            // value.
            GlobalParam.Instance.Pro_RTDIndicator.AccuracyList = SystemSetHelper.Pro_IndicatorAccuracyLis;
            #endregion

            #region 热电偶显示仪

            if (GlobalParam.Instance.Pro_TCIndicator == null)
                GlobalParam.Instance.Pro_TCIndicator = new Pro_TCIndicatorSetting();

            GlobalParam.Instance.Pro_TCIndicator.AccuracyList = SystemSetHelper.Pro_IndicatorAccuracyLis;
            #endregion

            #region 计算方式

            // The default is set before reading, so a missing row or an unparsable value both
            // leave the fixed-decimal method.
            GlobalParam.Instance.CalculationMethod = CalculationMethod.Unknown;
            // The global CalculationMethod starts from CalculationMethod.Unknown on every load.
            // The per-instrument CalculationMethod properties above instead keep their earlier
            // value when no row parses.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.CalculationMethodSetting);
            if (set != null)
            {
                CalculationMethod temp;
                // The explicit type argument gives the same result as the inferred Enum.TryParse
                // form used in the instrument blocks.
                if (Enum.TryParse<CalculationMethod>(set.Value, out temp))
                {
                    GlobalParam.Instance.CalculationMethod = temp;
                }
            }

            // Same pattern for the not-tapped method: Unknown is set first and replaced only by a
            // successful parse.
            GlobalParam.Instance.CalculationMethodAboutNotTappedValue = CalculationMethodAboutNotTappedReadingError.Unknown;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.CalculationMethodAboutNotTappedValueSetting);
            if (set != null)
            {
                CalculationMethodAboutNotTappedReadingError temp;
                if (Enum.TryParse<CalculationMethodAboutNotTappedReadingError>(set.Value, out temp))
                {
                    GlobalParam.Instance.CalculationMethodAboutNotTappedValue = temp;
                }
            }

            // The different-ranges method exists only as this global setting. No instrument block
            // reads it.
            GlobalParam.Instance.CalculationMethodOfDiffRange = CalculationMethodOfDifferentRanges.Unknown;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.CalculationMethodOfDiffRangeSetting);
            if (set != null)
            {
                CalculationMethodOfDifferentRanges temp;
                if (Enum.TryParse<CalculationMethodOfDifferentRanges>(set.Value, out temp))
                {
                    GlobalParam.Instance.CalculationMethodOfDiffRange = temp;
                }
            }

            // False unless the stored text is exactly "1".
            GlobalParam.Instance.RangeOf90To100PercentNotDownGradeCalculate = false;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.RangeOf90To100PercentNotDownGradeCalculate);
            if (set != null)
            {
                GlobalParam.Instance.RangeOf90To100PercentNotDownGradeCalculate = (set.Value.Equals("1"));
            }

            // This flag and the one above are independent. Both are reset to false first and
            // raised only by a stored "1", so neither implies the other.
            GlobalParam.Instance.PointAt90PercentWithinRangeOf90To100Percent = false;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.PointAt90PercentWithinRangeOf90To100Percent);
            if (set != null)
            {
                GlobalParam.Instance.PointAt90PercentWithinRangeOf90To100Percent = (set.Value.Equals("1"));
            }

            // Preserve unless the stored ID is recognised by TryParseByID.
            GlobalParam.Instance.SetPointDecimalDigitsRoundingOffMode = DecimalDigitsRoundingOffMode.Preserve;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.SetPointDecimalDigitsRoundingOffMode);
            if (set != null)
            {
                // The default value is replaced by TryParseByID through the out argument. Only a
                // successful parse reaches the assignment, so a rejected ID keeps Preserve.
                DecimalDigitsRoundingOffMode setPointDecimalDigitsRoundingOffMode = default(DecimalDigitsRoundingOffMode);
                if (DecimalDigitsRoundingOffMode.TryParseByID(set.Value, out setPointDecimalDigitsRoundingOffMode))
                {
                    GlobalParam.Instance.SetPointDecimalDigitsRoundingOffMode = setPointDecimalDigitsRoundingOffMode;
                }
            }

            // Errors are shown with a plus/minus sign unless a stored ID parses to another type.
            GlobalParam.Instance.SetIndicationErrorNumericalSymbolType = NumericalSymbolType.WithPlusMinusSign;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.SetIndicationErrorNumericalSymbolType);
            if (set != null)
            {
                NumericalSymbolType tempNumericalSymbolType = default(NumericalSymbolType);
                // NumericalSymbolType is parsed by ID through its own TryParseByID, like the
                // rounding mode above, not through Enum.TryParse.
                if (NumericalSymbolType.TryParseByID(set.Value, out tempNumericalSymbolType))
                {
                    GlobalParam.Instance.SetIndicationErrorNumericalSymbolType = tempNumericalSymbolType;
                }
            }

            // The tapped-change absolute value flag and the plus-sign flag below both default to
            // false and follow the exact "1" rule.
            GlobalParam.Instance.EnableAbsoluteValueOfTappedChang = false;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.EnableAbsoluteValueOfTappedChang);
            if (set != null)
            {
                GlobalParam.Instance.EnableAbsoluteValueOfTappedChang = (set.Value.Equals("1"));
            }
            GlobalParam.Instance.EnablePositiveErrorWithPlusSign = false;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global,
                KeyKindGlobal.EnablePositiveErrorWithPlusSign);
            if (set != null)
            {
                GlobalParam.Instance.EnablePositiveErrorWithPlusSign = (set.Value.Equals("1"));
            }
            // Defaults to true. A stored row with any text other than "1" turns it off.
            GlobalParam.Instance.IsAutoStartTestProgram = true;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global,
                KeyKindGlobal.IsAutoStartTestProgram);
            if (set != null)
            {
                GlobalParam.Instance.IsAutoStartTestProgram = (set.Value.Equals("1"));
            }

            // Defaults to true; only a stored "1" keeps it on once a row exists.
            GlobalParam.Instance.AutoSetPressureCalProfile = true;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global,
                KeyKindGlobal.AutoSetPressureCalProfile);
            if (set != null)
            {
                GlobalParam.Instance.AutoSetPressureCalProfile = (set.Value.Equals("1"));
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.IsSaveRecognizeImage);
            if (set != null)
            {
                int temp;
                int.TryParse(set.Value, out temp);

                // When the row exists, non-numeric text parses to 0 and disables saving. With no
                // row the property keeps its prior value.
                GlobalParam.Instance.IsSaveRecognizeImage = (temp == 1) ? true : false;
            }

            // IsShowRecognizeImage follows the same integer rule as IsSaveRecognizeImage and also
            // gets no default before the read.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.IsShowRecognizeImage);
            if (set != null)
            {
                int temp;
                int.TryParse(set.Value, out temp);

                GlobalParam.Instance.IsShowRecognizeImage = (temp == 1) ? true : false;
            }

            // The same integer rule applies with no default. A stored " 1 " turns auto recognition
            // on, and a missing row keeps the earlier value.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.IsAutoRecognizeDutInfoEnabled);
            if (set != null)
            {
                int temp;
                int.TryParse(set.Value, out temp);

                GlobalParam.Instance.IsAutoRecognizeDutInfoEnabled = (temp == 1);
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.IsPromptAfterAutoRecognize);
            if (set != null)
            {
                int temp;
                int.TryParse(set.Value, out temp);

                GlobalParam.Instance.IsPromptAfterAutoRecognize = (temp == 1);
            }
            else
            {
                // With no stored row, the prompt defaults to off for CompanyName.IC and on for
                // every other company.
                GlobalParam.Instance.IsPromptAfterAutoRecognize = ACalProductInfo.Company == CompanyName.IC ? false : true;
            }

            // These locals hold the legacy "show info when different" switches. They reach
            // GlobalParam only through the default field configuration below.
            bool kNeedCheckFactoryNo = false;
            // Both locals start false, so with neither row stored the default field configuration
            // is used unchanged.
            bool kNeedCheckManufacturerName = false;

            // The legacy flags use the integer rule: a stored " 1 " or "+1" counts as 1 and sets
            // the local to true.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.IsShowInfoFactoryNoDifferent);
            if (set != null)
            {
                int temp;
                int.TryParse(set.Value, out temp);

                kNeedCheckFactoryNo = (temp == 1);
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.IsShowInfoManufacturerNameDifferent);
            if (set != null)
            {
                int temp;
                int.TryParse(set.Value, out temp);

                kNeedCheckManufacturerName = (temp == 1);
            }

            // A stored field configuration wins outright. The two legacy flags read above only
            // adjust the defaults built when no configuration row exists.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.RecognizerDutInfoFieldConfigs);
            if (set != null)
            {
                // The stored configuration text is passed unchanged to
                // DeserializeRecognizerDutInfoFieldConfigs. On this path the two legacy flags are
                // ignored even when set.
                GlobalParam.Instance.RecognizerDutInfoFieldConfigs = RecognizerDutInfoFieldConfigHelper.DeserializeRecognizerDutInfoFieldConfigs(set.Value);
            }
            else
            {
                GlobalParam.Instance.RecognizerDutInfoFieldConfigs = RecognizerDutInfoFieldConfigHelper.CreateDefaultRecognizerDutInfoFieldConfigs();

                // Applied only to the freshly created default configuration, and only for the
                // FactoryNo field.
                if (kNeedCheckFactoryNo)
                {
                    // The FactoryNo entry is looked up in the default configuration just created,
                    // and its DifferentResultAction is switched to Replace. The other fields keep
                    // their default actions.
                    RecognizerDutInfoFieldConfigHelper.GetRecognizerDutInfoFieldConfig(GlobalParam.Instance.RecognizerDutInfoFieldConfigs, RecognizerDutInfoField.FactoryNo).DifferentResultAction = FieldDifferentResultAction.Replace;
                }

                if (kNeedCheckManufacturerName)
                {
                    // Same change for the Manufacturer entry. Both changes can apply in one load
                    // when both legacy rows hold 1.
                    RecognizerDutInfoFieldConfigHelper.GetRecognizerDutInfoFieldConfig(GlobalParam.Instance.RecognizerDutInfoFieldConfigs, RecognizerDutInfoField.Manufacturer).DifferentResultAction = FieldDifferentResultAction.Replace;
                }
            }
            // The flag is reset to false first, and the integer rule applies when a row exists, so
            // " 1 " turns it on.
            GlobalParam.Instance.AutoIdentifyDialInfoOnDeviceChange = false;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.AutoIdentifyDialInfoOnDeviceChange);
            if (set != null)
            {
                int temp;
                int.TryParse(set.Value, out temp);

                GlobalParam.Instance.AutoIdentifyDialInfoOnDeviceChange = (temp == 1);
            }

            GlobalParam.Instance.GaugeChangeRecognizeCooldownSeconds = 3;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.GaugeChangeRecognizeCooldownSeconds);
            if (set != null)
            {
                int temp;
                int.TryParse(set.Value, out temp);

                // The cooldown is never below 3 seconds. A stored "1" gives 3 and "10" gives 10.
                // Text that int.TryParse rejects yields 0, which also becomes 3.
                GlobalParam.Instance.GaugeChangeRecognizeCooldownSeconds = Math.Max(3, temp);
            }

            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global,
                KeyKindGlobal.IsUseDefaultWhenAccuracyMissing);
            if (set != null)
            {
                int temp;
                int.TryParse(set.Value, out temp);

                // When the row exists, only the integer 1 enables it. A missing row gives false.
                GlobalParam.Instance.IsUseDefaultWhenAccuracyMissing = (temp == 1);
            }
            else
            {
                GlobalParam.Instance.IsUseDefaultWhenAccuracyMissing = false;
            }

            // The export flag is reset to false first and raised only by an exact stored "1".
            GlobalParam.Instance.IsSupportExportCalculationProcess = false;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global,
                KeyKindGlobal.IsSupportExportCalculationProcess);
            if (set != null)
            {
                GlobalParam.Instance.IsSupportExportCalculationProcess = (set.Value.Equals("1"));
            }

            // Defaults to true. A stored row other than "1" disables it.
            GlobalParam.Instance.IsEnableSharedREFAndCJC = true;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global,
                KeyKindGlobal.IsEnableSharedREFAndCJC);
            if (set != null)
            {
                GlobalParam.Instance.IsEnableSharedREFAndCJC = (set.Value.Equals("1"));
            }
            // Coefficients default to off. They are enabled only by an exact stored "1".
            GlobalParam.Instance.IsEnableCoefficient = false;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global,
                KeyKindGlobal.IsEnableCoefficient);
            if (set != null)
            {
                GlobalParam.Instance.IsEnableCoefficient = (set.Value.Equals("1"));
            }
            // Defaults to true. A stored row other than "1" disables grouping.
            GlobalParam.Instance.IsGroupByTask = true;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global,
                KeyKindGlobal.IsGroupByTask);
            if (set != null)
            {
                GlobalParam.Instance.IsGroupByTask = (set.Value.Equals("1"));
            }
            // These three flags, for hidden sheet data, temperature record reset and task sync,
            // all default to false and follow the exact "1" rule.
            GlobalParam.Instance.IsForceKeepHiddenSheetData = false;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global,
                KeyKindGlobal.IsForceKeepHiddenSheetData);
            if (set != null)
            {
                GlobalParam.Instance.IsForceKeepHiddenSheetData = (set.Value.Equals("1"));
            }
            GlobalParam.Instance.IsEnableTemperatureRecordResetDefault = false;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global,
                KeyKindGlobal.IsEnableTemperatureRecordResetDefault);
            if (set != null)
            {
                GlobalParam.Instance.IsEnableTemperatureRecordResetDefault = (set.Value.Equals("1"));
            }
            GlobalParam.Instance.IsEnableTaskSync = false;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global,
                KeyKindGlobal.IsEnableTaskSync);
            if (set != null)
            {
                GlobalParam.Instance.IsEnableTaskSync = (set.Value.Equals("1"));
            }
            // Defaults to true. Only a stored "1" keeps it on when a row exists.
            GlobalParam.Instance.IsAutoGetReferenceParameters = true;
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global,
                KeyKindGlobal.IsAutoGetReferenceParameters);
            if (set != null)
            {
                GlobalParam.Instance.IsAutoGetReferenceParameters = (set.Value.Equals("1"));
            }
            GlobalParam.Instance.IsFoolCalibrationMode = false;
            // For CompanyName.IC the stored value is never read and the mode stays false. For any
            // other company a missing row turns the mode on.
            if (ACalProductInfo.Company != CompanyName.IC)
            {
                // Worked cases for a company other than CompanyName.IC: a stored "1" turns the
                // mode on, "0" turns it off, and a missing row turns it on.
                set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global,
                    KeyKindGlobal.IsFoolCalibrationMode);
                if (set != null)
                {
                    GlobalParam.Instance.IsFoolCalibrationMode = (set.Value.Equals("1"));
                }
                else
                {
                    GlobalParam.Instance.IsFoolCalibrationMode = true;
                }
            }

            //记录头片显示成拆分页之单号数配置，和数据库、界面等配合
            GlobalParam.Instance.IsEnableOrderNoAsRecordNo = false;
            // The record-number enable flag, the digit count and the connector are read
            // independently. The flag does not gate the two reads after it, so they are loaded
            // even when it is off.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.IsEnableOrderNoAsRecordNo);
            if (set != null)
            {
                GlobalParam.Instance.IsEnableOrderNoAsRecordNo = (set.Value.Equals("1"));
            }

            // Worked cases: no row leaves 3, a stored "5" gives 5, and a stored "abc" leaves 3,
            // because the assignment below runs only on a successful parse.
            GlobalParam.Instance.OrderNoAsRecordNoDisplayDigits = 3;//默认后三位
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.OrderNoAsRecordNoDisplayDigits);
            if (set != null)
            {
                // The initial 3 is overwritten by TryParse. The assignment happens only on
                // success, so "abc" keeps the default of 3. Any integer, including 0 or negatives,
                // is accepted as stored.
                int temp = 3;
                if (int.TryParse(set.Value, out temp))
                    GlobalParam.Instance.OrderNoAsRecordNoDisplayDigits = temp;
            }

            // A stored empty string is kept as the connector. Only a missing row yields "-".
            GlobalParam.Instance.OrderNoAsRecordNoConnector = "-";//默认减号
            // The connector is copied as stored, with no trimming. A stored " / " keeps its
            // spaces.
            set = dao.GetValue(string.Empty, CategoryKind.CalSettingsStr, CategoryCalSettingsKind.Global, KeyKindGlobal.OrderNoAsRecordNoConnector);
            if (set != null)
            {
                GlobalParam.Instance.OrderNoAsRecordNoConnector = set.Value;
            }
            #endregion

            // This is reached only if every read above finished without throwing. A bad Base64
            // value for the medium density list, for example, leaves the flag unset.
            GlobalParam.Instance.IsLoadCalibrationSettings = true;
        }

        #endregion
    }
}
