/*
 * Turns one imported pressure instrument record (a DIInstrument) into a UUT entity for the
 * calibrator, either by reusing a stored UUT or by building a new one. The method first looks the
 * device up by its Id in two text forms. It can then fall back to a serial-number match, and
 * otherwise creates a fresh UUT with class, type, device number and calibration interval. It then
 * overwrites descriptive fields, input and output ranges, tolerance settings chosen by the
 * product's company setting and a factory serial number. Last comes a binary-serialized
 * calibration profile whose kind depends on the instrument category. All work runs inside one
 * database context, and any exception is logged rather than thrown.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.Calibrator.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Transactions;
using Selbera.Comm.Devices.HPCTask;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region 

        /// <summary>
        /// 将 DIInstrument 转换为 UUT
        /// </summary>
        /// <param name="dIInstrument"></param>
        /// <returns></returns>       
        private UUT DIInstrumentToUUT(DIInstrument dIInstrument, out bool isNew)
        {
            // isNew is true only when no stored UUT matched and a new object was built; this
            // method never calls SaveChanges, so persisting the result is left to the caller.
            UUT uut = null;
            isNew = false;
            try
            {
                // The context lives only for this call; both the matched UUT and any Customer
                // assigned below are read through it.
                using (var dbSet = Cal2Context.CreateInstance(false))
                {                 
                    // A stored UUT may carry either the plain Id text or the form GetACalGUID
                    // derives from the same Id, so both are tried; UUTID is later always rewritten
                    // to the derived form.
                    string atcDeviceGUID = dIInstrument.Id.ToString();
                    string atcDeviceIDStr = HPCDataBase.GetACalGUID(dIInstrument.Id);
                    // Only records of the type this category maps to are candidates, so the same
                    // Id stored under another UUT type does not match and a new UUT is built.
                    int uutType = GetACalUUTType(dIInstrument.Category, dIInstrument).UUTTypeID;

                    // IsDelete != true keeps rows whose flag is false or null, so only rows
                    // explicitly marked deleted are skipped.
                    uut = dbSet.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).Where(t => t.IsDelete != true && t.UUTTypeID == uutType)
                                    .FirstOrDefault(t => t.UUTID.Equals(atcDeviceGUID) || t.UUTID.Equals(atcDeviceIDStr));
                    // The serial-number fallback runs only when the global IsUpdateTaskNotMap
                    // switch is on, the Id lookup found nothing, and the instrument has a
                    // non-blank SN.
                    if (GlobalParam.Instance.IsUpdateTaskNotMap && uut == null && !string.IsNullOrWhiteSpace(dIInstrument.SN))
                    {
                        // This fallback filters UUTTypeID by the type value, like the ID lookup
                        // above.
                        var searchData = dbSet.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.UUTTypeID == uutType);
                        // The task-name numbering setting picks which stored field must equal the
                        // SN: 10 compares ConsignationNo, 30 SampleNo, 40 ReserveNoOne, 50
                        // ReserveNoTwo, and any other ID, such as 20, falls to FactoryNo.
                        var taskNameNoSetting = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
                        switch (taskNameNoSetting)
                        {
                            case 10:
                                searchData = searchData.Where(t => t.ConsignationNo == dIInstrument.SN);
                                break;
                            case 30:
                                searchData = searchData.Where(t => t.SampleNo == dIInstrument.SN);
                                break;
                            case 40:
                                searchData = searchData.Where(t => t.ReserveNoOne == dIInstrument.SN);
                                break;
                            case 50:
                                searchData = searchData.Where(t => t.ReserveNoTwo == dIInstrument.SN);
                                break;
                            default:
                                searchData = searchData.Where(t => t.FactoryNo == dIInstrument.SN);
                                break;
                        }
                        // If several records share the SN, the one with the latest UpdateDate is
                        // reused; with no match uut stays null and a new UUT is built next.
                        uut = searchData.OrderByDescending(t => t.UpdateDate).FirstOrDefault();
                    }
                    if (uut == null)
                    {
                        isNew = true;
                        uut = new UUT();
                        // A new UUT always gets the pressure-instruments class and the same mapped
                        // type as the lookup, so it would match that lookup on a later import.
                        uut.UUTClassID = UUTClassificationConstant.PRESSURE_INSTRUMENTS;
                        uut.CurrentUUTType = GetACalUUTType(dIInstrument.Category, dIInstrument);
                        SetUUTDeviceNo(dIInstrument.SN, ref uut);
                        uut.IsCycleCal = true;
                        // The calibration interval is copied from the stored period definition for
                        // this type only when one exists; otherwise the interval fields keep their
                        // defaults.
                        CalibratingPeriodDefinition periodDef = DataAccess.DataClass.CalibratingPeriodDAO.GetData(uut.UUTTypeID.Value);
                        if (periodDef != null)
                        {
                            uut.CalIntervalDateTypeObject = periodDef.DateType;
                            uut.CalIntervalObject = periodDef.Value;
                        }
                    }

                    // A blank Owner keeps whatever Customer an existing UUT had; a non-blank Owner
                    // with no exact name match sets Customer to null, while CustomerText below
                    // still keeps the text.
                    if (!string.IsNullOrWhiteSpace(dIInstrument.Owner))
                        uut.Customer = dbSet.Customers.FirstOrDefault(t => t.Name == dIInstrument.Owner);
                    uut.Name = dIInstrument.DeviceName;
                    // Everything from here on is written for both reused and new UUTs, so an
                    // import overwrites these fields on stored records too.
                    uut.UUTID = atcDeviceIDStr;
                    uut.CustomerText = dIInstrument.Owner;
                    uut.CreateDate = dIInstrument.CreateTime;
                    // CreateDate comes from the instrument, while UpdateDate is the import time,
                    // which also lets the SN fallback prefer the most recently imported record.
                    uut.UpdateDate = DateTime.Now;
                    uut.InstallLocation = dIInstrument.Location;
                    uut.Operator = GlobalParam.Instance.LoginUserName;
                    uut.Remark = dIInstrument.Notes;
                    // Only the Square and Linear transfer types are mapped; any other value leaves
                    // the UUT's existing transfer function unchanged.
                    if (dIInstrument.XferFunType == XferFunTypes.Square) uut.TransferFunctionObject = TransferFunction.SquareRoot;
                    else if (dIInstrument.XferFunType == XferFunTypes.Linear) uut.TransferFunctionObject = TransferFunction.Linear;

                    // Without InputInfo the input range stays unset, and the profile code below,
                    // which casts InputSignalLRV and InputSignalURV to double, then throws into
                    // the outer catch.
                    var diDeviceIO = dIInstrument.InputInfo;
                    if (diDeviceIO != null)
                    {
                        uut.InputSignalTypeID = SignalType.Pressure.ID;                            
                        uut.InputSignalLRV = floatToDouble(diDeviceIO.LRV);
                        uut.InputSignalURV = floatToDouble(diDeviceIO.URV);                                
                        uut.InputSignalUnit = diDeviceIO.Unit.Name;
                        // For LRV 0, URV 1.6 and unit "MPa" the display text becomes "(0~1.6)MPa".
                        uut.InputSignalString = string.Format("({0}~{1}){2}", uut.InputSignalLRV, uut.InputSignalURV, uut.InputSignalUnit);
                    }

                    // Output range and signal type are read only for transmitters and I/P
                    // converters; gauges and switches keep their previous output fields.
                    if (dIInstrument.Category == InstrumentCategory.PressPressureTransmitter || dIInstrument.Category == InstrumentCategory.PressIPConverter)
                    {
                        var diDeviceIO2 = dIInstrument.OutputInfo;
                        if (diDeviceIO2 != null)
                        {                                    
                            uut.OutputSignalLRV = floatToDouble(diDeviceIO2.LRV);
                            uut.OutputSignalURV = floatToDouble(diDeviceIO2.URV);                                    
                            uut.OutputSignalUnit = diDeviceIO2.Unit.Name;
                            uut.OutputSignalString = string.Format("({0}~{1}){2}", uut.OutputSignalLRV.Value, uut.OutputSignalURV.Value, uut.OutputSignalUnit);
                            // IOType E maps to an electric output and PRES to a pressure output;
                            // any other IOType leaves OutputSignalTypeID as it was.
                            if (diDeviceIO2.IOType == IOType.E) uut.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                            else if (diDeviceIO2.IOType == IOType.PRES) uut.OutputSignalTypeID = SignalType.Pressure.ID;
                        }                                
                    }

                    // The work medium is always set to the localized text for air, whatever the
                    // stored record held.
                    uut.WorkMedium = LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_AIR");
                    var instrument = dIInstrument as DIInstrumentPressure;
                    // The sensor type comes from the pressure subtype of the instrument, through
                    // SetUUTPressureSensorType.
                    uut.PressureSensorType = SetUUTPressureSensorType(instrument.PressType);
                    // A service condition already set on a reused UUT is kept; only Unknown is
                    // replaced by the global default.
                    if (uut.ServiceCondition == ServiceConditionType.Unknown) uut.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

                    // These four fields are cleared on every import, including on stored records
                    // that already had values.
                    uut.InstallMode = string.Empty;
                    uut.ManufactureDate = null;
                    uut.DueDate = null;
                    uut.Model = string.Empty;

                    // The tolerance and resolution block runs only for the first company value;
                    // the next block is the same except that it writes the full-span accuracy into
                    // ToleranceFullSpan instead of ToleranceLevelSelectedItem.
                    if (ACalProductInfo.Company == CompanyName.Meltezo)
                    {
                        uut.SelectedToleranceType = AccuracyType.FullSpan;
                        uut.ToleranceLevelSelectedItem = floatToDouble(dIInstrument.AccuracyFS);
                        switch (dIInstrument.Category)
                        {
                            case InstrumentCategory.PressDialGauge:
                                DIInstrumentPressureDialGauge diDeviceIO2 = dIInstrument as DIInstrumentPressureDialGauge;
                                // For a dial gauge the scale division serves as resolution, and
                                // Shotpin is switched on.
                                uut.Resolution = floatToDouble(diDeviceIO2.ScaleDivision);
                                uut.Shotpin = true;
                                break;
                            case InstrumentCategory.PressDigitialGauge:
                                DIInstrumentPressureDigitialGauge diDeviceIO3 = dIInstrument as DIInstrumentPressureDigitialGauge;
                                uut.Resolution = floatToDouble(diDeviceIO3.Resolution);
                                // AccuracyDividedPercent splits the input range into two accuracy
                                // segments unless it is 100, in which case the full-span tolerance
                                // set above stays in force.
                                int dividedPer = diDeviceIO3.AccuracyDividedPercent;
                                if (dividedPer != 100)
                                {
                                    uut.SelectedToleranceType = AccuracyType.Custom;
                                    // Example: LRV 0, URV 10 and dividedPer 30 give a first
                                    // segment 0 to 3 carrying AccuracyRD and a second segment 3 to
                                    // 10 carrying AccuracyFS; the split point is URV times the
                                    // percent over 100, not a fraction of the span.
                                    SegmentAccuracyItem item1 = new SegmentAccuracyItem((double)uut.InputSignalLRV.Value, (double)uut.InputSignalURV.Value * dividedPer / 100, 0, floatToDouble(diDeviceIO3.AccuracyRD), 0, uut.InputSignalUnit);
                                    SegmentAccuracyItem item2 = new SegmentAccuracyItem((double)uut.InputSignalURV.Value * dividedPer / 100, (double)uut.InputSignalURV.Value, floatToDouble(diDeviceIO3.AccuracyFS), 0, 0, uut.InputSignalUnit);
                                    ObservableCollection<SegmentAccuracyItem> segmentlist = new ObservableCollection<SegmentAccuracyItem>();
                                    SegmentAccuracy accuracy = new SegmentAccuracy();
                                    // With dividedPer 0 the split point is 0, so only the second
                                    // segment is kept, reaching from 0 to URV.
                                    if (dividedPer != 0)
                                        segmentlist.Add(item1);
                                    segmentlist.Add(item2);
                                    accuracy.AccuracyItems = segmentlist;
                                    uut.SegmentAccuracy = accuracy;
                                }
                                break;
                            case InstrumentCategory.PressPressureTransmitter:
                                DIInstrumentPressureTransmitter diDeviceIO4 = dIInstrument as DIInstrumentPressureTransmitter;
                                // For transmitters the subtype comes from the transmitter type,
                                // and the transmitter's own AccuracyFS and output resolution are
                                // used.
                                uut.UUTSubTypeID = GetTransmitterUUTSubTypeID(diDeviceIO4.TransmitterType);
                                uut.ToleranceFullSpan = floatToDouble(diDeviceIO4.AccuracyFS);
                                uut.Resolution = floatToDouble(diDeviceIO4.OutputInfo.Resolution);
                                break;
                            case InstrumentCategory.PressPressureSwitch:
                                DIInstrumentPressureSwitch diDeviceIO5 = dIInstrument as DIInstrumentPressureSwitch;
                                uut.SelectedToleranceType = AccuracyType.FullSpan;
                                uut.ToleranceFullSpan = floatToDouble(diDeviceIO5.AccuracyFS);
                                uut.Resolution = floatToDouble(diDeviceIO5.OutputInfo.Resolution);
                                // Switch set point and deadband are both marked as not regulated.
                                uut.SwitchSetPointRegulateType = RegulateType.UnRegulate;
                                uut.SwitchDeadbandRegulateType = RegulateType.UnRegulate;
                                break;
                            case InstrumentCategory.PressIPConverter:
                                DIInstrumentIPConverter diDeviceIO6 = dIInstrument as DIInstrumentIPConverter;
                                uut.Resolution = floatToDouble(diDeviceIO6.OutputInfo.Resolution);
                                break;
                        }
                        
                    }

                    // For the second company value the tolerance is full span, with AccuracyFS
                    // written to ToleranceFullSpan; the category cases below repeat the first
                    // block.
                    if (ACalProductInfo.Company == CompanyName.ALNETRA)
                    {
                        uut.SelectedToleranceType = AccuracyType.FullSpan;
                        uut.ToleranceFullSpan = floatToDouble(dIInstrument.AccuracyFS);
                        switch (dIInstrument.Category)
                        {
                            case InstrumentCategory.PressDialGauge:
                                DIInstrumentPressureDialGauge diDeviceIO2 = dIInstrument as DIInstrumentPressureDialGauge;
                                uut.Resolution = floatToDouble(diDeviceIO2.ScaleDivision);
                                uut.Shotpin = true;
                                break;
                            case InstrumentCategory.PressDigitialGauge:
                                DIInstrumentPressureDigitialGauge diDeviceIO3 = dIInstrument as DIInstrumentPressureDigitialGauge;
                                uut.Resolution = floatToDouble(diDeviceIO3.Resolution);
                                int dividedPer = diDeviceIO3.AccuracyDividedPercent;
                                // Same two-segment split as in the first company block; for
                                // example dividedPer 50 with URV 20 splits at 10.
                                if (dividedPer != 100)
                                {
                                    uut.SelectedToleranceType = AccuracyType.Custom;
                                    SegmentAccuracyItem item1 = new SegmentAccuracyItem((double)uut.InputSignalLRV.Value, (double)uut.InputSignalURV.Value * dividedPer / 100, 0, floatToDouble(diDeviceIO3.AccuracyRD), 0, uut.InputSignalUnit);
                                    SegmentAccuracyItem item2 = new SegmentAccuracyItem((double)uut.InputSignalURV.Value * dividedPer / 100, (double)uut.InputSignalURV.Value, floatToDouble(diDeviceIO3.AccuracyFS), 0, 0, uut.InputSignalUnit);
                                    ObservableCollection<SegmentAccuracyItem> segmentlist = new ObservableCollection<SegmentAccuracyItem>();
                                    SegmentAccuracy accuracy = new SegmentAccuracy();
                                    if (dividedPer != 0)
                                        segmentlist.Add(item1);
                                    segmentlist.Add(item2);
                                    accuracy.AccuracyItems = segmentlist;
                                    uut.SegmentAccuracy = accuracy;
                                }
                                break;
                            case InstrumentCategory.PressPressureTransmitter:
                                DIInstrumentPressureTransmitter diDeviceIO4 = dIInstrument as DIInstrumentPressureTransmitter;
                                uut.UUTSubTypeID = GetTransmitterUUTSubTypeID(diDeviceIO4.TransmitterType);
                                uut.ToleranceFullSpan = floatToDouble(diDeviceIO4.AccuracyFS);
                                uut.Resolution = floatToDouble(diDeviceIO4.OutputInfo.Resolution);
                                break;
                            case InstrumentCategory.PressPressureSwitch:
                                DIInstrumentPressureSwitch diDeviceIO5 = dIInstrument as DIInstrumentPressureSwitch;
                                uut.SelectedToleranceType = AccuracyType.FullSpan;
                                uut.ToleranceFullSpan = floatToDouble(diDeviceIO5.AccuracyFS);
                                uut.Resolution = floatToDouble(diDeviceIO5.OutputInfo.Resolution);
                                uut.SwitchSetPointRegulateType = RegulateType.UnRegulate;
                                uut.SwitchDeadbandRegulateType = RegulateType.UnRegulate;
                                break;
                            case InstrumentCategory.PressIPConverter:
                                DIInstrumentIPConverter diDeviceIO6 = dIInstrument as DIInstrumentIPConverter;
                                uut.Resolution = floatToDouble(diDeviceIO6.OutputInfo.Resolution);
                                break;
                        }

                    }

                    ObservableCollection<SerialNumber> serialNos = null;
                    try
                    {
                        // The serial-number lookup filters on a fixed company list holding only
                        // 100, plus the UUT's class, type and name.
                        var companyIds = new ObservableCollection<int>() { 100 };
                        serialNos = SerialNumberDAO.GetUUTSerialNumber(companyIds, uut.CurrentUUTClassification.ClassID, uut.CurrentUUTType.UUTTypeID, uut.Name, false);
                        // Any failure while fetching or filling serial numbers is swallowed and
                        // serialNos set to null, so the import carries on without a serial number.
                        FillInSerialNumbers(serialNos, uut);
                    }
                    catch
                    {
                        serialNos = null;
                    }

                    // The first returned serial number is taken as the factory serial unless the
                    // UUT is in scan-edit mode with a FactoryNo already filled.
                    if (serialNos != null && (!uut.IsScanEdit || string.IsNullOrEmpty(uut.FactoryNo)))
                        uut.FactoryNoSerialNumber = serialNos[0];

                    // o counts negative calibration points and p counts zero or positive ones;
                    // only one category case runs, so each count starts at zero.
                    int o = 0;
                    int p = 0;
                    // The decimal count from OutputInfo is used to round calibration points for
                    // every category, gauges included.
                    int decimalDigits = dIInstrument.OutputInfo.Decimals;
                    // Only the four pressure categories below get a calibration profile; for any
                    // other category CalProfileData is left as it was.
                    switch (dIInstrument.Category)
                    {
                        case InstrumentCategory.PressDialGauge:
                        case InstrumentCategory.PressDigitialGauge:
                            PressureCalibrationProfile calProfile = new PressureCalibrationProfile();
                            // Casting the nullable range values to double throws when they have no
                            // value, which the outer catch then handles.
                            calProfile.Range = new PressureRange((double)uut.InputSignalLRV, (double)uut.InputSignalURV, uut.InputSignalUnit);
                            calProfile.SetPointNumber = dIInstrument.CalPoints.Length;
                            calProfile.Cycles = dIInstrument.Repeats;
                            // ProcessMode NORMAL gives symmetric point division; any other mode
                            // gives one-way division.
                            calProfile.DivisionMethod = dIInstrument.ProcessMode == ProcessMode.NORMAL ? CalibrationPointDivisionMethod.Symmetric : CalibrationPointDivisionMethod.OneWay;
                            calProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                            // Example: CalPoints {-50, 0, 50, 100} yield four points numbered 1 to
                            // 4, each rounded to decimalDigits places, with o = 1 and p = 3.
                            for (int k = 0; k < dIInstrument.CalPoints.Length; k++)
                            {
                                if (dIInstrument.CalPoints[k] < 0)
                                {
                                    o++;
                                }
                                else
                                {
                                    p++;
                                }

                                var cpi = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(dIInstrument.CalPoints[k], decimalDigits))
                                {
                                    SequenceNumber = k + 1,
                                    Unit = uut.InputSignalUnit
                                };
                                calProfile.Points.Add(cpi);
                            }
                            calProfile.NegativeSetPointNumber = o;
                            // SetPointNumber first held the total count and is now replaced by the
                            // non-negative count, so that together with NegativeSetPointNumber it
                            // adds up to the total.
                            calProfile.SetPointNumber = p;
                            if (dIInstrument.Category == InstrumentCategory.PressDialGauge)
                            {
                                DIInstrumentPressureDialGauge diDeviceIO1 = dIInstrument as DIInstrumentPressureDialGauge;
                                // Tapping is taken from the instrument only for dial gauges;
                                // digital gauges keep the profile default.
                                calProfile.IsTapping = diDeviceIO1.TapEnable;
                            }
                            // The profile is kept on the UUT as the bytes of its binary
                            // serialization.
                            uut.CalProfileData = SerializerFactory.BinarySerialize(calProfile).GetBuffer();
                            break;
                        case InstrumentCategory.PressPressureTransmitter:
                            // Transmitters are always set to the two-wire type with power supply,
                            // at a supply value of 24.
                            uut.PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.TwoWithPowerSuppluy;
                            uut.PowerSupplyValue = 24;
                            var calProfilePT = new PressureTransmitterCalibrationProfile();
                            calProfilePT.Range = new PressureRange((double)uut.InputSignalLRV, (double)uut.InputSignalURV, uut.InputSignalUnit);
                            calProfilePT.SetPointNumber = dIInstrument.CalPoints.Length;
                            calProfilePT.Cycles = dIInstrument.Repeats;
                            calProfilePT.DivisionMethod = dIInstrument.ProcessMode == ProcessMode.NORMAL ? CalibrationPointDivisionMethod.Symmetric : CalibrationPointDivisionMethod.OneWay;
                            calProfilePT.Points = new ObservableCollection<CalibrationPointInfo>();
                            for (int k = 0; k < dIInstrument.CalPoints.Length; k++)
                            {
                                if (dIInstrument.CalPoints[k] < 0)
                                {
                                    o++;
                                }
                                else
                                {
                                    p++;
                                }
                                var cpi = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(dIInstrument.CalPoints[k], decimalDigits))
                                {
                                    SequenceNumber = k + 1,
                                    Unit = uut.InputSignalUnit
                                };
                                calProfilePT.Points.Add(cpi);
                            }
                            calProfilePT.SetPointNumber = p;
                            calProfilePT.NegativeSetPointNumber = o;
                            DIInstrumentPressureTransmitter diDeviceIO2 = dIInstrument as DIInstrumentPressureTransmitter;
                            // The transmitter process type chooses the HART quantity read; a type
                            // outside these four leaves the profile's default selection.
                            switch (diDeviceIO2.TransmitterProcessType)
                            {
                                case TransmitterProcessTypes.PV:
                                    calProfilePT.SelectedHART = HART.PV;
                                    break;
                                case TransmitterProcessTypes.PERCENT:
                                    calProfilePT.SelectedHART = HART.Percent;
                                    break;
                                case TransmitterProcessTypes.AO:
                                    calProfilePT.SelectedHART = HART.AO;
                                    break;
                                case TransmitterProcessTypes.LOOP:
                                    calProfilePT.SelectedHART = HART.LOOP;
                                    break;
                            }
                            uut.CalProfileData = SerializerFactory.BinarySerialize(calProfilePT).GetBuffer();
                            break;
                        case InstrumentCategory.PressPressureSwitch:
                            var calProfilePS = new PressureSwitchCalibrationProfile();
                            DIInstrumentPressureSwitch diDeviceIO3 = dIInstrument as DIInstrumentPressureSwitch;
                            calProfilePS.Range = new PressureRange((double)uut.InputSignalLRV, (double)uut.InputSignalURV, uut.InputSignalUnit);
                            // Switch profiles count all points as positive set points, whatever
                            // their sign, and set no division method.
                            calProfilePS.SetPointNumber = dIInstrument.CalPoints.Length;
                            calProfilePS.NegativeSetPointNumber = 0;
                            calProfilePS.Cycles = dIInstrument.Repeats;
                            calProfilePS.Points = new ObservableCollection<CalibrationPointInfo>();
                            
                            for (int k = 0; k < dIInstrument.CalPoints.Length; k++)
                            {
                                // Each switch point is rounded like the others and carries the
                                // instrument's deadband minimum and maximum with a High set-point
                                // control type.
                                var cpi = new SwitchCalibrationPointInfo(DecimalDigitsRound.RoundDouble45(dIInstrument.CalPoints[k], decimalDigits), floatToDouble(diDeviceIO3.DeadbandMin), floatToDouble(diDeviceIO3.DeadbandMax), PressureSwitchSetPointControlType.High)
                                {
                                    SequenceNumber = k + 1,
                                    Unit = uut.InputSignalUnit
                                };
                                calProfilePS.Points.Add(cpi);
                            }
                            
                            uut.CalProfileData = SerializerFactory.BinarySerialize(calProfilePS).GetBuffer();
                            break;
                        case InstrumentCategory.PressIPConverter:
                            var calProfileIP = new IPConvertersCalibrationProfile();
                            calProfileIP.Range = new PressureRange((double)uut.InputSignalLRV, (double)uut.InputSignalURV, uut.InputSignalUnit);
                            // I/P converter points are neither counted by sign nor rounded; each
                            // value becomes a physical quantity in the unit parsed from
                            // InputSignalUnit.
                            calProfileIP.SetPointNumber = dIInstrument.CalPoints.Length;
                            calProfileIP.Cycles = dIInstrument.Repeats;
                            calProfileIP.DivisionMethod = dIInstrument.ProcessMode == ProcessMode.NORMAL ? CalibrationPointDivisionMethod.Symmetric : CalibrationPointDivisionMethod.OneWay;
                            calProfileIP.Points = new ObservableCollection<CalibrationPointInfo>();
                            for (int k = 0; k < dIInstrument.CalPoints.Length; k++)
                            {
                                var cpi = new CalibrationPointInfo(PhysicalQuantity.CreateRightInstance(
                                    dIInstrument.CalPoints[k],
                                    Selbera.Domain.Unit.Parse(uut.InputSignalUnit)))
                                {
                                    SequenceNumber = k + 1
                                };
                                calProfileIP.Points.Add(cpi);
                            }
                            uut.CalProfileData = SerializerFactory.BinarySerialize(calProfileIP).GetBuffer();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the lookup or mapping is logged and not rethrown, so the caller
                // can still get a partly filled UUT, or null if the failure came before one
                // existed.
                Cal2Logger.Instance.Exception(ex);
            }
            // isNew stays true for a new UUT even if a later step threw.
            return uut;
        }
        #endregion
    }
}
