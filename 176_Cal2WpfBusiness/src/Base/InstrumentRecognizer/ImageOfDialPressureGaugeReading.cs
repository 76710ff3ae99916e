/*
 * Adds a nullable IsTapped flag to an image-based reading and combines it with the stroke
 * direction to build the reading's localized display text.
 */
using Cal2.DomainModel.Calibration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.Base.InstrumentRecognizer
{
    public class ImageOfDialPressureGaugeReading : ImageOfReading
    {
        private bool? _IsTapped;
        /// <summary>
        ///检定值是否点压过了
        /// </summary>
        public bool? IsTapped
        {
            get
            {
                return _IsTapped;
            }
            set
            {
                this.SetPropertyValue(ref _IsTapped, value, () => this.IsTapped);
            }
        }

        /// <summary>
        /// Passes the record, file ID, value and stroke to the base reading, then sets IsTapped
        /// through its property setter.
        /// </summary>
        public ImageOfDialPressureGaugeReading(CalibrationRecord record, string fileID, string value, TestStroke stroke, bool? isTapped)
            : base(record, fileID, value, stroke)
        {
            this.IsTapped = isTapped;
        }

        /// <summary>
        /// Each direction picks one of three localized labels: not tapped, tapped, or the plain
        /// direction when IsTapped is null. Example: Desc with IsTapped true and Value "1.6" gives
        /// the DESCTAPPED text, a colon, then 1.6.
        /// </summary>
        public override string ToString()
        {
            string strStroke = "";
            if (TestStroke == TestStroke.Asc)
            {
                if (IsTapped != null)
                {
                    if (!IsTapped.Value)
                        strStroke = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ASCNOTTAPPED");
                    else
                        strStroke = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ASCTAPPED");
                }
                else
                    strStroke = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASC");

            }
            else if (TestStroke == TestStroke.Desc)
            {
                if (IsTapped != null)
                {
                    if (!IsTapped.Value)
                        strStroke = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DESCNOTTAPPED");
                    else
                        strStroke = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DESCTAPPED");
                }
                else
                    strStroke = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DESC");
            }
            // Strokes other than Asc and Desc leave the label empty, so only Value is returned.
            if (!string.IsNullOrEmpty(strStroke))
                return string.Format("{0}:{1}", strStroke, Value);
            else
                return Value;
        }
    }
}
