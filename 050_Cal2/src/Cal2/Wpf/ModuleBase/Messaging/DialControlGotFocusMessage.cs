/*
 * Describes a dial input request: the control that got focus, the related panel view model, the
 * numeric range, set point, resolution and tolerance for the dial, and the pressure state. The
 * constructor sets only Key, so Message stays null and every detail travels in properties that the
 * sender fills after construction.
 */
using Cal2.Wpf.ModuleBase.ViewModels;
using System.Windows.Controls;

namespace Cal2.Wpf.ModuleBase.Messaging
{
    /// <summary>
    /// 转盘控件获得焦点消息
    /// </summary>
    public class DialControlGotFocusMessage : MessageBase
    {
        #region Ctor
        public DialControlGotFocusMessage()
        {
            // Uses the parameterless base constructor and then assigns Key, which gives the same
            // result as a base call with this key and a null payload.
            Key = MessageInventory.DIALCONTROL_INPUT_MESSAGE;
        }
          
        #endregion

        #region Properties

        /// <summary>
        /// 相关的检测面板
        /// </summary>
        public object UUTTestPanelViewModel
        {
            // Typed as object, so the receiver must cast it to the panel view model type it
            // expects.
            get;
            set;
        }

        /// <summary>
        /// 目标控件
        /// </summary>
        public Control TargetControl
        {
            get;
            set;
        }

        /// <summary>
        /// 测量范围起始
        /// </summary>
        public double RangeStart
        {
            // Nothing checks that RangeStart is below RangeEnd or that SetPoint lies between them.
            // All numeric properties stay 0 until the sender sets them.
            get;
            set;
        }

        /// <summary>
        /// 测量范围终止
        /// </summary>
        public double RangeEnd
        {
            get;
            set;
        }

        /// <summary>
        /// 设定点
        /// </summary>
        public double SetPoint
        {
            get;
            set;
        }

        /// <summary>
        /// 分辨力
        /// </summary>
        public double Resolution
        {
            get;
            set;
        }

        /// <summary>
        /// 检定点误差
        /// </summary>
        public double Tolerance
        {
            get;
            set;
        }
        /// <summary>
        /// 是否触压
        /// </summary>
        public bool Shotpin
        {
            get;
            set;
        }
        /// <summary>
        ///当前压力值
        /// </summary>
        public double CurrentPressureValue
        {
            get;
            set;
        }


        #endregion
    }
}
