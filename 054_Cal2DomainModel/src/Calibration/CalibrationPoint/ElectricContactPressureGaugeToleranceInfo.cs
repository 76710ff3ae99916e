/*
 * Holds the three tolerance settings for an electric-contact pressure gauge, with defaults of 3.5,
 * 0.5 and 4. Each setter goes through SetPropertyValue, so bound views are notified of changes.
 */
using System;

using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration.CalibrationPoint
{
    /// <summary>
    /// 电接点压力表配置项
    /// </summary>
    [Serializable]
    public class ElectricContactPressureGaugeToleranceInfo : SimpleViewModel
    {
        /// <summary>
        /// The field initializers supply the defaults until a caller sets these properties.
        /// </summary>
        private double _ToleranceOfSwitch = 3.5;
        /// <summary>
        /// 开关设定点容差
        /// </summary>
        public double ToleranceOfSwitch
        {
            get { return _ToleranceOfSwitch; }
            set { SetPropertyValue(ref _ToleranceOfSwitch, value, () => ToleranceOfSwitch); }
        }

        private double _ToleranceOfSetPointLrv = 0.5;
        /// <summary>
        /// 极限值容差
        /// </summary>
        public double ToleranceOfSetPointLrv
        {
            get { return _ToleranceOfSetPointLrv; }
            set { SetPropertyValue(ref _ToleranceOfSetPointLrv, value, () => ToleranceOfSetPointLrv); }
        }

        private double _ToleranceOfSetPointUrv = 4;
        /// <summary>
        /// 量程上限值容差
        /// </summary>
        public double ToleranceOfSetPointUrv
        {
            get { return _ToleranceOfSetPointUrv; }
            set { SetPropertyValue(ref _ToleranceOfSetPointUrv, value, () => ToleranceOfSetPointUrv); }
        }

        public ElectricContactPressureGaugeToleranceInfo()
            : base()
        {
        }
    }
}
