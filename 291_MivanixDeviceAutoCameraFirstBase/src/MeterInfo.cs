/*
 * Holds a gauge's scale settings, defaulting to a 0 to 1 range, a 0.1 division and the ordinary
 * type. The recognizer passes RangeDown, RangeUp, their span and Scale to the native reader, and
 * chooses the reader by Type.
 */
using System;
using Cal2.Device.Base.AutoCamera;

namespace Cal2.Device.AutoCameraFirstBase
{
    public class MeterInfo
    {


        private double _RangeDown = 0;
        private double _RangeUp = 1;
        private string _Unit = "";
        private double _Level = 1;
        private double _Scale = 0.1;
        private int _Digit = 2;
        private MeterType _Type = MeterType.Ordinary;


        public MeterInfo()
        {

        }

        /// <summary>
        /// Leaves unit, level, division and digits at their defaults.
        /// </summary>
        public MeterInfo(double rangedown, double rangeup, MeterType type)
        {
            _RangeDown = rangedown;
            _RangeUp = rangeup;
            _Type = type;
        }

        public double RangeDown
        {
            get { return _RangeDown; }
            set { _RangeDown = value; }
        }

        public double RangeUp
        {
            get { return _RangeUp; }
            set { _RangeUp = value; }
        }

        public string Unit
        {
            get { return _Unit; }
            set { _Unit = value; }
        }

        public double Level
        {
            get { return _Level; }
            set { _Level = value; }
        }


        public double Scale
        {
            get { return _Scale; }
            set { _Scale = value; }
        }

        public int Digit
        {
            get { return _Digit; }
            set { _Digit = value; }
        }

        public MeterType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
    }
}
