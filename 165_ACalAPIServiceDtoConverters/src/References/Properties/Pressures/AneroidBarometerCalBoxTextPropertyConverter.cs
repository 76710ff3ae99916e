/*
 * Converts aneroid barometer calibration box specifications between a Cal2
 * GeneralTechnicalIndicator, which holds keyed text entries in TextIndicators, and the
 * AneroidBarometerCalBoxTextProperty DTO. Each DTO field maps to one key: Range to the range key,
 * and Fluctuation and Uniformity to the temperature-controller keys. Both Convert overloads use
 * the same three keys, so the values round-trip.
 */
using System;
using System.Collections.Generic;
using Cal2.MetrologyBase.TechnicalIndicator;

namespace ACalAPIService.DtoConverters.References.Properties.Pressures
{
    public class AneroidBarometerCalBoxTextPropertyConverter : ReferencePropertyConverter
    {
        public override Selbera.ACal.Dto.References.Properties.StandardInstrumentProperty Convert(Cal2.MetrologyBase.TechnicalIndicatorBase acalti)
        {
            var acalGeneralti = acalti as GeneralTechnicalIndicator;
            var dtoProp = new Selbera.ACal.Dto.References.Properties.Pressures.AneroidBarometerCalBoxTextProperty();


            // Returns "" for a missing key, so an indicator that lacks the uniformity entry gives
            // Uniformity = "" instead of throwing.
            Func<Dictionary<string, string>, string, string> getDictValue = (dict, key) =>
            {
                if (dict.ContainsKey(key))
                    return dict[key];
                return "";
            };

            dtoProp.Range = getDictValue(acalGeneralti.TextIndicators, "LANG_LABDEVICE_TECHNICALINDICATOR_RANGE");
            // Fluctuation and uniformity are stored under temperature-controller keys, and the
            // write side below uses the same keys.
            dtoProp.Fluctuation = getDictValue(acalGeneralti.TextIndicators, "LANG_LABDEVICE_TECHNICALINDICATOR_TEMPERATURECONTROLLER_FLUCTUATION");
            dtoProp.Uniformity = getDictValue(acalGeneralti.TextIndicators, "LANG_LABDEVICE_TECHNICALINDICATOR_TEMPERATURECONTROLLER_UNIFORMITY");

            return dtoProp;
        }

        public override Cal2.MetrologyBase.TechnicalIndicatorBase Convert(Selbera.ACal.Dto.References.Properties.StandardInstrumentProperty dtoProp)
        {
            var prop = dtoProp as Selbera.ACal.Dto.References.Properties.Pressures.AneroidBarometerCalBoxTextProperty;
            var ti = new Cal2.MetrologyBase.TechnicalIndicator.GeneralTechnicalIndicator();
            // Taking the name from InterfaceList.IAneroidBarometerCalibrationBox keeps InterfaceID
            // equal to the name that list defines.
            ti.InterfaceID = Cal2.MetrologyBase.InterfaceList.IAneroidBarometerCalibrationBox.Name;
            ti.TextIndicators.Add("LANG_LABDEVICE_TECHNICALINDICATOR_RANGE", prop.Range);
            ti.TextIndicators.Add("LANG_LABDEVICE_TECHNICALINDICATOR_TEMPERATURECONTROLLER_FLUCTUATION", prop.Fluctuation);
            ti.TextIndicators.Add("LANG_LABDEVICE_TECHNICALINDICATOR_TEMPERATURECONTROLLER_UNIFORMITY", prop.Uniformity);

            return ti;
        }
    }
}
