/*
 * Models a thermo-hygrometer calibration point whose PointType selects a temperature, dew-point,
 * combined temperature-and-humidity or single humidity point, the last optionally with temperature
 * control. The temperature set point lives in the inherited SetPoint, Unit and BindingSetPoint,
 * and the humidity in HumiditySetPoint, HumidityUnit and the text mirror BindingHumiditySetPoint.
 * BindingCalPointTemperature and BindingCalPointHumidity parse those texts into quantities, and
 * the bracketed display, the equality operators and the ordering operators build on them.
 * CompareTo turns the < and > operators into a sort order, so points of several types can share
 * one sorted list.
 */
using Cal2.Core;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using Selbera.Domain.Thermology;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase.Humiditys;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using Humidity = Cal2.MetrologyBase.Humiditys.Humidity;

namespace Cal2.DomainModel.Calibration.CalibrationPoint
{
    [Serializable]
    public class ThermohygroGeneralCalibrationPoint : CalibrationPointInfo, IComparable
    {
        private ThermohygroCalibrationPointType _PointType;
        private double? _HumiditySetPoint;
        /// <summary>
        /// The "---" placeholder does not parse as a number, so BindingCalPointHumidity stays
        /// Humidity.Empty until a real humidity is assigned.
        /// </summary>
        private string _BindingHumiditySetPoint = "---";
        #region constructor
        /// <summary>
        /// Defaults to a temperature point; TestProcessList stays null here, so IsCalCompleted is
        /// false until a list is assigned.
        /// </summary>
        public ThermohygroGeneralCalibrationPoint() :
            base()
        {
            IsEnabled = true;
            _PointType = ThermohygroCalibrationPointType.TemperaturePoint;
        }

        /// <summary>
        /// The type goes straight into the field, skipping the PointType setter and its humidity
        /// reset. Unit stores tUnit.Display, which BindingCalPointTemperature later turns back into
        /// a unit with TemperatureUnit.Parse. TestProcessList starts empty, so IsCalCompleted is
        /// true until statuses are added.
        /// </summary>
        public ThermohygroGeneralCalibrationPoint(double temperature,Selbera.Domain.Unit tUnit, ThermohygroCalibrationPointType pointType):base()
        {
            IsEnabled = true;
            SetPoint  = temperature;
            Unit      = tUnit.Display;
            
            _PointType = pointType;
            TestProcessList = new ObservableCollection<CalibrationPointStatus>();
        }

        /// <summary>
        /// HumiditySetPoint is assigned through its property, so a humidity of 50 also sets
        /// BindingHumiditySetPoint to "50"; the type is then written to the field, so even a
        /// temperature-point type keeps the humidity given here.
        /// </summary>
        public ThermohygroGeneralCalibrationPoint(double temperature, Selbera.Domain.Unit tUnit,double? humidity, Selbera.Domain.Unit hUnit, ThermohygroCalibrationPointType pointType):base()
        {
             IsEnabled = true;
             SetPoint  = temperature;
             Unit      = tUnit.Display;
             HumiditySetPoint = humidity;
             HumidityUnit = hUnit.Display;
        
             _PointType = pointType;
             TestProcessList = new ObservableCollection<CalibrationPointStatus>();
        }
        #endregion


        #region PropertyChanged
        public ThermohygroCalibrationPointType PointType
        {
            get { return _PointType; }
            set 
            { 
                // Switching to a temperature point clears the humidity and restores the "---"
                // text; the text must be reset here because the HumiditySetPoint setter leaves it
                // unchanged on null. Types are matched by ID, and other types keep their humidity.
                base.SetPropertyValue(ref _PointType, value, "PointType");

                if (_PointType.ID == ThermohygroCalibrationPointType.TemperaturePoint.ID)
                {
                    HumiditySetPoint = null;
                    BindingHumiditySetPoint = "---";
                }
            }
        }
        public double? HumiditySetPoint
        {
            get { return _HumiditySetPoint; }
            set
            {
                base.SetPropertyValue(ref _HumiditySetPoint, value, "HumiditySetPoint");
                // A null or NaN value leaves the text as it was; any other value becomes its
                // ToString form, so 45.5 becomes "45.5".
                if (value != null && !double.IsNaN(value.Value))
                    BindingHumiditySetPoint = value.Value.ToString();

            }
        }
       
      
        public string BindingHumiditySetPoint
        {
            get { return _BindingHumiditySetPoint; }
            set { base.SetPropertyValue(ref _BindingHumiditySetPoint, value, "BindingHumiditySetPoint"); }
        }
        private string _HumidityUnit;
        public string HumidityUnit
        {
            get { return _HumidityUnit; }
            set { base.SetPropertyValue(ref _HumidityUnit, value, "HumidityUnit"); }
        }   

