/*
 * Lookup tables for the ATC2 task importer turn integer codes into the calibrator's enums: task
 * kind, RTD, thermocouple and thermistor sensor types, and switch channel categories. The
 * thermocouple table also has a reverse table from enum to code. GetToleranceInfo fills a unit
 * under test's temperature accuracy from imported error data. It uses a stored calibration level
 * when one matches the error data's Id, and otherwise parses the segment error strings into a
 * custom, full-span or fixed-value tolerance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cal2.Wpf.Business.Base;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors;
using Selbera.Comm.Devices.ATC.Task.Types;
using Cal2.DomainModel.Temperatures;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATC2TaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// ATC2 Task Import ViewModel
    /// </summary>
    public partial class ATC2TaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Several codes map to the same category, so this table cannot be inverted. Keys must be
        /// unique: a repeated key in any of these initializers throws when the class is first used.
        /// </summary>
        public static readonly Dictionary<int, InstrumentCategory> TASK_TYPE_DICTIONARY = new Dictionary<int, InstrumentCategory>()
        {
            {200200,InstrumentCategory.Reproducibility},
            {200100,InstrumentCategory.ReferenceThermometer_UnderTest},
            {200000,InstrumentCategory.ReferenceThermometer_UnderTest},
            {200400,InstrumentCategory.Repeatability},
            {220010,InstrumentCategory.Repeatability_Rref},
            {220020,InstrumentCategory.Repeatability_Rdut},
            {210000,InstrumentCategory.Linearity},
            {210020,InstrumentCategory.Linearity_OHM},
            {210010,InstrumentCategory.Linearity_VOLT},
            {210040,InstrumentCategory.Linearity_Calibration},
            {220000,InstrumentCategory.Stability},
        };

        /// <summary>
        /// Many codes share one sensor type, for example ten codes for IEC_Pt385_100Ohm, so a
        /// sensor type does not identify a single code.
        /// </summary>
        public static readonly Dictionary<int, RTDSensorType> RTD_TYPE_DICTIONARY = new Dictionary<int, RTDSensorType>()
        {
            {20020000,RTDSensorType.IEC_Pt385_100Ohm},
            {20021010,RTDSensorType.IEC_Pt385_100Ohm},
            {20021015,RTDSensorType.IEC_Pt385_100Ohm},
            {20021020,RTDSensorType.IEC_Pt385_100Ohm},
            {20021030,RTDSensorType.IEC_Pt385_100Ohm},
            {20021040,RTDSensorType.IEC_Pt385_100Ohm},
            {20021050,RTDSensorType.IEC_Pt385_100Ohm},
            {20021060,RTDSensorType.IEC_Pt385_100Ohm},
            {20021070,RTDSensorType.IEC_Pt385_100Ohm},
            {20021080,RTDSensorType.IEC_Pt385_100Ohm},

            {20020020,RTDSensorType.IEC_Pt392_100Ohm},
            {20020025,RTDSensorType.SAMA_Pt_100Ohm},
            {20020030,RTDSensorType.User_Specified_Callendar_vanDusen},
            {20020040,RTDSensorType.IPTS_1968_ITS_1990},

            {20022020,RTDSensorType.JIS_1604_1604},
            {20022010,RTDSensorType.JIS_1604_1604},
            {20022030,RTDSensorType.OIML_R84_2003},

            {20023010,RTDSensorType.NiWire_120_120_ohm_0_000672},
            {20023000,RTDSensorType.NiWire_120_120_ohm_0_000672},
            {20023020,RTDSensorType.CuWire_10_0_427V_Ohm_DegreeC},
            {20023030,RTDSensorType.CuWire_100_42_7_Ohm_DegreeC},
            {20023040,RTDSensorType.NiWire_120_120_ohm_0_000672},
            {20029999,RTDSensorType.User_defined},
        };
        
        /// <summary>
        /// Each code maps to a distinct thermocouple type, which is why TC_TYPE_ACL_DICTIONARY can
        /// hold the exact reverse mapping.
        /// </summary>
        public static readonly Dictionary<int, TCType> TC_TYPE_DICTIONARY = new Dictionary<int, TCType>()
        {
            {20011001, TCType.TypeB},
            {20000003, TCType.TypeC},
            {20011002, TCType.TypeE},
            {20011003, TCType.TypeJ},
            {20010003, TCType.TypeK},
            {20011004, TCType.TypeL},
            {20010004, TCType.TypeM},
            {20010001, TCType.TypeN},
            {20011005, TCType.TypeP},
            {20011006, TCType.TypeR},
            {20010002, TCType.TypeS},
            {20000002, TCType.TypeT},
            {20000001, TCType.TypeU},
            {20010005, TCType.TypeXK},
            {20011007, TCType.Custom},
        };

        /// <summary>
        /// Holds the exact inverse of TC_TYPE_DICTIONARY, pair for pair, so a round trip code →
        /// type → code returns the same number. Any entry added to one table must also be added to
        /// the other.
        /// </summary>
        public static readonly Dictionary<TCType, int> TC_TYPE_ACL_DICTIONARY = new Dictionary<TCType, int>()
        {
            {TCType.TypeB, 20011001},
            {TCType.TypeC, 20000003},
            {TCType.TypeE, 20011002},
            {TCType.TypeJ, 20011003},
            {TCType.TypeK, 20010003},
            {TCType.TypeL, 20011004},
            {TCType.TypeM, 20010004},
            {TCType.TypeN, 20010001},
            {TCType.TypeP, 20011005},
            {TCType.TypeR, 20011006},
            {TCType.TypeS, 20010002},
            {TCType.TypeT, 20000002},
            {TCType.TypeU, 20000001},
            {TCType.TypeXK, 20010005},
            {TCType.Custom, 20011007},
        };

        public static readonly Dictionary<int, ThermistorType> THERMISTOR_TYPE_DICTIONARY = new Dictionary<int, ThermistorType>()
        {
            {20040010,ThermistorType.YSI_44006},
            {20040020,ThermistorType.YSI_44031},
        };

        public static readonly Dictionary<int, SwitchCategory> SWITCH_CATEGORY_DICTIONARY = new Dictionary<int, SwitchCategory>()
        {
            {22000010,SwitchCategory.DUTRTD},
            {22000020,SwitchCategory.DUTTC},
            {22000030,SwitchCategory.RefRTD},
            {22000040,SwitchCategory.RefTC},
        };

        /// <summary>
        /// Reports success in every path that does not throw, so the return value carries no
        /// failure signal. Parse errors and short arrays surface as exceptions instead.
        /// </summary>
        public static bool GetToleranceInfo(DITErrorDataInfo dITErrorDataInfo, ref UUT uut)
        {
            bool result = false;
            // A stored calibration level whose id equals the error data's Id takes priority, and
            // the segment strings are then ignored.
            var createdLevel = Cal2.DataAccess.DataClass.TemperatureUUTCalibrationLevelDAO.GetDataByLevelID(dITErrorDataInfo.Id);
            if (createdLevel != null)
            {
                uut.SelectedTemperatureAccuracyType = Cal2.DomainModel.Temperatures.TemperatureAccuracyType.ACalLevel;
                uut.TemperatureCalibrationLevel = createdLevel;
            }
            else
            {
                // Each segment string is split on single spaces: token 1 is the formula and token
                // 2 the unit. A string with fewer than three tokens throws
                // IndexOutOfRangeException. An empty SegmentErrorStrs also throws here.
                string errorFormula = dITErrorDataInfo.SegmentErrorStrs[0].Split(' ')[1];
                string errorUnit = dITErrorDataInfo.SegmentErrorStrs[0].Split(' ')[2];
                uut.TemperatureUnitObject = Unit.Parse(errorUnit);
                // Several segments, or a formula that depends on |t|, can only be expressed as a
                // custom per-range tolerance.
                if (dITErrorDataInfo.SegmentErrorStrs.Count() > 1 || errorFormula.Contains("|t|"))
                {
                    uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.Custom;
                    uut.CustomTemperatureTolerance = new CustomTemperatureTolerance();
                    uut.CustomTemperatureTolerance.Tolerances = new System.Collections.ObjectModel.ObservableCollection<TemperatureTolerance>();
                    for (int i = 0; i < dITErrorDataInfo.SegmentErrorStrs.Count(); i++)
                    {
                        TemperatureTolerance item = new TemperatureTolerance();
                        // Segment i spans SegmentPoints[i] to SegmentPoints[i+1], so SegmentPoints
                        // needs at least one more entry than SegmentErrorStrs, or the last
                        // iteration throws.
                        item.Range = new Cal2.MetrologyBase.Temperatures.TemperatureRange(dITErrorDataInfo.SegmentPoints[i], dITErrorDataInfo.SegmentPoints[i + 1], uut.TemperatureUnitObject);
                        item.Type = TemperatureToleranceType.Temperature;//自定义公式，默认为温度类型
                        item.FormulaType = TemperatureToleranceFormulaType.UpAndDown;
                        string formula = dITErrorDataInfo.SegmentErrorStrs[i].Split(' ')[1];
                        // Takes the text before the first '*', the constant part of the formula.
                        // For "0.002*|t|" this gives "0.002".
                        string formulaUp = formula.Split('*')[0];
                        if (!formula.Contains("*"))//处理formula=0.5这种情况
                        {
                            item.DownToleranceFormula = formula;
                            item.UpToleranceFormula = "0";
                        }
                        else if (formulaUp.Contains("+"))
                        {
                            // With a '+' in the constant part, the leading '(' is trimmed and the
                            // text before '+' becomes the down formula. For "(0.15+0.002)*|t|",
                            // down is 0.15.
                            item.DownToleranceFormula = DataConverter.ICStringToDouble(formulaUp.Trim('(').Split('+')[0]).ToString();
                            item.UpToleranceFormula = DataConverter.ICStringToDouble(formulaUp.Split('+')[1]).ToString();
                        }
                        else
                        {
                            item.DownToleranceFormula = "0";
                            // With a '*' but no '+', as in "0.002*|t|", the down formula is "0"
                            // and the up formula is 0.002.
                            item.UpToleranceFormula = DataConverter.ICStringToDouble(formulaUp.Trim('(')).ToString();
                        }
                        uut.CustomTemperatureTolerance.Tolerances.Add(item);
                    }
                    // Runs after the loop so that ToleranceCustomData reflects every segment added
                    // above.
                    uut.ToleranceCustomData = uut.CustomTemperatureTolerance.WriteToBuffer();
                }
                else
                {
                    // Reached only with one segment and no |t|. For a full-span formula such as
                    // "0.1%FS", the number before '%' is taken, giving 0.1.
                    if (errorFormula.Contains("FS"))
                    {
                        uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan;
                        uut.ToleranceFullSpan = DataConverter.ICStringToDouble(errorFormula.Split('%')[0]);
                    }
                    else if (!errorFormula.Contains("|t|"))
                    {
                        // Any other single-segment formula, such as "0.5", is parsed whole as a
                        // fixed value. It is stored in the same ToleranceFullSpan field and told
                        // apart only by the accuracy type.
                        uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
                        uut.ToleranceFullSpan = DataConverter.ICStringToDouble(errorFormula);
                    }
                }
            }
            result = true;
            return result;
        }
    }

}
