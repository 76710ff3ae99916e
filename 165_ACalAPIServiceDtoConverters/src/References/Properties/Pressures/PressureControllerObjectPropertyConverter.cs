/*
 * Converts pressure controller specifications between the Cal2
 * PressureControllerTechnicalIndicator and the PressureControllerProperty DTO. It carries the
 * pressure range, the control stability as a pressure, and the stability time. Pressures cross as
 * a numeric value plus a unit string, read from Unit.Name when coming from Cal2 and from
 * Unit.Display when writing back.
 */
using System;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.References.Properties.Electrics;

namespace ACalAPIService.DtoConverters.References.Properties.Pressures
{
    [Attributes.ReferencePropertyConvert(Cal2.MetrologyBase.InterfaceList.IPressureController.Name, Selbera.ACal.Dto.References.Properties.StandardInstrumentPropertyType.PressureController)]
    public class PressureControllerObjectPropertyConverter : ReferencePropertyConverter
    {
        public override Selbera.ACal.Dto.References.Properties.StandardInstrumentProperty Convert(Cal2.MetrologyBase.TechnicalIndicatorBase acalti)
        {
            var acalGeneralti = acalti as PressureControllerTechnicalIndicator;
            var dtoProp = new Selbera.ACal.Dto.References.Properties.Pressures.PressureControllerProperty();

            // Down becomes the lower bound, Up the upper, and P holds the numeric pressure; for
            // example, a range from 0 to 100 with unit name "kPa" becomes PhysicalQuantityRange(0,
            // 100, Unit.Parse("kPa")).
            dtoProp.Range = new Selbera.ACal.Dto.PhysicalQuantityRange(acalGeneralti.Range.Down.P, acalGeneralti.Range.Up.P, Selbera.ACal.Dto.Unit.Parse(acalGeneralti.Range.Unit.Name));
            dtoProp.ControlStability = new Selbera.ACal.Dto.PhysicalQuantity(acalGeneralti.ControlStability.P, Selbera.ACal.Dto.Unit.Parse(acalGeneralti.ControlStability.Unit.Name));
            // The stability time is copied as it is, with no unit handling.
            dtoProp.ControlStabilityTime = acalGeneralti.ControlStabilityTime;

            return dtoProp;
        }

        public override Cal2.MetrologyBase.TechnicalIndicatorBase Convert(Selbera.ACal.Dto.References.Properties.StandardInstrumentProperty dtoProp)
        {
            var prop = dtoProp as Selbera.ACal.Dto.References.Properties.Pressures.PressureControllerProperty;
            var acalGeneralti = new PressureControllerTechnicalIndicator();
            acalGeneralti.InterfaceID = Cal2.MetrologyBase.InterfaceList.IPressureController.Name;

            // The Cal2 types are built from the DTO unit's Display text, so Cal2 must accept
            // whatever Display prints for that unit.
            acalGeneralti.Range = new PressureRange(prop.Range.LowerValue, prop.Range.UpperValue, prop.Range.Unit.Display);

            acalGeneralti.ControlStability = new Pressure(prop.ControlStability.Value, prop.ControlStability.Unit.Display);
            acalGeneralti.ControlStabilityTime = prop.ControlStabilityTime;

            return acalGeneralti;
        }
    }
}
