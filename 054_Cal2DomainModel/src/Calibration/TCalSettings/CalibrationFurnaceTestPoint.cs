using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using Cal2.Windows.Mvvm;

using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using Cal2.DomainModel.UUT;

namespace Cal2.DomainModel.Calibration.TCalSettings
{
    /// <summary>
    /// 炉多点校准测试点位
    /// </summary>
    [Serializable]
    public class CalibrationFurnaceTestPoint : SimpleViewModel
    {
        private int _Position;
        public int Position
        {
            get { return _Position; }
            set { SetPropertyValue(ref _Position,value,()=>Position); }
        }
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, () => Name); }
        }
        private bool _IsEnable;
        public bool IsEnable
        {
            get { return _IsEnable; }
            set { SetPropertyValue(ref _IsEnable, value, () => IsEnable); }
        }

        public CalibrationFurnaceTestPoint(int pos, string name)
        {
            Position = pos;
            Name = name;
        }
        /// <summary>
        /// The name is the position written as a number, for example -3 gives "-3".
        /// </summary>
        public CalibrationFurnaceTestPoint(int pos, bool isEnable)
            :this(pos,pos.ToString())
        {
            IsEnable = isEnable;
        }
        public CalibrationFurnaceTestPoint(int pos, string name, bool isEnable)
            : this(pos, name)
        {
            IsEnable = isEnable;
        }

        public static List<CalibrationFurnaceTestPoint> GetDefaultAxialTemperatureFieldTestPoints()
        {
            List<CalibrationFurnaceTestPoint> points = new List<CalibrationFurnaceTestPoint>();
            // The axial default has 11 positions, -5 to 5, and all of them are enabled.
            for (int i = -5; i <= 5; i++)
            {
                points.Add(new CalibrationFurnaceTestPoint(i, true));
            }
            return points;
        }
        public static List<CalibrationFurnaceTestPoint> GetDefaultRadialTemperatureFieldTestPoints(bool isJJF1184)
        {
            List<CalibrationFurnaceTestPoint> points = new List<CalibrationFurnaceTestPoint>();
            // Under JJF1184 only the centre position 0 is enabled. Otherwise the five central
            // positions, -2 to 2, are on. Both cases give 11 points.
            if (isJJF1184)
            {
                for (int i = -5; i <= 5; i++)
                {
                    points.Add(new CalibrationFurnaceTestPoint(i, (i == 0)));
                }
            }
            else
            {
                for (int i = -5; i <= 5; i++)
                {
                    points.Add(new CalibrationFurnaceTestPoint(i, (i <= 2 && i >= -2)));
                }
            }
            return points;
        }

        public static List<CalibrationFurnaceTestPoint> GetJJF1184_2024DefaultAxialTemperatureFieldTestPoints()
        {
            List<CalibrationFurnaceTestPoint> points = new List<CalibrationFurnaceTestPoint>();
            // There are 12 positions, -5 to 6. Position 6 is listed but disabled by default.
            for (int i = -5; i <= 6; i++)
            {
                points.Add(new CalibrationFurnaceTestPoint(i, (i < 6)));
            }
            return points;
        }
        public static List<CalibrationFurnaceTestPoint> GetJJF1184_2024DefaultRadialTemperatureFieldTestPoints()
        {
            List<CalibrationFurnaceTestPoint> points = new List<CalibrationFurnaceTestPoint>();
            // The radial points are named by letter rather than by signed offset. Positions 0 to 5
            // map to a to f, and only a to d, positions 0 to 3, are enabled.
            char[] chars = new char[] { 'a', 'b', 'c', 'd', 'e', 'f' };
            for (int i = 0; i < chars.Length; i++)
            {
                points.Add(new CalibrationFurnaceTestPoint(i, chars[i].ToString(), (i < 4)));
            }
            return points;
        }
    }
}
