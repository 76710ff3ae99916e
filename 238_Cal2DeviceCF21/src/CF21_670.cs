/*
 * Defines the CF21-670 variant, which loads its serial settings under the ID "CF21-670" and
 * reports 450–670 °C as both gauge range and rated field range. Listing the interfaces again
 * re-implements them, so these ranges replace the base class's empty ones.
 */
using Cal2.Device.Base.Attributes;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using Type = System.Type;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain;
using System;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces;
using Selbera.Domain.Thermology;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.Device.CF21
{
    [ConfigurableDeviceAttribute("6530")]
    public class CF21_670 : CF21Base,
        ISolutionDevice,
        ITemperatureController,
        ITemperatureField,
        ITemperatureGauge,
        IMeasuringCapability
    {
        public CF21_670()
            : base()
        {

        }
        protected override string _DeviceID
        {
            get { return "CF21-670"; }
        }

        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            return new TemperatureRange(450, 670, TemperatureUnit.C);
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            return new TemperatureRange(450, 670, TemperatureUnit.C);
        }

        /// <summary>
        /// The controller's SetPointRange comes from the gauge range (450–670 °C), not from this
        /// 0–680 °C field set-point range.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return new TemperatureRange(0, 680, TemperatureUnit.C);
        }


        /// <summary>
        /// Directs display-range lookups to ITemperatureField.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get
            {
                return typeof(ITemperatureField); ;
            }
        }
    }
}
