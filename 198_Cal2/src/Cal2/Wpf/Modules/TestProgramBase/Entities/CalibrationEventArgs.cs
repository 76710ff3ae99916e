/*
 * Carries one pressure switch measurement: the communication instance, calibration profile and
 * test panel, plus the switch's original state and its current and previous action state and
 * pressure. The computed properties use these fields to decide whether a new action happened. They
 * also decide whether that action is odd- or even-numbered relative to the original state.
 */
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase.Electricity;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System;

namespace Cal2.Wpf.Modules.TestProgramBase.Entities
{
    public class CalibrationEventArgs : EventArgs
    {
        #region 属性
        /// <summary>
        /// 通讯实例
        /// </summary>
        public IPressureSwitchAutoMeasure CommInstance;

        /// <summary>
        /// 校准配置
        /// </summary>
        public PressureCalibrationProfile CalibrationProfile;

        /// <summary>
        /// 原状态：开/闭
        /// </summary>
        public SwitchStatus OriginalStatus;

        /// <summary>
        /// 开关状态
        /// </summary>
        public UUTTestPanelViewModelBase UUTTestPanel;
       
        /// <summary>
        /// 动作状态
        /// </summary>
        public SwitchStatus ActionStatus;

        /// <summary>
        /// 动作值
        /// </summary>
        public double ActionPressure;

        /// <summary>
        /// 旧动作状态
        /// </summary>
        public SwitchStatus ActionStatusOld;

        /// <summary>
        /// 旧动作值
        /// </summary>
        public double ActionPressureOld;

        /// <summary>
        /// 判定是否产生动作
        /// </summary>
        public bool IsOccurred
        {
            get
            {
                // An action counts only when the state is known, differs from the previous state
                // and has a real pressure. For example, a change from one known state to another
                // at 1.5 gives true, while an unchanged state or a NaN pressure gives false.
                if (ActionStatus != SwitchStatus.Unknown &&
                    ActionStatus != ActionStatusOld &&
                    !double.IsNaN(ActionPressure))
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 奇数次动作
        /// </summary>
        public bool IsOddNumberAction
        {
            get
            {
                // Each action flips the switch, so after an odd number of flips the state differs
                // from the original, and after an even number it matches. Both properties are
                // false when IsOccurred is false.
                if (IsOccurred && ActionStatus != OriginalStatus)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 偶数次动作
        /// </summary>
        public bool IsEvenNumberAction
        {
            get
            {
                if (IsOccurred && ActionStatus == OriginalStatus)
                    return true;
                else
                    return false;
            }
        }
        #endregion
    }
}
