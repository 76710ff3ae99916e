/*
 * Describes a scanned digital pressure gauge by adding capability flags and a second set of
 * atmospheric-named range, accuracy, resolution and tolerance values to the general scanned-device
 * row. Every property stores into its backing field through the inherited SetPropertyValue, so a
 * bound view sees each change. The class holds no logic of its own, and nothing here ties the
 * flags to the other values.
 */
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    /// <summary>
    /// 扫描到的数字压力表对象
    /// </summary>
    public class DigitalPressureGaugeScanedDevice : ScanedDevice
    {
        bool _IsSupportUserCalibration;
        bool _IsSupportDirectWriteCalibrationData;
        /// <summary>
        /// IsAtmExist sits beside the four Atm-prefixed values below, but nothing in this class
        /// clears or checks those values when it is false. Whoever fills the object decides what
        /// they mean in that case.
        /// </summary>
        bool _IsAtmExist;
        PressureRange _AtmPressureRange;
        PressureAccuracy _AtmPressureAccuracy;
        double _AtmResolution;
        double _AtmTolerance;

        public bool IsSupportUserCalibration
        {
            get { return _IsSupportUserCalibration; }
            set { SetPropertyValue(ref _IsSupportUserCalibration, value, () => IsSupportUserCalibration); }
        }

        public bool IsSupportDirectWriteCalibrationData
        {
            get
            {
                return _IsSupportDirectWriteCalibrationData;
            }
            set
            {
                SetPropertyValue(ref _IsSupportDirectWriteCalibrationData, value, () => IsSupportDirectWriteCalibrationData);
            }
        }

        public bool IsAtmExist
        {
            get { return _IsAtmExist; }
            set { SetPropertyValue(ref _IsAtmExist, value, () => IsAtmExist); }
        }

        public PressureRange AtmPressureRange
        {
            get { return _AtmPressureRange; }
            set { SetPropertyValue(ref _AtmPressureRange, value, () => AtmPressureRange); }
        }

        public PressureAccuracy AtmPressureAccuracy
        {
            get { return _AtmPressureAccuracy; }
            set { SetPropertyValue(ref _AtmPressureAccuracy, value, () => AtmPressureAccuracy); }
        }

        public double AtmResolution
        {
            get { return _AtmResolution; }
            set { SetPropertyValue(ref _AtmResolution, value, () => AtmResolution); }
        }

        public double AtmTolerance
        {
            get
            {
                return _AtmTolerance;
            }
            set
            {
                SetPropertyValue(ref _AtmTolerance, value, () => AtmTolerance);
            }
        }
    }
}
