/*
 * Hosts the profile editor for one test configuration and turns the edited profile into the
 * ordered list of points a calibration run steps through. The constructor picks a profile view
 * model by the configuration's UUT type and initializes it. OK and OK-and-run both record whether
 * a run should follow and then call Save. Save validates through the profile view model, stores
 * the point data, writes the profile to the calibration configuration path, rebuilds
 * TestProgramPoints from Points, and exposes the saved profile before asking the view to close.
 * SavedProfile and RunCalibraion carry the outcome for whoever opened the window.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.PressureTestConfiguration.Views;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    [ExportViewModel("Cal2_TestConfig_PressureProfileWindowViewModel")]
    public class PressureProfileWindowViewModel : ViewModel
    {
        #region Commands
        private string _Title;
        /// <summary>
        /// Set once in the constructor from a localized string.
        /// </summary>
        public string Title
        {
            get { return this._Title; }
            set { SetPropertyValue(ref this._Title, value, "Title"); }
        }
        /// <summary>
        /// Runs SearchProfile, whose body is empty, so the command has no effect.
        /// </summary>
        public IDelegateCommand SearchCommand
        {
            get;
            private set;
        }

        public IDelegateCommand OKCommand
        {
            get;
            private set;
        }

        public IDelegateCommand OKAndRunCommand
        {
            get;
            private set;
        }

        //判断是否需要运行检测
        private bool _RunCalibration;
        /// <summary>
        /// Read-only from outside. OK and OKAndRun set it before calling Save, so it reflects the
        /// last button pressed even when validation stops the save.
        /// </summary>
        public bool RunCalibraion
        {
            get
            {
                return this._RunCalibration;
            }
        }

        #endregion

        #region CalibrationProfile
        //最终由此ViewModel生成的页面可返回最后被保存的Profile，以便启动测试程序可以直接使用当前界面保存的Profile
        public CalibrationProfileBase SavedProfile
        {
            get;
            private set;
        }

        #endregion
        #region Profile Configure
        private ProfileInfoBaseViewModel _ProfileData;
        /// <summary>
        /// The type-specific profile editor chosen by CreateProfileViewModel; null when the UUT
        /// type has no matching case.
        /// </summary>
        public ProfileInfoBaseViewModel ProfileData
        {
            get { return this._ProfileData; }
            set { SetPropertyValue(ref this._ProfileData, value, "ProfileData"); }
        }
        #endregion
        #region Constructor
        #region Private Field
        /// <summary>
        /// Used by CreateProfileViewModel and in Save, which copies HART choices onto the
        /// configuration's UUT objects.
        /// </summary>
        private TestProgramConfiguration testConfig;
        #endregion

        /// <summary>
        /// ProfileData must exist before the two init calls, which run in this order: first the
        /// view model's own data, then the point profile.
        /// </summary>
        public PressureProfileWindowViewModel(TestProgramConfiguration config)
        {
            this.testConfig = config;

            this.ProfileData = this.CreateProfileViewModel();
            if (this.ProfileData != null)
            {
                this.ProfileData.InitializeCurrentViewModelData();
                this.ProfileData.InitPointProfile();
            }
            this.SearchCommand = new DelegateCommand(new Action(SearchProfile));
            this.OKCommand = new DelegateCommand(new Action(OK));
            this.OKAndRunCommand = new DelegateCommand(new Action(OKAndRun));

            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_PROFILE");
        }
        #endregion
        #region 选择配置文件And文件操作
        public void SearchProfile()
        {
        }
        #endregion
        #region Private Method
        /// <summary>
        /// Every step works on ProfileData. An exception goes to ExceptionHelper, and any early
        /// return or exception ends the call without setting SavedProfile or raising a close
        /// request.
        /// </summary>
        private void Save()
        {
            try
            {
                //检查用户是否在页面上至少选择的一项 
                if (this.ProfileData.Profile is ElectricContactPressureGaugeCalibrationProfile)
                {
                    // An electric contact gauge profile with both the pressure test and the
                    // contact point test switched off shows a message and stops the save.
                    if (!(this.ProfileData.Profile as ElectricContactPressureGaugeCalibrationProfile).EnablePressureTestItem && !(this.ProfileData.Profile as ElectricContactPressureGaugeCalibrationProfile).EnableElectricContactPointTestItem)
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_SELECTCALIBRATIONITEM");
                        return;
                    }
                }

                // CanSave runs before the points are taken from the editor, and CheckPointValue
                // runs after it, so the values checked are the ones just updated.
                if (!this.ProfileData.CanSave())
                    return;
                this.ProfileData.UpdateProfilePoints();

                if (!this.ProfileData.CheckPointValue())
                    return;

                // The point profile is saved only after the points pass the check, and before the
                // HART choices are copied and OnSaving runs.
                this.ProfileData.SavePointProfile();
                //先把UUTHARTList数据保存到uuts
                if (this.ProfileData is PressureTransmitterProfileViewModel)
                {
                    var viewModel = this.ProfileData as PressureTransmitterProfileViewModel;
                    if (viewModel.IsHaveHART)
                    {
                        // Index i of the HART list is matched to index i of the configuration's
                        // UUT objects. Entries without HART, and entries past the end of the UUT
                        // list, are skipped.
                        for (int i = 0; i < viewModel.DUTHARTList.Count; i++)
                        {
                            if (viewModel.DUTHARTList[i].IsHART)
                            {
                                if (this.testConfig.UUTObjects.Count > i)
                                    (this.testConfig.UUTObjects[i] as PressureTransmitterInfo).HARTProcessItem = viewModel.DUTHARTList[i].SelectedItem;
                            }
                        }
                    }
                }

                // OnSaving runs before the profile is written to the calibration configuration
                // path; TestProgramPoints are rebuilt only after the write.
                this.ProfileData.OnSaving();
                this.ProfileData.WriteIntoIniFile(Cal2FileSystem.Instance.CalibrationConfigPath);
                //由于DUT的测试点可能会重复,保存数据之前先将原来的点清除掉
                this.ProfileData.Profile.TestProgramPoints.Clear();

                // Symmetric division runs the points up and then back down. Nonsymmetric profiles
                // take each point once, in stored order.
                if (this.ProfileData.Profile.DivisionMethod == DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric)
                {
                    if (this.ProfileData.TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
                    {
                        // Only a range reported as Compound splits the points at zero.
                        PressureRange range = this.ProfileData.GetProfileRange();
                        if (range.RangeType == PressureRangeType.Compound)
                        {
                            // For a compound range, the negative points and the points from zero
                            // up each get their own out-and-back run. A SetPoint of exactly 0 goes
                            // with the non-negative group.
                            ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> metricPoints1 = new ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
                            ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> instPoints1 = new ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
                            foreach (var item in this.ProfileData.Profile.Points)
                            {
                                if (item.SetPoint < 0)
                                    metricPoints1.Add(item);
                                else
                                    instPoints1.Add(item);
                            }
                            // Negative points run from nearest zero outward, non-negative ones
                            // upward. With SetPoints -100, -50, 0, 50, 100 the resulting sequence
                            // is -50, -100, -100, -50, 0, 50, 100, 100, 50, 0.
                            metricPoints1 = new ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>(metricPoints1.OrderByDescending(t => t.SetPoint));
                            instPoints1 = new ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>(instPoints1.OrderBy(t => t.SetPoint));

                            // The outward leg of the negative points, then the same points
                            // reversed to come back toward zero.
                            for (int i = 0; i < metricPoints1.Count; i++)
                            {
                                this.ProfileData.Profile.TestProgramPoints.Add(metricPoints1[i]);
                            }
                            for (int i = metricPoints1.Count - 1; i >= 0; i--)
                            {
                                this.ProfileData.Profile.TestProgramPoints.Add(metricPoints1[i]);
                            }
                            // Then the non-negative points upward and back down, so the run ends
                            // at the lowest non-negative point.
                            for (int i = 0; i < instPoints1.Count; i++)
                            {
                                this.ProfileData.Profile.TestProgramPoints.Add(instPoints1[i]);
                            }
                            for (int i = instPoints1.Count - 1; i >= 0; i--)
                            {
                                this.ProfileData.Profile.TestProgramPoints.Add(instPoints1[i]);
                            }

                        }
                        else
                        {
                            // Uses Points in stored order without sorting, then the same list
                            // reversed. Points 0, 50, 100 give 0, 50, 100, 100, 50, 0, so the end
                            // point appears twice in a row.
                            foreach (DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo item in this.ProfileData.Profile.Points)
                            {
                                this.ProfileData.Profile.TestProgramPoints.Add(item);
                            }

                            for (int i = this.ProfileData.Profile.Points.Count - 1; i >= 0; i--)
                            {
                                this.ProfileData.Profile.TestProgramPoints.Add(this.ProfileData.Profile.Points[i]);
                            }
                        }

                    }
                    else if (this.ProfileData.TestConfiguration.Configuration.StandardType == IndustryStandardType.ISO17025)
                    {
                        // ISO 17025 with symmetric division builds the same sequences as the JJG
                        // branch above, for compound and other ranges alike.
                        if (this.ProfileData.Profile.DivisionMethod == DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric)
                        {
                            PressureRange range = this.ProfileData.GetProfileRange();
                            if (range.RangeType == PressureRangeType.Compound)
                            {
                                ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> metricPoints1 = new ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
                                ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> instPoints1 = new ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
                                foreach (var item in this.ProfileData.Profile.Points)
                                {
                                    if (item.SetPoint < 0)
                                        metricPoints1.Add(item);
                                    else
                                        instPoints1.Add(item);
                                }
                                metricPoints1 = new ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>(metricPoints1.OrderByDescending(t => t.SetPoint));
                                instPoints1 = new ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>(instPoints1.OrderBy(t => t.SetPoint));

                                for (int i = 0; i < metricPoints1.Count; i++)
                                {
                                    this.ProfileData.Profile.TestProgramPoints.Add(metricPoints1[i]);
                                }
                                for (int i = metricPoints1.Count - 1; i >= 0; i--)
                                {
                                    this.ProfileData.Profile.TestProgramPoints.Add(metricPoints1[i]);
                                }
                                for (int i = 0; i < instPoints1.Count; i++)
                                {
                                    this.ProfileData.Profile.TestProgramPoints.Add(instPoints1[i]);
                                }
                                for (int i = instPoints1.Count - 1; i >= 0; i--)
                                {
                                    this.ProfileData.Profile.TestProgramPoints.Add(instPoints1[i]);
                                }

                            }
                            else
                            {
                                foreach (DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo item in this.ProfileData.Profile.Points)
                                {
                                    this.ProfileData.Profile.TestProgramPoints.Add(item);
                                }

                                for (int i = this.ProfileData.Profile.Points.Count - 1; i >= 0; i--)
                                {
                                    this.ProfileData.Profile.TestProgramPoints.Add(this.ProfileData.Profile.Points[i]);
                                }
                            }
                        }
                        else
                        {
                            foreach (DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo item in this.ProfileData.Profile.Points)
                            {
                                this.ProfileData.Profile.TestProgramPoints.Add(item);
                            }
                        }
                    }
                    else
                    {
                        // Under any other standard, each point runs once in stored order.
                        foreach (DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo item in this.ProfileData.Profile.Points)
                        {
                            this.ProfileData.Profile.TestProgramPoints.Add(item);
                        }
                    }

                }
                else//如果不是对称采点
                {
                    foreach (DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo item in this.ProfileData.Profile.Points)
                    {
                        this.ProfileData.Profile.TestProgramPoints.Add(item);
                    }
                }
                PressureRange range1 = this.ProfileData.GetProfileRange();
                if (this.ProfileData.Profile is PressureRegulatorCalibrationProfile)
                {
                }

                // OnSaved comes after TestProgramPoints are rebuilt. The profile is then exposed
                // as SavedProfile, and the close request carries true.
                this.ProfileData.OnSaved();
                this.SavedProfile = this.ProfileData.Profile;
                this.RaiseCloseRequest(true);
            }
            catch (Exception error)
            {
                ExceptionHelper.HandleException(error);
            }
        }
        /// <summary>
        /// Plain save, with no calibration run requested afterwards.
        /// </summary>
        private void OK()
        {
            this._RunCalibration = false;
            this.Save();
        }
        /// <summary>
        /// Saves and asks for a calibration run, which the caller reads through RunCalibraion.
        /// </summary>
        private void OKAndRun()
        {
            this._RunCalibration = true;
            this.Save();
        }

        /// <summary>
        /// Maps each supported pressure UUT type ID to its profile view model, each built from the
        /// same configuration; any other ID returns null, and the constructor then skips
        /// initialization.
        /// </summary>
        private ProfileInfoBaseViewModel CreateProfileViewModel()
        {
            switch (testConfig.UUTType.UUTTypeID)
            {
                case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE://Dial Pressure Gauge
                    return new DialPressureGaugeProfileViewModel(testConfig);
                case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE://Dial PrecisionPressure Gauge
                    return new PrecisionPressureGaugeProfileViewModel(testConfig);
                case UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE://Electric Contact PressureGauge
                    return new ElectricContactPressureGaugeProfileViewModel(testConfig);
                case UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE://Digital Pressure Gauge
                    return new DigitalPressureGaugeProfileViewModel(testConfig);
                case UUTTypeConstant.P_SWITCHES:
                    return new PressureSwitchProfileViewModel(testConfig);
                case UUTTypeConstant.P_TRANSMITTER://Pressure Transmitter
                    return new PressureTransmitterProfileViewModel(testConfig);
                case UUTTypeConstant.P_SENSOR://Pressure Sensor
                    return new PressureSensorProfileViewModel(testConfig);
                case UUTTypeConstant.P_SPHYGMOMANOMETER://Sphygmomanometeri
                    return new SphygmomanometerProfileViewModel(testConfig);
                case UUTTypeConstant.P_PRESSURE_REGULATOR://Pressure Regulator
                    return new PressureRegulatorProfileViewModel(testConfig);
                case UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE://Locomotive Pressure Gauge Tester
                    return new LocomotivePressureGaugeProfileViewModel(testConfig);
                case UUTTypeConstant.P_DIGITAL_BAROMETER://Digital Barometer
                    return new DigitalBarometerProfileViewModel(testConfig);
                case UUTTypeConstant.P_ANEROID_BAROMETER://Aneroid Barometer
                    return new AneroidBarometerProfileViewModel(testConfig);
                case UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR://Atmospheric Pressure Sensor
                    return new AtmosphericPressureSensorProfileViewModel(testConfig);
                case UUTTypeConstant.P_PRESSURE_SCANNER://Pressure Scanner
                    return new PressureScannerProfileViewModel(testConfig);
                case UUTTypeConstant.P_BLOOD_PRESSURE_SIMULATOR://Blood Pressure Simulator
                    return new BloodPressureSimulatorProfileViewModel(testConfig);

                default:
                    break;
            }
            return null;
        }
        #endregion
    }
}
