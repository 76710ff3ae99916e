/*
 * Describes a pressure-switch calibration point by adding to the base point load and release
 * rates, a working pressure with an edit flag, a dead band, a control type, a switch state, a step
 * size (Resolution), a step interval and a threshold search window. Setting Type also sets
 * IsWorkPressureEanble, which becomes true only for the Low type. Most constructors fill the
 * window as SetPoint ± 5 × Resolution; for example, setpoint 20 with the default 0.1 gives 19.5 to
 * 20.5. The parameterless constructor leaves both bounds at NaN.
 */
using System;
using System.Collections.Generic;

namespace Cal2.DomainModel.Calibration.CalibrationPoint
{
    /// <summary>
    /// 通用版校准点信息
    /// </summary>
    [Serializable]
    public class Pro_SwitchCalibrationPointInfo : CalibrationPointInfo
    {
        #region Fields

        /// <summary>
        /// 负载速率
        /// </summary>
        private double _ChangeRateLow = 0.0;

        /// <summary>
        /// 泄压速率
        /// </summary>
        private double _ChangeRateHigh = 0.0;

        /// <summary>
        /// 工作压力
        /// </summary>
        private double _WorkPressure = 0.0;

        /// <summary>
        /// 回差下限(阀门启闭带)
        /// </summary>
        private double _DeadBandMin = 1;

        /// <summary>
        /// 回差上限(阀门启闭带)
        /// </summary>
        private double _DeadBandMax = 2;

        /// <summary>
        /// 工作压力是否启用
        /// </summary>
        private bool _IsWorkPressureEanble = false;

        /// <summary>
        /// 动作压力类型
        /// </summary>
        private PressureSwitchSetPointControlType _Type = PressureSwitchSetPointControlType.High;

        /// <summary>
        /// 开关状态
        /// </summary>
        private SwitchSettingState _SwitchState = SwitchSettingState.AlwaysOpen;

        /// <summary>
        /// 阶跃幅值
        /// </summary>
        private double _Resolution = 0.1;

        /// <summary>
        /// 阶跃间隔时间
        /// </summary>
        private double _IntervalTime = 1;

        /// <summary>
        /// 开关阈值区间下限
        /// </summary>
        private double _SwitchIntervalLower = double.NaN;

        /// <summary>
        /// 开关阈值区间上限
        /// </summary>
        private double _SwitchIntervalUpper = double.NaN;

        #endregion Fields

