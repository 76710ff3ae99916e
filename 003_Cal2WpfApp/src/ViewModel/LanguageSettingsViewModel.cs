using System.Collections.Generic;
using System.Linq;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.App.ViewModel
{
    /// <summary>
    /// The language dialog: the language packages to choose from, the current one selected. OK
    /// switches the program to the chosen package and closes the dialog with true, so the caller
    /// offers the restart; Cancel closes it with false.
    /// </summary>
    public class LanguageSettingsViewModel : Windows.Mvvm.ViewModel
    {
        private string _Title;
        private ACalCultureInfo _SelectedCulture;

        public LanguageSettingsViewModel()
        {
            Cultures = LanguageHelper.GetAllLanguagePackages();
            SelectedCulture = Cultures.FirstOrDefault(c => c.ACalUID == LanguageHelper.Instance.CurrentCulture);
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(() => RaiseCloseRequest(false));
        }

        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        public List<ACalCultureInfo> Cultures { get; private set; }

        public ACalCultureInfo SelectedCulture
        {
            get { return _SelectedCulture; }
            set { SetPropertyValue(ref _SelectedCulture, value, "SelectedCulture"); }
        }

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        private void OK()
        {
            if (SelectedCulture == null)
                return;
            LanguageHelper.Instance.SetCulture(SelectedCulture.ACalUID, SelectedCulture.IsCustomCulture);
            LanguageHelper.Instance.SaveConfig();
            RaiseCloseRequest(true);
        }
    }
}
