/*
 * Describes SPRT indicators on top of TSensorTechnicalIndicator, adding the firing types for the
 * high and low ranges, the wire configuration and a graduation type object. Its two overrides fix
 * the electrical signal unit to ohms and the graduation type ID to "SPRT".
 */
using System;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.DomainModel.Temperatures;
using Selbera.Domain;
using Selbera.Domain.Electricity;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    using Unit = Selbera.Domain.Unit;

    [Serializable]
    public class SPRTTechnicalIndicatorAsDUT: TSensorTechnicalIndicator
    {
        /// <summary>
        /// 节点名字
        /// </summary>
        public new const string XmlNodeID = "IIndustrySPRTQ";
        
        private SPRT_HR_Type _HRType;
        /// <summary>
        /// 高温区的烧制类型
        /// </summary>
        public SPRT_HR_Type HRType
        {
            get { return _HRType; }
            set { SetPropertyValue(ref _HRType, value, () => HRType); }
        }

        private SPRT_LR_Type _LRType;
        /// <summary>
        /// 低温区的烧制类型
        /// </summary>
        public SPRT_LR_Type LRType
        {
            get { return _LRType; }
            set { SetPropertyValue(ref _LRType, value, () => LRType); }
        }
        
        /// <summary>
        /// Starts as Wire4; ElectricySignalUnit stays ohms whichever wire type is chosen.
        /// </summary>
        private RTDWireType _WireType = RTDWireType.Wire4;
        /// <summary>
        /// 铂电阻的线制
        /// </summary>
        public RTDWireType WireType
        {
            get { return _WireType; }
            set { SetPropertyValue(ref _WireType, value, () => WireType); }
        }

        /// <summary>
        /// Created eagerly, so it is non-null on a new instance. The partly qualified name resolves
        /// through the enclosing Cal2 namespace to Cal2.Wpf.ModuleBase.UUTType.
        /// </summary>
        private Wpf.ModuleBase.UUTType _GraduationType = new Wpf.ModuleBase.UUTType();
        /// <summary>
        /// 分度类型
        /// </summary>
        public Wpf.ModuleBase.UUTType GraduationType
        {
            get { return _GraduationType; }
            set
            {
                SetPropertyValue(ref _GraduationType, value, () => GraduationType);
            }
        }

        public override Unit ElectricySignalUnit
        {
            get { return ResistanceUnit.Ohm; }
        }

        public override string GraduationTypeID
        {
            // Fixed text that never reads GraduationType, so changing that property leaves this ID
            // as "SPRT".
            get { return "SPRT"; }
        }
    }
}