        /// <summary>
        /// SetPoint stays 0, Unit stays "kPa", and SwitchIntervalLower and SwitchIntervalUpper stay
        /// NaN until a caller sets them.
        /// </summary>
        public Pro_SwitchCalibrationPointInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Pro_SwitchCalibrationPointInfo"/> class.
        /// [for VT]
        /// </summary>
        /// <param name="setPoint">The set point.</param>
        /// <param name="deadBandMin">The dead band min.</param>
        /// <param name="deadBandMax">The dead band max.</param>
        /// <param name="type">The type.</param>
        public Pro_SwitchCalibrationPointInfo(double setPoint, double deadBandMin, double deadBandMax, PressureSwitchSetPointControlType type)
        {
            this.SetPoint = setPoint;
            this.DeadBandMin = deadBandMin;
            this.DeadBandMax = deadBandMax;
            // Going through the Type setter, not the field, keeps IsWorkPressureEanble in step
            // with the chosen type.
            this.Type = type;

            // The bounds are still NaN at this point, so the window is always filled using the
            // default Resolution of 0.1.
            if (double.IsNaN(this.SwitchIntervalLower))
                this.SwitchIntervalLower = setPoint - Resolution * 5;

            if (double.IsNaN(this.SwitchIntervalUpper))
                this.SwitchIntervalUpper = setPoint + Resolution * 5;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Pro_SwitchCalibrationPointInfo"/> class.
        /// [for VT]
        /// </summary>
        /// <param name="setPoint">The set point.</param>
        /// <param name="deadBandMin">The dead band min.</param>
        /// <param name="deadBandMax">The dead band max.</param>
        /// <param name="type">The type.</param>
        /// <param name="state">The state.</param>
        public Pro_SwitchCalibrationPointInfo(double setPoint, double deadBandMin, double deadBandMax, PressureSwitchSetPointControlType type, SwitchSettingState state)
        {
            this.SetPoint = setPoint;
            this.DeadBandMin = deadBandMin;
            this.DeadBandMax = deadBandMax;
            this.Type = type;
            // The switch state is the only difference from the four-argument constructor; the rest
            // runs the same way.
            this.SwitchState = state;

            if (double.IsNaN(this.SwitchIntervalLower))
                this.SwitchIntervalLower = setPoint - Resolution * 5;

            if (double.IsNaN(this.SwitchIntervalUpper))
                this.SwitchIntervalUpper = setPoint + Resolution * 5;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Pro_SwitchCalibrationPointInfo"/> class.
        /// </summary>
        /// <param name="setpoint">The setpoint.</param>
        /// <param name="unit">The unit.</param>
        public Pro_SwitchCalibrationPointInfo(double setpoint, string unit)
            : base(setpoint, unit)
        {
            // Set without a NaN check, using the default Resolution: setpoint 5 gives 4.5 to 5.5.
            this.SwitchIntervalLower = setpoint - Resolution * 5;
            this.SwitchIntervalUpper = setpoint + Resolution * 5;
        }

        /// <summary>
        /// The base constructor sets SetPoint and BindingSetPoint, and Unit stays "kPa". The window
        /// then follows the same ± 5 × Resolution rule.
        /// </summary>
        public Pro_SwitchCalibrationPointInfo(double setPoint)
            : base(setPoint)
        {
            if (double.IsNaN(this.SwitchIntervalLower))
                this.SwitchIntervalLower = setPoint - Resolution * 5;
            if (double.IsNaN(this.SwitchIntervalUpper))
                this.SwitchIntervalUpper = setPoint + Resolution * 5;
        }

        public double DeadBandMin
        {
            get { return _DeadBandMin; }
            set { SetPropertyValue(ref _DeadBandMin, value, () => DeadBandMin); }
        }

        public double DeadBandMax
        {
            get { return _DeadBandMax; }
            set { SetPropertyValue(ref _DeadBandMax, value, () => DeadBandMax); }
        }

        public double ChangeRateLow
        {
            get { return _ChangeRateLow; }
            set { SetPropertyValue(ref _ChangeRateLow, value, () => ChangeRateLow); }
        }

        public double ChangeRateHigh
        {
            get { return _ChangeRateHigh; }
            set { SetPropertyValue(ref _ChangeRateHigh, value, () => ChangeRateHigh); }
        }

        public double WorkPressure
        {
            get { return _WorkPressure; }
            set { SetPropertyValue(ref _WorkPressure, value, () => WorkPressure); }
        }

        public bool IsWorkPressureEanble
        {
            get { return _IsWorkPressureEanble; }
            set { SetPropertyValue(ref _IsWorkPressureEanble, value, () => IsWorkPressureEanble); }
        }

        public PressureSwitchSetPointControlType Type
        {
            get
            {
                // Returns the instance that PressureSwitchSetPointControlType.Parse gives for the
                // stored ID.
                return PressureSwitchSetPointControlType.Parse(_Type.ID);
            }

            set
            {
                // The flag is updated before the new type is stored, so it already reflects the
                // new value when the Type change is announced.
                IsWorkPressureEanble = value == PressureSwitchSetPointControlType.Low; //值为低压类型，启用工作压力可编辑状态
                SetPropertyValue(ref _Type, value, () => Type);
            }
        }

        public List<PressureSwitchSetPointControlType> PressureSwitchSetPointControlTypeList
        {
            get
            {
                // The choices come from PressureSwitchSetPointControlType each time the property
                // is read.
                return PressureSwitchSetPointControlType.GetPressureSwitchSetPointControlTypetems();
            }
        }

        public SwitchSettingState SwitchState
        {
            get { return _SwitchState; }
            set { SetPropertyValue(ref _SwitchState, value, () => SwitchState); }
        }

        public List<SwitchSettingState> SwitchStateTypeList
        {
            get
            {
                // A new list of the two switch states is built on each read, with AlwaysClose
                // first.
                List<SwitchSettingState> tempList = new List<SwitchSettingState>()
                {
                    SwitchSettingState.AlwaysClose,
                    SwitchSettingState.AlwaysOpen
                };

                return tempList;
            }
        }

        public double Resolution
        {
            get { return _Resolution; }
            // Changing this value later does not recompute the window bounds.
            set { SetPropertyValue(ref _Resolution, value, () => Resolution); }
        }

        public double IntervalTime
        {
            get { return _IntervalTime; }
            set { SetPropertyValue(ref _IntervalTime, value, () => IntervalTime); }
        }

        public double SwitchIntervalLower
        {
            get { return _SwitchIntervalLower; }
            set { SetPropertyValue(ref _SwitchIntervalLower, value, () => SwitchIntervalLower); }
        }

        public double SwitchIntervalUpper
        {
            get { return _SwitchIntervalUpper; }
            set { SetPropertyValue(ref _SwitchIntervalUpper, value, () => SwitchIntervalUpper); }
        }

        /// <summary>
        /// Fills in only the bounds that are still NaN, using the given resolution. For example,
        /// setPoint 8 with resolution 0.2 gives 7 to 9, while a bound that is already set stays as
        /// it is.
        /// </summary>
        private void SetIntervalValue(double setPoint, double resolution)
        {
            if (double.IsNaN(this.SwitchIntervalLower))
                this.SwitchIntervalLower = setPoint - resolution * 5;
            if (double.IsNaN(this.SwitchIntervalUpper))
                this.SwitchIntervalUpper = setPoint + resolution * 5;
        }
    }
}
