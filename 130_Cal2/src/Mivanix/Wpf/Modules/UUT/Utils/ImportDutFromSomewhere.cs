/*
 * Provides the base for turning imported data into UUT records. A subclass is meant to be driven
 * in three steps: load configuration, read data into a list of UUT instances, then fill in
 * required fields and validate them. The base versions of these steps do nothing and report
 * failure. CreateDutInstance builds one UUT with defaults chosen from its class ID and type ID:
 * input signal, tolerance type, work medium, electric contact settings, a 4 to 20 mA output for
 * one type, temperature accuracy types and a calibration interval read through
 * CalibratingPeriodDAO.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.Entities;
using Newtonsoft.Json;
using System.Net.Http;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Domain;
using Cal2.Util;
using System.Runtime.Serialization.Formatters;
using System.ComponentModel.DataAnnotations;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.Modules.UUT.Constants;

namespace Cal2.Wpf.Modules.UUT.Utils
{
    public class ImportDutFromSomewhere
    {
        /// <summary>
        /// LoadConfig
        /// </summary>
        public virtual bool LoadConfig()
        {
            // Base version loads nothing and reports failure.
            return false;
        }

        /// <summary>
        /// read data and change into duts
        /// </summary>
        public virtual List<DomainModel.UUT> ReadData()
        {
            // Base version returns null, not an empty list, so a caller of the unoverridden method
            // must handle null.
            return null;
        }

        /// <summary>
        /// fill in necessary, and validate dut instances
        /// </summary>
        /// <param name="duts"></param>
        /// <param name="dutValidResults"></param>
        /// <returns></returns>
        public virtual bool FillInNecessaryAndValidate(ref List<DomainModel.UUT> duts, out List<InstanceValidateResult> dutValidResults)
        {
            // The list is passed by ref so an override can replace the whole list, not just edit
            // its items; here the results stay null and the method reports failure.
            dutValidResults = null;
            return false;
        }

        #region privateSubMethod
        /// <summary>
        /// Builds a new UUT for the given type. Fields the import is expected to supply are left
        /// null, and the rest get defaults picked from the class ID and type ID, with creation and
        /// update times both set to the same current time.
        /// </summary>
        protected virtual DomainModel.UUT CreateDutInstance(UUTType dutType)
        {
            DomainModel.UUT duts = new DomainModel.UUT();
            DateTime now = DateTime.Now;
            duts.UUTClassID = dutType.ClassID;
            duts.UUTTypeID = dutType.UUTTypeID;
            // The category ID is fixed to "1", and the UUTCategory object is given the same ID so
            // the two agree.
            duts.NewCategoryID = "1";
            duts.UUTCategory = new UUTCategory { NewCategoryID = duts.NewCategoryID };
            duts.Customer = null;
            duts.ConsignationNo = null;
            duts.SampleNo = null;
            duts.ReserveNoOne = null;
            duts.ReserveNoTwo = null;
            duts.ReceiveDate = null;
            duts.Model = null;
            // Reads the global default service condition, so
            // GlobalParam.Instance.DefaultServiceCondition must be set before a UUT is created.
            duts.ServiceConditionID = GlobalParam.Instance.DefaultServiceCondition.ID;
            //根据dut类型判断默认信号类型
            switch (duts.UUTClassID)
            {
                // Only the pressure, temperature and process classes get an input signal type
                // here; any other class keeps the UUT's default. Pressure also gets sensor type G.
                case UUTClassificationConstant.PRESSURE_INSTRUMENTS:
                    duts.SensorType = (byte)PressureSensorType.G.TypeID;
                    duts.InputSignalTypeID = SignalType.Pressure.ID;
                    break;
                case UUTClassificationConstant.TEMPERATURE_INSTRUMENTS:
                    duts.InputSignalTypeID = SignalType.Temperature.ID;
                    break;
                case UUTClassificationConstant.PROCESS_INSTRUMENTS:
                    duts.InputSignalTypeID = SignalType.Unknow.ID;
                    break;
            }

            // The tolerance type depends on ACalProductInfo.Company: VerificationLevel for one
            // company value, FullSpan for every other.
            duts.ToleranceType = ACalProductInfo.Company == CompanyName.Mivanix ? AccuracyType.VerificationLevel.TypeID : AccuracyType.FullSpan.TypeID;
            // Gauge_Normal, AnalogIndicator and MovingCoilInstrument get the air medium, the three
            // DigitalIndicator types get gas, and every other type falls back to air. The text
            // comes from LanguageHelper, so it follows the current UI language.
            if (duts.UUTTypeID == (int)UUTTypeEnum.Gauge_Normal || duts.UUTTypeID == (int)UUTTypeEnum.AnalogIndicator || duts.UUTTypeID == (int)UUTTypeEnum.MovingCoilInstrument)
                duts.WorkMedium = LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_AIR");
            else if (duts.UUTTypeID == (int)UUTTypeEnum.DigitalIndicator || duts.UUTTypeID == (int)UUTTypeEnum.DigitalIndicator_zero || duts.UUTTypeID == (int)UUTTypeEnum.DigitalIndicator_zero_extend)
                duts.WorkMedium = LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_GAS");
            else
                duts.WorkMedium = LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_AIR");
            duts.IsCycleCal = true;
            byte calIntervalValue, calIntervalDateTypeID;
            // The interval values are copied only when the lookup reports success, so a false
            // result would leave the UUT's own defaults in place.
            if (TryGetSystemSetCalInterval(dutType, out calIntervalValue, out calIntervalDateTypeID))
            {
                duts.CalInterval = calIntervalValue;
                duts.CalIntervalDateType = calIntervalDateTypeID;
            }
            duts.CalDate = null;
            duts.DueDate = null;
            duts.ManufacturerName = null;
            duts.InstallLocation = null;
            duts.InstallMode = null;
            duts.Remark = null;
            duts.CreateDate = now;
            duts.UpdateDate = now;
            // The operator is the logged-in user of the running application, so
            // Application.Current must implement IApp.
            duts.Operator = (System.Windows.Application.Current as IApp).LoginUser;
            duts.IsUserPluinUUT = false;
            duts.Shotpin = false;
            // Moving-coil and analog indicator types start as direct-operated electric contact
            // gauges with two-point adjustment.
            if (duts.UUTTypeID == (int)UUTTypeEnum.MovingCoilInstrument || duts.UUTTypeID == (int)UUTTypeEnum.AnalogIndicator)
            {
                duts.ElectricContactType = ElectricContactPressureGaugeType.DirectOperated;
                duts.ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.TwoAdjustment;
            }
            if (duts.UUTTypeID == (int)UUTTypeEnum.DigitalIndicator_zero)
            {
                // DigitalIndicator_zero gets a linear electric output from 4 to 20 in mA. The
                // display string is built from those fields, giving "(4~20)" followed by the unit
                // name.
                duts.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                duts.OutputSignalLRV = 4;
                duts.OutputSignalURV = 20;
                duts.OutputSignalUnit = ElectricSignalUnit.mA.Name;
                duts.OutputSignalString = string.Format("({0}~{1}){2}", duts.OutputSignalLRV, duts.OutputSignalURV, duts.OutputSignalUnit);
                duts.TransferFuncation = (byte)TransferFunction.Linear.ID;
            }

            //如果是温度
            if (duts.UUTClassID == (int)UUTClassEnum.Temperature)
            {
                // Every temperature-class UUT starts with TCDiameter 0.3, and then the accuracy
                // type is picked by type ID.
                duts.TCDiameter = 0.3;
                // Types not listed keep the UUT's default accuracy type. TempMeasurementInstrment,
                // TempSwitchInstrment and TempSwitchInstrment_zero_extend also set a second
                // accuracy type.
                switch (duts.UUTTypeID)
                {
                    case (int)UUTTypeEnum.StandardTempPointMeter:
                        duts.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.RegularLevel;
                        break;
                    case (int)UUTTypeEnum.TempCouple0:
                        duts.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.ACalLevel;
                        break;
                    case (int)UUTTypeEnum.TempCouple2:
                        duts.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.ACalLevel;
                        break;
                    case (int)UUTTypeEnum.TempCouple3:
                        duts.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.ACalLevel;
                        break;
                    case (int)UUTTypeEnum.ConductorRes2:
                        duts.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.FullSpan;
                        break;
                    case (int)UUTTypeEnum.TempMeasurementInstrment:
                        duts.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.FixedValue;
                        duts.SelectedTemperatureAccuracyType2 = DomainModel.Temperatures.TemperatureAccuracyType.FixedValue;
                        break;

                    case (int)UUTTypeEnum.TempTransducerInstrment:
                        duts.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.FullSpan;
                        break;

                    case (int)UUTTypeEnum.TempSwitchInstrment:
                        duts.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.FixedValue;
                        duts.SelectedTemperatureAccuracyType2 = DomainModel.Temperatures.TemperatureAccuracyType.FixedValue;
                        break;

                    case (int)UUTTypeEnum.TempMeasurementInstrment_Zero:
                        duts.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.FixedValue;
                        break;

                    case (int)UUTTypeEnum.TempTransducerInstrment_Zero:
                        duts.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.FullSpan;
                        break;

                    case (int)UUTTypeEnum.TempTransducerInstrment_Zero_extend:
                        duts.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.FullSpan;
                        break;

                    case (int)UUTTypeEnum.TempSwitchInstrment_zero:
                        duts.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.FullSpan;
                        break;

                    case (int)UUTTypeEnum.TempMeasurementInstrment_Zero_extend:
                        duts.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.FixedValue;
                        break;

                    case (int)UUTTypeEnum.TempSwitchInstrment_zero_extend:
                        duts.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.FullSpan;
                        duts.SelectedTemperatureAccuracyType2 = DomainModel.Temperatures.TemperatureAccuracyType.FixedValue;
                        break;
                }
            }

            return duts;
        }

        /// <summary>
        /// Starts from 12 months, then overwrites both values with the period definition stored for
        /// the UUT type. The values are narrowed to byte, so they must fit in 0 to 255. The method
        /// returns true whenever it reaches its end.
        /// </summary>
        private bool TryGetSystemSetCalInterval(UUTType dutType, out byte calIntervalValue, out byte calIntervalDateTypeID)
        {
            calIntervalValue = 12;
            calIntervalDateTypeID = (byte)DomainModel.Common.CalibrationIntervalDateType.Months.ID;

            CalibratingPeriodDefinition def = CalibratingPeriodDAO.GetData(dutType.UUTTypeID);

            calIntervalValue = (byte)def.Value;
            calIntervalDateTypeID = (byte)def.DateType.ID;

            return true;
        }
        #endregion
    }
}
