/*
 * Base page for the features step of the UUT wizard. It holds the type-specific page in
 * FeatureData and hands validation to it. SetFeatureData rebuilds that page, and runs its
 * InitView, only when the UUT's type ID differs from the one recorded in _UUTTypeID. InitView
 * blanks the measurement and tolerance fields of a new UUT and gives any UUT without a service
 * condition the global default.
 */
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Base;
using Cal2.Metro;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    public class FeatureInfoPageViewModel : UUTInfoViewModelBase
    {
        /// <summary>
        /// The type ID the current FeatureData was built for: 0 until a page is built, or the ID a
        /// derived constructor passes in.
        /// </summary>
        protected int _UUTTypeID = 0;
        private UUTInfoViewModelBase _FeatureData = null;
        public FeatureInfoPageViewModel(Cal2.DomainModel.UUT uut)
            : base(uut)
        {
        }

        public override string DisplayName
        {
            get
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_UUT_FEATURES");
            }
        }

        /// <summary>
        /// True only when the running product's company equals one specific CompanyName value; the
        /// dial gauge page then requires a service condition.
        /// </summary>
        public bool IsConSTSoftware
        {
            get
            {
                return Wpf.ModuleBase.ACalProductInfo.Company == ModuleBase.CompanyName.Solvalin;
            }
        }

        internal override bool IsValid()
        {
            // With no feature page yet the step is invalid; otherwise the type-specific page
            // decides.
            if (FeatureData == null)
                return false;
            return FeatureData.IsValid();
        }

        protected virtual void InitView()
        {
            if (this.UUT.IsNew)
            {
                this.UUT.Model = "";
                this.UUT.PressureSensorType = PressureSensorType.G;
                // The signal ranges, types, units and strings are kept only when both type IDs are
                // set and equal; otherwise they are cleared.
                if (!(this.UUT.CompareUUTTypeID != null && this.UUT.UUTTypeID != null && this.UUT.UUTTypeID == this.UUT.CompareUUTTypeID))
                {
                    this.UUT.OutputSignalURV = this.UUT.OutputSignalLRV = this.UUT.InputSignalURV = this.UUT.InputSignalLRV = null;
                    this.UUT.OutputSignalTypeID = this.UUT.InputSignalTypeID = 0;
                    this.UUT.OutputSignalUnit = this.UUT.InputSignalUnit = "";
                    this.UUT.OutputSignalString = this.UUT.InputSignalString = "";
                }
                // Resolution is kept only in scan edit mode.
                if (!this.UUT.IsScanEdit)
                    this.UUT.Resolution = null;
                this.UUT.WorkMedium = "";
                // A new UUT starts on verification level tolerance with no span, reading or unit.
                this.UUT.SelectedToleranceType = AccuracyType.VerificationLevel;
                this.UUT.ToleranceSpan = null;
                this.UUT.ToleranceReading = null;
                this.UUT.ToleranceUnit = "";
                this.UUT.Shotpin = null;
            }
            // This applies to new and existing UUTs alike, whenever no service condition is set.
            if (this.UUT.ServiceConditionID == null)
                this.UUT.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
        }

        public UUTInfoViewModelBase FeatureData
        {
            get
            {
                return this._FeatureData;
            }
            set
            {
                SetPropertyValue(ref this._FeatureData, value, "FeatureData");
            }
        }

        /// <summary>
        /// Calling this again for the same type reuses the current page; a type change builds and
        /// initialises a new one, then records the new type ID.
        /// </summary>
        public void SetFeatureData()
        {
            if (this._UUTTypeID != this.UUT.UUTTypeID)
            {
                FeatureInfoPageViewModel feature = CreateFeatureViewModel();
                feature.InitView();
                FeatureData = feature;
                _UUTTypeID = (int)this.UUT.UUTTypeID;
            }
        }

        private FeatureInfoPageViewModel CreateFeatureViewModel()
        {
            FeatureInfoPageViewModel feature = null;
            return feature;
        }
    }
}
