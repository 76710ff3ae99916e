/*
 * Holds a calibration point that pairs a temperature set point with a humidity set point, plus the
 * measurement positions used with it. Each set-point setter mirrors its number into a text
 * property for input: the inherited BindingSetPoint for temperature and BindingHumiditySetPoint
 * for humidity. NaN is mirrored as empty text. UpdateSetPoint works the other way: it parses both
 * texts and writes them back only when both parse. PositionPoints and CenterPoint hold
 * PositionPointInfo objects.
 */
using System;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField
{
    [Serializable()]
    public class SpaceTemperatureFieldCalibrationPoint : Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo
    {
        private double _SetPoint;
        
        public override double SetPoint
        {
            get
            {
                return this._SetPoint;
            }
            set
            {
                // The number is stored first, then its text form. NaN gives an empty string rather
                // than the text "NaN"; any other value is formatted with the current culture.
                this.SetPropertyValue<double>(ref this._SetPoint, value, "SetPoint");
                if (double.IsNaN(value))
                    this.BindingSetPoint = "";
                else
                    this.BindingSetPoint = value.ToString();
            }
        }
        
        private double _HumiditySetPoint;
        
        public double HumiditySetPoint
        {
            get
            {
                return this._HumiditySetPoint;
            }
            set
            {
                this.SetPropertyValue<double>(ref this._HumiditySetPoint, value, "HumiditySetPoint");
                // Mirrors the temperature setter: NaN becomes empty input text, and any other
                // value is formatted with the current culture.
                if (double.IsNaN(value))
                    this.BindingHumiditySetPoint = "";
                else
                    this.BindingHumiditySetPoint = value.ToString();
            }
        }

        /// <summary>
        /// Starts as "%RH" but can be replaced through the setter.
        /// </summary>
        private string _HumidityUnit = "%RH";
        
        public string HumidityUnit
        {
            get
            {
                return this._HumidityUnit;
            }
            set
            {
                this.SetPropertyValue<string>(ref this._HumidityUnit, value, "HumidityUnit");
            }
        }

        private string _BindingHumiditySetPoint;
        
        public string BindingHumiditySetPoint
        {
            get
            {
                return this._BindingHumiditySetPoint;
            }
            set
            {
                this.SetPropertyValue<string>(ref this._BindingHumiditySetPoint, value, "BindingHumiditySetPoint");
            }
        }

        /// <summary>
        /// Starts as an empty collection. The setter can swap in another collection, including
        /// null.
        /// </summary>
        private ObservableCollection<PositionPointInfo> _PositionPoints = new ObservableCollection<PositionPointInfo>();
        /// <summary>
        /// 工作位置点集合
        /// </summary>
        public ObservableCollection<PositionPointInfo> PositionPoints
        {
            get
            {
                return this._PositionPoints;
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<PositionPointInfo>>(ref this._PositionPoints, value, "PositionPoints");
            }
        }

        /// <summary>
        /// Null until a center position is assigned.
        /// </summary>
        private PositionPointInfo _CenterPoint;
        /// <summary>
        /// 中心位置点
        /// </summary>
        public PositionPointInfo CenterPoint
        {
            get
            {
                return this._CenterPoint;
            }
            set
            {
                this.SetPropertyValue<PositionPointInfo>(ref this._CenterPoint, value, "CenterPoint");
            }
        }

        public SpaceTemperatureFieldCalibrationPoint(Temperature t,double humiditySetPoint)
        {
            // The values go through the property setters, so the input texts are filled in as
            // well. The unit text comes from the temperature's unit display form.
            this.SetPoint = t.Value;
            this.Unit = t.Unit.Display;
            this.HumiditySetPoint = humiditySetPoint;
        }
        /// <summary>
        /// Returns true and commits both set points only when both texts parse as doubles. E.g.
        /// "25" and "abc" returns false and leaves both values unchanged. Committing reformats the
        /// texts through the setters, so "25.0" comes back as "25".
        /// </summary>
        public bool UpdateSetPoint()
        {
            double sp;
            // Needs an initial value to be definitely assigned: the && short-circuits, so the
            // second TryParse does not run when the first fails.
            double humiditySp=double.NaN;

            var flag= double.TryParse(BindingSetPoint, out sp) &&  double.TryParse(BindingHumiditySetPoint, out humiditySp);

            if (flag)
            {
                SetPoint = sp;
                HumiditySetPoint = humiditySp;
            }

            return flag;;
        }
    }
}
