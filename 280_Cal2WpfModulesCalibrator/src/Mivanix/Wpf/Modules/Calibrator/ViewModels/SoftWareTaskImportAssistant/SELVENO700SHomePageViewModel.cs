/*
 * Turns one row of imported task data, a table of strings addressed by fixed integer positions,
 * into a dial pressure gauge calibration record and saves it. It runs in four stages on the passed
 * record: it fills the instrument info, loads a fixed instrument profile and switches its
 * calibration items on or off from a packed result string, and builds a set-point profile. It then
 * reads up and down readings for every cycle into the AsFound data, and into the AsLeft data in
 * calibration mode, and sets the pass states of the visual and medical checks before calculating
 * the result. The record is saved only if every step before saving succeeds. If any step fails,
 * the user sees a message naming the row's position-1 value and the exception is logged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.IO.Compression;
using System.Windows;
using Selbera.Comm.Common;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess.Config;
using Cal2.MetrologyBase;
using Cal2.Device.Interfaces;
using Cal2.Util;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
{
    public partial class SELVENO700SHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// 导入公共值方法
        /// </summary>
        public void ImportCommonDialTask(SELVENO2000HashTable defaultData, CalibrationRecord calibrationRecord)
        {
            // The outer try covers the whole import. Any parse failure below (DateTime.Parse,
            // bool.Parse, Int32.Parse) or a null dereference jumps to the final catch, so the
            // record is never saved and its number is never added to ImportRecordNos.
            try
            {
                #region 设置UUTInfo

                calibrationRecord.UUTInfo = new DialPressureGaugeInfo();
                // FirstOrDefault returns null when uutTypeList has no entry with this ID, and
                // reading .Name on the next line then throws into the outer catch.
                calibrationRecord.UUTInfo.UUTType = this.uutTypeList.AsEnumerable<UUTType>().Where<UUTType>(t => t.UUTTypeID == 100100).FirstOrDefault<UUTType>();
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;

                // The identity fields are copied verbatim from fixed table positions, for example
                // FactoryNo from position 7 and Customer from position 4, with no trimming or
                // validation.
                calibrationRecord.UUTInfo.FactoryNo = defaultData[7];
                calibrationRecord.UUTInfo.SampleNo = defaultData[12];
                calibrationRecord.UUTInfo.Model = defaultData[9];
                calibrationRecord.UUTInfo.Manufacturer = defaultData[18];

                // DateTime.Parse throws on an empty or unparseable position-19 value, which aborts
                // the whole import.
                calibrationRecord.UUTInfo.ManufactureDate = DateTime.Parse(defaultData[19]);
                calibrationRecord.UUTInfo.Customer = defaultData[4];

                ((calibrationRecord.UUTInfo as DialPressureGaugeInfo)).Range = new PressureRange(DataConverter.ICStringToDouble(defaultData[20]), DataConverter.ICStringToDouble(defaultData[21]), defaultData[22]);
                ((calibrationRecord.UUTInfo as DialPressureGaugeInfo)).Resolution = DataConverter.ICStringToDouble(defaultData[23]);
                ((calibrationRecord.UUTInfo as DialPressureGaugeInfo)).WorkMeidum = defaultData[90];
                // Position 25 is trimmed and compared against two literal strings. Every other
                // value, including an empty one, falls to FollowUpCalibration.
                switch (defaultData[25].ToString().Trim())
                {
                    case @"首次检定":
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).ServiceCondition = ServiceConditionType.FirstCalibration;
                        break;
                    case @"使用中检定":
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).ServiceCondition = ServiceConditionType.InServiceCalibration;
                        break;
                    default:
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).ServiceCondition = ServiceConditionType.FollowUpCalibration;
                        break;
                }

                ((calibrationRecord.UUTInfo as DialPressureGaugeInfo)).SensorType = PressureSensorType.G;

                //机构信息
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetUUTProfile("FA99E73604174A6496F8B9C0CCCCAA0C");
                // The loaded profile is wrapped in a one-element collection for both
                // initialisation calls, which run before its CalibrationItemList is taken as the
                // record's item configuration.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);

                //检定项目
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

                // Enumerable.All is used only for its side effect: the lambda always returns true,
                // so All visits every item whose Code matches and sets it to JoinCalibration or
                // NeverCalibration. A code with no matching item changes nothing.
                Action<string, bool> setItemStatus = (code, join) =>
                    calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == code).All(t =>
                    {
                        t.SelectedStatus = join ? CalibrationItemConfig.JoinCalibration : CalibrationItemConfig.NeverCalibration;
                        return true;
                    });
                // An item counts as checked only for one of these three exact strings. Anything
                // else, including an empty or differently spaced entry, gives false, and that item
                // is then set to NeverCalibration.
                Func<string, bool> isChecked = result => result.Equals("合格") || result.Equals("不合格") || result.Equals("检定中");

                // These three items are joined by default, so they stay in the calibration when
                // position 360 is empty or malformed. A valid result string overrides them further
                // down.
                setItemStatus("TappedChanges", true);
                setItemStatus("ReadingError", true);
                setItemStatus("HysteresisError", true);

                string[] checkResults = null;
                bool isAppearanceCheck = false;
                bool isOtherCheck = false;
                bool isZeroError = false;
                bool isIndicatorSmothness = false;

                // Position 360 holds '|'-separated item results. Seven parts are padded to eight
                // by appending a literal result, and that padded string is written back into
                // defaultData. Any other count than seven or eight discards the string, leaving
                // every flag false and only the three default items joined.
                if (defaultData[360].Trim() != string.Empty)
                {
                    checkResults = defaultData[360].Trim().Split('|');
                    if (checkResults.Length == 7)
                    {
                        defaultData[360] = defaultData[360] + "|合格";
                        checkResults = defaultData[360].Trim().Split('|');
                    }
                    else if (checkResults.Length != 8)
                    {
                        checkResults = null;
                    }
                }

                // Only the first five results are read. For example, "A|B|C|D|E|F|G|H" maps A to
                // appearance, B to the other checks, C to reading error, D to hysteresis and E to
                // tapped changes.
                if (checkResults != null)
                {
                    isAppearanceCheck = isChecked(checkResults[0]);
                    setItemStatus("AppearanceCheck", isAppearanceCheck);
                    // Indicator smoothness and zero error have no result of their own here. They
                    // follow the appearance result, so all three are joined or dropped together.
                    isIndicatorSmothness = isAppearanceCheck;
                    setItemStatus("IndicatorSmothness", isIndicatorSmothness);
                    isZeroError = isAppearanceCheck;
                    setItemStatus("ZeroError", isZeroError);

                    isOtherCheck = isChecked(checkResults[1]);
                    setItemStatus("OtherCheck", isOtherCheck);

                    setItemStatus("ReadingError", isChecked(checkResults[2]));
                    setItemStatus("HysteresisError", isChecked(checkResults[3]));
                    setItemStatus("TappedChanges", isChecked(checkResults[4]));
                }

                ((calibrationRecord.UUTInfo as DialPressureGaugeInfo)).StopPin = bool.Parse(defaultData[30]);
                ((calibrationRecord.UUTInfo as DialPressureGaugeInfo)).Uncertainty = defaultData[11];
                ((calibrationRecord.UUTInfo as DialPressureGaugeInfo)).Accuracy = new PressureAccuracy();
                ((calibrationRecord.UUTInfo as DialPressureGaugeInfo)).Accuracy.Type = AccuracyType.VerificationLevel;
                ((calibrationRecord.UUTInfo as DialPressureGaugeInfo)).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(defaultData[10], 7);
                ((calibrationRecord.UUTInfo as DialPressureGaugeInfo)).AccuracyStr = ((calibrationRecord.UUTInfo as DialPressureGaugeInfo)).Accuracy.ToString();

                //自定义精度等级
                try
                {
                    // First throws when no configured accuracy lies within 1e-05 of the imported
                    // FS percent. The catch then treats the value as a custom accuracy: it appends
                    // it to the custom list and saves the whole list, joined with ':', to the
                    // CalSettings section. Any other exception in the lookup takes the same path.
                    GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - ((calibrationRecord.UUTInfo as DialPressureGaugeInfo)).Accuracy.FSPercent) < 1e-05).First();
                }
                catch
                {
                    GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.Add(((calibrationRecord.UUTInfo as DialPressureGaugeInfo)).Accuracy.FSPercent);
                    SystemSetDAO systemSet = new SystemSetDAO("", "CalSettings");
                    systemSet.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                    systemSet.Save();
                }

                //记录号
                calibrationRecord.CalibrationInfo.RecordNo = this.RecordNoPrefix + defaultData[1];
                //证书号
                calibrationRecord.CalibrationInfo.CertificateNo = defaultData[2];

                //校准间隔
                calibrationRecord.CalibrationInfo.CalIntervalValue = 6;
                // The interval value defaults to 6 and is replaced only when position 26 parses as
                // an integer. A non-numeric or empty value keeps 6 without error.
                int val;
                if (int.TryParse(defaultData[26], out val))
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = val;
                }

                calibrationRecord.CalibrationInfo.CalIntervalDateType = 30;
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();

                //计算下次校准日期
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                    calibrationRecord.CalibrationInfo.CalibrationDate,
                    calibrationRecord.CalibrationInfo.CalIntervalValue.Value,
                    calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                //收货日期
                calibrationRecord.CalibrationInfo.ReceivedDate = DateTime.Parse(defaultData[45]);
                // Position 45 is parsed twice, once for the calibration info and once for the
                // instrument info, so both dates come from the same text.
                calibrationRecord.UUTInfo.ReceivedDate = DateTime.Parse(defaultData[45]);

                //检定规程
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null &&
                    calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // The first norm in the profile becomes the record's code and name. Every
                    // norm, including that first one, is also copied into a new IndustryNormList.
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var i in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm s = new SerializableIndustryNorm(i);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(s);
                    }
                }

                //JJG校准模式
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

                #endregion
                #region 设置数据

                #region 设置Profile

                // IsTapping is set on the profile. The reading loop below fills both tapped and
                // not-tapped values for each point.
                PressureCalibrationProfile profile = new PressureCalibrationProfile();
                profile.Range = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range;
                profile.IsTapping = true;

                List<double> defaultSetPointList = new List<double>();
                // Set points are read from positions 410 to 425, and reading stops at the first
                // entry that does not parse. This gives at most 16 points, and a gap ends the list
                // even if later positions hold numbers. For example, "-10","0","5","" gives three
                // points.
                for (var i = 410; i < 426; i++)
                {
                    double t = double.NaN;
                    if (double.TryParse(defaultData[i], out t))
                        defaultSetPointList.Add(t);
                    else
                        break;

                }

                // Zero counts as a positive-side point. For [-10, 0, 5], SetPointNumber is 2 and
                // NegativeSetPointNumber is 1.
                profile.SetPointNumber = defaultSetPointList.Where(t => t >= 0).Count();
                profile.NegativeSetPointNumber = defaultSetPointList.Where(t => t < 0).Count();

                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                //设定值
                for (var i = 0; i < defaultSetPointList.Count; i++)
                {
                    // Profile points keep the parsed order and get sequence numbers 1..n. The
                    // per-cycle point data below builds its own CalibrationPointInfo objects
                    // rather than reusing these.
                    CalibrationPointInfo p = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(defaultSetPointList[i], 7));
                    p.SequenceNumber = i + 1;
                    profile.Points.Add(p);
                }

                // Int32.Parse throws for a non-integer cycle count at position 31, and that aborts
                // the import. The loop bound below parses the same text again.
                profile.Cycles = Int32.Parse(defaultData[31]);

                #endregion

                #region 设置AsFound数据和AsLeft数据

                // AsFound and AsLeft start from the same instrument info, profile and global
                // accuracy settings. AsLeft is filled only in calibration mode and is cleared
                // otherwise after the loop.
                calibrationRecord.AsFoundData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                calibrationRecord.AsLeftData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, profile, GlobalParam.Instance.DialPressureGauge.Accuracy);

                ObservableCollection<DialPressureGaugeSetPointData> lstAsFound = new ObservableCollection<DialPressureGaugeSetPointData>();
                ObservableCollection<DialPressureGaugeSetPointData> lstAsLeft = new ObservableCollection<DialPressureGaugeSetPointData>();

                // Layout relative to base 430, with 20 slots per pass and 40 per cycle. Set points
                // are at base-20 (position 410 and up). Tapped readings are at base + point +
                // 20*pass + 40*cycle. Not-tapped readings are 40 positions further on, and a
                // correction term is 120 positions further on.
                int defaultIndex = 430;

                // For each cycle i, pass j=0 is the upward pass and j=1 the downward pass. Each
                // pass reads one value set per set point.
                for (var i = 0; i < Int32.Parse(defaultData[31]); i++)
                {
                    for (var j = 0; j < 2; j++)
                    {
                        // The lists are rebuilt for every pass, so each holds only the current
                        // pass's points before being appended to SourcePressureData.
                        lstAsFound = new ObservableCollection<DialPressureGaugeSetPointData>();
                        lstAsLeft = new ObservableCollection<DialPressureGaugeSetPointData>();

                        for (var k = 0; k < defaultSetPointList.Count; k++)
                        {
                            int defaultIndex2 = 0;
                            int defaultSetIndex = profile.NegativeSetPointNumber;

                            // Both branches are the same except for defaultIndex2. Negative points
                            // read their slots in reverse: with NegativeSetPointNumber 2, k=0 uses
                            // slot 1 and k=1 uses slot 0. Positive points use slot k.
                            if (k < profile.NegativeSetPointNumber)
                            {
                                defaultIndex2 = defaultSetIndex - k - 1;
                                CalibrationPointInfo p = new CalibrationPointInfo();
                                p.SequenceNumber = k + 1;
                                p.Unit = defaultData[22];
                                // SetPoint goes through ICStringToDouble and rounding, while
                                // RefValue below re-reads the same cell with double.TryParse and
                                // is NaN when that fails.
                                p.SetPoint = DataConverter.ICStringToDouble(defaultData[defaultIndex - 20 + defaultIndex2]);
                                p.SetPoint = DecimalDigitsRound.RoundDouble45(p.SetPoint, 7);

                                DialPressureGaugeSetPointData data1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, p);
                                DialPressureGaugeSetPointData data2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, p);

                                // The upward pass numbers points k+1, and the downward pass
                                // numbers them 2*count-k. With 4 points, upward gives 1 to 4 and
                                // downward gives 8, 7, 6, 5 for k=0 to 3. The reversed append
                                // below puts the downward pass in the order 5 to 8.
                                if (j == 0)
                                {
                                    data1.SequenceNumber = k + 1;
                                    data2.SequenceNumber = k + 1;
                                }
                                else
                                {
                                    data1.SequenceNumber = 2 * defaultSetPointList.Count - k;
                                    data2.SequenceNumber = 2 * defaultSetPointList.Count - k;
                                }

                                data1.CycleIndex = i + 1;
                                data1.CalibrationPoint = p;
                                data2.CycleIndex = i + 1;
                                data2.CalibrationPoint = p;

                                double tmp = double.NaN;
                                if (double.TryParse(defaultData[defaultIndex - 20 + defaultIndex2], out tmp))
                                {
                                    data1.RefValue = tmp;
                                    data2.RefValue = tmp;
                                }
                                else
                                {
                                    data1.RefValue = double.NaN;
                                    data2.RefValue = double.NaN;

                                }

                                // Worked index: cycle i=1, pass j=1, slot 2 gives 430+2+20+40 =
                                // 492 for the tapped reading. The not-tapped reading is then at
                                // 532.
                                if (double.TryParse(defaultData[defaultIndex + defaultIndex2 + j * 20 + i * (20 * 2)], out tmp))
                                {
                                    data1.TappedUUTValue = tmp;
                                    data2.TappedUUTValue = tmp;
                                }
                                else
                                {
                                    data1.TappedUUTValue = double.NaN;
                                    data2.TappedUUTValue = double.NaN;

                                }
                                // When the not-tapped cell does not parse, the value becomes the
                                // tapped reading plus the entry 120 positions further on. For the
                                // example above that is positions 492 and 612. If that sum cannot
                                // be computed, the empty catch leaves NotTappedUUTValue unassigned
                                // by this code and the point is still added.
                                try
                                {
                                    if (double.TryParse(defaultData[defaultIndex + 40 + defaultIndex2 + j * 20 + i * (20 * 2)], out tmp))
                                    {
                                        data1.NotTappedUUTValue = tmp;
                                        data2.NotTappedUUTValue = tmp;
                                    }
                                    else
                                    {
                                        data1.NotTappedUUTValue = DataConverter.ICStringToDouble(defaultData[defaultIndex + defaultIndex2 + j * 20 + i * (20 * 2)]) + DataConverter.ICStringToDouble(defaultData[defaultIndex + 120 + defaultIndex2 + j * 20 + i * (20 * 2)]);
                                        data2.NotTappedUUTValue = DataConverter.ICStringToDouble(defaultData[defaultIndex + defaultIndex2 + j * 20 + i * (20 * 2)]) + DataConverter.ICStringToDouble(defaultData[defaultIndex + 120 + defaultIndex2 + j * 20 + i * (20 * 2)]);
                                    }
                                }
                                catch
                                {

                                }

                                lstAsFound.Add(data1);
                                lstAsLeft.Add(data2);
                            }
                            else
                            {
                                // Positive-side points use slot k directly, so the point after the
                                // negative ones starts at slot NegativeSetPointNumber.
                                defaultIndex2 = k;
                                CalibrationPointInfo p = new CalibrationPointInfo();
                                p.SequenceNumber = k + 1;
                                p.Unit = defaultData[22];
                                p.SetPoint = DataConverter.ICStringToDouble(defaultData[defaultIndex - 20 + defaultIndex2]);
                                p.SetPoint = DecimalDigitsRound.RoundDouble45(p.SetPoint, 7);

                                DialPressureGaugeSetPointData data1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, p);
                                DialPressureGaugeSetPointData data2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, p);

                                if (j == 0)
                                {
                                    data1.SequenceNumber = k + 1;
                                    data2.SequenceNumber = k + 1;
                                }
                                else
                                {
                                    data1.SequenceNumber = 2 * defaultSetPointList.Count - k;
                                    data2.SequenceNumber = 2 * defaultSetPointList.Count - k;
                                }

                                data1.CycleIndex = i + 1;
                                data1.CalibrationPoint = p;
                                data2.CycleIndex = i + 1;
                                data2.CalibrationPoint = p;

                                double tmp = double.NaN;
                                if (double.TryParse(defaultData[defaultIndex - 20 + defaultIndex2], out tmp))
                                {
                                    data1.RefValue = tmp;
                                    data2.RefValue = tmp;
                                }
                                else
                                {
                                    data1.RefValue = double.NaN;
                                    data2.RefValue = double.NaN;

                                }

                                if (double.TryParse(defaultData[defaultIndex + defaultIndex2 + j * 20 + i * (20 * 2)], out tmp))
                                {
                                    data1.TappedUUTValue = tmp;
                                    data2.TappedUUTValue = tmp;
                                }
                                else
                                {
                                    data1.TappedUUTValue = double.NaN;
                                    data2.TappedUUTValue = double.NaN;

                                }
                                try
                                {
                                    if (double.TryParse(defaultData[defaultIndex + 40 + defaultIndex2 + j * 20 + i * (20 * 2)], out tmp))
                                    {
                                        data1.NotTappedUUTValue = tmp;
                                        data2.NotTappedUUTValue = tmp;
                                    }
                                    else
                                    {
                                        data1.NotTappedUUTValue = DataConverter.ICStringToDouble(defaultData[defaultIndex + defaultIndex2 + j * 20 + i * (20 * 2)]) + DataConverter.ICStringToDouble(defaultData[defaultIndex + 120 + defaultIndex2 + j * 20 + i * (20 * 2)]);
                                        data2.NotTappedUUTValue = DataConverter.ICStringToDouble(defaultData[defaultIndex + defaultIndex2 + j * 20 + i * (20 * 2)]) + DataConverter.ICStringToDouble(defaultData[defaultIndex + 120 + defaultIndex2 + j * 20 + i * (20 * 2)]);
                                    }
                                }
                                catch
                                {

                                }
                                lstAsFound.Add(data1);
                                lstAsLeft.Add(data2);
                            }

                        }
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                        // The upward pass is appended in list order. The downward pass is appended
                        // from the last index back to 0, so its readings follow the upward ones in
                        // ascending sequence number. AsLeft receives the same points only in
                        // calibration mode.
                        if (j == 0)
                        {
                            for (var k = 0; k < lstAsFound.Count; k++)
                            {
                                (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(lstAsFound[k]);
                                if (GlobalParam.Instance.IsCalibrationMode)
                                {
                                    (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(lstAsLeft[k]);
                                }
                            }
                        }
                        else
                        {
                            for (var k = lstAsFound.Count - 1; k > -1; k--)
                            {
                                (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(lstAsFound[k]);
                                if (GlobalParam.Instance.IsCalibrationMode)
                                {
                                    (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(lstAsLeft[k]);
                                }
                            }
                        }
                    }
                }

                // Outside calibration mode AsLeftData is set to null, so the AsLeft block further
                // down is skipped and the result comes from AsFound alone.
                if (!GlobalParam.Instance.IsCalibrationMode)
                {
                    calibrationRecord.AsLeftData = null;
                }

                #endregion

                #endregion

                #region 设置外观和重复性
                try
                {
                    // All pass flags start false and are evaluated only for items joined above. A
                    // flag for an item that was not checked stays false but is never applied.
                    bool isPass = false;
                    bool isPass1 = false;
                    bool isPass2 = false;
                    bool isPass3 = false;
                    bool isPass4 = false;
                    bool isPass5 = false;
                    bool isPass6 = false;
                    bool isPass7 = false;
                    bool isPass8 = false;

                    if (isAppearanceCheck)
                    {
                        //外观
                        if (defaultData[68].Equals("不合格"))
                            isPass = false;
                        else
                            isPass = true;

                        //表盘是否受振与共振
                        if (defaultData[363].Equals("不合格"))
                            isPass1 = false;
                        else
                            isPass1 = true;

                        //铅封及字位是否符合
                        if (defaultData[364].Equals("不合格"))
                            isPass2 = false;
                        else
                            isPass2 = true;

                        //其它项目是否符合要求
                        if (defaultData[365].Equals("不合格"))
                            isPass3 = false;
                        else
                            isPass3 = true;
                    }

                    // The three medical-check flags read positions 107, 108 and 109. They become
                    // the oxygen gauge, test indicator and double indicator items further down.
                    if (isOtherCheck)
                    {
                        //医用核查
                        if (defaultData[107].Equals("不合格"))
                            isPass6 = false;
                        else
                            isPass6 = true;

                        //医用核查
                        if (defaultData[108].Equals("不合格"))
                            isPass7 = false;
                        else
                            isPass7 = true;

                        //医用核查
                        if (defaultData[109].Equals("不合格"))
                            isPass8 = false;
                        else
                            isPass8 = true;

                    }

                    // Smoothness reads position 104 and zero error reads position 105. They run
                    // only when the appearance result joined these items.
                    if (isIndicatorSmothness)
                    {
                        if (defaultData[104].Equals("不合格"))
                            isPass5 = false;
                        else
                            isPass5 = true;
                    }

                    if (isZeroError)
                    {
                        if (defaultData[105].Equals("不合格"))
                            isPass4 = false;
                        else
                            isPass4 = true;
                    }

                    if (calibrationRecord.AsFoundData != null)
                    {
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;

                        string transformErrMsg = string.Empty;

                        // The generic test data is replaced by the JJG-transformed form, and the
                        // error message is ignored. The casts below use 'as', so if the transform
                        // yields another type, the first property access throws. The catch then
                        // logs the error and skips the remaining steps in this block, including
                        // Calculate.
                        calibrationRecord.AsFoundData = TestDataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsFoundData,
                            calibrationRecord.UUTConfiguration, out transformErrMsg);

                        if (isAppearanceCheck)
                        {
                            //外观
                            if (isPass && isPass1 && isPass2 && isPass3)
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                        }

                        if (isZeroError)
                        {
                            //零位残余误差
                            (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).TestItemOfIsPassZeroErrorWithCode.IsPass = isPass4;
                        }

                        if (isIndicatorSmothness)
                        {
                            //平稳性
                            (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).TestItemOfIndicatorSmothnessWithCode.IsPass = isPass5;
                        }

                        if (isOtherCheck)
                        {
                            //医用核查
                            if (isPass6)
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.UnPass;

                            //医用核查
                            if (isPass7)
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.UnPass;

                            //医用核查
                            if (isPass8)
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.UnPass;
                        }

                        // Calculate runs after every check flag is applied, so that TestResult
                        // reflects them. That result is then copied to the record.
                        calibrationRecord.AsFoundData.Calculate();

                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }

                    // This block runs only in calibration mode. Its TestResult overwrites the
                    // AsFound result as the record's CalibrationResult.
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;

                        string transformErrMsg = string.Empty;
                        calibrationRecord.AsLeftData = TestDataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsFoundData,
                            calibrationRecord.UUTConfiguration, out transformErrMsg);

                        if (isAppearanceCheck)
                        {
                            //外观
                            if (isPass && isPass1 && isPass2 && isPass3)
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                        }

                        if (isZeroError)
                        {
                            //零位残余误差
                            (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).TestItemOfIsPassZeroErrorWithCode.IsPass = isPass4;
                        }

                        if (isIndicatorSmothness)
                        {
                            //平稳性
                            (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).TestItemOfIndicatorSmothnessWithCode.IsPass = isPass5;
                        }

                        if (isOtherCheck)
                        {
                            //医用核查
                            if (isPass6)
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.UnPass;

                            //医用核查
                            if (isPass7)
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.UnPass;

                            //医用核查
                            if (isPass8)
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.UnPass;
                        }

                        calibrationRecord.AsLeftData.Calculate();

                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the check and calculation block are only logged, so the
                    // record is still saved below, possibly without a calculated result.
                    Cal2Logger.Instance.Exception(ex);
                }

                #endregion

                //保存
                CalibrationDataBAO.SaveForDataCenter(calibrationRecord);


                // Each imported record adds "[RecordNo]" plus two spaces to the running
                // ImportRecordNos text.
                ImportRecordNos += string.Format(@"[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // The failure message is raised through DispatcherInvoke and pairs position 1 of
                // the row with a localized wrong-data text. The exception is logged afterwards.
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}",
                        defaultData[1], LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                }));
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
