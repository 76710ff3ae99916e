/*
 * Editor view model for the measurement-recorder UUT feature, registered under "400050" and built
 * on Pro_InstrumentFeatureViewModelData. Like the digital indicator, it fills in defaults for a
 * UUT that is new and not latest. For any other UUT it syncs the fixed-value box and accuracy
 * visibility to the UUT's base-error calculation type. It offers only two calculation types and
 * never asks for a profile rebuild when the range is edited.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Configuration;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeatureNew
{
    [DUTFeatureViewModel("400050")]
    public class Pro_MeasurementRecorderFeatureViewModel : Pro_InstrumentFeatureViewModelData
    {
        #region Fields
        private Pro_BaseErrorCalType _SelectedBaseErrorCal = Pro_BaseErrorCalType.CalWithAccurate;
        private ObservableCollection<Pro_BaseErrorCalType> _CalTypeList;
        public Visibility _IsShowFixedValueBox = Visibility.Collapsed;
        public Visibility _IsAccurateEnabled = Visibility.Visible;
        #endregion Fields
        #region Commands
        public IDelegateCommand CalTypeSelectionChangedCommand { get; private set; }

        #endregion
        public ObservableCollection<Pro_BaseErrorCalType> CalTypeList
        {
            get
            {
                return _CalTypeList;
            }
            set
            {
                SetPropertyValue(ref _CalTypeList, value, "CalTypeList");
            }
        }
        public Pro_BaseErrorCalType SelectedBaseErrorCalType
        {
            get
            {
                return _SelectedBaseErrorCal;
            }
            set
            {
                SetPropertyValue(ref _SelectedBaseErrorCal, value, "SelectedBaseErrorCalType");
            }
        }
        public Visibility IsShowFixedValueBox
        {
            get
            {
                return _IsShowFixedValueBox;
            }
            set
            {
                SetPropertyValue(ref _IsShowFixedValueBox, value, "IsShowFixedValueBox");
            }
        }
        public Visibility IsAccurateEnabled
        {
            get
            {
                return _IsAccurateEnabled;
            }
            set
            {
                SetPropertyValue(ref _IsAccurateEnabled, value, "IsAccurateEnabled");
            }
        }
        #region Constructor

        public Pro_MeasurementRecorderFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            CalTypeSelectionChangedCommand = new DelegateCommand(CalTypeSelectionChanged);
            
            // Only CalWithAccurate and CalWithFixedValue are offered here, although
            // CalTypeSelectionChanged also handles CalWithAccurateAndResolution.
            CalTypeList = new ObservableCollection<Pro_BaseErrorCalType>() { Pro_BaseErrorCalType.CalWithAccurate, Pro_BaseErrorCalType.CalWithFixedValue};
            // These are the recorder accuracy choices; 0.1 is the default applied to a new UUT.
            AccuracyList = new List<double>() { 0.1, 0.2, 0.5, 1 };
            // Defaults apply only to a new UUT that is not the latest one; other UUTs keep their
            // stored values.
            if (UUT.IsNew && !UUT.IsLatestUUT)
            {
                // 根据地时物理量设置温度的单位；
                if (string.IsNullOrEmpty(UUT.InputSignalUnit))
                {
                    UUT.InputSignalUnit = GlobalParam.Instance.DefaultTemperatureUnit.Display;
                }
                UUT.UUTSubType = UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault();
                
                if (UUT.SelectedToleranceType == AccuracyType.Unknow)
                {
                    UUT.SelectedToleranceType = AccuracyType.VerificationLevel;// JJG tolerance
                }
                // A null or NaN full-span tolerance is replaced with 0.1.
                if (UUT.ToleranceFullSpan == null || double.IsNaN(UUT.ToleranceFullSpan.Value))
                {
                    UUT.ToleranceFullSpan = AccuracyList.FirstOrDefault();
                }
                // Unlike the digital indicator, this takes the first resolution in the list, which
                // is 1 with the base list.
                UUT.UUTResolution = UUT.UUTResolution == null ? ResolutionList.FirstOrDefault() : UUT.UUTResolution;
            }
            else
            {
                CalTypeSelectionChanged();
            }
        }
        #endregion
        #region Methods


        public override void UUTSubTypeSelectionChanged()
        {
            base.UUTSubTypeSelectionChanged();
        }

        /// <summary>
        /// Public here. Accuracy-based types show the accuracy input and hide the fixed-value box,
        /// CalWithFixedValue does the reverse, and other types change nothing.
        /// </summary>
        public void CalTypeSelectionChanged()
        {
            if (UUT.SelectedBaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurate ||
                UUT.SelectedBaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurateAndResolution)
            {
                IsShowFixedValueBox = Visibility.Collapsed;
                IsAccurateEnabled = Visibility.Visible;
            }
            else if (UUT.SelectedBaseErrorCalType == Pro_BaseErrorCalType.CalWithFixedValue)
            {
                IsShowFixedValueBox = Visibility.Visible;
                IsAccurateEnabled = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Always returns false, so the base OnRangeTextChanged never rebuilds the profile for this
        /// feature.
        /// </summary>
        public override bool IsNeedUpdateCalibrationProfile()
        {
            return false;
        }

        

        #endregion
    }
}
