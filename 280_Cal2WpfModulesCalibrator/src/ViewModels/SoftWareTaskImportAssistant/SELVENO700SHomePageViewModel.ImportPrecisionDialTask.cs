/*
 * Converts one SELVENO-700S precision dial gauge row into a saved CalibrationRecord, reading the
 * row from defaultData by SELVENO700SResultItemIndex slots. It fills the UUT information, loads a
 * fixed profile and selects items from the row's verdicts. It then reads up to 16 set points and
 * each cycle's upward and downward readings into AsFound data and, in calibration mode, AsLeft
 * data. That data is transformed, given the appearance, zero and indicator verdicts, calculated
 * and saved, and the record number is appended to ImportRecordNos. Any exception before the save
 * skips the record and reports its UAID.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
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
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
{
    public partial class SELVENO700SHomePageViewModel : EmbedToolViewModel
    {
        //公共精确压力计
        public void ImportPrecisionDialTask(SELVENO2000HashTable defaultData, CalibrationRecord calibrationRecord)
        {
            // Every step up to the save sits in this try. A throw anywhere skips the save and
            // leaves ImportRecordNos unchanged. Two examples: uutTypeList has no type with ID
            // 100110, so reading its Name fails, or DateTime.Parse rejects the ManufactureDate
            // text.
            try
            {
                //校准记录UUT基本信息
                calibrationRecord.UUTInfo = new PrecisionPressureGaugeInfo();

                //UUT类型
                calibrationRecord.UUTInfo.UUTType =
                    uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100110).FirstOrDefault();

                //UUT类别
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);

                //UUT名称
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                //出厂编号
                calibrationRecord.UUTInfo.FactoryNo = defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_FactoryID];
                //样本号
                calibrationRecord.UUTInfo.SampleNo = defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_SampleID];

                //型号
                calibrationRecord.UUTInfo.Model = defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_CustomerID];

                //制造单位
                calibrationRecord.UUTInfo.Manufacturer = defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_Manufacturer];
                //制造日期

                calibrationRecord.UUTInfo.ManufactureDate = DateTime.Parse(defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_ManufactureDate]);

                //使用单位
                calibrationRecord.UUTInfo.Customer = defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_Customer];
                //压力范围 
                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range =
                    new PressureRange(DataConverter.ICStringToDouble(defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_UUTRangeLow]),
                    DataConverter.ICStringToDouble(defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_UUTRangeHigh]),
                    defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_UUTRangeUnit]);

                //表盘分度值

                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Resolution =
                    DataConverter.ICStringToDouble(defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_UUTIndex]);

                //介质
                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).WorkMeidum =
                    defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_MediaType];
                //检定状态
                switch (defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_CalibrationType].ToString().Trim())
                {
                    // Verdict texts are compared after trimming. Anything other than the two known
                    // values is treated as a follow-up calibration.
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


                //压力表类型
                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.G;


                // The profile is loaded by fixed ID and then initialised. The item config it
                // yields is what the selection changes below act on.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetUUTProfile("B36281BF2E8B411E974642D6615BB23D");
                // Init and then LoadCalibrationItemsSetting each receive a new one-item collection
                // around the profile just loaded. The item list is taken from the profile only
                // after both calls have run.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

                // Only a "300分格" option enables the NonLinear item. Every other gauge has it
                // excluded.
                if ((defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_Option]).ToString().Contains("300分格"))
                {
                    //300分格精确压力计
                    (calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t =>
                        t.Code == "NonLinear")).All(t =>
                    {
                        // All is used only to visit each match. The lambda always returns true, so
                        // All never stops early and every item with this code is changed; when no
                        // item has the code, nothing happens.
                        t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                        return true;
                    });
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).PrecisionGaugeType = PrecisionPressureGaugeType.PrecisionGauge300Box;
                }
                else
                {
                    //普通精确压力计
                    (calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t =>
                        t.Code == "NonLinear")).All(t =>
                        {
                            // For a common gauge NonLinear is excluded, even if the loaded profile
                            // had it selected.
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).PrecisionGaugeType = PrecisionPressureGaugeType.CommonPrecisionGauge;
                }

                (calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t =>
                        t.Code == "TappedChanges")).All(t =>
                    {
                        // These three joins are defaults. When a valid verdict list follows,
                        // TappedChanges, ReadingError and HysteresisError are set again from it,
                        // and that later setting wins.
                        t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                        return true;
                    });
                (calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t =>
                        t.Code == "ReadingError")).All(t =>
                {
                    t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                    return true;
                });
                (calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t =>
                        t.Code == "HysteresisError")).All(t =>
                {
                    t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                    return true;
                });

                // The flags start false and stay false when no usable verdict list exists. In that
                // case the appearance, zero and indicator overrides further down are all skipped.
                string[] itemarr = null;
                bool isPassAppearance = false;
                bool isPassZero = false;
                bool isPassRead = false;
                bool isPassHys = false;
                bool isPassTap = false;
                bool isPassInditor = false;

                // A blank or all-space verdict field leaves itemarr null, so the item selections
                // made above are kept.
                if ((defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_EvaluateItems]).Trim() != string.Empty)
                {
                    // For example "合格|合格|不合格|合格|合格|合格" splits into six verdicts. Trim applies only
                    // to the whole string, so spaces next to an inner "|" stay in the parts, and
                    // such a part matches none of the known verdicts.
                    itemarr = (defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_EvaluateItems] as string).Trim().Split('|');

                    // Six "|"-separated verdicts are expected, in order: appearance, zero,
                    // reading, hysteresis, tapping and indicator. With five, the indicator verdict
                    // is filled in as "合格", and the stored string is changed to match. Any other
                    // count discards them all, so the item selections made above stay as they are.
                    if (itemarr.Length == 6)
                    {
                    }
                    else if (itemarr.Length == 5)
                    {
                        // Given "合格|合格|合格|合格|合格", this stores "合格|合格|合格|合格|合格|合格" back into
                        // defaultData and splits it again, so in the five-verdict case the
                        // indicator item always joins.
                        defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_EvaluateItems] = defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_EvaluateItems] + "|合格";
                        itemarr = (defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_EvaluateItems] as string).Trim().Split('|');
                    }
                    else
                    {
                        // With itemarr null the whole per-item block below is skipped, so a count
                        // of 4 or 7 has the same effect as a blank field.
                        itemarr = null;
                    }
                }

                // The index fixes the mapping: 0 AppearanceCheck, 1 ZeroError, 2 ReadingError, 3
                // HysteresisError, 4 TappedChanges, 5 IndicatorSmothness. Each comparison is an
                // exact ordinal match, so "合格 " with a trailing space excludes the item.
                if (itemarr != null)
                {
                    // A verdict of "合格", "不合格" or "检定中" means the item was tested and joins the
                    // calibration. Any other text excludes the item. The isPass flags record only
                    // that the item took part, not that it passed.
                    if ((itemarr[0]).Equals("合格") || (itemarr[0]).Equals("不合格") || (itemarr[0]).Equals("检定中"))
                    {
                        (calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t =>
                        t.Code == "AppearanceCheck")).All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        isPassAppearance = true;
                    }
                    else
                    {
                        (calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t =>
                        t.Code == "AppearanceCheck")).All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        isPassAppearance = false;
                    }

                    // ZeroError taking part also gates the zero check later on: only when
                    // isPassZero is true do the two zero fields decide the zero verdict.
                    if ((itemarr[1]).Equals("合格") || (itemarr[1]).Equals("不合格") || (itemarr[1]).Equals("检定中"))
                    {
                        (calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t =>
                        t.Code == "ZeroError")).All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        isPassZero = true;
                    }
                    else
                    {
                        (calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t =>
                        t.Code == "ZeroError")).All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        isPassZero = false;
                    }

                    // This replaces the unconditional ReadingError join made earlier, so a verdict
                    // outside the three known texts now excludes the item.
                    if ((itemarr[2]).Equals("合格") || (itemarr[2]).Equals("不合格") || (itemarr[2]).Equals("检定中"))
                    {
                        (calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t =>
                        t.Code == "ReadingError")).All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        isPassRead = true;
                    }
                    else
                    {
                        (calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t =>
                        t.Code == "ReadingError")).All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        isPassRead = false;
                    }

                    // Like reading error, HysteresisError's earlier default join is replaced by
                    // this verdict.
                    if ((itemarr[3]).Equals("合格") || (itemarr[3]).Equals("不合格") || (itemarr[3]).Equals("检定中"))
                    {
                        (calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t =>
                        t.Code == "HysteresisError")).All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        isPassHys = true;
                    }
                    else
                    {
                        (calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t =>
                        t.Code == "HysteresisError")).All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        isPassHys = false;
                    }

                    // The fifth verdict drives TappedChanges and again replaces the earlier
                    // default join.
                    if ((itemarr[4]).Equals("合格") || (itemarr[4]).Equals("不合格") || (itemarr[4]).Equals("检定中"))
                    {
                        (calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t =>
                        t.Code == "TappedChanges")).All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        isPassTap = true;
                    }
                    else
                    {
                        (calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t =>
                        t.Code == "TappedChanges")).All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        isPassTap = false;
                    }

                    // With five verdicts this slot holds the padded "合格", so IndicatorSmothness
                    // joins and isPassInditor becomes true.
                    if ((itemarr[5]).Equals("合格") || (itemarr[5]).Equals("不合格") || (itemarr[5]).Equals("检定中"))
                    {
                        (calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t =>
                        t.Code == "IndicatorSmothness")).All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        isPassInditor = true;
                    }
                    else
                    {
                        (calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t =>
                        t.Code == "IndicatorSmothness")).All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        isPassInditor = false;
                    }
                }

                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Uncertainty = defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_Uncertainty];

                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy = new PressureAccuracy();

                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;

                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent =
                    DecimalDigitsRound.RoundDouble45(defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_MaxErr], 7);

                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.ToString();

                // Matching uses a tolerance of 0.00001. For example, a listed 0.25 matches an
                // FSPercent of 0.250005, and no custom entry is added.
                try
                {
                    // First throws when the accuracy is not in the standard list. The catch then
                    // adds it as a custom accuracy and saves that list to the settings, so later
                    // imports find it as a custom value.
                    double temp = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    //添加新自定义准确度
                    GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent);
                    // The whole custom list, joined with ':' by JoinWithIC, is written to the
                    // CalSettings section under CustomAccuracyList and PrecisionPressureGauge.
                    SystemSetDAO SetDAO = new SystemSetDAO("", "CalSettings");
                    SetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "PrecisionPressureGauge",
                      GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));
                    // If SetValue or Save throws, the exception leaves this catch and reaches the
                    // outer one, so the row is reported as failed. The value already added to
                    // CustomAccuracyList stays in memory.
                    SetDAO.Save();
                }

                //记录编号
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_UAID];

                //证书编号
                calibrationRecord.CalibrationInfo.CertificateNo = (string)defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_UCID];

                //校准间隔
                calibrationRecord.CalibrationInfo.CalIntervalValue = 12;
                // When the interval does not parse, the default of 12 is kept.
                int intrv;
                if (int.TryParse((string)defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_Interval], out intrv))
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = intrv;
                }
                // The interval type is set before the due date is computed. CalIntervalValue.Value
                // is either 12 or the parsed interval at that point, so it is never null there.
                calibrationRecord.CalibrationInfo.CalIntervalDateType = 30;
                // The due date is based on CalibrationInfo.CalibrationDate as the record already
                // holds it; this method never assigns that date.
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();

                //到期日期
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                        calibrationRecord.CalibrationInfo.CalibrationDate,
                        calibrationRecord.CalibrationInfo.CalIntervalValue.Value,
                        calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                // Both records take the same parsed date. A malformed date throws, and the outer
                // catch skips the record.
                calibrationRecord.CalibrationInfo.ReceivedDate =//接收日期
                calibrationRecord.UUTInfo.ReceivedDate =   //接收日期
                    DateTime.Parse(defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_ReceiveDate]);



                //可选检定规程
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // Only the first norm becomes the selected code and name. When IndustryNorms
                    // is null or empty, all four norm fields keep whatever the record held before.
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    // A new list replaces any previous one, and every norm of the profile is
                    // copied into it as a SerializableIndustryNorm, in profile order.
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (IndustryNorm item in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(item);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
                    }
                }

                // For any standard type other than JJG, BusinessType and JJGCalibrationMode are
                // left as the record already had them.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                    // JJGCalibrationMode simply mirrors the global IsCalibrationMode flag.
                    if (GlobalParam.Instance.IsCalibrationMode)
                    {
                        calibrationRecord.JJGCalibrationMode = true;
                    }
                    else
                    {
                        calibrationRecord.JJGCalibrationMode = false;
                    }
                }


                //点初始化
                PressureCalibrationProfile pp = new PressureCalibrationProfile();
                // The profile is given the same Range value that was assigned to the gauge info
                // above.
                pp.Range = (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range;
                pp.IsTapping = true;

                // pts keeps set points in slot order. For example, slots "-0.1", "0", "0.5", ""
                // give pts = [-0.1, 0, 0.5].
                List<double> pts = new List<double>();
                double pt;
                // At most 16 set points are read. Reading stops at the first slot that does not
                // parse, so any later points are ignored.
                for (int i = (int)SELVENO700SResultItemIndex.PrecisionDial_Result_CalibrationPoint1;
                    i < (int)SELVENO700SResultItemIndex.PrecisionDial_Result_CalibrationPoint1 + 16; i++)
                {
                    // A blank or non-numeric slot ends the list, so six filled slots followed by
                    // an empty one yield six points.
                    if (double.TryParse(defaultData[i], out pt))
                        pts.Add(pt);
                    else
                        break;
                }
                // The negative and non-negative counts let the reading loop below tell the two
                // groups apart by index.
                pp.SetPointNumber = pts.Where(t => t >= 0).Count();
                // Zero counts as non-negative. For pts = [-0.2, -0.1, 0, 0.5, 1], SetPointNumber
                // is 3 and NegativeSetPointNumber is 2.
                pp.NegativeSetPointNumber = pts.Where(t => t < 0).Count();
                pp.Points = new ObservableCollection<CalibrationPointInfo>();
                // Profile points are numbered 1 to pts.Count in pts order.
                for (int i = 0; i < pts.Count; i++)
                {
                    // Set points are rounded to 7 decimals, the same as the readings below, so
                    // values match when compared.
                    CalibrationPointInfo pnn = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(pts[i], 7));
                    pnn.SequenceNumber = i + 1;
                    pp.Points.Add(pnn);
                }
                // A non-numeric cycle count throws here, and the outer catch reports the whole
                // record as not importable.
                pp.Cycles = int.Parse((string)defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_Cycle]);

                // Both test data objects are built from the same gauge info, profile pp and global
                // precision gauge accuracy. Each is then given its own rows in SourcePressureData.
                calibrationRecord.AsFoundData = new PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo, pp, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                calibrationRecord.AsLeftData = new PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo, pp, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);

                // These are per-stroke row lists. arrAfd collects rows bound to AsFoundData and
                // arrAld rows bound to AsLeftData, index for index.
                ObservableCollection<DialPressureGaugeSetPointData> arrAfd;
                ObservableCollection<DialPressureGaugeSetPointData> arrAld;

                // buji1 is the first tapped-reading slot. The 20 slots below it hold set and
                // reference values. The slot 120 above a tapped reading holds a value added to it,
                // and the slot 570 above holds the non-tapped reading.
                int buji1 = (int)SELVENO700SResultItemIndex.PrecisionDial_Result_StandardReadingP1;



                // Each cycle is read as two strokes, k = 0 upward and k = 1 downward. A stroke is
                // 20 slots apart and a cycle 40, so the tapped reading for point offset 3 in cycle
                // 2, downward, is at StandardReadingP1 + 3 + 20 + 40 = StandardReadingP1 + 63.
                for (int j = 0; j < int.Parse((string)defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_Cycle]); j++)
                {
                    // The condition parses the cycle slot again on every pass. It is the same slot
                    // that set pp.Cycles, so the bound equals pp.Cycles.
                    for (int k = 0; k < 2; k++)
                    {
                        // Fresh lists for each stroke let the rows of that stroke be collected
                        // first and then appended as a block, in the order chosen below.
                        arrAfd = new ObservableCollection<DialPressureGaugeSetPointData>();
                        arrAld = new ObservableCollection<DialPressureGaugeSetPointData>();

                        // One row pair is made per set point per stroke. With 5 points and 2
                        // cycles, AsFoundData ends up with 5 × 2 × 2 = 20 rows.
                        for (int i = 0; i < pts.Count; i++)
                        {
                            int off;
                            int num = pp.NegativeSetPointNumber;

                            // Negative points come first in pts. Their storage is reversed, so
                            // with 3 negative points i = 0, 1, 2 maps to off = 2, 1, 0, while
                            // non-negative points use off = i.
                            if (i < pp.NegativeSetPointNumber)
                            {
                                off = num - i - 1;

                                // Each row gets a new CalibrationPointInfo, not one of pp.Points.
                                // Its SequenceNumber is i + 1 on both strokes.
                                CalibrationPointInfo point = new CalibrationPointInfo();
                                point.SequenceNumber = i + 1;

                                // Every point takes its unit from the range unit field.
                                point.Unit = defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_UUTRangeUnit];
                                // The set point and the reference value both sit in the 20 slots
                                // just before StandardReadingP1.
                                point.SetPoint = DataConverter.ICStringToDouble(defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_StandardReadingP1 - 20 + off]);
                                // SetPoint comes from the storage slot before buji1, not from
                                // pts[i]. It agrees with pp.Points only when both slot areas hold
                                // the same values.
                                point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);

                                // d1 is bound to AsFoundData and d2 to AsLeftData, and both refer
                                // to the same point object.
                                DialPressureGaugeSetPointData d1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                DialPressureGaugeSetPointData d2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);

                                if (k == 0)
                                {
                                    d1.SequenceNumber = i + 1;
                                    d2.SequenceNumber = i + 1;
                                }
                                else
                                {
                                    // On the downward stroke, sequence numbers count back from 2 *
                                    // pts.Count. With 5 points, i = 0 gets 10 and i = 4 gets 6, so
                                    // the upward numbers 1..5 and downward numbers 6..10 never
                                    // collide.
                                    d1.SequenceNumber = pts.Count * 2 - i;
                                    d2.SequenceNumber = pts.Count * 2 - i;
                                }

                                // CycleIndex is 1-based, so the first cycle is 1.
                                d1.CycleIndex = j + 1;
                                d1.CalibrationPoint = point;
                                d2.CycleIndex = j + 1;
                                d2.CalibrationPoint = point;

                                // double.TryParse writes 0 to res1 when it fails. That is why each
                                // else branch assigns NaN explicitly instead of relying on this
                                // initial value.
                                double res1 = double.NaN;

                                // The reference value is read from the same slot as the set point,
                                // and a non-numeric slot gives NaN here.
                                if (double.TryParse(defaultData[buji1 - 20 + off], out res1))
                                {
                                    d1.RefValue = res1;
                                    d2.RefValue = res1;
                                }
                                else
                                {
                                    d1.RefValue = double.NaN;
                                    d2.RefValue = double.NaN;
                                }

                                // Reading slots here are StandardReadingP1 + off + k * 20 + j *
                                // 40. The value in that slot becomes TappedUUTValue, and a slot
                                // that does not parse becomes NaN rather than aborting the import.
                                if (double.TryParse(defaultData[buji1 + off + k * 20 + j * 40], out res1))
                                {
                                    d1.TappedUUTValue = res1;
                                    d2.TappedUUTValue = res1;
                                }
                                else
                                {
                                    d1.TappedUUTValue = double.NaN;
                                    d2.TappedUUTValue = double.NaN;
                                }

                                try
                                {
                                    // The non-tapped reading is 570 slots after the tapped block.
                                    // When it is absent, it is rebuilt as the tapped reading plus
                                    // the value 120 slots after it. The catch leaves
                                    // NotTappedUUTValue unset if either of those fails to convert
                                    // or the index is out of range.
                                    if (double.TryParse(defaultData[buji1 + 570 + off + k * 20 + j * 40], out res1))
                                    {
                                        d1.NotTappedUUTValue = res1;
                                        d2.NotTappedUUTValue = res1;
                                    }
                                    else
                                    {
                                        // When the non-tapped slot is blank, a tapped "0.50" plus
                                        // "0.02" in the slot 120 above gives 0.52.
                                        d1.NotTappedUUTValue = DataConverter.ICStringToDouble(defaultData[buji1 + off + k * 20 + j * 40]) + DataConverter.ICStringToDouble(defaultData[buji1 + 120 + off + k * 20 + j * 40]);
                                        d2.NotTappedUUTValue = DataConverter.ICStringToDouble(defaultData[buji1 + off + k * 20 + j * 40]) + DataConverter.ICStringToDouble(defaultData[buji1 + 120 + off + k * 20 + j * 40]);
                                    }
                                }
                                catch { }
                                // Rows are added to the stroke lists in i order, that is, in pts
                                // order.
                                arrAfd.Add(d1);
                                arrAld.Add(d2);
                            }
                            else
                            {
                                // Non-negative points use off = i. With pts = [-0.2, -0.1, 0,
                                // 0.5], i = 0 to 3 map to off = 1, 0, 2, 3. Apart from off, this
                                // branch repeats the negative one line for line, so any change to
                                // the slot arithmetic has to be made in both.
                                off = i;
                                CalibrationPointInfo point = new CalibrationPointInfo();
                                point.SequenceNumber = i + 1;
                                point.Unit = defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_UUTRangeUnit];
                                // As in the negative branch, SetPoint is taken from the storage
                                // slot and not from pts[i].
                                point.SetPoint = DataConverter.ICStringToDouble(defaultData[buji1 - 20 + off]);
                                point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);

                                DialPressureGaugeSetPointData d1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                DialPressureGaugeSetPointData d2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);

                                if (k == 0)
                                {
                                    d1.SequenceNumber = i + 1;
                                    d2.SequenceNumber = i + 1;
                                }
                                else
                                {
                                    // Downward numbering is the same as in the negative branch, so
                                    // the two groups share one sequence.
                                    d1.SequenceNumber = pts.Count * 2 - i;
                                    d2.SequenceNumber = pts.Count * 2 - i;
                                }

                                d1.CycleIndex = j + 1;
                                d1.CalibrationPoint = point;
                                d2.CycleIndex = j + 1;
                                d2.CalibrationPoint = point;

                                double res1 = double.NaN;

                                if (double.TryParse(defaultData[buji1 - 20 + off], out res1))
                                {
                                    d1.RefValue = res1;
                                    d2.RefValue = res1;
                                }
                                else
                                {
                                    d1.RefValue = double.NaN;
                                    d2.RefValue = double.NaN;
                                }

                                if (double.TryParse(defaultData[buji1 + off + k * 20 + j * 40], out res1))
                                {
                                    d1.TappedUUTValue = res1;
                                    d2.TappedUUTValue = res1;
                                }
                                else
                                {
                                    d1.TappedUUTValue = double.NaN;
                                    d2.TappedUUTValue = double.NaN;
                                }

                                try
                                {
                                    // The same 570 and 120 slot offsets apply here, and any
                                    // conversion failure is again swallowed.
                                    if (double.TryParse(defaultData[buji1 + 570 + off + k * 20 + j * 40], out res1))
                                    {
                                        d1.NotTappedUUTValue = res1;
                                        d2.NotTappedUUTValue = res1;
                                    }
                                    else
                                    {
                                        d1.NotTappedUUTValue = DataConverter.ICStringToDouble(defaultData[buji1 + off + k * 20 + j * 40]) + DataConverter.ICStringToDouble(defaultData[buji1 + 120 + off + k * 20 + j * 40]);
                                        d2.NotTappedUUTValue = DataConverter.ICStringToDouble(defaultData[buji1 + off + k * 20 + j * 40]) + DataConverter.ICStringToDouble(defaultData[buji1 + 120 + off + k * 20 + j * 40]);
                                    }
                                }
                                catch { }
                                arrAfd.Add(d1);
                                arrAld.Add(d2);
                            }
                        }
                        // Every stroke sets the same division method, and only AsFoundData's
                        // profile is touched here.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                        if (k == 0)
                        {
                            // With 5 points, the upward stroke appends sequence numbers 1 to 5.
                            // The downward loop runs i = 4 down to 0, which gives 6 to 10, so each
                            // cycle's rows run from 1 to 10.
                            for (int i = 0; i < arrAfd.Count; i++)
                            {
                                (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(arrAfd[i]);
                                // AsLeft rows are filled only in calibration mode. Otherwise
                                // AsLeftData is dropped to null below.
                                if (GlobalParam.Instance.IsCalibrationMode)
                                {
                                    (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(arrAld[i]);
                                }
                            }
                        }
                        else
                        {
                            // The downward stroke is appended in reverse so that the source data
                            // runs from the highest point back to the lowest.
                            for (int i = arrAfd.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(arrAfd[i]);
                                // The downward stroke applies the same calibration mode check
                                // before adding AsLeft rows.
                                if (GlobalParam.Instance.IsCalibrationMode)
                                {
                                    (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(arrAld[i]);
                                }
                            }
                        }
                    }
                }
                // Outside calibration mode AsLeftData is dropped, so everything below takes the
                // AsFound-only path and the zero and indicator verdicts go onto AsFoundData.
                if (!GlobalParam.Instance.IsCalibrationMode)
                {
                    calibrationRecord.AsLeftData = null;
                }

                // A failure while transforming or calculating is only logged. The record is still
                // saved below with whatever result was reached.
                try
                {
                    // a to d come from the four environment fields, e from the two zero fields and
                    // f from the response-time field. Each flag stays false when its item did not
                    // take part.
                    bool a, b, c, d, e, f;
                    a = false; b = false; c = false; d = false; e = false; f = false;
                    if (isPassAppearance)
                    {
                        // Any environment field other than the exact text "不合格" counts as a pass,
                        // including an empty one.
                        if ((defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_Air]).Equals("不合格")) a = false;
                        else a = true;

                        if ((defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_AtmosphericPressure]).Equals("不合格")) b = false;
                        else b = true;

                        if ((defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_HumidityRate]).Equals("不合格")) c = false;
                        else c = true;

                        if ((defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_Temperature]).Equals("不合格")) d = false;
                        else d = true;
                    }
                    if (isPassZero)
                    {
                        // Zero error passes only when both zero fields read exactly "合格".
                        if ((defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_ZeroMaxErr]).Equals("合格") && (defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_ZeroMaxErr1]).Equals("合格")) e = true; else e = false;
                    }
                    // The indicator passes unless the response-time field is exactly "不合格".
                    if (isPassInditor)
                    {
                        if ((defaultData[(int)SELVENO700SResultItemIndex.PrecisionDial_Result_ResponseTimeType]).Equals("不合格")) f = false;
                        else f = true;
                    }

                    if (calibrationRecord.AsFoundData != null)
                    {
                        // UUTInfo is set before the transform, so the helper receives data that
                        // carries the record's gauge info.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        string info = string.Empty;
                        // AsFoundData is replaced by the helper's result, and the casts below
                        // treat it as JJG49_2013_TestData. If the result is another type, the cast
                        // gives null and the assignment throws; the inner catch logs it, and the
                        // record is still saved.
                        calibrationRecord.AsFoundData = TestDataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsFoundData, calibrationRecord.UUTConfiguration, out info);
                        if (isPassAppearance)
                        {
                            if (a) (calibrationRecord.AsFoundData as JJG49_2013_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else (calibrationRecord.AsFoundData as JJG49_2013_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                        }
                        // Zero and indicator verdicts go onto AsFoundData only when there is no
                        // AsLeftData. In calibration mode they are applied to AsLeftData instead.
                        if (calibrationRecord.AsLeftData == null)
                        {
                            // For example, isPassZero true with e false gives UnPass. When
                            // isPassZero is false, the status stays as the transform set it.
                            if (isPassZero && e) (calibrationRecord.AsFoundData as JJG49_2013_TestData).TestItemOfIsPassZeroError = CalibrationRecordTestItemStatus.Pass;
                            if (isPassZero && !e) (calibrationRecord.AsFoundData as JJG49_2013_TestData).TestItemOfIsPassZeroError = CalibrationRecordTestItemStatus.UnPass;

                            if (isPassInditor && f) (calibrationRecord.AsFoundData as JJG49_2013_TestData).TestItemOfIndicatorSmothness = CalibrationRecordTestItemStatus.Pass;
                            if (isPassInditor && !f) (calibrationRecord.AsFoundData as JJG49_2013_TestData).TestItemOfIndicatorSmothness = CalibrationRecordTestItemStatus.UnPass;
                        }
                        // Calculate runs after the appearance override so the verdict includes it.
                        // When AsLeftData exists, its result replaces this one.
                        calibrationRecord.AsFoundData.Calculate();
                        // In calibration mode this result is overwritten by AsLeftData's result
                        // below.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }

                    // This branch runs only in calibration mode, since AsLeftData was set to null
                    // otherwise.
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        string info = string.Empty;
                        // AsLeftData is rebuilt from AsFoundData, not from its own rows. Only the
                        // appearance, zero and indicator overrides set after this make it differ
                        // before Calculate.
                        calibrationRecord.AsLeftData = TestDataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsFoundData, calibrationRecord.UUTConfiguration, out info);
                        if (isPassAppearance)
                        {
                            if (a) (calibrationRecord.AsLeftData as JJG49_2013_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else (calibrationRecord.AsLeftData as JJG49_2013_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                        }

                        // Unlike AsFoundData, AsLeftData always gets the zero and indicator
                        // verdicts whenever those items took part.
                        if (isPassZero && e) (calibrationRecord.AsLeftData as JJG49_2013_TestData).TestItemOfIsPassZeroError = CalibrationRecordTestItemStatus.Pass;
                        if (isPassZero && !e) (calibrationRecord.AsLeftData as JJG49_2013_TestData).TestItemOfIsPassZeroError = CalibrationRecordTestItemStatus.UnPass;

                        if (isPassInditor && f) (calibrationRecord.AsLeftData as JJG49_2013_TestData).TestItemOfIndicatorSmothness = CalibrationRecordTestItemStatus.Pass;
                        if (isPassInditor && !f) (calibrationRecord.AsLeftData as JJG49_2013_TestData).TestItemOfIndicatorSmothness = CalibrationRecordTestItemStatus.UnPass;

                        // In calibration mode, this AsLeft result becomes the record's final
                        // CalibrationResult.
                        calibrationRecord.AsLeftData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // Nothing is shown to the user here, and execution continues on to the save.
                    Cal2Logger.Instance.Exception(ex);
                }

                // The record number is appended to the success list only after the save returns.
                CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                // Each success appends "[RecordNo]" and two spaces, so two imports give "[R1]
                // [R2]  ". RecordNo is RecordNoPrefix followed by the UAID.
                ImportRecordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // The message is raised through DispatcherInvoke so the box is shown on the UI
                // thread, and it names the failed entry by its UAID.
                DispatcherInvoke(() =>
                {
                    // The text is the row's UAID, a space, then the localized failure message.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format("{0} {1}", defaultData[(int)(SELVENO700SResultItemIndex.PrecisionDial_Result_UAID)], LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                });
                // The exception is logged as well, which keeps its cause next to the message the
                // user sees.
                Cal2Logger.Instance.Exception(ex);
            }
        }

    }
}
