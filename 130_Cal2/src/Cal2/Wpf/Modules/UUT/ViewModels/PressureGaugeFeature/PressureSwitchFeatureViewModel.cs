/*
 * Edits a pressure switch device. The constructor loads the switch accuracy grades and regulate
 * types and writes default second tolerances into the passed UUT. It also sets the visibility of
 * the switch mode selector from the product build. Range edits recompute the default resolution
 * for new devices, and validation requires both switch regulate types to come from the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    using UUT = Cal2.DomainModel.UUT;
    [DUTFeatureViewModel("100400")]
    public class PressureSwitchFeatureViewModel : PressureGaugeFeatureViewModelData
    {
        // Properties
        private Visibility _SwitchModeVisibility = Visibility.Visible;
        public Visibility SwitchModeVisibility
        {
            get
            {
                return _SwitchModeVisibility;
            }
            set
            {
                SetPropertyValue(ref _SwitchModeVisibility, value, nameof(SwitchModeVisibility));
            }
        }

        private List<RegulateType> _RegulateTypeList;
        public List<RegulateType> RegulateTypeList
        {
            get
            {
                return _RegulateTypeList;
            }
            set
            {
                SetPropertyValue(ref _RegulateTypeList, value, nameof(RegulateTypeList));
            }
        }
        // Functions
        public PressureSwitchFeatureViewModel(EditUUTViewModel dutWindowVM, UUT uut, UUTConfiguration configuration)
             : base(dutWindowVM, uut, configuration)
        {
            this.AccuracyGradeCN = GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList;
            this.RegulateTypeList = RegulateType.GetRegulateTypeItems();
            // A second tolerance that is missing or NaN gets a default: 10 for full span and 30
            // for reading.
            if(uut!=null)
            {
                if (uut.ToleranceFullSpan2 == null || double.IsNaN(uut.ToleranceFullSpan2.Value))
                {
                    uut.ToleranceFullSpan2 = 10;
                }
                if (uut.ToleranceReading2 == null || double.IsNaN(uut.ToleranceReading2.Value))
                {
                    uut.ToleranceReading2 = 30;
                }
            }
            
            // The switch mode selector is visible only for the Cyrivik product build.
            this.SwitchModeVisibility = (ACalProductInfo.Company == CompanyName.Cyrivik) ? Visibility.Visible : Visibility.Collapsed;
        }

        public override void OnRangeTextChanged(RoutedEventArgs e)
        {
            // For new devices that are not IsUserPluinUUT, the default resolution is recomputed
            // before the base handler runs.
            if (this.UUT.IsNew && (!this.UUT.IsUserPluinUUT))
            {
                GetUUTResulation();
            }
            base.OnRangeTextChanged(e);
        }

        public override bool IsValidData()
        {
            bool valid = base.IsValidData();

            // Both the deadband and set-point regulate types must be entries of RegulateTypeList,
            // compared with Equals.
            valid = valid && RegulateTypeList.Contains(this.UUT.SwitchDeadbandRegulateType);
            valid = valid && RegulateTypeList.Contains(this.UUT.SwitchSetPointRegulateType);
            return valid;
        }

        public void UUTSubTypeSelectionChanged()
        {
        }

        
    }
}
