/*
 * Converts one imported task row into a digital pressure gauge CalibrationRecord and saves it; the
 * row is a SELVENO2000HashTable read both through named mapping keys and through fixed integer
 * positions. It fills the UUT description, loads a fixed UUT profile and switches calibration
 * items on or off from a pipe-separated status field. It then builds a pressure profile and
 * per-cycle up and down stroke readings for the as-found data and, in calibration mode, the
 * as-left data. Both data sets are turned into JJG875_2005_TestData, given pass or fail verdicts
 * and calculated, and the record is stored through CalibrationDataBAO. A successful import appends
 * the record number to ImportRecordNos; a failure outside the inner verdict block shows a message
 * on the dispatcher and is logged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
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
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Microsoft.Win32;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
{
    /// <summary>
    /// 数字压力表数据
    /// </summary>
    public partial class SELVENO700SHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// 导入数字压力表数据
        /// </summary>
        /// <param name="defaultData"></param>
        /// <param name="calibrationRecord"></param>
        public void ImportDigitalTask(SELVENO2000HashTable defaultData, CalibrationRecord calibrationRecord)
        {
            // The outer try covers the whole import. Any exception not caught by the inner verdict
            // block skips saving, leaves ImportRecordNos unchanged and ends in the message box at
            // the bottom; unparsable dates or cycle counts fail here.
            try
            {
                #region 基本设置

                // A fresh DigitalPressureGaugeInfo replaces whatever UUTInfo the record held.
                // Every later "as DigitalPressureGaugeInfo" cast relies on this assignment to
                // yield a non-null object.
                calibrationRecord.UUTInfo = new DomainModel.Calibration.UUTInfo.DigitalPressureGaugeInfo();
                // FirstOrDefault yields null when uutTypeList has no entry with this ID; reading
                // its Name below then throws and the import fails through the outer catch.
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100200).FirstOrDefault();
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100); //数字压力表是测试设备
                // The UUT name is copied from the selected type, not read from the imported row.
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                // These text fields are copied from their mapped cells as they stand, with no
                // trimming or checking.
                calibrationRecord.UUTInfo.FactoryNo = defaultData[SELVENO700SAssistantMappingHelper.FactoryNumber];
                calibrationRecord.UUTInfo.SampleNo = defaultData[SELVENO700SAssistantMappingHelper.SampleNo];
                calibrationRecord.UUTInfo.Model = defaultData[SELVENO700SAssistantMappingHelper.Model];
                calibrationRecord.UUTInfo.Manufacturer = defaultData[SELVENO700SAssistantMappingHelper.Manufacturer];
                // DateTime.Parse throws on an empty or unparsable cell, which aborts the whole
                // import rather than leaving the date unset.
                calibrationRecord.UUTInfo.ManufactureDate = DateTime.Parse(defaultData[SELVENO700SAssistantMappingHelper.ManufactureDate]);
                calibrationRecord.UUTInfo.Customer = defaultData[SELVENO700SAssistantMappingHelper.Customer];
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range = new PressureRange(DataConverter.ICStringToDouble(defaultData[SELVENO700SAssistantMappingHelper.CheckItem_Range]), DataConverter.ICStringToDouble(defaultData[SELVENO700SAssistantMappingHelper.CheckItem_Range2]), defaultData[SELVENO700SAssistantMappingHelper.Range_unit]);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution = DataConverter.ICStringToDouble(defaultData[SELVENO700SAssistantMappingHelper.CheckItem_DigitalPressureGauge_Resolution]);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).WorkMeidum = defaultData[SELVENO700SAssistantMappingHelper.WorkMeidum];
                // After trimming, only the two exact strings map to first-time verification or
                // in-service verification; any other text, including an empty cell, falls through
                // to follow-up calibration.
                switch (defaultData[SELVENO700SAssistantMappingHelper.ServiceCondition].ToString().Trim())
                {
                    case "首次检定":
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).ServiceCondition = ServiceConditionType.FirstCalibration;
                        break;
                    case "使用中检定":
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).ServiceCondition = ServiceConditionType.InServiceCalibration;
                        break;
                    default:
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).ServiceCondition = ServiceConditionType.FollowUpCalibration;
                        break;
                }
                // Differential ("差压") maps to D and absolute ("绝压") to A; every other value,
                // including an empty cell, becomes G.
                switch (defaultData[SELVENO700SAssistantMappingHelper.ItemDefine_S].ToString().Trim())
                {
                    case "差压":
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.D;
                        break;
                    case "绝压":
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.A;
                        break;
                    default:
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.G;
                        break;
                }
                //2012-10-10:获得统一检定方案

                #region 使用该配置时，重新配置一下校准项目：将 泄漏量、调零点、稳定性、示值准确度，静态压力零点均配置上,其余用不上的校准项目均不校准

                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetUUTProfile("272A736CC1DE4B86BA4735435BE314BC");
                // The profile is fetched above by a fixed ID, whatever the input row holds. Init
                // and LoadCalibrationItemsSetting each receive a one-element collection that wraps
                // that profile. Both must run before CalibrationItemList is read on the next line,
                // so the item list carries the stored settings before the overrides below are
                // applied.
                CalibrationItemHelper.Init(new ObservableCollection<DomainModel.TestConfiguration.UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<DomainModel.TestConfiguration.UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                // From here on the overrides act on CalibrationItemConfig. The state array handled
                // later can switch several of these items again, so the final selection depends on
                // both passes.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                // All is used only to run the assignment on each matching item. The lambda always
                // returns true, so enumeration never stops early, and the Boolean result is
                // discarded. When no item matches, nothing changes.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "NonLinear").All(t =>
                {
                    t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                    return true;
                });
                //非线性不校（压力校准）
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                {
                    t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                    return true;
                });
                // ReadingError is switched on here as a default. It is switched again from the
                // sixth state entry when the state array is usable.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ReadingError").All(t =>
                {
                    t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                    return true;
                });
                //基本误差参加校准（压力校准）
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "HysteresisError").All(t =>
                {
                    t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                    return true;
                });
                //回程误差参加校准

                #endregion 使用该配置时，重新配置一下校准项目：将 泄漏量、调零点、稳定性、示值准确度，静态压力零点均配置上,其余用不上的校准项目均不校准

                //设备检定校准状态
                string[] state = null;

                // The state field must hold one pipe-separated entry per checked item in a fixed
                // order: appearance, insulation resistance, zero shift, stability, static pressure
                // zero, reading error and hysteresis error. An empty or all-blank field leaves
                // state null.
                if (defaultData[SELVENO700SAssistantMappingHelper.CheckItem_StateArray].Trim() != string.Empty)
                {
                    state = defaultData[SELVENO700SAssistantMappingHelper.CheckItem_StateArray].Trim().Split('|');
                    // Seven entries are used as they are. Six entries get "|合格" (pass) appended to
                    // the stored field itself, so defaultData is modified, and the field is split
                    // again. For example, "合格|合格|未校|合格|合格|不合格" becomes seven entries with
                    // hysteresis marked pass. Any other count sets state to null.
                    if (state.Length == 7)
                    {
                        //符合条件
                    }
                    else if (state.Length == 6)
                    {
                        //添加一个“合格”
                        defaultData[SELVENO700SAssistantMappingHelper.CheckItem_StateArray] = defaultData[SELVENO700SAssistantMappingHelper.CheckItem_StateArray] + "|合格";
                        state = defaultData[SELVENO700SAssistantMappingHelper.CheckItem_StateArray].Trim().Split('|');
                    }
                    else
                    {
                        //不符合条件
                        state = null;
                    }
                }


                // These seven flags record which items the state array switched on. They stay
                // false when state is null, which later skips every verdict, zero-shift list and
                // static-pressure step.
                bool Appearance = false;
                bool InsulationResistance = false;
                bool ZeroShift = false;
                bool Stability = false;
                bool StaticPressureZero = false;
                bool ReadingError = false;
                bool HysteresisError = false;
                // When state is null none of the items below are touched, so the profile settings
                // and the four overrides above remain as they are.
                if (state != null)
                {
                    // Each entry is matched exactly, with only the whole field trimmed before
                    // splitting. "合格" (pass), "不合格" (fail) and "未校" (not calibrated) all switch
                    // the item on and set its flag. Any other text, such as an empty entry between
                    // two pipes or one with spaces, switches the item off. The same rule repeats
                    // for each of the seven positions.
                    if (state[0].Equals("合格") || state[0].Equals("不合格") || state[0].Equals("未校"))//外观及功能检查
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "AppearanceCheck").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        Appearance = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "AppearanceCheck").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        Appearance = false;
                    }
                    if (state[1].Equals("合格") || state[1].Equals("不合格") || state[1].Equals("未校"))//绝缘抗阻
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationResistance").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        InsulationResistance = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationResistance").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        InsulationResistance = false;
                    }
                    // The zero-shift flag set here later decides whether the JJG875 zero-shift
                    // lists are refilled from the fixed zero-shift cells.
                    if (state[2].Equals("合格") || state[2].Equals("不合格") || state[2].Equals("未校"))//调零点
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ZeroShift").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        ZeroShift = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ZeroShift").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        ZeroShift = false;
                    }
                    if (state[3].Equals("合格") || state[3].Equals("不合格") || state[3].Equals("未校"))//稳定性
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "Stability").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        Stability = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "Stability").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        Stability = false;
                    }
                    // The static-pressure-zero flag gates both the StaticPressure set before the
                    // transform and the static-pressure values and zero list written after it.
                    if (state[4].Equals("合格") || state[4].Equals("不合格") || state[4].Equals("未校"))//静态压力零点
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "StaticPressureZero").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        StaticPressureZero = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "StaticPressureZero").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        StaticPressureZero = false;
                    }
                    // The sixth entry overrides the ReadingError default set above, so a state
                    // array can still switch reading error off.
                    if (state[5].Equals("合格") || state[5].Equals("不合格") || state[5].Equals("未校"))//示值误差
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ReadingError").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        ReadingError = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ReadingError").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        ReadingError = false;
                    }
                    // Likewise, the seventh entry can undo the HysteresisError default set above.
                    if (state[6].Equals("合格") || state[6].Equals("不合格") || state[6].Equals("未校"))//回差
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "HysteresisError").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        HysteresisError = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "HysteresisError").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        HysteresisError = false;
                    }
                }

                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Uncertainty = defaultData[SELVENO700SAssistantMappingHelper.Uncertainty];
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(DataConverter.ICStringToDouble(defaultData[SELVENO700SAssistantMappingHelper.Accuracy]), 7);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.ToString();
                // The lookup only tests whether FSPercent, rounded to 7 digits just above, lies
                // within 0.00001 of an entry in AccuracyList. First throws when nothing matches,
                // and the catch then appends the value to CustomAccuracyList and saves the whole
                // list, joined with ':', to the system settings. Only AccuracyList is searched, so
                // a value already in the custom list is appended again on each later import that
                // uses it.
                try { double d2 = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - ((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent)) < 0.00001d).First(); }
                catch
                {
                    GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent);
                    SystemSetDAO mySystemSetDAO = new SystemSetDAO(Sys_Components.System, Sys_Item.CalSettings);
                    mySystemSetDAO.SetValue(Sys_Components.System, Sys_Item.CalSettings, Sys_Parameter.CustomAccuracyList, ApplicationNames.DigitalPressureGauge, DataConverter.JoinWithIC(GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                    mySystemSetDAO.Save();
                }
                // RecordNo is the view model's RecordNoPrefix followed by the raw cell text. The
                // failure message at the bottom shows the cell text without the prefix.
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + defaultData[SELVENO700SAssistantMappingHelper.RecordNO];
                calibrationRecord.CalibrationInfo.CertificateNo = defaultData[SELVENO700SAssistantMappingHelper.CertificateNO];
                // The interval defaults to 12 and is replaced only when TestInterval parses as an
                // integer. For example, "24" gives 24, while "24.0" or an empty cell keeps 12.
                calibrationRecord.CalibrationInfo.CalIntervalValue = 12;
                int number = 0;
                if (int.TryParse(defaultData[SELVENO700SAssistantMappingHelper.TestInterval], out number))
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = number;
                }
                // CalIntervalDateType is fixed here. The due date below is derived from
                // CalibrationDate, the interval value and CalIntervalDateTypeObject, so both
                // interval fields must be set before GetCalRecordDueDatetime is called.
                calibrationRecord.CalibrationInfo.CalIntervalDateType = 30;
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // CalIntervalValue.Value is safe to read because the default of 12 above always
                // gives it a value.
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate,
            calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                // The calibration info and the UUT info both receive the same received date from
                // TestDate_I. The same pair of assignments is made again at the start of the
                // JJG875 section.
                calibrationRecord.CalibrationInfo.ReceivedDate = DateTime.Parse(defaultData[SELVENO700SAssistantMappingHelper.TestDate_I]);
                calibrationRecord.UUTInfo.ReceivedDate = DateTime.Parse(defaultData[SELVENO700SAssistantMappingHelper.TestDate_I]);
                //2012-10-20：添加行业规范
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // The first industry norm supplies the code and name. The full list is then
                    // wrapped, one by one and in its original order, into SerializableIndustryNorm
                    // entries. With a null or empty norm list these fields keep whatever the
                    // record held.
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var p in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm si = new SerializableIndustryNorm(p);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(si);
                    }
                }
                // For JJG profiles the business type becomes verification, and JJGCalibrationMode
                // mirrors the global calibration-mode switch. Other standard types leave both
                // untouched.
                if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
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

                #endregion 基本设置

                #region 压力校准数据内容

                // A single profile object is built here and handed to both the as-found and
                // as-left test data below, so both are constructed with the same range, points and
                // cycle count.
                PressureCalibrationProfile pressureCalibrationProfile = new PressureCalibrationProfile();

                pressureCalibrationProfile.Range = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range;
                pressureCalibrationProfile.IsTapping = true;
                List<double> values = new List<double>();
                // Set points come from the fixed positions 410 to 424, so there are at most 15 of
                // them, kept in table order. Reading stops at the first cell that does not parse,
                // so an empty cell ends the list and later cells are ignored. For example, "-1",
                // "-0.5", "0", "0.5", "1", "" yields five values.
                for (int i = 410; i < 425; i++)
                {
                    double v = double.NaN;
                    // double.TryParse here uses the current culture's number format.
                    if (double.TryParse(defaultData[i], out v)) values.Add(v);
                    else break;
                }
                // Non-negative values count as set points and negative ones as negative set
                // points; for the five values above that is 3 and 2. The two counts always sum to
                // values.Count.
                pressureCalibrationProfile.SetPointNumber = values.Where(t => t >= 0).Count();
                pressureCalibrationProfile.NegativeSetPointNumber = values.Where(t => t < 0).Count();
                pressureCalibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                // Points keep the table order, are numbered from 1, and each value is rounded to 7
                // digits by RoundDouble45.
                for (int i = 0; i < values.Count; i++)
                {
                    CalibrationPointInfo p = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(values[i], 7));
                    p.SequenceNumber = i + 1;
                    pressureCalibrationProfile.Points.Add(p);
                }
                // int.Parse throws on an empty or non-integer cycle count, failing the import. The
                // same cell is parsed again below as the bound of the cycle loop.
                pressureCalibrationProfile.Cycles = int.Parse(defaultData[SELVENO700SAssistantMappingHelper.CycleIndex]);

                #region 压力校准数据内容 -- 校前

                // As-found and as-left data are created from the same UUT info, profile and global
                // accuracy settings. Outside calibration mode the as-left object is dropped after
                // the readings loop.
                calibrationRecord.AsFoundData = new DigitalPressureGauge_TestData(calibrationRecord.UUTInfo as DigitalPressureGaugeInfo, pressureCalibrationProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

                #endregion 压力校准数据内容 -- 校前

                #region 压力校准数据内容 -- 校后

                calibrationRecord.AsLeftData = new DigitalPressureGauge_TestData(calibrationRecord.UUTInfo as DigitalPressureGaugeInfo, pressureCalibrationProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

                #endregion 压力校准数据内容 -- 校后

                #region 导入实际测试数据

                ObservableCollection<DigitalPressureGaugeSetPointData> digitalsetPointDataListFORFOUND = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                ObservableCollection<DigitalPressureGaugeSetPointData> digitalsetPointDataListFORLEFT = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                // j is the table position of the first UUT reading. The reference values sit in
                // the 20 cells starting at j - 20. Each cycle occupies 40 cells from j + i * 40:
                // 20 for the up stroke and 20 for the down stroke. The 15-value cap on set points
                // keeps every offset inside its 20-cell block.
                int j =   Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant.SELVENO700SAssistantMappingHelper.CheckItem_DigitalPressureGauge_StartRefValue;
                // The outer loop runs once per cycle, the middle loop once per stroke (k = 0 up, k
                // = 1 down), and the inner loop once per set point. Each stroke builds fresh
                // lists, which are then appended to SourcePressureData.
                for (int i = 0; i < int.Parse(defaultData[SELVENO700SAssistantMappingHelper.CycleIndex]); i++)
                {
                    for (int k = 0; k < 2; k++)//分为上下行程
                    {
                        digitalsetPointDataListFORFOUND = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        digitalsetPointDataListFORLEFT = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        for (int m = 0; m < values.Count; m++)
                        {
                            // index is the offset of point m inside each 20-cell block.
                            int index = 0;//源数据在csv中对应的下标
                            int index1 = pressureCalibrationProfile.NegativeSetPointNumber;
                            // Negative points are read from their block in reverse: index = N - m
                            // - 1 for N negative points. With N = 2, m = 0 reads offset 1 and m =
                            // 1 reads offset 0, while non-negative points in the else branch use
                            // index = m. For example, cycle i = 1, down stroke k = 1 and index 3
                            // read the UUT value at j + 3 + 20 + 40 = j + 63 and the reference
                            // value at j - 17.
                            if (m < pressureCalibrationProfile.NegativeSetPointNumber)
                            {
                                index = index1 - m - 1;
                                // c is a single CalibrationPointInfo shared by the as-found and
                                // as-left entries for this point, so a change made through one
                                // entry is visible through the other.
                                CalibrationPointInfo c = new CalibrationPointInfo();
                                c.SequenceNumber = m + 1;
                                c.Unit = defaultData[SELVENO700SAssistantMappingHelper.Range_unit];
                                // SetPoint goes through ICStringToDouble and rounding. RefValue
                                // below is read from the same cell with double.TryParse and is not
                                // rounded, so the two values need not match exactly.
                                c.SetPoint = DataConverter.ICStringToDouble(defaultData[j - 20 + index]);//设定点就是标准压力
                                c.SetPoint = DecimalDigitsRound.RoundDouble45(c.SetPoint, 7);

                                DigitalPressureGaugeSetPointData digitalsetPointDataFORFOUND = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, c);
                                DigitalPressureGaugeSetPointData digitalsetPointDataFORLEFT = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, c);

                                // Up-stroke entries are numbered m + 1 and down-stroke entries 2 ×
                                // values.Count − m. With 5 points the up stroke gives 1 to 5 and
                                // the down stroke 10 down to 6. Because the down-stroke list is
                                // appended in reverse below, each cycle ends up ordered 1 to 10.
                                if (k == 0)//上行程
                                {
                                    digitalsetPointDataFORFOUND.SequenceNumber = m + 1;//因为CSV文件中的数据是重复的（一行程：0,1,2,3,4,5,6,4,3,2,1，二行程：0,1,2，。。。。。)所以先只加载上行程数据
                                    digitalsetPointDataFORLEFT.SequenceNumber = m + 1;
                                }
                                else
                                {
                                    digitalsetPointDataFORFOUND.SequenceNumber = 2 * values.Count - m;//2012-12-18 修改正序
                                    digitalsetPointDataFORLEFT.SequenceNumber = 2 * values.Count - m;//2012-12-18 修改正序
                                }

                                // CycleIndex is 1-based, matching the loop counter plus one.
                                digitalsetPointDataFORFOUND.CycleIndex = i + 1;
                                digitalsetPointDataFORFOUND.CalibrationPoint = c;
                                digitalsetPointDataFORLEFT.CycleIndex = i + 1;
                                digitalsetPointDataFORLEFT.CalibrationPoint = c;
                                // A cell that does not parse gives NaN rather than zero, so a
                                // missing reading stays distinguishable from a real zero.
                                double refValue2 = double.NaN;

                                //标准压力数据
                                #region refValue2
                                if (double.TryParse(defaultData[j - 20 + index], out refValue2))
                                {
                                    digitalsetPointDataFORFOUND.RefValue = refValue2;
                                    digitalsetPointDataFORLEFT.RefValue = refValue2;
                                }
                                else
                                {
                                    digitalsetPointDataFORFOUND.RefValue = double.NaN;
                                    digitalsetPointDataFORLEFT.RefValue = double.NaN;
                                }
                                #endregion

                                //被校压力数据
                                #region UUTValue2
                                if (double.TryParse(defaultData[j + index + k * 20 + i * 40], out refValue2))//范围20 + i * 40是一个循环周期内的数据分布
                                {
                                    digitalsetPointDataFORFOUND.UUTValue = (refValue2);//被校压力表
                                    digitalsetPointDataFORLEFT.UUTValue = (refValue2);
                                }
                                else
                                {
                                    digitalsetPointDataFORFOUND.UUTValue = double.NaN;//被校压力表
                                    digitalsetPointDataFORLEFT.UUTValue = double.NaN;
                                }
                                // This block runs only while ReadingError is not set to
                                // NeverCalibration. First throws if the item list has no
                                // ReadingError entry, which fails the whole import through the
                                // outer catch.
                                if (calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ReadingError").First().SelectedStatus != CalibrationItemConfig.NeverCalibration)
                                {
                                    //数据导入顺序不一致，需要再导入一边读数
                                    if (double.TryParse(defaultData[j + index + k * 20 + i * 40], out refValue2))//范围20 + i * 40是一个循环周期内的数据分布
                                    {
                                        digitalsetPointDataFORFOUND.UUTValue = (refValue2);//被校压力表
                                        digitalsetPointDataFORLEFT.UUTValue = (refValue2);
                                    }
                                    else
                                    {
                                        digitalsetPointDataFORFOUND.UUTValue = double.NaN;//被校压力表
                                        digitalsetPointDataFORLEFT.UUTValue = double.NaN;
                                    }
                                }
                                #endregion
                                // Found and left entries are collected in parallel lists of equal
                                // length, so the same index selects matching entries when they are
                                // appended below.
                                digitalsetPointDataListFORFOUND.Add(digitalsetPointDataFORFOUND);
                                digitalsetPointDataListFORLEFT.Add(digitalsetPointDataFORLEFT);
                            }
                            else
                            {
                                // Non-negative points use their own position m as the block
                                // offset. For example, with two negative points, m = 2 reads
                                // offset 2, so set-point order and block order agree.
                                index = m;
                                CalibrationPointInfo c = new CalibrationPointInfo();
                                c.SequenceNumber = m + 1;
                                c.Unit = defaultData[SELVENO700SAssistantMappingHelper.Range_unit];
                                c.SetPoint = DataConverter.ICStringToDouble(defaultData[j - 20 + index]);//设定点就是标准压力
                                c.SetPoint = DecimalDigitsRound.RoundDouble45(c.SetPoint, 7);

                                DigitalPressureGaugeSetPointData digitalsetPointDataFORFOUND = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, c);
                                DigitalPressureGaugeSetPointData digitalsetPointDataFORLEFT = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, c);

                                if (k == 0)//上行程
                                {
                                    digitalsetPointDataFORFOUND.SequenceNumber = m + 1;//因为CSV文件中的数据是重复的（一行程：0,1,2,3,4,5,6,4,3,2,1，二行程：0,1,2，。。。。。)所以先只加载上行程数据
                                    digitalsetPointDataFORLEFT.SequenceNumber = m + 1;
                                }
                                else
                                {
                                    digitalsetPointDataFORFOUND.SequenceNumber = 2 * values.Count - m;//2012-12-18 修改正序
                                    digitalsetPointDataFORLEFT.SequenceNumber = 2 * values.Count - m;//2012-12-18 修改正序
                                }

                                digitalsetPointDataFORFOUND.CycleIndex = i + 1;
                                digitalsetPointDataFORFOUND.CalibrationPoint = c;
                                digitalsetPointDataFORLEFT.CycleIndex = i + 1;
                                digitalsetPointDataFORLEFT.CalibrationPoint = c;
                                double refValue2 = double.NaN;

                                //标准压力数据
                                #region refValue2
                                if (double.TryParse(defaultData[j - 20 + index], out refValue2))
                                {
                                    digitalsetPointDataFORFOUND.RefValue = refValue2;
                                    digitalsetPointDataFORLEFT.RefValue = refValue2;
                                }
                                else
                                {
                                    digitalsetPointDataFORFOUND.RefValue = double.NaN;
                                    digitalsetPointDataFORLEFT.RefValue = double.NaN;
                                }
                                #endregion

                                //被校压力数据
                                #region UUTValue2
                                if (double.TryParse(defaultData[j + index + k * 20 + i * 40], out refValue2))//范围20 + i * 40是一个循环周期内的数据分布
                                {
                                    digitalsetPointDataFORFOUND.UUTValue = (refValue2);//被校压力表
                                    digitalsetPointDataFORLEFT.UUTValue = (refValue2);
                                }
                                else
                                {
                                    digitalsetPointDataFORFOUND.UUTValue = double.NaN;//被校压力表
                                    digitalsetPointDataFORLEFT.UUTValue = double.NaN;
                                }
                                if (calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ReadingError").First().SelectedStatus != CalibrationItemConfig.NeverCalibration)
                                {
                                    //数据导入顺序不一致，需要再导入一边读数
                                    if (double.TryParse(defaultData[j + index + k * 20 + i * 40], out refValue2))//范围20 + i * 40是一个循环周期内的数据分布
                                    {
                                        digitalsetPointDataFORFOUND.UUTValue = (refValue2);//被校压力表
                                        digitalsetPointDataFORLEFT.UUTValue = (refValue2);
                                    }
                                    else
                                    {
                                        digitalsetPointDataFORFOUND.UUTValue = double.NaN;//被校压力表
                                        digitalsetPointDataFORLEFT.UUTValue = double.NaN;
                                    }
                                }
                                #endregion
                                digitalsetPointDataListFORFOUND.Add(digitalsetPointDataFORFOUND);
                                digitalsetPointDataListFORLEFT.Add(digitalsetPointDataFORLEFT);
                            }
                        }
                        // The division method is set to Symmetric on the as-found profile once per
                        // stroke, always to the same value.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                        // Up-stroke entries are appended in list order, while the down-stroke
                        // branch appends from the last index to the first. Together with the
                        // sequence numbers above, this gives ascending order within each cycle.
                        if (k == 0)
                        {
                            //校前
                            for (int index = 0; index < digitalsetPointDataListFORFOUND.Count; index++)
                            {
                                (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(digitalsetPointDataListFORFOUND[index]);
                                // The as-left data receives entries only in calibration mode.
                                // Otherwise its SourcePressureData stays empty and the object is
                                // discarded after the loop.
                                if (GlobalParam.Instance.IsCalibrationMode)
                                {
                                    (calibrationRecord.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(digitalsetPointDataListFORLEFT[index]);
                                }
                            }
                        }
                        else//下行程
                        {
                            //校前
                            for (int index = digitalsetPointDataListFORFOUND.Count - 1; index > -1; index--)//修复数据顺序-从数据数据集中的下标最大开始读取 2012-12-18
                            {
                                (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(digitalsetPointDataListFORFOUND[index]);
                                if (GlobalParam.Instance.IsCalibrationMode)
                                {
                                    (calibrationRecord.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(digitalsetPointDataListFORLEFT[index]);
                                }
                            }
                        }
                    }



                }
                // Outside calibration mode AsLeftData becomes null, which makes the as-left JJG875
                // block and the as-left last-time block below skip.
                if (!GlobalParam.Instance.IsCalibrationMode)//校准前
                {
                    calibrationRecord.AsLeftData = null;
                }
                #endregion 导入实际测试数据

                #endregion 压力校准数据内容

                #region JJG875 数据内容
                // The received dates are set again from the same TestDate_I cell, with the same
                // parse rule as before.
                calibrationRecord.CalibrationInfo.ReceivedDate = DateTime.Parse(defaultData[SELVENO700SAssistantMappingHelper.TestDate_I]);
                calibrationRecord.UUTInfo.ReceivedDate = DateTime.Parse(defaultData[SELVENO700SAssistantMappingHelper.TestDate_I]);


                #region 快速完成(Modify At 2012-12-26)
                // The inner try confines failures that occur while deriving verdicts and
                // transforming data. An exception here is logged, the remaining steps of this
                // block are skipped, and the record is still saved below.
                try
                {
                    // These local verdicts start as false. Each is set only when its item flag
                    // from the state array is true, and is written to the JJG875 data only under
                    // that same flag.
                    bool appear = false;
                    bool stabilty = false;
                    bool reading = false;
                    bool hystere = false;
                    bool InsulationResistance2 = false;

                    // appear is a running AND. It starts from the overall appearance cell and
                    // turns false as soon as any later cell equals "不合格" (fail); once false it
                    // stays false, because each test begins with !appear. Any text other than
                    // exactly "不合格", including an empty cell, counts as a pass.
                    if (Appearance)
                    {
                        if (defaultData[SELVENO700SAssistantMappingHelper.CheckItem_OverallAppearanceCheck].Equals("不合格"))
                            appear = false;
                        else
                            appear = true;
                        //外观及功能检查
                        if (!appear || defaultData[SELVENO700SAssistantMappingHelper.CheckItem_MechanicalZero].Equals("不合格"))//机械零位
                            appear = false;
                        else
                            appear = true;
                        if (!appear || defaultData[SELVENO700SAssistantMappingHelper.CheckItem_ElectricalZero].Equals("不合格"))//电气零位
                            appear = false;
                        else
                            appear = true;
                        if (!appear || defaultData[SELVENO700SAssistantMappingHelper.CheckItem_InternalLeakage].Equals("不合格"))//内部泄漏量
                            appear = false;
                        else
                            appear = true;
                        if (!appear || defaultData[SELVENO700SAssistantMappingHelper.CheckItem_PositiveSaturationPressureUni].Equals("不合格"))//单向过压性能-正向
                            appear = false;
                        else
                            appear = true;
                        if (!appear || defaultData[SELVENO700SAssistantMappingHelper.CheckItem_ReverseSaturationPressureUni].Equals("不合格"))//单向过压性能-反向
                            appear = false;
                        else
                            appear = true;
                        if (!appear || defaultData[SELVENO700SAssistantMappingHelper.CheckItem_PositiveSaturationPressureUni].Equals("不合格"))//单向过压性能-正向
                            appear = false;
                        else
                            appear = true;
                        // The communication check is the last link in the chain, so its outcome is
                        // the final appearance verdict.
                        if (!appear || defaultData[SELVENO700SAssistantMappingHelper.CheckItem_Comprehensivecommunication].Equals("不合格"))//综合通讯能力检查
                            appear = false;
                        else
                            appear = true;
                    }
                    // Insulation resistance passes unless its cell is exactly "不合格".
                    if (InsulationResistance)
                    {
                        if (defaultData[SELVENO700SAssistantMappingHelper.CheckItem_InsulationResistance].Equals("不合格"))//绝缘抗阻
                            InsulationResistance2 = false;
                        else
                            InsulationResistance2 = true;
                    }
                    // StaticPressure is set in MPa from the fixed position 284 on the data as it
                    // stands before the transform. Whether it survives GetTransformTestData
                    // depends on that helper. The static-pressure step after the transform sets it
                    // again from the StaticpressureMton cell when that cell parses.
                    if (StaticPressureZero)// 2012-12-26静压零点
                    {
                        calibrationRecord.AsFoundData.StaticPressure = new MetrologyBase.Pressure(DataConverter.ICStringToDouble(defaultData[284]), "MPa");
                    }

                    // Stability passes unless the InstabilityMPa cell is exactly "不合格".
                    if (Stability)// 2012-12-26零点漂移
                    {
                        if (defaultData[SELVENO700SAssistantMappingHelper.CheckItem_InstabilityMPa].Equals("不合格"))//不稳定性
                            stabilty = false;
                        else
                            stabilty = true;
                    }
                    // count is the total number of set points, but only the pass with i == 0 does
                    // any work. The verdict therefore depends only on the KeyValue (zero point)
                    // and RangeValue (full point) cells, and both must differ from "不合格". With
                    // count 0, reading stays false and the item is marked as failed.
                    if (ReadingError)//2012-12-26示值误差
                    {
                        int count = ((calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).Profile as PressureCalibrationProfile).SetPointNumber + ((calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).Profile as PressureCalibrationProfile).NegativeSetPointNumber;
                        for (int i = 0; i < count; i++)
                        {
                            if (i == 0)
                            {
                                if (defaultData[SELVENO700SAssistantMappingHelper.CheckItem_KeyValue].Equals("不合格"))//零点
                                    reading = false;
                                else
                                    reading = true;
                                if (!reading || defaultData[SELVENO700SAssistantMappingHelper.CheckItem_RangeValue].Equals("不合格"))//满点
                                    reading = false;
                                else
                                    reading = true;
                            }
                        }
                    }
                    // hystere ends true only if each of the first SetPointNumber entries of
                    // SourcePressureData has a ForwardError not above the UUT accuracy value;
                    // after the first failure, the i > 0 && !hystere test keeps it false. For
                    // example, errors 0.01, 0.03 and 0.02 against 0.025 give true, false, false.
                    // These entries are the first up-stroke entries of cycle 1, which begin with
                    // the negative points when there are any. With no set points, hystere stays
                    // false.
                    if (HysteresisError)//2012-12-26回程误差
                    {
                        int count = ((calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).Profile as PressureCalibrationProfile).SetPointNumber;
                        for (int i = 0; i < count; i++)
                        {
                            if ((i > 0 && !hystere) || (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData[i].ForwardError > calibrationRecord.UUTInfo.Accuracy.AccuracyValue.Value)//判断合格与否
                            {
                                hystere = false;
                            }
                            else
                            {
                                hystere = true;
                            }
                        }
                    }

                    // At this point AsFoundData is still the DigitalPressureGauge_TestData built
                    // above, so this block runs whenever that construction succeeded.
                    if ((calibrationRecord.AsFoundData as DigitalPressureGauge_TestData) != null)
                    {
                        // UUTInfo is attached before the transform so the helper receives the
                        // filled-in gauge description.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        string errorMsg = string.Empty;
                        // The as-found data is replaced by the transformed result. Every following
                        // cast to JJG875_2005_TestData assumes the helper returned that type; if
                        // it did not, the cast yields null, the first member access throws, and
                        // the inner catch logs it.
                        calibrationRecord.AsFoundData = TestDataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsFoundData, calibrationRecord.UUTConfiguration, out errorMsg);
                        if (Appearance)//首先判断有无此测试项
                        {
                            if (appear)
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                        }
                        // Zero-shift readings come from the five fixed positions 781 to 785. The
                        // list is cleared first, and cells that do not parse are skipped, so the
                        // list can hold fewer than five values.
                        if (ZeroShift)//调零点
                        {
                            //调零点
                            (calibrationRecord.AsFoundData as JJG875_2005_TestData).ZeroShiftValueList.Clear();
                            for (int poistion = 781; poistion < 786; poistion++)//调零点
                            {
                                double zeroShift2 = 0;
                                if (double.TryParse(defaultData[poistion].ToString(), out zeroShift2))
                                    (calibrationRecord.AsFoundData as JJG875_2005_TestData).ZeroShiftValueList.Add(zeroShift2);
                            }
                        }
                        // Static pressure takes its value from the StaticpressureMton cell and its
                        // unit text from the StaticpressureMpa cell; it is left unchanged when the
                        // value does not parse. The zero readings come from positions 771 to 773
                        // under the same skip rule.
                        if (StaticPressureZero)//静压零点
                        {
                            //静压零点
                            double staticPressure = 0;
                            if (double.TryParse(defaultData[SELVENO700SAssistantMappingHelper.CheckItem_StaticpressureMton], out staticPressure))
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).StaticPressure = new MetrologyBase.Pressure(staticPressure, defaultData[SELVENO700SAssistantMappingHelper.CheckItem_StaticpressureMpa].ToString());
                            (calibrationRecord.AsFoundData as JJG875_2005_TestData).StaticPressureZeroValueList.Clear();
                            for (int poistion = 771; poistion < 774; poistion++)//静压零点
                            {
                                double zeroShift2 = 0;
                                if (double.TryParse(defaultData[poistion].ToString(), out zeroShift2))
                                    (calibrationRecord.AsFoundData as JJG875_2005_TestData).StaticPressureZeroValueList.Add(zeroShift2);
                            }
                        }
                        if (InsulationResistance)//绝缘抗阻
                        {
                            //绝缘抗阻
                            if (InsulationResistance2)
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.UnPass;
                        }
                        if (Stability)//不稳定性
                        {
                            if (stabilty)
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).TestItemOfStability = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).TestItemOfStability = CalibrationRecordTestItemStatus.UnPass;
                        }

                        if (ReadingError)//示值误差
                        {
                            if (reading)
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                        }
                        if (HysteresisError)//回程误差
                        {
                            if (hystere)
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                        }
                        (calibrationRecord.AsFoundData as JJG875_2005_TestData).Calculate();
                        // Calculate runs once every verdict and list above is in place, and its
                        // TestResult becomes the record's calibration result. The as-left block
                        // below overwrites this result when as-left data exists.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    // This block runs only in calibration mode, because AsLeftData was set to null
                    // otherwise.
                    if ((calibrationRecord.AsLeftData as DigitalPressureGauge_TestData) != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        string errorMsg = string.Empty;
                        // The as-left data is produced by transforming
                        // calibrationRecord.AsFoundData, which at this point is already the
                        // transformed as-found result. Both JJG875 data sets therefore start from
                        // the as-found readings and then receive the same verdicts and zero lists.
                        calibrationRecord.AsLeftData = TestDataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsFoundData, calibrationRecord.UUTConfiguration, out errorMsg);
                        if (Appearance)//首先判断有无此测试项
                        {
                            if (appear)
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                        }
                        if (ZeroShift)//调零点
                        {
                            //调零点
                            (calibrationRecord.AsLeftData as JJG875_2005_TestData).ZeroShiftValueList.Clear();
                            // The same fixed positions as for the as-found list are used, so both
                            // data sets get identical zero-shift values.
                            for (int poistion = 781; poistion < 786; poistion++)//调零点
                            {
                                double zeroShift2 = 0;
                                if (double.TryParse(defaultData[poistion].ToString(), out zeroShift2))
                                    (calibrationRecord.AsLeftData as JJG875_2005_TestData).ZeroShiftValueList.Add(zeroShift2);
                            }
                        }
                        if (StaticPressureZero)//静压零点
                        {
                            //静压零点
                            double staticPressure = 0;
                            if (double.TryParse(defaultData[SELVENO700SAssistantMappingHelper.CheckItem_StaticpressureMton], out staticPressure))
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).StaticPressure = new MetrologyBase.Pressure(staticPressure, defaultData[SELVENO700SAssistantMappingHelper.CheckItem_StaticpressureMpa].ToString());
                            (calibrationRecord.AsLeftData as JJG875_2005_TestData).StaticPressureZeroValueList.Clear();
                            // The static-pressure zero readings are also shared with the as-found
                            // data through the same cells.
                            for (int poistion = 771; poistion < 774; poistion++)//静压零点
                            {
                                double zeroShift2 = 0;
                                if (double.TryParse(defaultData[poistion].ToString(), out zeroShift2))
                                    (calibrationRecord.AsLeftData as JJG875_2005_TestData).StaticPressureZeroValueList.Add(zeroShift2);
                            }
                        }
                        if (InsulationResistance)//绝缘抗阻
                        {
                            //绝缘抗阻
                            if (InsulationResistance2)
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.UnPass;
                        }
                        if (Stability)//不稳定性
                        {
                            if (stabilty)
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).TestItemOfStability = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).TestItemOfStability = CalibrationRecordTestItemStatus.UnPass;
                        }
                        if (ReadingError)//示值误差
                        {
                            if (reading)
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                        }
                        if (HysteresisError)//回程误差
                        {
                            if (hystere)
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                        }
                        (calibrationRecord.AsLeftData as JJG875_2005_TestData).Calculate();
                        // In calibration mode this overwrites the as-found result, so the record
                        // ends with the as-left verdict.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // The logged exception does not stop the import; the record is saved below
                    // with whatever verdicts were set before the failure.
                    Cal2Logger.Instance.Exception(ex);
                }
                #endregion 快速完成(Modify At 2012-12-26)
                #endregion JJG875 数据内容

                //数据库存储
                if (GlobalParam.Instance.IsCalibrationMode)
                {
                    // In calibration mode the record is round-tripped through CalibrationData. The
                    // parameter variable is reassigned to the rebuilt record, so later steps work
                    // on the rebuilt object while the caller's reference still points to the
                    // original.
                    Cal2.DomainModel.TestConfiguration.CalibrationData calibrationData = CalibrationDataDAO.CreateSourceCalibrationData(calibrationRecord);
                    calibrationRecord = CalibrationDataDAO.CreateCalibrationRecord(calibrationData);
                    // The last-time readings are written only after the rebuild, directly into
                    // each PressureData entry of the rebuilt record.
                    if ((calibrationRecord.AsFoundData as JJG875_2005_TestData) != null)
                    {
                        if ((calibrationRecord.AsFoundData as JJG875_2005_TestData).PressureData != null && (calibrationRecord.AsFoundData as JJG875_2005_TestData).PressureData.Count > 0)
                        {
                            // perCycleNumber is the entry count divided by the cycle count using
                            // integer division; for example, 10 entries over 2 cycles gives 5, and
                            // cycle 2 fills entries 5 to 9. Every cycle reads the same cells, 570
                            // + pointIndex for the ascending value and 590 + pointIndex for the
                            // descending one, so all cycles receive identical last-time readings.
                            int perCycleNumber = (calibrationRecord.AsFoundData as JJG875_2005_TestData).PressureData.Count / pressureCalibrationProfile.Cycles;
                            for (int i = 0; i < pressureCalibrationProfile.Cycles; i++)
                            {
                                //一个循环周期
                                for (int pointIndex = 0; pointIndex < perCycleNumber; pointIndex++)
                                {
                                    double value = 0;
                                    // A cell that does not parse stores NaN instead of keeping any
                                    // earlier value.
                                    if (double.TryParse(defaultData[570 + pointIndex].ToString(), out value))
                                        (calibrationRecord.AsFoundData as JJG875_2005_TestData).PressureData[pointIndex + i * perCycleNumber].AscUUTValueLastTime = value;
                                    else
                                        (calibrationRecord.AsFoundData as JJG875_2005_TestData).PressureData[pointIndex + i * perCycleNumber].AscUUTValueLastTime = double.NaN;
                                    if (double.TryParse(defaultData[590 + pointIndex].ToString(), out value))
                                        (calibrationRecord.AsFoundData as JJG875_2005_TestData).PressureData[pointIndex + i * perCycleNumber].DescUUTValueLastTime = value;
                                    else
                                        (calibrationRecord.AsFoundData as JJG875_2005_TestData).PressureData[pointIndex + i * perCycleNumber].DescUUTValueLastTime = double.NaN;
                                }
                            }
                        }
                    }
                    // The as-left last-time values use the same cells and layout as the as-found
                    // ones.
                    if ((calibrationRecord.AsLeftData as JJG875_2005_TestData) != null)
                    {
                        if ((calibrationRecord.AsLeftData as JJG875_2005_TestData).PressureData != null && (calibrationRecord.AsLeftData as JJG875_2005_TestData).PressureData.Count > 0)
                        {
                            int perCycleNumber = (calibrationRecord.AsLeftData as JJG875_2005_TestData).PressureData.Count / pressureCalibrationProfile.Cycles;
                            for (int i = 0; i < pressureCalibrationProfile.Cycles; i++)
                            {
                                for (int pointIndex = 0; pointIndex < perCycleNumber; pointIndex++)
                                {
                                    double value = 0;
                                    if (double.TryParse(defaultData[570 + pointIndex].ToString(), out value))
                                        (calibrationRecord.AsLeftData as JJG875_2005_TestData).PressureData[pointIndex + i * perCycleNumber].AscUUTValueLastTime = value;
                                    else
                                        (calibrationRecord.AsLeftData as JJG875_2005_TestData).PressureData[pointIndex + i * perCycleNumber].AscUUTValueLastTime = double.NaN;
                                    if (double.TryParse(defaultData[590 + pointIndex].ToString(), out value))
                                        (calibrationRecord.AsLeftData as JJG875_2005_TestData).PressureData[pointIndex + i * perCycleNumber].DescUUTValueLastTime = value;
                                    else
                                        (calibrationRecord.AsLeftData as JJG875_2005_TestData).PressureData[pointIndex + i * perCycleNumber].DescUUTValueLastTime = double.NaN;
                                }
                            }
                        }
                    }
                    // Both modes end in SaveForDataCenter. Calibration mode saves the rebuilt
                    // record; the other mode saves the record as built here, with AsLeftData null.
                    CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                }
                else
                {
                    CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                }

                // The record number is appended only after a save that raised no exception, as
                // "[number]" followed by two spaces, so ImportRecordNos accumulates across calls.
                ImportRecordNos += string.Format(@"[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // The message box is handed to the base class's DispatcherInvoke rather than shown
                // directly. It names the raw record number from the row, without RecordNoPrefix,
                // followed by the localized failure text.
                base.DispatcherInvoke((Action)(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", defaultData[SELVENO700SAssistantMappingHelper.RecordNO], LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                }));
                // The exception is logged after the message is dispatched and is not rethrown. A
                // caller can tell a failed import only by its record number being absent from
                // ImportRecordNos.
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
