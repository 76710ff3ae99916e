/*
 * Defines two enumerations for describing uncertainty components: how a component is evaluated and
 * which probability distribution it follows. Each member has an explicit integer value and a
 * Description attribute holding a key string instead of literal text.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace Cal2.DomainModel.Uncertainty
{
    /// <summary>
    /// Evaluation kinds are Type A, Type B and a compound component. Values 0 to 2 are set
    /// explicitly, so a stored or compared number keeps its meaning even if members are reordered.
    /// </summary>
    public enum EvaluationTypeEnum
    {
        /// <summary>
        /// A类评定方法。
        /// </summary>
        [Description("LANG_MODULE_UNCERTAINTYCENTER_EVALUATIONTYPE_CLASSA")]
        TypeA = 0,

        /// <summary>
        /// B类评定方法。
        /// </summary>
        [Description("LANG_MODULE_UNCERTAINTYCENTER_EVALUATIONTYPE_CLASSB")]
        TypeB = 1,

        /// <summary>
        /// 合成分量。
        /// </summary>
        [Description("LANG_MODULE_UNCERTAINTYCENTER_EVALUATIONTYPE_CLASSC")]
        TypeCompound = 2,
    }
    /// <summary>
    /// Distribution shapes are numbered 0 to 5 explicitly, so existing numeric values stay fixed
    /// when members are added after TwoPoint.
    /// </summary>
    public enum DistributionTypeEnum
    {
        /// <summary>
        /// 正态分布概率密度函数。
        /// </summary>
        [Description("LANG_MODULE_UNCERTAINTYCENTER_DISTRIBUTIONTYPE_NORMAL")]
        Normal = 0,

        /// <summary>
        /// 三角分布概率密度函数。
        /// </summary>
        [Description("LANG_MODULE_UNCERTAINTYCENTER_DISTRIBUTIONTYPE_TRIANGULAR")]
        Triangular = 1,

        /// <summary>
        /// 梯形分布概率密度函数。
        /// </summary>
        [Description("LANG_MODULE_UNCERTAINTYCENTER_DISTRIBUTIONTYPE_TRAPEZIUM")]
        Trapezium = 2,

        /// <summary>
        /// 均匀分布概率密度函数。
        /// </summary>
        [Description("LANG_MODULE_UNCERTAINTYCENTER_DISTRIBUTIONTYPE_UNIFORM")]
        Uniform = 3,

        /// <summary>
        /// 反正弦分布概率密度函数。
        /// </summary>
        [Description("LANG_MODULE_UNCERTAINTYCENTER_DISTRIBUTIONTYPE_ARCSINE")]
        Arcsine = 4,

        /// <summary>
        /// 两点分布概率密度函数。
        /// </summary>
        [Description("LANG_MODULE_UNCERTAINTYCENTER_DISTRIBUTIONTYPE_TWOPOINT")]
        TwoPoint = 5,
    }
}
