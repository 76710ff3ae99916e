/*
 * Holds the settings of a serializable switch-based calibration profile: a WPF visibility value
 * for a calibration-mode control and three full-scale accuracy figures, for setpoint, switch point
 * and repeatability. Each setter passes the backing field by reference, the new value and a lambda
 * naming the property to the inherited SetPropertyValue. The constructor seeds the accuracies with
 * 1, 0.5 and 0.3.
 */
using System;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using System.Windows;
using System.Linq.Expressions;

namespace Cal2.DomainModel.Calibration.Profiles.Process
{
    [Serializable]
    public class Pro_Analogue_IndicatorCalibrationProfile : Pro_SwitchCalibrationProfile, ITC_Compensate
    {
        /// <summary>
        /// Never assigned in this class, so it holds the enum's zero value, Visibility.Visible,
        /// until a caller sets it.
        /// </summary>
        private Visibility _CalModeVisibility;
        public Visibility CalModeVisibility
        {
            get { return _CalModeVisibility; }
            set
            {
                SetPropertyValue(ref _CalModeVisibility, value, () => CalModeVisibility);
            }
        }

        /// <summary>
        /// 针对切点校准,关键设定点精度(满量程精度)
        /// </summary>
        private double _FullScaleAccuracyOfSetPoint;
        public double FullScaleAccuracyOfSetPoint
        {
            get { return _FullScaleAccuracyOfSetPoint; }
            set
            {
                SetPropertyValue(ref _FullScaleAccuracyOfSetPoint, value,() =>FullScaleAccuracyOfSetPoint);
            }
        }

        /// <summary>
        /// 针对切点校准,关键切点精度(满量程精度)
        /// </summary>
        private double _FullScaleAccuracyOfSwitch;
        public double FullScaleAccuracyOfSwitch
        {
            get { return _FullScaleAccuracyOfSwitch; }
            set
            {
                SetPropertyValue(ref _FullScaleAccuracyOfSwitch, value,() =>FullScaleAccuracyOfSwitch);
            }
        }

        /// <summary>
        /// 针对切点校准,关键重复性精度(满量程精度)
        /// </summary>
        private double _FullScaleAccuracyOfRepeat;
        public double FullScaleAccuracyOfRepeat
        {
            get { return _FullScaleAccuracyOfRepeat; }
            set
            {
                SetPropertyValue(ref _FullScaleAccuracyOfRepeat, value,() =>FullScaleAccuracyOfRepeat);
            }
        }


        /// <summary>
        /// Assigns through the properties rather than the fields, so SetPropertyValue runs once for
        /// each default while the object is being built.
        /// </summary>
        public Pro_Analogue_IndicatorCalibrationProfile()
        {
            this.FullScaleAccuracyOfSetPoint = 1;
            this.FullScaleAccuracyOfSwitch = 0.5;
            this.FullScaleAccuracyOfRepeat = 0.3;
        }
    }

}
