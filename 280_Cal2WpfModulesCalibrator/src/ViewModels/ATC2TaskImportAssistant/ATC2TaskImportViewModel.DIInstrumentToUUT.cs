/*
 * Maps an instrument record read from an ATC device onto a UUT database record, and imports
 * temperature sensors as lab devices. DIInstrumentToUUT finds the UUT by either GUID form, or by
 * serial number when the task-update setting allows it, or else builds a new one. It then copies
 * the common fields, the signal ranges, the tolerances and the category-specific settings. Last,
 * it rewrites the serialized calibration profile so that it holds the required switch item.
 * ImportTemperatureSensor fetches sensor info from the device with retries and saves it through
 * LabDeviceDAO, or lists it in the already-existing collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.ATCU.Data;
using Selbera.Comm.Devices.ATC.Task.Serialization;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Domain;
using Selbera.Comm.Devices.ATC.Task.Types;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using System.Data.Entity;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Calibration.Profiles;
using TemperatureSensorInfo = Selbera.Comm.Devices.TCB_P.TemperatureSensorInfo;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATC2TaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// 任务导入界面VM
    /// </summary>
    public partial class ATC2TaskImportViewModel : TaskImportBaseViewModel
    {












        #region 已经存在的数据



        #endregion



        #region 仪器转数据库工装

        /// <summary>
        /// 把DIInstrument转成工装
        /// </summary>
        /// <param name="dIInstrument"></param>
        /// <param name="isNew"></param>
        public UUT DIInstrumentToUUT(DIInstrument dIInstrument, out bool isNew)
        {
            // The context is disposed when the method returns, and this method makes no
            // SaveChanges call. The caller receives the filled record together with the isNew flag
            // and decides whether to save it.
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                isNew = false; //默认不是新的
                string atcDeviceGUID = dIInstrument.Id.ToString();//仪器GUID
                // Both ID forms are searched so that records stored under the raw GUID or under
                // the ACal form are both found. The ACal form is what gets written back into UUTID
                // below.
                string atcDeviceIDStr = ATC2DataBase.GetACalGUID(dIInstrument.Id);//仪器ID

                //看仪器是否已经存在，取出来更新
                UUT result = context.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).FirstOrDefault(t => t.UUTID.Equals(atcDeviceGUID) || t.UUTID.Equals(atcDeviceIDStr));

                //全新的UUT的UUTType
                Cal2.Wpf.ModuleBase.UUTType dutUUTType = GetACalUUTType(dIInstrument);
                //不新建转而更新一个已经匹配的任务
                if (GlobalParam.Instance.IsUpdateTaskNotMap && result == null && !string.IsNullOrWhiteSpace(dIInstrument.SN) && dutUUTType != null)
                {
                    // The serial-number fallback only considers records of the same UUT type that
                    // are not marked deleted, so a match can only be a live record of the same
                    // kind.
                    IQueryable<UUT> queryResult = context.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.UUTTypeID == dutUUTType.UUTTypeID);
                    //序列号类型判断
                    int serialNumberType = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
                    // The configured serial number type decides which UUT field is compared with
                    // the instrument SN. Any type not listed here falls through to a FactoryNo
                    // match.
                    switch (serialNumberType)
                    {
                        case SerialNumberType.RESERVE_NO_ONE_ID:
                            queryResult = queryResult.Where(t => t.ConsignationNo == dIInstrument.SN);
                            break;
                        case SerialNumberType.FACTORY_NO_ID:
                            queryResult = queryResult.Where(t => t.SampleNo == dIInstrument.SN);
                            break;
                        case SerialNumberType.CONSIGNATION_NO_ID:
                            queryResult = queryResult.Where(t => t.ReserveNoOne == dIInstrument.SN);
                            break;
                        case SerialNumberType.BILL_NO_ID:
                            queryResult = queryResult.Where(t => t.ReserveNoTwo == dIInstrument.SN);
                            break;
                        default:
                            queryResult = queryResult.Where(t => t.FactoryNo == dIInstrument.SN);
                            break;
                    }
                    // When several records share the serial number, the one with the latest
                    // UpdateDate is updated.
                    result = queryResult.OrderByDescending(t => t.UpdateDate).FirstOrDefault();
                }
                //不存在就新建
                if (result == null)
                {
                    // isNew stays false for every matched record, including one matched only by
                    // serial number, so the caller can choose between insert and update.
                    isNew = true;
                    result = new UUT()
                    {
                        UUTClassID = 200,//模拟表0201
                        CurrentUUTType = dutUUTType
                    };
                    // SetUUTDeviceNo receives the record by ref, so it can fill or replace fields
                    // of the new object before the defaults below are applied.
                    SetUUTDeviceNo(dIInstrument.SN, ref result);


                    
                    result.IsCycleCal = true;
                    //标准间隔
                    CalibratingPeriodDefinition cal = CalibratingPeriodDAO.GetData(result.UUTTypeID.Value);
                    // With no period definition for the type, the calibration interval fields keep
                    // their defaults.
                    if (cal != null)
                    {
                        result.CalIntervalDateTypeObject = cal.DateType;
                        result.CalIntervalObject = cal.Value;
                    }
                }

                // A blank Owner leaves any linked Customer unchanged. A non-blank Owner that
                // matches no customer name sets Customer to null, while CustomerText still keeps
                // the raw owner text.
                if (!string.IsNullOrWhiteSpace(dIInstrument.Owner))
                {
                    result.Customer = context.Customers.FirstOrDefault(t => t.Name == dIInstrument.Owner);
                }
                result.Name = dIInstrument.Name;

                // Overwriting UUTID with the ACal form means that a later import of the same
                // instrument finds this record through the first lookup.
                result.UUTID = atcDeviceIDStr;


                result.CustomerText = dIInstrument.Owner;
                result.CreateDate = dIInstrument.CreateTime;
                // CreateDate comes from the instrument, while UpdateDate is stamped at import
                // time, so it also drives the serial-number tie-break above.
                result.UpdateDate = DateTime.Now;
                result.InstallLocation = dIInstrument.Location;
                result.Operator = GlobalParam.Instance.LoginUserName;
                result.Remark = dIInstrument.Note;


                // Switch instruments keep whatever transfer function the record already had. Every
                // other category gets Square for a square-root transfer function and Linear for
                // anything else.
                if (dIInstrument.Category != InstrumentCategory.Switch)
                {
                    if (dIInstrument.XferFunction.FunType == XferFunType.SquareRoot)
                    {
                        result.TransferFunctionObject = Cal2.DomainModel.TransferFunction.Square;
                    }
                    else
                    {
                        result.TransferFunctionObject = Cal2.DomainModel.TransferFunction.Linear;
                    }
                }

                if (dIInstrument.InputInfo != null)
                {
                    // Any input range is treated as a temperature signal, whatever its unit.
                    result.InputSignalTypeID = SignalType.Temperature.ID;
                    result.InputSignalLRV = dIInstrument.InputInfo.Lrv;
                    result.InputSignalURV = dIInstrument.InputInfo.Urv;
                    Unit unit = new Unit();
                    // If the unit ID is not known to the device instance, the unit text is left as
                    // it was, so the range string may carry an old or empty unit.
                    if (ATC2deviceInstance.GetUnitByID(dIInstrument.InputInfo.Unit.Id.ToString(), out unit))
                    {
                        result.InputSignalUnit = unit.Display;
                    }
                    // For example, a range of 0 to 100 produces "(0~100)" followed by the unit
                    // display text.
                    result.InputSignalString = string.Format("({0}~{1}){2}", result.InputSignalLRV, result.InputSignalURV, result.InputSignalUnit);
                }

                if (dIInstrument.OutputInfo != null)
                {
                    result.OutputSignalLRV = dIInstrument.OutputInfo.Lrv;
                    result.OutputSignalURV = dIInstrument.OutputInfo.Urv;
                    Unit unit = new Unit();
                    if (ATC2deviceInstance.GetUnitByID(dIInstrument.OutputInfo.Unit.Id.ToString(), out unit))
                    {
                        result.OutputSignalUnit = unit.Display;
                    }
                    result.OutputSignalString = string.Format("({0}~{1}){2}", result.OutputSignalLRV.Value, result.OutputSignalURV.Value, result.OutputSignalUnit);
                    // Output types other than electric signal or temperature leave
                    // OutputSignalTypeID unchanged.
                    if (dIInstrument.OutputInfo.Type == IOType.ElectricSignal)
                        result.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                    else if (dIInstrument.OutputInfo.Type == IOType.Temperature)
                        result.OutputSignalTypeID = SignalType.Temperature.ID;
                }

                // Resolution is set here, before the category switch, so the gauge cases below can
                // overwrite UUTResolution with their scale interval.
                SetUUTResolution(dIInstrument, ref result);

                // Service condition and category are only defaulted when they are empty, so values
                // on a matched record are preserved.
                if (result.ServiceCondition == ServiceConditionType.Unknown)
                    result.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                if (result.UUTCategory == null)
                    result.UUTCategory = context.UUTCategories.FirstOrDefault(t => t.IsDelete != true && t.NewCategoryID == NewCategoryIDConstant.IN_SERVICE);//默认在用的   

                ObservableCollection<SerialNumber> sns = null;
                try
                {
                    // The list holds the single category value 100 that is passed to the serial
                    // number lookup.
                    ObservableCollection<int> categories = new ObservableCollection<int> { 100 };
                    sns = SerialNumberDAO.GetUUTSerialNumber(categories, result.CurrentUUTClassification.ClassID, result.CurrentUUTType.UUTTypeID, result.Name, false);
                    FillInSerialNumbers(sns, result);
                }
                catch
                {
                    // Any failure in the lookup or in filling, for example a missing
                    // classification or type, is swallowed here, and the factory-number default
                    // below is then skipped.
                    sns = null;
                }
                // The first serial number is only used when the record has no factory number and
                // the task-update setting is on.
                if (sns != null && String.IsNullOrEmpty(result.FactoryNo) && GlobalParam.Instance.IsUpdateTaskNotMap)
                    result.FactoryNoSerialNumber = sns[0];






                //默认UUTSubType自动选择第一个，先导入成功以后再改正
                if (result.CurrentUUTType.SubUUTTypeList != null && result.CurrentUUTType.SubUUTTypeList.Count > 0)
                {
                    // The first subtype is a placeholder. The category cases below may replace it
                    // by setting UUTSubTypeID.
                    result.UUTSubType = result.CurrentUUTType.SubUUTTypeList[0];
                }


                //误差数据
                GetToleranceInfo(dIInstrument.ErrorDataInfo, ref result);



                //不同仪器特殊导入情况
                switch (dIInstrument.Category)
                {
                    case Selbera.Comm.Devices.ATC.Task.Types.InstrumentCategory.TC://TC
                        // This is a direct dictionary index, so a TC type that is missing from
                        // TC_TYPE_ACL_DICTIONARY throws instead of being skipped.
                        result.UUTSubTypeID = TC_TYPE_ACL_DICTIONARY[((DIInstrumentTC)dIInstrument).TCType];
                        result.TCDiameter = 0.3;
                        break;
                    case Selbera.Comm.Devices.ATC.Task.Types.InstrumentCategory.RTD://RTD
                        // This is a reverse lookup by value. When no entry matches, FirstOrDefault
                        // returns a default pair and its key is used.
                        result.UUTSubTypeID = RTD_TYPE_DICTIONARY.FirstOrDefault(x => x.Value == ((DIInstrumentRTD)dIInstrument).SensorInfo.SensorType).Key;
                        result.RTDWireType = WireConvert(((DIInstrumentRTD)dIInstrument).RTDWiredType);
                        if (result.UUTSubTypeID.HasValue)
                        {
                            RTDConverterBase sensor = TSensorConverterHelper.GetRTDConversion(result.UUTSubTypeID.Value);
                            // The RTD technical indicator is only written when the converter's
                            // resistance at 0 degrees equals the device's R0 within 1e-7.
                            // Otherwise the existing indicator is kept.
                            if (Math.Abs(sensor.TtoE(0.0) - ((DIInstrumentRTD)dIInstrument).SensorInfo.R0) < 0.0000001)
                            {
                                RTDTechnicalIndicator temp = result.RTDTechnicalIndicator;
                                if (temp == null)
                                {
                                    temp = new RTDTechnicalIndicator();
                                    // The new indicator's range is built from InputSignalLRV and
                                    // InputSignalURV with .Value, which relies on the input range
                                    // having been filled from InputInfo above.
                                    temp.Range = new TemperatureRange(result.InputSignalLRV.Value, result.InputSignalURV.Value, result.TemperatureUnitObject);
                                    temp.GraduationType = result.UUTSubType;
                                }

                                temp.R0 = ((DIInstrumentRTD)dIInstrument).SensorInfo.R0;
                                // For subtype 20029999 the A, B and C coefficients come from the
                                // device. Every other subtype takes the default coefficients of
                                // its converter.
                                if (result.UUTSubTypeID.GetValueOrDefault() == 20029999)
                                {
                                    temp.a = ((DIInstrumentRTD)dIInstrument).SensorInfo.A;
                                    temp.b = ((DIInstrumentRTD)dIInstrument).SensorInfo.B;
                                    temp.c = ((DIInstrumentRTD)dIInstrument).SensorInfo.C;
                                }
                                else
                                {
                                    RTDConverterBase rtdSensor = TSensorConverterHelper.GetRTDConversion(result.UUTSubType.UUTTypeID);
                                    RTDConversionArgs args = rtdSensor.GetSensorDefaultArgs() as RTDConversionArgs;
                                    temp.a = args.a;
                                    temp.b = args.b;
                                    temp.c = args.c;
                                }
                                result.RTDTechnicalIndicator = temp;
                            }
                        }
                        //标准值数据
                        if (result.ToleranceCustomData2 == null)
                            RTDInfo.SetDefaultDeltaTCRTolerance(result);
                        break;
                    case Selbera.Comm.Devices.ATC.Task.Types.InstrumentCategory.Thermistor://热敏电阻

                        result.RTDWireType = WireConvert(((DIInstrumentThermistor)dIInstrument).WiredType);
                        // This writes into the existing ThermistorThermometerTechnicalIndicator
                        // object; no new indicator is created here.
                        result.ThermistorThermometerTechnicalIndicator.Rtn = ((DIInstrumentThermistor)dIInstrument).Param1;
                        result.ThermistorThermometerTechnicalIndicator.Tn = ((DIInstrumentThermistor)dIInstrument).Param2;
                        result.ThermistorThermometerTechnicalIndicator.Bp = ((DIInstrumentThermistor)dIInstrument).Param3;

                        result.UUTSubTypeID = THERMISTOR_TYPE_DICTIONARY.FirstOrDefault(x => x.Value == ((DIInstrumentThermistor)dIInstrument).ThermistorType).Key;

                        break;
                    case Selbera.Comm.Devices.ATC.Task.Types.InstrumentCategory.ElectronGauge://数字压力表
                        // The gauge scale interval replaces the resolution set earlier by
                        // SetUUTResolution.
                        result.UUTResolution = ((DIInstrumentGauge)dIInstrument).ScaleInterval;
                        break;
                    case Selbera.Comm.Devices.ATC.Task.Types.InstrumentCategory.Pressure://压力计
                        break;
                    case Selbera.Comm.Devices.ATC.Task.Types.InstrumentCategory.U://液压计
                        break;
                    case InstrumentCategory.GaugeS://表面压力计
                        result.UUTResolution = ((DIInstrumentSurface)dIInstrument).ScaleInterval;
                        break;
                    case InstrumentCategory.DITemperature://数字温度计
                        DIInstrumentDigitGauge digitGauge = dIInstrument as DIInstrumentDigitGauge;
                        // This uses an as-cast, so the category value is relied on to guarantee a
                        // DIInstrumentDigitGauge here.
                        result.IsDigitalThermometerOutputEnable = digitGauge.IsOutEnable;
                        DIRange digitOutputRang = digitGauge.AnalogOutputInfo;
                        if (digitOutputRang != null)
                        {
                            result.OutputSignalLRV = digitOutputRang.Lrv;
                            result.OutputSignalURV = digitOutputRang.Urv;
                            Unit unit = new Unit();
                            if (ATC2deviceInstance.GetUnitByID(digitOutputRang.Unit.Id.ToString(), out unit))
                            {
                                result.OutputSignalUnit = unit.Display;
                            }
                            result.OutputSignalString = string.Format("({0}~{1}){2}", result.OutputSignalLRV, result.OutputSignalURV, result.OutputSignalUnit);
                            if (digitOutputRang.Type == IOType.ElectricSignal)
                                result.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                            else if (digitOutputRang.Type == IOType.Temperature)
                                result.OutputSignalTypeID = SignalType.Temperature.ID;
                            // The second accuracy and resolution are only set when an analog
                            // output range exists. Without it, the output enable flag is the only
                            // change.
                            result.ToleranceFullSpan2 = DataConverter.ICStringToDouble(digitGauge.AnalogAccuracy);
                            // For example, an output with 2 decimals gives a resolution of 0.01.
                            result.Resolution2 = DecimalToResolution(digitOutputRang.Decimals);
                            
                        }
                        break;
                    case Selbera.Comm.Devices.ATC.Task.Types.InstrumentCategory.Footswitch://脚踏开关
                        // Foot switches get a fixed deadband tolerance of 4 and 8 as the second
                        // accuracy.
                        result.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.Deadband;
                        result.ToleranceFullSpan2 = 4;
                        result.ToleranceReading2 = 8;
                        break;
                    case InstrumentCategory.TemperatureController://WMI温度控制器
                        DIInstrumentTemperatureController temperatureController = dIInstrument as DIInstrumentTemperatureController;
                        if (temperatureController != null)
                        {
                            if (temperatureController.ContactCount > 0)
                            {
                                // A controller with at least one contact gets subtype 22000003 and
                                // a derived second tolerance. Without contacts it gets 22000001
                                // and the tolerances are left unchanged.
                                result.UUTSubTypeID = 22000003;

                                #region 根据误差算误差小数
                                double rat;
                                if (result.SelectedTemperatureAccuracyType == TemperatureAccuracyType.FixedValue)
                                {
                                    result.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.FixedValue;
                                    // The ratio is 0.25 when URV is above 100 and 0.5 otherwise,
                                    // including when URV is null. For example, a fixed tolerance
                                    // of 2 with a URV of 150 gives a second tolerance of 0.5.
                                    rat = result.InputSignalURV > 100 ? 0.25 : 0.5;//不知道为什么ITS-90计算有两个标准，一个是<=100，`另个是>100，好坑，就暂时这样算吧
                                    result.ToleranceFullSpan2 = result.ToleranceFullSpan * rat;
                                }
                                else
                                {
                                    result.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.Custom;
                                    result.CustomTemperatureTolerance2 = result.CustomTemperatureTolerance.CloneSerialiableObject();
                                    // The custom tolerance table is deep-cloned first, so scaling
                                    // the second set of limits does not change the first set.
                                    rat = result.InputSignalURV > 100 ? 0.25 : 0.5;//不知道为什么ITS-90计算有两个标准，一个是<=100，`另个是>100，好坑，就暂时这样算吧
                                    
                                    foreach (TemperatureTolerance temperatureTolerance in result.CustomTemperatureTolerance2.Tolerances)
                                    {
                                        double downT;
                                        // A formula that is not a plain number parses to 0, so
                                        // after scaling it becomes "0".
                                        double.TryParse(temperatureTolerance.DownToleranceFormula, out downT);//下偏差
                                        double upT;
                                        double.TryParse(temperatureTolerance.UpToleranceFormula, out upT);//上偏差

                                        temperatureTolerance.DownToleranceFormula = (rat * downT).ToString();//下偏差
                                        temperatureTolerance.UpToleranceFormula = (rat * upT).ToString();  //上偏差                                  
                                    }
                                    // The scaled table is serialized into ToleranceCustomData2;
                                    // otherwise the change would only live on the in-memory
                                    // object.
                                    result.ToleranceCustomData2 = result.CustomTemperatureTolerance2.WriteToBuffer();
                                }
                                #endregion
                            }
                            else
                                result.UUTSubTypeID = 22000001;
                        }
                        break;
                    case InstrumentCategory.TG://液位计
                        break;
                    case InstrumentCategory.Switch://温度开关
                        // This reverse lookup works like the RTD one; the device's deadband
                        // minimum and maximum become the second tolerance pair.
                        result.UUTSubTypeID = SWITCH_CATEGORY_DICTIONARY.FirstOrDefault(x => x.Value == ((DIInstrumentSwitch)dIInstrument).SwitchCategory).Key;
                        result.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.Deadband;
                        result.ToleranceFullSpan2 = ((DIInstrumentSwitch)dIInstrument).DeadBandMin;
                        result.ToleranceReading2 = ((DIInstrumentSwitch)dIInstrument).DeadBandMax;
                        break;
                    default:
                        break;
                }

                // In effect this is true for every category except GaugeS, TemperatureController,
                // Footswitch and TG. A Switch instrument fails the first clause but passes the
                // second.
                if (dIInstrument.Category != InstrumentCategory.Switch && dIInstrument.Category != InstrumentCategory.GaugeS && dIInstrument.Category != InstrumentCategory.TemperatureController && dIInstrument.Category != InstrumentCategory.Footswitch&&dIInstrument.Category!=InstrumentCategory.TG
                    || dIInstrument.Category == InstrumentCategory.Switch)
                {
                    //温度开关/温度控制器/表面/脚踏  准备刷新350标配件
                    //所有温度仪表都必须选好温度开关
                    TemperatureSwitchCalibrationItem hardCodedSwitchDevice = GetSwitchCalibrationItemProfile(dIInstrument);
                    // When the stored profile data does not deserialize to a
                    // TemperatureDUTCalibrationProfile, the else branch builds a fresh profile
                    // instead.
                    TemperatureDUTCalibrationProfile existDutProfile = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), result.CalProfileData) as TemperatureDUTCalibrationProfile;
                    if (existDutProfile != null)
                    {
                        // Only the first switch item is removed before the new one is appended, so
                        // the profile keeps one switch from this import along with its other
                        // items.
                        TemperatureSwitchCalibrationItem existSwitchDevice = existDutProfile.TestItems.FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Switch) as TemperatureSwitchCalibrationItem;
                        if (existSwitchDevice != null)
                        {
                            //如果存在开关，则不更新 -- 就是需要删除已经存在的开关
                            existDutProfile.TestItems.Remove(existSwitchDevice);
                        }
                        //插入开关
                        existDutProfile.TestItems.Add(hardCodedSwitchDevice);
                        result.CalProfileData = SerializerFactory.BinarySerialize(existDutProfile).GetBuffer();
                    }
                    else
                    {
                        //开始强制hard code
                        TemperatureDUTCalibrationProfile temp = new TemperatureDUTCalibrationProfile();
                        // This new profile is built with a switch item and an indicator item, and
                        // is stored in the record here.
                        temp.TestItems = new List<TemperatureCalibrationItem>();
                        // The fresh profile holds the switch item followed by a default indicator
                        // item.
                        TemperatureIndicatorCalibrationItem tempTemp = new TemperatureIndicatorCalibrationItem();
                        temp.TestItems.Add(hardCodedSwitchDevice);
                        temp.TestItems.Add(tempTemp);
                        result.CalProfileData = SerializerFactory.BinarySerialize(temp).GetBuffer();
                    }
                }

                // The record is returned even when the context is disposed, with Customer and
                // UUTCategory already loaded by the Include calls.
                return result;
            }
        }

        /// <summary>
        /// This turns a decimal-place count into a step size by dividing 1 by ten once per place.
        /// For example, 3 gives 0.001, and 0 or a negative count gives 1.
        /// </summary>
        private Nullable<double> DecimalToResolution(int Decimal)
        {
            Nullable<double> result = 1;
            for (int i = 0; i < Decimal; i++)
            {
                result = result / 10;
            }
            return result;
        }
        #endregion

        #region 仪器导入方法
        /// <summary>
        /// 导入温度传感器
        /// 合并两个通讯步骤
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        private ImportResultType ImportTemperatureSensor(ATC2DataBase sensor)
        {
            //成功返回，不成功重试两次，还不成功返回失败
            iResponse<TemperatureSensorInfo> result = null;
            // Only exceptions count as attempts. A call that returns, even with an incorrect
            // response, ends the loop at once. There are at most three calls, and only the third
            // exception is logged.
            int tryTimes = 0;
            do
            {
                try
                {
                    result = ATC2deviceInstance.GetSensorInfo(sensor.DeviceID);
                }
                catch (Exception ex)
                {
                    tryTimes++;
                    if (tryTimes > 2)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                    continue;
                }
                break;
            } while (tryTimes < 3);

            // A null result means all three calls threw, so nothing was read from the device.
            if (result == null)
            {
                return ImportResultType.Failed;
            }

            //不正常返回
            if (!result.IsCorrect)
            {
                // The device's error content is logged with ImportShowDetail as a prefix so the
                // failing item can be identified.
                Cal2Logger.Instance.Exception(new Exception(ImportShowDetail + ":" + result.GetContent(true, true)));
                return ImportResultType.Failed;
            }

            bool isNew;
            // A null lab device is treated as a failed import, the same as a device error.
            LabDevice labDevice = SensorInfoToLabDevice(result.Result, out isNew);
            if (labDevice == null) return ImportResultType.Failed;
            

            //不是新的且非删除的当已经存在
            if (!isNew)
            {
                // A device that was previously soft-deleted is revived and saved as an update, and
                // is not reported as existing.
                if (labDevice.IsDelete.HasValue && labDevice.IsDelete.Value)//IsDelete直接存为删除重新导入的不用1R
                {
                    labDevice.IsDelete = false;
                    if (LabDeviceDAO.Save(labDevice, false))
                        return ImportResultType.Success;
                    else return ImportResultType.Failed;
                }

                else
                {
                    // Existing live devices are not saved here. Their info and record are
                    // collected so that the already-existing data can be handled later.
                    AlreadyExistingDataInfos.Add(sensor.GetDeviceInfo());
                    AlreadyExistingResults.Add(labDevice);
                    return ImportResultType.AlreadyExisting;
                }
            }
            else
            {
                // New devices are saved with the insert flag, and the save result decides between
                // Success and Failed.
                if (LabDeviceDAO.Save(labDevice, isNew))
                    return ImportResultType.Success;
                else return ImportResultType.Failed;
            }
        }
        #endregion
    }
}
