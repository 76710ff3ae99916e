/*
 * Fills in and finishes calibration records during task import, and turns device-side instrument
 * descriptions into UUT entities. Initialize_UUTDetailInfo uses the import's task name as one
 * identifying field, picked by TaskNameChoose, and copies the remaining UUT details from the most
 * recently updated matching database row. Initialize_CommonCalculate then runs the as-found and
 * as-left calculations and saves the record. DIInstrumentToUUT builds a UUT by filling its base
 * info first and then dispatching to a category-specific initializer. The private helpers map
 * device enums onto domain enums or numeric subtype codes, report import failures, store custom
 * accuracies, and choose the calibration interval and point division method.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Entity;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;



using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.Base.DataClass;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;

using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;





using Selbera.Comm.Devices.DPC2;

using Cal2.Util;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        /// <summary>
        /// Copies the task name into one UUTInfo field, chosen by TaskNameChoose, then looks up a
        /// stored UUT of the same type whose matching field equals it. If a UUT is found, its other
        /// identifying and descriptive fields are copied into calibrationRecord.UUTInfo. A null
        /// taskName leaves the record untouched. When nothing matches, only the key field changes.
        /// calibrationRecord.UUTInfo.UUTType must be non-null, because every branch reads its
        /// UUTTypeID.
        /// </summary>
        internal void Initialize_UUTDetailInfo(string taskName, UUT tempUUT, CalibrationRecord calibrationRecord)
        {
            // A fresh context is opened for each call, so its Local cache holds only the rows
            // loaded by the single query below.
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // TaskNameChoose picks the key field: No10 matches on ConsignationNo, No30 on
                // SampleNo, No40 on ReserveNoOne, No50 on ReserveNoTwo, and any other value falls
                // through to FactoryNo.
                if (TaskNameChoose == (int)Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant.TaskNameNo.No10)
                {
                    if (taskName != null)
                    {
                        // The key field takes the task name as given; the branch below copies
                        // every other field from the database row but never overwrites this one.
                        calibrationRecord.UUTInfo.ConsignationNo = taskName;

                        // Read into a local before the query so the LINQ expression captures a
                        // plain int rather than a property path on the record.
                        int uutID = calibrationRecord.UUTInfo.UUTType.UUTTypeID;

                        // Rows flagged as deleted are excluded and the Customer navigation is
                        // loaded eagerly, so Customer.Name can be read after the context is gone;
                        // newest UpdateDate comes first.
                        context.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.UUTTypeID == uutID && t.ConsignationNo == taskName).OrderByDescending(t => t.UpdateDate).Load();

                        // With no matching row, the remaining UUTInfo fields keep whatever values
                        // they already had.
                        if (context.UUTs.Local.Count > 0)
                        {
                            // Because Local was empty before Load, index 0 is the first row the
                            // query returned, i.e. the one with the latest UpdateDate; with
                            // duplicates, for example two rows with the same consignation number,
                            // the older one is ignored.
                            UUT tuut = context.UUTs.Local[0];

                            calibrationRecord.UUTInfo.UUTName = tuut.Name;
                            calibrationRecord.UUTInfo.FactoryNo = tuut.FactoryNo;
                            calibrationRecord.UUTInfo.SampleNo = tuut.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = tuut.ManufacturerName;
                            calibrationRecord.UUTInfo.ReserveNoOne = tuut.ReserveNoOne;
                            calibrationRecord.UUTInfo.ReserveNoTwo = tuut.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = tuut.Model;

                            // Linking UUTID ties the calibration record to the existing UUT row
                            // rather than leaving it unassociated.
                            calibrationRecord.UUTInfo.UUTID = tuut.UUTID;

                            // A null ManufactureDate or Customer on the stored row leaves the
                            // record's existing value in place instead of clearing it.
                            if (tuut.ManufactureDate != null)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = tuut.ManufactureDate.Value;
                            }
                            if (tuut.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = tuut.Customer.Name;
                            }
                            tempUUT = tuut;
                        }
                    }
                }
                else if (TaskNameChoose == (int)Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant.TaskNameNo.No30)
                {
                    if (taskName != null)
                    {
                        // Same pattern as the ConsignationNo branch, except this one keys on
                        // SampleNo and copies ConsignationNo from the row instead.
                        calibrationRecord.UUTInfo.SampleNo = taskName;

                        int uutID = calibrationRecord.UUTInfo.UUTType.UUTTypeID;

                        // Matches on SampleNo; deleted rows are excluded and the newest update
                        // comes first, as in the other branches.
                        context.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.UUTTypeID == uutID && t.SampleNo == taskName).OrderByDescending(t => t.UpdateDate).Load();

                        if (context.UUTs.Local.Count > 0)
                        {
                            UUT tuut = context.UUTs.Local[0];

                            calibrationRecord.UUTInfo.UUTName = tuut.Name;
                            calibrationRecord.UUTInfo.FactoryNo = tuut.FactoryNo;
                            calibrationRecord.UUTInfo.Manufacturer = tuut.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = tuut.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = tuut.ReserveNoOne;
                            calibrationRecord.UUTInfo.ReserveNoTwo = tuut.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = tuut.Model;

                            calibrationRecord.UUTInfo.UUTID = tuut.UUTID;

                            if (tuut.ManufactureDate != null)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = tuut.ManufactureDate.Value;
                            }
                            if (tuut.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = tuut.Customer.Name;
                            }
                            tempUUT = tuut;
                        }
                    }
                }
                else if (TaskNameChoose == (int)Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant.TaskNameNo.No40)
                {
                    if (taskName != null)
                    {
                        // Keys on ReserveNoOne; the row supplies SampleNo, ConsignationNo and
                        // ReserveNoTwo but not ReserveNoOne.
                        calibrationRecord.UUTInfo.ReserveNoOne = taskName;

                        int uutID = calibrationRecord.UUTInfo.UUTType.UUTTypeID;

                        // Filter on ReserveNoOne with the same type, deletion and ordering rules
                        // as the other branches.
                        context.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.UUTTypeID == uutID && t.ReserveNoOne == taskName).OrderByDescending(t => t.UpdateDate).Load();

                        if (context.UUTs.Local.Count > 0)
                        {
                            UUT tuut = context.UUTs.Local[0];

                            calibrationRecord.UUTInfo.UUTName = tuut.Name;
                            calibrationRecord.UUTInfo.FactoryNo = tuut.FactoryNo;
                            calibrationRecord.UUTInfo.SampleNo = tuut.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = tuut.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = tuut.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoTwo = tuut.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = tuut.Model;

                            calibrationRecord.UUTInfo.UUTID = tuut.UUTID;

                            if (tuut.ManufactureDate != null)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = tuut.ManufactureDate.Value;
                            }
                            if (tuut.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = tuut.Customer.Name;
                            }
                            tempUUT = tuut;
                        }
                    }
                }
                else if (TaskNameChoose == (int)Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant.TaskNameNo.No50)
                {
                    if (taskName != null)
                    {
                        // Keys on ReserveNoTwo; the row supplies ReserveNoOne among the copied
                        // fields.
                        calibrationRecord.UUTInfo.ReserveNoTwo = taskName;

                        int uutID = calibrationRecord.UUTInfo.UUTType.UUTTypeID;

                        // Filter on ReserveNoTwo; the first entry in Local afterwards is the
                        // newest match.
                        context.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.UUTTypeID == uutID && t.ReserveNoTwo == taskName).OrderByDescending(t => t.UpdateDate).Load();

                        if (context.UUTs.Local.Count > 0)
                        {
                            UUT tuut = context.UUTs.Local[0];

                            calibrationRecord.UUTInfo.UUTName = tuut.Name;
                            calibrationRecord.UUTInfo.FactoryNo = tuut.FactoryNo;
                            calibrationRecord.UUTInfo.SampleNo = tuut.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = tuut.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = tuut.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = tuut.ReserveNoOne;
                            calibrationRecord.UUTInfo.Model = tuut.Model;

                            calibrationRecord.UUTInfo.UUTID = tuut.UUTID;

                            if (tuut.ManufactureDate != null)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = tuut.ManufactureDate.Value;
                            }
                            if (tuut.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = tuut.Customer.Name;
                            }
                            tempUUT = tuut;
                        }
                    }
                }
                else
                {
                    if (taskName != null)
                    {
                        // Default branch: the task name is treated as the factory number. The row
                        // then supplies every field except FactoryNo.
                        calibrationRecord.UUTInfo.FactoryNo = taskName;

                        int uutID = calibrationRecord.UUTInfo.UUTType.UUTTypeID;
                        string factoryNO = calibrationRecord.UUTInfo.FactoryNo;//该变量不能放入lambada表达式中会报错

                        // The query compares against the local copy factoryNO, which equals
                        // taskName at this point.
                        context.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.UUTTypeID == uutID && t.FactoryNo == factoryNO).OrderByDescending(t => t.UpdateDate).Load();

                        if (context.UUTs.Local.Count > 0)
                        {
                            UUT tuut = context.UUTs.Local[0];

                            calibrationRecord.UUTInfo.UUTName = tuut.Name;
                            calibrationRecord.UUTInfo.SampleNo = tuut.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = tuut.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = tuut.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = tuut.ReserveNoOne;
                            calibrationRecord.UUTInfo.ReserveNoTwo = tuut.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = tuut.Model;

                            calibrationRecord.UUTInfo.UUTID = tuut.UUTID;

                            if (tuut.ManufactureDate != null)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = tuut.ManufactureDate.Value;
                            }
                            if (tuut.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = tuut.Customer.Name;
                            }
                            tempUUT = tuut;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the record's data is filled in. Each side is calculated only when its result
        /// info is non-null, and each calculation reads the shared UUTInfo, which is assigned just
        /// before it. The as-left step runs second, so when both sides exist the overall
        /// CalibrationResult is the as-left TestResult. For example, a failing as-found and a
        /// passing as-left ends with the as-left result.
        /// </summary>
        internal void Initialize_CommonCalculate(CalibrationRecord calibrationRecord, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            if (asFoundResultInfo != null)
            {
                // The as-found data must see the current UUTInfo before Calculate, because the
                // calculation result depends on it.
                calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;

                calibrationRecord.AsFoundData.Calculate();

                // Set provisionally; the as-left block below replaces it whenever as-left results
                // are present.
                calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
            }


            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;

                calibrationRecord.AsLeftData.Calculate();

                // Overwrites any as-found verdict, so the stored result reflects the later as-left
                // state when both exist.
                calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
            }

            // Saving happens in every case, even when both result infos are null and neither
            // calculation ran.
            CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
        }





        #region private function

        /// <summary>
        /// Maps a transmitter output kind to a UUT subtype by numeric code; each output kind
        /// selects its own code, and a value not listed keeps the Voltage subtype assigned as the
        /// initial result.
        /// </summary>
        private UUTType ConvertTranmitterType(TransmitterType transmitter)
        {
            // Pre-assigned so that enum values without a case still return a subtype rather than
            // null from this method.
            UUTType result = UUTTypeHelper.GetUUTSubType(40002010);

            switch (transmitter)
            {
                case TransmitterType.Voltage:
                    result = UUTTypeHelper.GetUUTSubType(40002010);
                    break;
                case TransmitterType.Current:
                    result = UUTTypeHelper.GetUUTSubType(40002020);
                    break;
                case TransmitterType.Frequency:
                    result = UUTTypeHelper.GetUUTSubType(40002030);
                    break;
                case TransmitterType.Resistance:
                    result = UUTTypeHelper.GetUUTSubType(40002040);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Translates the device's transfer function enum into the domain one. Only Linear,
        /// SquareRoot and Square have direct counterparts; Cube, FifthsPower, Custom and Spline all
        /// become Unknow, and any other value stays Linear.
        /// </summary>
        private TransferFunction ConvertTransferFunction(XferFunType funType)
        {
            TransferFunction result = TransferFunction.Linear;

            switch (funType)
            {
                case Selbera.Comm.Devices.DPC2.XferFunType.Linear:
                    result = TransferFunction.Linear;
                    break;
                case Selbera.Comm.Devices.DPC2.XferFunType.SquareRoot:
                    result = TransferFunction.SquareRoot;
                    break;
                case Selbera.Comm.Devices.DPC2.XferFunType.Square:
                    result = TransferFunction.Square;
                    break;
                case Selbera.Comm.Devices.DPC2.XferFunType.Cube:
                    // Functions with no domain equivalent are collapsed into Unknow rather than
                    // approximated.
                    result = TransferFunction.Unknow;
                    break;
                case Selbera.Comm.Devices.DPC2.XferFunType.FifthsPower:
                    result = TransferFunction.Unknow;
                    break;
                case Selbera.Comm.Devices.DPC2.XferFunType.Custom:
                    result = TransferFunction.Unknow;
                    break;
                case Selbera.Comm.Devices.DPC2.XferFunType.Spline:
                    result = TransferFunction.Unknow;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Maps RTD wire counts one to one; any unlisted device value is treated as four-wire.
        /// </summary>
        private RTDWireType ConvertRTDWireType(Selbera.Comm.Devices.DPC2.Wires wireType)
        {
            switch (wireType)
            {
                case Selbera.Comm.Devices.DPC2.Wires.Wire2:
                    return RTDWireType.Wire2;
                case Selbera.Comm.Devices.DPC2.Wires.Wire3:
                    return RTDWireType.Wire3;
                case Selbera.Comm.Devices.DPC2.Wires.Wire4:
                    return RTDWireType.Wire4;
                default:
                    return RTDWireType.Wire4;
            }
        }

        /// <summary>
        /// Derives the pressure sensor kind from the instrument. Instruments that are not
        /// DIPressureInstrument are treated as Gage and so yield G, while a pressure instrument
        /// with a PType outside Gage, Absolute or Diff yields Unknow.
        /// </summary>
        private PressureSensorType SetUUTPressureSensorType(DIInstrument instrument)
        {
            DIPressureType type = DIPressureType.Gage;

            // The type test guards the cast below; without it, the 'as' cast would give null for
            // other instrument kinds and reading PType would throw.
            if (instrument is DIPressureInstrument)
            {
                type = (instrument as DIPressureInstrument).PType;
            }

            switch (type)
            {
                case DIPressureType.Gage:
                    return PressureSensorType.G;
                case DIPressureType.Absolute:
                    return PressureSensorType.A;
                case DIPressureType.Diff:
                    return PressureSensorType.D;
                default:
                    return PressureSensorType.Unknow;
            }
        }

        /// <summary>
        /// Pressure transmitter overload: returns the subtype code for the output kind, falling
        /// back to the Voltage code for unlisted kinds.
        /// </summary>
        private int GetTransmitSubUUTTypeConstant(DIPressureTransmitter instrument)
        {
            switch (instrument.TransmitterType)
            {
                case TransmitterType.Voltage:
                    return 10030010;
                case TransmitterType.Current:
                    return 10030020;
                case TransmitterType.Frequency:
                    return 10030030;
                case TransmitterType.Resistance:
                    return 10030040;
                default:
                    return 10030010;
            }
        }

        /// <summary>
        /// Temperature transmitter overload. It uses the same codes that ConvertTranmitterType
        /// passes to GetUUTSubType, including the same Voltage fallback.
        /// </summary>
        private int GetTransmitSubUUTTypeConstant(DITemperatureTransmitter instrument)
        {
            switch (instrument.TransmitterType)
            {
                case TransmitterType.Voltage:
                    return 40002010;
                case TransmitterType.Current:
                    return 40002020;
                case TransmitterType.Frequency:
                    return 40002030;
                case TransmitterType.Resistance:
                    return 40002040;
                default:
                    return 40002010;
            }
        }

        /// <summary>
        /// Overload for temperature transmitters with an integrated sensor; it follows the same
        /// output-kind pattern and Voltage fallback, but uses its own code family.
        /// </summary>
        private int GetTransmitSubUUTTypeConstant(DITemperatureTransmitterWithSensor instrument)
        {
            switch (instrument.TransmitterType)
            {
                case TransmitterType.Voltage:
                    return 22001010;
                case TransmitterType.Current:
                    return 22001020;
                case TransmitterType.Frequency:
                    return 22001030;
                case TransmitterType.Resistance:
                    return 22001040;
                default:
                    return 22001010;
            }
        }

        /// <summary>
        /// Picks the switch subtype code from the switch category; categories without a case fall
        /// back to the Temperature code.
        /// </summary>
        private int GetTemperatureSwtichSubUUTTypeConstant(SwitchCategory switchCategory)
        {
            switch (switchCategory)
            {
                case SwitchCategory.Temperature:
                    return 22000010;
                case SwitchCategory.Pressure:
                    return 22000020;
                case SwitchCategory.Flow:
                    return 22000030;
                default:
                    return 22000010;
            }
        }

        /// <summary>
        /// Shows a localized "import failed" message naming the instrument, then logs the full
        /// exception so the details are kept beyond the message box.
        /// </summary>
        private void ImportErrorMessage(Exception ex, string instrumentName)
        {
            // Both strings are resolved before the dispatcher call, so the lambda only captures
            // finished text.
            string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");

            string message = string.Format("{0} {1}", instrumentName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));

            // The message box is raised through DispatcherInvoke rather than directly, so this
            // helper can be called from import code that is not on the dispatcher's thread.
            DispatcherInvoke(() =>
            {
                ACalMessageBox.ShowInfo(info, message);
            });

            Cal2Logger.Instance.Exception(ex);
        }

        /// <summary>
        /// 存储自定义准确度
        /// </summary>
        /// <param name="CustomAccuracyList"></param>
        /// <param name="accuracy"></param>
        /// <param name="subType"></param>
        private void SaveCustomAccuracy(ObservableCollection<double> CustomAccuracyList, double accuracy, string subType)
        {
            // The value is appended without a duplicate check, and the caller's collection is
            // mutated, so the in-memory list and the stored setting stay in step.
            CustomAccuracyList.Add(accuracy);

            // Reads and writes the "CalSettings" section; the subtype string is the key, so each
            // subtype keeps its own list.
            SystemSetDAO dao = new SystemSetDAO(string.Empty, "CalSettings");

            // The whole list is rewritten each time as a single ':'-joined value, replacing the
            // previously stored one for this subtype.
            dao.SetValue(string.Empty, "CalSettings", "CustomAccuracyList", subType, CustomAccuracyList.ToArray().JoinWithIC(":"));

            // Nothing is persisted until Save is called; SetValue alone only stages the change on
            // the DAO.
            dao.Save();
        }

        /// <summary>
        /// Chooses the record's calibration interval. A stored UUT's own interval wins only when
        /// both its value and date type are set; otherwise the period definition for the record's
        /// UUTInfo is used. If neither source applies, the interval fields keep their previous
        /// values.
        /// </summary>
        private void SetCalInterval(CalibrationRecord calibrationRecord, UUT tempUUT)
        {

            // The list of interval date types is always loaded, even when no interval value is
            // assigned below, so choices are available either way.
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();

            // Requiring both fields avoids pairing a value with a missing unit, or a unit with no
            // value.
            if (tempUUT != null && (tempUUT.CalInterval != null && tempUUT.CalIntervalDateType != null))
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = tempUUT.CalInterval;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = tempUUT.CalIntervalDateType;
            }
            else
            {
                // Fallback lookup is driven by UUTInfo, so UUTInfo should be populated (for
                // example by Initialize_UUTDetailInfo) before this runs.
                CalibratingPeriodDefinition calPeriodDef = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                if (calPeriodDef != null)
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = calPeriodDef.Value;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = calPeriodDef.DateType.ID;
                }
            }
        }
        /// <summary>
        /// Returns Symmetric unless the configured company matches one specific value and the
        /// test's process setting is one-way. A null testInfo or ProcessSetting keeps Symmetric.
        /// </summary>
        private CalibrationPointDivisionMethod SetDivisionMethod(DITTestInfo testInfo)
        {
            CalibrationPointDivisionMethod divisionMethod = CalibrationPointDivisionMethod.Symmetric;
            // One-way division is only honored under this company setting; for every other
            // company, a one-way process still yields Symmetric.
            if (ACalProductInfo.Company == CompanyName.Zenlebex)
            {
                if (testInfo != null && testInfo.ProcessSetting != null)
                    if (testInfo.ProcessSetting.ProcessMode == DIStroke.OneWay)
                        divisionMethod = CalibrationPointDivisionMethod.OneWay;
            }
            return divisionMethod;
        }

        #endregion

        #region DIInstrumentToUUT
        /// <summary>
        /// Builds a UUT from a device instrument description. The base info is filled first, using
        /// the shared context and reporting through isNew, and then one category-specific
        /// initializer adds its fields. Categories without a case return a UUT carrying only the
        /// base info.
        /// </summary>
        public UUT DIInstrumentToUUT(DIInstrument dIInstrument, ref bool isNew)
        {
            //试图从数据库总取出校准器，如果没有则插入一条数据，否则直接返回UUT
            UUT result = new UUT();

            // The context lives only for this call and is disposed after the return value is
            // produced, so the UUT is detached once returned.
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // Must run before the category switch; the specific initializers add to the UUT
                // this call prepares and may replace through the ref parameter.
                Initialize_UUTBaseInfo(dIInstrument, context, ref result, ref isNew);

                switch (dIInstrument.Category)
                {
                    case InstrumentCategory.PressureDialGauge:
                        Initialize_PressureDialGaugeUUT(dIInstrument, ref result);
                        break;
                    case InstrumentCategory.PressureDigitalGauge:
                        Initialize_PressureDigitalGaugeUUT(dIInstrument, ref result);
                        break;
                    case InstrumentCategory.PressureTransmitter:
                        Initialize_PressureTransmitterUUT(dIInstrument, ref result);
                        break;
                    case InstrumentCategory.PressureSwitch:
                        Initialize_PressureSwitchUUT(dIInstrument, ref result);
                        break;
                    case InstrumentCategory.Cc:
                        Initialize_IPConverterUUT(dIInstrument, ref result);
                        break;
                    case InstrumentCategory.PressureSensor:
                        // Pressure sensors are initialized as pressure transmitters under one
                        // company setting, and as sensors for all others.
                        if (ACalProductInfo.Company == CompanyName.Vellelia)
                        {
                            Initialize_PressureTransmitterUUT(dIInstrument, ref result);
                        }
                        else
                        {
                            Initialize_PressureSensorUUT(dIInstrument, ref result);
                        }
                        break;
                    case InstrumentCategory.LoopDisplayer:
                        Initialize_LoopDisplayerUUT(dIInstrument, ref result);
                        break;
                    case InstrumentCategory.LoopTransmitter:
                        Initialize_LoopTransmitterUUT(dIInstrument, ref result);
                        break;
                    case InstrumentCategory.SignalIsolator:
                        Initialize_SignalIsolatorUUT(dIInstrument, ref result);
                        break;
                    case InstrumentCategory.LimitSwitch:
                        Initialize_LimitSwitchUUT(dIInstrument, ref result);
                        break;
                    case InstrumentCategory.TemperatureIndicator:
                        Initialize_TemperatureIndicatorUUT(dIInstrument, ref result);
                        break;
                    case InstrumentCategory.TemperatureTransmitter:
                        Initialize_TemperatureTransmitterUUT(dIInstrument, ref result);
                        break;
                    case InstrumentCategory.TemperatureSwitch:
                        Initialize_TemperatureSwitchUUT(dIInstrument, ref result);
                        break;
                    case InstrumentCategory.TemperatureSwitchWithSensor:
                        Initialize_TemperatureSwitchWithSensorUUT(dIInstrument, ref result);
                        break;
                    case InstrumentCategory.TemperatureTransmitterWithSensor:
                        Initialize_TemperatureTransmitterWithSensorUUT(dIInstrument, ref result);
                        break;
                    case InstrumentCategory.TemperatureIndicatorWithSensor:
                        Initialize_TemperatureIndicatorWithSensorUUT(dIInstrument, ref result);
                        break;
                    case InstrumentCategory.DpFlowmeter:
                        Initialize_DPFlowmeterUUT(dIInstrument, ref result);
                        break;
                    case InstrumentCategory.InstantaneousFlowmeter:
                        Initialize_InstantaneousFlowmeterUUT(dIInstrument, ref result);
                        break;
                    case InstrumentCategory.FlowIntegrator:
                        Initialize_FlowIntegratorUUT(dIInstrument, ref result);
                        break;
                    case InstrumentCategory.VortexFlowmeter:
                        Initialize_VortexFlowmeterUUT(dIInstrument, ref result);
                        break;
                    // Unlisted categories are not an error: the base-only UUT is still returned.
                    default:
                        break;
                }
                return result;
            }

        }

        #endregion



    }
}
