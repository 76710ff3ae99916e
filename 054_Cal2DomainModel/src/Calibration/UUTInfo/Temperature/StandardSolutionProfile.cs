/*
 * Holds a reference lab device. Whenever a non-null device is assigned, it asks that device's
 * technical indicator manager for the temperature-sensor indicators.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Windows.Forms;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.UUTInfo.Temperature
{
    [Serializable]
    public class StandardSolutionProfile : SimpleViewModel
    {
        private LabDevice _Reference;
        public LabDevice Reference
        {
            get { return _Reference; }
            set
            {
                SetPropertyValue(ref _Reference, value, () => Reference);
                if (value != null)
                {
                    // Runs after the change notification, and also when the same device is
                    // assigned again.
                    this.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                }
            }
        }       
    }
}