        private ObservableCollection<CalibrationPointStatus> _TestProcessList;
        public ObservableCollection<CalibrationPointStatus> TestProcessList
        {
            get {    return _TestProcessList;     }
            set { base.SetPropertyValue(ref _TestProcessList, value, "TestProcessList"); }
        }

        public bool IsCalCompleted
        {
            get 
            {
                // A null list gives false, while an empty list gives true because All holds when
                // there are no elements.
                return TestProcessList != null  && TestProcessList.All(t => t.IsFinished);

            }
		}


        // * T only.
        public Temperature BindingCalPointTemperature
        {
            get
            {
                double inputValue;

                // The text form BindingSetPoint, not SetPoint, is parsed; text that is not a
                // number gives Temperature.Empty, and Unit is turned into a unit by
                // TemperatureUnit.Parse.
                if (!double.TryParse(BindingSetPoint, out inputValue))
                    return Temperature.Empty;

                Temperature calPointTemperature = new Temperature(inputValue,
                    Selbera.Domain.Thermology.TemperatureUnit.Parse(Unit));

                return calPointTemperature;
            }
        }

        // At T+RH.
        public Humidity BindingCalPointHumidity
        {
            get
            {
                double inputValue;

                // Same pattern for humidity: the "---" placeholder or any other non-number gives
                // Humidity.Empty, and otherwise HumidityUnit is parsed into the unit.
                if (!double.TryParse(BindingHumiditySetPoint, out inputValue))
                    return Humidity.Empty;

                Humidity calPointHumidity = new Humidity(inputValue, Selbera.Domain.Thermology.HumidityUnit.Parse(HumidityUnit));

                return calPointHumidity;
            }
        }

        private int _Trip;
        public int Trip
        {
            get { return _Trip; }
            set { base.SetPropertyValue(ref _Trip, value, "Trip"); }
        }

        private int _Priority;
        public int Priority
        {
            get { return _Priority; }
            set { base.SetPropertyValue(ref _Priority, value, "Priority"); }
        }

        /// <summary>
        /// For a single humidity point, true makes the point display and compare like a combined
        /// temperature-and-humidity point.
        /// </summary>
        private bool _EnableTemperatureControl = false;
        public bool EnableTemperatureControl
        {
            get { return _EnableTemperatureControl; }
            set { base.SetPropertyValue(ref _EnableTemperatureControl, value, "EnableTemperatureControl"); }
        }

        #endregion
        #region Function

        public override string ToString()
        {
            string displayString;
            // Built from the raw SetPoint and HumiditySetPoint rather than the parsed quantities:
            // temperature and dew-point types show the temperature, a single humidity point
            // without temperature control shows the humidity, and every other case shows both, so
            // SetPoint 25 with humidity 50 gives "25" + Unit + ",50" + HumidityUnit.
            if (this.PointType == ThermohygroCalibrationPointType.TemperaturePoint)
            {
                displayString = SetPoint.ToString() + Unit;
            }
            else if (PointType == ThermohygroCalibrationPointType.DewpointPoint)
            {
                displayString = SetPoint.ToString() + Unit;
            }
            else if (PointType == ThermohygroCalibrationPointType.SingleHumidityPoint &&!EnableTemperatureControl)
            {
                displayString = HumiditySetPoint.ToString() + HumidityUnit;
            }
            else
            {
                displayString = SetPoint.ToString() + Unit;
                // The combined form shows an empty humidity when a combined point has no
                // humidity.
                displayString += "," + HumiditySetPoint.ToString() + HumidityUnit;
            }

            return displayString;
  }

