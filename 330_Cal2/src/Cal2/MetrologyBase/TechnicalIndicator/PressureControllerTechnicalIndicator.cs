using System;
using System.Text;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    /// <summary>
    /// 压力控制器类
    /// </summary>
    public class PressureControllerTechnicalIndicator : TechnicalIndicatorBase
    {
        /// <summary>
        /// 节点名称
        /// </summary>
        public new const string XmlNodeID = "IPressureController";

        /// <summary>
        /// Pressure span of the controller. It has no default, so it stays null until it is
        /// assigned or loaded.
        /// </summary>
        private PressureRange _Range;

        /// <summary>
        /// 量程
        /// </summary>
        public PressureRange Range
        {
            get { return _Range; }
            set { SetPropertyValue(ref _Range, value, () => Range); }
        }

        /// <summary>
        /// Largest pressure change allowed within ControlStabilityTime. It is read by
        /// ControlStabilityStr.
        /// </summary>
        private Pressure _ControlStability;

        /// <summary>
        /// 控制稳定度 最大值
        /// </summary>
        public Pressure ControlStability
        {
            get { return _ControlStability; }
            set { SetPropertyValue(ref _ControlStability, value, () => ControlStability); }
        }

        /// <summary>
        /// Time window for ControlStability, in minutes, because ControlStabilityStr appends the
        /// localized "minute" word.
        /// </summary>
        private double _ControlStabilityTime;

        /// <summary>
        /// 控制稳定度 最大值 时间
        /// </summary>
        public double ControlStabilityTime
        {
            get { return _ControlStabilityTime; }
            set { SetPropertyValue(ref _ControlStabilityTime, value, () => ControlStabilityTime); }
        }

        /// <summary>
        /// 压力稳定度
        /// </summary>
        public string ControlStabilityStr
        {
            // Builds the text as stability/time plus minutes, for example "0.01kPa/10" followed by
            // the minute word. An unset ControlStability is shown as empty text.
            get
            {
                return string.Format("{0}/{1}{2}", this.ControlStability, this.ControlStabilityTime, 
                    Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_COMMON_MINUTE"));//分钟
            }
        }
    }
}
