using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Device.Interfaces.Pressure;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.DigitalBarometerTestProgram.ViewModels
{
    /// <summary>
    /// Dialog view model of a digital barometer's adjustment: the adjustment points of the
    /// barometer's first supported calibration type and the chosen way, as the digital pressure
    /// gauge's dialog sets them up.
    /// </summary>
    public class DigitalBarometerAdjustmentConfigViewModel : ViewModel
    {
        private ObservableCollection<PressureCalibrationPointData> _DefaultCalibrationPoints;
        private CalibrationWay _SelectedCalibrationWay;

        /// <summary>
        /// Takes the barometer's default points for its first supported type, converted into the
        /// DUT range unit and rounded to one decimal more than the resolution; pressure
        /// calibration is the way chosen first.
        /// </summary>
        public DigitalBarometerAdjustmentConfigViewModel(List<ATMCalibrationType> calibrationTypes, IATMUserCalibration userCalibrationCommInstance, PressureRange dutRange, double resolution)
        {
            OKCommand = new DelegateCommand(OK);
            DefaultCalibrationPoints = new ObservableCollection<PressureCalibrationPointData>();
            int roundDigits = DecimalDigitsRound.GetDataDigits(resolution) + 1;
            var defaultCalibrationPoints = calibrationTypes.Count > 0
                ? userCalibrationCommInstance.GetDefaultCalibrationPoints(calibrationTypes.First())
                : null;
            if (defaultCalibrationPoints != null)
            {
                foreach (var item in defaultCalibrationPoints)
                {
                    if (item.SetPointValue.HasValue)
                    {
                        item.SetPointValue = Math.Round(UnitConverter.TransferUnit(item.SetPointValue.Value, Unit.GetUnit(item.StrUnit), Unit.GetUnit(dutRange.Unit.Name)), roundDigits);
                    }
                    item.StrUnit = dutRange.Unit.Name;
                    DefaultCalibrationPoints.Add(item);
                }
            }

            SelectedCalibrationWay = CalibrationWay.PressureCalibration;
        }

        /// <summary>
        /// The adjustment points.
        /// </summary>
        public ObservableCollection<PressureCalibrationPointData> DefaultCalibrationPoints
        {
            get { return _DefaultCalibrationPoints; }
            set { SetPropertyValue(ref _DefaultCalibrationPoints, value, () => DefaultCalibrationPoints); }
        }

        /// <summary>
        /// The chosen adjustment way.
        /// </summary>
        public CalibrationWay SelectedCalibrationWay
        {
            get { return _SelectedCalibrationWay; }
            set { SetPropertyValue(ref _SelectedCalibrationWay, value, () => SelectedCalibrationWay); }
        }

        /// <summary>
        /// Closes the dialog with a true result; the caller then reads SelectedCalibrationWay and
        /// DefaultCalibrationPoints.
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        private void OK()
        {
            RaiseCloseRequest(true);
        }
    }
}
