/*
 * Provides the shared base for process-instrument feature view models. It sets up the resolution
 * list, gives a missing or NaN UUT resolution the default of 1, and loads the service condition
 * types. Range text changes come in through RangeTextChangedCommand. When the UUT range is valid
 * and the overridable IsNeedUpdateCalibrationProfile reports a mismatch, the window's calibration
 * profile is discarded and rebuilt from the UUT.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Windows;
using Cal2.MetrologyBase;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeature
{
    /// <summary>
    /// 校验仪器
    /// </summary>

    public class ProcessInstrumentFeatureViewModel : FeatureDataViewModelBase
    {
        private List<double> _ResolutionList;
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

       

        public ProcessInstrumentFeatureViewModel(EditUUTViewModel dutWindowVM, DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            RangeTextChangedCommand = new DelegateCommand<RoutedEventArgs>(OnRangeTextChanged);

            // Finest step last; the first entry, 1, is the default resolution.
            ResolutionList = new List<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };

            // Missing and NaN are both treated as unset.
            if (!UUT.UUTResolution.HasValue || double.IsNaN((double)UUT.UUTResolution))
                UUT.UUTResolution = ResolutionList.FirstOrDefault();
            this.ServiceConditionTypeList = DomainModel.ServiceConditionType.GetServiceConditionType();
        }

        /// <summary>
        /// 量程文本框内容改变事件
        /// </summary>
        /// <param name="e">事件</param>
        public virtual void OnRangeTextChanged(RoutedEventArgs e)
        {
            // An invalid range never triggers a profile rebuild.
            if (UUT.IsValialRange())
            {

                if (IsNeedUpdateCalibrationProfile())
                {
                    // The window profile and the UUT's stored profile data are both cleared before
                    // the helper runs, so no part of the old profile is left behind.
                    DUTWindowVM.UUTProfile = null;
                    UUT.CalProfileData = null;
                    UUTCalProfileHelper helper = new UUTCalProfileHelper(UUT, null, false, true, null, "");
                    DUTWindowVM.UUTProfile = helper.Profile;
                }
            }
        }

        public List<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }

        /// <summary>
        /// Returns false here, so OnRangeTextChanged rebuilds nothing unless a derived class
        /// overrides this.
        /// </summary>
        public override bool IsNeedUpdateCalibrationProfile()
        {
            return false;
        }
    }
}
