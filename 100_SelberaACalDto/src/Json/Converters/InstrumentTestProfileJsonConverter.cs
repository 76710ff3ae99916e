/*
 * Chooses the concrete InstrumentTestProfileBase subclass while reading JSON from its
 * "ProfileType" property, matched against InstrumentTestProfileTypeLocator attributes.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Profiles;

namespace Selbera.ACal.Dto.Json.Converters
{
    /// <summary>
    /// 器具检定方案信息类型转换
    /// </summary>
    public class InstrumentTestProfileJsonConverter : CommonJsonConverter<InstrumentTestProfileBase, InstrumentTestProfileType, InstrumentTestProfileTypeLocatorAttribute>
    {
        /// <summary>
        /// 类型名称
        /// </summary>
        protected override string TypeName
        {
            get { return "ProfileType"; }
        }
    }
}
