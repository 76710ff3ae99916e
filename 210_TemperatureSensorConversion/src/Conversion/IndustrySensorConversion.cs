/*
 * Lets the user pick an industrial sensor converter and turns an entered temperature into an
 * electric value. The SensorType setter drives everything else: it sets the RTD flag, the R0 text,
 * the electric unit label and the range notification. SensorConversion hands the same object to
 * the base class. In T2E, thermocouple converters compute E here from the temperature and the
 * reference temperature, while RTD converters go to the base implementation. The range depends on
 * TemperatureUnit, so TemperatureUnitChanged raises its notification again.
 */
using System;
using Cal2.MetrologyBase.Temperatures.Conversions;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase.Temperatures;

namespace TemperatureSensorConversion.Conversion
{
    public class IndustrySensorConversion : SensorConversionBase
    {
        public IndustrySensorConversion()
        {
            // Index 0 is read on the next line, so GetAllConversions must yield at least one
            // converter for a type to be selected at start.
            SensorTypeList = new ObservableCollection<TSensorConverterBase>(TSensorConverterHelper.GetAllConversions());
            if(SensorTypeList != null)SensorType = SensorTypeList[0];
        }

        /// <summary>
        /// 感測器類型列表
        /// </summary>
        private ObservableCollection<TSensorConverterBase> _SensorTypeList;
        public ObservableCollection<TSensorConverterBase> SensorTypeList
        {
            get { return _SensorTypeList; }
            set
            {
                SetPropertyValue(ref _SensorTypeList, value, "SensorTypeList");
            }
        }

        /// <summary>
        /// 感測器類型
        /// </summary>
        private TSensorConverterBase _SensorType;
        public TSensorConverterBase SensorType
        {
            get { return _SensorType; }
            set
            {
                // The side effects below run only when SetPropertyValue returns true.
                if (SetPropertyValue(ref _SensorType, value, "SensorType"))
                {
                    if (value != null)
                    {
                        // IsRTD is assigned inside the test, so it turns false for any non-RTD
                        // type and R0 then keeps its last text.
                        if (IsRTD = value is RTDConverterBase)
                        {
                            // Setting R0 goes through its setter, which parses the text straight
                            // back into this same converter.
                            R0 = (value as RTDConverterBase).R0.ToString();
                        }
                        // Ohm is shown as the symbol, and every other unit falls back to the name
                        // of its enum value.
                        if (value.EUnit == Selbera.Domain.Electricity.ResistanceUnit.Ohm)
                        {
                            ElectricUnitString = "Ω";
                        }
                        else
                        {
                            ElectricUnitString = value.EUnit.ToString();
                        }
                        // The range is computed rather than stored, so its notification must be
                        // raised by hand whenever the sensor changes.
                        RaisePropertyChanged("IndustrySensorTemperatureRange");
                    }
                }
            }
        }

        /// <summary>
        /// 溫度範圍
        /// </summary>
        private TemperatureRange _IndustrySensorTemperatureRange;
        public TemperatureRange IndustrySensorTemperatureRange
        {
            get
            {
                // With no selection or an RTD this returns TemperatureRange.Empty. Any other
                // sensor is read as a thermocouple converter and its range is converted to the
                // current TemperatureUnit.
                if (SensorType == null || IsRTD)
                    return TemperatureRange.Empty;
                return (SensorType as TCConverterBase).Range.ToUnit(TemperatureUnit);
            }
        }

        /// <summary>
        /// 電單位字串
        /// </summary>
        private string _ElectricUnitString;
        public string ElectricUnitString
        {
            get { return _ElectricUnitString; }
            set
            {
                SetPropertyValue(ref _ElectricUnitString, value, "ElectricUnitString");
            }
        }

        /// <summary>
        /// 算溫度或電流方法轉換器
        /// </summary>
        protected override TSensorConverterBase SensorConversion
        {
            get
            {
                // Base-class conversions always use the currently selected SensorType.
                return SensorType;
            }
        }


        public bool IsRTD
        {
            get
            {
                return _IsRTD;
            }
            set
            {
                SetPropertyValue(ref _IsRTD, value, () => IsRTD);
            }
        }
        private bool _IsRTD;


        public string _R0;
        public string R0
        {
            get { return _R0; }
            set
            {
                double result;
                // The text is stored even when it fails to parse or the sensor is not an RTD. In
                // that case the converter keeps its previous R0.
                if (SensorType is RTDConverterBase && Double.TryParse(value, out result))
                {
                    (SensorType as RTDConverterBase).R0 = result;
                }
                SetPropertyValue(ref  _R0, value, "R0");
            }
        }


        /// <summary>
        /// 溫度轉電流
        /// </summary>
        /// <returns></returns>
        public override bool T2E()
        {
            // Temperatures outside the selected sensor's range are rejected before any conversion
            // is tried.
            if (T < IndustrySensorTemperatureRange.Lower.Value || T > IndustrySensorTemperatureRange.Upper.Value)
                return false;
            else if (IsRTD)
                return base.T2E();
            else
            {
                if (SensorConversion != null)
                {
                    var tempvalue = SensorConversion.TtoE(new Temperature(T, TemperatureUnit));
                    // The EMF at the reference temperature is subtracted below. For example,
                    // TtoE(T)=10.0 and TtoE(RefT)=1.0 give E=9.0.
                    var refvalue = SensorConversion.TtoE(new Temperature(RefT, TemperatureUnit));
                    var dcvalue = SensorConversion.DC(new Temperature(T, TemperatureUnit));
                    // A result of -99999 or NaN means a failed conversion; then E and DC keep
                    // their old values and false is returned.
                    if (tempvalue != -99999 && refvalue != -99999 && dcvalue != -99999 && !double.IsNaN(tempvalue)  && !double.IsNaN(dcvalue))
                    {
                        E = tempvalue - refvalue;
                        DC = dcvalue;
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// IndustrySensorTemperatureRange converts to TemperatureUnit, so bindings must read it
        /// again after a unit change.
        /// </summary>
        public override void TemperatureUnitChanged()
        {
            RaisePropertyChanged("IndustrySensorTemperatureRange");
        }

    }
}
