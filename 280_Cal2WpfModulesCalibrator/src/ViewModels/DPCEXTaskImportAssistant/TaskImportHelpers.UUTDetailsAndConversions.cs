/*
 * Builds the calibration-target info for three kinds of flow meter from a scanned import task, and
 * turns the task's numeric codes into domain enum values. Each Initialize_ method first sets the
 * target's type and classification and then passes the object through Initialize_UUTBaseInfo. It
 * then copies accuracy, resolution, ranges and units from the task, and picks list items by
 * case-insensitive text match. GetUUTDetailInfo and PhaseUUTCustomer read the database through a
 * short-lived Cal2Context to reuse a matching earlier target and customer. Common_Calculate runs
 * the as-found and as-left calculations and keeps a test result on the record.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.Util;
using System;
using System.Data.Entity;
using System.Linq;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase.Configuration;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    public partial class TaskImportHelpers: DPCEXTaskImportViewModel
    {
        /// <summary>
        /// One static lock object, shared by every instance of this class.
        /// </summary>
        private static readonly object Lock = new object();

        #region 参数设置
        /// <summary>
        /// 瞬时流量计
        /// </summary>
        /// <param name="scanedTask"></param>
        /// <param name="uutInfo"></param>
        /// <param name="tempUUT"></param>
        /// <returns></returns>
        private FLOWInstantaneousFlowmetersGaugeInfo Initialize_FlowInstantUUT(ScanedTask scanedTask, ref FLOWInstantaneousFlowmetersGaugeInfo uutInfo, ref Cal2.DomainModel.UUT tempUUT)
        {
            // Type and classification are set before the base-info step, so that step already sees
            // the flow-meter type on the object.
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(320020);
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(420);
            // The base-info step returns a UUTBaseInfo, and the as cast restores the derived type.
            // Because the parameter is ref, the caller's variable also ends up holding this
            // returned object.
            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as FLOWInstantaneousFlowmetersGaugeInfo;
            // This is assigned after the base-info step, so the global default service condition
            // is the value the object keeps, whatever that step set.
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            // Only the first error entry is read, so Errors must hold at least one item. Its
            // tolerance is rounded to its own Decimals: 0.2500001 with Decimals 2 gives 0.25.
            // Math.Round uses banker's rounding here by default.
            double tolerance = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);
            uutInfo.FullScaleAccuracy = tolerance;
            // Resolution is one step in the last shown digit, 10 to the power minus Decimals: 3
            // decimals gives 0.001, and 0 decimals gives 1.
            uutInfo.Resolution = 1 / Math.Pow(10, scanedTask.FlowInstrument.Decimals);//分辨率

            uutInfo.InputDownValue = scanedTask.Instrument.inputRange.lRV;
            uutInfo.InputUpValue = scanedTask.Instrument.inputRange.uRV;

            uutInfo.OutputDownValue = scanedTask.Instrument.outputRange.lRV;
            uutInfo.OutputUpValue = scanedTask.Instrument.outputRange.uRV;

            // The unit text is parsed and reduced to its symbol, so that different spellings of
            // one unit compare as the same string.
            String inputUnit = Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;
            var electricSignalS = ElectricSignalUnit.GetInstantaneousPressureFlowmetersSignalType();
            // The input is an electric signal. It matches an entry when either Name or DisplayName
            // equals the symbol, ignoring case. If no entry matches, FirstOrDefault leaves the
            // selection null.
            uutInfo.InputSeletedItem = electricSignalS.FirstOrDefault(t => t.Name.ToUpper().Equals(inputUnit.ToUpper()) || t.DisplayName.ToUpper().Equals(inputUnit.ToUpper()));

            String outputUnit = Unit.Parse(scanedTask.Instrument.outputRange.Unit).Symbol;
            var unitS = FlowMeterSignalType.GetFlowInstantaneousOutputSignalList();
            // The output side uses the flow-signal list and compares against Display or Symbol
            // instead of Name or DisplayName. With no match, the selection is null.
            uutInfo.OutputSeletedItem = unitS.FirstOrDefault(t => t.Display.ToUpper().Equals(outputUnit.ToUpper()) || t.Symbol.ToUpper().Equals(outputUnit.ToUpper()));

            // The task's transformation code is cast to uint and mapped to a transfer function.
            // Any code other than 0, 1 or 2 gives Linear.
            uutInfo.TransferFunctionSeletedItem = ConvertTransferFunction((uint)scanedTask.Instrument.Transformation);

            return uutInfo;
        }

        /// <summary>
        /// 流量总量计设置参数
        /// </summary>
        /// <param name="scanedTask"></param>
        /// <param name="uutInfo"></param>
        /// <returns></returns>
        private FLOWVolumeTotalizersGaugeInfo Initialize_FlowVTUUT(ScanedTask scanedTask, ref FLOWVolumeTotalizersGaugeInfo uutInfo, ref Cal2.DomainModel.UUT tempUUT)
        {
            // Same order as the instantaneous meter: type and classification first, then the
            // base-info step, then the default service condition overrides.
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(320030);
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(420);
            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as FLOWVolumeTotalizersGaugeInfo;
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // Reads the tolerance from the first error entry, rounded to that entry's decimals, as
            // the other flow meters do.
            double tolerance = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);
            uutInfo.FullScaleAccuracy = tolerance;
            uutInfo.Resolution = 1 / Math.Pow(10, scanedTask.FlowInstrument.Decimals);//分辨率
            // Pulse frequency, total flow, K parameter and amplitude are each rounded to 7
            // decimals, which removes floating-point noise from the import. For example,
            // 12.000000049 becomes 12.0.
            uutInfo.PulseFrequency = Math.Round(scanedTask.FlowInstrument.Frequency, 7);//脉冲频率
            uutInfo.TotalFlow = Math.Round(scanedTask.FlowInstrument.totalFlow, 7);//累积流量
            uutInfo.KParam = Math.Round(scanedTask.FlowInstrument.kParameter, 7);//K参数
            uutInfo.Amplitude = Math.Round(scanedTask.FlowInstrument.Amplitude, 7);

            //单位
            String unitName = scanedTask.FlowInstrument.totalFlowUnitName;
            // This meter takes no ranges or signal lists. Its output unit comes from the task's
            // total-flow unit name, matched to the Name of an item in the fixed list, ignoring
            // case. With no match, the selection is null.
            uutInfo.OutputSeletedItem = ItemClass.FLOW_VOLUME_TOTALIZERS_OUTPUT_ITEM.Where(t => t.Name.ToLower() == unitName.ToLower()).FirstOrDefault();

            return uutInfo;
        }

        /// <summary>
        /// 转速流量计设置参数
        /// </summary>
        /// <param name="scanedTask"></param>
        /// <param name="uutInfo"></param>
        /// <returns></returns>
        private FLOWTachometersVortexMetersGaugeInfo Initialize_FlowTVUUT(ScanedTask scanedTask, ref FLOWTachometersVortexMetersGaugeInfo uutInfo, ref Cal2.DomainModel.UUT tempUUT)
        {
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(320040);
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(420);
            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as FLOWTachometersVortexMetersGaugeInfo;
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // Tolerance again comes from the first error entry, rounded to that entry's own
            // decimals.
            double tolerance = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);
            uutInfo.FullScaleAccuracy = tolerance;
            // Unlike the other two meters, resolution here uses the input range's Decimals and not
            // the flow instrument's. Decimals 2 gives 0.01.
            uutInfo.Resolution = 1 / Math.Pow(10, scanedTask.Instrument.inputRange.Decimals);//分辨率

            uutInfo.InputDownValue = scanedTask.Instrument.inputRange.lRV;
            uutInfo.InputUpValue = scanedTask.Instrument.inputRange.uRV;

            uutInfo.OutputDownValue = scanedTask.Instrument.outputRange.lRV;
            uutInfo.OutputUpValue = scanedTask.Instrument.outputRange.uRV;

            String inputUnit = Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;
            var unitS = FlowMeterSignalType.GetFlowInstantaneousOutputSignalList();
            // The directions are the reverse of the instantaneous meter. Here the input is matched
            // in the flow-signal list (Display or Symbol), and the output in the tachometer
            // electric-signal list (Name or DisplayName).
            uutInfo.InputSeletedItem = unitS.FirstOrDefault(t => t.Display.ToUpper().Equals(inputUnit.ToUpper()) || t.Symbol.ToUpper().Equals(inputUnit.ToUpper()));

            String outputUnit = Unit.Parse(scanedTask.Instrument.outputRange.Unit).Symbol;
            var electricSignalS = ElectricSignalUnit.GetTachometersFlowmetersSignalType();
            uutInfo.OutputSeletedItem = electricSignalS.FirstOrDefault(t => t.Name.ToUpper().Equals(outputUnit.ToUpper()) || t.DisplayName.ToUpper().Equals(outputUnit.ToUpper()));

            uutInfo.TransferFunctionSeletedItem = ConvertTransferFunction((uint)scanedTask.Instrument.Transformation);

            return uutInfo;
        }
        /// <summary>
        /// 被检客户 无客户新增
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <param name="cusName"></param>
        private void PhaseUUTCustomer(UUTBaseInfo uutInfo,string cusName)
        {
            // An empty name leaves CustomerObject as it was. Any other name is looked up by exact
            // match among customers not flagged as deleted.
            if(cusName!=string.Empty)
            {
                // The context is opened without the flag used elsewhere in this file and is
                // disposed at the end of the block. Only the entity it returned is kept on
                // uutInfo.
                using (Cal2Context cal2Context = Cal2Context.CreateInstance(false))
                { 
                    uutInfo.CustomerObject = cal2Context.Customers.FirstOrDefault(t => t.IsDelete != true && t.Name == cusName) ;
                    if (uutInfo.CustomerObject == null)
                    {
                        // With no stored customer of that name, a new Customer is built in memory
                        // with only its Name set. It is not added to the context here.
                        uutInfo.CustomerObject = new Cal2.DomainModel.Customer()
                        {
                            Name = cusName,                                                                                                                   
                        };                        
                    }
                   
                }
            }
        }

        /// <summary>
        /// 设置参数前，查找该被检件是否存在，存在则读取以前的参数
        /// </summary>
        /// <param name="taskName"></param>
        /// <param name="UUTInfo"></param>
        /// <returns></returns>
        private UUTBaseInfo GetUUTDetailInfo(string taskName, ref UUTBaseInfo UUTInfo, ref Cal2.DomainModel.UUT tempUUT)
        {
            // TaskNameChoose decides which identifying field the task name fills and which field
            // is searched. ConsignationNo, SampleNo, ReserveNoOne, ReserveNoTwo and DUTNo are
            // compared in that order against their setting IDs, and factory number is the
            // fallback. An empty task name skips everything and returns UUTInfo unchanged.
            if(taskName != String.Empty)
            {
                using (Cal2.DataAccess.Cal2Context c = Cal2.DataAccess.Cal2Context.CreateInstance(false))
                { 
                    // The previously stored target is the one matching this field: not deleted, of
                    // the same UUT type, with the newest UpdateDate first. Its other identifiers,
                    // model, manufacturer, date and customer name are copied onto UUTInfo, and it
                    // is returned through tempUUT.
                    if(TaskNameChoose == GlobalParam.Instance.ConsignationNoSetting.ID)
                    {
                        UUTInfo.ConsignationNo = taskName;
                        // The type ID is copied to a local because a lambda cannot use a ref
                        // parameter such as UUTInfo. This also means UUTType must be set before
                        // this method is called.
                        int uutID = UUTInfo.UUTType.UUTTypeID;
                        // Load fills the context's Local collection. The context is new, so Local
                        // holds only this query's results, and Local[0] is taken as the match.
                        // Include brings in Customer so its name can be read after the query.
                        c.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true&&t.UUTTypeID==uutID&&t.ConsignationNo== taskName).OrderByDescending(t => t.UpdateDate).Load();
                        if (c.UUTs.Local.Count>0)
                        {
                            var uut = c.UUTs.Local[0];
                            // Every field except the one just searched on is overwritten from the
                            // stored target. ManufactureDate and Customer are copied only when
                            // present, so a missing value leaves the current one untouched.
                            UUTInfo.FactoryNo = uut.FactoryNo;
                            UUTInfo.SampleNo = uut.SampleNo;
                            UUTInfo.Manufacturer = uut.ManufacturerName;
                            UUTInfo.DUTNo = uut.DUTNo;
                            UUTInfo.ReserveNoOne = uut.ReserveNoOne;
                            UUTInfo.ReserveNoTwo = uut.ReserveNoTwo;
                            UUTInfo.Model = uut.Model;
                            UUTInfo.UUTID = uut.UUTID;
                            if (uut.ManufactureDate.HasValue)
                                UUTInfo.ManufactureDate = uut.ManufactureDate.Value;
                            if (uut.Customer != null)
                                UUTInfo.Customer = uut.Customer.Name;
                            // tempUUT is handed back so that later steps, such as SetCalInterval,
                            // can read the stored target's own settings.
                            tempUUT = uut;
                        }
                    }
                    else if(TaskNameChoose == GlobalParam.Instance.SampleNoSetting.ID)
                    {
                        UUTInfo.SampleNo = taskName;
                        int uutID = UUTInfo.UUTType.UUTTypeID;
                        // The same query pattern, searching on SampleNo. SampleNo itself is not
                        // copied back because it already equals the task name.
                        c.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.UUTTypeID == uutID && t.SampleNo == taskName).OrderByDescending(t => t.UpdateDate).Load();
                        if (c.UUTs.Local.Count>0)
                        {
                            var uut = c.UUTs.Local[0];
                            UUTInfo.FactoryNo = uut.FactoryNo;
                            UUTInfo.Manufacturer = uut.ManufacturerName;
                            UUTInfo.ConsignationNo = uut.ConsignationNo;
                            UUTInfo.DUTNo = uut.DUTNo;
                            UUTInfo.ReserveNoOne = uut.ReserveNoOne;
                            UUTInfo.ReserveNoTwo = uut.ReserveNoTwo;
                            UUTInfo.Model = uut.Model;
                            UUTInfo.UUTID = uut.UUTID;
                            if (uut.ManufactureDate.HasValue)
                                UUTInfo.ManufactureDate = uut.ManufactureDate.Value;
                            if (uut.Customer != null)
                                UUTInfo.Customer = uut.Customer.Name;
                            tempUUT = uut;
                        }
                    }             
                    else if(TaskNameChoose == GlobalParam.Instance.ReserveNoOneSetting.ID)
                    {
                        UUTInfo.ReserveNoOne = taskName;
                        int uutID = UUTInfo.UUTType.UUTTypeID;
                        // Searches on ReserveNoOne; that field is not copied back.
                        c.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.UUTTypeID == uutID && t.ReserveNoOne == taskName).OrderByDescending(t => t.UpdateDate).Load();
                        if (c.UUTs.Local.Count>0)
                        {
                            var uut = c.UUTs.Local[0];
                            UUTInfo.FactoryNo = uut.FactoryNo;
                            UUTInfo.SampleNo = uut.SampleNo;
                            UUTInfo.Manufacturer = uut.ManufacturerName;
                            UUTInfo.ConsignationNo = uut.ConsignationNo;
                            UUTInfo.DUTNo = uut.DUTNo;
                            UUTInfo.ReserveNoTwo = uut.ReserveNoTwo;
                            UUTInfo.Model = uut.Model;
                            UUTInfo.UUTID = uut.UUTID;
                            if (uut.ManufactureDate.HasValue)
                                UUTInfo.ManufactureDate = uut.ManufactureDate.Value;
                            if (uut.Customer != null)
                                UUTInfo.Customer = uut.Customer.Name;
                            tempUUT = uut;
                        }
                    }
                    else if(TaskNameChoose == GlobalParam.Instance.ReserveNoTwoSetting.ID)
                    {
                        UUTInfo.ReserveNoTwo = taskName;
                        int uutID = UUTInfo.UUTType.UUTTypeID;
                        // Searches on ReserveNoTwo; that field is not copied back.
                        c.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.UUTTypeID == uutID && t.ReserveNoTwo == taskName).OrderByDescending(t => t.UpdateDate).Load();
                        if (c.UUTs.Local.Count > 0)
                        {
                            var uut = c.UUTs.Local[0];
                            UUTInfo.FactoryNo = uut.FactoryNo;
                            UUTInfo.SampleNo = uut.SampleNo;
                            UUTInfo.Manufacturer = uut.ManufacturerName;
                            UUTInfo.ConsignationNo = uut.ConsignationNo;
                            UUTInfo.DUTNo = uut.DUTNo;
                            UUTInfo.ReserveNoOne = uut.ReserveNoOne;
                            UUTInfo.Model = uut.Model;
                            UUTInfo.UUTID = uut.UUTID;
                            if (uut.ManufactureDate.HasValue)
                                UUTInfo.ManufactureDate = uut.ManufactureDate.Value;
                            if (uut.Customer != null)
                                UUTInfo.Customer = uut.Customer.Name;
                            tempUUT = uut;
                        }
                    }
                    else if(TaskNameChoose == GlobalParam.Instance.DUTNoSetting.ID)
                    {
                        UUTInfo.DUTNo = taskName;
                        int uutID = UUTInfo.UUTType.UUTTypeID;
                        // Searches on DUTNo; that field is not copied back.
                        c.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.UUTTypeID == uutID && t.DUTNo == taskName).OrderByDescending(t => t.UpdateDate).Load();
                        if (c.UUTs.Local.Count > 0)
                        {
                            var uut = c.UUTs.Local[0];
                            UUTInfo.FactoryNo = uut.FactoryNo;
                            UUTInfo.SampleNo = uut.SampleNo;
                            UUTInfo.Manufacturer = uut.ManufacturerName;
                            UUTInfo.ConsignationNo = uut.ConsignationNo;
                            UUTInfo.ReserveNoOne = uut.ReserveNoOne;
                            UUTInfo.ReserveNoTwo = uut.ReserveNoTwo;
                            UUTInfo.Model = uut.Model;
                            UUTInfo.UUTID = uut.UUTID;
                            if (uut.ManufactureDate.HasValue)
                                UUTInfo.ManufactureDate = uut.ManufactureDate.Value;
                            if (uut.Customer != null)
                                UUTInfo.Customer = uut.Customer.Name;
                            tempUUT = uut;
                        }
                    }
                    else
                    {
                        UUTInfo.FactoryNo = taskName;
                        // The factory number goes into a local for the same reason as uutID: the
                        // query lambda cannot read the ref parameter.
                        var factoryNo = UUTInfo.FactoryNo;
                        int uutID = UUTInfo.UUTType.UUTTypeID;
                        c.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.UUTTypeID == uutID && t.FactoryNo == factoryNo).OrderByDescending(t => t.UpdateDate).Load();
                        if (c.UUTs.Local.Count>0)
                        {
                            var uut = c.UUTs.Local[0];
                            UUTInfo.SampleNo = uut.SampleNo;
                            UUTInfo.Manufacturer = uut.ManufacturerName;
                            UUTInfo.ConsignationNo = uut.ConsignationNo;
                            UUTInfo.DUTNo = uut.DUTNo;
                            UUTInfo.ReserveNoOne = uut.ReserveNoOne;
                            UUTInfo.ReserveNoTwo = uut.ReserveNoTwo;
                            UUTInfo.Model = uut.Model;
                            UUTInfo.UUTID = uut.UUTID;
                            if (uut.ManufactureDate.HasValue)
                                UUTInfo.ManufactureDate = uut.ManufactureDate.Value;
                            if (uut.Customer != null)
                                UUTInfo.Customer = uut.Customer.Name;
                            tempUUT = uut;
                        }
                    }
                }
            }
            return UUTInfo;
        }

        #endregion

        #region 数值转换

        /// <summary>
        /// 传输函数转换
        /// </summary>
        /// <param name="transformation"></param>
        /// <returns></returns>
        private TransferFunction ConvertTransferFunction(uint transformation)
        {
            // Linear is the starting value, so any code outside 0–2 leaves it unchanged. A
            // negative int cast to uint becomes a large value and also falls here.
            TransferFunction function = TransferFunction.Linear;
            switch (transformation)
            {
                case 0:
                function = TransferFunction.Linear;
                break;
                case 1:
                function = TransferFunction.SquareRoot;
                break;
                case 2:
                function = TransferFunction.Square;
                break;
            }
            return function;
        }

        /// <summary>
        /// RTD线制
        /// </summary>
        /// <param name="wireType"></param>
        /// <returns></returns>
        private RTDWireType ConvertRTDWireType(uint wireType)
        {
            // Codes 2, 3 and 4 give that many wires. Any other code, including 0, gives Wire4.
            switch (wireType)
            {
                case 2:
                    return RTDWireType.Wire2;
                case 3:
                    return RTDWireType.Wire3;
                case 4:
                    return RTDWireType.Wire4;
                default:
                    return RTDWireType.Wire4;
            }
        }

        /// <summary>
        /// 被检压力类型
        /// </summary>
        /// <param name="pressType"></param>
        /// <returns></returns>
        private PressureSensorType SetUUTPressureSensorType(uint pressType)
        {
            // Codes 0, 1 and 2 map to G, A and D. Any other code gives Unknow, which is kept as
            // written.
            switch (pressType)
            {
                case 0:
                    return PressureSensorType.G;
                case 1:
                    return PressureSensorType.A;
                case 2:
                    return PressureSensorType.D;
                default:
                    return PressureSensorType.Unknow;
            }
        }

        /// <summary>
        /// 有被检件则读取周期，没有则读取默认
        /// </summary>
        /// <param name="calibrationRecord"></param>
        /// <param name="tempUUT"></param>
        private void SetCalInterval(CalibrationRecord calibrationRecord,Cal2.DomainModel.UUT tempUUT)
        {
            // The list of interval date types is filled on every call, whichever source gives the
            // interval.
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The stored target's interval is used only when the target exists and has both a
            // value and a date type. If either is null, the default period is used, so the record
            // never takes half of its interval from each source.
            if (tempUUT != null && tempUUT.CalInterval != null && tempUUT.CalIntervalDateType != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = (int?)tempUUT.CalInterval;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = (int?)tempUUT.CalIntervalDateType;
            }
            else
            {
                // The default period is found from calibrationRecord.UUTInfo, which must already
                // be filled. If no period is found, the interval value and type stay as they were.
                var period = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                if (period != null)
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = period.Value;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = period.DateType.ID;
                }
            }
         
        }

        /// <summary>
        /// 单位转换,不存在则返回原单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        private Unit UnitConversion(Unit unit)
        {
            // Looks the unit up in UnitCorrespondence, which depends on how Unit compares as a
            // key. A unit with no entry is returned unchanged.
            if (UnitCorrespondence.ContainsKey(unit))
            {
                return UnitCorrespondence[unit];
            }
            else
            {
                return unit;
            }
        }
        #endregion
        /// <summary>
        /// 计算,对导入的数据进行校准，以此作为销售报告书的数据来源
        /// </summary>
        private void Common_Calculate(ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            // The two result-info arguments are only checked for null here and are not read. A
            // non-null one means that phase's data object on the record gets calculated.
            bool flag1 = asFoundResultInfo != null;
            if (flag1)
            {
                // The record's current UUTInfo is attached before AssignmentData and Calculate, so
                // both run against the same target info as the record.
                calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                calibrationRecord.AsFoundData.AssignmentData();
                calibrationRecord.AsFoundData.Calculate();
                calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
            }

            bool flag2 = asLeftResultInfo != null;
            if (flag2)
            {
                // As-left runs after as-found. When both are present, the as-left TestResult
                // replaces the as-found one as the record's calibration result.
                calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                calibrationRecord.AsLeftData.AssignmentData();
                calibrationRecord.AsLeftData.Calculate();
                calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
            }
        }
    }
}
