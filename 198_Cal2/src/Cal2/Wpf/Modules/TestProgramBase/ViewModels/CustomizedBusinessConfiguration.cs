/*
 * Bindable holder of per-business test options: a BusinessType plus two flags, for tapping and for
 * skipping the step-down test. Each setter raises change notification through SetPropertyValue.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public class CustomizedBusinessConfiguration : SimpleViewModel
    {
        private BusinessType _BusinessType;
        public BusinessType BusinessType
        {
            get { return _BusinessType; }
            set { SetPropertyValue(ref _BusinessType, value, () => BusinessType); }
        }

        private bool _IsTapping;
        public bool IsTapping
        {
            get { return _IsTapping; }
            set { SetPropertyValue(ref _IsTapping, value, () => IsTapping); }
        }

		private bool _IsSkipStepDownTest;
        public bool IsSkipStepDownTest
        {
            get { return _IsSkipStepDownTest; }
            set { SetPropertyValue(ref _IsSkipStepDownTest, value, () => IsSkipStepDownTest); }
        }

        /// <summary>
        /// Leaves the defaults in place: both flags false and BusinessType at its enum default.
        /// </summary>
        public CustomizedBusinessConfiguration()
        {
           
        }
    }
}
