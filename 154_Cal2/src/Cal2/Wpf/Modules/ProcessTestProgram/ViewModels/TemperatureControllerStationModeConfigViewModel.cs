/*
 * Supplies the temperature-controller station settings for the process test program. It names the
 * station INI file and the calibration config path, and after the base class loads its own
 * settings it reads two Common flags from that INI. It then pushes the business-type flags and
 * each DUT field's visibility into shared singletons, which is how other code sees these values.
 * Each load or save ends by copying the view model's current flags into
 * TemperatureControllerStationSetting.Instance.
 */
using System;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Device.Interfaces;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.ProcessTestProgram.Model;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.Profiles.Process;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    public class TemperatureControllerStationModeConfigViewModel : ProcessStationModeConfigBaseViewModel
    {
        #region Properties
        public override string StationConfigFilePath
        {
            get
            {
                // This is plain concatenation with no separator added, so the file name is
                // appended directly to whatever UserCalCenterStationConfigPath returns.
                return Cal2FileSystem.Instance.UserCalCenterStationConfigPath +
                    "TemperatureControllerStationConfig.ini";
            }
        }

        public override string CalibrationConfigFilePath
        {
            get
            {
                return Cal2FileSystem.Instance.TemperatureControllerCalibrationConfig;
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// MEF composition fills this field, not the constructor, so it is null until the instance
        /// is composed.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        #endregion

        #region Constructors

        public TemperatureControllerStationModeConfigViewModel(bool isGen2Recognizer,
            TestProgramConfiguration configuration = null)
            : base(isGen2Recognizer, configuration)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Despite the Get in its name, this reads nothing: it copies the view model's two flags
        /// out to the shared TemperatureControllerStationSetting singleton.
        /// </summary>
        protected override void GetDomainStationSetting()
        {
            TemperatureControllerStationSetting.Instance.BusinessTypeVisibility = this.BusinessTypeVisibility;
            TemperatureControllerStationSetting.Instance.GlobalConfigBusinessType = this.GlobalConfigBusinessType;
        }

        /// <summary>
        /// Copies each field config's IsVisible into the shared DUTFiledSetting singleton one
        /// property at a time, so a new DUT field needs its own line here to reach that singleton.
        /// </summary>
        protected override void SetGlobalDUTFiledSetting()
        {
            UUT.Entities.DUTFiledSetting.Instance.DUTCategoryVisibility = DUTCategoryFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.DUTNameVisibility = DUTNameFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.CustomerVisibility = CustomerFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.ConsignationNoVisibility = ConsignationNoFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.DUTModelVisibility = DUTModelFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.FactoryNoVisibility = FactoryNoFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.ManufacturerVisibility = ManufacturerFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.CalFeeVisibility = CalFeeFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.ReserveNoOneVisibility = ReserveNoOneFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.ReserveNoTwoVisibility = ReserveNoTwoFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.SampleNoVisibility = SampleNoFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.DUTNoVisibility = DUTNoFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.DUTInstallLocationVisibility = DUTInstallLocationFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.DUTInstallModeVisibility = DUTInstallModeFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.ConnectionTypeVisibility = ConnectionTypeFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.OtherInformationVisibility = OtherInformationFieldConfig.IsVisible;
        }

        protected override void LoadStationSettings()
        {
            base.LoadStationSettings();
    
            // Only the exact text "0" turns a flag off; "1" or any other returned text gives true.
            this.BusinessTypeVisibility =
                        INIFile.ReadINIValue(this.StationConfigFilePath, "Common", "BusinessTypeVisibility") != "0";

            this.GlobalConfigBusinessType =
                INIFile.ReadINIValue(this.StationConfigFilePath, "Common", "GlobalConfigBusinessType") != "0";

            // Runs after both reads so the singleton receives the values just loaded rather than
            // earlier ones.
            GetDomainStationSetting();
        }

        protected override bool SaveStationSettings()
        {
            // The base save's result is not used. This method returns false only when pushing to
            // the singleton throws, after ExceptionHelper has handled the exception.
            base.SaveStationSettings();
            try
            {
                GetDomainStationSetting();

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }
        #endregion
    }
}
