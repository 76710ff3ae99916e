/*
 * A process calibration profile whose only addition is its summary text, the localized cycles
 * label followed by SetPointNumber.
 */
#region
using System;
using System.Xml.Serialization;
using Cal2.Wpf.ModuleBase.Localization;
#endregion

namespace Cal2.DomainModel.Calibration.Profiles.Process {
    [Serializable]
    public class FLOWVolumeTotalizersCalibrationProfile : ProcessCalibrationProfile {


        public FLOWVolumeTotalizersCalibrationProfile()
            : base() {

        }
        public override string ToString() {
            string result = string.Empty;
            // With SetPointNumber 5 this gives the label, then :5; and two trailing spaces.
            result += (string.Format("{0}:{1};  ",
                LanguageHelper.Instance.GetString("LANG_PROFILE_CYCLES"),
                SetPointNumber.ToString()));
            return result;
        }
    }
}
