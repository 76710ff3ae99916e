/*
 * Common base for per-product uncertainty settings: subclasses supply validation and an update
 * from a test configuration, and Create picks the subclass from the product class ID.
 */
using System;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.Calibration.Uncertainty
{
    /// <summary>
    /// Base of uncertainty setting of different products.
    /// </summary>
    [Serializable]
    public abstract class MeasuringUncertaintySettingsBase : SimpleViewModel
    {
        public abstract void Update(TestConfiguration.MeasuringUncertainty mu);

        public abstract bool IsValid();

        public static MeasuringUncertaintySettingsBase Create(UUTType uutType)
        {
            // A null product and every class ID other than 200 yield null; 200 yields the
            // temperature settings.
            if (uutType == null) return null;
            switch (uutType.ClassID)
            {
                case 200:
                    return new TemperatureMeasuringUncertaintySettings();
                default:
                    return null;
            }
        }
    }
}
