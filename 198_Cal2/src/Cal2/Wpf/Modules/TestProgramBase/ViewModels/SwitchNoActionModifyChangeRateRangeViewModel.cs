/*
 * Lets a user check a switch calibration point whose change-rate range is to be widened, then
 * confirm it with OK. Setting PointInfo drives everything. It derives a slider step and a display
 * precision from the point's maximum valid change-rate range. It then fills ResultPointInfo with a
 * cloned point whose high and low change rates sit 1.5 times farther from the set point, clamped
 * to that range. OK only raises a close request with true, and the caller reads ResultPointInfo
 * afterwards.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public class SwitchNoActionModifyChangeRateRangeViewModel : ViewModel
    {
        private SwitchCalibrationPointInfo _PointInfo;
        private double _ChangeRateRangeTickFrequency;
        private double _ChangeRateRangeDecimalDigits;
        private SwitchCalibrationPointInfo _ResultPointInfo;

        public SwitchCalibrationPointInfo PointInfo
        {
            get { return _PointInfo; }
            set 
            { 
                base.SetPropertyValue(ref _PointInfo, value, () => this.PointInfo);
                // The step is one fiftieth of the valid span, so the range splits into 50 ticks;
                // for Up.P 10 and Down.P 0 it is 0.2. The value must not be null, because its
                // range is read right after it is stored.
                this.ChangeRateRangeTickFrequency = Math.Abs(value.MaxValidChangeRateRange.Up.P - value.MaxValidChangeRateRange.Down.P) / 50;
                this.ChangeRateRangeDecimalDigits = DecimalDigitsRound.GetDataDigits(this.ChangeRateRangeTickFrequency);
                // The expansion works on what value.Clone() returns, so PointInfo keeps its
                // original change rates.
                this.ResultPointInfo = DefaultExpandChangeRateRange(value.Clone() as SwitchCalibrationPointInfo);
            }
        }

        public double ChangeRateRangeTickFrequency
        {
            get { return _ChangeRateRangeTickFrequency; }
            set { base.SetPropertyValue(ref _ChangeRateRangeTickFrequency, value, () => this.ChangeRateRangeTickFrequency); }
        }

        public double ChangeRateRangeDecimalDigits
        {
            get { return _ChangeRateRangeDecimalDigits; }
            set { base.SetPropertyValue(ref _ChangeRateRangeDecimalDigits, value, () => this.ChangeRateRangeDecimalDigits); }
        }

        public SwitchCalibrationPointInfo ResultPointInfo
        {
            get { return _ResultPointInfo; }
            set { base.SetPropertyValue(ref _ResultPointInfo, value, () => this.ResultPointInfo); }
        }

        public IDelegateCommand OKCommand { get; private set; }

        public SwitchNoActionModifyChangeRateRangeViewModel()
        {
            OKCommand = new DelegateCommand(OK);
        }

        private void OK()
        {
            this.RaiseCloseRequest(true);
        }

        private SwitchCalibrationPointInfo DefaultExpandChangeRateRange(SwitchCalibrationPointInfo pointInfo)
        {
            var expandCoefficient = 1.5;
            // Each offset is measured from the set point and scaled by the coefficient. With
            // SetPoint 100, high 104 and low 98, the offsets are -4 and 2, so the defaults are
            // high 106 and low 97. With Up.P 105 and Down.P 95, the clamps then give 105 and 97.
            var currHighUra = pointInfo.SetPoint - pointInfo.ChangeRateHigh;
            var currLowUra = pointInfo.SetPoint - pointInfo.ChangeRateLow;
            var defaultHigh = pointInfo.SetPoint - currHighUra * expandCoefficient;
            var defaultLow = pointInfo.SetPoint - currLowUra * expandCoefficient;
            pointInfo.ChangeRateHigh = Math.Min(defaultHigh, pointInfo.MaxValidChangeRateRange.Up.P);
            pointInfo.ChangeRateLow = Math.Max(defaultLow, pointInfo.MaxValidChangeRateRange.Down.P);
            return pointInfo;
        }
    }
}
