/*
 * Refreshes the box chart after a new temperature and humidity reading: each line gets a label for
 * its latest value, then has the new point appended. Temperature is labelled in Celsius first, and
 * the reading's own unit is added when it differs. RefTemperatureDigits and RefHumidityDigits set
 * the number of decimal places.
 */
using System;
using System.Collections.Generic;
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.Device.Base;
using Cal2.DomainModel;
using Cal2.UserPlugin;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Dongles.Client.Interfaces;
using Selbera.DynamicDataDisplay.Controls.Points;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Calibration;
using Cal2.Device.Base.Multimeters;
using Selbera.ACal.Dto;
using Selbera.Comm.Common;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Base
{
  public partial class OnlineSolutionViewModel : ViewModel, ILockSharingDeviceViewModel
  {
    #region evt handler

    private void OnBoxTemperatureChanged(TimeAxisLineChartPoint tempPoint, TimeAxisLineChartPoint humPoint)
    {
      try
      {
        // The value is converted to Celsius and formatted with a fixed number of decimals, so with
        // RefTemperatureDigits 2 a reading of 25 degrees becomes "25.00" followed by the Celsius
        // unit name.
        BoxTemperatureLine.LastPointText = CurrentTemperature?.ToUnit(Selbera.Domain.Thermology.TemperatureUnit.C).Value.ToString(string.Format("F{0}", RefTemperatureDigits)) + Selbera.Domain.Thermology.TemperatureUnit.C.ToString();
        if (CurrentTemperature?.Unit != Selbera.Domain.Thermology.TemperatureUnit.C)
        {
          BoxTemperatureLine.LastPointText += "," + CurrentTemperature?.Value.ToString(string.Format("F{0}", RefTemperatureDigits)) + CurrentTemperature?.Unit;
        }
        BoxTemperatureLine.AppendPoints(new List<TimeAxisLineChartPoint> { tempPoint });

        // Humidity is shown in its own unit with no conversion.
        BoxHumidityLine.LastPointText = CurrentHumidity.Value.ToString(string.Format("F{0}", RefHumidityDigits)) + CurrentHumidity.Unit.ToString();
        BoxHumidityLine.AppendPoints(new List<TimeAxisLineChartPoint> { humPoint });
      }
      catch (Exception)
      {
        // The bare throw rethrows the original exception with its stack trace, so failures reach
        // the caller unchanged.
        throw;
      }
    }

    #endregion
  }
}
