/*
 * Sets up the editing form for a temperature-controller feature. Its accuracy choices are 0.1,
 * 0.2, 0.3, 0.5 and 1. For every UUT, new or loaded, the constructor fills an empty input unit, an
 * unset full-span tolerance and a missing resolution. Only FullSpan and FixedValue are offered as
 * tolerance types. The SetDataToUUT override writes nothing, and the profile check always reports
 * false.
 */
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.MetrologyBase;
using System.Linq;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeatureNew
{
    #region Pro_TemperatureControllerFeatureViewModel

    [DUTFeatureViewModelAttribute("400090")]
    public class Pro_TemperatureControllerFeatureViewModel : Pro_InstrumentFeatureViewModelData
    {
        #region 方法
        public Pro_TemperatureControllerFeatureViewModel(EditUUTViewModel dutWindowVM, DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {

            // Must come before the tolerance default below, which takes the first entry, 0.1.
            AccuracyList = new List<double> { 0.1, 0.2, 0.3, 0.5, 1 };

            if (string.IsNullOrEmpty(this.UUT.InputSignalUnit))
            {
                this.UUT.InputSignalUnit = DomainModel.TestConfiguration.GlobalParam.Instance.DefaultTemperatureUnit.Display;
            }

            if (!this.UUT.ToleranceFullSpan.HasValue || double.IsNaN(this.UUT.ToleranceFullSpan.Value))
            {
                this.UUT.ToleranceFullSpan = AccuracyList.FirstOrDefault();
            }
            // An existing resolution is kept. Only a null value is replaced, with the first entry
            // of ResolutionList.
            this.UUT.UUTResolution = this.UUT.UUTResolution ?? ResolutionList.FirstOrDefault();
        }

        public override void SetDataToUUT()
        {

        }

        public override bool IsNeedUpdateCalibrationProfile()
        {
            bool isNeedUpdateProfile = false;

            return isNeedUpdateProfile;
        }

        /// <summary>
        /// Replaces the type list with two entries. An Unknow selection becomes FullSpan, the first
        /// entry, while any other stored type, even one not in the list, is left unchanged.
        /// </summary>
        public override void GetAccuracyTypeList()
        {
            AccuracyTypeList = new List<AccuracyType> { AccuracyType.FullSpan,AccuracyType.FixedValue };

            AccuracyType accuracyType = this.UUT.SelectedToleranceType;

            if (this.UUT.SelectedToleranceType == AccuracyType.Unknow)
            {
                this.UUT.SelectedToleranceType = AccuracyTypeList.FirstOrDefault();
            }
        }
        #endregion
    }
    #endregion
}
