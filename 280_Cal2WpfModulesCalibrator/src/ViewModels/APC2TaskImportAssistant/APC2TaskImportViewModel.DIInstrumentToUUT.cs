/*
 * Turns one instrument record from the device database into a calibrator UUT, either by refreshing
 * a UUT that already exists or by building a new one. DIInstrumentToUUT first looks the instrument
 * up through a Cal2Context by its GUID. If that fails and the global setting allows it, the method
 * falls back to a serial-number match. It then copies identity, customer, signal ranges, transfer
 * function and tolerance onto the UUT, and for the categories that have one it builds a
 * calibration profile and binary-serializes it into CalProfileData. It ends with the calibration
 * interval and serial numbers. Settings in GlobalParam steer several of these choices, and any
 * exception is logged and turns the result into null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using Selbera.Comm.Devices.DPC2;
using System.Data.Entity;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.Util;
using Selbera.Comm.Devices.APC2;
using Cal2.DomainModel.Calibration;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase.Localization;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class APC2TaskImportViewModel : TaskImportBaseViewModel
    {
        #region methods

        #region save to database
        /// <summary>
        /// 从装置数据库中的被检设备数据转换成UUT对象
        /// </summary>
        private UUT DIInstrumentToUUT(DIInstrument dIInstrument, out bool isNew)
        {
            // uut and isNew are set before anything can throw. Because isNew becomes true as soon
            // as a new UUT is created, the catch at the end can return null with isNew already
            // true. Callers should check the result for null before relying on isNew.
            UUT uut = null;
            isNew = false;
            try
            {
                // The context is disposed when this block ends. No SaveChanges is called on it
                // here, so the UUT is returned filled in but not stored through this context.
                using (Cal2Context context = Cal2Context.CreateInstance(false))
                {
                    // Two keys are tried: the instrument ID as a plain string, and the ACal GUID
                    // derived from it. A new UUT below is stored under the ACal form, so a later
                    // import of the same instrument matches through the second key.
                    var atcDeviceGUID = dIInstrument.ID.ToString();
                    var atcDeviceIDStr = APC2DataBase.GetACalGUID(dIInstrument.ID);
                    // The UUT type of the instrument category is needed only by the serial-number
                    // fallback, which limits candidates to that type.
                    var simpleUUTTypem = this.GetACalUUTType(dIInstrument.Category);
                    var uutTypeID = simpleUUTTypem.UUTTypeID;
                    //按任务导入被检设备通过GUID（PK）来判断被检设备是否已经存在。而不是判断业务ID。
                    uut = context.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).
                        Where(t => t.IsDelete != true && (t.UUTID.Equals(atcDeviceGUID) || t.UUTID.Equals(atcDeviceIDStr))).FirstOrDefault();
                    // This fallback runs only when the GUID lookup found nothing,
                    // IsUpdateTaskNotMap is on, and SN is not blank. The SN is then compared with
                    // whichever UUT column the task-number setting names.
                    if (GlobalParam.Instance.IsUpdateTaskNotMap && uut == null && !string.IsNullOrWhiteSpace(dIInstrument.SN))
                    {
                        // Unlike the GUID query, this one eagerly includes only Customer, not
                        // UUTCategory. It keeps only non-deleted UUTs of the instrument's own
                        // type.
                        var queryUUT = context.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.UUTTypeID == uutTypeID);
                        // The setting ID picks the column that must equal the SN. No10 compares
                        // ConsignationNo, No30 SampleNo, No40 ReserveNoOne and No50 ReserveNoTwo.
                        // Any other ID compares FactoryNo, so with no special setting the SN is
                        // treated as the factory number.
                        switch (GlobalParam.Instance.SelectedTaskNameNoSetting.ID)
                        {
                            case (int)Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant.TaskNameNo.No10:
                                queryUUT = queryUUT.Where(t => t.ConsignationNo == dIInstrument.SN);
                                break;
                            case (int)Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant.TaskNameNo.No30:
                                queryUUT = queryUUT.Where(t => t.SampleNo == dIInstrument.SN);
                                break;
                            case (int)Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant.TaskNameNo.No40:
                                queryUUT = queryUUT.Where(t => t.ReserveNoOne == dIInstrument.SN);
                                break;
                            case (int)Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant.TaskNameNo.No50:
                                queryUUT = queryUUT.Where(t => t.ReserveNoTwo == dIInstrument.SN);
                                break;
                            default:
                                queryUUT = queryUUT.Where(t => t.FactoryNo == dIInstrument.SN);
                                break;
                        }
                        // Several UUTs can carry the same number; the most recently updated one
                        // wins. Equal UpdateDate values leave the pick to the database's row
                        // order.
                        uut = queryUUT.OrderByDescending(t => t.UpdateDate).FirstOrDefault();
                    }
                    #region create new uut
                    // Reached when neither lookup matched. The new UUT takes the ACal GUID as
                    // UUTID and is fixed to the pressure-instrument class with periodic
                    // calibration on. Its type comes from a second GetACalUUTType call on the same
                    // category.
                    if (uut == null)
                    {
                        isNew = true;
                        uut = new UUT()
                        {
                            UUTClassID = UUTClassificationConstant.PRESSURE_INSTRUMENTS,
                            CurrentUUTType = GetACalUUTType(dIInstrument.Category),
                            IsCycleCal = true,
                            UUTID = atcDeviceIDStr,
                        };
                    }
                    #endregion
                    // From here on, fields are overwritten from the instrument for new and matched
                    // UUTs alike. Values edited in the calibrator on a matched UUT are replaced by
                    // the imported ones. CreateDate, too, comes from the instrument even when the
                    // UUT already existed.
                    uut.Name = dIInstrument.Name;
                    uut.FactoryNo = dIInstrument.SN;
                    // An empty or null Owner leaves CustomerText and Customer as they were.
                    // Otherwise the customer is matched by exact name. When no row has that name,
                    // a new Customer object with that name is attached instead.
                    if (!String.IsNullOrEmpty(dIInstrument.Owner))
                    {
                        uut.CustomerText = dIInstrument.Owner;
                        uut.Customer = context.Customers.FirstOrDefault(t => t.Name == dIInstrument.Owner);
                        if (uut.Customer == null)
                        {
                            uut.Customer = new Customer();
                            uut.Customer.Name = dIInstrument.Owner;
                        }
                    }
                    uut.CreateDate = dIInstrument.CreateTime;
                    // Once stored, this current timestamp also makes the UUT the newest candidate
                    // for the serial-number fallback on a later import.
                    uut.UpdateDate = DateTime.Now;
                    uut.InstallLocation = dIInstrument.Location;
                    uut.Operator = GlobalParam.Instance.LoginUserName;
                    uut.Remark = dIInstrument.Note;
                    // The work medium is always set to the localized air string, replacing
                    // whatever a matched UUT had.
                    uut.WorkMedium = LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_AIR");
                    // The instrument must be a DIPressureInstrument. For any other type the
                    // as-cast yields null, reading PType throws, and the method returns null
                    // through the catch.
                    uut.PressureSensorType = SetUUTPressureSensorType((dIInstrument as DIPressureInstrument).PType);
                    uut.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                    uut.Model = dIInstrument.Model;
                    // Linear stays Linear, Quadratic becomes Square and Cubic becomes SquareRoot.
                    // Any other function type is stored as Linear.
                    switch (dIInstrument.XferFunction.FunType)
                    {
                        case XferFunType.Linear:
                            uut.TransferFunctionObject = TransferFunction.Linear;
                            break;
                        case XferFunType.Quadratic:
                            uut.TransferFunctionObject = TransferFunction.Square;
                            break;
                        case XferFunType.Cubic:
                            uut.TransferFunctionObject = TransferFunction.SquareRoot;
                            break;
                        default:
                            uut.TransferFunctionObject = TransferFunction.Linear;
                            break;
                    }
                    // The value comes from the loaded category when there is one. A UUT without a
                    // UUTCategory, such as a newly created one, gets the literal "1".
                    uut.NewCategoryID = uut.UUTCategory != null ? uut.UUTCategory.NewCategoryID : "1";
                    #region input range
                    var inputRange = dIInstrument.InputRange;
                    // Without an input range, the input signal fields keep their earlier values,
                    // or the defaults on a new UUT. The profile code further down reads
                    // InputSignalLRV and InputSignalURV through .Value, so those need a value by
                    // then.
                    if (inputRange != null)
                    {
                        uut.InputSignalTypeID = SignalType.Pressure.ID;
                        uut.InputSignalLRV = inputRange.LRV;
                        uut.InputSignalURV = inputRange.URV;
                        uut.InputSignalUnit = inputRange.Unit.Name;
                        // The display text joins the bounds and unit. For example, LRV 0, URV 1.6
                        // and unit MPa give "(0~1.6)MPa".
                        uut.InputSignalString = string.Format("({0}~{1}){2}", uut.InputSignalLRV, uut.InputSignalURV, uut.InputSignalUnit);
                    }
                    #endregion
                    #region output range
                    var range = dIInstrument.OutputRange;
                    // When present, the output range also supplies the number of decimals used to
                    // round calibration points further down.
                    if (range != null)
                    {
                        uut.OutputSignalLRV = range.LRV;
                        uut.OutputSignalURV = range.URV;
                        uut.OutputSignalUnit = range.Unit.Name;
                        uut.OutputSignalString = string.Format("({0}~{1}){2}", uut.OutputSignalLRV.Value, uut.OutputSignalURV.Value, uut.OutputSignalUnit);
                        // The output signal type follows the unit. Electrical units give
                        // ElectricSignal and pressure units give Pressure. Any other unit type
                        // leaves OutputSignalTypeID unchanged.
                        if (range.Unit.UnitType == DIUnitType.ElectricalUnit)
                        {
                            uut.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                        }
                        else if (range.Unit.UnitType == DIUnitType.PressureUnit)
                        {
                            uut.OutputSignalTypeID = SignalType.Pressure.ID;
                        }
                    }
                    #endregion

                    #region testerror

                    // The LorleMex build records accuracy as a verification level and derives
                    // Resolution from it. Other builds record accuracy as a percentage of full
                    // span and do not set Resolution by default.
                    if (ACalProductInfo.Company == CompanyName.LorleMex)
                    {
                        uut.SelectedToleranceType = AccuracyType.VerificationLevel;
                        // The tolerance level comes from the first error entry only. TError.Errors
                        // must hold at least one entry; an empty list throws, and the method then
                        // returns null.
                        uut.ToleranceLevelSelectedItem = GetTolerance(dIInstrument.TError.Errors[0]);
                        // The default resolution is one step in the tolerance's last decimal. For
                        // example, 2 decimals give 1 / 10^2 = 0.01. Dial and digital gauges may
                        // replace this value in the switch below.
                        uut.Resolution = 1.0 / Math.Pow(10, GetToleranceDecimals(dIInstrument.TError.Errors[0]));
                        uut.Shotpin = true;

                        // In most categories the tolerance level is checked against that
                        // category's configured accuracy list and registered as a custom accuracy
                        // when it is missing. Some categories also set their own fields first.
                        switch (dIInstrument.Category)
                        {
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.DialPressureGauge:
                                var dialGauge = dIInstrument as DIPressureDialGauge;
                                // For dial gauges the scale division, rounded to 3 decimals,
                                // replaces the tolerance-based resolution. For example, 0.25 stays
                                // 0.25 and 0.1234 becomes 0.123.
                                uut.Resolution = Math.Round(dialGauge.ScaleDivision, 3);

                                // A level below 1 reclassifies the gauge as a precise dial
                                // pressure gauge, with a new UUTType object replacing
                                // CurrentUUTType. The default profile built later follows this new
                                // type. A level of 0.4 takes this path, while 1.6 stays an
                                // ordinary dial gauge.
                                if (uut.ToleranceLevelSelectedItem < 1)
                                {
                                    uut.CurrentUUTType = new UUTType()
                                    {
                                        ClassID = UUTClassificationConstant.PRESSURE_INSTRUMENTS,
                                        Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRECISEDIALPRESSUREGAUGE"),
                                        UUTTypeID = UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE,
                                    };
                                    // The sub-type defaults to CommonPrecisionGauge. When process
                                    // settings exist, an AutoDivider readout keeps that default,
                                    // and any other readout format selects PrecisionGauge300Box.
                                    uut.UUTSubTypeID = PrecisionPressureGaugeType.CommonPrecisionGauge.UUTTypeID;
                                    if (dialGauge.TestInfo != null && dialGauge.TestInfo.ProcessSetting != null)
                                    {
                                        uut.UUTSubTypeID = (dialGauge.TestInfo.ProcessSetting as DITDialGaugeProcessTestSettings).ReadoutFormat == ReadoutFormatType.AutoDivider ? PrecisionPressureGaugeType.CommonPrecisionGauge.UUTTypeID : PrecisionPressureGaugeType.PrecisionGauge300Box.UUTTypeID;
                                    }
                                    // The matched value is discarded; this try only tests whether
                                    // the level is in the precision-gauge AccuracyList within
                                    // 0.00001. First throws when nothing matches, and the bare
                                    // catch then records the level with SaveCustomAccuracy. Any
                                    // other exception in the try, such as a null list, ends there
                                    // too. With a list of {0.1, 0.25}, a level of 0.25 matches and
                                    // nothing is saved, while 0.3 is saved as custom.
                                    try
                                    {
                                        double toleranceLevelSelectedItem = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - uut.ToleranceLevelSelectedItem) < 0.00001).First();
                                    }
                                    catch
                                    {
                                        SaveCustomAccuracy(GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList, uut.ToleranceLevelSelectedItem, "PrecisionPressureGauge");
                                    }
                                }
                                else
                                {
                                    // Levels of 1 and above are checked against the ordinary
                                    // dial-gauge lists instead of the precision-gauge lists.
                                    try
                                    {
                                        double toleranceLevelSelectedItem = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - uut.ToleranceLevelSelectedItem) < 0.00001).First();
                                    }
                                    catch
                                    {
                                        SaveCustomAccuracy(GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList, uut.ToleranceLevelSelectedItem, "DialPressureGauge");
                                    }
                                }
                                break;
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.DigitalPressureGauge:
                                var digitalGauge = dIInstrument as DIPressureDigitalGauge;
                                // A digital gauge with nonzero display decimals takes its
                                // resolution from them; 3 decimals give 0.001. With 0 decimals,
                                // the tolerance-based resolution set above stays.
                                if (digitalGauge.Decimals != 0)
                                {
                                    uut.Resolution = 1.0 / Math.Pow(10, digitalGauge.Decimals);
                                }
                                try
                                {
                                    double toleranceLevelSelectedItem = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - uut.ToleranceLevelSelectedItem) < 0.00001).First();
                                }
                                catch
                                {
                                    SaveCustomAccuracy(GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList, uut.ToleranceLevelSelectedItem, "DigitalPressureGauge");
                                }
                                break;
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.PressureTranstimiter:
                                var transmitter = dIInstrument as DIPressureTransmitter;
                                // GetTransmitSubUUTTypeConstant derives the sub-type from the
                                // transmitter object.
                                uut.UUTSubTypeID = GetTransmitSubUUTTypeConstant(transmitter);
                                try
                                {
                                    double toleranceLevelSelectedItem = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - uut.ToleranceLevelSelectedItem) < 0.00001).First();
                                }
                                catch
                                {
                                    SaveCustomAccuracy(GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList, uut.ToleranceLevelSelectedItem, "PressureTransmitter");
                                }
                                break;
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.PressureSwitch:
                                // The set point and deadband are both set to
                                // RegulateType.UnRegulate before the usual accuracy check.
                                uut.SwitchSetPointRegulateType = RegulateType.UnRegulate;
                                uut.SwitchDeadbandRegulateType = RegulateType.UnRegulate;
                                try
                                {
                                    double toleranceLevelSelectedItem = GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - uut.ToleranceLevelSelectedItem) < 0.00001).First();
                                }
                                catch
                                {
                                    SaveCustomAccuracy(GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList, uut.ToleranceLevelSelectedItem, "PressureSwitch");
                                }
                                break;
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.IPConverts:
                                try
                                {
                                    double toleranceLevelSelectedItem = GlobalParam.Instance.IPConverters.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - uut.ToleranceLevelSelectedItem) < 0.00001).First();
                                }
                                catch
                                {
                                    SaveCustomAccuracy(GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList, uut.ToleranceLevelSelectedItem, "IPConverters");
                                }
                                break;
                            // Vacuum gauges, pressure balances and unknown instruments get neither
                            // category fields nor an accuracy check.
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.VacuumGauge:
                                break;
                            // Electric-contact gauges share the dial-gauge accuracy lists and
                            // register custom levels under the same "DialPressureGauge" key.
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.ElecContactPressureGauge:
                                try
                                {
                                    double toleranceLevelSelectedItem = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - uut.ToleranceLevelSelectedItem) < 0.00001).First();
                                }
                                catch
                                {
                                    SaveCustomAccuracy(GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList, uut.ToleranceLevelSelectedItem, "DialPressureGauge");
                                }
                                break;
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.PressureBalance:
                                break;
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.Unknown:
                                break;
                            // Ground pressure sensors are checked against the PressureSensor
                            // lists.
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.GroundPressureSensor:
                                try
                                {
                                    double toleranceLevelSelectedItem = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - uut.ToleranceLevelSelectedItem) < 0.00001).First();
                                }
                                catch
                                {
                                    SaveCustomAccuracy(GlobalParam.Instance.PressureSensor.Accuracy.CustomAccuracyList, uut.ToleranceLevelSelectedItem, "PressureSensor");
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // The full-span level again comes from the first error entry. Shotpin is
                        // not touched in this branch.
                        uut.SelectedToleranceType = AccuracyType.FullSpan;
                        uut.ToleranceLevelSelectedItem = GetTolerance(dIInstrument.TError.Errors[0]);

                        switch (dIInstrument.Category)
                        {
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.DialPressureGauge:
                                var dialGauge = dIInstrument as DIPressureDialGauge;
                                // Dial gauges are the only category given a resolution here, from
                                // the scale division rounded to 3 decimals. This branch does not
                                // reclassify low levels as precise gauges.
                                uut.Resolution = Math.Round(dialGauge.ScaleDivision, 3);
                                try
                                {
                                    double toleranceLevelSelectedItem = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - uut.ToleranceLevelSelectedItem) < 0.00001).First();
                                }
                                catch
                                {
                                    SaveCustomAccuracy(GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList, uut.ToleranceLevelSelectedItem, "DialPressureGauge");
                                }
                                break;
                            // The digital gauge's display decimals are not read in this branch, so
                            // the UUT's resolution stays as it was.
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.DigitalPressureGauge:
                                try
                                {
                                    double toleranceLevelSelectedItem = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - uut.ToleranceLevelSelectedItem) < 0.00001).First();
                                }
                                catch
                                {
                                    SaveCustomAccuracy(GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList, uut.ToleranceLevelSelectedItem, "DigitalPressureGauge");
                                }
                                break;
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.PressureTranstimiter:
                                var transmitter = dIInstrument as DIPressureTransmitter;
                                uut.UUTSubTypeID = GetTransmitSubUUTTypeConstant(transmitter);
                                try
                                {
                                    double toleranceLevelSelectedItem = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - uut.ToleranceLevelSelectedItem) < 0.00001).First();
                                }
                                catch
                                {
                                    SaveCustomAccuracy(GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList, uut.ToleranceLevelSelectedItem, "PressureTransmitter");
                                }
                                break;
                            // Unlike the verification-level branch, switches skip the
                            // accuracy-list check here, so their level is never registered as a
                            // custom accuracy.
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.PressureSwitch:
                                uut.SwitchSetPointRegulateType = RegulateType.UnRegulate;
                                uut.SwitchDeadbandRegulateType = RegulateType.UnRegulate;
                                break;
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.IPConverts:
                                try
                                {
                                    double toleranceLevelSelectedItem = GlobalParam.Instance.IPConverters.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - uut.ToleranceLevelSelectedItem) < 0.00001).First();
                                }
                                catch
                                {
                                    SaveCustomAccuracy(GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList, uut.ToleranceLevelSelectedItem, "IPConverters");
                                }
                                break;
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.VacuumGauge:
                                break;
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.ElecContactPressureGauge:
                                try
                                {
                                    double toleranceLevelSelectedItem = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - uut.ToleranceLevelSelectedItem) < 0.00001).First();
                                }
                                catch
                                {
                                    SaveCustomAccuracy(GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList, uut.ToleranceLevelSelectedItem, "DialPressureGauge");
                                }
                                break;
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.PressureBalance:
                                break;
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.Unknown:
                                break;
                            case Selbera.Comm.Devices.DPC2.InstrumentCategory.GroundPressureSensor:
                                try
                                {
                                    double toleranceLevelSelectedItem = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - uut.ToleranceLevelSelectedItem) < 0.00001).First();
                                }
                                catch
                                {
                                    SaveCustomAccuracy(GlobalParam.Instance.PressureSensor.Accuracy.CustomAccuracyList, uut.ToleranceLevelSelectedItem, "PressureSensor");
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    #endregion

                    #region CalibrationPointInfo
                    // These count non-negative and negative set values. The gauge, transmitter and
                    // electric-contact branches use them, and only one of those branches runs per
                    // call.
                    int negativeSetPointNumber = 0;
                    int setPointNumber = 0;
                    // Point values are rounded to the decimals of the output range. An instrument
                    // with no output range rounds to a fixed 7 decimals, as contact points do.
                    int decimals = range != null ? range.Decimals : 7;

                    // testPoints stays null without TestInfo. Each profile branch then skips
                    // building points but still serializes its profile, with counts of 0 wherever
                    // they are copied. When TestInfo exists, ProcessSetting is read without a null
                    // check.
                    IList<DITPoint> testPoints = null;
                    if (dIInstrument.TestInfo != null)
                    {
                        testPoints = dIInstrument.TestInfo.ProcessSetting.TestPointList;
                    }

                    // Each category below builds one profile type and binary-serializes it into
                    // CalProfileData. Categories without a case leave CalProfileData as it was,
                    // which on a matched UUT is its previous profile.
                    switch (dIInstrument.Category)
                    {
                        case InstrumentCategory.DialPressureGauge:
                        case InstrumentCategory.DigitalPressureGauge:
                            // Dial and digital gauges share PressureCalibrationProfile. Its range
                            // comes from the input signal bounds set earlier, and its
                            // UUTConfiguration from the default profile for the current, possibly
                            // reclassified, UUT type.
                            PressureCalibrationProfile dialGenericProfile = new PressureCalibrationProfile();
                            dialGenericProfile.Range = new Cal2.MetrologyBase.PressureRange(uut.InputSignalLRV.Value, uut.InputSignalURV.Value, uut.InputSignalUnit);
                            dialGenericProfile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
                            if (testPoints != null)
                            {
                                dialGenericProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                                // SetPointNumber first gets the total point count and is
                                // overwritten after the loop with the non-negative count only.
                                dialGenericProfile.SetPointNumber = testPoints.Count;
                                // Each point is rounded to decimals places and numbered from 1 in
                                // list order; its sign only drives the counters. For example, set
                                // values -0.1, 0, 0.8 and 1.6 give sequence numbers 1 to 4,
                                // NegativeSetPointNumber 1 and SetPointNumber 3.
                                for (var i = 0; i < testPoints.Count; i++)
                                {
                                    var cpNumber = 0;
                                    if (testPoints[i].SetValue < 0)
                                        cpNumber = negativeSetPointNumber++;
                                    else
                                        cpNumber = setPointNumber++;
                                    var cp = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(testPoints[i].SetValue, decimals))
                                    {
                                        Unit = uut.InputSignalUnit,
                                        SequenceNumber = i + 1,
                                    };
                                    dialGenericProfile.Points.Add(cp);
                                }
                                dialGenericProfile.SetPointNumber = setPointNumber;
                                dialGenericProfile.NegativeSetPointNumber = negativeSetPointNumber;
                                // Cycles copies the repeat count. A ProcessMode of TSPD selects
                                // Symmetric point division, and any other mode selects OneWay.
                                dialGenericProfile.Cycles = dIInstrument.TestInfo.ProcessSetting.Repeats;
                                dialGenericProfile.DivisionMethod = dIInstrument.TestInfo.ProcessSetting.ProcessMode == DIStroke.TSPD ? CalibrationPointDivisionMethod.Symmetric : CalibrationPointDivisionMethod.OneWay;
                                if (dIInstrument.Category == InstrumentCategory.DialPressureGauge)
                                {
                                    // Tapping is read only for dial gauges, whose process settings
                                    // are expected to be DITDialGaugeProcessTestSettings.
                                    dialGenericProfile.IsTapping = (dIInstrument.TestInfo.ProcessSetting as DITDialGaugeProcessTestSettings).TapEnable;
                                }
                            }
                            // The serialized bytes replace any profile stored on a matched UUT.
                            uut.CalProfileData = SerializerFactory.BinarySerialize(dialGenericProfile).GetBuffer();
                            break;
                        case InstrumentCategory.PressureTranstimiter:
                            PressureTransmitterCalibrationProfile transmitterProfile = new PressureTransmitterCalibrationProfile();
                            var transmitter = dIInstrument as DIPressureTransmitter;
                            transmitterProfile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
                            transmitterProfile.Range = new Cal2.MetrologyBase.PressureRange(uut.InputSignalLRV.Value, uut.InputSignalURV.Value, uut.InputSignalUnit);
                            if (testPoints != null)
                            {
                                transmitterProfile.SetPointNumber = testPoints.Count;
                                transmitterProfile.Cycles = dIInstrument.TestInfo.ProcessSetting.Repeats;
                                transmitterProfile.DivisionMethod = dIInstrument.TestInfo.ProcessSetting.ProcessMode == DIStroke.TSPD ? CalibrationPointDivisionMethod.Symmetric : CalibrationPointDivisionMethod.OneWay;
                                transmitterProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                                for (var i = 0; i < testPoints.Count; i++)
                                {
                                    var cpNumber = 0;
                                    if (testPoints[i].SetValue < 0)
                                        cpNumber = negativeSetPointNumber++;
                                    else
                                        cpNumber = setPointNumber++;
                                    var cp = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(testPoints[i].SetValue, decimals))
                                    {
                                        Unit = uut.InputSignalUnit,
                                        SequenceNumber = i + 1,
                                    };
                                    transmitterProfile.Points.Add(cp);
                                }
                            }
                            // Unlike in the gauge branch, the counts are copied outside the
                            // test-point check, so a transmitter without test points gets both
                            // counts written as 0.
                            transmitterProfile.SetPointNumber = setPointNumber;
                            transmitterProfile.NegativeSetPointNumber = negativeSetPointNumber;
                            // PV, Percent, AO and Loop map to the matching HART value. Any other
                            // process type leaves SelectedHART at the profile's default.
                            switch (transmitter.HartProcessType)
                            {
                                case HARTProcessType.PV:
                                    transmitterProfile.SelectedHART = HART.PV;
                                    break;
                                case HARTProcessType.Percent:
                                    transmitterProfile.SelectedHART = HART.Percent;
                                    break;
                                case HARTProcessType.AO:
                                    transmitterProfile.SelectedHART = HART.AO;
                                    break;
                                case HARTProcessType.Loop:
                                    transmitterProfile.SelectedHART = HART.LOOP;
                                    break;
                                default:
                                    break;
                            }
                            uut.CalProfileData = SerializerFactory.BinarySerialize(transmitterProfile).GetBuffer();
                            break;
                        case InstrumentCategory.PressureSwitch:
                            // Every switch point is a SwitchCalibrationPointInfo carrying the
                            // device's DeadbandMin and DeadbandMax and a High set-point control.
                            // Signs are not counted, so SetPointNumber is the full count and
                            // NegativeSetPointNumber is 0. No DivisionMethod is set for switches.
                            PressureSwitchCalibrationProfile pressureSwitchProfile = new PressureSwitchCalibrationProfile();
                            var pressureswitch = dIInstrument as DIPressureSwitch;
                            pressureSwitchProfile.Range = new Cal2.MetrologyBase.PressureRange(uut.InputSignalLRV.Value, uut.InputSignalURV.Value, uut.InputSignalUnit);
                            pressureSwitchProfile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
                            if (testPoints != null)
                            {
                                pressureSwitchProfile.SetPointNumber = testPoints.Count;
                                pressureSwitchProfile.NegativeSetPointNumber = 0;
                                pressureSwitchProfile.Cycles = dIInstrument.TestInfo.ProcessSetting.Repeats;
                                pressureSwitchProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                                for (var i = 0; i < testPoints.Count; i++)
                                {
                                    var cp = new SwitchCalibrationPointInfo(DecimalDigitsRound.RoundDouble45(testPoints[i].SetValue, decimals), pressureswitch.DeadbandMin, pressureswitch.DeadbandMax, PressureSwitchSetPointControlType.High)
                                    {
                                        Unit = uut.InputSignalUnit,
                                        SequenceNumber = i + 1,
                                    };
                                    pressureSwitchProfile.Points.Add(cp);
                                }
                            }
                            uut.CalProfileData = SerializerFactory.BinarySerialize(pressureSwitchProfile).GetBuffer();
                            break;
                        // Points for IP converters are physical quantities in the parsed input
                        // unit, made by CreateRightInstance without rounding. Signs are not
                        // counted, so SetPointNumber is the total count and NegativeSetPointNumber
                        // is never assigned.
                        case InstrumentCategory.IPConverts:
                            IPConvertersCalibrationProfile ipcvProfile = new IPConvertersCalibrationProfile();
                            ipcvProfile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
                            ipcvProfile.Range = new Cal2.MetrologyBase.PressureRange(uut.InputSignalLRV.Value, uut.InputSignalURV.Value, uut.InputSignalUnit);
                            if (testPoints != null)
                            {
                                ipcvProfile.SetPointNumber = testPoints.Count;
                                ipcvProfile.Cycles = dIInstrument.TestInfo.ProcessSetting.Repeats;
                                ipcvProfile.DivisionMethod = dIInstrument.TestInfo.ProcessSetting.ProcessMode == DIStroke.TSPD ? CalibrationPointDivisionMethod.Symmetric : CalibrationPointDivisionMethod.OneWay;
                                ipcvProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                                for (var i = 0; i < testPoints.Count; i++)
                                {
                                    var cp = new CalibrationPointInfo(PhysicalQuantity.CreateRightInstance(testPoints[i].SetValue, Unit.Parse(uut.InputSignalUnit)))
                                    {
                                        Unit = uut.InputSignalUnit,
                                        SequenceNumber = i + 1,
                                    };
                                    ipcvProfile.Points.Add(cp);
                                }
                            }
                            uut.CalProfileData = SerializerFactory.BinarySerialize(ipcvProfile).GetBuffer();
                            break;
                        // Ground pressure sensors use the plain pressure profile but build points
                        // the way IP converters do: unrounded physical quantities, with the total
                        // count as SetPointNumber.
                        case InstrumentCategory.GroundPressureSensor:
                            PressureCalibrationProfile pressureSensorProfile = new PressureCalibrationProfile();
                            pressureSensorProfile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
                            pressureSensorProfile.Range = new Cal2.MetrologyBase.PressureRange(uut.InputSignalLRV.Value, uut.InputSignalURV.Value, uut.InputSignalUnit);
                            if (testPoints != null)
                            {
                                pressureSensorProfile.SetPointNumber = testPoints.Count;
                                pressureSensorProfile.Cycles = dIInstrument.TestInfo.ProcessSetting.Repeats;
                                pressureSensorProfile.DivisionMethod = dIInstrument.TestInfo.ProcessSetting.ProcessMode == DIStroke.TSPD ? CalibrationPointDivisionMethod.Symmetric : CalibrationPointDivisionMethod.OneWay;
                                pressureSensorProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                                for (var i = 0; i < testPoints.Count; i++)
                                {
                                    var cp = new CalibrationPointInfo(PhysicalQuantity.CreateRightInstance(testPoints[i].SetValue, Unit.Parse(uut.InputSignalUnit)))
                                    {
                                        Unit = uut.InputSignalUnit,
                                        SequenceNumber = i + 1,
                                    };
                                    pressureSensorProfile.Points.Add(cp);
                                }
                            }
                            uut.CalProfileData = SerializerFactory.BinarySerialize(pressureSensorProfile).GetBuffer();
                            break;
                        // Test points are handled exactly as for dial gauges; the gauge's contact
                        // points fill a second, separate list.
                        case InstrumentCategory.ElecContactPressureGauge:
                            var ecPressureGauge = dIInstrument as DIPressureContactGauge;
                            ElectricContactPressureGaugeCalibrationProfile electricContactProfile = new ElectricContactPressureGaugeCalibrationProfile();
                            electricContactProfile.Range = new Cal2.MetrologyBase.PressureRange(uut.InputSignalLRV.Value, uut.InputSignalURV.Value, uut.InputSignalUnit);
                            electricContactProfile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
                            if (testPoints != null)
                            {
                                electricContactProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                                electricContactProfile.SetPointNumber = testPoints.Count;
                                for (var i = 0; i < testPoints.Count; i++)
                                {
                                    var cpNumber = 0;
                                    if (testPoints[i].SetValue < 0)
                                        cpNumber = negativeSetPointNumber++;
                                    else
                                        cpNumber = setPointNumber++;
                                    var cp = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(testPoints[i].SetValue, decimals))
                                    {
                                        Unit = uut.InputSignalUnit,
                                        SequenceNumber = i + 1,
                                    };
                                    electricContactProfile.Points.Add(cp);
                                }
                                electricContactProfile.SetPointNumber = setPointNumber;
                                electricContactProfile.NegativeSetPointNumber = negativeSetPointNumber;
                                electricContactProfile.Cycles = dIInstrument.TestInfo.ProcessSetting.Repeats;
                                electricContactProfile.DivisionMethod = dIInstrument.TestInfo.ProcessSetting.ProcessMode == DIStroke.TSPD ? CalibrationPointDivisionMethod.Symmetric : CalibrationPointDivisionMethod.OneWay;
                            }
                            // Contact values are always rounded to 7 decimals, whatever the output
                            // range says. They are numbered from 1 independently of the test
                            // points.
                            if (ecPressureGauge.ContactPoints != null)
                            {
                                electricContactProfile.ElectricContactSetPoints = new ObservableCollection<CalibrationPointInfo>();
                                for (var i = 0; i < ecPressureGauge.ContactPoints.Length; i++)
                                {
                                    var cp = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(ecPressureGauge.ContactPoints[i].ContactValue, 7))
                                    {
                                        Unit = uut.InputSignalUnit,
                                        SequenceNumber = i + 1,
                                    };
                                    electricContactProfile.ElectricContactSetPoints.Add(cp);
                                }
                            }

                            uut.CalProfileData = SerializerFactory.BinarySerialize(electricContactProfile).GetBuffer();
                            break;
                        default:
                            break;
                    }
                    #endregion
                    // The calibration interval is looked up by UUT type. Without a definition, the
                    // interval and its date type stay as they were.
                    var calPeriodDefinition = CalibratingPeriodDAO.GetData(uut.UUTTypeID.Value);
                    if (calPeriodDefinition != null)
                    {
                        uut.CalIntervalDateTypeObject = calPeriodDefinition.DateType;
                        uut.CalIntervalObject = calPeriodDefinition.Value;
                    }

                    // Only the pressure-instrument classification is passed to the serial-number
                    // lookup.
                    var uuttypes = new ObservableCollection<int>() { UUTClassificationConstant.PRESSURE_INSTRUMENTS };
                    var serialnumbers = SerialNumberDAO.GetUUTSerialNumber(uuttypes, (uut.CurrentUUTClassification.ClassID), uut.CurrentUUTType.UUTTypeID, uut.Name, false);
                    // FillInSerialNumbers receives the list before the null check that follows.
                    FillInSerialNumbers(serialnumbers, uut);
                    // FactoryNoSerialNumber takes the first generated number. The only exception
                    // is a scan-edited UUT that already has a factory number, which keeps its own.
                    if (serialnumbers != null && (!uut.IsScanEdit || String.IsNullOrEmpty(uut.FactoryNo)))
                    {
                        uut.FactoryNoSerialNumber = serialnumbers[0];
                    }
                    return uut;
                }
            }
            catch (Exception exp)
            {
                // Any failure in lookup, mapping, serialization or serial numbering is logged and
                // reported as null. isNew keeps whatever value it had reached by then.
                Cal2Logger.Instance.Exception(exp);
                return null;
            }
        }
        #endregion

        #endregion
    }
}
