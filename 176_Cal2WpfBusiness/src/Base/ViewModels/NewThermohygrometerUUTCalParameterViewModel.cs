/*
 * Edits a thermohygrometer calibration parameter, together with the UUT type and UUT configuration
 * it belongs to. Every constructor chains to the parameterless one, which creates the commands, a
 * blank parameter and the type, unit and point-division lists. Selecting a UUT type reloads the
 * configuration list from the profile DAO, preselects its first entry and refreshes the dew-point
 * and humidity-sensor flags. So a type must be selected before a configuration can be matched. OK
 * copies the selections and audit fields into the parameter, saves it through its DAO and closes
 * only if the save succeeds.
 */
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Domain.Thermology;
using System;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.Windows.Interfaces;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.Config;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Selbera.Domain;
using Cal2.DomainModel.Calibration.TCalSettings;
using System.Linq;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    /// <summary>
    /// 温湿度计校准参数ViewModel类。
    /// </summary>
    public class NewThermohygrometerUUTCalParameterViewModel : ViewModel
    {
        #region 公开的命令。

        /// <summary>
        /// 确定按钮。
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 取消按钮。
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }
        #endregion

        #region 公开的属性。
        /// <summary>
        /// 是否为新建。
        /// </summary>
        public bool IsNew
        {
            get
            {
                // A parameter without a ParameterID has not been saved yet, so it counts as new.
                return _UUTParameter == null || String.IsNullOrEmpty(_UUTParameter.ParameterID);
            }
        }

        /// <summary>
        /// 保存按钮是否可用。
        /// </summary>
        public bool CanSave
        {
            get
            {
                // Saving needs only a non-empty parameter name; the type and configuration are not
                // checked here.
                if (String.IsNullOrEmpty(UUTParameter.Name))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 项目类型列表。
        /// </summary>
        public ObservableCollection<UUTType> UUTTypeList
        {
            get { return _UUTTypeList; }
            set { SetPropertyValue(ref _UUTTypeList, value, "UUTTypeList"); }
        }
        private ObservableCollection<UUTType> _UUTTypeList;

        /// <summary>
        /// 当前选中项目类型。
        /// </summary>
        public UUTType SelectedUUTType
        {
            get { return _SelectedUUTType; }
            set
            {
                // The configuration list is reloaded only when the setter reports a changed value.
                if (SetPropertyValue(ref _SelectedUUTType, value, "SelectedUUTType"))
                {
                    if (value != null)
                    {
                        // IsNew is passed to the profile query, so the current UUTParameter must
                        // be assigned before the type is selected.
                        UUTConfigurationList = new ObservableCollection<UUTConfiguration>(UUTProfileDAO.GetDifferentialUUTProfile(value, IsNew));
                        if (UUTConfigurationList != null && UUTConfigurationList.Count > 0)
                            SelectedUUTConfiguration = UUTConfigurationList[0];
                    }
                    // IsDewpoint and IsHumiditySensor are derived from the selected type and have
                    // no setters, so their change is raised here.
                    RaisePropertyChanged(() => IsDewpoint);
                    RaisePropertyChanged(() => IsHumiditySensor);
                }
            }
        }
        private UUTType _SelectedUUTType;

        /// <summary>
        /// 校准点分布方式 列表。
        /// </summary>
        public List<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get { return _PointDivisionMethodList; }
            set { SetPropertyValue(ref _PointDivisionMethodList, value, "PointDivisionMethodList"); }
        }
        private List<CalibrationPointDivisionMethod> _PointDivisionMethodList;

        /// <summary>
        /// 是否是露点。（当当前项目类型是露点时，校准点分布方式会有联动）。
        /// </summary>
        public bool IsDewpoint
        {
            get { return SelectedUUTType != null && SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER; }
        }

        /// <summary>
        /// 是否是湿度传感器。（当当前项目类型是湿度传感器时，校准点分布方式会有联动）。
        /// </summary>
        public bool IsHumiditySensor
        {
            get { return SelectedUUTType != null && SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR; }
        }

        /// <summary>
        /// 当前项目配置。
        /// </summary>
        public ObservableCollection<UUTConfiguration> UUTConfigurationList
        {
            get { return _UUTConfigurationList; }
            set { SetPropertyValue(ref _UUTConfigurationList, value, "UUTConfigurationList"); }
        }
        private ObservableCollection<UUTConfiguration> _UUTConfigurationList;

        /// <summary>
        /// 当前选中项目配置。
        /// </summary>
        public UUTConfiguration SelectedUUTConfiguration
        {
            get { return _SelectedUUTConfiguration; }
            set { SetPropertyValue(ref _SelectedUUTConfiguration, value, "SelectedUUTConfiguration"); }
        }
        private UUTConfiguration _SelectedUUTConfiguration;

        /// <summary>
        /// 温度单位列表。
        /// </summary>
        public List<Unit> UnitList
        {
            get { return _UnitList; }
            set { SetPropertyValue(ref _UnitList, value, "UnitList"); }
        }
        private List<Unit> _UnitList;
        
        /// <summary>
        /// 湿度计校准参数。
        /// </summary>
        public ThermohygrometerUUTCalibrationParameter UUTParameter
        {
            get { return _UUTParameter; }
            set { SetPropertyValue(ref _UUTParameter, value, "UUTParameter"); }
        }
        private ThermohygrometerUUTCalibrationParameter _UUTParameter;


        /// <summary>
        /// 是否系统操作。（如果是系统操作，则没有测试规划、项目管理，正在进行校准等功能了）。
        /// </summary>
        public bool IsSystemOperation
        {
            // Always false in this view model.
            get
            { return false; }
        }

        /// <summary>
        /// 项目类型是否可选。
        /// </summary>
        public bool IsEnableUUTType
        {
            get { return _IsEnableUUTType; }
            set { SetPropertyValue(ref _IsEnableUUTType, value, "IsEnableUUTType"); }
        }
        private bool _IsEnableUUTType = false;

        /// <summary>
        /// 项目配置是否可选。
        /// </summary>
        public bool IsEnbleUUTConfiguration
        {
            get { return _IsEnbleUUTConfiguration; }
            set { SetPropertyValue(ref _IsEnbleUUTConfiguration, value, "IsEnbleUUTConfiguration"); }
        }
        private bool _IsEnbleUUTConfiguration = false;

        #endregion
        #region 公开的构造方法。

        /// <summary>
        /// 湿度计校准参数 ViewModel类。（构造方法）。
        /// </summary>
        public NewThermohygrometerUUTCalParameterViewModel()
        {
            // OK is enabled only while CanSave holds.
            OKCommand = new DelegateCommand(OK, () => CanSave);
            CancelCommand = new DelegateCommand(Cancel);
            // The blank parameter is replaced when one of the other constructors passes its own
            // parameter or selection.
            UUTParameter = new ThermohygrometerUUTCalibrationParameter { Parameter = new ThermohygrometerCalibrationParameter() };
            UUTTypeList = UUTTypeHelper.GetUUTTypes(600);
            UnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            PointDivisionMethodList = CalibrationPointDivisionMethod.GetDataNew();
        }

        /// <summary>
        /// 湿度计校准参数 ViewModel类。（构造方法）。
        /// <param name="parameter">湿度计校准参数。</param>
        /// </summary>
        public NewThermohygrometerUUTCalParameterViewModel(ThermohygrometerUUTCalibrationParameter parameter)
            : this()
        {
            // The parameter is assigned first so that IsNew is correct when the type setter loads
            // configurations.
            UUTParameter = parameter;
            SelectedUUTType = UUTParameter.CurrentUUTType;
            // Replaces the first configuration picked by the type setter with the one whose ID
            // matches the parameter, or with null if none matches.
            SelectedUUTConfiguration = UUTConfigurationList.FirstOrDefault(t => t.ID == UUTParameter.UUTConfigurationID);
        }

        /// <summary>
        /// 湿度计校准参数 ViewModel类。（构造方法）。
        /// <param name="currentUUTType">当前项目类型。</param>
        /// <param name="currentUUTConfiguration">当前项目配置。</param>
        /// </summary>
        public NewThermohygrometerUUTCalParameterViewModel(UUTType currentUUTType, UUTConfiguration currentUUTConfiguration)
            : this()
        {
            // With no type given, the first type in the list is preselected and the user may
            // change it; a given type stays fixed, because IsEnableUUTType remains false.
            if (currentUUTType == null)
            {
                if (UUTTypeList != null && UUTTypeList.Count > 0)
                {                    
                    SelectedUUTType = UUTTypeList[0];
                }
                IsEnableUUTType = true;
            }
            else
            {
                SelectedUUTType = currentUUTType;
            }
            // With no configuration given, the first configuration chosen by the type setter
            // remains selected and the user may change it.
            if (currentUUTConfiguration == null)
            {
                IsEnbleUUTConfiguration = true;
            }
            else
            {
                // The match is by ID against the list freshly loaded for the selected type; if
                // nothing matches, the selection becomes null.
                SelectedUUTConfiguration = UUTConfigurationList.FirstOrDefault(t => t.ID == currentUUTConfiguration.ID);
            }
        }
        #endregion
        #region 私有方法。

        /// <summary>
        /// 确定。
        /// </summary>
        private void OK()
        {
            // The dialog selections are copied into the parameter before SetParameterData and the
            // save read them.
            UUTParameter.CurrentUUTType = SelectedUUTType;
            UUTParameter.CurrentUUTConfiguration = SelectedUUTConfiguration;

            // CreateDate is set only for a parameter not yet saved, while the operator and
            // UpdateDate are refreshed on every save.
            if (UUTParameter.IsNew)
            {
                UUTParameter.CreateDate = DateTime.Now;
            }
            UUTParameter.Operator = GlobalParam.Instance.LoginUserName;
            UUTParameter.UpdateDate = DateTime.Now;
            
            UUTParameter.SetParameterData();
            // If the save returns false, the dialog stays open with the edits kept.
            if (ThermohygrometerUUTCalibrationParameterDAO.Save(UUTParameter))
            {
                RaiseCloseRequest(true);
            }
        }


        /// <summary>
        /// 取消。
        /// </summary>
        private void Cancel()
        {
            RaiseCloseRequest(false);
        }
        #endregion
    }
}
