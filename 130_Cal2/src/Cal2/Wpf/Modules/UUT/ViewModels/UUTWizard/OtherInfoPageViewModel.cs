/*
 * Backs the other information page of the UUT wizard, which offers install modes, install
 * locations and manufacturer names as suggestion lists. The constructor fills all three from one
 * data access call, and the page never blocks the wizard because IsValid returns true.
 */
using System.Windows;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    public class OtherInfoPageViewModel : UUTInfoViewModelBase
    {
        private System.Collections.ObjectModel.ObservableCollection<string> _UUTInstallModeList;
        /// <summary>
        /// Each list setter raises change notification through SetPropertyValue, so the view
        /// rebinds when a list is replaced.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<string> UUTInstallModeList
        {
            get
            {
                return this._UUTInstallModeList;
            }
            set
            {
                this.SetPropertyValue<System.Collections.ObjectModel.ObservableCollection<string>>(ref this._UUTInstallModeList, value, "UUTInstallModeList");
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<string> _UUTInstallLocationList;
        public System.Collections.ObjectModel.ObservableCollection<string> UUTInstallLocationList
        {
            get
            {
                return this._UUTInstallLocationList;
            }
            set
            {
                this.SetPropertyValue<System.Collections.ObjectModel.ObservableCollection<string>>(ref this._UUTInstallLocationList, value, "UUTInstallLocationList");
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<string> _UUTManufacturerNameList;
        public System.Collections.ObjectModel.ObservableCollection<string> UUTManufacturerNameList
        {
            get
            {
                return this._UUTManufacturerNameList;
            }
            set
            {
                this.SetPropertyValue<System.Collections.ObjectModel.ObservableCollection<string>>(ref this._UUTManufacturerNameList, value, "UUTManufacturerNameList");
            }
        }

        public OtherInfoPageViewModel(Cal2.DomainModel.UUT uut)
            : base(uut)
        {
            ObservableCollection<string> modeList = new ObservableCollection<string>();
            ObservableCollection<string> locList = new ObservableCollection<string>();
            ObservableCollection<string> manufList = new ObservableCollection<string>();

            // The out parameters are assigned by this call, so the lists bound below are the ones
            // it returns, not the empty ones created above.
            Cal2.DataAccess.DataClass.UUTDAO.GetUUTInstallModeAndManufacturerNameList(out modeList, out locList, out manufList);
            UUTInstallModeList = modeList;
            UUTManufacturerNameList = manufList;
            UUTInstallLocationList = locList;
        }

        internal override bool IsValid()
        {
            // No field on this page is required, so the wizard can always move past it.
            return true;
        }

        /// <summary>
        /// The page title comes from the localized string for the "others" module key.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_UUT_OTHERS");
            }
        }
    }
}
