/*
 * Describes the device-under-test end of a signal channel: the thermohygrometer it belongs to and
 * the input type it reads. The constructor takes the measuring gear and the input type from the
 * required-channel info. CreateChannelAssociatedInstance later combines that input type with the
 * device's UUTID.
 */
using System.Collections.Generic;
using Cal2.DomainModel;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel;

using Cal2.Device.Base.Multimeters;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.Device.Base.TemperatureMultipexSwitch;

using Cal2.DomainModel.Calibration.UUTInfo.Thermohygrometer.Domain;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain
{
  public class DUTSignalEndInfo : EndInfoBase
  {
    private ThermohygrometerDUTInfo _DUTInfo;
    public ThermohygrometerDUTInfo DUTInfo
    {
      get { return _DUTInfo; }
      set
      {
        SetPropertyValue(ref _DUTInfo, value, "DUTInfo");
      }
    }

    private ThermohygroInputType _InputType;
    public ThermohygroInputType InputType
    {
      get { return _InputType; }
      set
      {
        SetPropertyValue(ref _InputType, value, "InputType");
      }
    }


    public DUTSignalEndInfo(ThermohygrometerDUTInfo uutInfo, DUTRequiredChannelInfo info)
    {
      DUTInfo = uutInfo;
      // The wire type is fixed at two-wire for every instance built by this constructor.
      WireType = RTDWireType.Wire2;

      this.MeasuringItem = new List<MeasuringGearBase>()
      {
        info.MeasuringGear
      };
      this.InputType = info.InputType;
    }

    public override DataAcquisitionChannelAssociatedInsBase CreateChannelAssociatedInstance()
    {
      // The input type enum is passed as its integer value, so reordering its members would change
      // the number passed.
      return new DataAcquisitionChannelAssociatedDUT((int)this.InputType, DUTInfo.UUTID, null);
    }

  }

}
