/*
 * Serves as the shared base for thermohygrometer feature forms. The constructor fills the
 * temperature unit list (UnitsArrayKCF), the humidity unit list and the service-condition types.
 * It limits the supported accuracy types to FixedValue and Custom. A command opens the humidity
 * segment tolerance dialog for the UUT passed to it. Validation here always passes, and subclasses
 * may override it. A profile update is reported only when the window's profile is a
 * ThermohygrometerCalibrationProfile whose set-point temperature unit differs from the UUT's input
 * unit.
 */
using System.Collections.Generic;
using System.Text;
using Selbera.Domain.Thermology;
using Selbera.Domain;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.Temperatures;
using System.Collections.ObjectModel;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.ViewModels;
using System;
using Cal2.Wpf.ModuleBase;
using System.Linq.Expressions;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ThermohygrometerFeature
{
    public class ThermohygrometerFeatureViewModelBase : FeatureDataViewModelBase
    {
        # region 命令与关系属性

        /// <summary>
        /// Takes the UUT as its command parameter, and that parameter, not this.UUT, is handed to
        /// the dialog.
        /// </summary>
        public IDelegateCommand CustomIndicatorToleranceCommand { get; private set; }

        # endregion

        #region 属性

        private List<Unit> _TemperatureUnitList;
        public List<Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set
            {
                SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList");
            }
        }

        private List<Unit> _HumidityUnitList;
        public List<Unit> HumidityUnitList
        {
            get { return _HumidityUnitList; }
            set
            {
                SetPropertyValue(ref _HumidityUnitList, value, "HumidityUnitList");
            }
        }

        /// <summary>
        /// Fixed at two entries by the constructor. Because it is an ObservableCollection, later
        /// additions would notify bound views.
        /// </summary>
        private ObservableCollection<TemperatureAccuracyType> _SupportAccuracyTypeList;
        public ObservableCollection<TemperatureAccuracyType> SupportAccuracyTypeList
        {
            get { return _SupportAccuracyTypeList; }
            set
            {
                SetPropertyValue(ref _SupportAccuracyTypeList, value, () => SupportAccuracyTypeList);
            }
        }
        #endregion

        #region 构造方法
        public ThermohygrometerFeatureViewModelBase(EditUUTViewModel dutWindowVM, DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            TemperatureUnitList = new List<Unit>(Selbera.Domain.Thermology.TemperatureUnitCollection.Units.UnitsArrayKCF);
            HumidityUnitList = new List<Unit>(Selbera.Domain.Thermology.HumidityUnitCollection.Units.UnitsArray);
            // Assigned here so every subclass starts with the same service-condition choices.
            ServiceConditionTypeList = DomainModel.ServiceConditionType.GetServiceConditionType();
            SupportAccuracyTypeList = new ObservableCollection<TemperatureAccuracyType>() { TemperatureAccuracyType.FixedValue, TemperatureAccuracyType.Custom };

            CustomIndicatorToleranceCommand = new DelegateCommand<DomainModel.UUT>(CustomIndicatorTolerance);
        }
        #endregion

        #region 方法

        /// <summary>
        /// Builds the dialog view model around the given UUT and shows it modally under its
        /// registered view name. Any exception from building or showing the dialog goes to
        /// ExceptionHelper and is not passed on to the command.
        /// </summary>
        protected virtual void CustomIndicatorTolerance(DomainModel.UUT uut)
        {
            try
            {

                HumiditySegmentToleranceViewModel vm = new HumiditySegmentToleranceViewModel(uut);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_BaseData_HumiditySegmentToleranceView", vm);

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }


        /// <summary>
        /// The base accepts all data. MechanicalThermohygrometerFeatureViewModel overrides this to
        /// add its segment check.
        /// </summary>
        public override bool IsValidData(StringBuilder errorMsg)
        {
            return true;
        }

        /// <summary>
        /// Returns false for a null profile or any other profile type. Otherwise it returns true
        /// only when the profile's set-point unit and the UUT's input unit are not equal.
        /// </summary>
        public override bool IsNeedUpdateCalibrationProfile()
        {
            bool isNeedUpdateProfile = false;

            if (this.DUTWindowVM.UUTProfile is DomainModel.Calibration.Profiles.Thermohygrometer.ThermohygrometerCalibrationProfile profile && profile.SetPointTemperatureUnit != this.UUT.InputSignalUnit)
            {
                isNeedUpdateProfile = true;
            }

            return isNeedUpdateProfile;
        }
        #endregion
    }
}
