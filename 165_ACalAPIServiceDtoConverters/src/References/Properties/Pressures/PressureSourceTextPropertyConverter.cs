/*
 * Converts pressure source specifications between a Cal2 GeneralTechnicalIndicator and the
 * PressureSourceTextProperty DTO. The indicator keeps the values as text under pressure-source
 * keys, and the DTO holds them as Range, TransmissionMedium and Other. Reading puts an empty
 * string in place of a missing key. Writing adds all three keys to a new indicator tagged with the
 * IPressureSource name used in the class attribute.
 */
using System;
using System.Collections.Generic;
using Cal2.MetrologyBase.TechnicalIndicator;

namespace ACalAPIService.DtoConverters.References.Properties.Pressures
{
    [Attributes.ReferencePropertyConvert(Cal2.MetrologyBase.InterfaceList.IPressureSource.Name, Selbera.ACal.Dto.References.Properties.StandardInstrumentPropertyType.PressureSource)]
    public class PressureSourceTextPropertyConverter : ReferencePropertyConverter
    {
        public override Selbera.ACal.Dto.References.Properties.StandardInstrumentProperty Convert(Cal2.MetrologyBase.TechnicalIndicatorBase acalti)
        {
            var acalGeneralti = acalti as GeneralTechnicalIndicator;
            var dtoProp = new Selbera.ACal.Dto.References.Properties.Pressures.PressureSourceTextProperty();


            // For example, an indicator that holds only the range key gives TransmissionMedium =
            // "" and Other = "".
            Func<Dictionary<string, string>, string, string> getDictValue = (dict, key) =>
            {
                if (dict.ContainsKey(key))
                    return dict[key];
                return "";
            };

            dtoProp.Range = getDictValue(acalGeneralti.TextIndicators, "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURESOURCE_PRESSURERANGE");
            dtoProp.TransmissionMedium = getDictValue(acalGeneralti.TextIndicators, "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURESOURCE_TRANSMISSIONMEDIUM");
            dtoProp.Other = getDictValue(acalGeneralti.TextIndicators, "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURESOURCE_OTHER");

            return dtoProp;
        }

        public override Cal2.MetrologyBase.TechnicalIndicatorBase Convert(Selbera.ACal.Dto.References.Properties.StandardInstrumentProperty dtoProp)
        {
            var prop = dtoProp as Selbera.ACal.Dto.References.Properties.Pressures.PressureSourceTextProperty;
            var ti = new Cal2.MetrologyBase.TechnicalIndicator.GeneralTechnicalIndicator();
            ti.InterfaceID = Cal2.MetrologyBase.InterfaceList.IPressureSource.Name;
            // These keys must match the ones the other overload reads exactly; otherwise the
            // values come back as empty strings.
            ti.TextIndicators.Add("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURESOURCE_PRESSURERANGE", prop.Range);
            ti.TextIndicators.Add("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURESOURCE_TRANSMISSIONMEDIUM", prop.TransmissionMedium);
            ti.TextIndicators.Add("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURESOURCE_OTHER", prop.Other);

            return ti;
        }
    }
}
