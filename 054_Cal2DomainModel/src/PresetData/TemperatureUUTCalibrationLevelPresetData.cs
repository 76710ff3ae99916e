using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Selbera.Domain.Thermology;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.DomainModel.PresetData
{
    public class TemperatureUUTCalibrationLevelPresetData
    {
        public TemperatureUUTCalibrationLevelPresetData()
        {
        }

        private static readonly Dictionary<string, ObservableCollection<TemperatureTolerance>> _Tolerances;

        /// <summary>
        /// Runs once before first use. Every factory below sets only Range and
        /// DownToleranceFormula; the loop after the table fills in the fields that all presets
        /// share, so a new preset needs no more than those two.
        /// </summary>
        static TemperatureUUTCalibrationLevelPresetData()
        {
            // Keys are fixed identifiers that callers pass to GetPresetData. Changing a key makes
            // that lookup return null, and a duplicate key makes the dictionary initializer throw,
            // which fails the whole type initializer.
            _Tolerances = new Dictionary<string, ObservableCollection<TemperatureTolerance>> { 
                { "FB294B0288874AB7ACCA167AAEF5D0A9", NobleMetalTC_SR_I() }, { "6C2768431CDC4F80AD0BEAB649FBB15D", NobleMetalTC_SR_II() },
                { "026DF971855C4D5AB80E091B1A273E0F", NobleMetalTC_B_II() }, { "21773CC916BD4AC5B766A599A0E4962B", NobleMetalTC_B_III() },
                { "BCDBFEC952A3436395ED9EE5AE9E9D3D", CheapMetalTC_KN_1() }, { "393DB6ECA83B4DE3B7E320A253B61592", CheapMetalTC_KN_2() },
                { "2A2FEE0E056D46AE883B86F89B102893", CheapMetalTC_KN_3() }, { "543A648D7FED425E96447817ED337C11", CheapMetalTC_E_1() },
                { "06B6769BA582416FACE0F2BB1444E1E3", CheapMetalTC_E_2() }, { "F52DC1D11C0E41F8B4A3648E0A6829A1", CheapMetalTC_J_1() },
                { "DFFDFA3EFE4E4F69BB87F3B2E24AFC78", CheapMetalTC_J_2() }, { "D357EE259C6C4CFC82A499B1277E0E69", CheapMetalTC_T_1() },
                { "9EBAC352FE884535A8337A1E4B9328DD", CheapMetalTC_T_2() }, { "36A8D8CF1E664565BBEBA3127669B620", CheapMetalTC_T_3() },
                { "B87D7985C8C34A5AAEA6CA334B4D53F9", RTD_Pt_AA() }, { "513EB53C79C643B38A3FC317EA90EF94", RTD_Pt_A() },
                { "079FDF40850B49F2B73704E0E862835F", RTD_Pt_B() }, { "A880722ADDC34C24BE00F26E22EB9A0A", RTD_Pt_C() },
                { "9846EB4EC6F241B28677BD4429AF0FB6", RTD_Cu_Cu() }, { "A4141BA4FF6644FB9B47F433C05721FD", NobleMetalTC_SR_AMS() },
                { "CEFCFDBC895944DE80E6D1301FB52A95", NobleMetalTC_B_AMS() }, {"4C15CDEA96144DCAB053FFE0124F9902", CheapMetalTC_KNJACDGLLRU_AMS() },
                { "569B400572F1448092ED1FE1E3604657", CheapMetalTC_E_AMS() }, {"8CAB138D37DE49E98B92801ED7F8070F", CheapMetalTC_T_AMS() },
                { "D4596622427B49DD935E080A5121118D", CheapMetalTC_WRe_ACD() }};

            // Overwrites these fields on every entry, so any value a factory sets for them is
            // replaced here. Only a single symmetric deviation is kept: UpToleranceFormula is
            // cleared and DownToleranceFormula carries the value.
            foreach (ObservableCollection<TemperatureTolerance> temptolerances in _Tolerances.Values)
            {
                foreach (TemperatureTolerance temptolerance in temptolerances)
                {
                    temptolerance.Type = TemperatureToleranceType.Temperature;
                    temptolerance.FormulaType = TemperatureToleranceFormulaType.OnceTolerance;
                    temptolerance.IsDifferenceFormula = false;
                    temptolerance.UpToleranceFormula = String.Empty;
                    temptolerance.ToleranceUnit = TemperatureUnit.C;
                }
            }
        }

        /// <summary>
        /// Returns the shared cached collection, not a copy, so a caller that edits it or its items
        /// changes the preset for every later lookup. An unknown id gives null, and a null id makes
        /// ContainsKey throw ArgumentNullException.
        /// </summary>
        public static ObservableCollection<TemperatureTolerance> GetPresetData(string id)
        {
            if (_Tolerances.ContainsKey(id))
                return _Tolerances[id];
            else
                return null;
        }
        /// <summary>
        /// Each factory builds a fresh collection, but it is called only once, from the static
        /// constructor. Adjacent ranges share their boundary value. Formulas are text in t, the
        /// temperature in degrees Celsius. The piecewise parts meet at the boundary: here
        /// 1+0.003*(1100-1100) = 1 matches the constant 1 below 1100.
        /// </summary>
        private static ObservableCollection<TemperatureTolerance> NobleMetalTC_SR_I()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(0, 1100, TemperatureUnit.C), DownToleranceFormula = "1"},
                new TemperatureTolerance{Range = new TemperatureRange(1100, 1600, TemperatureUnit.C),DownToleranceFormula = "1+0.003*(t-1100)"}
            };

            return temp;
        }

        /// <summary>
        /// At the 600 boundary, 0.0025*600 = 1.5, the same as the constant below it.
        /// </summary>
        private static ObservableCollection<TemperatureTolerance> NobleMetalTC_SR_II()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(0, 600, TemperatureUnit.C), DownToleranceFormula = "1.5"},
                new TemperatureTolerance{Range = new TemperatureRange(600, 1600, TemperatureUnit.C), DownToleranceFormula = "0.0025*t"}
            };

            return temp;
        }

        /// <summary>
        /// A single range starting at 800, so lookups below 800 fall outside this class.
        /// </summary>
        private static ObservableCollection<TemperatureTolerance> NobleMetalTC_B_II()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(800, 1700, TemperatureUnit.C), DownToleranceFormula = "0.0025*t"}
            };

            return temp;
        }

        private static ObservableCollection<TemperatureTolerance> NobleMetalTC_B_III()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(800, 1700, TemperatureUnit.C), DownToleranceFormula = "0.005*t"}
            };

            return temp;
        }

        /// <summary>
        /// At the 375 boundary, 0.004*375 = 1.5, continuing the constant part.
        /// </summary>
        private static ObservableCollection<TemperatureTolerance> CheapMetalTC_KN_1()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(-40, 375, TemperatureUnit.C), DownToleranceFormula = "1.5"},
                new TemperatureTolerance{Range = new TemperatureRange(375, 1100, TemperatureUnit.C), DownToleranceFormula = "0.004*Abs(t)"}
            };

            return temp;
        }

        /// <summary>
        /// At 333, 0.0075*333 = 2.4975, which is about the 2.5 constant below it.
        /// </summary>
        private static ObservableCollection<TemperatureTolerance> CheapMetalTC_KN_2()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(-40, 333, TemperatureUnit.C), DownToleranceFormula = "2.5"},
                new TemperatureTolerance{Range = new TemperatureRange(333, 1300, TemperatureUnit.C), DownToleranceFormula = "0.0075*Abs(t)"}
            };

            return temp;
        }

        /// <summary>
        /// The proportional part lies below zero, so Abs(t) keeps it positive. For example,
        /// 0.015*Abs(-167) = 2.505, about 2.5.
        /// </summary>
        private static ObservableCollection<TemperatureTolerance> CheapMetalTC_KN_3()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(-200, -167, TemperatureUnit.C), DownToleranceFormula = "0.015*Abs(t)"},
                new TemperatureTolerance{Range = new TemperatureRange(-167, 40, TemperatureUnit.C), DownToleranceFormula = "2.5"}
            };

            return temp;
        }

        private static ObservableCollection<TemperatureTolerance> CheapMetalTC_E_1()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(-40, 375, TemperatureUnit.C), DownToleranceFormula = "1.5"},
                new TemperatureTolerance{Range = new TemperatureRange(375, 800, TemperatureUnit.C), DownToleranceFormula = "0.004*Abs(t)"}
            };

            return temp;
        }

        private static ObservableCollection<TemperatureTolerance> CheapMetalTC_E_2()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(-40, 333, TemperatureUnit.C), DownToleranceFormula = "2.5"},
                new TemperatureTolerance{Range = new TemperatureRange(333, 900, TemperatureUnit.C), DownToleranceFormula = "0.0075*Abs(t)"}
            };

            return temp;
        }

        private static ObservableCollection<TemperatureTolerance> CheapMetalTC_J_1()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(-40, 375, TemperatureUnit.C), DownToleranceFormula = "1.5"},
                new TemperatureTolerance{Range = new TemperatureRange(375, 750, TemperatureUnit.C), DownToleranceFormula = "0.004*Abs(t)"}
            };

            return temp;
        }

        private static ObservableCollection<TemperatureTolerance> CheapMetalTC_J_2()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(-40, 333, TemperatureUnit.C), DownToleranceFormula = "2.5"},
                new TemperatureTolerance{Range = new TemperatureRange(333, 750, TemperatureUnit.C), DownToleranceFormula = "0.0075*Abs(t)"}
            };

            return temp;
        }

        /// <summary>
        /// At 125, 0.004*125 = 0.5, which matches the constant part.
        /// </summary>
        private static ObservableCollection<TemperatureTolerance> CheapMetalTC_T_1()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(-40, 125, TemperatureUnit.C), DownToleranceFormula = "0.5"},
                new TemperatureTolerance{Range = new TemperatureRange(125, 350, TemperatureUnit.C), DownToleranceFormula = "0.004*Abs(t)"}
            };

            return temp;
        }

        /// <summary>
        /// At 133, 0.0075*133 = 0.9975, which is about 1.
        /// </summary>
        private static ObservableCollection<TemperatureTolerance> CheapMetalTC_T_2()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(-40, 133, TemperatureUnit.C), DownToleranceFormula = "1"},
                new TemperatureTolerance{Range = new TemperatureRange(133, 350, TemperatureUnit.C), DownToleranceFormula = "0.0075*Abs(t)"}
            };

            return temp;
        }

        /// <summary>
        /// At -67, 0.015*67 = 1.005, which is about 1.
        /// </summary>
        private static ObservableCollection<TemperatureTolerance> CheapMetalTC_T_3()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(-200, -67, TemperatureUnit.C), DownToleranceFormula = "0.015*Abs(t)"},
                new TemperatureTolerance{Range = new TemperatureRange(-67, 40, TemperatureUnit.C), DownToleranceFormula = "1" }
            };

            return temp;
        }

        /// <summary>
        /// At 400, 0.01*400 = 4, which matches the constant part.
        /// </summary>
        private static ObservableCollection<TemperatureTolerance> CheapMetalTC_WRe_ACD()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(0, 400, TemperatureUnit.C), DownToleranceFormula = "4"},
                new TemperatureTolerance{Range = new TemperatureRange(400, 2300, TemperatureUnit.C), DownToleranceFormula = "0.01*Abs(t)"}
            };

            return temp;
        }

        /// <summary>
        /// A single linear formula over the whole range. For example, at -50 it gives 0.1+0.0017*50
        /// = 0.185.
        /// </summary>
        private static ObservableCollection<TemperatureTolerance> RTD_Pt_AA()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(-50, 250, TemperatureUnit.C), DownToleranceFormula = "0.1+0.0017*Abs(t)"},
            };

            return temp;
        }

        /// <summary>
        /// Abs(t) makes the deviation grow on both sides of zero. For example, at 100 it is
        /// 0.15+0.002*100 = 0.35, and at -100 it is also 0.35.
        /// </summary>
        private static ObservableCollection<TemperatureTolerance> RTD_Pt_A()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(-100, 450, TemperatureUnit.C), DownToleranceFormula = "0.15+0.002*Abs(t)"},
            };

            return temp;
        }

        private static ObservableCollection<TemperatureTolerance> RTD_Pt_B()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(-196, 600, TemperatureUnit.C), DownToleranceFormula = "0.3+0.005*Abs(t)"},
            };

            return temp;
        }

        private static ObservableCollection<TemperatureTolerance> RTD_Pt_C()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(-196, 600, TemperatureUnit.C), DownToleranceFormula = "0.6+0.01*Abs(t)"},
            };

            return temp;
        }

        private static ObservableCollection<TemperatureTolerance> RTD_Cu_Cu()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(-50, 150, TemperatureUnit.C), DownToleranceFormula = "0.3+0.006*Abs(t)"},
            };

            return temp;
        }

        /// <summary>
        /// At 600, 0.001*600 = 0.6, which matches the constant part.
        /// </summary>
        private static ObservableCollection<TemperatureTolerance> NobleMetalTC_SR_AMS()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(0, 600, TemperatureUnit.C), DownToleranceFormula = "0.6"},
                new TemperatureTolerance{Range = new TemperatureRange(600, 1316, TemperatureUnit.C), DownToleranceFormula = "0.001*t"}
            };

            return temp;
        }

        /// <summary>
        /// At 240, 0.0025*240 = 0.6. At 1316 the formula changes from 0.0025*t (3.29) to 0.01*t
        /// (13.16).
        /// </summary>
        private static ObservableCollection<TemperatureTolerance> NobleMetalTC_B_AMS()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(0, 240, TemperatureUnit.C), DownToleranceFormula = "0.6"},
                new TemperatureTolerance{Range = new TemperatureRange(240, 1316, TemperatureUnit.C), DownToleranceFormula = "0.0025*t"},
                new TemperatureTolerance{Range = new TemperatureRange(1316, 1800, TemperatureUnit.C), DownToleranceFormula = "0.01*t"}
            };

            return temp;
        }

        /// <summary>
        /// The negative-side ranges end at -0.01 and the positive side starts at 0. The boundaries
        /// line up with their constants: 0.02*110 = 2.2 at -110, and 0.004*275 = 1.1 at 275.
        /// </summary>
        private static ObservableCollection<TemperatureTolerance> CheapMetalTC_KNJACDGLLRU_AMS()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(-200, -110, TemperatureUnit.C), DownToleranceFormula = "0.02*Abs(t)"},
                new TemperatureTolerance{Range = new TemperatureRange(-110, -0.01, TemperatureUnit.C), DownToleranceFormula = "2.2"},
                new TemperatureTolerance{Range = new TemperatureRange(0, 275, TemperatureUnit.C), DownToleranceFormula = "1.1"},
                new TemperatureTolerance{Range = new TemperatureRange(275, 1316, TemperatureUnit.C), DownToleranceFormula = "0.004*t"}
            };

            return temp;
        }

        /// <summary>
        /// At -170, 0.01*170 = 1.7, which matches the constant part. The positive side is the same
        /// as in CheapMetalTC_KNJACDGLLRU_AMS.
        /// </summary>
        private static ObservableCollection<TemperatureTolerance> CheapMetalTC_E_AMS()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(-200, -170, TemperatureUnit.C), DownToleranceFormula = "0.01*Abs(t)"},
                new TemperatureTolerance{Range = new TemperatureRange(-170, -0.01, TemperatureUnit.C), DownToleranceFormula = "1.7"},
                new TemperatureTolerance{Range = new TemperatureRange(0, 275, TemperatureUnit.C), DownToleranceFormula = "1.1"},
                new TemperatureTolerance{Range = new TemperatureRange(275, 1316, TemperatureUnit.C), DownToleranceFormula = "0.004*t"}
            };

            return temp;
        }

        /// <summary>
        /// The -66.67 boundary makes 0.015*66.67 come to about 1.0, which matches the constant
        /// part.
        /// </summary>
        private static ObservableCollection<TemperatureTolerance> CheapMetalTC_T_AMS()
        {
            ObservableCollection<TemperatureTolerance> temp = new ObservableCollection<TemperatureTolerance> {
                new TemperatureTolerance{Range = new TemperatureRange(-200, -66.67, TemperatureUnit.C), DownToleranceFormula = "0.015*Abs(t)"},
                new TemperatureTolerance{Range = new TemperatureRange(-66.67, -0.01, TemperatureUnit.C), DownToleranceFormula = "1.0"},
                new TemperatureTolerance{Range = new TemperatureRange(0, 275, TemperatureUnit.C), DownToleranceFormula = "1.1"},
                new TemperatureTolerance{Range = new TemperatureRange(275, 1316, TemperatureUnit.C), DownToleranceFormula = "0.004*t"}
            };

            return temp;
        }
    }
}
