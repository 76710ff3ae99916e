using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.SetPointData.Pressures;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Inst;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain;

using DomainType = Cal2.DomainModel;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration.Uncertainty
{
    [Serializable]
    public class DUTMeasuringUncertaintyCalibrationItem : SimpleViewModel
    {
        private UncertaintyCalibrationItemType _CalibrationItemType;

        public UncertaintyCalibrationItemType CalibrationItemType
        {
            get { return _CalibrationItemType; }
            set { SetPropertyValue(ref this._CalibrationItemType, value, () => this.CalibrationItemType); }
        }

        private ObservableCollection<DUTMeasuringUncertaintySetPoint> _Points;

        public ObservableCollection<DUTMeasuringUncertaintySetPoint> Points
        {
            get { return _Points; }
            set { SetPropertyValue(ref this._Points, value, () => this.Points); }
        }

        /// <summary>
        /// Leaves Points null; IsValid, SetUnit and the match methods depend on Points being set
        /// afterwards.
        /// </summary>
        public DUTMeasuringUncertaintyCalibrationItem()
        {

        }

        public DUTMeasuringUncertaintyCalibrationItem(UncertaintyCalibrationItemType itemType)
        {
            CalibrationItemType = itemType;
            _Points = new ObservableCollection<DUTMeasuringUncertaintySetPoint>();
        }

        /// <summary>
        /// Overwrites both unit labels on every point without converting the numbers. Points must
        /// not be null.
        /// </summary>
        public void SetUnit(string setpointUnit, string uncertaintyUnit)
        {
            foreach (var point in this.Points)
            {
                point.Unit = setpointUnit;
                point.EUnit = uncertaintyUnit;
            }
        }

        /// <summary>
        /// The point with the largest uncertainty, or null when no point has an uncertainty value.
        /// </summary>
        public DUTMeasuringUncertaintySetPoint Max
        {
            get
            {
                return Points.Where(t => t.UncertaintyValue.HasValue).OrderByDescending(t => t.UncertaintyValue.Value).FirstOrDefault();
            }
        }

        public bool IsValid()
        {
            return Points != null && Points.Count > 0;
        }

        /// <summary>
        /// Finds the point nearest the given pressure, comparing in the requested unit. An exact
        /// match ends the search at once; on equal distances the earlier point is kept, because
        /// only a strictly smaller error replaces it. Returns null when there are no points.
        /// </summary>
        public DUTMeasuringUncertaintySetPoint MatchSetPoint(double value, string unit)
        {
            DUTMeasuringUncertaintySetPoint setPoint = null;
            Pressure setPressure = new Pressure(value, unit);
            if (setPressure != null)
            {
                var setPressureError = new Pressure(0, unit);

                foreach (var point in this.Points)
                {
                    // Each point is converted first, so a point stored in another unit is still
                    // compared correctly, for example 1 bar against a request of 100 kPa.
                    Pressure currentPressure = Pressure.ConvertTo(new Pressure(point.SetPoint, point.Unit), setPressure.Unit);
                    if (setPoint != null)
                    {
                        if (currentPressure == setPressure)
                        {
                            setPoint = point;
                            break;
                        }
                        else
                        {
                            // Absolute difference, computed in the requested unit.
                            var error = (setPressure - currentPressure) < new Pressure (0,unit) ? currentPressure-setPressure : setPressure - currentPressure;
                            if (error < setPressureError)
                            {
                                setPoint = point;
                                setPressureError = error;
                            }
                            else continue;
                        }
                    }
                    else
                    {
                        // The first point is always taken as the starting candidate, so a
                        // non-empty list never yields null.
                        setPoint = point;
                        if (currentPressure == setPressure)
                        {
                            setPoint = point;
                            break;
                        }
                        else setPressureError = (setPressure - currentPressure) < new Pressure(0, unit) ? currentPressure - setPressure : setPressure - currentPressure;
                    }
                }
            }
            return setPoint;
        }

        /// <summary>
        /// Temperature variant: compares raw numbers with no unit conversion, so the points must
        /// already be in the same unit as the value. Exact matches win; equal distances keep the
        /// earlier point.
        /// </summary>
        public DUTMeasuringUncertaintySetPoint MatchSetPoint(double value)
        {
            DUTMeasuringUncertaintySetPoint setPoint = null;

            var setTemperature = value;
            if (setTemperature != double.NaN)
            {
                var setTempError = 0.0;

                foreach (var point in this.Points)
                {
                    var currentTemp = point.SetPoint;
                    if (setPoint != null)
                    {
                        if (currentTemp == setTemperature)
                        {
                            setPoint = point;
                            break;
                        }
                        else
                        {
                            var error = (setTemperature - currentTemp) < 0 ? currentTemp - setTemperature : setTemperature - currentTemp;
                            if (error < setTempError)
                            {
                                setPoint = point;
                                setTempError = error;
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                    else
                    {
                        setPoint = point;
                        if (currentTemp == setTemperature)
                        {
                            setPoint = point;
                            break;
                        }
                        else
                        {
                            setTempError = (setTemperature - currentTemp) < 0 ? currentTemp - setTemperature : setTemperature - currentTemp;
                        }
                    }
                }
            }

            return setPoint;
        }
    }
}
