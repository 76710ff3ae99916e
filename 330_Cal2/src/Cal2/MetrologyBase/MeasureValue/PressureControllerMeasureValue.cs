/*
 * Holds one snapshot of a pressure controller's state: target and current pressure, the electrical
 * and switch signals read with them, pressure stability, control mode, fault flags and whether a
 * range change is in progress. The constructor fills every field except FaultType, which keeps its
 * default until set. A shared Empty instance stands for a missing reading. ValidateReceiveIOData
 * lets derived types judge a device reply; the base version accepts every reply.
 */
using System;
using Cal2.MetrologyBase.Electricity;
using System.Xml.Serialization;
using Selbera.Domain;

namespace Cal2.MetrologyBase.MeasureValue
{
    /// <summary>
    /// 压力控制器的测量值类
    /// </summary>
    [Serializable]
    public class PressureControllerMeasureValue : MeasureValueBase
    {
        /// <summary>
        /// 目标压力
        /// </summary>
        private Pressure _targetPressure;
        /// <summary>
        /// 目标压力
        /// </summary>
        public Pressure TargetPressure
        {
            get { return _targetPressure; }
            set { _targetPressure = value; }
        }



        /// <summary>
        /// 当前压力
        /// </summary>
        private Pressure _currentPressure;
        /// <summary>
        /// 当前压力
        /// </summary>
        public Pressure CurrentPressure
        {
            get { return _currentPressure; }
            set { _currentPressure = value; }
        }

        /// <summary>
        /// 当前电信号值
        /// </summary>
        private PhysicalQuantity _currentElectricalValue;
        /// <summary>
        /// 当前电信号值
        /// </summary>
        public PhysicalQuantity CurrentElectricalValue
        {
            get { return _currentElectricalValue; }
            set { _currentElectricalValue = value; }
        }

        /// <summary>
        /// 当前开关量信号
        /// </summary>
        private SwitchValue _currentSwitchValue;
        /// <summary>
        /// 当前开关量信号
        /// </summary>
        public SwitchValue CurrentSwitchValue
        {
            get { return _currentSwitchValue; }
            set { _currentSwitchValue = value; }
        }

        /// <summary>
        /// 压力是否稳定
        /// </summary>
        private bool _stableState;
        /// <summary>
        /// 压力是否稳定
        /// </summary>
        public bool StableState
        {
            get { return _stableState; }
            set { _stableState = value; }
        }

        /// <summary>
        /// 当前一次校准所处的状态
        /// </summary>
        private PressureControlMode _controlMode;
        /// <summary>
        /// 当前一次校准所处的状态
        /// </summary>
        public PressureControlMode ControlMode
        {
            get { return _controlMode; }
            set { _controlMode = value; }
        }
        /// <summary>
        /// 空的测量值
        /// </summary>
        static PressureControllerMeasureValue _Empty = new PressureControllerMeasureValue(Pressure.Empty, Pressure.Empty, null, null, false,PressureControlMode.UnKnown, false, false);
        /// <summary>
        /// 空的测量值
        /// </summary>
        public static PressureControllerMeasureValue Empty
        {
            // Returns the same instance on every read; because its setters are public, a change
            // made through one user of Empty is seen by all of them.
            get { return _Empty; }
        }

        /// <summary>
        /// Arguments map to fields in order: fault sets IsFault and rangeChangingState sets
        /// RangeChangingState, while FaultType is not set here.
        /// </summary>
        public PressureControllerMeasureValue(Pressure targetPressure, Pressure currentPressure, PhysicalQuantity electricalValue, SwitchValue switchValue, bool stableState, PressureControlMode controlMode, bool fault,  bool rangeChangingState)
        {
            _targetPressure = targetPressure;
            _currentPressure = currentPressure;
            _currentElectricalValue = electricalValue;
            _currentSwitchValue = switchValue;
            _stableState = stableState;
            _controlMode = controlMode;
            _fault = fault;
            _rangeChangingState = rangeChangingState;
        }

        /// <summary>
        /// 故障状态
        /// </summary>
        private bool _fault;
        /// <summary>
        /// 故障状态
        /// </summary>
        public bool IsFault
        {
            get { return _fault; }
            set { _fault = value; }
        }
        /// <summary>
        /// 故障的类型
        /// </summary>
        private PressureControllerFaultType _faultType;
        /// <summary>
        /// 故障的类型
        /// </summary>
        public PressureControllerFaultType FaultType
        {
            get { return _faultType; }
            set { _faultType = value;}
        }

        /// <summary>
        /// 量程切换中的状态
        /// </summary>
        private bool _rangeChangingState;
        /// <summary>
        /// 量程切换中的状态
        /// </summary>
        public bool RangeChangingState
        {
            get { return _rangeChangingState; }
            set { _rangeChangingState = value; }
        }

        /// <summary>
        /// 验证设备接收的返回值是否正确
        /// </summary>
        /// <returns>返回值是否正确</returns>
        public virtual bool ValidateReceiveIOData()
        {
            // Always true in this class; derived controllers can override it to check their
            // received data.
            return true;
        }
    }
}
