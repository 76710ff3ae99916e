/*
 * Imports one pressure-switch verification task from a remote record table into a local
 * calibration record, then saves it to the data center. It fills the device information from fixed
 * numbered cells of the table and loads a fixed device profile. A pipe-separated status cell
 * decides which verification items join, and the differential-gap or set-point-deviation flags
 * decide which block of cells supplies set points and switching readings. Those readings become As
 * Found data and, in calibration mode, As Left data. Both are converted to JJG544_2011 test data,
 * the item results are written in and Calculate produces the verdict. Record numbers that import
 * successfully are appended to ImportRecordNos.
 */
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
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.Views.SoftWareTaskImportAssistant;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Controls;


namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    /// <summary>
    /// SWHomePageViewModel ViewModel:
    /// </summary>
    public partial class SWHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// 导入数据任务
        /// </summary>
        /// <param name="defaultData">远程数据</param>
        /// <param name="calibrationRecord">本地检定记录</param>
        public void ImportSwitchTask(SELVENO2000HashTable defaultData, CalibrationRecord calibrationRecord)
        {
            // Any exception in the import lands in the outer catch, for example a failed
            // DateTime.Parse, double.Parse or int.Parse on an empty or malformed cell. That catch
            // skips the save, so the record is neither saved nor added to ImportRecordNos.
            try
            {
                // UUTInfo is replaced with a PressureSwitchInfo first, because every later "as
                // PressureSwitchInfo" cast depends on this concrete type.
                calibrationRecord.UUTInfo = new PressureSwitchInfo();
                // Looks up the type whose UUTTypeID equals 100400 in uutTypeList; the next lines
                // copy its Name into UUTName.
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100400).FirstOrDefault();
                // The classification comes from the helper, called with the fixed argument 100.
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
                // The device name is taken from the looked-up type, not from the imported data.
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                calibrationRecord.UUTInfo.FactoryNo = defaultData[7];   //出厂编号
                calibrationRecord.UUTInfo.SampleNo = defaultData[12];                         //软件Id编号
                calibrationRecord.UUTInfo.Model = defaultData[9];                   //型号
                calibrationRecord.UUTInfo.Manufacturer = defaultData[18];           //厂商
                // DateTime.Parse throws on an empty or malformed cell 19, which aborts the whole
                // import through the outer catch.
                calibrationRecord.UUTInfo.ManufactureDate = DateTime.Parse(defaultData[19]);  //生产日期
                calibrationRecord.UUTInfo.Customer = defaultData[4];                    //客户名称
                (calibrationRecord.UUTInfo as PressureSwitchInfo).WorkMeidum = defaultData[90];             //工作介质
                //量程
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Range = new PressureRange(double.Parse(defaultData[20]), double.Parse(defaultData[21]), defaultData[22]);
                (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.G;
                //开关压力软件录入数据中的参检项录入方式和新数据录入不同，所以先直接录入原有数据结构
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetUUTProfile("C82F249FBC6B47AFBD483A07D17AE4A1");
                // The profile is wrapped in a one-element collection because the helper and the
                // settings loader both take a collection; initialisation runs before the
                // mandatory-item settings are loaded.
                CalibrationItemHelper.Init(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });       //量值项目初始化
                //加载系统参数配置：出证时必选项
                GlobalParamDAO.LoadCalibrationItemsSetting(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
                // The item selections below act on CalibrationInfo.CalibrationItemConfig, so this
                // assignment must come before the status cell is processed.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

                #region 检定项类型再判断
                // js holds the seven item status tokens split from cell 360; it stays null when
                // that cell is empty or has the wrong number of tokens.
                string[] js = null;
                // These flags record which items join the verification; later they pick the
                // set-point layout and which results are written into the converted test data.
                bool is_appearanceChecked = false;
                bool is_pcrChecked = false;
                bool is_reChecked = false;
                bool is_spdChecked = false;
                bool is_dgChecked = false;
                bool is_insulationResistanceChecked = false;
                bool is_insulationStrengthChecked = false;

                // Cell 360 holds pipe-separated statuses in a fixed order: appearance, control
                // range, repeatability, set-point deviation, differential gap, insulation
                // resistance, insulation strength.
                if (defaultData[360].Trim() != string.Empty)
                {
                    // For example, "合格|合格|||合格|合格" splits into six tokens with two empty ones in
                    // the middle, so the branch below is taken.
                    js = defaultData[360].Trim().Split('|');
                    if (js.Length == 7)
                    { }//7项正常
                    else if (js.Length == 6)              //有6个元素，则补上绝缘强度测试合格
                    {
                        // When there are six tokens, insulation strength is treated as passed by
                        // appending "|合格" to the caller's table itself, which then splits into
                        // seven. The example above ends with 合格 as its seventh token.
                        defaultData[360] += "|合格";
                        js = defaultData[360].Trim().Split('|');
                    }
                    else
                    {
                        // Any count other than six or seven discards the statuses; the item
                        // configuration then keeps its loaded selections and every flag stays
                        // false.
                        js = null;
                    }
                }
                // With no valid statuses, no item is selected here, no set points are read, and
                // the profile ends with an empty point list.
                if (js != null)
                {
                    // A token of 合格, 不合格 or 检定中 marks the item as joining verification; an empty
                    // token or any other text marks it NeverCalibration.
                    if ((js[0].Equals("不合格") || js[0].Equals("合格")) || js[0].Equals("检定中"))
                    {
                        // All is used as a loop here: the lambda sets the status and always
                        // returns true, so every item with this Code is visited.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig
                             .Where(t => t.Code == "AppearanceCheck").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        is_appearanceChecked = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig
                             .Where(t => t.Code == "AppearanceCheck").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        is_appearanceChecked = false;
                    }
                    // Token 1 drives PressureControlRange; its flag later makes cells 99, 100, 711
                    // and 712 be read.
                    if ((js[1].Equals("不合格") || js[1].Equals("合格")) || js[1].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig
                             .Where(t => t.Code == "PressureControlRange").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        is_pcrChecked = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig
                             .Where(t => t.Code == "PressureControlRange").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        is_pcrChecked = false;
                    }
                    // Token 2 drives RepeatabilityError in the same way.
                    if ((js[2].Equals("不合格") || js[2].Equals("合格")) || js[2].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig
                             .Where(t => t.Code == "RepeatabilityError").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        is_reChecked = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig
                             .Where(t => t.Code == "RepeatabilityError").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        is_reChecked = false;
                    }
                    // Token 3 drives SetPointDeviation; its flag selects the block of cells
                    // starting at 420, unless differential gap is also selected.
                    if ((js[3].Equals("不合格") || js[3].Equals("合格")) || js[3].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig
                             .Where(t => t.Code == "SetPointDeviation").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        is_spdChecked = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig
                             .Where(t => t.Code == "SetPointDeviation").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        is_spdChecked = false;
                    }
                    // Token 4 drives DifferentialGap; its flag selects the block of cells starting
                    // at 585 and takes precedence over set-point deviation.
                    if ((js[4].Equals("不合格") || js[4].Equals("合格")) || js[4].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig
                             .Where(t => t.Code == "DifferentialGap").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        is_dgChecked = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig
                             .Where(t => t.Code == "DifferentialGap").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        is_dgChecked = false;
                    }
                    // Token 5 drives InsulationResistance; its flag later makes cells 68 and 690
                    // to 692 be read.
                    if ((js[5].Equals("不合格") || js[5].Equals("合格")) || js[5].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig
                             .Where(t => t.Code == "InsulationResistance").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        is_insulationResistanceChecked = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig
                             .Where(t => t.Code == "InsulationResistance").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        is_insulationResistanceChecked = false;
                    }
                    // Token 6 drives InsulationStrength, which reads 合格 whenever the six-token
                    // case above filled it in.
                    if ((js[6].Equals("不合格") || js[6].Equals("合格")) || js[6].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig
                             .Where(t => t.Code == "InsulationStrength").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        is_insulationStrengthChecked = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig
                             .Where(t => t.Code == "InsulationStrength").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        is_insulationStrengthChecked = false;
                    }


                }
                #endregion

                #region  准确度等级
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.Type = AccuracyType.VerificationLevel;     //准确度类型
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(defaultData[10], 7);
                //压力开关准确度是否在本地列表中
                (calibrationRecord.UUTInfo as PressureSwitchInfo).AccuracyStr = (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.ToString();         //准确度等级
                // First throws when no listed accuracy lies within 0.00001 of FSPercent, so the
                // catch runs exactly when the imported accuracy is new.
                try
                {
                    // For example, if FSPercent is 2.5 and the list holds no value within 0.00001
                    // of it, the catch adds 2.5 to the custom list; if the list already has it,
                    // nothing changes.
                    double just = GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.AsEnumerable().
                        Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    // The new accuracy is added to the global custom list in memory before the
                    // whole list is written out, so the saved value includes it.
                    GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent);
                    SystemSetDAO systemSetDAO1 = new SystemSetDAO("", "CalSettings");
                    // The full custom list, joined with ":", is stored under CustomAccuracyList /
                    // SwitchPressureGauge in the CalSettings section.
                    systemSetDAO1.SetValue("", "CalSettings",
                            "CustomAccuracyList", "SwitchPressureGauge",
                            DataConverter.JoinWithIC(GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.ToArray(), ":"));
                    // Save writes the updated setting to storage, so the accuracy stays in the
                    // custom list for later imports.
                    systemSetDAO1.Save();
                }
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Uncertainty = defaultData[11];         //扩展不确定度因子
                #endregion

                //分辨力
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Resolution = double.Parse(defaultData[23]);
                //压力开关类型
                switch (defaultData[97].ToString())
                {
                    // Cell 97 is matched exactly against the four switch construction names; empty
                    // or unrecognised text falls to the default DiaphragmType.
                    case "膜盒式":
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SwitchType = PressureSwitchType.DiaphragmCapsuleType;
                        break;
                    case "波纹管式":
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SwitchType = PressureSwitchType.SylphonBellowsType;
                        break;
                    case "弹簧管式":
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SwitchType = PressureSwitchType.BourdonTubeType;
                        break;
                    case "活塞式":
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SwitchType = PressureSwitchType.PistonType;
                        break;
                    default:
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SwitchType = PressureSwitchType.DiaphragmType;//膜片式 
                        break;
                }
                //使用状况类型
                switch (defaultData[25].ToString())
                {
                    // Cell 25 is matched exactly; any text other than the two listed, including an
                    // empty cell, gives FirstCalibration.
                    case "使用中":
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).ServiceCondition = ServiceConditionType.InServiceCalibration;
                        break;
                    case "修理后":
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).ServiceCondition = ServiceConditionType.FollowUpCalibration;
                        break;
                    default:
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).ServiceCondition = ServiceConditionType.FirstCalibration;
                        break;
                }
                //动作值调整类型
                if (defaultData[29].ToString().Equals("可调"))
                {
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateSetPoint = RegulateType.Regulate;
                }
                else
                {
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateSetPoint = RegulateType.UnRegulate;
                }
                // Cell 30 decides whether the differential gap is adjustable. That choice later
                // decides whether gap readings fill the min/max-gap fields or the plain
                // switching-value fields.
                if (defaultData[30].ToString().Equals("可调"))
                {
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateDifferentGap = RegulateType.Regulate;
                }
                else
                {
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateDifferentGap = RegulateType.UnRegulate;
                }
                //切换值类型
                if (defaultData[400].ToString().Equals("下切换值"))//下切换值
                {
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).TripType = PressureSwitchTripType.Low;
                }
                else
                {
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).TripType = PressureSwitchTripType.High;//上切换值
                }

                
                // The record number is this view model's RecordNoPrefix followed by cell 1; the
                // failure message in the outer catch shows the raw cell 1.
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + defaultData[1];        //记录编号
                // The certificate number is copied from cell 2 as-is.
                calibrationRecord.CalibrationInfo.CertificateNo = defaultData[2];
                //检定周期
                calibrationRecord.CalibrationInfo.CalIntervalValue = int.Parse(defaultData[26]);      //检定间隔 = 周期值
                // The interval type is fixed at 30, whatever the imported data says; only the
                // interval value comes from cell 26.
                calibrationRecord.CalibrationInfo.CalIntervalDateType = 30;
                //检定类型和检定周期类型获取
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is computed from the record's existing CalibrationDate, the
                // interval value just parsed and CalIntervalDateTypeObject, so it needs the two
                // assignments above first.
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                        calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                //检定收到日期
                calibrationRecord.CalibrationInfo.ReceivedDate = DateTime.Parse(defaultData[45]);
                // Cell 45 is parsed once for the calibration info and again for the device info,
                // so both hold the same received date.
                calibrationRecord.UUTInfo.ReceivedDate = DateTime.Parse(defaultData[45]);
                //检定规程选择的逻辑：可以遍历多个检定规程列表
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // The first norm of the profile becomes the default norm code and name; all
                    // norms are still offered through IndustryNormList.
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    // A fresh list is built, and each norm is wrapped in a
                    // SerializableIndustryNorm in profile order.
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm sndi = new SerializableIndustryNorm(item);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(sndi);
                    }
                }
                // The business type is always Verification for this import.
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                // JJGCalibrationMode mirrors the global IsCalibrationMode; the same global flag
                // later decides whether As Left data is kept.
                if (GlobalParam.Instance.IsCalibrationMode)
                {
                    calibrationRecord.JJGCalibrationMode = true;
                }
                else
                {
                    calibrationRecord.JJGCalibrationMode = false;
                }
                //检定信息页面设置
                //检定信息Part1
                PressureSwitchCalibrationProfile profile = new PressureSwitchCalibrationProfile();
                // The profile shares the Range object built from cells 20, 21 and 22 with the
                // device info.
                profile.Range = (calibrationRecord.UUTInfo as PressureSwitchInfo).Range;   //压力量程
                // Tapping is switched off for every imported profile.
                profile.IsTapping = false;    //强制轻敲
                // int.Parse on cell 31 throws on an empty or non-integer cell, which aborts the
                // import through the outer catch.
                profile.Cycles = int.Parse(defaultData[31]);          //检定循环次数

                #region  设定点列表
                //升压循环设定点列表数据录入
                int otherindex = 420;
                //降压循环设定点列表数据录入
                int Doindex = 585;
                if (is_dgChecked)
                {
                    //设定点列表个数和设定行记录信息
                    for (int i = 0; i < 5; i++)
                    {
                        // Up to five differential-gap set points are read from cells 585 to 589;
                        // the unit comes from cell 22.
                        SwitchCalibrationPointInfo cpInfo = new SwitchCalibrationPointInfo();
                        cpInfo.Unit = defaultData[22]; //压力单位
                        double setPoint = 0;
                        // Set points are read from consecutive cells starting at 585, and the
                        // first cell that does not parse ends the list. Only a leading run of
                        // numeric cells becomes points, with at most five.
                        if (double.TryParse(defaultData[Doindex + i], out setPoint))  // 设定点
                        {
                            // The point Type follows TripType from cell 400: Low only when that
                            // cell reads 下切换值, otherwise High.
                            cpInfo.SetPoint = setPoint;
                            // The parsed value is passed through RoundDouble45 with 7 as the
                            // digits argument, the same rounding used for the record's set point
                            // below.
                            cpInfo.SetPoint = DecimalDigitsRound.RoundDouble45(cpInfo.SetPoint, 7);
                            //设定点类型判断
                            cpInfo.Type = (calibrationRecord.UUTInfo as PressureSwitchInfo).TripType == PressureSwitchTripType.High ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;    //检定压力点类型
                            profile.Points.Add(cpInfo);
                        }
                        else
                        {
                            // The first non-numeric cell ends the list, so gaps after it are not
                            // skipped over.
                            break;
                        }
                    }
                }
                else if (is_spdChecked)
                {
                    // For set-point deviation, up to six points are read from cells 420 to 425 and
                    // end at the first non-numeric cell, as in the differential-gap branch.
                    for (int i = 0; i < 6; i++)
                    {
                        SwitchCalibrationPointInfo cpInfo = new SwitchCalibrationPointInfo();
                        cpInfo.Unit = defaultData[22]; //压力单位
                        double setPoint = 0;
                        if (double.TryParse(defaultData[otherindex + i], out setPoint))  // 设定点
                        {
                            cpInfo.SetPoint = setPoint;
                            cpInfo.SetPoint = DecimalDigitsRound.RoundDouble45(cpInfo.SetPoint, 7);
                            //设定点类型判断
                            cpInfo.Type = (calibrationRecord.UUTInfo as PressureSwitchInfo).TripType == PressureSwitchTripType.High ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;    //检定压力点类型
                            profile.Points.Add(cpInfo);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                #endregion
                // With no points, SetPointNumber and NegativeSetPointNumber keep their defaults.
                if (profile.Points != null && profile.Points.Count > 0)
                {
                    // For example, points -10, 0 and 50 give SetPointNumber 3 and
                    // NegativeSetPointNumber 1, since only values below zero count as negative.
                    profile.SetPointNumber = profile.Points.Count;    //设定点数
                    profile.NegativeSetPointNumber = profile.Points.AsEnumerable()
                        .Where(t => t.SetPoint < 0).Count();      //负压压力点
                }
                //检定信息Part2
                calibrationRecord.AsFoundData = new PressureSwitch_TestData(
                    calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                // As Left is built from the same device info, profile and gauge accuracy as As
                // Found.
                calibrationRecord.AsLeftData = new PressureSwitch_TestData(
                    calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

                //设定点列表数据（cycles）2个压力循环  3个压力点   6条记录
                for (int i = 0; i < profile.Points.Count; i++)
                {
                    //压力循环（循环次数）
                    for (int j = 0; j < profile.Cycles; j++)
                    {
                        // One record is made per point and cycle; each one is added to both the As
                        // Found and the As Left lists, so the two share the same record objects.
                        PressureSwitchSetPointData data = new PressureSwitchSetPointData(calibrationRecord.AsFoundData, profile.Points[i]);
                        // For example, with 3 points and 2 cycles, point i=1 at cycle j=0 gets
                        // SequenceNumber 2 and CycleIndex 1.
                        data.CycleIndex = j + 1;   //执行的第几循环
                        data.SequenceNumber = i + 1;                 //检定顺序号
                        data.SetPoint = profile.Points[i].SetPoint;      //压力设定点,输入要和检定压力点一致
                        data.SetPoint = DecimalDigitsRound.RoundDouble45(profile.Points[i].SetPoint, 7);
                        // The record keeps a reference to the profile point, not a copy of its
                        // values.
                        data.CalibrationPoint = profile.Points[i];     //压力检定点
                        // setPoint is reused as the TryParse target; a cell that fails to parse
                        // leaves the field NaN.
                        double setPoint = double.NaN;
                        // Each point owns three consecutive cells per block, one per cycle, so a
                        // reading sits at block start + i*3 + j.
                        if (is_dgChecked)    //差动间隙
                        {
                            // For an adjustable gap, the block starts are: 590 for min-gap high,
                            // 620 for min-gap low, 605 for max-gap high and 635 for max-gap low.
                            // For i=1, j=2 the min-gap high reading is cell 585+5+3+2 = 595.
                            if ((calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateDifferentGap == RegulateType.Regulate)
                            {
                                //最小差动间隙：上切换值
                                if (double.TryParse(defaultData[Doindex + 5 + i * 3 + j], out setPoint))
                                {
                                    data.HighSwitchingValueOfMinDifferentialGap = setPoint;
                                }
                                else
                                {
                                    data.HighSwitchingValueOfMinDifferentialGap = double.NaN;
                                }
                                //最小差动间隙：下切换值
                                if (double.TryParse(defaultData[Doindex + 35 + i * 3 + j], out setPoint))
                                {
                                    data.LowSwitchingValueOfMinDifferentialGap = setPoint;
                                }
                                else
                                {
                                    data.LowSwitchingValueOfMinDifferentialGap = double.NaN;
                                }
                                //最大差动间隙：上切换值
                                if (double.TryParse(defaultData[Doindex + 20 + i * 3 + j], out setPoint))
                                {
                                    data.HighSwitchingValueOfMaxDifferentialGap = setPoint;
                                }
                                else
                                {
                                    data.HighSwitchingValueOfMaxDifferentialGap = double.NaN;
                                }
                                //最大差动间隙：下切换值
                                if (double.TryParse(defaultData[Doindex + 50 + i * 3 + j], out setPoint))
                                {
                                    data.LowSwitchingValueOfMaxDifferentialGap = setPoint;
                                }
                                else
                                {
                                    data.LowSwitchingValueOfMaxDifferentialGap = double.NaN;
                                }
                            }
                            else
                            {
                                // For a fixed gap, only the min-gap cells at 590 and 620 are read,
                                // into the plain high and low switching values; the max-gap cells
                                // are not used.
                                if (double.TryParse(defaultData[Doindex + 5 + i * 3 + j], out setPoint))
                                {
                                    data.HighSwitchingValue = setPoint;
                                }
                                else
                                {
                                    data.HighSwitchingValue = double.NaN;
                                }
                                if (double.TryParse(defaultData[Doindex + 35 + i * 3 + j], out setPoint))
                                {
                                    data.LowSwitchingValue = setPoint;
                                }
                                else
                                {
                                    data.LowSwitchingValue = double.NaN;
                                }
                            }
                        }
                        else if (is_spdChecked)          //设定点偏差
                        {
                            // For set-point deviation, readings start at cell 430; for i=2, j=1
                            // the cell is 420+10+6+1 = 437.
                            if (double.TryParse(defaultData[otherindex + 10 + i * 3 + j], out setPoint))
                            {
                                data.HighSwitchingValue = setPoint;
                            }
                            else
                            {
                                data.HighSwitchingValue = double.NaN;
                            }

                            if (double.TryParse(defaultData[otherindex + 10 + i * 3 + j], out setPoint))
                            {
                                data.LowSwitchingValue = setPoint;
                            }
                            else
                            {
                                data.LowSwitchingValue = double.NaN;
                            }
                        }

                        (calibrationRecord.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(data);
                        (calibrationRecord.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add(data);
                    }
                }
                // Outside calibration mode As Left is dropped, so the As Left conversion block
                // below is skipped.
                if (!GlobalParam.Instance.IsCalibrationMode)
                {
                    calibrationRecord.AsLeftData = null;   //检验模式不需要修后数据
                }
                //检定项数据绑定：外观，绝缘电阻，绝缘强度
                bool g_appearancecheck_out = false;           //外观检查结果：错误信息处理，<是否合格>
                bool g_secondcheck_out = false;               //第二项检查结果
                bool g_insulationresistance_out = false;      //绝缘电阻测试结果指标
                bool g_insulationstrength_out = false;        //绝缘强度测试最终结果

                // Only the exact text 不合格 counts as fail; an empty cell or any other text counts
                // as pass.
                if (is_appearanceChecked)         //外观：错误信息处理
                {
                    // Cell 701 gives the first appearance-related result.
                    if (defaultData[701].Equals("不合格"))
                    {
                        g_appearancecheck_out = false;
                    }
                    else
                    {
                        g_appearancecheck_out = true;
                    }
                    // Cell 702 gives the second result; it is applied to IsPassSecondItem under
                    // the appearance item.
                    if (defaultData[702].Equals("不合格"))
                    {
                        g_secondcheck_out = false;
                    }
                    else
                    {
                        g_secondcheck_out = true;
                    }
                }


                // Cell 68 gives the insulation resistance verdict under the same exact-text rule.
                if (is_insulationResistanceChecked)
                {
                    // This flag is set here but is not applied below; only the measured values are
                    // written for this item.
                    if (defaultData[68].Equals("不合格"))
                    {
                        g_insulationresistance_out = false;
                    }
                    else
                    {
                        g_insulationresistance_out = true;
                    }
                }

                // Cell 69 gives the insulation strength verdict under the same rule.
                if (is_insulationStrengthChecked)
                {
                    if (defaultData[69].Equals("不合格"))
                    {
                        g_insulationstrength_out = false;
                    }
                    else
                    {
                        g_insulationstrength_out = true;
                    }
                }

                // An exception during conversion or Calculate is only logged here, so the record
                // is still saved with whatever state it reached.
                try
                {
                    // The As Found data gets the final device info before conversion, because the
                    // transfer helper works from this object.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        string unit = string.Empty;
                        // The transfer helper returns the object that replaces As Found; the
                        // following casts assume it is JJG544_2011_TestData.
                        calibrationRecord.AsFoundData = ISODataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsFoundData, calibrationRecord.UUTConfiguration, ref unit);
                        // Item results are written into the converted object and must be in place
                        // before Calculate runs.
                        if (is_appearanceChecked)    //外观：错误信息处理
                        {
                            if (g_appearancecheck_out)
                            {
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                            }
                            else
                            {
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).IsPassFirstItem = CalibrationRecordTestItemStatus.UnPass;
                            }
                            if (g_secondcheck_out)
                            {
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                            }
                            else
                            {
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).IsPassSecondItem = CalibrationRecordTestItemStatus.UnPass;
                            }
                        }
                        // Insulation resistance readings come from cells 690, 691 and 692; a cell
                        // that fails to parse leaves its field unchanged.
                        if (is_insulationResistanceChecked)
                        {
                            double value = double.NaN;
                            if (double.TryParse(defaultData[690], out value))
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).InsulationResistanceFirstValue = value;
                            if (double.TryParse(defaultData[691], out value))
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).InsulationResistanceSecondValue = value;
                            if (double.TryParse(defaultData[692], out value))
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).InsulationResistanceThirdValue = value;
                        }
                        // The strength verdict from cell 69 is written as Pass or UnPass.
                        if (is_insulationStrengthChecked)
                        {
                            if (g_insulationstrength_out)
                            {
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
                            }
                            else
                            {
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.UnPass;
                            }
                        }
                        // The control range limits come from cells 100 and 99; the tolerance cells
                        // 711 and 712 are percentages of the span.
                        if (is_pcrChecked)
                        {
                            double value = double.NaN;
                            if (double.TryParse(defaultData[100], out value))   //控制范围-下限
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).PressureControlRangeLower = value;
                            if (double.TryParse(defaultData[99], out value))  //控制范围-上限
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).PressureControlRangeUpper = value;
                            // The span is cell 21 minus cell 20, the same two cells given to
                            // PressureRange. For example, a span of 0 to 1.6 with 5 in cell 711
                            // gives a lower tolerance of 1.6 * 5 / 100 = 0.08.
                            double range = double.Parse(defaultData[21]) - double.Parse(defaultData[20]);
                            if (double.TryParse(defaultData[711], out value))   //压力控制范围的允许公差-下限
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).ToleranceOfPressureControlRangeLower = range * value / 100;
                            if (double.TryParse(defaultData[712], out value))  //压力控制范围的允许公差-上限
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).ToleranceOfPressureControlRangeUpper = range * value / 100;
                        }
                        //检定合格判定
                        (calibrationRecord.AsFoundData as JJG544_2011_TestData).Calculate();
                        // The As Found verdict becomes the record result; in calibration mode the
                        // As Left block below overwrites it.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    // Present only in calibration mode. The block repeats the As Found steps on
                    // the converted As Left object, using the same cells and flags.
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        string unit = string.Empty;
                        // As Left is replaced by its converted form, just as As Found was.
                        calibrationRecord.AsLeftData = ISODataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsLeftData, calibrationRecord.UUTConfiguration, ref unit);
                        // The same appearance results from cells 701 and 702 are applied to As
                        // Left.
                        if (is_appearanceChecked)    //外观：错误信息处理
                        {
                            if (g_appearancecheck_out)
                            {
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                            }
                            else
                            {
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).IsPassFirstItem = CalibrationRecordTestItemStatus.UnPass;
                            }
                            if (g_secondcheck_out)
                            {
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                            }
                            else
                            {
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).IsPassSecondItem = CalibrationRecordTestItemStatus.UnPass;
                            }
                        }
                        // The same insulation resistance cells are read again for As Left.
                        if (is_insulationResistanceChecked)
                        {
                            double value = double.NaN;
                            if (double.TryParse(defaultData[690], out value))
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).InsulationResistanceFirstValue = value;
                            if (double.TryParse(defaultData[691], out value))
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).InsulationResistanceSecondValue = value;
                            if (double.TryParse(defaultData[692], out value))
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).InsulationResistanceThirdValue = value;
                        }
                        // The same insulation strength verdict is applied to As Left.
                        if (is_insulationStrengthChecked)
                        {
                            if (g_insulationstrength_out)
                            {
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
                            }
                            else
                            {
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.UnPass;
                            }
                        }
                        // The control range and tolerances are computed from the same cells as for
                        // As Found.
                        if (is_pcrChecked)
                        {
                            double value = double.NaN;
                            if (double.TryParse(defaultData[100], out value))   //控制范围-下限
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).PressureControlRangeLower = value;
                            if (double.TryParse(defaultData[99], out value))  //控制范围-上限
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).PressureControlRangeUpper = value;
                            double range = double.Parse(defaultData[21]) - double.Parse(defaultData[20]);
                            if (double.TryParse(defaultData[711], out value))   //压力控制范围的允许公差-下限
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).ToleranceOfPressureControlRangeLower = range * value / 100;
                            if (double.TryParse(defaultData[712], out value))  //压力控制范围的允许公差-上限
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).ToleranceOfPressureControlRangeUpper = range * value / 100;
                        }
                        //检定合格判定
                        (calibrationRecord.AsLeftData as JJG544_2011_TestData).Calculate();
                        // When As Left exists, its verdict overwrites the As Found one and becomes
                        // the final result.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // Logged only; saving still goes ahead below.
                    Cal2Logger.Instance.Exception(ex);
                }

                // The record is saved whether or not the conversion block succeeded; a save
                // failure goes to the outer catch.
                CalibrationDataDAO.SaveForDataCenter(calibrationRecord);

                // The record number is appended as "[number]  " to ImportRecordNos, which gathers
                // the numbers across successive calls.
                ImportRecordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // The message shows the raw cell 1 number with a failure text; nothing was added
                // to ImportRecordNos for this record.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    string.Format("{0} {1}", defaultData[1], LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                // The exception is also logged, so the cause is kept beyond the message box.
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
