/*
 * Converts plain-text pressure gauge specifications between a Cal2 GeneralTechnicalIndicator and
 * the PressureGaugeTextProperty DTO. Four DTO fields map to four TextIndicators keys; one overload
 * reads the keys and the other writes them. The reverse conversion stamps the IPressureGauge
 * interface name, which the class attribute pairs with the PressureGauge_Text property type.
 */
using System;
using System.Collections.Generic;
using Cal2.MetrologyBase.TechnicalIndicator;

namespace ACalAPIService.DtoConverters.References.Properties.Pressures
{
    [Attributes.ReferencePropertyConvert(Cal2.MetrologyBase.InterfaceList.IPressureGauge.Name, Selbera.ACal.Dto.References.Properties.StandardInstrumentPropertyType.PressureGauge_Text)]
    public class PressureGaugeTextPropertyConverter : ReferencePropertyConverter
    {
        public override Selbera.ACal.Dto.References.Properties.StandardInstrumentProperty Convert(Cal2.MetrologyBase.TechnicalIndicatorBase acalti)
        {
            var acalGeneralti = acalti as GeneralTechnicalIndicator;
            var dtoProp = new Selbera.ACal.Dto.References.Properties.Pressures.PressureGaugeTextProperty();


            // An absent key reads as "", so a DTO field is null only when the stored value itself
            // is null.
            Func<Dictionary<string, string>, string, string> getDictValue = (dict, key) =>
            {
                if (dict.ContainsKey(key))
                    return dict[key];
                return "";
            };

            dtoProp.Range = getDictValue(acalGeneralti.TextIndicators, "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE");
            dtoProp.Accuracy = getDictValue(acalGeneralti.TextIndicators, "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY");
            dtoProp.Uncertainty = getDictValue(acalGeneralti.TextIndicators, "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_UNCERTAINTY");
            // DisplayDigits is filled from the gauge's OTHER key, not from a digits-specific key;
            // the write side below uses the same pairing.
            dtoProp.DisplayDigits = getDictValue(acalGeneralti.TextIndicators, "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_OTHER");

            return dtoProp;
        }

        public override Cal2.MetrologyBase.TechnicalIndicatorBase Convert(Selbera.ACal.Dto.References.Properties.StandardInstrumentProperty dtoProp)
        {
            var prop = dtoProp as Selbera.ACal.Dto.References.Properties.Pressures.PressureGaugeTextProperty;
            var ti = new Cal2.MetrologyBase.TechnicalIndicator.GeneralTechnicalIndicator();
            // The numeric gauge converter registers under a separate literal ID, so the text and
            // numeric gauge forms are told apart by InterfaceID.
            ti.InterfaceID = Cal2.MetrologyBase.InterfaceList.IPressureGauge.Name;
            ti.TextIndicators.Add("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE", prop.Range);
            ti.TextIndicators.Add("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", prop.Accuracy);
            ti.TextIndicators.Add("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_UNCERTAINTY", prop.Uncertainty);
            ti.TextIndicators.Add("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_OTHER", prop.DisplayDigits);

            return ti;
        }

    }
}
