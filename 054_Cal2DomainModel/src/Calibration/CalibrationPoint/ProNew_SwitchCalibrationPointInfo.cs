/*
 * Describes a pressure-switch calibration point by adding to the base point a step size
 * (Resolution), a step interval, a search window for the switch threshold, a control type, a
 * switch state and a dead band. Every constructor sets the window to SetPoint ± 5 × Resolution.
 * For example, setpoint 10 with the default Resolution of 0.1 gives 9.5 to 10.5. The properties
 * are stored values with change notification. Later changes to SetPoint or Resolution do not move
 * the window.
 */
using System;
using System.Collections.Generic;

using Cal2.Util;

namespace Cal2.DomainModel.Calibration.CalibrationPoint
{
    /// <summary>
    /// 新网系统压力开关校准点信息
    /// </summary>
    [Serializable]
    public class ProNew_SwitchCalibrationPointInfo : CalibrationPointInfo
    {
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

        /// <summary>
        /// 动作压力类型
        /// </summary>
        private PressureSwitchSetPointControlType _Type = PressureSwitchSetPointControlType.High;

        /// <summary>
        /// 开关状态
        /// </summary>
        private SwitchSettingState _SwitchState = SwitchSettingState.AlwaysOpen;

        /// <summary>
        /// 回差下限(阀门启闭带)
        /// </summary>
        private double _DeadBandMin = 1;

        /// <summary>
        /// 回差上限(阀门启闭带)
        /// </summary>
        private double _DeadBandMax = 2;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProNew_SwitchCalibrationPointInfo"/> class.
        /// </summary>
        /// <param name="setpoint">The setpoint.</param>
        /// <param name="unit">The unit.</param>
        public ProNew_SwitchCalibrationPointInfo(double setpoint, string unit)
            : base(setpoint, unit)
        {
            // Field initializers run before the constructor body, so this uses the default
            // Resolution of 0.1: setpoint 50 gives 49.5 to 50.5.
            this.SwitchIntervalLower = setpoint - Resolution * 5;
            this.SwitchIntervalUpper = setpoint + Resolution * 5;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProNew_SwitchCalibrationPointInfo"/> class.
        /// </summary>
        /// <param name="setpoint">The setpoint.</param>
        /// <param name="unit">The unit.</param>
        /// <param name="resolution">The resolution.</param>
        public ProNew_SwitchCalibrationPointInfo(double setpoint, string unit, double resolution)
            : base(setpoint, unit)
        {
            // Resolution is set before the window is computed, so the passed value is used:
            // setpoint 100 with resolution 0.5 gives 97.5 to 102.5.
            this.Resolution = resolution;
            this.SwitchIntervalLower = setpoint - Resolution * 5;
            this.SwitchIntervalUpper = setpoint + Resolution * 5;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProNew_SwitchCalibrationPointInfo"/> class.
        /// </summary>
        /// <param name="setPoint">设定点</param>
        /// <param name="deadBandMin">回差下限(阀门启闭带)</param>
        /// <param name="deadBandMax">回差上限(阀门启闭带)</param>
        /// <param name="type">动作压力类型</param>
        public ProNew_SwitchCalibrationPointInfo(double setPoint, double deadBandMin, double deadBandMax, PressureSwitchSetPointControlType type)
        {
            // This constructor chains to the base parameterless constructor, so Unit stays at the
            // base default "kPa". The virtual SetPoint setter also fills BindingSetPoint.
            this.SetPoint = setPoint;
            this.DeadBandMin = deadBandMin;
            this.DeadBandMax = deadBandMax;
            this.Type = type;

            // The bounds start as NaN and are not set before this check, so the window is always
            // computed here. IsNaN is needed because NaN never equals itself.
            if (double.IsNaN(this.SwitchIntervalLower))
                this.SwitchIntervalLower = setPoint - Resolution * 5;

            if (double.IsNaN(this.SwitchIntervalUpper))
                this.SwitchIntervalUpper = setPoint + Resolution * 5;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProNew_SwitchCalibrationPointInfo"/> class.
        /// </summary>
        /// <param name="setPoint">设定点</param>
        /// <param name="deadBandMin">回差下限(阀门启闭带)</param>
        /// <param name="deadBandMax">回差上限(阀门启闭带)</param>
        /// <param name="type">动作压力类型</param>
        /// <param name="state">开关状态</param>
        public ProNew_SwitchCalibrationPointInfo(double setPoint, double deadBandMin, double deadBandMax, PressureSwitchSetPointControlType type, SwitchSettingState state)
        {
            this.SetPoint = setPoint;
            this.DeadBandMin = deadBandMin;
            this.DeadBandMax = deadBandMax;
            this.Type = type;
            this.SwitchState = state;

            if (double.IsNaN(this.SwitchIntervalLower))
                this.SwitchIntervalLower = setPoint - Resolution * 5;

            if (double.IsNaN(this.SwitchIntervalUpper))
                this.SwitchIntervalUpper = setPoint + Resolution * 5;
        }

        /// <summary>
        /// Changing Resolution later leaves SwitchIntervalLower and SwitchIntervalUpper as they
        /// are.
        /// </summary>
        public double Resolution
        {
            get { return _Resolution; }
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

        public List<PressureSwitchSetPointControlType> PressureSwitchSetPointControlTypeList
        {
            get
            {
                return PressureSwitchSetPointControlType.GetPressureSwitchSetPointControlTypetems();
            }
        }

        /// <summary>
        /// The getter returns whatever PressureSwitchSetPointControlType.Parse gives for the stored
        /// ID, not the stored object itself.
        /// </summary>
        public PressureSwitchSetPointControlType Type
        {
            get
            {
                return PressureSwitchSetPointControlType.Parse(_Type.ID);
            }
            set
            {
                SetPropertyValue(ref _Type, value, () => Type);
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
                // A new two-item list is built on each read, with AlwaysClose first, to serve as
                // the choices for SwitchState.
                List<SwitchSettingState> tempList = new List<SwitchSettingState>()
                {
                    SwitchSettingState.AlwaysClose,
                    SwitchSettingState.AlwaysOpen
                };

                return tempList;
            }
        }

        /// <summary>
        /// Neither dead-band setter checks that DeadBandMin stays at or below DeadBandMax.
        /// </summary>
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
    }
}