        /// <summary>
        /// Makes the same type choice as ToString, but each part comes from the parsed binding
        /// quantity's own ToString, and the combined case is wrapped as "(temperature,humidity)".
        /// </summary>
        public string ToStringWithBrackets()
        {
            string displayString;
            if (this.PointType == ThermohygroCalibrationPointType.TemperaturePoint)
            {
                displayString = BindingCalPointTemperature.ToString();
            }
            else if (PointType == ThermohygroCalibrationPointType.DewpointPoint)
            {
                displayString = BindingCalPointTemperature.ToString();
            } 
            else if (PointType == ThermohygroCalibrationPointType.SingleHumidityPoint && !EnableTemperatureControl)
            {
                displayString = BindingCalPointHumidity.ToString();
            }
            else
            {
                displayString = string.Format("({0},{1})", BindingCalPointTemperature.ToString(),
                                                           BindingCalPointHumidity.ToString());
            }

            return displayString;
        }
        #endregion

        #region Compare with IComparable
        public static bool operator ==(ThermohygroGeneralCalibrationPoint left, ThermohygroGeneralCalibrationPoint right)
        {
            if ((object)left == null && (object)right == null)
            {   return true;    }


            //To avoid the left or right object is null when do PhysicalQuantity == PhysicalQuantity. 
            //otherwise it will get null reference ex. (left.BindingCalPointTemperature == right.BindingCalPointTemperature)
            if ((object)left == null || (object)right == null)
            { return false; }

            // Same types: a humidity point needs both temperature and humidity present and equal;
            // a single humidity point needs the same EnableTemperatureControl and equal humidity
            // only; every other type compares temperature only. An empty quantity on either side
            // gives false, even when both sides are empty.
            if (left.PointType == right.PointType)
            {
                if (left.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                {
                    if (left.BindingCalPointTemperature.IsEmpty() || right.BindingCalPointTemperature.IsEmpty())
                    {
                        return false;
                    }

                    if (left.BindingCalPointHumidity.IsEmpty() || right.BindingCalPointHumidity.IsEmpty())
                    {
                        return false;
                    }

                    return ((PhysicalQuantity)left.BindingCalPointTemperature == (PhysicalQuantity)right.BindingCalPointTemperature) &&
                          ((PhysicalQuantity)left.BindingCalPointHumidity == (PhysicalQuantity)right.BindingCalPointHumidity);
                }
                else if (left.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint)
                {
                    if (left.EnableTemperatureControl != right.EnableTemperatureControl)
                    {
                        return false;
                    }

                    if (left.BindingCalPointHumidity.IsEmpty() || right.BindingCalPointHumidity.IsEmpty())
                    {
                        return false;
                    }

                    return ((PhysicalQuantity)left.BindingCalPointHumidity == (PhysicalQuantity)right.BindingCalPointHumidity) ? true : false;
                }
                else
                {
                    if (left.BindingCalPointTemperature.IsEmpty() || right.BindingCalPointTemperature.IsEmpty())
                    {
                        return false;
                    }

                    return ((PhysicalQuantity)left.BindingCalPointTemperature == (PhysicalQuantity)right.BindingCalPointTemperature) ? true : false;
                }
            }
            else
            {
                // Different types are equal only when one is a temperature-controlled single
                // humidity point and the other a humidity point with the same temperature and
                // humidity; every other mix of types is unequal.
                if ((left.EnableTemperatureControl && left.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint &&
                     right.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                    ||
                   (right.EnableTemperatureControl && right.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint &&
                    left.PointType == ThermohygroCalibrationPointType.HumidityPoint))
                {

                    if (left.BindingCalPointTemperature.IsEmpty() || right.BindingCalPointTemperature.IsEmpty())
                    {
                        return false;
                    }

                    if (left.BindingCalPointHumidity.IsEmpty() || right.BindingCalPointHumidity.IsEmpty())
                    {
                        return false;
                    }

                    return ((PhysicalQuantity)left.BindingCalPointTemperature == (PhysicalQuantity)right.BindingCalPointTemperature) &&
                      ((PhysicalQuantity)left.BindingCalPointHumidity == (PhysicalQuantity)right.BindingCalPointHumidity)?true :false;

                }
                else
                {
                    return false;
                }
            }          
        }

        public static bool operator !=(ThermohygroGeneralCalibrationPoint left, ThermohygroGeneralCalibrationPoint right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            // Defers to the == operator, so Equals follows the same type-based rules; null or an
            // object of another type is never equal.
            if (obj is ThermohygroGeneralCalibrationPoint)
            {
                var right = (ThermohygroGeneralCalibrationPoint)obj;

                return right == this;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion
      
        #region Comparable
        public int CompareTo(object obj)
        {
            // A null argument sorts this point after it. For example, a dew point compared with a
            // temperature point is neither < nor >, so it reaches the final return 0.
            if (obj == null) return 1;

            ThermohygroGeneralCalibrationPoint otherObject = obj as ThermohygroGeneralCalibrationPoint;
            
            if (otherObject != null)
            {
                if (this < otherObject)
                {
                    return -1;
                }
                else if (this > otherObject)
                {
                    return 1;
                }
                // Points that cannot be ordered either way count as equal.
                return 0;
            }
            // Returns 1 for an object of another type.
            return 1;
        }

        public static bool operator < (ThermohygroGeneralCalibrationPoint left, ThermohygroGeneralCalibrationPoint right)
        {
            if ((object)left == null || (object)right == null)
            { return false; }

            // Same types: humidity points order by temperature and then by humidity, so (20, 50) <
            // (25, 30) and (25, 30) < (25, 50); single humidity points put those without
            // temperature control first and then order by humidity; every other type orders by
            // temperature. An empty quantity on either side gives false.
            if (left.PointType == right.PointType)
            {
                if (left.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                {
                    if (left.BindingCalPointTemperature.IsEmpty() || right.BindingCalPointTemperature.IsEmpty())
                    {
                        return false;
                    }

                    if (left.BindingCalPointHumidity.IsEmpty() || right.BindingCalPointHumidity.IsEmpty())
                    {
                        return false;
                    }

                    // At first compares T. If it's equal, further compares RH
                    if ((PhysicalQuantity)left.BindingCalPointTemperature != (PhysicalQuantity)right.BindingCalPointTemperature)
                    {
                        return ((PhysicalQuantity)left.BindingCalPointTemperature < (PhysicalQuantity)right.BindingCalPointTemperature);
                    }
                    else
                    {
                        return ((PhysicalQuantity)left.BindingCalPointHumidity < (PhysicalQuantity)right.BindingCalPointHumidity);
                    }

                }
                else if (left.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint)
                {
                    if (left.EnableTemperatureControl != right.EnableTemperatureControl)
                    {
                        return !left.EnableTemperatureControl;
                    }

                    if (left.BindingCalPointHumidity.IsEmpty() || right.BindingCalPointHumidity.IsEmpty())
                    {
                        return false;
                    }

                    return ((PhysicalQuantity)left.BindingCalPointHumidity < (PhysicalQuantity)right.BindingCalPointHumidity);
                }
                else
                {
                    if (left.BindingCalPointTemperature.IsEmpty() || right.BindingCalPointTemperature.IsEmpty())
                    {
                        return false;
                    }

                    return ((PhysicalQuantity)left.BindingCalPointTemperature < (PhysicalQuantity)right.BindingCalPointTemperature);
                }
            }
            else
            {
                // Across types, a dew point is never less than anything, and > below does the
                // same, so a dew point cannot be ordered against other types.
                if (left.PointType == ThermohygroCalibrationPointType.DewpointPoint || right.PointType == ThermohygroCalibrationPointType.DewpointPoint)
                {
                    return false;
                }
                else if ((left.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint && !left.EnableTemperatureControl) ||
                         (right.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint && !right.EnableTemperatureControl))
                {
                    // Types differ, so only one side can be a single humidity point here, the one
                    // without temperature control, and it is the lesser: left < right exactly when
                    // left is that point.
                    return (left.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint) ? true : false;
                }
                else
                {
                    // What remains mixes temperature points, humidity points and
                    // temperature-controlled single humidity points. They order by temperature, a
                    // temperature point comes first on a tie, and otherwise the humidity decides,
                    // so a temperature point at 25 is less than a humidity point at 25 and 50.
                    if (left.BindingCalPointTemperature.IsEmpty() || right.BindingCalPointTemperature.IsEmpty())
                    {
                        return false;
                    }

                    if ((PhysicalQuantity)left.BindingCalPointTemperature != (PhysicalQuantity)right.BindingCalPointTemperature)
                    {
                        return ((PhysicalQuantity)left.BindingCalPointTemperature < (PhysicalQuantity)right.BindingCalPointTemperature);
                    }
                    else
                    {
                        if (left.PointType == ThermohygroCalibrationPointType.TemperaturePoint || right.PointType == ThermohygroCalibrationPointType.TemperaturePoint)
                        {
                            return (left.PointType == ThermohygroCalibrationPointType.TemperaturePoint) ? true : false;
                        }

                        if (left.BindingCalPointHumidity.IsEmpty() || right.BindingCalPointHumidity.IsEmpty())
                        {
                            return false;
                        }

                        return ((PhysicalQuantity)left.BindingCalPointHumidity < (PhysicalQuantity)right.BindingCalPointHumidity);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of &lt; with each branch flipped: in the same-type cases the larger temperature
        /// or humidity wins, and a temperature-controlled single humidity point is greater than one
        /// without; empty quantities still give false.
        /// </summary>
        public static bool operator > (ThermohygroGeneralCalibrationPoint left, ThermohygroGeneralCalibrationPoint right)
        {
            if ((object)left == null || (object)right == null)
            { return false; }

            if (left.PointType == right.PointType)
            {
                if (left.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                {
                    if (left.BindingCalPointTemperature.IsEmpty() || right.BindingCalPointTemperature.IsEmpty())
                    {
                        return false;
                    }

                    if (left.BindingCalPointHumidity.IsEmpty() || right.BindingCalPointHumidity.IsEmpty())
                    {
                        return false;
                    }

                    // At first compares T. If it's equal, further compares RH
                    if ((PhysicalQuantity)left.BindingCalPointTemperature != (PhysicalQuantity)right.BindingCalPointTemperature)
                    {
                        return ((PhysicalQuantity)left.BindingCalPointTemperature > (PhysicalQuantity)right.BindingCalPointTemperature);
                    }
                    else
                    {
                        return ((PhysicalQuantity)left.BindingCalPointHumidity > (PhysicalQuantity)right.BindingCalPointHumidity);
                    }

                }
                else if (left.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint)
                {
                    if (left.EnableTemperatureControl != right.EnableTemperatureControl)
                    {
                        return left.EnableTemperatureControl;
                    }

                    if (left.BindingCalPointHumidity.IsEmpty() || right.BindingCalPointHumidity.IsEmpty())
                    {
                        return false;
                    }

                    return ((PhysicalQuantity)left.BindingCalPointHumidity > (PhysicalQuantity)right.BindingCalPointHumidity);
                }
                else
                {
                    if (left.BindingCalPointTemperature.IsEmpty() || right.BindingCalPointTemperature.IsEmpty())
                    {
                        return false;
                    }

                    return ((PhysicalQuantity)left.BindingCalPointTemperature > (PhysicalQuantity)right.BindingCalPointTemperature);
                }
            }
            else
            {
                // As with <, a dew point in a mixed pair gives false, so for such pairs neither
                // operator holds.
                if (left.PointType == ThermohygroCalibrationPointType.DewpointPoint || right.PointType == ThermohygroCalibrationPointType.DewpointPoint)
                {
                    return false;
                }
                else if ((left.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint && !left.EnableTemperatureControl) ||
                         (right.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint && !right.EnableTemperatureControl))
                {
                    // Here the single humidity point without temperature control is the lesser
                    // side, so left > right exactly when left is the other point.
                    return (left.PointType != ThermohygroCalibrationPointType.SingleHumidityPoint) ? true : false;
                }
                else
                {
                    // Uses the same temperature-first order as <: on a temperature tie the
                    // non-temperature point is greater, and otherwise the larger humidity wins.
                    if (left.BindingCalPointTemperature.IsEmpty() || right.BindingCalPointTemperature.IsEmpty())
                    {
                        return false;
                    }

                    if ((PhysicalQuantity)left.BindingCalPointTemperature != (PhysicalQuantity)right.BindingCalPointTemperature)
                    {
                        return ((PhysicalQuantity)left.BindingCalPointTemperature > (PhysicalQuantity)right.BindingCalPointTemperature);
                    }
                    else
                    {
                        if (left.PointType == ThermohygroCalibrationPointType.TemperaturePoint || right.PointType == ThermohygroCalibrationPointType.TemperaturePoint)
                        {
                            return (left.PointType != ThermohygroCalibrationPointType.TemperaturePoint) ? true : false;
                        }


                        if (left.BindingCalPointHumidity.IsEmpty() || right.BindingCalPointHumidity.IsEmpty())
                        {
                            return false;
                        }

                        return ((PhysicalQuantity)left.BindingCalPointHumidity > (PhysicalQuantity)right.BindingCalPointHumidity);
                    }
                }
            }
        }
        #endregion
    }
}
