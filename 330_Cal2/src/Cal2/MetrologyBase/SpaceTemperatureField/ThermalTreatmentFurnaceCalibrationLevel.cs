/*
 * Models a furnace calibration accuracy grade as a bindable object with lower and upper tolerance
 * limits, a unit, a name and an ID. ToleranceString is derived from the limits for display.
 * Setting Lower, Upper or Unit also raises a change notice for ToleranceString. Built-in grades
 * exist as static instances, and GetDefaultLevel returns a new collection holding those same
 * shared instances.
 */
using System;
using Cal2.Windows.Mvvm;
using Selbera.Domain.Thermology;
using System.Collections.ObjectModel;

namespace Cal2.MetrologyBase.SpaceTemperatureField
{
    //热处理炉校准精度等级
    [Serializable]
    public class ThermalTreatmentFurnaceCalibrationLevel : SimpleViewModel
    {
        private string _Unit;
        private string _LevelName;
        private int _LevelID;
        public double Lower
        {
            get { return _Lower; }
            set
            {
                SetPropertyValue(ref _Lower, value, "Lower");
                // ToleranceString has no field of its own, so each input it reads must announce
                // it. LevelName and LevelID do not feed it and raise only their own change.
                RaisePropertyChanged("ToleranceString");
            }
        }

        public double Upper
        {
            get { return _Upper; }
            set
            {
                SetPropertyValue(ref _Upper, value, "Upper");
                RaisePropertyChanged("ToleranceString");
            }
        }

        public string Unit
        {
            get { return _Unit; }
            set
            {
                SetPropertyValue(ref _Unit, value, "Unit");
                RaisePropertyChanged("ToleranceString");
            }
        }

        public string LevelName
        {
            get { return _LevelName; }
            set { SetPropertyValue(ref _LevelName, value, "LevelName"); }
        }

        public int LevelID
        {
            get { return _LevelID; }
            set { SetPropertyValue(ref _LevelID, value, "LevelID"); }
        }

        public string ToleranceString
        {
            get
            {
                // Either limit still NaN, as after the parameterless constructor, gives an empty
                // string. If the magnitudes are equal, Upper is printed after ±: -3 and 3 give
                // "±3" then the unit, while Lower 4 and Upper -4 give "±-4". Otherwise the range
                // is printed, so -2 and 5 give "(-2~5)" then the unit. Numbers are formatted with
                // the current culture.
                if (double.IsNaN(Upper) || double.IsNaN(Lower))
                    return string.Empty;
                else if (Math.Abs(Upper) == Math.Abs(Lower))
                    return string.Format("±{0}{1}", Upper, Unit);
                else
                    return string.Format("({0}~{1}){2}", Lower, Upper, Unit);
            }
        }

        public override string ToString()
        {
            return LevelName;
        }

        /// <summary>
        /// Leaves both limits NaN and the strings null until they are set.
        /// </summary>
        public ThermalTreatmentFurnaceCalibrationLevel()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="lower">下限</param>
        /// <param name="upper">上限</param>
        public ThermalTreatmentFurnaceCalibrationLevel(double lower, double upper, string unit, string name, int id)
        {
            Lower = lower;
            Upper = upper;
            LevelName = name;
            Unit = unit;
            LevelID = id;
        }
        public static ObservableCollection<ThermalTreatmentFurnaceCalibrationLevel> GetDefaultLevel()
        {
            // Order follows tolerance width (±3, ±5, ±8, ±10, ±15, ±20, ±25), not LevelID, so
            // Level3A (ID 35) comes before Level3 (ID 30). Editing an item in the returned
            // collection changes the static grade everywhere.
            return new ObservableCollection<ThermalTreatmentFurnaceCalibrationLevel> { Level1, Level2, Level3A, Level3, Level4, Level5, Level6 };
        }

        #region "等级设定"

        /// <summary>
        /// NaN marks a limit that has not been set, as distinct from a real 0; ToleranceString
        /// checks for it.
        /// </summary>
        private double _Lower = double.NaN;
        private double _Upper = double.NaN;

        /// <summary>
        /// Each built-in grade is symmetric around zero, so ToleranceString shows it in the ± form.
        /// For Level1 that is "±3" followed by TemperatureUnit.C.Display.
        /// </summary>
        private static ThermalTreatmentFurnaceCalibrationLevel _Level1 = new ThermalTreatmentFurnaceCalibrationLevel(-3.0D, 3.0D, TemperatureUnit.C.Display, "Ⅰ", 10);

        private static ThermalTreatmentFurnaceCalibrationLevel _Level2 = new ThermalTreatmentFurnaceCalibrationLevel(-5.0D, 5.0D, TemperatureUnit.C.Display, "Ⅱ", 20);

        private static ThermalTreatmentFurnaceCalibrationLevel _Level3A = new ThermalTreatmentFurnaceCalibrationLevel(-8.0D, 8.0D, TemperatureUnit.C.Display, "Ⅲ A", 35);

        private static ThermalTreatmentFurnaceCalibrationLevel _Level3 = new ThermalTreatmentFurnaceCalibrationLevel(-10.0D, 10.0D, TemperatureUnit.C.Display, "Ⅲ", 30);

        private static ThermalTreatmentFurnaceCalibrationLevel _Level4 = new ThermalTreatmentFurnaceCalibrationLevel(-15.0D, 15.0D, TemperatureUnit.C.Display, "Ⅳ", 40);

        private static ThermalTreatmentFurnaceCalibrationLevel _Level5 = new ThermalTreatmentFurnaceCalibrationLevel(-20.0D, 20.0D, TemperatureUnit.C.Display, "Ⅴ", 50);

        private static ThermalTreatmentFurnaceCalibrationLevel _Level6 = new ThermalTreatmentFurnaceCalibrationLevel(-25.0D, 25.0D, TemperatureUnit.C.Display, "Ⅵ", 60);


        public static ThermalTreatmentFurnaceCalibrationLevel Level1 { get { return _Level1; } }
        public static ThermalTreatmentFurnaceCalibrationLevel Level2 { get { return _Level2; } }
        public static ThermalTreatmentFurnaceCalibrationLevel Level3 { get { return _Level3; } }
        public static ThermalTreatmentFurnaceCalibrationLevel Level3A { get { return _Level3A; } }
        public static ThermalTreatmentFurnaceCalibrationLevel Level4 { get { return _Level4; } }
        public static ThermalTreatmentFurnaceCalibrationLevel Level5 { get { return _Level5; } }
        public static ThermalTreatmentFurnaceCalibrationLevel Level6 { get { return _Level6; } }
        #endregion
    }
}
