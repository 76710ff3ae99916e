/*
 * Defines uncertainty-component data sources whose values are computed from a calibration record
 * by a delegate supplied at construction. A static constructor builds a fixed set of shared
 * instances. Each instance gets a display name, a resource key, an ID, a UUT class ID and one
 * ComponentDataSourceMothedLab method. Static properties expose these instances, and two factory
 * methods bundle subsets of them into lists for callers. At evaluation time GetValueWithObject
 * forwards the record, set point, unit, index and unit string to the stored delegate, and returns
 * NaN when no record is given.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.Util;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using System.Collections.ObjectModel;

namespace Cal2.DomainModel.Uncertainty.Components.ComponentDataSources
{
    [Serializable]
    public class CalRecordDataSource : ComponentDataSourceBase
    {
        /// <summary>
        /// Signature every value function must match; unitString is passed by ref so the function
        /// can report the unit of the number it returns, not just the number.
        /// </summary>
        public delegate double GetDataValue(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString);

        /// <summary>
        /// Passes an empty string as the base class's last argument; all value logic lives in func,
        /// which GetValueWithObject calls later.
        /// </summary>
        public CalRecordDataSource(string name, string resxname, int id, int uutClassID, GetDataValue func)
            : base(name, resxname, id, uutClassID, "")
        {
            this.GetValue = func;
        }

        private GetDataValue _GetValue;
        /// <summary>
        /// Settable after construction, so the function behind one of the shared static instances
        /// can be swapped, and that change reaches every caller holding the instance.
        /// </summary>
        public GetDataValue GetValue
        {
            get { return _GetValue; }
            set { _GetValue = value; }
        }


        /// <summary>
        /// Builds a new list on each call, but its four entries are the shared static instances, so
        /// a change made to one of them (for example to TemperaturEeffect's Parameters) is seen
        /// through every list and property.
        /// </summary>
        public static List<ComponentDataSourceBase> GetAllCalRecordDataSources()
        {
            return new List<ComponentDataSourceBase>(){
                HeightEffect,
                TemperaturEeffect,
                DewpointErrorForHumidity,
                TemperatureErrorForHumidity
            };
        }

        /// <summary>
        /// Groups CycleSensitivity and the four differential electric signal sources in a fresh
        /// list per call; the instances themselves are shared, as in GetAllCalRecordDataSources.
        /// </summary>
        public static List<ComponentDataSourceBase> GetSensitivityAllUUTInfoDataSources()
        {
            return new List<ComponentDataSourceBase>
            {
                CycleSensitivity,

                UUTDifferentialElectricSignalCool,
                UUTDifferentialElectricSignalRefDutRatio,

                REFDifferentialElectricSignal,
                REFDifferentialElectricSignalReciprocal
            };
        }

        /// <summary>
        /// A null record short-circuits to NaN without invoking the delegate and leaves unitString
        /// untouched; otherwise the delegate's result, and any unit it writes into unitString, pass
        /// straight back to the caller.
        /// </summary>
        public override double GetValueWithObject(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            if (record != null)
            {
                return GetValue(record, setpoint, setpointunit, setpointIndex, ref unitString);
            }
            return Double.NaN;
        }
        #region Static Members

        private static CalRecordDataSource _REFDifferentialElectricSignal;
        private static CalRecordDataSource _REFDifferentialElectricSignalReciprocal;
        private static CalRecordDataSource _UUTDifferentialElectricSignalCool;
        private static CalRecordDataSource _UUTDifferentialElectricSignalRefDutRatio;
        private static CalRecordDataSource _SetPoint;
        private static CalRecordDataSource _MediumDensity;
        private static CalRecordDataSource _GravityAcceleration;
        private static CalRecordDataSource _DeltaH;
        private static CalRecordDataSource _HeightEffect;
        private static CalRecordDataSource _TemperaturEeffect;

        /// <summary>
        /// Runs once before any static member is first used, so the lists and properties in this
        /// class see the instances created here rather than unset fields.
        /// </summary>
        static CalRecordDataSource()
        {
            _REFDifferentialElectricSignal = new CalRecordDataSource("标准微分电信号", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_REFDIFFERENTIALPOTENTIAL", 2000001, 200, ComponentDataSourceMothedLab.REFDifferentialElectricSignal);
            _UUTDifferentialElectricSignalCool = new CalRecordDataSource("冷端微分电信号", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_DUTDIFFERENTIALPOTENTIALT_COOL", 2000002, 200, ComponentDataSourceMothedLab.UUTDifferentialElectricSignalCool);
            _UUTDifferentialElectricSignalRefDutRatio = new CalRecordDataSource("微分电信号被检标准比", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_DIFFERENTIALPOTENTIALT_DUTREFRATIO", 2000003, 200, ComponentDataSourceMothedLab.UUTDifferentialElectricSignalRefDutRatio);
            _REFDifferentialElectricSignalReciprocal = new CalRecordDataSource("标准微分电信号倒数", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_REFDIFFERENTIALPOTENTIALRECIPROCAL", 2000004, 200, ComponentDataSourceMothedLab.REFDifferentialElectricSignalReciprocal);
            _HeightEffect = new CalRecordDataSource("高度差影响", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_HEIGHTDIFFERENCE", 1000003, 100, ComponentDataSourceMothedLab.HeightEffect);
            _TemperaturEeffect = new CalRecordDataSource("环境温度影响", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_ENVIRONMENTTEMPERATURE", 1000004, 100, ComponentDataSourceMothedLab.TemperaturEeffect);

            // Replaces the Parameters collection inherited from the base with a new one holding a
            // single non-system, manually sourced parameter with default value 0.0004; it is the
            // only instance here given parameters.
            _TemperaturEeffect.Parameters = new ObservableCollection<ComponentCalParameter>();
            _TemperaturEeffect.Parameters.Add(new ComponentCalParameter { IsSystem = false, Name = "温度系数", ParameterValue = 0.0004, IsManualDataSource = true });

            // CycleSensitivity and the two humidity sources below are also created in this
            // constructor, although their backing fields are declared after the Static Members
            // region.
            _CycleSensitivity = new CalRecordDataSource("周期灵敏度", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_CYCLESENSITIVITY", 1000005, 100, ComponentDataSourceMothedLab.CycleSensitivity);

            _DewpointErrorForHumidity = new CalRecordDataSource("露点误差引起湿度误差", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_DEWPOINTHUMIDITY", 6000004, 600, ComponentDataSourceMothedLab.DewpointErrorForHumidity);
            _TemperatureErrorForHumidity = new CalRecordDataSource("温度误差引起湿度误差", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_TEMPERATUREHUMIDITY", 6000005, 600, ComponentDataSourceMothedLab.TemperatureErrorForHumidity);
        }

        public static CalRecordDataSource REFDifferentialElectricSignal
        {
            get { return _REFDifferentialElectricSignal; }
        }



        public static CalRecordDataSource REFDifferentialElectricSignalReciprocal
        {
            get { return _REFDifferentialElectricSignalReciprocal; }
        }

        public static CalRecordDataSource UUTDifferentialElectricSignalCool
        {
            get { return _UUTDifferentialElectricSignalCool; }
        }

        public static CalRecordDataSource UUTDifferentialElectricSignalRefDutRatio
        {
            get { return _UUTDifferentialElectricSignalRefDutRatio; }
        }


        public static CalRecordDataSource SetPoint
        {
            get { return _SetPoint; }
        }

        public static CalRecordDataSource MediumDensity
        {
            get { return _MediumDensity; }
        }

        public static CalRecordDataSource GravityAcceleration
        {
            get { return _GravityAcceleration; }
        }

        public static CalRecordDataSource DeltaH
        {
            get { return _DeltaH; }
        }

        public static CalRecordDataSource HeightEffect
        {
            get { return _HeightEffect; }
        }

        public static CalRecordDataSource TemperaturEeffect
        {
            get { return _TemperaturEeffect; }
        }
        #endregion

        private static CalRecordDataSource _DewpointErrorForHumidity;
        private static CalRecordDataSource _TemperatureErrorForHumidity;
        public static CalRecordDataSource DewpointErrorForHumidity
        {
            get { return CalRecordDataSource._DewpointErrorForHumidity; }
        }
        public static CalRecordDataSource TemperatureErrorForHumidity
        {
            get { return CalRecordDataSource._TemperatureErrorForHumidity; }
        }
        private static CalRecordDataSource _CycleSensitivity;
        public static CalRecordDataSource CycleSensitivity
        {
            get { return CalRecordDataSource._CycleSensitivity; }
        }
    }
}
