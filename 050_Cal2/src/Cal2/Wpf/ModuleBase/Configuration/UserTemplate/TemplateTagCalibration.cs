/*
 * Calibration tags each stand for one UUT classification: a UUTClassID, a Tag3 text stored with
 * the template, a resource key for the display name and, except for Common, a DocumentTagID. All
 * of them are built once in the static constructor, and each registers itself in Tags through the
 * protected constructor. FitTagForField turns a stored field back into a tag, either from the Tag3
 * string or from the numeric classification ID. TemplateTypeManager uses the non-Common tags to
 * hide template types whose classification the installation does not contain.
 */
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    public class TemplateTagCalibration:TemplateTagBase
    {
        #region Feature
        public override List<string> FeatureFields
        {
            get
            {
                // Tag3 is the single feature field, e.g. "Calibration_Pressure".
                return new List<string>() { this.Tag3 };
            }
        }
        #endregion

        #region Tag
        public const string TAG_CATEGORY = "Calibration";
        public static readonly List<TemplateTagCalibration> Tags;
        /// <summary>
        /// Common has UUTClassID 0 and no DocumentTagID. TemplateTypeManager skips it when it
        /// filters types by installed classification, so Common never hides a template.
        /// </summary>
        public static readonly TemplateTagCalibration Common;
        //其余的使用enumUUTClassification的ID和Name
        public static readonly TemplateTagCalibration Pressure;
        public static readonly TemplateTagCalibration Temperature;
        public static readonly TemplateTagCalibration TemperatureProcess;
        public static readonly TemplateTagCalibration FlowProcess;
        public static readonly TemplateTagCalibration LoopProcess;
        public static readonly TemplateTagCalibration TempField;
        public static readonly TemplateTagCalibration DPCProcess;
        public static readonly TemplateTagCalibration Thermohygrometer;
        public static readonly TemplateTagCalibration Electrical;

        static TemplateTagCalibration()
        {
            // The list must exist before the first instance, because each constructor call appends
            // to it.
            TemplateTagCalibration.Tags = new List<TemplateTagCalibration>();
            TemplateTagCalibration.Common = new TemplateTagCalibration()
            {
                UUTClassID = 0,
                Tag3 = "Calibration_Common",
                NameStringResx = "LANG_MODULE_USERTEMPLATECENTER_ALLTEMPLATE"
            };
            // Each classified tag pairs a classification constant with its Tag3 text. Numeric
            // lookup returns the first tag in creation order whose UUTClassID equals the given
            // number.
            TemplateTagCalibration.Pressure = new TemplateTagCalibration()
            {
                UUTClassID = UUTClassificationConstant.PRESSURE_INSTRUMENTS,
                Tag3 = "Calibration_Pressure",
                NameStringResx = "LANG_UUTCLASS_NAME_PRESSUREINSTRUMENTS",
                DocumentTagID = "3E528C885E8946F29CE2115E8E33FC74"
            };
            TemplateTagCalibration.Temperature = new TemplateTagCalibration()
            {
                UUTClassID = UUTClassificationConstant.TEMPERATURE_INSTRUMENTS,
                Tag3 = "Calibration_Temperature",
                NameStringResx = "LANG_UUTCLASS_NAME_TEMPERATUREINSTRUMENTS",
                DocumentTagID = "888C3A19074845FF93F04B8535DBF0D2"
            };
            // This tag shares its display-name resource key style with DPCProcess; the two differ
            // in classification constant, Tag3 and DocumentTagID.
            TemplateTagCalibration.TemperatureProcess = new TemplateTagCalibration()
            {
                UUTClassID = UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS,
                Tag3 = "Calibration_TemperatureProcess",
                NameStringResx = "LANG_UUTCLASS_NAME_PROCESSINSTRUMENTS",
                DocumentTagID = "218EDC56E01A4D8D80A6CF697B692671"
            };
            TemplateTagCalibration.FlowProcess = new TemplateTagCalibration()
            {
                UUTClassID = UUTClassificationConstant.FLOW_INSTRUMENTS,
                Tag3 = "Calibration_FlowProcess",
                NameStringResx = "LANG_UUTCLASS_NAME_FLOWMETERS",
                DocumentTagID = "16AE0DE4BA934DA3943A72D5FDF60F4C"
            };

            TemplateTagCalibration.LoopProcess = new TemplateTagCalibration()
            {
                UUTClassID = UUTClassificationConstant.LOOP_INSTRUMENTS,
                Tag3 = "Calibration_LoopProcess",
                NameStringResx = "LANG_UUTCLASS_NAME_LOOPINSTRUMENTS",
                DocumentTagID = "9BDFDFB1628344F8B21D990FE0240486"
            };

            TemplateTagCalibration.TempField = new TemplateTagCalibration()
            {
                UUTClassID = UUTClassificationConstant.TEMP_FEILD_TEST,
                Tag3 = "Calibration_TempField",
                NameStringResx = "LANG_UUTCLASS_NAME_TEMPFIELD_INSTRUMENTS",
                DocumentTagID = "51F2F349BD98405E802E6A54EB6B2BF0"
            };

            // This tag is keyed by the PROCESS_INSTRUMENTS constant, while TemperatureProcess is
            // keyed by TEMPERATURE_PROCESS_INSTRUMENTS.
            TemplateTagCalibration.DPCProcess = new TemplateTagCalibration()
            {
                UUTClassID = UUTClassificationConstant.PROCESS_INSTRUMENTS,
                Tag3 = "Calibration_DPCProcess",
                NameStringResx = "LANG_UUTCLASS_NAME_PROCESSINSTRUMENTS_ADT22X",
                DocumentTagID = "BC9861581321427BB2D3389D7391E7FB"
            };


            TemplateTagCalibration.Thermohygrometer = new TemplateTagCalibration()
            {
                UUTClassID = UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS,
                Tag3 = "Calibration_Thermohygrometer",
                NameStringResx = "LANG_UUTCLASS_NAME_THERMO_HYGROMETER",
                DocumentTagID = "9560C6011AE74132997CB03EFFFD070F"
            };


            TemplateTagCalibration.Electrical = new TemplateTagCalibration()
            {
                UUTClassID = UUTClassificationConstant.ELECTRICAL_INSTRUMENTS,
                Tag3 = "Calibration_Electrical",
                NameStringResx = "LANG_UUTCLASS_NAME_ELECTRICAL",
                DocumentTagID = "75bea2f15faa9a1c1f68b50c7fbbb3fd"
            };
        }

        /// <summary>
        /// Self-registration into Tags happens here, so no instance can exist without being listed.
        /// </summary>
        protected TemplateTagCalibration()
        {
            TemplateTagCalibration.Tags.Add(this);
        }

        /// <summary>
        /// TemplateTypeManager passes this to UUTTypeHelper.IsContainClassification; when that
        /// returns false, every template type carrying this tag is removed.
        /// </summary>
        public int UUTClassID { get; private set; }
        public string Tag3 { get; private set; }

        private string _NameString;
        public string NameString
        {
            get
            {
                // The name is resolved lazily; a null result from GetString is not cached, so the
                // lookup is retried on the next read.
                if (this._NameString == null)
                    this._NameString = LanguageHelper.Instance.GetString(this.NameStringResx);
                return this._NameString;
            }
            private set
            {
                this._NameString = value;
            }
        }
        public string NameStringResx { get; private set; }
        #endregion
        #region Create by field
        internal static TemplateTagCalibration FitTagForField(object field)
        {
            TemplateTagCalibration calibrationTag = null;
            if (field is string)
            {
                string fieldValue = field as string;
                calibrationTag = TemplateTagCalibration.Tags.FirstOrDefault(t => t.Tag3 == fieldValue);
            }
            else if (field is int || field is long || field is short || field is byte)
            {
                // A long outside the Int32 range makes Convert.ToInt32 throw OverflowException
                // instead of returning null.
                int fieldValue = Convert.ToInt32(field);
                calibrationTag = TemplateTagCalibration.Tags.FirstOrDefault(t => t.UUTClassID == fieldValue);
            }
            return calibrationTag;
        }
        #endregion
    }
}
