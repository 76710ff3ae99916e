/*
 * Picks the calibration parameter for a new temperature task, wires up the profile-editing
 * commands, and holds the bindable state that the set-point, sensor and reference screens read and
 * write. AutoChooseCalParameter narrows a parameter list using the task's UUTs: sub-type, sensor
 * kind for one fixed configuration ID, and grade for glass thermometers. It then prefers an
 * IsDefault entry. Each command property is null until something assigns it, and
 * InitializeProfileCommand creates most of them, so it has to run before the view binds. Every
 * property routes changes through SetPropertyValue, and SelectedSetPointUnit and
 * AutoDivideSetPointRange also update the task or IsDoubleRange when their value changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel.Composition;
using Cal2.Device.Base;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Domain;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.Business.Base;
using Cal2.Core.Extensions;
using Cal2.Enums;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public partial class NewTemperatureCalTaskViewModel : ViewModel
    {
        #region Auto Settle 

        /// <summary>
        /// Returns null for a null or empty source list; otherwise it returns one of the source
        /// entries. The narrowed list starts empty and is filled only when the task has UUTs and
        /// the first one has a SubUUTType, so without these the result is simply the first source
        /// entry. When several candidates survive, the choice falls to grade, then IsDefault, then
        /// list order.
        /// </summary>
        Cal2.DomainModel.TestConfiguration.TemperatureUUTCalibrationParameter AutoChooseCalParameter(List<TemperatureUUTCalibrationParameter> sourceCalParameterList)
        {
            // Stays null only when the source list is null or empty, which is how the method
            // signals that there is nothing to choose.
            TemperatureUUTCalibrationParameter calParameter = null;
            if (sourceCalParameterList != null && sourceCalParameterList.Count > 0)
            {
                // 统一从任务获取的参数源
                List<TemperatureUUTCalibrationParameter> sourceCalParameterListByChild = new List<TemperatureUUTCalibrationParameter>();
                // The sub-type filter reads only the first UUT, and later UUTs in the task are not
                // consulted for it.
                if (Task.UUTList != null && Task.UUTList.Count > 0)
                {
                    if (Task.UUTList[0].SubUUTType != null)  // 根据二级型号 过滤计量参数
                    {
                        // Keeps parameters whose SubTypeIDIntList contains the first UUT's
                        // sub-type ID. For example, with sub-type 12 a parameter listing {10, 12}
                        // stays and one listing {11} is dropped.
                        sourceCalParameterListByChild = sourceCalParameterList.Where(t => t.SubTypeIDIntList.Contains(Task.UUTList[0].SubUUTType.UUTTypeID)).ToList();
                    }
                    // 变送器，根据传感器类型重新过滤参数源列表
                    if (SelectedUUTConfiguration.ID == "9528DE827C8841B1BFB2871FF6353382")
                    {
                        // Becomes true as soon as any transmitter in the task carries sensor info
                        // with a non-thermocouple sensor type; while it stays false, the filter
                        // below looks for "TC".
                        bool isHasRTDSensor = false;
                        // Unlike the sub-type filter, this scan visits every UUT in the task, not
                        // just the first.
                        Task.UUTList.ForEach(t =>
                        {
                            // UUTs that are not TemperatureTransmitterInfo give null here and are
                            // skipped, as are transmitters without sensor info or with no sensor
                            // type.
                            var pTransmitter = t as TemperatureTransmitterInfo;
                            if (pTransmitter != null)
                            {
                                if (pTransmitter.IsTransmitterWithSensorInfo
                                    && pTransmitter.TransmitterSensorType != null)
                                {
                                    // Maps the sensor's sub-type ID back to its temperature UUT
                                    // type so that IsTC() can classify it.
                                    var sensorUUTType = UUTTypeHelper.GetTemperatureUUTTypeBySubUUTTypeID(pTransmitter.TransmitterSensorType.UUTTypeID);
                                    if (!sensorUUTType.IsTC())
                                    {
                                        isHasRTDSensor = true;
                                        // This return only ends the lambda for the current item.
                                        // ForEach still visits the remaining UUTs, but nothing
                                        // resets the flag, so one RTD-type sensor decides the
                                        // result.
                                        return;
                                    }
                                }
                            }
                        });
                        // Anything that IsTC() does not report as a thermocouple is treated as RTD
                        // here.
                        string sensorType = isHasRTDSensor ? "RTD" : "TC";
                        // Filters the already sub-type-filtered list, so an empty list stays empty
                        // and the first source entry is used below. The match is a
                        // case-insensitive substring test: a description of "Pt100 rtd" becomes
                        // "PT100 RTD" and passes for "RTD". Parameters with no description pass
                        // for either sensor kind.
                        sourceCalParameterListByChild = sourceCalParameterListByChild.Where(t => string.IsNullOrEmpty(t.Description) || t.Description.ToUpper().Contains(sensorType)).ToList();
                    }
                }

                // When filtering left nothing, the method falls back to the unfiltered list
                // instead of returning null; for example, source [A, B] with no match gives A.
                if (sourceCalParameterListByChild == null || sourceCalParameterListByChild.Count == 0)
                {
                    calParameter = sourceCalParameterList[0];
                }
                else if (sourceCalParameterListByChild.Count == 1)
                {
                    // A single survivor is returned directly, even when its IsDefault is false.
                    calParameter = sourceCalParameterListByChild[0];
                }
                else if (sourceCalParameterListByChild.Count > 1)
                {
                    // 玻璃温度计按等级过滤计量参数
                    if (Task.UUTList[0].UUTType.UUTTypeID == UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER)
                    {
                        // This branch needs at least two candidates, which only happens after the
                        // task's UUT list was found non-empty, so index 0 exists. The as-cast
                        // yields null when the first UUT is not GlassLiquidThermometerInfo, and
                        // the grade step is then skipped.
                        GlassLiquidThermometerInfo uut = Task.UUTList[0] as GlassLiquidThermometerInfo;
                        if (uut != null)
                        {
                            // Keeps only the candidates whose CurrentUUTGrade equals the
                            // thermometer's Grade.
                            var parameters = sourceCalParameterListByChild.Where(t => t.CurrentUUTGrade == uut.Grade ).ToList();
                            // The grade filter replaces the candidates only when it keeps at least
                            // one. With no match, all candidates go on to the IsDefault step, so
                            // this step can narrow the list but never empty it.
                            if (parameters != null && parameters.Count > 0) sourceCalParameterListByChild = parameters;
                        }
                    }

                    // 优先取 带有 IsDefault 为 true 的那个记录
                    calParameter = sourceCalParameterListByChild.FirstOrDefault(t => t.IsDefault == true);

                    //如果没有带有 IsDefault 为 true 的记录,则返回第一个记录
                    if (calParameter == null)
                    {
                        // Index 0 is valid because this branch starts with more than one candidate
                        // and the grade step never leaves the list empty; this makes list order
                        // the final tie-breaker.
                        calParameter = sourceCalParameterListByChild[0];
                    }
                }
            }

            // The result is null or an element drawn from sourceCalParameterList, since every
            // narrowed list is a subset of it.
            return calParameter;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Command properties have private setters, so only this class assigns them, and they read
        /// as null until assigned.
        /// </summary>
        public IDelegateCommand AddTestItemSetPointCommand { get; private set; }
        public IDelegateCommand InsertTestItemSetPointCommand { get; private set; }
        //20190924 加入插针功能
        public IDelegateCommand InsertSingleTestItemSetPointCommand { get; private set; }
        public IDelegateCommand DeleteTestItemSetPointCommand { get; private set; }
        //20190924 加入插针功能
        public IDelegateCommand DeleteSingleTestItemSetPointCommand { get; private set; }
        public IDelegateCommand AddTestItemCurrentSetPointCommand { get; private set; }
        public IDelegateCommand DeleteTestItemCurrentSetPointCommand { get; private set; }

        // 获取默认设置点
        public IDelegateCommand OpenGetDefaultPointMenuCommand { get; private set; }

        // 当前被检品默认值
        public IDelegateCommand SetSeletedUUTDefaultTestItemSetPointCommand { get; private set; }

        // 所有被检品默认值
        public IDelegateCommand SetAllUUTDefaultTestItemSetPointCommand { get; private set; }

        public IDelegateCommand QueryGlassLiquidThermometerCommand { get; private set; }

        public IDelegateCommand SetSwitchControlTypeCommand { get; private set; }

        #region 测试项组合方案和标准器
        public IDelegateCommand OpenConfigTestSolutionContextMenuCommand { get; private set; }
        public IDelegateCommand OpenConfigReferenceContextMenuCommand { get; private set; }
        public IDelegateCommand OpenConfigExternalReferenceContextMenuCommand { get; private set; }
        public IDelegateCommand OpenConfigThermometerReferenceContextMenuCommand { get; private set; }
        public IDelegateCommand ConfigTestSolutionCommand { get; private set; }
        public IDelegateCommand ApplyTestSolution2OtherPointCommand { get; private set; }
        public IDelegateCommand ApplyReference2OtherPointCommand { get; private set; }
        public IDelegateCommand EditReferenceCommand { get; private set; }
        public IDelegateCommand ManageSetPointReferenceCommand { get; private set; }

        // 设置点输入框值改变
        public IDelegateCommand SetPointTextChangedCommand { get; private set; }
        public IDelegateCommand OnSetPointTestSolutionChangedCommand { get; private set; }
        public IDelegateCommand SetPointReferenceChangedCommand { get; private set; }

        #endregion

        //设置点自动划分
        public IDelegateCommand OpenAutoDivideIndicatorSetPointMenuCommand { get; private set; }
        public IDelegateCommand ExecuteAutoDevisionIndicatorSetPointCommand { get; private set; }
        public IDelegateCommand OnIndicatorTestGroupChangedCommand { get; private set; }

        #region 温度计管理传感器 
        public IDelegateCommand ManageTemperatureReferenceCommand { get; private set; }
        public IDelegateCommand OpenTaskConfigTestSolutionContextMenuCommand { get; private set; }
        public IDelegateCommand OpenTaskConfigSensorReferenceContextMenuCommand { get; private set; }
        public IDelegateCommand ConfigTaskTestSolutionCommand { get; private set; }
        public IDelegateCommand OpenTestSolutionLibraryCommand { get; private set; }
        public IDelegateCommand OpenTaskTestSolutionLibraryCommand { get; private set; }

        public IDelegateCommand EditTaskReferenceCommand { get; private set; }
        public IDelegateCommand ManageTaskReferenceSensorCommand { get; private set; }

        #endregion

        // 设置选中设置点到DUT
        public IDelegateCommand ApplySetPointToDUTCommand { get; private set; }

        // 保存自动分隔范围工具配置
        public IDelegateCommand SaveAutoDividRangeToolsCommand { get; private set; }



        /// <summary>
        /// Creates the command objects that the properties above expose, pairing each with its
        /// handler and, for a few, a CanExecute predicate.
        /// </summary>
        void InitializeProfileCommand()
        {
            // CanExecute requires a task (CanAddSetPoint), a non-null row and an enabled test
            // item. The two default-set-point commands below use the same test.
            AddTestItemSetPointCommand = new DelegateCommand<TemperatureCalibrationItemViewModel>(AddTestItemSetPoint, item => CanAddSetPoint && item != null && item.TestItem.IsEnable);
            // Insert, delete, auto-divide, current-set-point and save commands get no predicate,
            // so they report executable regardless of Task or the bound row.
            InsertTestItemSetPointCommand = new DelegateCommand<TemperatureCalibrationItemViewModel>(InsertTestItemSetPoint);
            DeleteTestItemSetPointCommand = new DelegateCommand<TemperatureCalibrationItemViewModel>(DeleteTestItemSetPoint);
            // Needs only a task and no selected row, so its predicate is just CanAddSetPoint.
            QueryGlassLiquidThermometerCommand = new DelegateCommand(QueryGlassLiquidThermometer, () => CanAddSetPoint);
            OpenAutoDivideIndicatorSetPointMenuCommand = new DelegateCommand(OpenAutoDivideIndicatorSetPointMenu);
            AddTestItemCurrentSetPointCommand = new DelegateCommand<TemperatureCalibrationItemViewModel>(AddTestItemCurrentSetPoint);
            DeleteTestItemCurrentSetPointCommand = new DelegateCommand<TemperatureCalibrationItemViewModel>(DeleteTestItemCurrentSetPoint);
            SaveAutoDividRangeToolsCommand = new DelegateCommand(SaveAutoDividRangeTools);

            // 获取默认设置点
            OpenGetDefaultPointMenuCommand = new DelegateCommand(OpenGetDefaultPointMenu);
            // Same predicate as AddTestItemSetPointCommand; it sets defaults only for the row
            // passed as the parameter.
            SetSeletedUUTDefaultTestItemSetPointCommand = new DelegateCommand<TemperatureCalibrationItemViewModel>(SetSeletedUUTDefaultTestItemSetPoint, item => CanAddSetPoint && item != null && item.TestItem.IsEnable);

            // 所有被检品默认值
            SetAllUUTDefaultTestItemSetPointCommand = new DelegateCommand<TemperatureCalibrationItemViewModel>(SetAllUUTDefaultTestItemSetPoint, item => CanAddSetPoint && item != null && item.TestItem.IsEnable);
            SetSwitchControlTypeCommand = new DelegateCommand(SetSwitchControlType);

            // The commands from here down to ApplySetPointToDUTCommand take the set-point row
            // (GeneralTemperatureTaskCalPointInfo) as their parameter and have no CanExecute
            // predicate.
            OpenConfigTestSolutionContextMenuCommand = new DelegateCommand<GeneralTemperatureTaskCalPointInfo>(OpenConfigTestSolutionContextMenu);
            OpenConfigReferenceContextMenuCommand = new DelegateCommand<GeneralTemperatureTaskCalPointInfo>(OpenConfigReferenceContextMenu);
            OpenConfigExternalReferenceContextMenuCommand = new DelegateCommand<GeneralTemperatureTaskCalPointInfo>(OpenConfigExternalReferenceContextMenu);
            OpenConfigThermometerReferenceContextMenuCommand = new DelegateCommand<GeneralTemperatureTaskCalPointInfo>(OpenConfigThermometerReferenceContextMenu);
            ConfigTestSolutionCommand = new DelegateCommand<GeneralTemperatureTaskCalPointInfo>(ConfigTestSolution);
            ApplyTestSolution2OtherPointCommand = new DelegateCommand<GeneralTemperatureTaskCalPointInfo>(ApplyTestSolution2OtherPoint);
            EditReferenceCommand = new DelegateCommand<GeneralTemperatureTaskCalPointInfo>(EditReference);
            ApplyReference2OtherPointCommand = new DelegateCommand<GeneralTemperatureTaskCalPointInfo>(ApplyReference2OtherPoint);
            ManageSetPointReferenceCommand = new DelegateCommand<GeneralTemperatureTaskCalPointInfo>(ManageSetPointReference);
            SetPointTextChangedCommand = new DelegateCommand<GeneralTemperatureTaskCalPointInfo>(SetPointTextChanged);
            OnSetPointTestSolutionChangedCommand = new DelegateCommand<GeneralTemperatureTaskCalPointInfo>(OnSetPointTestSolutionChanged);
            // The property and handler names differ here: SetPointReferenceChangedCommand runs
            // OnSetPointReferenceChanged.
            SetPointReferenceChangedCommand = new DelegateCommand<GeneralTemperatureTaskCalPointInfo>(OnSetPointReferenceChanged);
            ExecuteAutoDevisionIndicatorSetPointCommand = new DelegateCommand(ExecuteAutoDevisionIndicatorSetPoint);
            OpenTestSolutionLibraryCommand = new DelegateCommand(OpenTestSolutionLibrary);
            ApplySetPointToDUTCommand = new DelegateCommand<GeneralTemperatureTaskCalPointInfo>(ApplySetPointToDUT);

            // The task-level commands below act on the whole task rather than one row. The
            // DelegateCommand<object> ones accept any parameter type the view binds.
            OpenTaskConfigTestSolutionContextMenuCommand = new DelegateCommand(OpenTaskConfigTestSolutionContextMenu);
            ConfigTaskTestSolutionCommand = new DelegateCommand(ConfigTaskTestSolution);
            OpenTaskTestSolutionLibraryCommand = new DelegateCommand(OpenTaskTestSolutionLibrary);
            ManageTemperatureReferenceCommand = new DelegateCommand<object>(ManageTemperatureReference);
            // The property name and handler name are worded differently:
            // OpenTaskConfigSensorReferenceContextMenuCommand runs
            // OpenConfigTaskReferenceSensorContextMenu.
            OpenTaskConfigSensorReferenceContextMenuCommand = new DelegateCommand<object>(OpenConfigTaskReferenceSensorContextMenu);
            EditTaskReferenceCommand = new DelegateCommand<object>(EditTaskReference);
        }

        #endregion

        #region Properties

        #region PointDivisionMethodList
        /// <summary>
        /// Bindable list of point-division methods. Assigning a new list raises change
        /// notification, but editing the existing list does not, since it is a plain List.
        /// </summary>
        List<CalibrationPointDivisionMethod> _PointDivisionMethodList;
        public List<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get { return _PointDivisionMethodList; }
            set { SetPropertyValue(ref _PointDivisionMethodList, value, () => PointDivisionMethodList); }
        }
        #endregion

        #region SwitchControlTypeList
        /// <summary>
        /// Also a plain List, so the view only refreshes when the whole list is replaced through
        /// this setter.
        /// </summary>
        List<TemperatureSwitchControlType> _SwitchControlTypeList;
        public List<TemperatureSwitchControlType> SwitchControlTypeList
        {
            get { return _SwitchControlTypeList; }
            set { SetPropertyValue(ref _SwitchControlTypeList, value, () => SwitchControlTypeList); }
        }


        // 是否存在附带上下限控制类型  
        bool _IsContainUpperLowerControlType;

        /// <summary>
        /// Notifying flag with no side effects on set; the setter never derives its value from
        /// SwitchControlTypeList.
        /// </summary>
        public bool IsContainUpperLowerControlType
        {
            get { return _IsContainUpperLowerControlType; }
            set
            {
                SetPropertyValue(ref _IsContainUpperLowerControlType, value, () => IsContainUpperLowerControlType);
            }
        }

        // 是否存在附带切换点控制类型
        bool _IsSwitchControlType;

        /// <summary>
        /// Independent of IsContainUpperLowerControlType; each flag is set on its own.
        /// </summary>
        public bool IsSwitchControlType
        {
            get { return _IsSwitchControlType; }
            set
            {
                SetPropertyValue(ref _IsSwitchControlType, value, () => IsSwitchControlType);
            }
        }
        #endregion

        #region IsAdvancedConfigMode

        /// <summary>
        /// Setting this raises change notification only; nothing else in the setter reacts to the
        /// mode.
        /// </summary>
        bool _IsAdvancedConfigMode;
        /// <summary>
        /// 获取或设置是否为高级模式
        /// </summary>
        public bool IsAdvancedConfigMode
        {
            get { return _IsAdvancedConfigMode; }
            set
            {
                SetPropertyValue(ref _IsAdvancedConfigMode, value, () => IsAdvancedConfigMode);
            }
        }

        #endregion
        #region IsOpenGetDefaultPointMenu

        /// <summary>
        /// Open/closed state of the default-point menu; a two-way flag with no side effects on set.
        /// </summary>
        bool _IsOpenGetDefaultPointMenu;
        /// <summary>
        /// 获取或设置是否打开获取默认点菜单
        /// </summary>
        public bool IsOpenGetDefaultPointMenu
        {
            get { return _IsOpenGetDefaultPointMenu; }
            set { SetPropertyValue( ref _IsOpenGetDefaultPointMenu, value, () => IsOpenGetDefaultPointMenu); }
        }


        #endregion

        #region AvailableTemperatureSensorList
        /// <summary>
        /// General sensor list, kept next to separate RTD and TC lists. Each setter swaps the whole
        /// collection instance, which is what the bindings are notified about.
        /// </summary>
        ObservableCollection<LabDevice> _AvailableTemperatureSensorList;
        public ObservableCollection<LabDevice> AvailableTemperatureSensorList
        {
            get { return _AvailableTemperatureSensorList; }
            set { SetPropertyValue(ref _AvailableTemperatureSensorList, value, () => AvailableTemperatureSensorList); }
        }
        #endregion

        #region AvailableRTDSensorList
        /// <summary>
        /// Holds RTD sensors separately from the TC list below.
        /// </summary>
        ObservableCollection<LabDevice> _AvailableRTDSensorList;
        public ObservableCollection<LabDevice> AvailableRTDSensorList
        {
            get { return _AvailableRTDSensorList; }
            set { SetPropertyValue(ref _AvailableRTDSensorList, value, () => AvailableRTDSensorList); }
        }
        #endregion

        #region AvailableTCSensorList
        ObservableCollection<LabDevice> _AvailableTCSensorList;
        public ObservableCollection<LabDevice> AvailableTCSensorList
        {
            get { return _AvailableTCSensorList; }
            set { SetPropertyValue(ref _AvailableTCSensorList, value, () => AvailableTCSensorList); }
        }
        #endregion

        #region AvailableThermometerList
        /// <summary>
        /// Thermometer references, stored apart from the sensor lists above.
        /// </summary>
        ObservableCollection<LabDevice> _AvailableThermometerList;
        public ObservableCollection<LabDevice> AvailableThermometerList
        {
            get { return _AvailableThermometerList; }
            set { SetPropertyValue(ref _AvailableThermometerList, value, () => AvailableThermometerList); }
        }
        #endregion

        // 温度标准器缓存
        private ObservableCollection<LabDevice> _ERefereceCacheList;
        /// <summary>
        /// 温度标准器缓存
        /// </summary>
        public ObservableCollection<LabDevice> ERefereceCacheList
        {
            // Replacing the cache collection notifies bindings; adding to the existing
            // ObservableCollection raises its own collection events instead.
            get { return _ERefereceCacheList; }
            set { SetPropertyValue(ref _ERefereceCacheList, value, () => ERefereceCacheList); }
        }

        public bool CanAddSetPoint
        {
            // This is the CanExecute test of several commands above, and it becomes true as soon
            // as Task is non-null.
            get { return Task != null ; }
        }

        // Starts as the empty unit, as the IsEmpty() checks of the constructor and
        // AutoChooseCalParameter expect before a unit is chosen (Selbera.Domain.Unit is a class here).
        Unit _SelectedSetPointUnit = new Unit();

        public Unit SelectedSetPointUnit
        {
            get { return _SelectedSetPointUnit; }
            set
            {
                // The follow-up runs only when SetPropertyValue returns true. It is skipped
                // entirely while Task, its UUTType or its CalProfile is null, so a unit set before
                // the task is ready is only stored and never pushed.
                if (SetPropertyValue(ref _SelectedSetPointUnit, value, () => SelectedSetPointUnit))
                {
                    if (Task != null && Task.UUTType != null && Task.CalProfile != null)
                    {
                        //for 包扎换热器
                        if (Task.UUTType.UUTTypeID == UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER
                            || Task.UUTType.UUTTypeID == UUTTypeConstant.T_SURFACE_THERMOMETER
                            || Task.UUTType.UUTTypeID == UUTCategory.SurfaceSensor
                            || Task.UUTType.UUTTypeID == UUTCategory.WorkPieceThermocouple
                            || Task.UUTType.UUTTypeID == UUTCategory.ThermocoupleBatch)
                        {
                            // For the listed UUT types the output-signal unit follows the
                            // set-point unit, even when the value is null. Other types keep their
                            // own OutputSingalUnit.
                            Task.OutputSingalUnit = value;
                        }
                        // Pushes the unit's display text to every test item in the profile. A null
                        // value is stored but not pushed.
                        if (value != null)
                            Task.CalProfile.UpdateAllTestItemUnit(value.Display);
                    }
                }
            }
        }

        #region AvailableTestSolutionList

        /// <summary>
        /// Test-solution choices offered to the set-point rows, replaced as a whole collection
        /// through the setter.
        /// </summary>
        ObservableCollection<NewTestSolution> _AvailableTestSolutionList;

        /// <summary>
        /// 可用的测量组合方案
        /// </summary>
        public ObservableCollection<NewTestSolution> AvailableTestSolutionList
        {
            get { return _AvailableTestSolutionList; }
            set { SetPropertyValue(ref _AvailableTestSolutionList, value, () => AvailableTestSolutionList); }
        }
        #endregion

        #region AvailableLabDeviceTestSolutionList

        /// <summary>
        /// Kept separate from AvailableTestSolutionList; the setter only stores the list and
        /// notifies, without touching IsEnableLabDeviceTestSolutions.
        /// </summary>
        ObservableCollection<NewTestSolution> _AvailableLabDeviceTestSolutionList;

        /// <summary>
        /// 可用的实验室设备测量组合方案
        /// </summary>
        public ObservableCollection<NewTestSolution> AvailableLabDeviceTestSolutionList
        {
            get { return _AvailableLabDeviceTestSolutionList; }
            set
            {
                SetPropertyValue(ref _AvailableLabDeviceTestSolutionList, value, () => AvailableLabDeviceTestSolutionList);
            }
        }

        #endregion

        /// <summary>
        /// 设置点界面是否已经可以正常操作，当存在标准器、测试方案为空，则不能操作
        /// </summary>
        bool _IsEnableLabDeviceTestSolutions;
        /// <summary>
        /// 设置点界面是否已经可以正常操作
        /// </summary>
        public bool IsEnableLabDeviceTestSolutions
        {
            // Stored as given; the setter does not check the reference or solution lists itself.
            get { return _IsEnableLabDeviceTestSolutions; }
            set { SetPropertyValue(ref _IsEnableLabDeviceTestSolutions, value, () => IsEnableLabDeviceTestSolutions); }
        }

        #region IsOpenAutoDivideSetPointMenu

        bool _IsOpenAutoDivideSetPointMenu;
        /// <summary>
        /// 获取或设置是否打开 自动划分菜单
        /// </summary>
        public bool IsOpenAutoDivideSetPointMenu
        {
            get { return _IsOpenAutoDivideSetPointMenu; }
            // Open/closed state of the auto-divide menu, with no side effects on set.
            set { SetPropertyValue(ref _IsOpenAutoDivideSetPointMenu, value, () => IsOpenAutoDivideSetPointMenu); }
        }
        #endregion

        #region IsShowSetDefaultSetPointButton

        bool _IsShowSetDefaultSetPointButton;
        /// <summary>
        /// 是否 设置默认按钮
        /// </summary>
        public bool IsShowSetDefaultSetPointButton
        {
            get { return _IsShowSetDefaultSetPointButton; }
            // Visibility flag for the set-default button; stored and notified only.
            set { SetPropertyValue( ref _IsShowSetDefaultSetPointButton, value, () => IsShowSetDefaultSetPointButton); }
        }
        #endregion

        #region IsDoubleRange

        bool _IsDoubleRange;

        public bool IsDoubleRange
        {
            // Derived in practice: the AutoDivideSetPointRange setter overwrites it each time the
            // range changes.
            get { return _IsDoubleRange; }
            set { SetPropertyValue(ref _IsDoubleRange, value, () => IsDoubleRange); }
        }
        #endregion

        #region AutoDivideSetPointRange
        TemperatureRange _AutoDivideSetPointRange;
        /// <summary>
        /// 自动划分设置点的范围
        /// </summary>
        public TemperatureRange AutoDivideSetPointRange
        {
            get { return _AutoDivideSetPointRange; }
            set
            {
                // IsDoubleRange is recomputed only when the range value actually changes, and a
                // null range gives false.
                if (SetPropertyValue(ref _AutoDivideSetPointRange, value, () => AutoDivideSetPointRange))
                {
                    IsDoubleRange = value != null && value.IsDoubleRange();
                }
            }
        }
        #endregion

        #region NumbersOfIndicatorSetPoint
        /// <summary>
        /// 指示设置点组数
        /// </summary>
        public int NumbersOfIndicatorSetPoint
        {
            get { return _NumbersOfIndicatorSetPoint; }
            set
            {
                // Number of indicator set-point groups, stored as given with no range check in the
                // setter.
                SetPropertyValue(ref _NumbersOfIndicatorSetPoint, value, () => NumbersOfIndicatorSetPoint);
            }
        }
        #endregion

        #region PostiveNumbersOfIndicatorSetPoint
        /// <summary>
        /// 升程
        /// </summary>
        public int PostiveNumbersOfIndicatorSetPoint
        {
            // Upward count, stored on its own; the setter does not reconcile it with
            // NumbersOfIndicatorSetPoint or the downward count.
            get { return _PostiveNumbersOfIndicatorSetPoint; }
            set { SetPropertyValue(ref _PostiveNumbersOfIndicatorSetPoint, value, () => PostiveNumbersOfIndicatorSetPoint); }
        }

        #endregion

        #region NegativeNumbersOfIndicatorSetPoint
        /// <summary>
        /// 降程
        /// </summary>
        public int NegativeNumbersOfIndicatorSetPoint
        {
            // Downward count, independent of the upward count, with no validation on set.
            get { return _NegativeNumbersOfIndicatorSetPoint; }
            set { SetPropertyValue(ref _NegativeNumbersOfIndicatorSetPoint, value, () => NegativeNumbersOfIndicatorSetPoint); }
        }
        #endregion
        #endregion

    }
}
