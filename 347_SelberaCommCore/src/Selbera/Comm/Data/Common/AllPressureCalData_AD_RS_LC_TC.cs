/*
 * Bundles the parts of a gauge's pressure-point calibration into one object that
 * AllPressureCalData can wrap; the constructor sets each part once, and the private setters keep
 * them from being reassigned afterwards.
 */
using System;
using System.Collections.Generic;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// All of a gauge's pressure-point calibration: A/D data, range setting, linear correction
    /// points, temperature compensation points and the compensation reference.
    /// </summary>
    [Serializable]
    public class AllPressureCalData_AD_RS_LC_TC
    {
        /// <summary>
        /// Stores the two lists by reference without checks, so a null list or one the caller later
        /// changes is held as given.
        /// </summary>
        public AllPressureCalData_AD_RS_LC_TC(ADData ad, RangeSettingData rangeSetting, List<LinearCorrectionData> linearCorrectionDataList,
            List<TemperatureCompensationData> temperatureCompensationDataList, int reference)
        {
            AD = ad;
            RangeSetting = rangeSetting;
            LinearCorrectionDataList = linearCorrectionDataList;
            TemperatureCompensationDataList = temperatureCompensationDataList;
            Reference = reference;
        }

        public ADData AD { get; private set; }

        public RangeSettingData RangeSetting { get; private set; }

        public List<LinearCorrectionData> LinearCorrectionDataList { get; private set; }

        public List<TemperatureCompensationData> TemperatureCompensationDataList { get; private set; }

        public int Reference { get; private set; }
    }
}
