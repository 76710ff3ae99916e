/*
 * Maps a multi-source indicator both ways between a Cal2 GeneralTechnicalIndicator and the
 * MultiSourceTextProperty DTO. The indicator stores each value as text under a fixed key in
 * TextIndicators. Both Convert overloads use the same two key strings, so renaming a key on one
 * side breaks round trips.
 */
using System;
using System.Collections.Generic;
using Cal2.MetrologyBase.TechnicalIndicator;

namespace ACalAPIService.DtoConverters.References.Properties.Electrics
{
    public class MultiSourceTextPropertyConverter : ReferencePropertyConverter
    {
        public override Selbera.ACal.Dto.References.Properties.StandardInstrumentProperty Convert(Cal2.MetrologyBase.TechnicalIndicatorBase acalti)
        {
            var acalGeneralti = acalti as GeneralTechnicalIndicator;
            var dtoProp = new Selbera.ACal.Dto.References.Properties.Electrics.MultiSourceTextProperty();


            // An absent key yields an empty string rather than an exception or null.
            Func<Dictionary<string, string>, string, string> getDictValue = (dict, key) =>
            {
                if (dict.ContainsKey(key))
                    return dict[key];
                return "";
            };

            dtoProp.OutputRange = getDictValue(acalGeneralti.TextIndicators, "LANG_LABDEVICE_TECHNICALINDICATOR_RANGE");
            dtoProp.Accuracy = getDictValue(acalGeneralti.TextIndicators, "LANG_LABDEVICE_TECHNICALINDICATOR_ACCURACY");

            return dtoProp;
        }

        public override Cal2.MetrologyBase.TechnicalIndicatorBase Convert(Selbera.ACal.Dto.References.Properties.StandardInstrumentProperty dtoProp)
        {
            var prop = dtoProp as Selbera.ACal.Dto.References.Properties.Electrics.MultiSourceTextProperty;
            var ti = new Cal2.MetrologyBase.TechnicalIndicator.GeneralTechnicalIndicator();
            // GeneralTechnicalIndicator is shared by all the text converters, so InterfaceID is
            // what records which kind of indicator this is.
            ti.InterfaceID = "IMultiSource";
            // These keys are the ones the other overload reads, so OutputRange and Accuracy
            // survive a round trip.
            ti.TextIndicators.Add("LANG_LABDEVICE_TECHNICALINDICATOR_RANGE", prop.OutputRange);
            ti.TextIndicators.Add("LANG_LABDEVICE_TECHNICALINDICATOR_ACCURACY", prop.Accuracy);

            return ti;
        }
    }
}
