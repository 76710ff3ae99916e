/*
 * Holds the description of one meter as a plain mutable record: its range bounds, unit, level,
 * scale, digit count and meter type. Every property simply reads or writes its backing field, so
 * callers may set them in any order.
 */
using System;

using System.Xml.Serialization;
using System.Xml.Schema;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel;
using Cal2.Util;
using Cal2.Device;

namespace Cal2.Device.Base.AutoCamera
{
    /// <summary>
    /// 保存表的信息
    /// </summary>
    public class AutoCameraMeterInfo
    {
        #region private Field

        /// <summary>
        /// Defaults give a new instance a 0 to 1 range, an empty unit, level 1, scale 0.1, two
        /// digits and an ordinary meter type.
        /// </summary>
        private double _RangeDown = 0;
        private double _RangeUp = 1;
        private string _Unit = "";
        private double _Level = 1;
        private double _Scale = 0.1;
        private int _Digit = 2;
        private MeterType _Type = MeterType.Ordinary;
        #endregion


        public AutoCameraMeterInfo()
        {
        }

        /// <summary>
        /// Sets only the two range bounds and the type; unit, level, scale and digit keep the field
        /// defaults, so new AutoCameraMeterInfo(0, 10, t) still has Scale 0.1 and Digit 2.
        /// </summary>
        public AutoCameraMeterInfo(double rangedown, double rangeup, MeterType type)
        {
            _RangeDown = rangedown;
            _RangeUp = rangeup;
            _Type = type;
        }
        #region Public Field

        /// <summary>
        /// 压力仪的下行量程
        /// </summary>
        public double RangeDown
        {
            get { return _RangeDown; }
            // Stored as given, without comparing it to RangeUp.
            set { _RangeDown = value; }
        }

        /// <summary>
        /// 压力仪的上行量程
        /// </summary>
        public double RangeUp
        {
            get { return _RangeUp; }
            set { _RangeUp = value; }
        }

        /// <summary>
        /// 压力仪的单位
        /// </summary>
        public string Unit
        {
            get { return _Unit; }
            set { _Unit = value; }
        }
        /// <summary>
        /// 压力仪的分辨等级
        /// </summary>
        public double Level
        {
            get { return _Level; }
            set { _Level = value; }
        }

        /// <summary>
        /// 压力仪的分范率
        /// </summary>
        public double Scale
        {
            get { return _Scale; }
            set { _Scale = value; }
        }

        /// <summary>
        /// 有效数字的个数
        /// </summary>
        public int Digit
        {
            get { return _Digit; }
            set { _Digit = value; }
        }

        /// <summary>
        /// 表的类型
        /// </summary>
        public MeterType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        #endregion
    }
}
