/*
 * Fills a CalibrationRecord in place from a scanned task's instrument, for pressure, temperature,
 * loop and flow instruments. It also finds or creates a lab device record by serial number. Each
 * Initialize_ method follows the same order. First it reads the instrument and the span accuracy
 * of its first tolerance entry. Next it sets the factory number or calls Initialize_UUTDetailInfo,
 * copies owner, model and note, and loads the default UUT profile for UUTInfo.UUTType. It then
 * initialises that profile's calibration items and sets accuracy, calibration interval, industry
 * norms and verifier. The profile must be loaded before its StandardType, IndustryNorms and
 * CalibrationItemList are read.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Selbera.Comm.Common;
using Selbera.Comm.Devices.DPC2;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Selbera.Comm.Devices.TAU;
using Selbera.Comm.Devices.APC2;
using Cal2.Wpf.Modules.Calibrator.ViewModels;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        #region 压力类型专用

        /// <summary>
        /// 新增标准器
        /// </summary>
        /// <param name="moduleSN"></param>
        /// <param name="systemDeviceID"></param>
        /// <param name="moduleRange"></param>
        /// <returns></returns>
        internal LabDevice AddLabDevice(string moduleSN, string systemDeviceID, string moduleRange = "")
        {
            // A null or empty serial number returns null without any lookup or save.
            if (!string.IsNullOrEmpty(moduleSN))
            {
                // An existing device with this device number is returned as it is. In that case
                // moduleRange is ignored and nothing is saved.
                var labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(moduleSN);
                // The application is read here only for its LoginUser, which becomes the new
                // record's Operator.
                var app = Application.Current as IApp;
                if (labDevice == null)
                {
                    // The system model supplies manufacturer, name and model. The null-conditional
                    // reads leave those three fields null when the model ID has no match.
                    var device = DeviceDAO.GetSpecifyDevice(systemDeviceID);
                    // A new device gets fixed defaults: a 12-month interval, forced periodic
                    // calibration, category "1" and empty remark and technical specification.
                    labDevice = new LabDevice()
                    {
                        IsDelete = false,
                        //系统型号ID
                        SystemDeviceID = systemDeviceID,
                        //检定周期的单位
                        CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                        //检定周期的值
                        CalIntervalValue = 12,
                        // 厂家
                        Manufacturer = device?.Manufacturer,
                        //创建日期
                        CreateDate = DateTime.Now,
                        //更新日期
                        UpdateDate = DateTime.Now,
                        // 设备名称
                        DeviceName = device?.DeviceName,
                        // 强制周检
                        IsCycleCal = true,
                        // 出厂编号
                        DeviceNo = moduleSN,
                        // 型号
                        Model = device?.DeviceModel,
                        //技术参数
                        TechnicalSpecification = "",
                        // 计量措施类别ID
                        NewCategoryID = "1",
                        // 备注
                        Remark = "",
                        Operator = app.LoginUser,
                    };
                    // With a non-empty range, the range must be set before BuildXml. That way the
                    // rebuilt TechnicalSpecification includes it in place of the empty default.
                    if (!string.IsNullOrEmpty(moduleRange))
                    {
                        labDevice.PressureGauge_Range = moduleRange;
                        labDevice.TechnicalSpecification = labDevice.TechnicalIndicatorManager.BuildXml();
                    }
                    // Only a newly built device is saved, so an existing device number never
                    // creates a duplicate record.
                    LabDeviceDAO.Save(labDevice);
                }
                // The caller gets either the stored device or the one just saved.
                return labDevice;
            }
            else
                return null;
        }

        #endregion

        #region 公共仪表


        /// <summary>
        /// 初始化压力表
        /// </summary>
        /// <param name="task"></param>
        /// <param name="calibrationRecord"></param>
        /// <param name="asLeftResultInfo"></param>
        /// <param name="asFoundResultInfo"></param>
        internal void Initialize_CommonPressureInstrument(ScanedTask task, CalibrationRecord calibrationRecord, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            // The pressure instrument's span accuracy is read from the first entry of
            // TError.Errors. That entry's tolerance is cast to DISpanErrorTolerance.
            UUT uut = null;

            //获取指示<值仪表
            DIPressureInstrument pInstrument = task.Instrument as DIPressureInstrument;
            // 只有一个容差，且肯定是满量程容差
            var fsAccuracy = (pInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;

            // When the task skips the UUT search, only the serial number is copied as factory
            // number. Otherwise Initialize_UUTDetailInfo fills the UUT details from the serial
            // number.
            if (task.IsNotSearchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = pInstrument.SN;
            }
            else
            {
                //初始化被检品信息
                Initialize_UUTDetailInfo(pInstrument.SN, uut, calibrationRecord);
            }

            //获取压力类型
            switch (pInstrument.PType)
            {
                // Gauge maps to sensor type G.
                case DIPressureType.Gauge:
                    (calibrationRecord.UUTInfo as PressureGaugeInfo).SensorType = PressureSensorType.G;
                    break;
                // Absolute maps to sensor type A.
                case DIPressureType.Absolute:
                    (calibrationRecord.UUTInfo as PressureGaugeInfo).SensorType = PressureSensorType.A;
                    break;
                // Differential maps to sensor type D.
                case DIPressureType.Differential:
                    (calibrationRecord.UUTInfo as PressureGaugeInfo).SensorType = PressureSensorType.D;
                    break;
                // Any other pressure type falls back to sensor type G.
                default:
                    (calibrationRecord.UUTInfo as PressureGaugeInfo).SensorType = PressureSensorType.G;
                    break;
            }

            (calibrationRecord.UUTInfo as PressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            //压力表检定周期
            SetCalInterval(calibrationRecord, uut);

            // Owner and model from the instrument overwrite whatever the UUT lookup may have
            // filled.
            calibrationRecord.UUTInfo.Customer = pInstrument.Owner;
            calibrationRecord.UUTInfo.Model = pInstrument.Model;
            //备注
            calibrationRecord.CalibrationInfo.Remark = pInstrument.Note;

            //获取检定方案参数
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);

            // Init runs before LoadCalibrationItemsSetting. Each call gets a one-element
            // collection holding only this record's profile, and CalibrationItemList is read
            // afterwards.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            // 赋值检定项目
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

            //新版压力表只有一个等级
            (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy = new PressureAccuracy();
            // A JJG standard gives a verification-level accuracy and any other standard gives full
            // span. FSPercent is the span accuracy rounded to 7 digits.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
            else
                (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.Type = AccuracyType.FullSpan;

            (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(fsAccuracy, 7);
            // AccuracyStr is built from the accuracy object, so Type and FSPercent must be set
            // first.
            calibrationRecord.UUTInfo.AccuracyStr = (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.ToString();

            // A record number is generated only when the record has none, so an existing number is
            // kept.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                SetRecordNo(calibrationRecord);

            // The first norm supplies the code and name, and the list is rebuilt from every norm
            // in profile order. With no norms these fields keep their earlier values.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (var industryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm serializableIndustryNorm = new SerializableIndustryNorm(industryNorm);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                }
            }

            // The as-left result wins over as-found for the verifier, and only as-left turns on
            // JJG mode. With only an as-found result, JJGCalibrationMode keeps its existing value.
            // With neither, it is set to false.
            if (null != asLeftResultInfo)
            {
                calibrationRecord.JJGCalibrationMode = true;
                calibrationRecord.CalibrationInfo.Verifier = asLeftResultInfo.Operator;
            }
            else if (null != asFoundResultInfo)
            {
                calibrationRecord.CalibrationInfo.Verifier = asFoundResultInfo.Operator;
            }
            else
            {
                calibrationRecord.JJGCalibrationMode = false;
            }
        }
        /// <summary>
        /// 初始化温度表
        /// </summary>
        /// <param name="task"></param>
        /// <param name="calibrationRecord"></param>
        /// <param name="asLeftResultInfo"></param>
        /// <param name="asFoundResultInfo"></param>
        internal void Initialize_CommonTemperatureInstrument(ScanedTask task, CalibrationRecord calibrationRecord, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            // Unlike the pressure path, a fresh UUT object is passed to Initialize_UUTDetailInfo
            // and SetCalInterval.
            UUT uut = new UUT();

            //获取指示<值仪表
            DITemperatureInstrument tInstrument = task.Instrument as DITemperatureInstrument;
            // The span accuracy is read from the first tolerance entry, cast to
            // DISpanErrorTolerance.
            double fsAccuracy = (tInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;

            // Skipping the search copies only the serial number; otherwise the UUT details are
            // looked up by it.
            if (task.IsNotSearchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = tInstrument.SN;
            }
            else
            {
                //初始化被检品信息
                Initialize_UUTDetailInfo(tInstrument.SN, uut, calibrationRecord);
            }

            // Service condition, customer and model are set on the base UUTInfo without a cast.
            calibrationRecord.UUTInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            calibrationRecord.UUTInfo.Customer = tInstrument.Owner;
            calibrationRecord.UUTInfo.Model = tInstrument.Model;
            //备注
            calibrationRecord.CalibrationInfo.Remark = tInstrument.Note;

            //获取检定方案参数
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            // The profile's calibration items are initialised and then loaded with settings before
            // being copied to CalibrationInfo.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            // 赋值检定项目
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

            // Accuracy fields are set only when the UUT info is a Pro_TemperatureGaugeInfoBase;
            // other UUT types keep their accuracy untouched.
            if (calibrationRecord.UUTInfo is Pro_TemperatureGaugeInfoBase)
            {
                (calibrationRecord.UUTInfo as Pro_TemperatureGaugeInfoBase).Accuracy = new PressureAccuracy();
                // JJG standard means verification level, otherwise full span; the value goes to
                // FullScaleAccuracy, not to Accuracy.FSPercent.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    (calibrationRecord.UUTInfo as Pro_TemperatureGaugeInfoBase).Accuracy.Type = AccuracyType.VerificationLevel;
                else
                    (calibrationRecord.UUTInfo as Pro_TemperatureGaugeInfoBase).Accuracy.Type = AccuracyType.FullSpan;

                (calibrationRecord.UUTInfo as Pro_TemperatureGaugeInfoBase).FullScaleAccuracy = DecimalDigitsRound.RoundDouble45(fsAccuracy, 7);
                // Unlike the pressure path, AccuracyStr is the plain text of the unrounded span
                // accuracy, not the accuracy object's text.
                calibrationRecord.UUTInfo.AccuracyStr = fsAccuracy.ToString();
            }

            // The interval is set after the accuracy here, whereas the pressure path sets it
            // before loading the profile.
            SetCalInterval(calibrationRecord, uut);

            // The first norm gives code and name and all norms are copied into a new list; a null
            // or empty norm set leaves these fields as they were.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (var industryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm serializableIndustryNorm = new SerializableIndustryNorm(industryNorm);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                }
            }

            // The verifier comes from the as-left result first, then as-found. JJG mode is true
            // with as-left and false with neither. With only as-found it is left as it was.
            if (null != asLeftResultInfo)
            {
                calibrationRecord.JJGCalibrationMode = true;
                calibrationRecord.CalibrationInfo.Verifier = asLeftResultInfo.Operator;
            }
            else if (null != asFoundResultInfo)
            {
                calibrationRecord.CalibrationInfo.Verifier = asFoundResultInfo.Operator;
            }
            else
            {
                calibrationRecord.JJGCalibrationMode = false;
            }
        }


        /// <summary>
        /// 初始化环路
        /// </summary>
        /// <param name="task"></param>
        /// <param name="calibrationRecord"></param>
        /// <param name="asLeftResultInfo"></param>
        /// <param name="asFoundResultInfo"></param>
        internal void Initialize_CommonLoopInstrument(ScanedTask task, CalibrationRecord calibrationRecord, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            // A fresh UUT object is passed on to the detail lookup and the interval step.
            UUT uut = new UUT();

            //获取指示<值仪表
            DILoopInstrument lInstrument = (task.Instrument as DILoopInstrument);
            // The loop instrument's span accuracy comes from the first tolerance entry, cast to
            // DISpanErrorTolerance.
            double fsAccuracy = (lInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;

            // Skipping the search copies only the serial number as factory number.
            if (task.IsNotSearchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = lInstrument.SN;
            }
            else
            {
                //初始化被检品信息
                Initialize_UUTDetailInfo(lInstrument.SN, uut, calibrationRecord);
            }

            (calibrationRecord.UUTInfo as ProcessGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            // Customer and model are taken from the instrument after the optional UUT lookup, so
            // they override it.
            calibrationRecord.UUTInfo.Customer = lInstrument.Owner;
            calibrationRecord.UUTInfo.Model = lInstrument.Model;
            //备注
            calibrationRecord.CalibrationInfo.Remark = lInstrument.Note;

            //获取检定方案参数
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            // The default profile's items are initialised and loaded with saved settings before
            // CalibrationInfo takes the list.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            // 赋值检定项目
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

            (calibrationRecord.UUTInfo as ProcessGaugeInfo).FullScaleAccuracy = DecimalDigitsRound.RoundDouble45(fsAccuracy, 7);
            // FullScaleAccuracy is rounded to 7 digits, while AccuracyStr keeps the unrounded
            // value's default text.
            calibrationRecord.UUTInfo.AccuracyStr = fsAccuracy.ToString();

            // The interval is set once the profile and accuracy are in place.
            SetCalInterval(calibrationRecord, uut);

            // The first norm sets code and name; every norm is wrapped as SerializableIndustryNorm
            // in a new list.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (var industryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm serializableIndustryNorm = new SerializableIndustryNorm(industryNorm);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                }
            }

            // As-left sets JJG mode and the verifier; as-found only the verifier; neither clears
            // JJG mode.
            if (null != asLeftResultInfo)
            {
                calibrationRecord.JJGCalibrationMode = true;
                calibrationRecord.CalibrationInfo.Verifier = asLeftResultInfo.Operator;
            }
            else if (null != asFoundResultInfo)
            {
                calibrationRecord.CalibrationInfo.Verifier = asFoundResultInfo.Operator;
            }
            else
            {
                calibrationRecord.JJGCalibrationMode = false;
            }

            // For this company JJG mode is forced on after the result checks, overriding the false
            // set when no result exists.
            if (ACalProductInfo.Company == CompanyName.DORVILIN)
                calibrationRecord.JJGCalibrationMode = true;
        }

        /// <summary>
        /// 初始化流量表
        /// </summary>
        /// <param name="task"></param>
        /// <param name="calibrationRecord"></param>
        /// <param name="asLeftResultInfo"></param>
        /// <param name="asFoundResultInfo"></param>
        internal void Initialize_CommonFlowInstrument(ScanedTask task, CalibrationRecord calibrationRecord, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            // A fresh UUT object is passed to the detail lookup and to SetCalInterval.
            UUT uut = new UUT();

            //获取指示<值仪表
            DIFlowInstrument fInstrument = task.Instrument as DIFlowInstrument;
            // The flow instrument's span accuracy is read from its first tolerance entry.
            double fsAccuracy = (fInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;


            // Skipping the search copies only the serial number; otherwise the UUT details are
            // filled from it.
            if (task.IsNotSearchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = fInstrument.SN;
            }
            else
            {
                //初始化被检品信息
                Initialize_UUTDetailInfo(fInstrument.SN, uut, calibrationRecord);
            }

            (calibrationRecord.UUTInfo as FlowGaugeParaBase).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            // Owner and model are copied after the lookup, replacing any value it set.
            calibrationRecord.UUTInfo.Customer = fInstrument.Owner;
            calibrationRecord.UUTInfo.Model = fInstrument.Model;
            //备注
            calibrationRecord.CalibrationInfo.Remark = fInstrument.Note;

            //获取检定方案参数
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            // Items are initialised, then settings are loaded, before CalibrationItemList is
            // copied into CalibrationInfo.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            // 赋值检定项目
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

            (calibrationRecord.UUTInfo as FlowGaugeParaBase).FullScaleAccuracy = DecimalDigitsRound.RoundDouble45(fsAccuracy, 7);
            // As in the loop and temperature paths, AccuracyStr holds the unrounded span accuracy
            // text.
            calibrationRecord.UUTInfo.AccuracyStr = fsAccuracy.ToString();

            // The interval is set after accuracy, using the same UUT object given to the detail
            // lookup.
            SetCalInterval(calibrationRecord, uut);

            // Industry norms are copied only when the profile has at least one; the first one
            // names the record's norm.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (var industryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm serializableIndustryNorm = new SerializableIndustryNorm(industryNorm);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                }
            }

            // The as-left operator is preferred; only as-left sets JJG mode, and no result at all
            // clears it.
            if (null != asLeftResultInfo)
            {
                calibrationRecord.JJGCalibrationMode = true;
                calibrationRecord.CalibrationInfo.Verifier = asLeftResultInfo.Operator;
            }
            else if (null != asFoundResultInfo)
            {
                calibrationRecord.CalibrationInfo.Verifier = asFoundResultInfo.Operator;
            }
            else
            {
                calibrationRecord.JJGCalibrationMode = false;
            }

            // This company always gets JJG mode on, whatever the result infos were.
            if (ACalProductInfo.Company == CompanyName.DORVILIN)
                calibrationRecord.JJGCalibrationMode = true;
        }
        #endregion
    }

}
