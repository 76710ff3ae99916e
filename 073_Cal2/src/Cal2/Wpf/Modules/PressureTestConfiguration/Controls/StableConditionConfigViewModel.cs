/*
 * Holds editable copies of six stability settings for a dialog. Either constructor copies the
 * values into bindable properties, and each setter goes through SetPropertyValue so the view is
 * notified of changes. OKCommand then raises a close request with a true result. Nothing here
 * writes the values back to a profile, so the edited settings remain only on this object's
 * properties after the close request.
 */
using System.Linq.Expressions;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Controls
{
    public class StableConditionConfigViewModel : ViewModel
    {
        /// <summary>
        /// Created in each constructor before any property is assigned; executing it runs OK.
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        private bool _IsShowAdvancedConfig;

        public bool IsShowAdvancedConfig
        {
            get { return _IsShowAdvancedConfig; }
            set
            {
                // The lambda identifies the property, so SetPropertyValue can name it in the
                // change notification it raises.
                SetPropertyValue(ref _IsShowAdvancedConfig, value, () => IsShowAdvancedConfig);
            }
        }

        private double _StabilityParameter;

        public double StabilityParameter
        {
            get { return _StabilityParameter; }
            set
            {
                SetPropertyValue(ref _StabilityParameter, value, () => StabilityParameter);
            }
        }

        private double _AllowDeviationParameter;

        public double AllowDeviationParameter
        {
            get { return _AllowDeviationParameter; }
            set
            {
                SetPropertyValue(ref _AllowDeviationParameter, value, () => AllowDeviationParameter);
            }
        }

        private bool _IsEnableNegativeAllowDeviationParameter;

        public bool IsEnableNegativeAllowDeviationParameter
        {
            get { return _IsEnableNegativeAllowDeviationParameter; }
            set { SetPropertyValue(ref _IsEnableNegativeAllowDeviationParameter, value, () => IsEnableNegativeAllowDeviationParameter); }
        }


        private double _NegativeAllowDeviationParameter;

        public double NegativeAllowDeviationParameter
        {
            get { return _NegativeAllowDeviationParameter; }
            set { SetPropertyValue(ref _NegativeAllowDeviationParameter, value, () => NegativeAllowDeviationParameter); }
        }


        private int _LimitDataSize;

        public int LimitDataSize
        {
            get { return _LimitDataSize; }
            set
            {
                SetPropertyValue(ref _LimitDataSize, value, () => LimitDataSize);
            }
        }

        private int _LimitCollectionTime;

        public int LimitCollectionTime
        {
            get { return _LimitCollectionTime; }
            set
            {
                SetPropertyValue(ref _LimitCollectionTime, value, () => LimitCollectionTime);
            }
        }

        /// <summary>
        /// Copies the stability fields from an existing profile. The profile must be non-null
        /// because its members are read directly.
        /// </summary>
        public StableConditionConfigViewModel(PressureCalibrationProfile profile)
        {
            OKCommand = new DelegateCommand(OK);

            StabilityParameter = profile.StabilityParameter;
            AllowDeviationParameter = profile.AllowDeviationParameter;
            IsEnableNegativeAllowDeviationParameter = profile.IsEnableNegativeAllowDeviationParameter;
            NegativeAllowDeviationParameter = profile.NegativeAllowDeviationParameter;
            LimitDataSize = profile.LimitDataSize;
            LimitCollectionTime = profile.LimitCollectionTime;
        }

        /// <summary>
        /// Builds the same state from separate values. Note that startStabilityCondition is stored
        /// as AllowDeviationParameter, and stabilityValue is stored as StabilityParameter.
        /// </summary>
        public StableConditionConfigViewModel(double stabilityValue, double startStabilityCondition, bool isEnableNegativeAllowDeviationParameter, double negativeAllowDeviationParameter, int limitDataSize, int limitCollectionTime)
        {
            OKCommand = new DelegateCommand(OK);
            
            StabilityParameter = stabilityValue;
            AllowDeviationParameter = startStabilityCondition;
            IsEnableNegativeAllowDeviationParameter = isEnableNegativeAllowDeviationParameter;
            NegativeAllowDeviationParameter = negativeAllowDeviationParameter;
            LimitDataSize = limitDataSize;
            LimitCollectionTime = limitCollectionTime;
        }

        /// <summary>
        /// Requests that the host close with a true result. The entered values are not validated or
        /// checked for range at this point.
        /// </summary>
        private void OK()
        {
            RaiseCloseRequest(true);
        }
    }
}
