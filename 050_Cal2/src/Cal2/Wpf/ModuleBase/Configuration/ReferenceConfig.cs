/*
 * Holds the descriptive data and capability flags of one reference model as plain auto-properties,
 * with no change notification. ToString supplies a display text that is never empty.
 */
using System;

namespace Cal2.Wpf.ModuleBase.Configuration
{
    public class ReferenceConfig
    {
        public string ModelID { get; set; }

        public string ModelName { get; set; }

        public string FullName { get; set; }

        public string Manufacturer { get; set; }

        public bool Visibility { get; set; }

        public bool SupportControlPressure { get; set; }

        public bool SupportMeasurePressure { get; set; }

        public bool SupportMeasureElectricSignal { get; set; }

        public bool SupportSwitchChannel { get; set; }

        public bool NeedMeasurePressureHost { get; set; }
        //支持偕讯
        public bool SupportCommunication { get; set; }

        public bool IsMeasurePressureHost { get; set; }

        public Boolean SupportHart { get; set; }

        public Boolean SupportFF { get; set; }

        public Boolean SupportProfiBus { get; set; }
        public string TypeName { get; set; }

        public override string ToString()
        {
            // Uses the fixed text "Others" when ModelName is null or empty, so a displayed list
            // never shows a blank entry for such a model.
            if (string.IsNullOrEmpty(ModelName))
                return "Others";
            return ModelName;
        }
    }
}
