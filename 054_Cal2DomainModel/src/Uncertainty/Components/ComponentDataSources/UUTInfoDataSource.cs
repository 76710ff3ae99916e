/*
 * Defines a fixed catalog of uncertainty-component data sources that read a value from a
 * calibration record's UUT information. Each instance pairs a display name, a resource key, a
 * numeric id and a UUT class id with a GetDataValue delegate. The static constructor creates the
 * shared instances once, and static properties and two list methods hand them out.
 * GetValueWithObject is the entry point: it passes the record's UUTInfo and the set-point details
 * to the delegate, which returns the number and may set the unit text.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Uncertainty;
using System.Windows;

namespace Cal2.DomainModel.Uncertainty.Components.ComponentDataSources
{
    [Serializable]
    public class UUTInfoDataSource : ComponentDataSourceBase
    {
        /// <summary>
        /// Delegate that does the actual lookup. GetValueWithObject calls it without a null check,
        /// so it must be set before use.
        /// </summary>
        private GetDataValue _GetValue;

        private static UUTInfoDataSource _CompensatingValue;
        private static UUTInfoDataSource _UUTDifferentialElectricSignal;
        private static UUTInfoDataSource _UUTDifferentialElectricSignalReciprocal;
        private static UUTInfoDataSource _UUTDifferentialElectricSignalZero;
        private static UUTInfoDataSource _PressureTransmitterInputRange;
        private static UUTInfoDataSource _PressureTransmitterOutputRange;
        private static UUTInfoDataSource _PressureInputOutputRatio;
        private static UUTInfoDataSource _TemperatureInputOutputRatio;
        private static UUTInfoDataSource _PressureUUTResolution;
        private static UUTInfoDataSource _PressureUUTDivisionValue;
        private static UUTInfoDataSource _TemperatureUUTResolution;
        private static UUTInfoDataSource _TemperatureUUTDivisionValue;
        private static UUTInfoDataSource _HumidityUUTResolution;
        private static UUTInfoDataSource _TempUUTResolution;
        private static UUTInfoDataSource _TempInputOutputRatio;
        private static UUTInfoDataSource _HumidityInputOutputRatio;


        /// <summary>
        /// The base class receives the name, resource key, id and class id; only the delegate is
        /// kept here.
        /// </summary>
        public UUTInfoDataSource(string name,string resxname,int id,int uutClassID, GetDataValue func)
            : base(name, resxname, id, uutClassID, "")
        {
            GetValue = func;
        }

        public GetDataValue GetValue
        {
            get { return _GetValue; }
            set { _GetValue = value; }
        }

        /// <summary>
        /// Takes only UUTInfo from the record. The setpoint, unit, index and unitString go straight
        /// to the delegate, which may rewrite unitString.
        /// </summary>
        public override Double GetValueWithObject(CalibrationRecord record, Double setpoint, String setpointunit, int setpointIndex,
            ref string unitString)
        {
            if (record != null)
            {
                return GetValue(record.UUTInfo, setpoint, setpointunit, setpointIndex, ref unitString);
            }

            // A null record yields NaN and leaves unitString unchanged, so callers should test the
            // result with double.IsNaN rather than ==.
            return Double.NaN;
        }

        /// <summary>
        /// Signature for the lookup functions. The ref parameter lets a function report the unit of
        /// the value it returns.
        /// </summary>
        public delegate Double GetDataValue(Calibration.UUTInfo.UUTBaseInfo uutInfo, Double setpoint, string setpointunit, int setpointIndex,
            ref String unitString);

        /// <summary>
        /// Runs once before any static member is first used, so the properties and list methods
        /// below see these instances. Every caller shares the same objects.
        /// </summary>
        static UUTInfoDataSource()
        {
           
            _UUTDifferentialElectricSignal = new UUTInfoDataSource("被检微分电信号", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_DUTDIFFERENTIALPOTENTIALT", 2002002,200,
                ComponentDataSourceMothedLab.UUTDifferentialElectricSignal);
            _UUTDifferentialElectricSignalReciprocal = new UUTInfoDataSource("被检微分电信号倒数", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_DUTDIFFERENTIALPOTENTIALTRECIPROCAL", 2002004, 200,
                ComponentDataSourceMothedLab.UUTDifferentialElectricSignalReciprocal);
           
           
        
            // Shares its display name and resource key with PressureInputOutputRatio; the id and
            // the class id (200 versus 100) tell the two apart.
            _TemperatureInputOutputRatio = new UUTInfoDataSource("输入输出比", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_INPUTOUTPUTRATIO", 2002005,200,ComponentDataSourceMothedLab.TemperatureInputOutputRatio);
      
            _TemperatureUUTResolution = new UUTInfoDataSource("温度分辨力", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_TEMPERATURESOLUTION", 2002006, 200,ComponentDataSourceMothedLab.TemperatureUUTResolution);
      
            _TemperatureUUTDivisionValue = new UUTInfoDataSource("温度分度值", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_TEMPERATUREDIVISIONVALUE", 2002007,200,ComponentDataSourceMothedLab.TemperatureUUTResolution);
           

            _PressureInputOutputRatio = new UUTInfoDataSource("输入输出比", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_INPUTOUTPUTRATIO", 1002002,100, ComponentDataSourceMothedLab.PressureInputOutputRatio);
      

            _PressureUUTDivisionValue = new UUTInfoDataSource("被测压力表分度值", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_PRESSUREDIVISIONVALUE", 1002003, 100,ComponentDataSourceMothedLab.PressureUUTResolution);
        
            _PressureUUTResolution = new UUTInfoDataSource("被测压力表分辨力", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_PRESSURERESOLUTION", 1002004, 100, ComponentDataSourceMothedLab.PressureUUTResolution);
          
            _TempUUTResolution = new UUTInfoDataSource("温度分辨力", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_TEMPERATURESOLUTION", 6002001, 600, ComponentDataSourceMothedLab.TempUUTResolution);

            _HumidityUUTResolution = new UUTInfoDataSource("湿度分辨力", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_HUMIDITYSOLUTION", 6002002,600, ComponentDataSourceMothedLab.HumidityUUTResolution);

            // Class 600 ratio sources use their own resource keys for temperature and humidity,
            // unlike the single key shared by the class 100 and 200 ratios.
            _TempInputOutputRatio = new UUTInfoDataSource("温度输入输出比", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_INPUTOUTPUTRATIO_TEMPERATURE", 6002003, 600, ComponentDataSourceMothedLab.TempInputOutputRatio);

            _HumidityInputOutputRatio = new UUTInfoDataSource("湿度输入输出比", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_INPUTOUTPUTRATIO_HUMIDITY", 6002004, 600, ComponentDataSourceMothedLab.HumidityInputOutputRatio);

        }

        /// <summary>
        /// Builds a new list on each call, so callers may add or remove entries freely, but the six
        /// entries are the shared static instances. These are the resolution and division-value
        /// sources.
        /// </summary>
        public static List<ComponentDataSourceBase> GetAllUUTInfoDataSources()
        {
            return new List<ComponentDataSourceBase>()
            {  PressureUUTResolution,PressureUUTDivisionValue,
                TemperatureUUTResolution,TemperatureUUTDivisionValue, TempUUTResolution,HumidityUUTResolution 
            };
        }

        /// <summary>
        /// Same pattern for the six sensitivity sources: the input-output ratios, the differential
        /// electric signal and its reciprocal.
        /// </summary>
        public static List<ComponentDataSourceBase> GetSensitivityAllUUTInfoDataSources()
        {
            return new List<ComponentDataSourceBase>()
            {  PressureInputOutputRatio, TemperatureInputOutputRatio,
                UUTDifferentialElectricSignal,UUTDifferentialElectricSignalReciprocal,TempInputOutputRatio,HumidityInputOutputRatio
            };
        }

        /// <summary>
        /// Each property below returns its static field as is; none of them creates an instance.
        /// </summary>
        public static UUTInfoDataSource CompensatingValue
        {
            get { return UUTInfoDataSource._CompensatingValue; }
        }
       

        public static UUTInfoDataSource UUTDifferentialElectricSignal
        {
            get { return UUTInfoDataSource._UUTDifferentialElectricSignal; }
        }

        public static UUTInfoDataSource UUTDifferentialElectricSignalReciprocal
        {
            get { return UUTInfoDataSource._UUTDifferentialElectricSignalReciprocal; }
        }

        public static UUTInfoDataSource UUTDifferentialElectricSignalZero
        {
            get { return UUTInfoDataSource._UUTDifferentialElectricSignalZero; }
        }

        public static UUTInfoDataSource PressureTransmitterInputRange
        {
            get { return UUTInfoDataSource._PressureTransmitterInputRange; }
        }

        public static UUTInfoDataSource PressureTransmitterOutputRange
        {
            get { return UUTInfoDataSource._PressureTransmitterOutputRange; }
        }

        public static UUTInfoDataSource PressureInputOutputRatio
        {
            get { return UUTInfoDataSource._PressureInputOutputRatio; }
        }

        public static UUTInfoDataSource TemperatureInputOutputRatio
        {
            get { return UUTInfoDataSource._TemperatureInputOutputRatio; }
        }

        public static UUTInfoDataSource PressureUUTResolution
        {
            get { return UUTInfoDataSource._PressureUUTResolution; }
        }

        public static UUTInfoDataSource PressureUUTDivisionValue
        {
            get { return UUTInfoDataSource._PressureUUTDivisionValue; }
        }

        public static UUTInfoDataSource TemperatureUUTResolution
        {
            get { return UUTInfoDataSource._TemperatureUUTResolution; }
        }

        public static UUTInfoDataSource TemperatureUUTDivisionValue
        {
            get { return UUTInfoDataSource._TemperatureUUTDivisionValue; }
        }


        public static UUTInfoDataSource HumidityUUTResolution
        {
            get { return UUTInfoDataSource._HumidityUUTResolution; }
        }
        public static UUTInfoDataSource TempUUTResolution
        {
            get { return UUTInfoDataSource._TempUUTResolution; }
        }
        public static UUTInfoDataSource TempInputOutputRatio
        {
            get { return UUTInfoDataSource._TempInputOutputRatio; }
        }
        public static UUTInfoDataSource HumidityInputOutputRatio
        {
            get { return UUTInfoDataSource._HumidityInputOutputRatio; }
        }
    }


}
