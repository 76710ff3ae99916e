/*
 * Shows one tolerance manager in a dialog, either temperature or humidity. The constructor chosen
 * sets that manager and IsShowHumidity, and Title is derived from IsShowHumidity. OK and Cancel
 * differ only in the result passed to RaiseCloseRequest, true or false. Neither copies, validates
 * nor saves the managers, so any edit made through the exposed objects is made on the instances
 * the caller supplied.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.SpaceTemperatureField;
using Cal2.ServiceRef;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using NPinyin;
using System.Text;

namespace Cal2.Wpf.Business.ViewModels.SpaceTemperatureField
{
    public class SpaceTemperatureFieldToleranceManagerViewModel : ViewModel
    {

        private TemperatureToleranceManager _TemperatureTolerances;
        public TemperatureToleranceManager TemperatureTolerances
        {
            get { return this._TemperatureTolerances; }
            set { this.SetPropertyValue<TemperatureToleranceManager>(ref this._TemperatureTolerances, value, "TemperatureTolerances"); }
        }

        private HumidityToleranceManager _HumidityTolerances;
        public HumidityToleranceManager HumidityTolerances
        {
            get { return this._HumidityTolerances; }
            set { this.SetPropertyValue<HumidityToleranceManager>(ref this._HumidityTolerances, value, "HumidityTolerances"); }
        }

        private bool _IsShowHumidity = false;
        public bool IsShowHumidity
        {
            get { return this._IsShowHumidity; }
            set { this.SetPropertyValue<bool>(ref this._IsShowHumidity, value, "IsShowHumidity"); }
        }

        /// <summary>
        /// Title has no backing field and is computed on each read. For example, IsShowHumidity
        /// true selects the humidity tolerance text and false selects the temperature text.
        /// </summary>
        public string Title
        {
            get
            {
                return this.IsShowHumidity ? LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STF_HUMIDITYTOLERANCE") : LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STF_TEMPERATURERATOLERANCE");
            }
        }

        #region Command
        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }
        #endregion

        #region ViewModel
        /// <summary>
        /// With no argument, both managers stay null and IsShowHumidity stays false, so Title shows
        /// the temperature text.
        /// </summary>
        public SpaceTemperatureFieldToleranceManagerViewModel()
        {
            this.InitialCommand();
        }

        public SpaceTemperatureFieldToleranceManagerViewModel(TemperatureToleranceManager temperatureTolerances)
        {
            this.TemperatureTolerances = temperatureTolerances;
            // The flag is set before the commands are created. Title, which depends only on this
            // flag, is therefore already right when the view first reads it.
            this.IsShowHumidity = false;

            this.InitialCommand();
        }

        public SpaceTemperatureFieldToleranceManagerViewModel(HumidityToleranceManager humidityTolerances)
        {
            this.HumidityTolerances = humidityTolerances;
            // Only HumidityTolerances is set here, so TemperatureTolerances remains null for a
            // humidity dialog, and the reverse holds for the temperature constructor.
            this.IsShowHumidity = true;

            this.InitialCommand();
        }

        /// <summary>
        /// Each constructor calls this, so both commands exist however the dialog is built.
        /// </summary>
        private void InitialCommand()
        {
            this.OKCommand = new DelegateCommand(this.OK);
            this.CancelCommand = new DelegateCommand(this.Cancel);
        }
        #endregion

        #region Method

        private void OK()
        {
            this.RaiseCloseRequest(true);
        }

        private void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        #endregion
    }
}
