/*
 * Describes a pressure scanner calibration as a base pressure profile plus an observable list of
 * sub-range profiles, and renders it as text. A null or empty list falls back to the base text;
 * otherwise each sub-range contributes one entry built from its Range and its own text.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;

namespace Cal2.DomainModel.Calibration.Profiles
{
    [Serializable]
    public class PressureScannerCalibrationProfile : PressureCalibrationProfile
    {
        private ObservableCollection<PressureScannerSubRangeCalibrationProfile> _SubRangeProfiles;

        public ObservableCollection<PressureScannerSubRangeCalibrationProfile> SubRangeProfiles
        {
            get { return _SubRangeProfiles; }
            set { SetPropertyValue(ref _SubRangeProfiles, value, () => SubRangeProfiles); }
        }

        /// <summary>
        /// ctor
        /// </summary>
        public PressureScannerCalibrationProfile()
        {
        }

        public PressureScannerCalibrationProfile(CalibrationProfileBase profile)
            : this()
        {
        }

        public override string ToString()
        {
            if (SubRangeProfiles == null || SubRangeProfiles.Count == 0)
            {
                return base.ToString();
            }
            else
            {
                StringBuilder builder = new StringBuilder();
                int count = SubRangeProfiles.Count;
                for (int i = 0; i < count; i++)
                {
                    PressureScannerSubRangeCalibrationProfile subRangeProfile = SubRangeProfiles[i];
                    string rangeText = subRangeProfile.Range.ToString();
                    string profileText = subRangeProfile.ToString();
                    // Entries whose own text is null or empty are dropped; a kept entry reads as
                    // range text, three dashes, then profile text, so range "R" and profile "P"
                    // give "R---P".
                    if (!string.IsNullOrEmpty(profileText))
                    {
                        builder.AppendFormat("{0}---{1}", rangeText, profileText);
                        // A line break follows each kept entry except one at the last index, so
                        // three non-empty entries give three lines with no trailing break.
                        if (i < count - 1)
                        {
                            builder.AppendLine();
                        }
                    }
                }
                return builder.ToString();
            }
        }
    }
}
