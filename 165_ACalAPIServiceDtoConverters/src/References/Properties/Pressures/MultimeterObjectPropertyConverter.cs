/*
 * Converts multimeter specifications between the Cal2 MultimeterTechnicalIndicator and the
 * MultimeterProperty DTO. Measure range and accuracy text are copied straight across. Each
 * correction is rebuilt on the other side: its value and range become that side's
 * physical-quantity types, with units passed as display strings. Its correction type is matched
 * across the two enumerations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.References.Properties.Electrics;

namespace ACalAPIService.DtoConverters.References.Properties.Pressures
{
    /// <summary>
    /// Pairs the Cal2 IMultimeter interface name with the Multimeter DTO property type; the reverse
    /// Convert writes the same name into InterfaceID.
    /// </summary>
    [Attributes.ReferencePropertyConvert(Cal2.MetrologyBase.InterfaceList.IMultimeter.Name, Selbera.ACal.Dto.References.Properties.StandardInstrumentPropertyType.Multimeter)]
    public class MultimeterObjectPropertyConverter : ReferencePropertyConverter
    {
        public override Selbera.ACal.Dto.References.Properties.StandardInstrumentProperty Convert(Cal2.MetrologyBase.TechnicalIndicatorBase acalti)
        {
            var acalGeneralti = acalti as MultimeterTechnicalIndicator;
            var dtoProp = new MultimeterProperty();
            dtoProp.MeasureRange = acalGeneralti.MeasureRangeInfo;
            dtoProp.Accuracy = acalGeneralti.AccuracyInfo;
            // The DTO starts with an empty list, so it holds a list even when no correction is
            // added.
            dtoProp.CorrectionList = new List<Correction>();

            if(acalGeneralti == null)
            {
                return dtoProp;
            }

            // All is used only to iterate: the lambda returns true each time, so every correction
            // is visited, and the Boolean result is discarded.
            acalGeneralti.CorrectionList.All(t =>
            {
                var dtoc = new Correction();
                dtoc.CorrectionID = t.CorrectionID;
                // A unit crosses as its Display text and is parsed by Dto.Unit.Parse; the reverse
                // path passes the DTO unit's Display back, so a unit round-trips only when Parse
                // accepts what Display prints.
                dtoc.CorrectionValue = new Selbera.ACal.Dto.PhysicalQuantity(t.CorrectionValue.Value, Selbera.ACal.Dto.Unit.Parse(t.CorrectionValue.Unit.Display));
                dtoc.Range = new Selbera.ACal.Dto.PhysicalQuantityRange(t.Range.Lower.Value, t.Range.Upper.Value, Selbera.ACal.Dto.Unit.Parse(t.Range.Unit.Display));

                dtoc.Uncertainty = t.Uncertainty;
                dtoc.K = t.K;

                // Types are matched by ID; a correction whose type is none of these four keeps the
                // default value of the DTO Type property.
                if (t.Type.ID == Cal2.MetrologyBase.CorrectionType.Temperature.ID)
                {
                    dtoc.Type = Selbera.ACal.Dto.Data.CorrectionType.Temperature;
                }
                else if (t.Type.ID == Cal2.MetrologyBase.CorrectionType.Voltage.ID)
                {
                    dtoc.Type = Selbera.ACal.Dto.Data.CorrectionType.Voltage;
                }
                else if (t.Type.ID == Cal2.MetrologyBase.CorrectionType.Current.ID)
                {
                    dtoc.Type = Selbera.ACal.Dto.Data.CorrectionType.Current;
                }
                else if (t.Type.ID == Cal2.MetrologyBase.CorrectionType.Resistance.ID)
                {
                    dtoc.Type = Selbera.ACal.Dto.Data.CorrectionType.Resistance;
                }

                dtoProp.CorrectionList.Add(dtoc);

                return true;
            });

            
            return dtoProp;
        }

        public override Cal2.MetrologyBase.TechnicalIndicatorBase Convert(Selbera.ACal.Dto.References.Properties.StandardInstrumentProperty dtoProp)
        {
            var prop = dtoProp as MultimeterProperty;
            var acalGeneralti = new MultimeterTechnicalIndicator();
            acalGeneralti.InterfaceID = Cal2.MetrologyBase.InterfaceList.IMultimeter.Name;
            acalGeneralti.MeasureRangeInfo = prop.MeasureRange;
            acalGeneralti.AccuracyInfo = prop.Accuracy;

            acalGeneralti.CorrectionList = new System.Collections.ObjectModel.ObservableCollection<CorrectionBase>();

            // When the DTO list is null, the indicator keeps the empty collection created above.
            prop.CorrectionList?.ForEach(t =>
            {
                var cb = new Cal2.MetrologyBase.CorrectionBase();
                // A correction without an ID gets a new GUID string, so every correction in the
                // indicator carries an ID; an existing ID passes through unchanged.
                if (string.IsNullOrEmpty(t.CorrectionID))
                {
                    cb.CorrectionID = Guid.NewGuid().ToString();
                }
                else
                {
                    cb.CorrectionID = t.CorrectionID;
                }

                cb.CorrectionValue = new Cal2.MetrologyBase.PhysicalQuantity(t.CorrectionValue.Value, t.CorrectionValue.Unit.Display);
                cb.Range = Cal2.MetrologyBase.PhysicalQuantityRange.CreateRightInstance(t.Range.LowerValue, t.Range.UpperValue, t.Range.Unit.Display);

                cb.Uncertainty = t.Uncertainty;
                cb.K = t.K;


                // The four-way mapping of the forward Convert, in reverse; an unmatched type
                // leaves cb.Type at whatever CorrectionBase sets by default.
                if (t.Type == Selbera.ACal.Dto.Data.CorrectionType.Current)
                {
                    cb.Type = Cal2.MetrologyBase.CorrectionType.Current;
                }
                else if (t.Type == Selbera.ACal.Dto.Data.CorrectionType.Resistance)
                {
                    cb.Type = Cal2.MetrologyBase.CorrectionType.Resistance;
                }
                else if (t.Type == Selbera.ACal.Dto.Data.CorrectionType.Voltage)
                {
                    cb.Type = Cal2.MetrologyBase.CorrectionType.Voltage;
                }
                else if (t.Type == Selbera.ACal.Dto.Data.CorrectionType.Temperature)
                {
                    cb.Type = Cal2.MetrologyBase.CorrectionType.Temperature;
                }

                acalGeneralti.CorrectionList.Add(cb);
            });

            return acalGeneralti;
        }
    }
}
