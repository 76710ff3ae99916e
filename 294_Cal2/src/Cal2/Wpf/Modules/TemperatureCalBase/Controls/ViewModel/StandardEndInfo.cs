/*
 * Describes a reference-standard end built from a lab device, with an optional index. Setting the
 * device also decides whether it is a thermocouple by checking its temperature-sensor indicator.
 * The constructor then relies on the shared base logic to fill in gears and wire type from the
 * same device.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using System;
using System.Collections.Generic;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel
{
    public class StandardEndInfo : EndInfoBase
    {
        private LabDevice _Reference;
        public LabDevice Reference
        {
            get
            {
                return _Reference;
            }
            set
            {
                SetPropertyValue<LabDevice>(ref _Reference, value);
                // A null device leaves IsTC at its previous value. A non-null device sets IsTC to
                // true only for standard or base-metal thermocouple indicators.
                if (value != null)
                {
                    TSensorTechnicalIndicator tsi = Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                    if (tsi is STCTechnicalIndicator || tsi is BTCTechnicalIndicator)
                    {
                        IsTC = true;
                    }
                    else
                    {
                        IsTC = false;
                    }
                }
            }
        }

        private bool _IsTC = false;
        public bool IsTC
        {
            get
            {
                return _IsTC;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsTC, value);
            }
        }

        private int _Index;
        public int Index
        {
            get
            {
                return _Index;
            }
            set
            {
                SetPropertyValue(ref _Index, value, () => Index);
            }
        }

        /// <summary>
        /// The list is replaced before SetLabDevice appends to it, so the gears come from this
        /// device alone. A null labDevice throws in SetLabDevice, even though the Reference setter
        /// accepts null.
        /// </summary>
        public StandardEndInfo(LabDevice labDevice)
        {
            this.MeasuringItem = new List<Device.Base.Multimeters.MeasuringGearBase>();
            Reference = labDevice;
            this.SetLabDevice(labDevice);
        }

        /// <summary>
        /// Runs the single-argument constructor first, so Index is set only after the gears and
        /// wire type are in place.
        /// </summary>
        public StandardEndInfo(LabDevice labDevice, int index)
            : this(labDevice)
        {
            Index = index;
        }
    }
}
