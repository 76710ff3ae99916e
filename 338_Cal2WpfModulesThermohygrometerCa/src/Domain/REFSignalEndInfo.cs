/*
 * Describes the reference-instrument end of a signal channel, built from a lab device. Setting
 * Reference recomputes IsTC from the device's temperature-sensor technical indicator. The
 * constructor starts with an empty measuring-gear list, then sets Reference before passing the
 * same device to SetLabDevice.
 */
using System.Collections.Generic;
using Cal2.DomainModel;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel;

using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Temperatures;
using Cal2.Device.Base.TemperatureMultipexSwitch;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain
{
  public class REFSignalEndInfo : EndInfoBase
  {
    private LabDevice _Reference;
    public LabDevice Reference
    {
      get { return _Reference; }
      set
      {
        SetPropertyValue(ref _Reference, value, "Reference");

        // A null reference leaves IsTC at its previous value rather than resetting it.
        if (value != null)
        {
          var sensor = Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
          // IsTC is true only for the two indicator types tested here; any other indicator,
          // including a null one, makes it false.
          if (sensor is MetrologyBase.Temperatures.STCTechnicalIndicator ||
            sensor is MetrologyBase.Temperatures.BTCTechnicalIndicator)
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
        SetPropertyValue(ref _IsTC, value, "IsTC");
      }
    }

    public REFSignalEndInfo(LabDevice labDevice)
    {
      this.MeasuringItem = new List<Device.Base.Multimeters.MeasuringGearBase>();

      Reference = labDevice;
      SetLabDevice(labDevice);
    }

    public override DataAcquisitionChannelAssociatedInsBase CreateChannelAssociatedInstance()
    {
      // The reference is identified by its DeviceID, so this throws if Reference is null.
      return new DataAcquisitionChannelAssociatedReference(1, Reference.DeviceID);
    }

  }

}
