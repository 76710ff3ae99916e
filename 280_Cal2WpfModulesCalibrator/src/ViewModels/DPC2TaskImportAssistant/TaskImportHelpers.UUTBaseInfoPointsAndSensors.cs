/*
 * Builds or updates a UUT entity from an imported instrument record and, separately, turns an
 * imported temperature sensor description into a saved LabDevice. Initialize_UUTBaseInfo looks up
 * the UUT by a GUID obtained from TaskQueryHelpers, creates one from a category template when none
 * exists, then overwrites its descriptive fields, customer, signal ranges and calibration
 * interval. Small helpers replace infinite values on imported process and contact points with NaN
 * and map switch action types to switch statuses. GetSensorOfTemperatureWithSensorTask parses the
 * first input standard's comma-separated sensor string, decodes its Base64 payload, and hands it
 * to ConvertSensorInfo. ConvertSensorInfo picks a technical indicator by the payload's runtime
 * type and returns null for unsupported or malformed data.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Selbera.Comm.Devices.DPC2;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Wpf.Modules.Calibrator.ViewModels;
using System;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using Selbera.Domain;
using Cal2.Device.Interfaces;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Selbera.Comm.Devices.TCB_P;
using Unit = Cal2.MetrologyBase.Unit;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// 校准工具导入说明：
    /// 1、任务与测量数据
    /// 2、任务、操作员（操作员的创建）、测量数据
    /// 3、任务、客户（客户的创建、客户地址的创建）、测量数据
    /// 4、任务、操作员、客户（客户的创建、客户地址的创建）、测量数据
    /// 
    /// 5、任务、测量数据、标准装置示值数据
    /// 6、任务、标准装置（インポート発送時に指定された標準器情報に基づいて、自動的に標準装置を選択）、测量数据、标准装置示值数据
    /// 7、任务、操作员、测量数据、标准装置示值数据
    /// 8、任务、操作员、标准装置、测量数据、标准装置示值数据
    /// 
    /// 9、任务、客户、测量数据、标准装置示值数据
    /// 10、任务、客户、标准装置、测量数据、标准装
    /// 11、任务、操作员、客户、测量数据、标准装置示值数据
    /// 12、任务、操作员、客户、标准装置、测量数据、标准装置示值数
    /// </summary>
    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        /// <summary>
        /// 初始化计量器具基本信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="uut"></param>
        private void Initialize_UUTBaseInfo(DIInstrument dIInstrument, Cal2Context ctx, ref UUT uut, ref bool isNew)
        {
            //查看是否存在acal guid值	
            //id不是acalGUID SN
            string id = dIInstrument.ID.ToString();
            // The database key is this looked-up GUID, not the instrument ID itself; uut and isNew
            // are ref parameters so the caller receives the entity and whether it was created
            // here.
            string acalGUID = TaskQueryHelpers.Instance.GetACalGUID(dIInstrument.ID);
            // isNew is only ever set to true in this method, so when a UUT is found the caller's
            // initial value is left as it was.
            uut = ctx.UUTs.FirstOrDefault(t => t.UUTID == acalGUID);
            if (uut == null)
            {
                isNew = true;
                // A new UUT starts from the category template; storing the GUID in UUTID lets the
                // next import of the same instrument find it through the query above.
                uut = TaskQueryHelpers.Instance.GetACalUUT(dIInstrument.Category);
                uut.IsCycleCal = true;
                uut.UUTID = acalGUID;//保存acal guid
            }

            // The fields from here on are overwritten on every import, whether the UUT is new or
            // already existed.
            uut.Name = dIInstrument.Name;
            uut.FactoryNo = dIInstrument.SN;
            //如果有owner则生成Customer对象
            if (!String.IsNullOrEmpty(dIInstrument.Owner))
            {
                // The customer is matched by exact name; if none matches, a new Customer with only
                // Name set is attached. When Owner is empty, any existing Customer on the UUT is
                // left untouched.
                uut.CustomerText = dIInstrument.Owner;
                uut.Customer = ctx.Customers.FirstOrDefault(t => t.Name == dIInstrument.Owner);
                if (uut.Customer == null)
                {
                    uut.Customer = new Customer();
                    uut.Customer.Name = dIInstrument.Owner;
                }
            }
            // CreateDate comes from the imported record, while UpdateDate is the current local
            // time of this import.
            uut.CreateDate = dIInstrument.CreateTime;
            uut.ManufacturerName = dIInstrument.Manufacturer;
            uut.UpdateDate = DateTime.Now;
            uut.InstallLocation = dIInstrument.Location;
            // Operator is always the logged-in user, not a value from the imported file.
            uut.Operator = GlobalParam.Instance.LoginUserName;
            uut.Remark = dIInstrument.Note;
            // WorkMedium is always set to the localized air string, regardless of the instrument.
            uut.WorkMedium = LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_AIR");
            //压力传感器类型checked
            uut.PressureSensorType = SetUUTPressureSensorType(dIInstrument);
            //默认工作条件
            uut.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            uut.Model = dIInstrument.Model;

            //xfer_function
            uut.TransferFunctionObject = ConvertTransferFunction(dIInstrument.XferFunction.FunType);

            //判断uut版本
            uut.NewCategoryID = uut.UUTCategory != null ? uut.UUTCategory.NewCategoryID : "1";

            //未初始化校准周期
            var cycle = CalibratingPeriodDAO.GetData(uut.UUTTypeID.Value);
            // When no calibration period is configured for this UUT type, the interval fields keep
            // whatever values the UUT already had.
            if (cycle != null)
            {
                uut.CalIntervalDateTypeObject = cycle.DateType;
                uut.CalIntervalObject = cycle.Value;
            }

            //初始化uut的输出输入信号信息
            var inputRange = dIInstrument.InputRange;
            // Instruments of category FlowMeter skip input range mapping entirely. For others,
            // InputSignalTypeID is first set to the pressure signal type and the switch below may
            // replace it with a unit ID.
            if (inputRange != null && dIInstrument.Category != InstrumentCategory.FlowMeter)
            {
                uut.InputSignalTypeID = SignalType.Pressure.ID;
                uut.InputSignalLRV = inputRange.LRV;
                uut.InputSignalURV = inputRange.URV;
                uut.InputSignalUnit = inputRange.Unit.Name;
                // Example: LRV 0, URV 1.6 and unit "MPa" give the display string "(0~1.6)MPa".
                uut.InputSignalString = string.Format("({0}~{1}){2}", uut.InputSignalLRV, uut.InputSignalURV, uut.InputSignalUnit);
                switch (inputRange.Unit.UnitType)
                {

                    case DIUnitType.Pressure:
                        // Pressure units match either by exact name or by an alias list containing
                        // the name; the unit must exist in the list, because UnitID is read from
                        // the result of Find directly.
                        uut.InputSignalTypeID = Unit.GetPressureUnits().Find(t => t.Name.Equals(inputRange.Unit.Name) || t.AliasName.Contains(inputRange.Unit.Name)).UnitID;
                        uut.Pro_InputSignalTypeObject = new UUTType { UUTTypeID = (int)uut.InputSignalTypeID.Value, Name = inputRange.Unit.Name };
                        break;
                    case DIUnitType.Temperature:
                        // Temperature units follow the same name-or-alias rule as pressure units.
                        uut.InputSignalTypeID = Unit.GetTemperatureUnits().Find(t => t.Name.Equals(inputRange.Unit.Name) || t.AliasName.Contains(inputRange.Unit.Name)).UnitID;
                        uut.Pro_InputSignalTypeObject = new UUTType { UUTTypeID = (int)uut.InputSignalTypeID.Value, Name = inputRange.Unit.Name };
                        break;
                    case DIUnitType.Current:
                        // Current, voltage, resistor and frequency units match by exact name only,
                        // and the instrument's Alias becomes the display name of the electric
                        // signal object.
                        uut.InputSignalTypeID = ElectricSignalUnit.GetAllUnits().Find(t => t.Name.Equals(inputRange.Unit.Name)).UnitID;
                        uut.Pro_InputEleSignalObject = new ElectricSignalUnit { UnitID = (int)uut.InputSignalTypeID.Value, Name = inputRange.Unit.Name, DisplayName = inputRange.Unit.Alias };
                        break;
                    case DIUnitType.Voltage:
                        uut.InputSignalTypeID = ElectricSignalUnit.GetAllUnits().Find(t => t.Name.Equals(inputRange.Unit.Name)).UnitID;
                        uut.Pro_InputEleSignalObject = new ElectricSignalUnit { UnitID = (int)uut.InputSignalTypeID.Value, Name = inputRange.Unit.Name, DisplayName = inputRange.Unit.Alias };
                        break;
                    case DIUnitType.Resistor:
                        uut.InputSignalTypeID = ElectricSignalUnit.GetAllUnits().Find(t => t.Name.Equals(inputRange.Unit.Name)).UnitID;
                        uut.Pro_InputEleSignalObject = new ElectricSignalUnit { UnitID = (int)uut.InputSignalTypeID.Value, Name = inputRange.Unit.Name, DisplayName = inputRange.Unit.Alias };
                        break;
                    case DIUnitType.Frequency:
                        uut.InputSignalTypeID = ElectricSignalUnit.GetAllUnits().Find(t => t.Name.Equals(inputRange.Unit.Name)).UnitID;
                        uut.Pro_InputEleSignalObject = new ElectricSignalUnit { UnitID = (int)uut.InputSignalTypeID.Value, Name = inputRange.Unit.Name, DisplayName = inputRange.Unit.Alias };
                        break;
                    case DIUnitType.Meter:
                        // Meter units use the fixed ID 2000, and the UUTType object carries only
                        // the unit name as Name and DefaultName, with no UUTTypeID.
                        uut.InputSignalTypeID = 2000;
                        uut.Pro_InputSignalTypeObject = new UUTType { Name = inputRange.Unit.Name, DefaultName = inputRange.Unit.Name };
                        break;
                    // For Other and Unknown units, InputSignalTypeID stays the pressure signal
                    // type set before the switch.
                    case DIUnitType.Other:
                        break;
                    case DIUnitType.Unknown:
                        break;
                }
            }
            var outputRange = dIInstrument.OutputRange;
            // The output range follows the same FlowMeter exclusion, but no default type ID is set
            // first, so Other and Unknown units leave OutputSignalTypeID unchanged.
            if (outputRange != null && dIInstrument.Category != InstrumentCategory.FlowMeter)
            {
                uut.OutputSignalLRV = outputRange.LRV;
                uut.OutputSignalURV = outputRange.URV;
                uut.OutputSignalUnit = outputRange.Unit.Name;
                // OutputSignalLRV and OutputSignalURV are read through .Value here, so the
                // assignments just above must have given them values.
                uut.OutputSignalString = string.Format("({0}~{1}){2}", uut.OutputSignalLRV.Value, uut.OutputSignalURV.Value, uut.OutputSignalUnit);
                switch (outputRange.Unit.UnitType)
                {
                    case DIUnitType.Pressure:
                        uut.OutputSignalTypeID = Unit.GetPressureUnits().Find(t => t.Name.Equals(outputRange.Unit.Name) || t.AliasName.Contains(outputRange.Unit.Name)).UnitID;
                        // The unit ID is cast to int and then widened to long to fit the Unit
                        // object's UnitID.
                        uut.OutputSignalUnitObject = new Unit { UnitID = (long)(int)uut.OutputSignalTypeID.Value, Name = outputRange.Unit.Name };
                        break;
                    case DIUnitType.Temperature:
                        uut.OutputSignalTypeID = Unit.GetTemperatureUnits().Find(t => t.Name.Equals(outputRange.Unit.Name) || t.AliasName.Contains(outputRange.Unit.Name)).UnitID;
                        uut.OutputSignalUnitObject = new Unit { UnitID = (long)(int)uut.OutputSignalTypeID.Value, Name = outputRange.Unit.Name };
                        break;
                    case DIUnitType.Current:
                        // DP flowmeters, signal isolators and loop transmitters keep the specific
                        // current unit for later conversion; every other instrument records only
                        // the generic electric signal type for current output.
                        if (dIInstrument is DIDPFlowmeter || dIInstrument is DISignalIsolator || dIInstrument is DILoopTransmitter)
                        {//六大流量计算类型，用户记录单位，换算使用
                            uut.OutputSignalTypeID = ElectricSignalUnit.GetAllUnits().Find(t => t.Name.Equals(outputRange.Unit.Name)).UnitID;
                            uut.Pro_OutputEleSignalObject = new ElectricSignalUnit { UnitID = (int)uut.OutputSignalTypeID.Value, Name = outputRange.Unit.Name, DisplayName = outputRange.Unit.Alias };
                        }
                        else
                            uut.OutputSignalTypeID = SignalType.ElectricSignal.ID;//输出信号：电信号
                        break;
                    case DIUnitType.Voltage:
                        if (dIInstrument is DIDPFlowmeter || dIInstrument is DISignalIsolator || dIInstrument is DILoopTransmitter)
                        {//六大流量计算类型，用户记录单位，换算使用
                            // Voltage output for these three instrument types resolves the unit ID
                            // through UnitConvert rather than the name lookup used for current.
                            uut.OutputSignalTypeID = ElectricSignalUnit.UnitConvert(outputRange.Unit.Name);
                            uut.Pro_OutputEleSignalObject = new ElectricSignalUnit { UnitID = (int)uut.OutputSignalTypeID.Value, Name = outputRange.Unit.Name, DisplayName = outputRange.Unit.Alias };
                        }
                        else
                            uut.OutputSignalTypeID = SignalType.ElectricSignal.ID;//输出信号：电信号
                        break;
                    case DIUnitType.Resistor:
                        // Resistor and frequency outputs resolve the unit through UnitConvert for
                        // every instrument type, with no generic electric-signal fallback.
                        uut.OutputSignalTypeID = ElectricSignalUnit.UnitConvert(outputRange.Unit.Name);
                        uut.Pro_OutputEleSignalObject = new ElectricSignalUnit { UnitID = (int)uut.OutputSignalTypeID.Value, Name = outputRange.Unit.Name, DisplayName = outputRange.Unit.Alias };
                        break;
                    case DIUnitType.Frequency:
                        uut.OutputSignalTypeID = ElectricSignalUnit.UnitConvert(outputRange.Unit.Name);
                        uut.Pro_OutputEleSignalObject = new ElectricSignalUnit { UnitID = (int)uut.OutputSignalTypeID.Value, Name = outputRange.Unit.Name, DisplayName = outputRange.Unit.Alias };
                        break;
                    case DIUnitType.Meter:
                        // Meter output uses the same fixed ID 2000 as meter input, wrapped in a
                        // Unit object.
                        uut.OutputSignalTypeID = 2000;
                        uut.OutputSignalUnitObject = new Unit { UnitID = (long)(int)uut.OutputSignalTypeID.Value, Name = outputRange.Unit.Name };
                        break;
                    case DIUnitType.Other:
                        break;
                    case DIUnitType.Unknown:
                        break;
                }
            }

            // For InstantaneousFlowMeter the input block above has already run, since only
            // FlowMeter is excluded there. This step then replaces InputSignalTypeID with a flow
            // signal matched by symbol to the input unit name, so inputRange must be present and
            // its unit must have a match.
            if (dIInstrument.Category == InstrumentCategory.InstantaneousFlowMeter)
            {//流量计
                var inputunit = FlowMeterSignalType.GetFlowInstantaneousOutputSignalList().Find(t => t.Symbol == inputRange.Unit.Name);
                uut.InputSignalTypeID = (long)inputunit.Value;
                uut.InputFlowSignalObject = inputunit;
            }
        }

        /// <summary>
        /// 初始化数据点
        /// </summary>
        /// <param name="dITResultProcessPoint"></param>
        private void Initialize_ProgressPointData(DITResultProcessPoint dITResultProcessPoint)
        {
            if (dITResultProcessPoint == null)
            {
                dITResultProcessPoint = new DITResultProcessPoint();
            }
            else
            {
                // Positive or negative infinity in each value is replaced in place with NaN on the
                // caller's object; finite values and existing NaN are left unchanged. For example,
                // an OutputValue of +∞ becomes NaN.
                if (double.IsInfinity(dITResultProcessPoint.InputValue))
                {
                    dITResultProcessPoint.InputValue = double.NaN;
                }
                if (double.IsInfinity(dITResultProcessPoint.OutputValue))
                {
                    dITResultProcessPoint.OutputValue = double.NaN;
                }
                if (double.IsInfinity(dITResultProcessPoint.OutputSecondValue))
                {
                    dITResultProcessPoint.OutputSecondValue = double.NaN;
                }
                if (double.IsInfinity(dITResultProcessPoint.SetValue))
                {
                    dITResultProcessPoint.SetValue = double.NaN;
                }
            }
        }
        /// <summary>
        /// 初始化数据点
        /// </summary>
        /// <param name="dITResultContactPoint"></param>
        private void Initialize_ContactPointData(DITResultContactPoint dITResultContactPoint)
        {
            // A null contact point is left as it is and nothing else is done.
            if (dITResultContactPoint == null)
            {
                return;
            }

            if (dITResultContactPoint != null)
            {
                // ActionValue and SetValue are cleaned the same way as process points, with
                // infinity becoming NaN in place.
                if (double.IsInfinity(dITResultContactPoint.ActionValue))
                {
                    dITResultContactPoint.ActionValue = double.NaN;
                }

                if (double.IsInfinity(dITResultContactPoint.SetValue))
                {
                    dITResultContactPoint.SetValue = double.NaN;
                }
            }
        }

        private DISwitchStatus SwitchSetActionType2DISwitchStatus(SwitchSetActionType switchSetActionType)
        {
            // OPEN maps to Open and CLOSE to Close; KEEP and any other value fall through to the
            // final return and yield Close.
            switch (switchSetActionType)
            {
                case SwitchSetActionType.OPEN:
                    return DISwitchStatus.Open;
                case SwitchSetActionType.CLOSE:
                    return DISwitchStatus.Close;
                case SwitchSetActionType.KEEP:

                    break;
            }
            return DISwitchStatus.Close;
        }

        private DISwitchStatus ReverseDISwitchStatus(DISwitchStatus diSwitchStatus)
        {
            // Close becomes Open; Open and any other value yield Close.
            switch (diSwitchStatus)
            {
                case DISwitchStatus.Open:
                    break;
                case DISwitchStatus.Close:
                    return DISwitchStatus.Open;
            }
            return DISwitchStatus.Close;
        }

        /// <summary>
        /// 从导入的DITResultInfoData中解析出传感器信息
        /// 通过设备编号检测并添加温度传感器到数据库
        /// </summary>
        /// <param name="resultInfo"></param>
        public static LabDevice GetSensorOfTemperatureWithSensorTask(DITResultInfo resultInfo, CalibrationRecord calibrationRecord)
        {
            // At least one input standard is required, and only the first one's SensorInfo string
            // is examined.
            if ((resultInfo != null) && resultInfo.InputStandards != null && resultInfo.InputStandards.Count() > 0)
            {
                //匹配温度传感器
                var tlStd = resultInfo.InputStandards[0];
                string tlsInfoStr = tlStd.SensorInfo;
                if (!string.IsNullOrEmpty(tlsInfoStr))
                {
                    TemperatureSensorInfoData tempInfo = null;
                    try
                    {
                        // The string must have at least seven comma-separated fields: type name,
                        // ID, name, serial number, smart flag ("1" means smart), Base64 payload
                        // and CRC16. Extra fields are ignored; fewer than seven leave tempInfo
                        // null, so the method returns null.
                        string[] sensorInfos = tlsInfoStr.Split(',');
                        if (sensorInfos.Length >= 7)
                        {
                            tempInfo = new TemperatureSensorInfoData();
                            tempInfo.TypeName = sensorInfos[0];
                            tempInfo.ID = sensorInfos[1];
                            tempInfo.Name = sensorInfos[2];
                            tempInfo.SerialNumber = sensorInfos[3];
                            if (sensorInfos[4] == "1")
                                tempInfo.IsSmart = true;
                            else
                                tempInfo.IsSmart = false;
                            // The decoded bytes go to the TCB_P deserializer. MeasureRange is
                            // built from the payload's TMin, TMax and unit only when
                            // deserialization returns an object.
                            byte[] data = Convert.FromBase64String(sensorInfos[5]);
                            tempInfo.Base64Data = Selbera.Comm.Devices.TCB_P.TemperatureSensorInfo.DeserializeTemperatureSensorInfo("TemperatureSensorInfo", data);
                            if (tempInfo.Base64Data != null)
                                tempInfo.MeasureRange = new Selbera.Domain.Thermology.TemperatureRange(tempInfo.Base64Data.TMin, tempInfo.Base64Data.TMax, Selbera.Domain.Unit.Parse(tempInfo.Base64Data.TemperatureUnitId));

                            tempInfo.CRC16 = sensorInfos[6];
                        }

                    }
                    catch
                    {
                        // Any exception while parsing, such as an invalid Base64 field or a
                        // deserializer failure, discards the partial data, and the sensor is
                        // treated as absent.
                        tempInfo = null;
                    }

                    // Both a parsed record and a decoded payload are needed, because
                    // ConvertSensorInfo reads Base64Data without checking it.
                    if (tempInfo != null && tempInfo.Base64Data != null)
                    {
                        //匹配或添加标准温度计
                        var tsInfo = ConvertSensorInfo(tempInfo);
                        if (tsInfo != null)
                        {
                            // An existing device is matched by device type TemperatureSensor and
                            // the serial number from the converted info.
                            var labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(
                                DeviceType.TemperatureSensor,
                                tsInfo.SerialNumber);
                            if (labDevice == null)
                            {
                                // When nothing matches, a new device is created entirely from the
                                // converted sensor info.
                                labDevice = LabDevice.CreateInstanceFromTemperatureSensorInfo(tsInfo);
                            }
                            else
                            {
                                //更新并保留grade
                                var grade = labDevice.TechnicalIndicatorManager.TechnicalIndicators.FirstOrDefault() as TTechnicalIndicatorBase;
                                // For an existing device, the first stored indicator's grade,
                                // correction list, uncertainty fields and decimal digits are
                                // copied onto the new indicator. Coefficients then come from the
                                // sensor while these other values are kept. This only happens when
                                // both indicators are TTechnicalIndicatorBase.
                                var newTI = tsInfo.TechnicalIndicator as TTechnicalIndicatorBase;
                                if (grade != null && newTI != null)
                                {
                                    newTI.Grade = grade.Grade;
                                    newTI.CorrectionList = grade.CorrectionList;
                                    newTI.Uncertainty = grade.Uncertainty;
                                    newTI.DecimalDigits = grade.DecimalDigits;
                                    newTI.TDecimalDigits = grade.TDecimalDigits;
                                    newTI.UncertaintyOfCertificate = grade.UncertaintyOfCertificate;
                                    newTI.KofUncertainty = grade.KofUncertainty;
                                }
                                // W100 is carried over only when both the old and the new
                                // indicator are SPRT indicators.
                                if (grade is SPRTTechnicalIndicator && newTI is SPRTTechnicalIndicator)
                                    ((newTI as SPRTTechnicalIndicator).W100) = ((grade as SPRTTechnicalIndicator).W100);
                                //清除之前的技术指标
                                labDevice.TechnicalIndicatorManager.TechnicalIndicators.Clear();
                                // The old indicators were cleared just before this call, so
                                // afterwards the device holds only what
                                // UpdateTemperatureSensorInfo adds from tsInfo.
                                labDevice.UpdateTemperatureSensorInfo(tsInfo);
                            }
                            // The device is saved whether it was created or updated, and the saved
                            // instance is returned.
                            LabDeviceDAO.Save(labDevice);
                            return labDevice;
                        }
                    }
                }
            }
            // Null results when there is no input standard, the sensor string is empty, parsing
            // fails, or ConvertSensorInfo rejects the payload.
            return null;
        }

        /// <summary>
        /// 转化Xmas的温度传感器->Cal2温度传感器
        /// </summary>
        /// <param name="xmasSensor"></param>
        /// <returns></returns>
        public static Cal2.Device.Base.TemperatureSensorInfo ConvertSensorInfo(TemperatureSensorInfoData xmasSensor)
        {
            // xmasSensor and its Base64Data must be non-null, since both are read without checks.
            // Channel, serial number and name come from the wrapper record, and the dates come
            // from the payload.
            Cal2.Device.Base.TemperatureSensorInfo tSInfo = new Cal2.Device.Base.TemperatureSensorInfo();

            var tsbdata = xmasSensor.Base64Data;
            tSInfo.ChannelName = xmasSensor.ChannelName;
            tSInfo.CalDate = tsbdata.CalibrateDate;
            tSInfo.DueDate = tsbdata.NextCalDate;
            tSInfo.SerialNumber = xmasSensor.SerialNumber;
            tSInfo.Name = xmasSensor.Name;
            Guid sensorID;
            // Id is set only when the ID text parses as a GUID, and is stored in "N" form. For
            // example, "0f8fad5b-d9cb-469f-a165-70867728950e" becomes
            // "0f8fad5bd9cb469fa16570867728950e"; otherwise Id is left unset.
            if (Guid.TryParse(xmasSensor.ID, out sensorID))
            {
                tSInfo.Id = sensorID.ToString("N");
            }

            if (tsbdata is TCSStandardSensor)
            {
                var tcData = (tsbdata as TCSStandardSensor);
                Cal2.MetrologyBase.Temperatures.STCTechnicalIndicator tc = new Cal2.MetrologyBase.Temperatures.STCTechnicalIndicator();
                // A payload whose ParamType is Unknow cannot be converted, so null is returned.
                if (tcData.ParamType == StandardTCType.Unknow)
                    return null;
                try
                {
                    // Parameters are read by position: the first goes to Zinc, the second to
                    // Aluminum when ParamType is Alu and to Antimony otherwise (the other becomes
                    // 0), and the third to Copper. With fewer than three parameters the indexer
                    // throws, and the catch returns null.
                    var values = tcData.SensorParameter.ToList();
                    tc.Zinc = values[0].Value;
                    tc.Aluminum = tcData.ParamType == StandardTCType.Alu ? values[1].Value : 0;
                    tc.Antimony = tcData.ParamType == StandardTCType.Alu ? 0 : values[1].Value;
                    tc.Copper = values[2].Value;
                }
                catch
                {
                    return null;
                }
                // The indicator's range is rebuilt from the payload's TMin, TMax and parsed unit
                // ID.
                tc.Range = new TemperatureRange(tsbdata.TMin, tsbdata.TMax, Selbera.Domain.Unit.Parse(tsbdata.TemperatureUnitId));

                // InterfaceID stores the interface type's simple name as text, here
                // "ISThermocouple".
                tc.InterfaceID = typeof(ISThermocouple).Name;
                tSInfo.TechnicalIndicator = tc;
                // IsSmartSensor comes from the payload's IsReadOnly, not from the "1" flag parsed
                // from the comma-separated string. The name is then replaced by the payload's own
                // Name.
                tSInfo.TechnicalIndicator.IsSmartSensor = tsbdata.IsReadOnly;
                tSInfo.Name = tcData.Name;
                return tSInfo;
            }
            else if (tsbdata is TCBStandardSensor)
            {
                var tcData = (tsbdata as TCBStandardSensor);
                Cal2.MetrologyBase.Temperatures.BTCTechnicalIndicator tc = new Cal2.MetrologyBase.Temperatures.BTCTechnicalIndicator();
                try
                {
                    // The five parameters map in order to C1100 through C1500; fewer than five
                    // make the indexer throw and the method return null.
                    var values = tcData.SensorParameter.ToList();
                    tc.C1100 = values[0].Value;
                    tc.C1200 = values[1].Value;
                    tc.C1300 = values[2].Value;
                    tc.C1400 = values[3].Value;
                    tc.C1500 = values[4].Value;
                }
                catch
                {
                    return null;
                }
                tc.Range = new TemperatureRange(tsbdata.TMin, tsbdata.TMax, Selbera.Domain.Unit.Parse(tsbdata.TemperatureUnitId));

                // Range, interface name, smart flag and name are filled the same way as in the
                // thermocouple branch above.
                tc.InterfaceID = typeof(IBThermocouple).Name;
                tSInfo.TechnicalIndicator = tc;
                tSInfo.TechnicalIndicator.IsSmartSensor = tsbdata.IsReadOnly;
                tSInfo.Name = tcData.Name;
                return tSInfo;
            }
            else if (tsbdata is SPRTSensor)
            {
                var sprtData = (tsbdata as SPRTSensor);
                Cal2.MetrologyBase.Temperatures.SPRTTechnicalIndicator sprt = new Cal2.MetrologyBase.Temperatures.SPRTTechnicalIndicator();
                try
                {
                    // SPRT coefficients are copied field by field from the payload into the Cal2
                    // SPRT indicator.
                    sprt.a = sprtData.a;
                    sprt.a4 = sprtData.a4;
                    sprt.b = sprtData.b;
                    sprt.b4 = sprtData.b4;
                    sprt.c = sprtData.c;
                    sprt.d = sprtData.d;
                    sprt.Rtp = sprtData.Rtp;
                    sprt.W660_323 = sprtData.W660_323;
                    // The range types are converted through their integer values, so the numeric
                    // values of the two enum pairs must line up.
                    sprt.LRType = (Cal2.MetrologyBase.Temperatures.Conversions.SPRT_LR_Type)(int)sprtData.LRType;
                    sprt.HRType = (Cal2.MetrologyBase.Temperatures.Conversions.SPRT_HR_Type)(int)sprtData.HRType;
                }
                catch
                {
                    return null;
                }
                sprt.Range = new TemperatureRange(tsbdata.TMin, tsbdata.TMax, Selbera.Domain.Unit.Parse(tsbdata.TemperatureUnitId));

                // The SPRT indicator is tagged with the platinum resistance interface name and
                // finished like the other branches.
                sprt.InterfaceID = typeof(IPlatinumThermalResistance).Name;
                tSInfo.TechnicalIndicator = sprt;
                tSInfo.TechnicalIndicator.IsSmartSensor = tsbdata.IsReadOnly;
                tSInfo.Name = sprtData.Name;
                return tSInfo;
            }
            else if (tsbdata is RTDCVDSensor)
            {
                var data = (tsbdata as RTDCVDSensor);
                Cal2.MetrologyBase.TechnicalIndicator.RTDTechnicalIndicator tc = new Cal2.MetrologyBase.TechnicalIndicator.RTDTechnicalIndicator();
                try
                {
                    // A CVD sensor supplies R0 and the A, B and C coefficients, which map to R0,
                    // a, b and c.
                    tc.R0 = data.R0;
                    tc.a = data.A;
                    tc.b = data.B;
                    tc.c = data.C;
                }
                catch
                {
                    return null;
                }
                tc.Range = new TemperatureRange(tsbdata.TMin, tsbdata.TMax, Selbera.Domain.Unit.Parse(tsbdata.TemperatureUnitId));

                tc.InterfaceID = typeof(ICVDSensor).Name;
                tSInfo.TechnicalIndicator = tc;
                tSInfo.TechnicalIndicator.IsSmartSensor = tsbdata.IsReadOnly;
                tSInfo.Name = data.Name;
                return tSInfo;
            }

            // Any other payload type yields null, and the caller's null check then skips the
            // device lookup and save.
            return null;
        }


    }
}
