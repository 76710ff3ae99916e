/*
 * Converts the technical indicators of a lab device to instrument property DTOs and back, with one
 * concrete converter class per indicator kind. Create finds the converter by scanning the assembly
 * that holds ReferencePropertyConvertAttribute for classes with that attribute. It matches either
 * the interface ID string or the DTO property type, then instantiates the matching class.
 * Subclasses implement both Convert directions, and the temperature kinds reuse
 * CommonReferencePropertyConverter for their shared fields.
 */
using System;
using Cal2.MetrologyBase;
using Selbera.ACal.Dto.References.Properties;
using ACalAPIService.DtoConverters.Attributes;
using System.Reflection;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Util;
using Selbera.ACal.Dto.References.Properties.Temperatures;

namespace ACalAPIService.DtoConverters.References.Properties
{
    public abstract class ReferencePropertyConverter
    {
        /// <summary>
        /// 转换工厂函数
        /// </summary>
        static public ReferencePropertyConverter Create(string acalInterfaceID)
        {
            return CreateConverter(acalInterfaceID);
        }

        static public ReferencePropertyConverter Create(StandardInstrumentPropertyType dtoPropType)
        {
            return CreateConverter(dtoPropType);
        }

        /// <summary>
        /// Takes either key as object, and every call rescans all types and creates a fresh
        /// instance. If no class matches, the result is null. If several match, the loop keeps
        /// going, so the last match found wins.
        /// </summary>
        static private ReferencePropertyConverter CreateConverter(object type)
        {
            ReferencePropertyConverter converter = null;
            var classes = typeof(ReferencePropertyConvertAttribute).Assembly.GetTypes();
            for (int i = 0; i < classes.Length; i++)
            {
                var attributes = classes[i].GetCustomAttributes(false);
                if (attributes == null || attributes.Length == 0)
                    continue;

                for (int j = 0; j < attributes.Length; j++)
                {
                    if (attributes[j] is ReferencePropertyConvertAttribute)
                    {
                        var referencePropertyConvert = attributes[j] as ReferencePropertyConvertAttribute;
                        if (referencePropertyConvert == null) continue;

                        // The branch follows the runtime type of the key. A string is compared
                        // with ACalInterfaceID; anything else is unboxed as
                        // StandardInstrumentPropertyType and compared with DtoPropertyType.
                        if (type.GetType() == typeof(string))
                        {
                            if (referencePropertyConvert.ACalInterfaceID != type.ToString()) continue;
                        }
                        else
                        {
                            if (referencePropertyConvert.DtoPropertyType != (StandardInstrumentPropertyType)type) continue;
                        }

                        // The class needs a public parameterless constructor. A matching class
                        // that does not derive from this base gives null through the as cast.
                        converter = Activator.CreateInstance(classes[i]) as ReferencePropertyConverter;
                    }
                }
            }
            return converter;
        }

        /// <summary>
        /// 转换
        /// </summary>
        public abstract StandardInstrumentProperty Convert(TechnicalIndicatorBase acalti);
        /// <summary>
        /// 转换
        /// </summary>
        public abstract TechnicalIndicatorBase Convert(StandardInstrumentProperty dtoProp);

        /// <summary>
        /// 公共转化属性
        /// </summary>
        public R CommonReferencePropertyConverter<S, R>(S s, R r)
            where S : TTechnicalIndicatorBase
            where R : TemperaturesPropertyBase
        {
            PropertyAutoMapping.AutoMappingV2(s, r);
            // Same-named properties are copied first, then Range is rebuilt, because the two
            // models use different range types. The unit crosses over by parsing its display text.
            r.Range = new Selbera.ACal.Dto.PhysicalQuantityRange(s.Range.Lower.Value, s.Range.Upper.Value, Selbera.ACal.Dto.Unit.Parse(s.Range.Unit.Display));
            return r;
        }
    }
}
