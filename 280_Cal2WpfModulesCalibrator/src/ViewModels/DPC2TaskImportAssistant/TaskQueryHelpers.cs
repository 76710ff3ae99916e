/*
 * Supports the task import screens with shared helper routines reached through one lazily created
 * instance. Instrument categories are turned into UUT and UUTType objects whose classification,
 * class number and localized name are filled in, and the checkbox choices of a search view model
 * are turned into a comma-joined category filter string. Folder trees of TreeViewNode are searched
 * recursively to find a node, to attach a scanned task to its folder, or to swap a child node so
 * that its checked state changes. GUIDs are reduced to uppercase, hyphen-free text, which is the
 * same form AddTaskToFolder uses when it matches a task's group ID against node IDs.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;
using Cal2.Core.Interfaces;
using Cal2.Device.Interfaces;
using Cal2.DomainModel;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Selbera.Comm.Devices.DPC2;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// 提供任务查询的相关方法
    /// </summary>
    public class TaskQueryHelpers : ViewModel
    {
        /// <summary>
        /// Guards creation of the single instance, so two threads reading Instance at the same time
        /// cannot each build one.
        /// </summary>
        private static readonly object _Lock = new object();

        /// <summary>
        /// Stays null until the first read of Instance. It is assigned only once, inside the getter
        /// under the lock, so every later read returns the same object.
        /// </summary>
        private static TaskQueryHelpers _Instance;

        public static TaskQueryHelpers Instance
        {
            get
            {
                // The null check and the assignment both happen inside the lock, so the check
                // cannot pass in two threads before either one stores its instance. The lock is
                // taken on every read, not only on the first.
                lock (_Lock)
                {
                    if (_Instance == null)
                    {
                        _Instance = new TaskQueryHelpers();
                    }
                }
                // Read outside the lock. This is consistent because the field is assigned only
                // once and never cleared.
                return _Instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to get an object of this class.
        /// </summary>
        private TaskQueryHelpers()
        {
        }

        /// <summary>
        /// 由根节点获取当前节点
        /// </summary>
        /// <param name="root"></param>
        /// <param name="findNode"></param>
        /// <param name="id"></param>
        public void GetNodeWithID(TreeViewNode root, ref TreeViewNode findNode, String id)
        {
            // Depth-first search that writes its hit into findNode instead of returning it; root
            // must not be null, because its ID is read first. A match stops the descent below the
            // matching node only. Loops at higher levels keep visiting siblings, so if several
            // nodes share an ID, the last one reached in pre-order wins. When nothing matches,
            // findNode keeps whatever the caller passed in, so start it at null to tell a miss
            // from a hit.
            if (root.ID == id)
            {
                findNode = root;
            }
            else if (root.Nodes != null && root.Nodes.Count > 0)
            {
                // A null or empty child list ends this branch, so a non-matching leaf leaves
                // findNode untouched.
                foreach (TreeViewNode child in root.Nodes)
                {
                    // findNode is passed by ref down the recursion, so a match at any depth
                    // reaches the original caller's variable.
                    GetNodeWithID(child, ref findNode, id);
                }
            }
        }

        /// <summary>
        /// 由设备类别获取UUT
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public UUT GetACalUUT(InstrumentCategory category)
        {
            // Builds a new UUT and fills in its classification and current type for the category.
            // Each branch follows the same order: set UUTClassID, load the classification object,
            // load the type, then overwrite the type's ClassID, Name and UUTTypeID. Setting
            // UUTTypeID after loading keeps it equal to the constant that was asked for. The Name
            // comes from the language resources, not from whatever the loaded type carried.
            UUT uut = new UUT();
            // The class numbers written below are fixed per classification: 100 for pressure, 430
            // for loop, 400 for temperature process, 200 for temperature and 420 for flow
            // instruments. A category without its own case falls to default.
            switch (category)
            {
                case InstrumentCategory.DialPressureGauge:
                    uut.UUTClassID = UUTClassificationConstant.PRESSURE_INSTRUMENTS;
                    uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                    uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIAL_PRESSURE_GAUGE);
                    uut.CurrentUUTType.ClassID = 100;
                    uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIALPRESSUREGAUGE");
                    uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.P_DIAL_PRESSURE_GAUGE;
                    break;
                case InstrumentCategory.DigitalPressureGauge:
                    uut.UUTClassID = UUTClassificationConstant.PRESSURE_INSTRUMENTS;
                    uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                    uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE);
                    uut.CurrentUUTType.ClassID = 100;
                    uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");
                    uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE;
                    break;
                // Pressure transmitters and pressure sensors are filled in by separate public
                // methods that apply the same steps, so those two setups can also be run on an
                // existing UUT.
                case InstrumentCategory.PressureTransmitter:
                    this.InitTransmitterDUTType(uut);
                    break;
                case InstrumentCategory.PressureSwitches:
                    uut.UUTClassID = UUTClassificationConstant.PRESSURE_INSTRUMENTS;
                    uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                    uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_SWITCHES);
                    uut.CurrentUUTType.ClassID = 100;
                    uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");
                    uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.P_SWITCHES;
                    break;
                case InstrumentCategory.IPConverter:
                    uut.UUTClassID = UUTClassificationConstant.PRESSURE_INSTRUMENTS;
                    uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                    uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_IPCONVERTERS);
                    uut.CurrentUUTType.ClassID = 100;
                    uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS");
                    uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.P_IPCONVERTERS;
                    break;
                case InstrumentCategory.PressureSensor:
                    this.InitPressureSensorDUTType(uut);
                    break;
                case InstrumentCategory.LoopIndicators:
                    uut.UUTClassID = UUTClassificationConstant.LOOP_INSTRUMENTS;
                    uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.LOOP_INSTRUMENTS);
                    uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_LOOP_INDICATOR);
                    uut.CurrentUUTType.ClassID = 430;
                    uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_LOOPINDICATORS");
                    uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.PRO_LOOP_INDICATOR;
                    break;
                case InstrumentCategory.SensorsTransmitters:
                    uut.UUTClassID = UUTClassificationConstant.LOOP_INSTRUMENTS;
                    uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.LOOP_INSTRUMENTS);
                    uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_LOOP_TRANSMITTER);
                    uut.CurrentUUTType.ClassID = 430;
                    uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_SENSORSTRANSMITTERS");
                    uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.PRO_LOOP_TRANSMITTER;
                    break;
                case InstrumentCategory.SignalIsolator:
                    uut.UUTClassID = UUTClassificationConstant.LOOP_INSTRUMENTS;
                    uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.LOOP_INSTRUMENTS);
                    uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_LOOP_SIGNAILSOLATOR);
                    uut.CurrentUUTType.ClassID = 430;
                    uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_SIGNALISOLATORCONVERTERS");
                    uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.PRO_LOOP_SIGNAILSOLATOR;
                    break;
                case InstrumentCategory.LimitSwitchesAlarms:
                    uut.UUTClassID = UUTClassificationConstant.LOOP_INSTRUMENTS;
                    uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.LOOP_INSTRUMENTS);
                    uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_LOOP_LIMITSWITCH);
                    uut.CurrentUUTType.ClassID = 430;
                    uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_LIMITSWITCHESALARMS");
                    uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.PRO_LOOP_LIMITSWITCH;
                    break;
                // IndicatorsRecorders, TransmittersT and SwitchesThermostats go to the temperature
                // process classification with PRO_ types. SwitchesThermostatsT, TransmittersTT and
                // IndicatorsRecordersWithSensor below go to the temperature classification with T_
                // types. Each matching pair uses one name key, so both members of a pair show the
                // same text.
                case InstrumentCategory.IndicatorsRecorders:
                    uut.UUTClassID = UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS;
                    uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS);
                    uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_DIGITAL_INDICATOR);
                    uut.CurrentUUTType.ClassID = 400;
                    uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INDICATORSRECORDERS");
                    uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.PRO_DIGITAL_INDICATOR;
                    break;
                case InstrumentCategory.TransmittersT:
                    uut.UUTClassID = UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS;
                    uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS);
                    uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TRANSMITTER);
                    uut.CurrentUUTType.ClassID = 400;
                    uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TRANSMITTERS");
                    uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.PRO_TRANSMITTER;
                    break;
                case InstrumentCategory.SwitchesThermostats:
                    uut.UUTClassID = UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS;
                    uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS);
                    uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TEMPERATURE_SWITCH);
                    uut.CurrentUUTType.ClassID = 400;
                    uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_SWITCHESTHERMOSTATS");
                    uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.PRO_TEMPERATURE_SWITCH;
                    break;
                case InstrumentCategory.SwitchesThermostatsT:
                    uut.UUTClassID = UUTClassificationConstant.TEMPERATURE_INSTRUMENTS;
                    uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
                    uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_SWITCHES);
                    uut.CurrentUUTType.ClassID = 200;
                    uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_SWITCHESTHERMOSTATS");
                    uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.T_SWITCHES;
                    break;
                case InstrumentCategory.TransmittersTT:
                    uut.UUTClassID = UUTClassificationConstant.TEMPERATURE_INSTRUMENTS;
                    uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
                    uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_TRANSMITTER);
                    uut.CurrentUUTType.ClassID = 200;
                    uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TRANSMITTERS");
                    uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.T_TRANSMITTER;
                    break;
                case InstrumentCategory.IndicatorsRecordersWithSensor:
                    uut.UUTClassID = UUTClassificationConstant.TEMPERATURE_INSTRUMENTS;
                    uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
                    uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_INDICATOR);
                    uut.CurrentUUTType.ClassID = 200;
                    uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INDICATORSRECORDERS");
                    uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.T_INDICATOR;
                    break;
                // The four flow categories differ only in the type constant and the name key; all
                // four use the flow classification and class number 420.
                case InstrumentCategory.DeltaPressureFlowmeters:
                    uut.UUTClassID = UUTClassificationConstant.FLOW_INSTRUMENTS;
                    uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.FLOW_INSTRUMENTS);
                    uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_FLOW_DELTAPRESS);
                    uut.CurrentUUTType.ClassID = 420;
                    uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DELTAPRESSUREFLOWMETERS");
                    uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.PRO_FLOW_DELTAPRESS;
                    break;
                case InstrumentCategory.InstantaneousFlowmeters:
                    uut.UUTClassID = UUTClassificationConstant.FLOW_INSTRUMENTS;
                    uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.FLOW_INSTRUMENTS);
                    uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_FLOW_INSTANTANEOUS);
                    uut.CurrentUUTType.ClassID = 420;
                    uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INSTANTANEOUSFLOWMETERS");
                    uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.PRO_FLOW_INSTANTANEOUS;
                    break;
                case InstrumentCategory.FlowVolumeTotalizers:
                    uut.UUTClassID = UUTClassificationConstant.FLOW_INSTRUMENTS;
                    uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.FLOW_INSTRUMENTS);
                    uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_FLOW_VOLUMETOTALIZER);
                    uut.CurrentUUTType.ClassID = 420;
                    uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_FLOWVOLUMETOTALIZERS");
                    uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.PRO_FLOW_VOLUMETOTALIZER;
                    break;
                case InstrumentCategory.TachometersVortexMeters:
                    uut.UUTClassID = UUTClassificationConstant.FLOW_INSTRUMENTS;
                    uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.FLOW_INSTRUMENTS);
                    uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_FLOW_TACHO);
                    uut.CurrentUUTType.ClassID = 420;
                    uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TACHOMETERSVORTEXMETERS");
                    uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.PRO_FLOW_TACHO;
                    break;
                default:
                    // Any other category leaves UUTClassID and the classification as the new UUT
                    // set them. It only marks the existing current type as unknown, with type ID
                    // 0. This branch needs the UUT constructor to leave CurrentUUTType non-null.
                    uut.CurrentUUTType.UUTTypeID = 0;
                    uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN");
                    break;
            }
            return uut;
        }

        /// <summary>
        /// 由设备类别获取UUTType
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public UUTType GetUUTType(InstrumentCategory category)
        {
            // Uses the same category-to-type mapping as GetACalUUT but returns the loaded type
            // unchanged: no ClassID or localized Name is written and no UUT is built.
            // TransmittersTT maps to T_TRANSMITTER while TransmittersT maps to PRO_TRANSMITTER,
            // matching the split used there.
            switch (category)
            {
                case InstrumentCategory.DialPressureGauge:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIAL_PRESSURE_GAUGE);
                case InstrumentCategory.DigitalPressureGauge:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE);
                case InstrumentCategory.PressureTransmitter:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.P_TRANSMITTER);
                case InstrumentCategory.PressureSwitches:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.P_SWITCHES);
                case InstrumentCategory.IPConverter:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.P_IPCONVERTERS);
                case InstrumentCategory.PressureSensor:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.P_SENSOR);
                case InstrumentCategory.LoopIndicators:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_LOOP_INDICATOR);
                case InstrumentCategory.SensorsTransmitters:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_LOOP_TRANSMITTER);
                case InstrumentCategory.SignalIsolator:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_LOOP_SIGNAILSOLATOR);
                case InstrumentCategory.LimitSwitchesAlarms:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_LOOP_LIMITSWITCH);
                case InstrumentCategory.IndicatorsRecorders:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_DIGITAL_INDICATOR);
                case InstrumentCategory.TransmittersT:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TRANSMITTER);
                case InstrumentCategory.SwitchesThermostats:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TEMPERATURE_SWITCH);
                case InstrumentCategory.SwitchesThermostatsT:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.T_SWITCHES);
                case InstrumentCategory.TransmittersTT:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.T_TRANSMITTER);
                case InstrumentCategory.IndicatorsRecordersWithSensor:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.T_INDICATOR);
                case InstrumentCategory.DeltaPressureFlowmeters:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_FLOW_DELTAPRESS);
                case InstrumentCategory.InstantaneousFlowmeters:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_FLOW_INSTANTANEOUS);
                case InstrumentCategory.FlowVolumeTotalizers:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_FLOW_VOLUMETOTALIZER);
                case InstrumentCategory.TachometersVortexMeters:
                    return UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_FLOW_TACHO);
            }
            // Any category not listed above yields null, so callers must check the result before
            // using it.
            return null;
        }

        /// <summary>
        /// 获取压力变送器
        /// </summary>
        /// <param name="uut"></param>
        public void InitTransmitterDUTType(UUT uut)
        {
            // Pressure transmitter setup, also used by GetACalUUT for
            // InstrumentCategory.PressureTransmitter. It overwrites the classification and type
            // already on the given UUT, which must not be null.
            uut.UUTClassID = UUTClassificationConstant.PRESSURE_INSTRUMENTS;
            uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_TRANSMITTER);
            uut.CurrentUUTType.ClassID = 100;
            uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");
            uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.P_TRANSMITTER;
        }

        /// <summary>
        /// 获取压力传感器
        /// </summary>
        /// <param name="uut"></param>
        public void InitPressureSensorDUTType(UUT uut)
        {
            // Pressure sensor setup, also used by GetACalUUT for
            // InstrumentCategory.PressureSensor. It follows the same steps as the transmitter
            // setup, with P_SENSOR and the sensor name key.
            uut.UUTClassID = UUTClassificationConstant.PRESSURE_INSTRUMENTS;
            uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_SENSOR);
            uut.CurrentUUTType.ClassID = 100;
            uut.CurrentUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESENSORS");
            uut.CurrentUUTType.UUTTypeID = UUTTypeConstant.P_SENSOR;
        }

        /// <summary>
        /// 目标的文件夹中新增目标任务
        /// </summary>
        /// <param name="rootNode"></param>
        /// <param name="task"></param>
        /// <param name="uutid"></param>
        public void AddTaskToFolder(TreeViewNode rootNode, ScanedTask task, int uutid)
        {
            // Finds the folder node whose ID equals the task's group ID and appends the task to
            // that node's task list, which is kept in DataContext. A null root ends the call
            // quietly.
            if (rootNode == null)
            {
                return;
            }
            // The group GUID is formatted with N (32 hex digits, no hyphens) and uppercased, so
            // node IDs must be stored in the same form to match; GetACalGUID produces it too. For
            // example, a group ID of 0f8fad5b-d9cb-469f-a165-70867728950e is compared as
            // 0F8FAD5BD9CB469FA16570867728950E.
            string currentNodeID = task.TaskHeader.GroupID.ToString("N").ToUpper();
            // The root itself is checked first, so calling with the target folder as root adds the
            // task without any descent.
            if (rootNode.ID == currentNodeID)
            {
                //判断DataContext中的列表是否为空，为空则实例化，不为空则直接添加
                if (rootNode.DataContext == null)
                {
                    // The list is created on the first task added to a folder. An
                    // ObservableCollection lets bound views see each task as it is added.
                    rootNode.DataContext = new ObservableCollection<ScanedTask>();
                }
                (rootNode.DataContext as ObservableCollection<ScanedTask>).Add(task);
            }
            else
            {
                // A node without children ends this branch without adding anything.
                if (rootNode.Nodes == null || rootNode.Nodes.Count == 0)
                {
                    return;
                }
                // Each child is tested directly before the search descends into it.
                foreach (TreeViewNode child in rootNode.Nodes)
                {
                    if (child.ID == currentNodeID)
                    {
                        //判断DataContext中的列表是否为空，为空则实例化，不为空则直接添加
                        if (child.DataContext == null)
                        {
                            child.DataContext = new ObservableCollection<ScanedTask>();
                        }
                        (child.DataContext as ObservableCollection<ScanedTask>).Add(task);
                        // Returning here ends this level's loop, so at most one direct child of
                        // this node receives the task from this call.
                        return;
                    }
                    else
                    {
                        // A non-matching child is searched recursively. The deeper call does not
                        // report whether it found the folder, so the loop goes on to the remaining
                        // siblings. If IDs repeat in separate subtrees, each matching folder
                        // reached receives the task.
                        this.AddTaskToFolder(child, task, uutid);
                    }
                }
            }
        }

        /// <summary>
        /// 按指定属性分组并刷新序号
        /// </summary>
        /// <param name="lcv"></param>
        /// <param name="groupingPropertyName"></param>
        /// <param name="converter"></param>
        public void RefreshData(ListCollectionView lcv, String groupingPropertyName, IValueConverter converter = null)
        {
            // Groups the view by the named property, optionally through a converter, and then
            // numbers the items 1, 2, 3 and so on in the order the view walks them. The current
            // position is cleared before the group description is added and moved to the first
            // item afterwards, so numbering starts at the first item of the grouped view.
            lcv.MoveCurrentToPosition(-1);
            lcv.GroupDescriptions.Add(new PropertyGroupDescription(groupingPropertyName, converter));
            // On an empty view this leaves CurrentItem null, so the loop below does not run and
            // nothing is numbered.
            lcv.MoveCurrentToFirst();
            // Pre-incremented below, so the first item gets 1; a view of three sequenced items
            // ends up numbered 1, 2 and 3.
            int thisNumber = 0;
            while (lcv.CurrentItem != null)
            {
                // An item that does not implement ISequencedObject ends the numbering. The loop
                // breaks at that item, so it and every later item keep their old numbers.
                ISequencedObject thisOrder = lcv.CurrentItem as ISequencedObject;
                if (thisOrder != null)
                {
                    thisOrder.SequenceNumber = ++thisNumber;
                    // MoveCurrentToNext returns false once the position moves past the last item,
                    // which ends the loop after the last item has been numbered.
                    if (!lcv.MoveCurrentToNext())
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 由查询界面设备类型选择情况获取查询条件使用的值
        /// </summary>
        /// <param name="searchVM"></param>
        /// <returns></returns>
        public string GetCategoryTypeValue(TaskKindSelectViewModel searchVM)
        {
            // Builds the filter string by appending a comma and the integer value of each selected
            // category, in the fixed order of the checks below rather than the order the user
            // ticked them. Each step puts a comma before the new value, so any non-empty result
            // starts with a comma. Selecting only the dial and digital gauges gives a comma, the
            // dial value, a comma and the digital value. With nothing selected, the result is the
            // empty string.
            string categoryTypeValue = String.Empty;
            if (searchVM.IsSelectedDial)
            {
                // The enum is cast to int, so the text carries numeric category values, not names;
                // changing the enum's numbers changes the filter text.
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.DialPressureGauge);
            }
            if (searchVM.IsSelectedDigital)
            {
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.DigitalPressureGauge);
            }
            if (searchVM.IsSelectedIPConverter)
            {
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.IPConverter);
            }
            if (searchVM.IsSelectedSwitch)
            {
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.PressureSwitches);
            }
            if (searchVM.IsSelectedTransmitter)
            {
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.PressureTransmitter);
            }
            if (searchVM.IsSelectedSensor)
            {
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.PressureSensor);
            }
            // The temperature options map to both the process categories and the T variants.
            // IsSelectedTemperatureTransmitters gives TransmittersT while
            // IsSelectedTTemperatureTransmitters gives TransmittersTT, and the two switch flags
            // split the same way.
            if (searchVM.IsSelectedTemperatureIndicator)
            {
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.IndicatorsRecorders);
            }
            if (searchVM.IsSelectedTemperatureTransmitters)
            {
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.TransmittersT);
            }
            if (searchVM.IsSelectedTTemperatureTransmitters)
            {
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.TransmittersTT);
            }
            if (searchVM.IsSelectedTemperatureSwitches)
            {
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.SwitchesThermostats);
            }
            if (searchVM.IsSelectedTTemperatureSwitches)
            {
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.SwitchesThermostatsT);
            }
            if (searchVM.IsSelectedTemperatureIndicatorWithSensor)
            {
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.IndicatorsRecordersWithSensor);
            }
            if (searchVM.IsSelectedLoopIndicators)
            {
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.LoopIndicators);
            }
            if (searchVM.IsSelectedSensorsTransmitters)
            {
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.SensorsTransmitters);
            }
            if (searchVM.IsSelectedSignalIsolator)
            {
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.SignalIsolator);
            }
            if (searchVM.IsSelectedLimitSwitchesAlarms)
            {
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.LimitSwitchesAlarms);
            }
            if (searchVM.IsSelectedDeltaPressureFlowmeters)
            {
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.DeltaPressureFlowmeters);
            }
            if (searchVM.IsSelectedInstantaneousFlowmeters)
            {
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.InstantaneousFlowmeters);
            }
            if (searchVM.IsSelectedFlowVolumeTotalizers)
            {
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.FlowVolumeTotalizers);
            }
            if (searchVM.IsSelectedTachometersVortexMeters)
            {
                categoryTypeValue = String.Format("{0},{1}", categoryTypeValue, (int)InstrumentCategory.TachometersVortexMeters);
            }
            // At most twenty values can appear, one for each selection flag checked above, and
            // none appears twice.
            return categoryTypeValue;
        }

        /// <summary>
        /// 处理文件夹上checkimg的显示
        /// </summary>
        /// <param name="AllFolderNodeList"></param>
        /// <param name="node"></param>
        /// <param name="id"></param>
        /// <param name="imgUrl"></param>
        public void SetFolderCheckImage(ObservableCollection<TreeViewNode> AllFolderNodeList, TreeViewNode node, String id, String imgUrl)
        {
            // Searches below node, not node itself, for a child with the given ID. It replaces
            // that child with a new node at the same position whose IsChecked reflects imgUrl. A
            // node without children ends the search at once.
            if (node.Nodes == null || node.Nodes.Count == 0)
            {
                return;
            }
            // The count is read once before the loop. This holds because the matching branch
            // returns right after its remove and insert, which leave the count unchanged.
            int i = node.Nodes.Count;

            for (int j = 0; j < i; j++)
            {
                if (node.Nodes[j].ID == id)
                {
                    // The parent of the match is expanded, so the changed child is visible.
                    node.IsExpanded = true;
                    String name = node.Nodes[j].Name;
                    String img = node.Nodes[j].Icon;
                    // The old node is kept so that its task list and children can be moved over
                    // after it leaves the collection.
                    TreeViewNode oldChildNode = node.Nodes[j];
                    // The child is not edited in place. It is removed and a new node is inserted
                    // at the same index. The new node keeps the old name, ID, icon, children and
                    // task list, but this code does not copy the old node's other properties.
                    node.Nodes.RemoveAt(j);
                    // Built with the old name and with the same parent node as the child it
                    // replaces.
                    TreeViewNode newChildNode = new TreeViewNode(name, null, node);
                    newChildNode.ID = id;
                    newChildNode.DataContext = oldChildNode.DataContext;
                    if (oldChildNode.Nodes != null)
                    {
                        // Each grandchild is given the new node as its parent before it is added,
                        // so ParentNode links point at the new node rather than at the removed
                        // one.
                        foreach (TreeViewNode grandChild in oldChildNode.Nodes)
                        {
                            grandChild.ParentNode = newChildNode;
                            newChildNode.Nodes.Add(grandChild);
                        }
                    }
                    // Level is set to the fixed value 99 on every replaced node, whatever depth
                    // the old node had.
                    newChildNode.Level = 99;
                    newChildNode.Icon = img;
                    // The checked state depends only on whether imgUrl is null or empty. Any
                    // non-empty string checks the node, and null or empty unchecks it. The text
                    // itself is not stored, and the icon stays the old one.
                    newChildNode.IsChecked = !String.IsNullOrEmpty(imgUrl);

                    // Inserted at the old index, so the order of siblings is unchanged.
                    node.Nodes.Insert(j, newChildNode);
                    // Raises a change notification named AllFolderNodeList on this shared helper
                    // instance, so its listeners refresh. The collection passed in is not
                    // replaced.
                    this.RaisePropertyChanged(() => AllFolderNodeList);
                    // Only the first matching child at this level is replaced.
                    return;
                }
                else
                {
                    // Descends into non-matching children. A match found deeper does not end the
                    // loop here, so later sibling subtrees are still searched for the same ID.
                    SetFolderCheckImage(AllFolderNodeList, node.Nodes[j], id, imgUrl);
                }
            }

        }

        /// <summary>
        /// 将GUID处理成A1规范要求的格式，即去掉“-”号，并进行大写处理
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public string GetACalGUID(Guid guid)
        {
            // Guid.ToString() gives the hyphenated lowercase form, which the string overload turns
            // into 32 uppercase hex digits. For example, 0f8fad5b-d9cb-469f-a165-70867728950e
            // becomes 0F8FAD5BD9CB469FA16570867728950E, the same text that ToString("N").ToUpper()
            // gives in AddTaskToFolder.
            return this.GetACalGUID(guid.ToString());
        }

        /// <summary>
        /// 将GUID处理成A1规范要求的格式，即去掉“-”号，并进行大写处理
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public string GetACalGUID(string guid)
        {
            // Null or empty input returns the empty string instead of throwing.
            if (String.IsNullOrEmpty(guid))
            {
                return String.Empty;
            }
            // The text is not checked as a GUID: any string loses all hyphens and is uppercased.
            // ToUpper without arguments uses the current culture.
            return guid.Replace("-", "").ToUpper();
        }
    }
}
