/*
 * Holds the settings for calibrating a space temperature field, and optionally a humidity field,
 * on top of CalibrationProfileBase. The settings are the set of named probe positions, a chosen
 * centre position, a time of day split into hour, minute and second strings, a repeat interval and
 * six distances for front, back, left, right, top and bottom. Every setter goes through
 * SetPropertyValue, so bound views see each change. The interval and distance setters clamp
 * out-of-range input before storing it. UpdateSetPoint passes a set-point refresh to each space
 * temperature field point held in the inherited Points collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

using Cal2.MetrologyBase;
using Selbera.Domain;

using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;

namespace Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField
{
    /// <summary>
    /// Serializable, so every field declared here, including the position list, is part of the
    /// serialized profile.
    /// </summary>
    [Serializable]
    public class SpaceTemperatureFieldCalibrationProfile : CalibrationProfileBase
    {
        /// <summary>
        /// With the field initializers, a new profile calibrates temperature only: this flag starts
        /// true and the humidity flag starts false.
        /// </summary>
        private bool _IsCalTemperature = true;
        /// <summary>
        /// 是否对温度场进行校准
        /// </summary>
        public bool IsCalTemperature
        {
            get { return _IsCalTemperature; }
            set { SetPropertyValue(ref _IsCalTemperature, value, () => this.IsCalTemperature); }
        }
        private bool _IsCalHumidity = false;
        /// <summary>
        /// 是否对湿度场进行校准
        /// </summary>
        public bool IsCalHumidity
        {
            get { return _IsCalHumidity; }
            set { SetPropertyValue(ref _IsCalHumidity, value, () => this.IsCalHumidity); }
        }

        /// <summary>
        /// Points starts empty, and the position list is filled in a fixed order: "O" first, then
        /// "A" up to and including "N". The loop stops before 'O', so "O" is not added twice, and
        /// the list always starts with 15 entries.
        /// </summary>
        public SpaceTemperatureFieldCalibrationProfile()
        {
            this.Points = new ObservableCollection<CalibrationPointInfo>();
            
            ObservableCollection<PositionPointInfo> poss = new ObservableCollection<PositionPointInfo>();
            poss.Add(new PositionPointInfo("O"));
            for (char c = 'A'; c < 'O'; c++)
            {
                poss.Add(new PositionPointInfo(c.ToString()));
            }
            this.PositionPoints = poss;
        }

        /// <summary>
        /// The constructor does not set this, so it stays null until a caller picks a position. It
        /// is not forced to be one of the PositionPoints entries.
        /// </summary>
        private PositionPointInfo _CenterPoint;
        /// <summary>
        /// 中心位置
        /// </summary>
        public PositionPointInfo CenterPoint
        {
            get { return _CenterPoint; }
            set { SetPropertyValue(ref _CenterPoint, value, "CenterPoint"); }
        }

        private ObservableCollection<PositionPointInfo> _PositionPoints;
        /// <summary>
        /// 所有位置点
        /// </summary>
        public ObservableCollection<PositionPointInfo> PositionPoints
        {
            get { return _PositionPoints; }
            set { SetPropertyValue(ref _PositionPoints, value, "PositionPoints"); }
        }

        /// <summary>
        /// Hour, Minute and Second are kept as free strings with no parsing or range check, so any
        /// text, including null, is stored as given.
        /// </summary>
        private string _Hour;
        /// <summary>
        /// 小时
        /// </summary>
        public string Hour
        {
            get { return _Hour; }
            set { SetPropertyValue(ref _Hour, value, "Hour"); }   
        }
        private string _Minute;
        /// <summary>
        /// 分钟
        /// </summary>
        public string Minute
        {
            get { return _Minute; }
            set { SetPropertyValue(ref _Minute, value, "Minute"); }   
        }
        private string _Second;
        /// <summary>
        /// 秒
        /// </summary>
        public string Second
        {
            get { return _Second; }
            set { SetPropertyValue(ref _Second,value, "Second"); }   
        }
        /// <summary>
        /// The field starts at 0 and the constructor does not touch it, so a new profile reports 0
        /// until Interval is assigned. Only values that pass through the setter are clamped.
        /// </summary>
        private int _Interval ;
        /// <summary>
        /// 校准间隔
        /// </summary>
        public int Interval
        {
            get { return _Interval; }
            // Any value below 1 is raised to 1 before it is stored, so 0 or -5 both become 1, and
            // 7 stays 7.
            set { if (value < 1) value = 1; SetPropertyValue(ref _Interval, value, "Interval"); }
        }

        /// <summary>
        /// Front and the five distances after it share one rule: a negative input is stored as 0,
        /// so -2.5 becomes 0, and 0 and positive values are kept. NaN is not below 0, so it passes
        /// through unchanged.
        /// </summary>
        private double _Front;
        /// <summary>
        /// 前
        /// </summary>
        public double Front
        {
            get { return _Front; }
            set { if (value < 0) value = 0; SetPropertyValue(ref _Front, value, "Front"); }
        }
        private double _Behind;
        /// <summary>
        /// 后
        /// </summary>
        public double Behind
        {
            get { return _Behind; }
            set { if (value < 0) value = 0; SetPropertyValue(ref _Behind, value, "Behind"); }
        }
        private double _Left;
        /// <summary>
        /// 左
        /// </summary>
        public double Left
        {
            get { return _Left; }
            set { if (value < 0) value = 0; SetPropertyValue(ref _Left, value, "Left"); }
        }
        private double _Right;
        /// <summary>
        /// 右
        /// </summary>
        public double Right
        {
            get { return _Right; }
            set { if (value < 0) value = 0; SetPropertyValue(ref _Right, value, "Right"); }
        }
        private double _Top;
        /// <summary>
        /// 上
        /// </summary>
        public double Top
        {
            get { return _Top; }
            set { if (value < 0) value = 0; SetPropertyValue(ref _Top, value, "Top"); }
        }
        private double _Bottom;
        /// <summary>
        /// 下
        /// </summary>
        public double Bottom
        {
            get { return _Bottom; }
            set { if (value < 0) value = 0; SetPropertyValue(ref _Bottom, value, "Bottom"); }
        }

        /// <summary>
        /// 更新校准点的设定点信息
        /// </summary>
        /// <returns></returns>
        public bool UpdateSetPoint()
        {
            // Starts at true, so an empty Points list, or one holding no space temperature field
            // points, reports success.
            bool result = true;
            // The loop does not stop at the first failure, so every matching point is still asked
            // to update. The method returns false if any of them returned false.
            foreach (CalibrationPointInfo item in this.Points)
            {
                // Points of other CalibrationPointInfo types are skipped silently, and they do not
                // affect the result.
                if (item is SpaceTemperatureFieldCalibrationPoint)
                {
                    if (!(item as SpaceTemperatureFieldCalibrationPoint).UpdateSetPoint()) result = false;
                }
            }
            return result;
        }
    }
}
