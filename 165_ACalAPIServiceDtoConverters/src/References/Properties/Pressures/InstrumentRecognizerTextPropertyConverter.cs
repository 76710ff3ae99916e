/*
 * Translates an instrument recognizer's three free-text properties between a Cal2
 * GeneralTechnicalIndicator and the InstrumentRecognizerTextProperty DTO. Property1, Property2 and
 * Property3 map by position to the NO1, NO2 and NO3 text keys in both directions. The reverse
 * conversion tags the indicator with the IInstrumentRecognizer interface name.
 */
using Cal2.MetrologyBase.TechnicalIndicator;
using System;
using System.Collections.Generic;

namespace ACalAPIService.DtoConverters.References.Properties.Pressures
{
    public class InstrumentRecognizerTextPropertyConverter : ReferencePropertyConverter
    {
        public override Selbera.ACal.Dto.References.Properties.StandardInstrumentProperty Convert(Cal2.MetrologyBase.TechnicalIndicatorBase acalti)
        {
            var acalGeneralti = acalti as GeneralTechnicalIndicator;
            var dtoProp = new Selbera.ACal.Dto.References.Properties.Pressures.InstrumentRecognizerTextProperty();


            // A missing key reads as "", so an indicator that holds only the NO1 entry yields
            // Property2 and Property3 as empty strings.
            Func<Dictionary<string, string>, string, string> getDictValue = (dict, key) =>
            {
                if (dict.ContainsKey(key))
                    return dict[key];
                return "";
            };

            dtoProp.Property1 = getDictValue(acalGeneralti.TextIndicators, "LANG_LABDEVICE_TECHNICALINDICATOR_NO1");
            dtoProp.Property2 = getDictValue(acalGeneralti.TextIndicators, "LANG_LABDEVICE_TECHNICALINDICATOR_NO2");
            dtoProp.Property3 = getDictValue(acalGeneralti.TextIndicators, "LANG_LABDEVICE_TECHNICALINDICATOR_NO3");

            return dtoProp;
        }

        public override Cal2.MetrologyBase.TechnicalIndicatorBase Convert(Selbera.ACal.Dto.References.Properties.StandardInstrumentProperty dtoProp)
        {
            var prop = dtoProp as Selbera.ACal.Dto.References.Properties.Pressures.InstrumentRecognizerTextProperty;
            var ti = new Cal2.MetrologyBase.TechnicalIndicator.GeneralTechnicalIndicator();
            ti.InterfaceID = Cal2.MetrologyBase.InterfaceList.IInstrumentRecognizer.Name;
            // These keys must stay identical to the ones read above, with NO1 to NO3 paired to
            // Property1 to Property3 in order.
            ti.TextIndicators.Add("LANG_LABDEVICE_TECHNICALINDICATOR_NO1", prop.Property1);
            ti.TextIndicators.Add("LANG_LABDEVICE_TECHNICALINDICATOR_NO2", prop.Property2);
            ti.TextIndicators.Add("LANG_LABDEVICE_TECHNICALINDICATOR_NO3", prop.Property3);

            return ti;
        }

    }
}
