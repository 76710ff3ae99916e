/*
 * Backs batch entry of moving-coil UUTs using a two-value accuracy list. Add creates a UUT through
 * the base class and, on a new one, fills the subtype, input signal type, unit, tolerance type and
 * tolerance. It then appends the UUT to UUTList and runs the sequencing service. No resolution is
 * set, and the resolution check is overridden to accept every UUT.
 */
using Cal2.Core;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Services = Cal2.Core.Services;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchNewProcessUUTFeature
{
    using UUT = Cal2.DomainModel.UUT;

    public class BatchProMovingCoilFeatureViewModel : BatchNewProcessUUTFeatureViewModelBase
    {
        private List<double> _AccuracyList;
        public List<double> AccuracyList
        {
            get { return _AccuracyList; }
            set
            {
                SetPropertyValue(ref _AccuracyList, value, () => AccuracyList);
            }
        }

        public BatchProMovingCoilFeatureViewModel(UUTType uutType)
            : base(uutType)
        {
            // Initialization must come first because Add reads AccuracyList, and FirstOrDefault
            // throws on a null list.
            Initialization();
            Add();
        }

        private void Initialization()
        {
            AccuracyList = new List<double> { 1.0, 1.5 };
        }
        public override void Add()
        {
            UUT uut = this.CreatNewUUT();
            if (uut.IsNew && !uut.IsLatestUUT)
            {
                uut.UUTSubType = uut.CurrentUUTType.SubUUTTypeList.FirstOrDefault();
                uut.Pro_InputSignalTypeObject = this.InputSignalTypesList?.FirstOrDefault();

                #region UUT Info

                if (string.IsNullOrEmpty(uut.InputSignalUnit)) uut.InputSignalUnit = GlobalParam.Instance.DefaultTemperatureUnit.Display;
                if (uut.SelectedToleranceType == AccuracyType.Unknow) uut.SelectedToleranceType = AccuracyType.VerificationLevel;
                // A null or NaN tolerance becomes 1.0, the first of the two entries.
                if (uut.ToleranceFullSpan == null || double.IsNaN(uut.ToleranceFullSpan.Value)) uut.ToleranceFullSpan = AccuracyList.FirstOrDefault();

                #endregion
            }
            UUTList.Add(uut);
            Services.SequencingService.SetCollectionSequence(UUTList);
        }


        /// <summary>
        /// Returns true without reading uut or touching errorMsg, so resolution never blocks a
        /// moving-coil UUT. This matches Add, which leaves UUTResolution as created.
        /// </summary>
        public override bool IsValidResolution(UUT uut, ref StringBuilder errorMsg)
        {
            return true;
        }
    }
}
