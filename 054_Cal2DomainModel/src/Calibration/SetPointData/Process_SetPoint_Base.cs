/*
 * Base data for a process instrument set point. It holds a display string for the planned set
 * point, a maximum percent error value with its text, and three pass flags that combine into
 * IsPass. IsPass is read-only and is true only when the reading, hysteresis and stability flags
 * are all true. ClearResultData is an empty virtual hook for derived classes.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;
using System;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// 过程校准仪表 检测点数据类
    /// </summary>
    [Serializable]
    public class Process_SetPoint_Base : SetPointDataBase
    {
        /// <summary>
        /// 计划设置点
        /// </summary>
        public string BindingSetPoint
        {
            get
            {
                // While SetPoint is a number, the getter overwrites the stored text from it, so a
                // value assigned through the setter survives only while SetPoint is NaN.
                if (!double.IsNaN(SetPoint))
                {
                    // The conversion to decimal keeps at most 15 significant digits, so 0.1 + 0.2
                    // shows as 0.3 rather than the double's longer form.
                    _BindingSetPoint = ((decimal)SetPoint).ToString();
                }
                return _BindingSetPoint;
            }
            set
            {
                SetPropertyValue<string>(ref _BindingSetPoint, value);
            }
        }
        private string _BindingSetPoint;

        public double ThisSetPointMaxValueEoorPercent
        {
            get { return _ThisSetPointMaxValueEoorPercent; }
            set
            {
                SetPropertyValue(ref _ThisSetPointMaxValueEoorPercent, value);
            }
        }
        private double _ThisSetPointMaxValueEoorPercent;

        public string ThisSetPointMaxValueEoorPercentStr
        {
            get { return _ThisSetPointMaxValueEoorPercentStr; }
            set { SetPropertyValue(ref _ThisSetPointMaxValueEoorPercentStr, value); }
        }
        private string _ThisSetPointMaxValueEoorPercentStr;

        public virtual bool IsPass
        {
            get
            {
                // All three flags default to false, so a new point does not pass until each flag
                // is set.
                if (IsReadingErrorPass && IsHysteresisErrorPass && IsStabilityErrorPass)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// 示值误差
        /// </summary>
        public bool IsReadingErrorPass
        {
            get { return _IsReadingErrorPass; }
            set { SetPropertyValue<bool>(ref _IsReadingErrorPass, value); }
        }
        private bool _IsReadingErrorPass;

        /// <summary>
        /// 示值的回差
        /// </summary>
        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set { SetPropertyValue<bool>(ref _IsHysteresisErrorPass, value); }
        }
        private bool _IsHysteresisErrorPass;

        /// <summary>
        /// 在回程零位处的的差值
        /// </summary>
        public bool IsStabilityErrorPass
        {
            get { return _IsStabilityErrorPass; }
            set { SetPropertyValue<bool>(ref _IsStabilityErrorPass, value); }
        }
        private bool _IsStabilityErrorPass;

        public virtual void ClearResultData() { }
    }
}
