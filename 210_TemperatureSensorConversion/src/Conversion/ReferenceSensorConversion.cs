/*
 * A view model for reference sensors that fills a list of sensor types, selects the first one, and
 * gets its converter from the selected type's technical indicator. Choosing SPRT or CVD sets
 * IsRTD, and T2E then uses the base single-point conversion. For any other type, T2E computes E as
 * the emf at T minus the emf at the reference temperature RefT.
 */
using System.Collections.ObjectModel;

namespace TemperatureSensorConversion.Conversion
{
    public class ReferenceSensorConversion : SensorConversionBase
    {
        public ReferenceSensorConversion()
        {
            SensorTypeList = new ObservableCollection<DataStruct.ReferenceSensorType>(DataStruct.ReferenceSensorType.GetSensotTypeList());
            // Assigning through the property runs the SensorType setter, so IsRTD matches the
            // initial selection.
            if (SensorTypeList != null) SensorType = SensorTypeList[0];
        }

        private ObservableCollection<DataStruct.ReferenceSensorType> _SensorTypeList;
        public ObservableCollection<DataStruct.ReferenceSensorType> SensorTypeList { get { return _SensorTypeList; } set { SetPropertyValue(ref _SensorTypeList, value, "SensorTypeList"); } }

        private DataStruct.ReferenceSensorType _SensorType;
        public DataStruct.ReferenceSensorType SensorType
        {
            get { return _SensorType; }
            set
            {
                // IsRTD is recomputed only when SetPropertyValue reports a change, and a null
                // selection leaves IsRTD at its previous value.
                if (SetPropertyValue(ref _SensorType, value, "SensorType"))
                {
                    if (value != null)
                    {
                        IsRTD = false;
                        if (value == DataStruct.ReferenceSensorType.SPRT || value == DataStruct.ReferenceSensorType.CVD)
                        {
                            IsRTD = true;
                        }

                    }
                }

            }
        }

        /// <summary>
        /// A new lookup runs on every read, so one non-RTD T2E call resolves the converter four
        /// times.
        /// </summary>
        protected override Cal2.MetrologyBase.Temperatures.Conversions.TSensorConverterBase SensorConversion
        {
            get
            {
                if (SensorType != null)
                    return Cal2.MetrologyBase.Temperatures.Conversions.TSensorConverterHelper.GetReferenceSensorConversion(SensorType.ReferenceSensorInfo.SensorTechnicalIndicator);
                else
                    return null;
            }
        }

        private bool _IsRTD;
        public bool IsRTD { get { return _IsRTD; } set { SetPropertyValue(ref _IsRTD, value, () => IsRTD); } }

        /// <summary>
        /// For example, with T = 100 and RefT = 0, E becomes TtoE(100) minus TtoE(0), while DC
        /// comes from T alone; on any rejected result E and DC keep their old values.
        /// </summary>
        public override bool T2E()
        {
            if (IsRTD)
                return base.T2E();
            else
            {
                if (SensorConversion != null)
                {
                    var above = SensorConversion.TtoE(new Cal2.MetrologyBase.Temperatures.Temperature(T, TemperatureUnit));
                    // RefT is built with the same TemperatureUnit as T, so both must be entered in
                    // the selected unit.
                    var below = SensorConversion.TtoE(new Cal2.MetrologyBase.Temperatures.Temperature(RefT, TemperatureUnit));
                    var dc = SensorConversion.DC(new Cal2.MetrologyBase.Temperatures.Temperature(T, TemperatureUnit));
                    // The junction emf is checked against the failure markers, so a failed
                    // junction lookup does not feed into E.
                    if (above != -99999 && below != -99999 && dc != -99999 && !double.IsNaN(above) && !double.IsNaN(below) && !double.IsNaN(dc))
                    {
                        E = above - below;
                        DC = dc;
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
