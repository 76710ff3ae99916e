/*
 * Defines the reference sensors that can be selected: S, B, SPRT and CVD. Each one pairs a display
 * name, a parameter view model preset with default coefficient text, and the unit of its electric
 * output. The presets are static. SensorTypeList returns a new List on each read, but every list
 * holds the same four objects, so parameter edits made through one list appear in all the others.
 */
using System.Collections.Generic;
using Cal2.Windows.Mvvm;
using TemperatureSensorConversion.ViewModels.ReferenceSensorInfoViewModels;

namespace TemperatureSensorConversion.DataStruct
{
    public class ReferenceSensorType : SimpleViewModel
    {
        public ReferenceSensorType(string name, ReferenceSensorInfoViewModelBase referenceSensorInfo, string outputUnit)
        {
            Name = name;
            ReferenceSensorInfo = referenceSensorInfo;
            OutputUnit = outputUnit;
        }

        private string _Name;
        /// <summary>
        /// 名稱
        /// </summary>
        public string Name
        {
            get { return _Name; }
            // Unlike the other properties, this setter raises no change notification.
            set { _Name = value; }
        }

        private ReferenceSensorInfoViewModelBase _ReferenceSensorInfo;
        /// <summary>
        /// 感測器技術參數ViewModel
        /// </summary>
        public ReferenceSensorInfoViewModelBase ReferenceSensorInfo
        {
            get { return _ReferenceSensorInfo; }
            set
            {
                SetPropertyValue(ref _ReferenceSensorInfo, value, "ReferenceSensorInfo");
            }
        }


        private string _OutputUnit;
        /// <summary>
        /// 輸出單位
        /// </summary>
        public string OutputUnit
        {
            get { return _OutputUnit; }
            set
            {
                SetPropertyValue(ref _OutputUnit, value, "OutputUnit");
            }
        }

        /// <summary>
        /// Object initializers run after the view-model constructor, so each text setter already
        /// finds its technical indicator and parses the default into it. An empty string, as given
        /// for Antimony, becomes NaN.
        /// </summary>
        private static ReferenceSensorType _S = new ReferenceSensorType("S",
          new ReferenceSTCInfoViewModel() { Zinc = "3.4472", Aluminum = "5.8605", Antimony = "", Copper = "10.5822" },
        "mV");
        public static ReferenceSensorType S
        {
            get { return _S; }
        }

        private static ReferenceSensorType _B = new ReferenceSensorType("B",
           new ReferenceBTCInfoViewModel() { C1100 = "5.8029", C1200 = "6.8050", C1300 = "7.8809", C1400 = "8.9926", C1500 = "10.1205" },
           "mV");
        public static ReferenceSensorType B
        {
            get { return _B; }
        }

        /// <summary>
        /// a4 and b4 start as empty text, so they are NaN in the SPRT indicator until the user
        /// enters values.
        /// </summary>
        private static ReferenceSensorType _SPRT = new ReferenceSensorType("SPRT",
            new ReferencePtRTDInfoViewModel() { Rtp="25.12461", a="-0.000272072", b="0.0000178924", c="-0.0000112269", a4="", b4=""},
        "Ω");
        public static ReferenceSensorType SPRT
        {
            get { return _SPRT; }
        }

        private static ReferenceSensorType _CVD = new ReferenceSensorType("CVD",
            new ReferenceCVDInfoViewModel(){ R0 = "100", a = "3.9083E-3", b = "-5.775E-7", c = "-4.183E-12"},
        "Ω");
        public static ReferenceSensorType CVD
        {
            get { return _CVD; }
        }

        public static List<ReferenceSensorType> SensorTypeList
        {
            get
            {
                // Builds a fresh list on every read, in the order S, B, SPRT, CVD, holding the
                // shared static instances.
                return new List<ReferenceSensorType>()
                {
                    ReferenceSensorType.S,
                    ReferenceSensorType.B,
                    ReferenceSensorType.SPRT,
                    ReferenceSensorType.CVD
                };
            }
        }


        /// <summary>
        /// Gives exactly the same result as SensorTypeList.
        /// </summary>
        public static List<ReferenceSensorType> GetSensotTypeList()
        {
            return SensorTypeList;
        }

        /// <summary>
        /// Lets controls and string formatting that call ToString show the sensor name.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

    }
}
