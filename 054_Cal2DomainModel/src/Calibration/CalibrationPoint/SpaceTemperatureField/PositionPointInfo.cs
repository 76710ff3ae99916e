/*
 * Models one measurement position: optional X/Y/Z coordinates, a tag, a position number and the
 * sensor chosen for it, all raising change notices. Two flags choose whether temperature and
 * humidity are scanned at the position. Both flag setters recompute IsShow as their logical OR, so
 * the position is shown whenever at least one quantity is scanned. PointClick steps the two flags
 * through a fixed four-state cycle. Setting SensorInfo also writes its DeviceID into SensorID, so
 * the ID is serialized while the device object itself is not.
 */
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField
{
    [System.Serializable]
    public class PositionPointInfo : SimpleViewModel
    {
        public PositionPointInfo()
        {
            // The field defaults are temperature on and humidity off, but _IsShow starts false, so
            // IsShow is computed here to come out true for a new position.
            IsShow = IsCalTemperature || IsCalHumidity;
        }

        public PositionPointInfo(string tag)
        {
            Tag = tag;
            // Tag is set first; IsShow is then computed from the same defaults as in the
            // parameterless constructor.
            IsShow = IsCalTemperature || IsCalHumidity;
        }

        /// <summary>
        /// Each call moves to the next state in the cycle (temperature, humidity): (off, off) →
        /// (on, off) → (on, on) → (off, on) → (off, off). The else-if chain covers all four
        /// combinations, and each branch tests the flags before it changes them, so exactly one
        /// step is taken per call.
        /// </summary>
        private void PointClick()
        {
            //默认传感器扫描
            //支持温度   温度、湿度
            //不支持温度   不扫描、湿度
            if (!IsCalTemperature && !IsCalHumidity)
            {
                // Each assignment goes through a setter that recomputes IsShow, so IsShow is
                // updated twice per step and holds the right value after the second.
                IsCalTemperature = true;
                IsCalHumidity = false;
            }
            else if (IsCalTemperature && !IsCalHumidity)
            {
                IsCalTemperature = true;
                IsCalHumidity = true;
            }
            else if (IsCalTemperature && IsCalHumidity)
            {
                IsCalTemperature = false;
                IsCalHumidity = true;
            }
            else if (!IsCalTemperature && IsCalHumidity)
            {
                IsCalTemperature = false;
                IsCalHumidity = false;
            }
        }

        /// <summary>
        /// Defaults to true, so a new position scans temperature.
        /// </summary>
        private bool _IsCalTemperature = true;
        /// <summary>
        /// 位置是否扫描
        /// </summary>
        public bool IsCalTemperature
        {
            get
            {
                return _IsCalTemperature;
            }
            set
            {
                SetPropertyValue(ref _IsCalTemperature, value, () => IsCalTemperature);
                // Runs after the backing field is stored, so the OR uses the new value; e.g.
                // setting this to false while humidity is on leaves IsShow true.
                IsShow = IsCalTemperature || IsCalHumidity;
            }
        }

        private bool _IsCalHumidity = false;
        /// <summary>
        /// 湿度是否扫描
        /// </summary>
        public bool IsCalHumidity
        {
            get
            {
                return _IsCalHumidity;
            }
            set
            {
                SetPropertyValue(ref _IsCalHumidity, value, () => IsCalHumidity);
                // Recomputed just as in the temperature setter, so the two flags keep IsShow in
                // step whichever one changes.
                IsShow = IsCalTemperature || IsCalHumidity;
            }
        }

        private bool _IsShow = false;
        /// <summary>
        /// 位置是否显示
        /// </summary>
        public bool IsShow
        {
            get
            {
                return _IsShow;
            }
            set
            {
                // IsShow can also be set directly, but the next change to either flag overwrites
                // it.
                SetPropertyValue(ref _IsShow, value, () => IsShow);
            }
        }

        /// <summary>
        /// Nullable, so a coordinate may be left with no value; the same holds for Y and Z.
        /// </summary>
        private double? _X;
        /// <summary>
        /// X坐标
        /// </summary>
        public double? X
        {
            get
            {
                return _X;
            }
            set
            {
                SetPropertyValue(ref _X, value, () => X);
            }
        }

        private double? _Y;
        /// <summary>
        /// Y坐标
        /// </summary>
        public double? Y
        {
            get
            {
                return _Y;
            }
            set
            {
                SetPropertyValue(ref _Y, value, () => Y);
            }
        }

        private double? _Z;
        /// <summary>
        /// Z坐标
        /// </summary>
        public double? Z
        {
            get
            {
                return _Z;
            }
            set
            {
                SetPropertyValue(ref _Z, value, () => Z);
            }
        }

        private string _Tag;
        /// <summary>
        /// 标记
        /// </summary>
        public string Tag
        {
            get
            {
                return _Tag;
            }
            set
            {
                SetPropertyValue(ref _Tag, value, () => Tag);
            }
        }
        private string _PositionPointID;
        /// <summary>
        /// 位置点编号
        /// </summary>
        public string PositionPointID
        {
            get
            {
                return _PositionPointID;
            }
            set
            {
                SetPropertyValue(ref _PositionPointID, value, () => PositionPointID);
            }
        }

        private string _SensorID;
        /// <summary>
        /// 选定的传感器编号
        /// </summary>
        public string SensorID
        {
            get
            {
                return _SensorID;
            }
            set
            {
                SetPropertyValue(ref _SensorID, value, () => SensorID);
            }
        }

        /// <summary>
        /// Not serialized, so after a round trip SensorInfo is null while SensorID keeps its value.
        /// </summary>
        [System.NonSerialized]
        private LabDevice _SensorInfo;
        /// <summary>
        /// 所选的传感器信息
        /// </summary>
        public LabDevice SensorInfo
        {
            get
            {
                return _SensorInfo;
            }
            set
            {
                // SensorID is updated before SensorInfo. A null device clears SensorID to an empty
                // string rather than to null.
                SensorID = value != null ? value.DeviceID : "";
                SetPropertyValue(ref _SensorInfo, value, () => SensorInfo);
            }
        }
    }
}
