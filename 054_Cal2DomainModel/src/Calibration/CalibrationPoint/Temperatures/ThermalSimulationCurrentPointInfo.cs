using Cal2.Core;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Wpf.Mvvm;
using System.Collections.ObjectModel;
using Selbera.Domain.Electricity;
using Current = Cal2.MetrologyBase.Electricity.Current;

namespace Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures
{
    [System.Serializable]
    public class ThermalSimulationCurrentPointInfo : CalibrationPointInfo
    {
        #region Property
        private Current _Point;
        public Current Point
        {
            get { return _Point; }
            set
            {
                // SetPoint and Unit follow the current only when the value actually changed, and a
                // null current leaves them as they were.
                if (SetPropertyValue(ref _Point, value, () => Point))
                {
                    if (value != null)
                    {
                        SetPoint = value.Value;
                        Unit = value.Unit.Discription;
                    }
                }
            }
        }
        private double _AdditionTemperature;
        public double AdditionTemperature
        {
            get { return _AdditionTemperature; }
            set
            {
                // The display string is rounded to zero decimals before the raw value is stored,
                // e.g. 37.6 is shown as "38".
                SimulationAdditionTemperatureString = DecimalDigitsRound.Round(value, 0);
                SetPropertyValue(ref _AdditionTemperature, value, () => AdditionTemperature);
            }
        }
        private string _SimulationAdditionTemperatureString;
        public string SimulationAdditionTemperatureString 
        {
            get { return _SimulationAdditionTemperatureString; }
            set { SetPropertyValue(ref _SimulationAdditionTemperatureString, value, () => SimulationAdditionTemperatureString); }
        }
	    #endregion Property

        #region Constructor
        public ThermalSimulationCurrentPointInfo(double setPoint, Selbera.Domain.Unit unit, double additionTemperature)
        {
            // Each point gets its own InnerID, so rebuilding the defaults gives new identities
            // every time.
            InnerID = Cal2Guid.NewGuid();
            
            Point = new Current(setPoint, unit);
            AdditionTemperature = additionTemperature;
        }
        #endregion
         
        public override string ToString()
        {
           return Point == null ? "" : Point.ToString();
        }

        /// <summary>
        /// The default heating currents and their added temperatures: 740 mA adds 10, 1040 mA adds
        /// 20, 1440 mA adds 38. Each call builds a new collection.
        /// </summary>
        public static ObservableCollection<ThermalSimulationCurrentPointInfo> GetAllCurrentPointData()
        {
            ObservableCollection<ThermalSimulationCurrentPointInfo> Points =
                new ObservableCollection<ThermalSimulationCurrentPointInfo>();
            Points.Add(new ThermalSimulationCurrentPointInfo(740, CurrentUnit.mA, 10));
            Points.Add(new ThermalSimulationCurrentPointInfo(1040, CurrentUnit.mA, 20));
            Points.Add(new ThermalSimulationCurrentPointInfo(1440, CurrentUnit.mA, 38));

            return Points;
        }
    }
}
