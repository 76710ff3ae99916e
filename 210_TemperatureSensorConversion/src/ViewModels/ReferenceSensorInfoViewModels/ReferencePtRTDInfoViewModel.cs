/*
 * View model for an SPRT reference sensor. It exposes the LR and HR circuit types and the
 * coefficients of an SPRTTechnicalIndicator created in the constructor. Each coefficient follows
 * the text pattern of the other reference view models: its string is parsed into the indicator,
 * NaN is stored on failure, and the typed text is kept. The two type properties have no backing
 * field and read and write the indicator directly. Each coefficient has a dictionary that maps a
 * circuit type to that coefficient's label, in the shape the two multi-value converters expect.
 * EnumHelper supplies display names for the enum values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Windows.Mvvm;

namespace TemperatureSensorConversion.ViewModels.ReferenceSensorInfoViewModels
{
    ///<summary>
    /// 參考感測器類型
    ///</summary>
    public class ReferencePtRTDInfoViewModel : ReferenceSensorInfoViewModelBase
    {
        public ReferencePtRTDInfoViewModel()
        {
            // Created before any setter runs; every property below casts it with as.
            SensorTechnicalIndicator = new SPRTTechnicalIndicator();
        }

        /// <summary>
        /// 低階訊號調理電路分類
        /// </summary>
        public Dictionary<SPRT_LR_Type, string> LRTypeList
        {
            get
            {
                // Rebuilt on every read, with one entry per SPRT_LR_Type value labelled by its
                // Description or else its name.
                var result = new Dictionary<SPRT_LR_Type, string>();
                foreach (SPRT_LR_Type item in Enum.GetValues(typeof(SPRT_LR_Type)))
                    result.Add(item, item.Description());
                return result;
            }
        }
        public SPRT_LR_Type LRType
        {
            get
            {
                // There is no backing field; the value lives only in the indicator.
                return (SensorTechnicalIndicator as SPRTTechnicalIndicator).LRType;
            }
            set
            {
                (SensorTechnicalIndicator as SPRTTechnicalIndicator).LRType = value;
                // Raised on every set, even when the value has not changed.
                RaisePropertyChanged(() => LRType);
            }
        }


        /// <summary>
       /// 高階訊號調理電路分類
       /// </summary>
        public Dictionary<SPRT_HR_Type, string> HRTypeList
        {
            get
            {
                var result = new Dictionary<SPRT_HR_Type, string>();
                // Rebuilt on every read, with one entry per SPRT_HR_Type value.
                foreach (SPRT_HR_Type item in Enum.GetValues(typeof(SPRT_HR_Type)))
                    result.Add(item, item.Description());
                return result;
            }
        }
        public SPRT_HR_Type HRType
        {
            get
            {
                return (SensorTechnicalIndicator as SPRTTechnicalIndicator).HRType;
            }
            set
            {
                (SensorTechnicalIndicator as SPRTTechnicalIndicator).HRType = value;
                RaisePropertyChanged(() => HRType);
            }
        }


        /// <summary>
        /// Rtp
        /// </summary>
        public string _Rtp;
        public string Rtp
        {
            get { return _Rtp; }
            set
            {
                double result;
                // For example, "25.12461" stores 25.12461; "" stores NaN. Parsing uses the current
                // culture.
                if (Double.TryParse(value, out result))
                {
                    (SensorTechnicalIndicator as SPRTTechnicalIndicator).Rtp = result;
                }
                else (SensorTechnicalIndicator as SPRTTechnicalIndicator).Rtp = Double.NaN;
                SetPropertyValue(ref _Rtp, value, "Rtp");
            }
        }

        /// <summary>
        /// a
        /// </summary>
        public string _a;
        public string a
        {
            get { return _a; }
            set
            {
                double result;
                if (Double.TryParse(value, out result))
                {
                    (SensorTechnicalIndicator as SPRTTechnicalIndicator).a = result;
                }
                else (SensorTechnicalIndicator as SPRTTechnicalIndicator).a = Double.NaN;
                SetPropertyValue(ref _a, value, "a");
            }
        }

        /// <summary>
        /// a的顯示類別清單
        /// </summary>
        public Dictionary<SPRT_HR_Type, string> aTypeDictionary
        {
            get
            {
                // The label for a follows the selected HR type; for example, A7B7C7 gives "a7:".
                // Any HR type missing here hides a.
                var result = new Dictionary<SPRT_HR_Type, string>();
                result.Add(SPRT_HR_Type.A6B6C6D6W660_323, "a6:");
                result.Add(SPRT_HR_Type.A7B7C7, "a7:");
                result.Add(SPRT_HR_Type.A8B8, "a8:");
                result.Add(SPRT_HR_Type.A9B9, "a9:");
                result.Add(SPRT_HR_Type.A10, "a10:");
                result.Add(SPRT_HR_Type.A11, "a11:");
                return result;
            }
        }

        /// <summary>
        /// b
        /// </summary>
        public string _b;
        public string b
        {
            get { return _b; }
            set
            {
                double result;
                if (Double.TryParse(value, out result))
                {
                    (SensorTechnicalIndicator as SPRTTechnicalIndicator).b = result;
                }
                else (SensorTechnicalIndicator as SPRTTechnicalIndicator).b = Double.NaN;
                SetPropertyValue(ref _b, value, "b");
            }
        }

        /// <summary>
        /// b的顯示類別清單
        /// </summary>
        public Dictionary<SPRT_HR_Type, string> bTypeDictionary
        {
            get
            {
                // b has no entry for A10 or A11, so either of those hides b while a stays visible.
                var result = new Dictionary<SPRT_HR_Type, string>();
                result.Add(SPRT_HR_Type.A6B6C6D6W660_323, "b6:");
                result.Add(SPRT_HR_Type.A7B7C7, "b7:");
                result.Add(SPRT_HR_Type.A8B8, "b8:");
                result.Add(SPRT_HR_Type.A9B9, "b9:");
                return result;
            }
        }

        /// <summary>
        /// c
        /// </summary>
        public string _c;
        public string c
        {
            get { return _c; }
            set
            {
                double result;
                if (Double.TryParse(value, out result))
                {
                    (SensorTechnicalIndicator as SPRTTechnicalIndicator).c = result;
                }
                else (SensorTechnicalIndicator as SPRTTechnicalIndicator).c = Double.NaN;
                SetPropertyValue(ref _c, value, "c");
            }
        }

        /// <summary>
        /// c的顯示類別清單
        /// </summary>
        public Dictionary<SPRT_HR_Type, string> cTypeDictionary
        {
            get
            {
                // c has labels only for A6B6C6D6W660_323 and A7B7C7.
                var result = new Dictionary<SPRT_HR_Type, string>();
                result.Add(SPRT_HR_Type.A6B6C6D6W660_323, "c6:");
                result.Add(SPRT_HR_Type.A7B7C7, "c7:");
                return result;
            }
        }

        /// <summary>
        /// d
        /// </summary>
        public string _d;
        public string d
        {
            get { return _d; }
            set
            {
                double result;
                if (Double.TryParse(value, out result))
                {
                    (SensorTechnicalIndicator as SPRTTechnicalIndicator).d = result;
                }
                else (SensorTechnicalIndicator as SPRTTechnicalIndicator).d = Double.NaN;
                SetPropertyValue(ref _d, value, "d");
            }
        }

        /// <summary>
        /// d的顯示類別清單
        /// </summary>
        public Dictionary<SPRT_HR_Type, string> dTypeDictionary
        {
            get
            {
                // There is a single entry, so d shows only for A6B6C6D6W660_323.
                var result = new Dictionary<SPRT_HR_Type, string>();
                result.Add(SPRT_HR_Type.A6B6C6D6W660_323, "d6:");
                return result;
            }
        }

        /// <summary>
        /// W660_323
        /// </summary>
        public string _W660_323;
        public string W660_323
        {
            get { return _W660_323; }
            set
            {
                double result;
                if (Double.TryParse(value, out result))
                {
                    (SensorTechnicalIndicator as SPRTTechnicalIndicator).W660_323 = result;
                }
                else (SensorTechnicalIndicator as SPRTTechnicalIndicator).W660_323 = Double.NaN;
                SetPropertyValue(ref _W660_323, value, "W660_323");
            }
        }

        /// <summary>
        /// W660_323的顯示類別清單
        /// </summary>
        public Dictionary<SPRT_HR_Type, string> W660_323TypeDictionary
        {
            get
            {
                var result = new Dictionary<SPRT_HR_Type, string>();
                // W660_323 is tied to the same single type as d.
                result.Add(SPRT_HR_Type.A6B6C6D6W660_323, "W660:");
                return result;
            }
        }

        /// <summary>
        /// a4
        /// </summary>
        public string _a4;
        public string a4
        {
            get { return _a4; }
            set
            {
                double result;
                // One field serves both LR types: its label reads a4 for A4B4 and a5 for A5B5, but
                // the value always goes to indicator field a4.
                if (Double.TryParse(value, out result))
                {
                    (SensorTechnicalIndicator as SPRTTechnicalIndicator).a4 = result;
                }
                else (SensorTechnicalIndicator as SPRTTechnicalIndicator).a4 = Double.NaN;
                SetPropertyValue(ref _a4, value, "a4");
            }
        }

        /// <summary>
        /// a4的顯示類別清單
        /// </summary>
        public Dictionary<SPRT_LR_Type, string> alTypeDictionary
        {
            get
            {
                // Keyed by SPRT_LR_Type, so the converters take their LR branch for this
                // dictionary.
                var result = new Dictionary<SPRT_LR_Type, string>();
                result.Add(SPRT_LR_Type.A4B4, "a4:");
                result.Add(SPRT_LR_Type.A5B5, "a5:");
                return result;
            }
        }

        /// <summary>
        /// b4
        /// </summary>
        public string _b4;
        public string b4
        {
            get { return _b4; }
            set
            {
                double result;
                if (Double.TryParse(value, out result))
                {
                    (SensorTechnicalIndicator as SPRTTechnicalIndicator).b4 = result;
                }
                else (SensorTechnicalIndicator as SPRTTechnicalIndicator).b4 = Double.NaN;
                SetPropertyValue(ref _b4, value, "b4");
            }
        }

        /// <summary>
        /// b4的顯示類別清單
        /// </summary>
        public Dictionary<SPRT_LR_Type, string> blTypeDictionary
        {
            get
            {
                var result = new Dictionary<SPRT_LR_Type, string>();
                // b4 follows the same pattern, labelled b4 for A4B4 and b5 for A5B5.
                result.Add(SPRT_LR_Type.A4B4, "b4:");
                result.Add(SPRT_LR_Type.A5B5, "b5:");
                return result;
            }
        }
    }

    public static class EnumHelper
    {
        /// <summary>
        /// Uses reflection to find the enum field named by the value and reads its
        /// DescriptionAttribute. If the attribute is missing, it falls back to the value's own
        /// name.
        /// </summary>
        public static string Description(this Enum e)
        {
            return (e.GetType().
                        GetField(e.ToString()).
                      GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false)
                      .FirstOrDefault() as System.ComponentModel.DescriptionAttribute)?.Description ?? e.ToString();
        }
    }
}
