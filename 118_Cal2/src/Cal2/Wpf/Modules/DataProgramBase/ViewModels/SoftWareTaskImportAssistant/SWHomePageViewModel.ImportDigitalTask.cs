/*
 * Converts one row of the older task table into a digital pressure gauge calibration record and
 * saves it for the data center. Gauge details come from fixed columns, and a fixed profile is
 * loaded. The verdict string in column 360 decides which test items are selected and sets the
 * flags that later steps read. Set points and readings fill both as-found and as-left data, which
 * are then transformed into JJG875 test data. That data receives the item verdicts, zero-shift
 * values and static pressure values before Calculate sets the record result. The global
 * calibration mode flag decides at several steps whether as-left data is filled and kept. A
 * stability selection adds a save-format round trip before the save.
 */
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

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
    using Cal2.Windows.Mvvm;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase.EmbedTools;
    using Cal2.Wpf.ModuleBase.Localization;

    public partial class SWHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Imports one digital pressure gauge task from a row of the older system's table into
        /// calibrationRecord and saves it. defaultData is read by fixed column position, so every
        /// index below is tied to that table's layout. Any parse failure, missing column or null
        /// cast result lands in the outer catch, which shows a message naming the task by column 1
        /// and skips the save for that row.
        /// </summary>
        public void ImportDigitalTask(SELVENO2000HashTable defaultData, CalibrationRecord calibrationRecord)
        {
            try
            {

                // UUTInfo is replaced with a fresh DigitalPressureGaugeInfo before any field is
                // set. No later step reassigns it, so every "as DigitalPressureGaugeInfo" cast on
                // the record's UUTInfo in this method yields that same non-null object.
                calibrationRecord.UUTInfo = new DigitalPressureGaugeInfo();
                // FirstOrDefault gives null when uutTypeList has no entry with this ID. The read
                // of UUTType.Name two lines below then throws into the outer catch, and nothing is
                // saved for the row.
                calibrationRecord.UUTInfo.UUTType = this.uutTypeList.AsEnumerable().Where(delegate (UUTType t)
                {
                    return t.UUTTypeID == 100200;
                }).FirstOrDefault();
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
                // The gauge name is taken from the matched type, not from any column of the row.
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                // Factory number, sample number, model, manufacturer and customer are copied from
                // columns 7, 12, 9, 18 and 4 as text with no parsing, so an empty cell gives an
                // empty field instead of an error.
                calibrationRecord.UUTInfo.FactoryNo = defaultData[7];
                calibrationRecord.UUTInfo.SampleNo = defaultData[12];
                calibrationRecord.UUTInfo.Model = defaultData[9];
                calibrationRecord.UUTInfo.Manufacturer = defaultData[18];
                // DateTime.Parse uses the current culture and throws on an empty cell, which
                // aborts the whole import of this row.
                calibrationRecord.UUTInfo.ManufactureDate = DateTime.Parse(defaultData[19]);
                // After the customer, the range is built from the lower and upper limits in
                // columns 20 and 21 and the unit text in column 22. double.Parse on either limit
                // throws into the outer catch when the cell is empty or not a number, as does the
                // resolution in column 23.
                calibrationRecord.UUTInfo.Customer = defaultData[4];
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range = new PressureRange(double.Parse(defaultData[20]),
                     double.Parse(defaultData[21]), defaultData[22]);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution = double.Parse(defaultData[23]);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).WorkMeidum = defaultData[90];
                // The service condition defaults to follow-up whenever the text matches neither of
                // the two listed cases.
                switch (defaultData[25].ToString().Trim())
                {
                    // Cases are compared against column 25 after Trim, so spaces around the text
                    // do not matter, but any other wording or spacing inside the text does.
                    case "首次检定":
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).ServiceCondition = ServiceConditionType.FirstCalibration;
                        break;
                    // The in-service text is the second of the two recognized values, and it must
                    // also match exactly after trimming.
                    case "使用中检定":
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).ServiceCondition = ServiceConditionType.InServiceCalibration;
                        break;
                    default:
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).ServiceCondition = ServiceConditionType.FollowUpCalibration;
                        break;
                }

                // The sensor type defaults to G unless the text names one of the two listed types.
                switch (defaultData[30].ToString().Trim())
                {
                    // The comparison on column 30 is exact after Trim. "差压" gives D and "绝压" gives
                    // A.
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

                // Loads a fixed profile by its ID, then initializes it and applies the preset item
                // settings before the item statuses are changed below.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetUUTProfile("272A736CC1DE4B86BA4735435BE314BC");
                //初始化检定项目
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
                //预设的检定项目设置
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
                //复制检定项，用于后续判断
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                //非线性误差 永远不检
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(delegate (CalibrationItem t)
                {
                    // Codes are compared with ==, so the match is exact and case sensitive. An
                    // item whose code differs in any way keeps the status that the preset settings
                    // gave it.
                    return t.Code == "NonLinear";
                }).All(delegate (CalibrationItem t)
                {
                    // The lambda returns true so that All never stops early and every item with
                    // this code gets the status. When no item matches, the setter never runs and
                    // the list is unchanged.
                    t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                    return true;
                });
                //量程调整用的内容 永不检定
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(delegate (CalibrationItem t)
                {
                    // TappedChanges is fixed to never tested here, and nothing later in this
                    // method selects it again, whatever column 360 holds.
                    return t.Code == "TappedChanges";
                }).All(delegate (CalibrationItem t)
                {
                    t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                    return true;
                });
                //示值误差
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(delegate (CalibrationItem t)
                {
                    // ReadingError and HysteresisError are selected here first. This stays their
                    // final state whenever column 360 is blank or has an unsupported count,
                    // because the verdict block below is then skipped.
                    return t.Code == "ReadingError";
                }).All(delegate (CalibrationItem t)
                {
                    t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                    return true;
                });

                //迟滞误差
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(delegate (CalibrationItem t)
                {
                    return t.Code == "HysteresisError";
                }).All(delegate (CalibrationItem t)
                {
                    t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                    return true;
                });

                // checkState stays null when column 360 is blank after trimming, which has the
                // same effect as an unsupported verdict count.
                string[] checkState = null;
                //判定值可能不存在
                if (defaultData[360].Trim() != string.Empty)
                {
                    //只有6项判定值时补齐最后一项
                    checkState = defaultData[360].Trim().Split('|');
                    // The result field in column 360 holds seven '|'-separated verdicts, one per
                    // test item. Six verdicts get a seventh "合格" appended, both to the column and
                    // to the split result. Any other count sets checkState to null, which leaves
                    // every need flag false and skips the item selection below.
                    if (checkState.Length == 7)
                    {
                        //顺利通过
                    }
                    else if (checkState.Length == 6)
                    {
                        // defaultData[360] itself is rewritten, and then split again. For example,
                        // six verdicts ending in "合格" become seven entries with "合格" at position
                        // 6. In the six-verdict case, hysteresis is therefore always selected for
                        // testing.
                        defaultData[360] += "|合格";
                        checkState = defaultData[360].Trim().Split('|');
                    }
                    else
                    {
                        // With checkState null, ReadingError and HysteresisError keep the
                        // JoinCalibration set above. The other items keep whatever the profile and
                        // the preset settings gave them.
                        checkState = null;
                    }
                }
                // hasNoValue is set true only when position 0 of the verdicts holds one of the
                // three listed states. It is the single gate for reading column 68 and columns 363
                // to 367, and for writing those statuses into the transformed data.
                bool hasNoValue = false;
                bool needInsulationResistance = false;
                bool needZeroShift = false;
                bool needStability = false;
                bool needStatic = false;
                bool needReadingError = false;
                bool needHysteresisError = false;
                // Each verdict position maps to one test item: 0 appearance, 1 insulation
                // resistance, 2 zero shift, 3 stability, 4 static pressure zero, 5 reading error,
                // 6 hysteresis. The three listed states select an item for testing, and any other
                // text marks it never tested. The flags set here decide which results are read
                // later.
                if (checkState != null)
                {
                    // Entries are compared with Equals, so the match is exact. Split on the
                    // trimmed whole string keeps spaces inside each entry, so an entry such as "
                    // 合格" fails the match and marks the item never tested.
                    if (checkState[0].Equals("合格") || checkState[0].Equals("不合格") || checkState[0].Equals("检定中"))
                    {
                        //外观检查
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(delegate (CalibrationItem t)
                        {
                            // All three listed states select the item, including "不合格" and "检定中".
                            // A failed or unfinished verdict therefore still puts the item into
                            // the test, and its result is read from its own column later.
                            return t.Code == "AppearanceCheck";
                        }).All(delegate (CalibrationItem t)
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        // The appearance verdict also gates the five numbered item results read
                        // from columns 363 to 367.
                        hasNoValue = true;
                    }
                    else
                    {
                        // In this branch the appearance item is set to never tested. hasNoValue
                        // stays false, so the appearance status and the five numbered item
                        // statuses are never written into the transformed data.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(delegate (CalibrationItem t)
                        {
                            return t.Code == "AppearanceCheck";
                        }).All(delegate (CalibrationItem t)
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        hasNoValue = false;
                    }

                    // Position 1 of the verdicts decides insulation resistance. The flag set in
                    // this branch later decides whether column 67 is read and whether the
                    // insulation status is written.
                    if (checkState[1].Equals("合格") || checkState[1].Equals("不合格") || checkState[1].Equals("检定中"))
                    {
                        //绝缘电阻
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(delegate (CalibrationItem t)
                        {
                            return t.Code == "InsulationResistance";
                        }).All(delegate (CalibrationItem t)
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        needInsulationResistance = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(delegate (CalibrationItem t)
                        {
                            return t.Code == "InsulationResistance";
                        }).All(delegate (CalibrationItem t)
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        needInsulationResistance = false;
                    }

                    //零点偏移
                    if (checkState[2].Equals("合格") || checkState[2].Equals("不合格") || checkState[2].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(delegate (CalibrationItem t)
                        {
                            return t.Code == "ZeroShift";
                        }).All(delegate (CalibrationItem t)
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        // needZeroShift later causes column 109 to be read for the verdict, and
                        // the zero-shift list in the transformed data to be refilled from columns
                        // 781 to 785.
                        needZeroShift = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(delegate (CalibrationItem t)
                        {
                            return t.Code == "ZeroShift";
                        }).All(delegate (CalibrationItem t)
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        needZeroShift = false;
                    }

                    // Position 3 of the verdicts is the only input for needStability. That flag
                    // later triggers the second read of each reading column, the save-format round
                    // trip and the last-time readings.
                    if (checkState[3].Equals("合格") || checkState[3].Equals("不合格") || checkState[3].Equals("检定中"))
                    {
                        //输出稳定度 检查
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(delegate (CalibrationItem t)
                        {
                            return t.Code == "Stability";
                        }).All(delegate (CalibrationItem t)
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        needStability = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(delegate (CalibrationItem t)
                        {
                            return t.Code == "Stability";
                        }).All(delegate (CalibrationItem t)
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        needStability = false;
                    }

                    // Position 4 of the verdicts decides the static pressure zero item. needStatic
                    // is the only gate for filling StaticPressure and its zero list after the
                    // transform.
                    if (checkState[4].Equals("合格") || checkState[4].Equals("不合格") || checkState[4].Equals("检定中"))
                    {
                        //静压影响零点偏差（大气压情况下）
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(delegate (CalibrationItem t)
                        {
                            return t.Code == "StaticPressureZero";
                        }).All(delegate (CalibrationItem t)
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        needStatic = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(delegate (CalibrationItem t)
                        {
                            return t.Code == "StaticPressureZero";
                        }).All(delegate (CalibrationItem t)
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        needStatic = false;
                    }

                    //示值误差 检查
                    if (checkState[5].Equals("合格") || checkState[5].Equals("不合格") || checkState[5].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(delegate (CalibrationItem t)
                        {
                            // This can override the selection of reading error made just above, so
                            // with seven verdicts the table decides whether it is tested.
                            return t.Code == "ReadingError";
                        }).All(delegate (CalibrationItem t)
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        needReadingError = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(delegate (CalibrationItem t)
                        {
                            return t.Code == "ReadingError";
                        }).All(delegate (CalibrationItem t)
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        needReadingError = false;
                    }

                    //迟滞误差 检查
                    if (checkState[6].Equals("合格") || checkState[6].Equals("不合格") || checkState[6].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(delegate (CalibrationItem t)
                        {
                            return t.Code == "HysteresisError";
                        }).All(delegate (CalibrationItem t)
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        needHysteresisError = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(delegate (CalibrationItem t)
                        {
                            return t.Code == "HysteresisError";
                        }).All(delegate (CalibrationItem t)
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        needHysteresisError = false;
                    }

                }
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Uncertainty = defaultData[11];
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent = defaultData[10].RoundDouble45(7);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.ToString();
                //精度不在列表中时加入自定义精度列表
                try
                {
                    // First() throws when no listed accuracy is within 1e-5 of the imported value.
                    // The catch uses that to add the value to the custom list and write the whole
                    // list to the settings as ':'-joined text. The value is added again on every
                    // import whose accuracy is not in AccuracyList.
                    double temp = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(delegate (double t)
                    {
                        // The tolerance avoids exact double equality. For example, a listed 0.25
                        // matches an imported 0.250001, because the gap of 0.000001 is below
                        // 0.00001. A gap of 0.0001 is not below it and counts as not listed.
                        return Math.Abs(t - (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent) < 0.00001;
                    }).First();
                }
                catch
                {
                    GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent);

                    // The settings object is opened on the "CalSettings" section. The whole custom
                    // list, not just the new value, is written back, and Save is called at once,
                    // so this settings change persists even if a later step fails this row.
                    SystemSetDAO setConfigDAO = new SystemSetDAO("", "CalSettings");
                    setConfigDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DigitalPressureGauge", GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));
                    setConfigDAO.Save();
                }
                // The record number is RecordNoPrefix followed by the task number in column 1.
                // Column 1 is the same column the failure message shows, so a failed row and a
                // saved record can be matched.
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + defaultData[1];
                // The certificate number is copied from column 2 as plain text.
                calibrationRecord.CalibrationInfo.CertificateNo = defaultData[2];
                // int.Parse throws on an empty or non-integer interval in column 26 and aborts the
                // row. The nullable value is then unwrapped with .Value for the due date, which is
                // safe here because it was just assigned.
                calibrationRecord.CalibrationInfo.CalIntervalValue = new int?(int.Parse(defaultData[26]));
                calibrationRecord.CalibrationInfo.CalIntervalDateType = new int?(30);
                // DueDate is computed only after the interval value and the interval type have
                // both been set on the calibration info.
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date depends on CalibrationDate, which is not set by this import, and on
                // the interval in column 26. The interval type 30 is set just above.
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                // The received date in column 45 is parsed twice, once for the calibration info
                // and once for the UUT info. Both parses throw into the outer catch when the cell
                // is not a date in the current culture.
                calibrationRecord.CalibrationInfo.ReceivedDate = new DateTime?(DateTime.Parse(defaultData[45]));
                calibrationRecord.UUTInfo.ReceivedDate = new DateTime?(DateTime.Parse(defaultData[45]));

                // Only the first industry norm is used as the record's code and name. All norms
                // are copied into the serializable list.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // The null and count check guards ElementAt(0), which would throw on an empty
                    // collection.
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    // IndustryNormList is replaced rather than appended to. Every norm is wrapped
                    // in SerializableIndustryNorm, including the first one already copied into the
                    // code and name.
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var temp in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        var sTemp = new SerializableIndustryNorm(temp);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(sTemp);
                    }
                }

                // Only JJG-type configurations get the verification business type and take their
                // calibration mode from the global setting. Other standards keep whatever defaults
                // the record already has.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    // Only the business type and the JJG mode are set for JJG configurations.
                    // Other standard types get neither assignment here.
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                    //校准模式
                    if (GlobalParam.Instance.IsCalibrationMode)
                    {
                        // The same global flag later decides whether as-left readings are appended
                        // during the loop and whether AsLeftData survives after it.
                        calibrationRecord.JJGCalibrationMode = true;
                    }
                    else
                    {
                        // With the flag off, JJGCalibrationMode is cleared explicitly rather than
                        // left at its previous value.
                        calibrationRecord.JJGCalibrationMode = false;
                    }
                }

                // One profile carries the range, the set points and the cycle count for both test
                // data objects created from it.
                PressureCalibrationProfile profile = new PressureCalibrationProfile();
                profile.Range = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range;
                profile.IsTapping = true;
                // calPointsTemp holds the parsed set points in column order. It drives the profile
                // points, the point counts and the length of the reading loop.
                List<double> calPointsTemp = new List<double>();
                // Set points come from columns 410 to 424, so at most 15 are read. Reading stops
                // at the first cell that does not parse, so an empty cell ends the list and later
                // columns are ignored even if they hold numbers.
                for (int pointIndex = 410; pointIndex < 425; pointIndex++)
                {
                    // NaN is only the starting value. TryParse overwrites it, with 0 on failure,
                    // and a failure ends the loop anyway.
                    double pointTemp = double.NaN;
                    if (double.TryParse(defaultData[pointIndex], out pointTemp))
                        calPointsTemp.Add(pointTemp);
                    else
                        break;
                }
                // Zero counts as a positive set point here. For example, the points -10, 0, 10, 20
                // give SetPointNumber 3 and NegativeSetPointNumber 1.
                profile.SetPointNumber = calPointsTemp.Where(t => t >= 0).Count();
                profile.NegativeSetPointNumber = calPointsTemp.Where(t => t < 0).Count();

                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                // Profile points are numbered from 1 in the order read, with negative and positive
                // points mixed as stored.
                for (int pointIndex = 0; pointIndex < calPointsTemp.Count; pointIndex++)
                {
                    // Each set point is rounded to seven digits with RoundDouble45 before it
                    // becomes a profile point. The points built in the reading loop get the same
                    // rounding.
                    CalibrationPointInfo point = new CalibrationPointInfo(calPointsTemp[pointIndex].RoundDouble45(7));
                    // Profile points are numbered from 1, so the first column read, 410, is point
                    // 1.
                    point.SequenceNumber = pointIndex + 1;
                    profile.Points.Add(point);
                }
                // The cycle count in column 31 must parse as an integer. It also bounds the
                // reading loop below.
                profile.Cycles = int.Parse(defaultData[31]);
                //值也赋完了，现在要改变值的顺序了
                calibrationRecord.AsFoundData = new DigitalPressureGauge_TestData(calibrationRecord.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                // The as-left object is built even when calibration mode is off. Its source list
                // then stays empty, and the object is dropped after the loop.
                calibrationRecord.AsLeftData = new DigitalPressureGauge_TestData(calibrationRecord.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                // Both collections are replaced at the start of every direction pass, so each one
                // holds the readings of a single direction within a single cycle.
                ObservableCollection<DigitalPressureGaugeSetPointData> pointDatasAscFound = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                ObservableCollection<DigitalPressureGaugeSetPointData> pointDatasAscLeft = new ObservableCollection<DigitalPressureGaugeSetPointData>();

                //基础数据生成
                int dataBaseIndex = 430;
                // Readings are laid out as 20 columns per direction and 40 per cycle, starting at
                // 430. Ascending readings use the offset 0 and descending readings use 20. For
                // example, cycle 1 (the second cycle), descending, at point index 3 reads column
                // 430 + 3 + 20 + 40 = 493. Both the cycle count in column 31 and the point count
                // must stay within those 20-column blocks, or the readings run into the next
                // block.
                for (int cycle = 0; cycle < int.Parse(defaultData[31]); cycle++)
                {
                    // ascdesc 0 is the ascending pass and 1 is the descending pass. It selects
                    // both the 20-column offset for the reading and the order in which the pass is
                    // appended to the source data.
                    for (int ascdesc = 0; ascdesc < 2; ascdesc++)
                    {
                        // Fresh lists per pass keep the readings of one direction from mixing with
                        // the readings of the other before they are appended.
                        pointDatasAscFound = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        pointDatasAscLeft = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        for (int i = 0; i < calPointsTemp.Count; i++)
                        {
                            // index picks the column inside each 20-column block. The same index
                            // serves the set point block at 410 and the reading blocks from 430.
                            int index = 0;
                            // The negative count comes from the profile, not from the loop. For
                            // the points -10, 0, 10 it is 1, so only i = 0 takes the reversed
                            // branch and reads index 0.
                            int negativePointIndex = profile.NegativeSetPointNumber;
                            if (i < profile.NegativeSetPointNumber)
                            {
                                // The negative points are indexed in reverse, so the first reading
                                // taken maps to the most negative stored column. With 2 negative
                                // points, i = 0 reads index 1 and i = 1 reads index 0. Positive
                                // points keep index = i.
                                index = negativePointIndex - i - 1;
                                // A new CalibrationPointInfo is made for every point in every
                                // pass. It is separate from the objects in profile.Points.
                                CalibrationPointInfo calibrationPoint = new CalibrationPointInfo();
                                calibrationPoint.SequenceNumber = i + 1;
                                // Every point takes its unit text from column 22, the same unit
                                // used for the range.
                                calibrationPoint.Unit = defaultData[22];
                                // The set point comes from column 410 + index, the same block that
                                // fills calPointsTemp. dataBaseIndex - 20 equals 410 only while
                                // dataBaseIndex stays 430.
                                calibrationPoint.SetPoint = double.Parse(defaultData[dataBaseIndex - 20 + index]);
                                // Rounding to seven digits with RoundDouble45 keeps these set
                                // points consistent with the rounded profile points.
                                calibrationPoint.SetPoint = calibrationPoint.SetPoint.RoundDouble45(7);

                                // Each set-point data object is created against its own test data
                                // object, while both share the point info made just above.
                                DigitalPressureGaugeSetPointData foundPointData = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPoint);
                                DigitalPressureGaugeSetPointData leftPointData = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPoint);

                                // Each point gets its own CalibrationPointInfo, shared between the
                                // as-found and the as-left data object for that point.
                                if (ascdesc == 0)
                                {
                                    // Ascending readings are numbered 1 up to the point count, in
                                    // the order they are read.
                                    foundPointData.SequenceNumber = i + 1;
                                    leftPointData.SequenceNumber = i + 1;
                                }
                                else
                                {
                                    // Descending readings are numbered after the ascending ones,
                                    // counting back. With 6 points, i = 0 gets 12 and i = 5 gets
                                    // 7, so the full cycle runs from 1 to 12.
                                    foundPointData.SequenceNumber = 2 * calPointsTemp.Count - i;
                                    leftPointData.SequenceNumber = 2 * calPointsTemp.Count - i;
                                }

                                // CycleIndex is 1-based, so loop cycle 0 is stored as cycle 1.
                                foundPointData.CycleIndex = cycle + 1;
                                foundPointData.CalibrationPoint = calibrationPoint;

                                leftPointData.CycleIndex = cycle + 1;
                                leftPointData.CalibrationPoint = calibrationPoint;
                                // value is reused for every TryParse in this point. TryParse sets
                                // it to 0 on failure, which is why each else branch writes NaN
                                // explicitly instead of relying on value.
                                double value = double.NaN;
                                // A cell that does not parse becomes NaN instead of throwing, so a
                                // missing reference value or reading stays visible as empty in the
                                // record.
                                if (double.TryParse(defaultData[dataBaseIndex - 20 + index], out value))
                                {
                                    // RefValue reads the same column as SetPoint, so it holds the
                                    // unrounded set point while SetPoint holds the rounded one.
                                    foundPointData.RefValue = value;
                                    leftPointData.RefValue = value;
                                }
                                else
                                {
                                    foundPointData.RefValue = double.NaN;
                                    leftPointData.RefValue = double.NaN;
                                }
                                //顺序
                                if (double.TryParse(defaultData[dataBaseIndex + index + ascdesc * 20 + cycle * 40], out value))
                                {
                                    foundPointData.UUTValue = value;
                                    leftPointData.UUTValue = value;
                                }
                                else
                                {
                                    foundPointData.UUTValue = double.NaN;
                                    leftPointData.UUTValue = double.NaN;
                                }
                                // When stability is checked, the same column is read again, so
                                // UUTValue ends with the same value as the read just above.
                                if (needStability)
                                {
                                    if (double.TryParse(defaultData[dataBaseIndex + index + ascdesc * 20 + cycle * 40], out value))
                                    {
                                        foundPointData.UUTValue = value;
                                        leftPointData.UUTValue = value;
                                    }
                                    else
                                    {
                                        foundPointData.UUTValue = double.NaN;
                                        leftPointData.UUTValue = double.NaN;
                                    }
                                }
                                pointDatasAscFound.Add(foundPointData);
                                pointDatasAscLeft.Add(leftPointData);
                            }
                            else
                            {
                                // Positive points, including zero, read their columns in stored
                                // order, so index equals i. The rest of this branch repeats the
                                // negative branch step for step.
                                index = i;
                                CalibrationPointInfo calibrationPoint = new CalibrationPointInfo();
                                calibrationPoint.SequenceNumber = i + 1;
                                calibrationPoint.Unit = defaultData[22];
                                // For positive points the set point column is 410 + i. With -10,
                                // 0, 10 stored in columns 410 to 412, i = 1 reads column 411,
                                // which holds 0.
                                calibrationPoint.SetPoint = double.Parse(defaultData[dataBaseIndex - 20 + index]);
                                calibrationPoint.SetPoint = calibrationPoint.SetPoint.RoundDouble45(7);

                                DigitalPressureGaugeSetPointData foundPointData = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPoint);
                                DigitalPressureGaugeSetPointData leftPointData = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPoint);

                                if (ascdesc == 0)
                                {
                                    foundPointData.SequenceNumber = i + 1;
                                    leftPointData.SequenceNumber = i + 1;
                                }
                                else
                                {
                                    // Descending numbering uses the same count-back formula as the
                                    // negative branch, so both kinds of points share one
                                    // numbering.
                                    foundPointData.SequenceNumber = 2 * calPointsTemp.Count - i;
                                    leftPointData.SequenceNumber = 2 * calPointsTemp.Count - i;
                                }

                                foundPointData.CycleIndex = cycle + 1;
                                foundPointData.CalibrationPoint = calibrationPoint;

                                leftPointData.CycleIndex = cycle + 1;
                                leftPointData.CalibrationPoint = calibrationPoint;
                                double value = double.NaN;
                                if (double.TryParse(defaultData[dataBaseIndex - 20 + index], out value))
                                {
                                    foundPointData.RefValue = value;
                                    leftPointData.RefValue = value;
                                }
                                else
                                {
                                    foundPointData.RefValue = double.NaN;
                                    leftPointData.RefValue = double.NaN;
                                }
                                //顺序
                                if (double.TryParse(defaultData[dataBaseIndex + index + ascdesc * 20 + cycle * 40], out value))
                                {
                                    foundPointData.UUTValue = value;
                                    leftPointData.UUTValue = value;
                                }
                                else
                                {
                                    foundPointData.UUTValue = double.NaN;
                                    leftPointData.UUTValue = double.NaN;
                                }
                                // The stability read repeats the reading column exactly as in the
                                // negative branch.
                                if (needStability)
                                {
                                    if (double.TryParse(defaultData[dataBaseIndex + index + ascdesc * 20 + cycle * 40], out value))
                                    {
                                        foundPointData.UUTValue = value;
                                        leftPointData.UUTValue = value;
                                    }
                                    else
                                    {
                                        foundPointData.UUTValue = double.NaN;
                                        leftPointData.UUTValue = double.NaN;
                                    }
                                }
                                // Both new objects are only collected here. They are added to the
                                // test data after the pass, when the direction decides the order.
                                pointDatasAscFound.Add(foundPointData);
                                pointDatasAscLeft.Add(leftPointData);
                            }

                        }
                        // The division method is set on the as-found profile on every pass. The
                        // last assignment has the same value as the first, so repeating it changes
                        // nothing.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                        //JJG875里的点的顺序
                        if (ascdesc == 0)
                        {
                            // Ascending entries are appended in read order. The as-left list gets
                            // a matching entry only in calibration mode, so the two lists stay the
                            // same length in that mode.
                            for (int i = 0; i < pointDatasAscFound.Count; i++)
                            {
                                (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(pointDatasAscFound[i]);
                                //校准模式
                                if (GlobalParam.Instance.IsCalibrationMode)
                                {
                                    (calibrationRecord.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(pointDatasAscLeft[i]);
                                }
                            }

                        }
                        else
                        {
                            // Descending entries are appended from the last point back. With 3
                            // points, the ascending pass adds sequence numbers 1, 2, 3, and this
                            // pass adds 4, 5, 6, so within a cycle the set points run up and then
                            // back down.
                            for (int i = pointDatasAscFound.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(pointDatasAscFound[i]);
                                //校准模式
                                if (GlobalParam.Instance.IsCalibrationMode)
                                {
                                    (calibrationRecord.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(pointDatasAscLeft[i]);
                                }
                            }
                        }

                    }
                }
                //校准模式
                if (!GlobalParam.Instance.IsCalibrationMode)
                {
                    // Outside calibration mode the as-left object is dropped. This skips the whole
                    // as-left result block and the as-left last-time readings below.
                    calibrationRecord.AsLeftData = null;
                }
                //准备好了基础数据，开始反算其他的结果
                try
                {
                    //外观检查
                    bool isPassAppearanceCheck = false;
                    // All pass flags start false but are only read under their gating need flag,
                    // so the false defaults never reach the test data for an unselected item.
                    bool isPassFirstItem = false;
                    bool isPassSecondItem = false;
                    bool isPassThirdItem = false;
                    bool isPassFourthItem = false;
                    bool isPassFifthItem = false;
                    bool isPassInsulationResistance = false;
                    bool isPassZeroShift = false;
                    // A verdict counts as passed unless the column holds exactly "不合格". Empty or
                    // unexpected text therefore imports as a pass.
                    if (hasNoValue)
                    {
                        // Column 68 holds the appearance verdict itself. Position 0 of column 360
                        // only chose whether the item is tested.
                        if (defaultData[68].Equals("不合格"))
                            isPassAppearanceCheck = false;
                        else
                            isPassAppearanceCheck = true;
                    }
                    if (hasNoValue)
                    {
                        // Columns 363 to 367 are read in order into the first to fifth item flags.
                        if (defaultData[363].Equals("不合格"))
                            isPassFirstItem = false;
                        else
                            isPassFirstItem = true;
                        if (defaultData[364].Equals("不合格"))
                            isPassSecondItem = false;
                        else
                            isPassSecondItem = true;
                        if (defaultData[365].Equals("不合格"))
                            isPassThirdItem = false;
                        else
                            isPassThirdItem = true;
                        if (defaultData[366].Equals("不合格"))
                            isPassFourthItem = false;
                        else
                            isPassFourthItem = true;
                        if (defaultData[367].Equals("不合格"))
                            isPassFifthItem = false;
                        else
                            isPassFifthItem = true;
                    }
                    if (needInsulationResistance)
                    {
                        // Column 67 holds the insulation resistance verdict, which is read only
                        // when position 1 of column 360 selected the item.
                        if (defaultData[67].Equals("不合格"))
                            isPassInsulationResistance = false;
                        else
                            isPassInsulationResistance = true;
                    }
                    if (needZeroShift)
                    {
                        // Column 109 holds the zero-shift verdict and follows the same rule: only
                        // the exact text "不合格" counts as a fail.
                        if (defaultData[109].Equals("不合格"))
                            isPassZeroShift = false;
                        else
                            isPassZeroShift = true;
                    }
                    // AsFoundData was constructed above and is never cleared, so this block runs
                    // for every row that gets this far.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        // UUTInfo is attached before the transform, so the data handed to it
                        // carries the gauge details filled above.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        string errMsg = string.Empty;
                        // The transform returns a new test data object that replaces AsFoundData.
                        // The JJG875 casts below rely on it being JJG875_2005_TestData; otherwise
                        // the cast gives null and the assignment throws into the inner catch.
                        calibrationRecord.AsFoundData = ISODataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsFoundData, calibrationRecord.UUTConfiguration, ref errMsg);
                        // Appearance is written only under hasNoValue, so an unselected appearance
                        // item keeps the status the transform produced.
                        if (hasNoValue)
                        {
                            if (isPassAppearanceCheck)
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                        }


                        // The same hasNoValue gate controls all five numbered item statuses, so
                        // they are either all written or none are.
                        if (hasNoValue)
                        {
                            if (isPassFirstItem)
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).IsPassFirstItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassSecondItem)
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).IsPassSecondItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassThirdItem)
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).IsPassThirdItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassFourthItem)
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).IsPassFourthItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).IsPassFourthItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassFifthItem)
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).IsPassFifthItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).IsPassFifthItem = CalibrationRecordTestItemStatus.UnPass;
                        }


                        // Insulation resistance is written only when that item was selected, so an
                        // unselected item keeps the status the transform left.
                        if (needInsulationResistance && isPassInsulationResistance)
                            (calibrationRecord.AsFoundData as JJG875_2005_TestData).IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                        if (needInsulationResistance && !isPassInsulationResistance)
                            (calibrationRecord.AsFoundData as JJG875_2005_TestData).IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.UnPass;

                        // The list is cleared first so that it ends up holding only the values
                        // from the row, in column order.
                        if (needZeroShift)
                        {
                            (calibrationRecord.AsFoundData as JJG875_2005_TestData).ZeroShiftValueList.Clear();
                            // Up to five zero-shift values come from columns 781 to 785. Cells
                            // that do not parse are skipped, so the list may hold fewer than five
                            // values.
                            for (int i = 781; i < 786; i++)
                            {
                                double value = 0.0;
                                // Each cell in columns 781 to 785 is tried on its own, so one bad
                                // cell does not stop the cells after it.
                                if (double.TryParse(defaultData[i].ToString(), out value))
                                    (calibrationRecord.AsFoundData as JJG875_2005_TestData).ZeroShiftValueList.Add(value);
                            }
                        }

                        if (needStatic)
                        {
                            // value is reset before each parse. A failed TryParse leaves
                            // StaticPressure unset rather than zero.
                            double value = 0.0;
                            // Static pressure is set only when column 377 parses, and column 378
                            // supplies its unit. The zero values come from columns 771 to 773.
                            if (double.TryParse(defaultData[377], out value))
                                (calibrationRecord.AsFoundData as JJG875_2005_TestData).StaticPressure = new Pressure(value, defaultData[378].ToString());
                            (calibrationRecord.AsFoundData as JJG875_2005_TestData).StaticPressureZeroValueList.Clear();
                            // Up to three zero values are read. Cells that fail to parse are
                            // skipped, so the list can hold fewer than three.
                            for (int i = 771; i < 774; i++)
                            {
                                value = 0.0;
                                if (double.TryParse(defaultData[i].ToString(), out value))
                                    (calibrationRecord.AsFoundData as JJG875_2005_TestData).StaticPressureZeroValueList.Add(value);

                            }
                        }

                        (calibrationRecord.AsFoundData as JJG875_2005_TestData).Calculate();
                        // The record result follows the as-found calculation. The as-left block,
                        // when present, overwrites it afterwards.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    // In calibration mode this block repeats every as-found step on the as-left
                    // data. Because it runs second, its TestResult becomes the record result.
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        string errMsg = string.Empty;
                        // The as-left data is transformed and replaced in the same way as the
                        // as-found data. A result of another type gives null from the casts and
                        // throws into the catch below.
                        calibrationRecord.AsLeftData = ISODataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsLeftData, calibrationRecord.UUTConfiguration, ref errMsg);
                        if (hasNoValue)
                        {
                            if (isPassAppearanceCheck)
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                        }


                        if (hasNoValue)
                        {
                            if (isPassFirstItem)
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).IsPassFirstItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassSecondItem)
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).IsPassSecondItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassThirdItem)
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).IsPassThirdItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassFourthItem)
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).IsPassFourthItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).IsPassFourthItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassFifthItem)
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).IsPassFifthItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).IsPassFifthItem = CalibrationRecordTestItemStatus.UnPass;
                        }


                        if (needInsulationResistance && isPassInsulationResistance)
                            (calibrationRecord.AsLeftData as JJG875_2005_TestData).IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                        if (needInsulationResistance && !isPassInsulationResistance)
                            (calibrationRecord.AsLeftData as JJG875_2005_TestData).IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.UnPass;

                        // Zero-shift and static pressure values come from the same columns as for
                        // the as-found data, so both data sets get identical lists.
                        if (needZeroShift)
                        {
                            (calibrationRecord.AsLeftData as JJG875_2005_TestData).ZeroShiftValueList.Clear();
                            for (int i = 781; i < 786; i++)
                            {
                                double value = 0.0;
                                if (double.TryParse(defaultData[i].ToString(), out value))
                                    (calibrationRecord.AsLeftData as JJG875_2005_TestData).ZeroShiftValueList.Add(value);
                            }
                        }

                        if (needStatic)
                        {
                            double value = 0.0;
                            if (double.TryParse(defaultData[377], out value))
                                (calibrationRecord.AsLeftData as JJG875_2005_TestData).StaticPressure = new Pressure(value, defaultData[378].ToString());
                            (calibrationRecord.AsLeftData as JJG875_2005_TestData).StaticPressureZeroValueList.Clear();
                            for (int i = 771; i < 774; i++)
                            {
                                value = 0.0;
                                if (double.TryParse(defaultData[i].ToString(), out value))
                                    (calibrationRecord.AsLeftData as JJG875_2005_TestData).StaticPressureZeroValueList.Add(value);

                            }
                        }
                        (calibrationRecord.AsLeftData as JJG875_2005_TestData).Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // Errors while computing results are only logged, so the record is still saved
                    // with whatever was set before the failure.
                    Cal2Logger.Instance.Exception(ex);
                }
                // needStability depends only on position 3 of column 360. When stability is not
                // selected, the readings are saved without the round trip.
                if (needStability)
                {
                    // The record is rebuilt through a save-format round trip, replacing the local
                    // reference. This produces the record whose PressureData receives the
                    // last-time readings below.
                    CalibrationData calibrationData = CalibrationDataDAO.CreateSourceCalibrationData(calibrationRecord);
                    // calibrationRecord is a by-value parameter, so this reassignment changes only
                    // the local variable. The caller keeps the object it passed in, while the
                    // rebuilt record is the one that gets saved.
                    calibrationRecord = CalibrationDataDAO.CreateCalibrationRecord(calibrationData);
                    //导入输出信息，若是要支持量程转换，则要修改此处的点数
                    if ((calibrationRecord.AsFoundData as JJG875_2005_TestData).PressureData != null && (calibrationRecord.AsFoundData as JJG875_2005_TestData).PressureData.Count > 0)
                    {
                        // Points per cycle is the total divided by the cycle count. For example,
                        // 12 entries over 2 cycles gives 6. The last-time readings come from
                        // columns 570+i and 590+i and are the same for every cycle.
                        int maxPointCountPerCycle = (calibrationRecord.AsFoundData as JJG875_2005_TestData).PressureData.Count / profile.Cycles;
                        // Integer division drops any remainder, so when PressureData.Count is not
                        // a multiple of Cycles, the trailing entries get no last-time readings. A
                        // cycle count of 0 throws a division error into the outer catch before the
                        // save.
                        for (int no = 0; no < profile.Cycles; no++)
                        {
                            for (int i = 0; i < maxPointCountPerCycle; i++)
                            {
                                double dou = 0.0;
                                // Column 570 + i holds the ascending last-time reading for point
                                // i. A cell that fails to parse is stored as NaN rather than 0.
                                if (double.TryParse(defaultData[570 + i].ToString(), out dou))
                                    (calibrationRecord.AsFoundData as JJG875_2005_TestData).PressureData[i + no * maxPointCountPerCycle].AscUUTValueLastTime = dou;
                                else
                                    (calibrationRecord.AsFoundData as JJG875_2005_TestData).PressureData[i + no * maxPointCountPerCycle].AscUUTValueLastTime = double.NaN;
                                // Column 590 + i holds the descending last-time reading for point
                                // i, with the same NaN rule.
                                if (double.TryParse(defaultData[590 + i].ToString(), out dou))
                                    (calibrationRecord.AsFoundData as JJG875_2005_TestData).PressureData[i + no * maxPointCountPerCycle].DescUUTValueLastTime = dou;
                                else
                                    (calibrationRecord.AsFoundData as JJG875_2005_TestData).PressureData[i + no * maxPointCountPerCycle].DescUUTValueLastTime = double.NaN;
                            }
                        }
                    }
                    // The null check is needed because AsLeftData was dropped outside calibration
                    // mode. The as-found block above has no such check, and a rebuilt as-found
                    // object of another type gives null from the cast and throws into the outer
                    // catch before the save.
                    if (calibrationRecord.AsLeftData != null && (calibrationRecord.AsLeftData as JJG875_2005_TestData).PressureData != null && (calibrationRecord.AsLeftData as JJG875_2005_TestData).PressureData.Count > 0)
                    {
                        // The per-cycle count is taken from the as-left list itself, so it is
                        // computed independently of the as-found count.
                        int maxPointCountPerCycle = (calibrationRecord.AsLeftData as JJG875_2005_TestData).PressureData.Count / profile.Cycles;
                        for (int no = 0; no < profile.Cycles; no++)
                        {
                            for (int i = 0; i < maxPointCountPerCycle; i++)
                            {
                                double dou = 0.0;
                                // The as-left entries take their last-time readings from the same
                                // columns 570 + i and 590 + i as the as-found entries.
                                if (double.TryParse(defaultData[570 + i].ToString(), out dou))
                                    (calibrationRecord.AsLeftData as JJG875_2005_TestData).PressureData[i + no * maxPointCountPerCycle].AscUUTValueLastTime = dou;
                                else
                                    (calibrationRecord.AsLeftData as JJG875_2005_TestData).PressureData[i + no * maxPointCountPerCycle].AscUUTValueLastTime = double.NaN;
                                if (double.TryParse(defaultData[590 + i].ToString(), out dou))
                                    (calibrationRecord.AsLeftData as JJG875_2005_TestData).PressureData[i + no * maxPointCountPerCycle].DescUUTValueLastTime = dou;
                                else
                                    (calibrationRecord.AsLeftData as JJG875_2005_TestData).PressureData[i + no * maxPointCountPerCycle].DescUUTValueLastTime = double.NaN;
                            }
                        }
                    }
                    // Both branches save the record. Stability only adds the last-time readings
                    // before saving.
                    CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                }
                else
                {
                    // Without stability, the record built above is saved directly and keeps the
                    // reference the caller passed in.
                    CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                }
                // Appends the record number of each saved record to the imported list shown later.
                ImportRecordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // The message names the task by column 1 and adds a localized failure text, and
                // the exception is then logged. Changes made before the failure are not undone,
                // such as a custom accuracy already written to the settings or the rewrite of
                // column 360.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    string.Format("{0} {1}", defaultData[1], LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                Cal2Logger.Instance.Exception(ex);
            }

        }
    }
}
