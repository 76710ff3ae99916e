/*
 * Edits one device type, the one registered through the DUTFeatureViewModel attribute. The
 * constructor loads the JJG accuracy types and the controller accuracy grades from GlobalParam.
 * Initialize runs the base setup and then fills in a default full-span tolerance. Validation adds
 * no checks to the base ones.
 */
using Cal2.MetrologyBase;
using Cal2.DomainModel;

using System.Windows;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    using UUT = Cal2.DomainModel.UUT;
    [DUTFeatureViewModel("100700")]
    public class PressureControllerFeatureViewModel : PressureGaugeFeatureViewModelData
    {
        // Functions
        public PressureControllerFeatureViewModel(EditUUTViewModel dutWindowVM, UUT uut, UUTConfiguration configuration)
             : base(dutWindowVM, uut, configuration)
        {
            AccuracyTypeList = AccuracyType.GetJJGAccuracyType();
            this.AccuracyGradeCN = GlobalParam.Instance.PressureController.Accuracy.AccuracyList;
        }

        public override void Initialize()
        {
            base.Initialize();

            // Only an unset tolerance gets the 0.1 default; a stored value, zero included, is
            // kept.
            if (this.UUT.ToleranceFullSpan == null)
                this.UUT.ToleranceFullSpan = 0.1;
        }


        public override bool IsValidData()
        {
            bool valid = base.IsValidData();

            return valid;
        }
    }
}
