using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Core.Services;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Messages;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Device.Interfaces.Pressure;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels.Electrical;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// 启动校准帮助类
    /// </summary>
    public class TestProgramHelper : ViewModel
    {
        public string ParentViewKey { get; set; }

        /// <summary>
        /// Starts from a UUT type with no UUT objects: it loads that type's default profile and
        /// wraps it in a new configuration whose call entry is UUTType.
        /// </summary>
        public bool StartCalibration(UUTType uutType)
        {
            // 获取对应的默认配置文件
            UUTConfiguration uutConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uutType);
            // No default profile for the type ends the start quietly, with no message shown.
            if(uutConfiguration == null) return false; // 未获取到对应的配置文件

            TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
            testProgramConfiguration.UUTType = uutType;
            testProgramConfiguration.Configuration = uutConfiguration;
            // An empty collection rather than null: both accuracy loops in the configuration
            // overload first test for Count > 0, so with no UUT objects they compare nothing and
            // cannot block the start.
            testProgramConfiguration.UUTObjects = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo>();
            testProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.UUTType;

            // License, type support, test solution choice and showing the view all happen in the
            // configuration overload.
            return StartCalibration(testProgramConfiguration);
        }

        /// <summary>
        /// 为工控机自动化启动校准
        /// </summary>
        public bool StartCalibration(System.Collections.ObjectModel.ObservableCollection<CalibrationData> calDataList)
        {
            // Tip: 仅有数据的情况下，可以进行工控机上的复校；仅有设备信息、数据信息，可以进行校准和复校
            if (calDataList == null || calDataList.Count == 0) return false;

            // 获取测试类别的大类类别
            long classID = calDataList[0].UUTClassID;
            // Both the support check and the class routing use only the first element. A list
            // whose later items belong to other types or classes is still routed by its first
            // item.
            if (!IsSupportCalibration((int)calDataList[0].UUTTypeID)) return false;
            // Collects the distinct configuration IDs of the converted records, so that a batch
            // spanning more than one configuration can be refused below.
            List<string> _uutConfigIDList = new List<string>();

            // Class ID 700 takes the same path as PRESSURE_INSTRUMENTS here and in every other
            // entry point. In the license check further down, class 700 maps to the
            // PressureTransmitterIntelligentSensor module.
            if (classID == UUTClassificationConstant.PRESSURE_INSTRUMENTS || classID == 700)
            {// 对于气压表和压力开关
                // 获取校准数据
                var calibrationRecords = new System.Collections.ObjectModel.ObservableCollection<CalibrationRecord>();

                // Each CalibrationData is converted through CalibrationDataDAO. Null results are
                // dropped without a message, so a list in which every conversion fails reaches the
                // Count == 0 test below and returns false.
                foreach (CalibrationData calData in calDataList)
                {
                    CalibrationRecord calRecord = CalibrationDataDAO.CreateCalibrationRecord(calData);
                    if (calRecord != null)
                    {
                        calibrationRecords.Add(calRecord);
                        // Records with no configuration are kept, but they add no ID. Worked
                        // example: configuration IDs A, A, B give the list [A, B], whose Count of
                        // 2 leads to the message and false.
                        if (calRecord.UUTConfiguration != null && !_uutConfigIDList.Contains(calRecord.UUTConfiguration.ID))
                        {
                            _uutConfigIDList.Add(calRecord.UUTConfiguration.ID);
                        }
                    }
                }

                //对于每一个源数据，都需要有UUTConfiguration
                if (_uutConfigIDList.Count > 1)
                {
                    // The message is looked up by resource keys. Nothing is started, and the
                    // records built so far are discarded.
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTCENTER_ERRORPROMPT_TESTDATAUUTCONFIGURATIONREPEAT");
                    return false;
                }
                // Configuration, type, profile, environment and devices below are all read from
                // record 0. If only later records carry a configuration, the start fails here.
                if (calibrationRecords.Count == 0 || calibrationRecords[0].UUTConfiguration == null) return false;
                // The profile comes from AsLeftData when present, otherwise from AsFoundData. If
                // neither exists it stays null, the environment copy is skipped, and a null
                // Profile is handed on.
                CalibrationProfileBase calProfile = null;
                if (calibrationRecords.Count > 0 && calibrationRecords[0].AsLeftData != null)
                {
                    calProfile = calibrationRecords[0].AsLeftData.Profile;
                }
                else if (calibrationRecords.Count > 0 && calibrationRecords[0].AsFoundData != null)
                {
                    calProfile = calibrationRecords[0].AsFoundData.Profile;
                }

                // Writes the first record's date, verifier, place and environment fields onto the
                // profile instance chosen above. That same instance is then placed in the
                // configuration's Profile.
                if (calibrationRecords.Count > 0 && calibrationRecords[0].CalibrationInfo != null && calProfile != null)
                {
                    calProfile.CalibrationDate = calibrationRecords[0].CalibrationInfo.CalibrationDate;
                    calProfile.Verifier = calibrationRecords[0].CalibrationInfo.Verifier;
                    // CalPlace is assigned only when LabInfo exists; otherwise the profile keeps
                    // whatever CalPlace it already had.
                    if (calibrationRecords[0].CalibrationInfo.LabInfo != null) calProfile.CalPlace = calibrationRecords[0].CalibrationInfo.LabInfo.CalPlace;

                    calProfile.Temperature = calibrationRecords[0].CalibrationInfo.Temperature;
                    calProfile.TemperatureUnit = calibrationRecords[0].CalibrationInfo.TemperatureUnit;
                    calProfile.Humidity = calibrationRecords[0].CalibrationInfo.Humidity;
                    calProfile.AtmosphereValue = calibrationRecords[0].CalibrationInfo.Atmosphere;
                    calProfile.AtmosphereUnit = calibrationRecords[0].CalibrationInfo.AtmosphereUnit;
                    calProfile.EnvitonmentTemperatureRange = calibrationRecords[0].CalibrationInfo.EnvitonmentTemperatureRange;
                    calProfile.EnvitonmentHumidityRange = calibrationRecords[0].CalibrationInfo.EnvitonmentHumidityRange;
                    calProfile.EnvitonmentAtmosphereRange = calibrationRecords[0].CalibrationInfo.EnvitonmentAtmosphereRange;
                    calProfile.IsEnvironmentRange = calibrationRecords[0].CalibrationInfo.IsEnvironmentRange;
                }

                // 获取testProgramConfiguration
                UUTType uutType = UUTTypeHelper.GetUUTType(calibrationRecords[0].UUTConfiguration.UUTTypeID);
                // The type is resolved from the record configuration's UUTTypeID, and the
                // configuration is fetched again by its ID through UUTProfileDAO before it is
                // placed in the new configuration.
                UUTConfiguration uutConfiguration = UUTProfileDAO.GetUUTProfile(calibrationRecords[0].UUTConfiguration.ID);

                TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
                testProgramConfiguration.Configuration = uutConfiguration;
                testProgramConfiguration.UUTType = uutType;
                testProgramConfiguration.CalibrationRecords = calibrationRecords;
                testProgramConfiguration.Profile = calProfile;
                // An empty reference list is the starting value. It is replaced only when the
                // first record lists calibration devices.
                testProgramConfiguration.UsingReferences = new System.Collections.ObjectModel.ObservableCollection<ConfigurableDevice>();
                // 如果有设备信息，获取设备信息（仅适用于有数据无设备的前提）
                if (calibrationRecords.Count > 0 && calibrationRecords[0].CalibrationInfo != null
                    && calibrationRecords[0].CalibrationInfo.CalibrationDeviceList != null
                    && calibrationRecords[0].CalibrationInfo.CalibrationDeviceList.Count > 0)
                {
                    // Device IDs are gathered in list order from the first record only, and loaded
                    // as configurable devices. IsUsingSpecifiedReference is then set to true.
                    List<string> DeviceIDs=new List<string>();
                    for (int i = 0; i < calibrationRecords[0].CalibrationInfo.CalibrationDeviceList.Count; i++)
                    {
                        DeviceIDs.Add(calibrationRecords[0].CalibrationInfo.CalibrationDeviceList[i].DeviceID);
                    }
                    // If the DAO returns an empty list, the configuration overload no longer sees
                    // data-center references and loads the solution's references instead.
                    testProgramConfiguration.UsingReferences = LabDeviceDAO.GetConfigurableDevices(DeviceIDs);
                    testProgramConfiguration.IsUsingSpecifiedReference = true;
                }

                // The configuration overload reads the DataCenter entry together with a non-empty
                // UsingReferences to keep these record-bound devices rather than the solution's
                // references.
                testProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;

                // Records are set, so if the solution dialog opens later, the configuration read
                // here is kept and the profile chosen in the dialog is not used.
                return StartCalibration(testProgramConfiguration);
            }
            else if (classID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS)
            {// 温度
                // 检查是否不支持校准器
                if (calDataList.FirstOrDefault().DataSource == 20)
                {
                    // A first item whose DataSource is 20 gets the not-supported warning, and no
                    // task is looked up.
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NOTSUPPORT_CALIBRATOR_STARTCAL"));
                    return false;
                }

                // 查找校准任务，并通知温度校准任务管理界面，启动校准
                TemperatureCalTask task = CalibrationTaskDataDAO.GetTaskByID(calDataList.FirstOrDefault().CalTaskID, false, true);
                // The task is looked up by the first item's CalTaskID, with the flags false and
                // true. A missing task shows a warning and returns false.
                if (task == null)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TASK_NOT_FIND"));
                    return false;
                }
                // Only the task ID goes into the message, under the key
                // TEMPERATURE_START_CALTASK_MESSAGE. The method returns true as soon as it is
                // sent, so true here does not report on the calibration itself.
                SendMessage<StartTemperatureCalTaskMessage>("TEMPERATURE_START_CALTASK_MESSAGE", new StartTemperatureCalTaskMessage(task.TaskID));
                return true;
            }
            else if (UUTClassificationConstant.IsProcessInstrument((int)classID))
            {// 流量计，流量计校准器，频率计，天平，承重机等

                // 获取校准数据
                var calibrationRecords = new System.Collections.ObjectModel.ObservableCollection<CalibrationRecord>();

                // The process-instrument path repeats the pressure path step for step, with
                // CallEntry DataCenter. The two differ only in the class test, so a change to one
                // usually has to be made in both.
                foreach (CalibrationData calData in calDataList)
                {
                    CalibrationRecord calRecord = CalibrationDataDAO.CreateCalibrationRecord(calData);
                    if (calRecord != null)
                    {
                        calibrationRecords.Add(calRecord);
                        if (calRecord.UUTConfiguration != null && !_uutConfigIDList.Contains(calRecord.UUTConfiguration.ID))
                        {
                            _uutConfigIDList.Add(calRecord.UUTConfiguration.ID);
                        }
                    }
                }

                //对于每一个源数据，都需要有UUTConfiguration
                if (_uutConfigIDList.Count > 1)
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTCENTER_ERRORPROMPT_TESTDATAUUTCONFIGURATIONREPEAT");
                    return false;
                }
                // As in the pressure path, record 0 must carry a configuration. It supplies the
                // type, the configuration and the environment values.
                if (calibrationRecords.Count == 0 || calibrationRecords[0].UUTConfiguration == null) return false;
                CalibrationProfileBase calProfile = null;
                if (calibrationRecords.Count > 0 && calibrationRecords[0].AsLeftData != null)
                {
                    calProfile = calibrationRecords[0].AsLeftData.Profile;
                }
                else if (calibrationRecords.Count > 0 && calibrationRecords[0].AsFoundData != null)
                {
                    calProfile = calibrationRecords[0].AsFoundData.Profile;
                }
                // Environment and sign-off values come from the first record's CalibrationInfo
                // only when a profile was found.
                if (calibrationRecords.Count > 0 && calibrationRecords[0].CalibrationInfo != null && calProfile != null)
                {
                    calProfile.CalibrationDate = calibrationRecords[0].CalibrationInfo.CalibrationDate;
                    calProfile.Verifier = calibrationRecords[0].CalibrationInfo.Verifier;
                    if (calibrationRecords[0].CalibrationInfo.LabInfo != null) calProfile.CalPlace = calibrationRecords[0].CalibrationInfo.LabInfo.CalPlace;

                    calProfile.Temperature = calibrationRecords[0].CalibrationInfo.Temperature;
                    calProfile.TemperatureUnit = calibrationRecords[0].CalibrationInfo.TemperatureUnit;
                    calProfile.Humidity = calibrationRecords[0].CalibrationInfo.Humidity;
                    calProfile.AtmosphereValue = calibrationRecords[0].CalibrationInfo.Atmosphere;
                    calProfile.AtmosphereUnit = calibrationRecords[0].CalibrationInfo.AtmosphereUnit;
                    calProfile.EnvitonmentTemperatureRange = calibrationRecords[0].CalibrationInfo.EnvitonmentTemperatureRange;
                    calProfile.EnvitonmentHumidityRange = calibrationRecords[0].CalibrationInfo.EnvitonmentHumidityRange;
                    calProfile.EnvitonmentAtmosphereRange = calibrationRecords[0].CalibrationInfo.EnvitonmentAtmosphereRange;
                    calProfile.IsEnvironmentRange = calibrationRecords[0].CalibrationInfo.IsEnvironmentRange;
                }

                // 获取testProgramConfiguration
                UUTType uutType = UUTTypeHelper.GetUUTType(calibrationRecords[0].UUTConfiguration.UUTTypeID);
                UUTConfiguration uutConfiguration = UUTProfileDAO.GetUUTProfile(calibrationRecords[0].UUTConfiguration.ID);

                TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
                testProgramConfiguration.Configuration = uutConfiguration;
                testProgramConfiguration.UUTType = uutType;
                testProgramConfiguration.CalibrationRecords = calibrationRecords;
                testProgramConfiguration.Profile = calProfile;
                testProgramConfiguration.UsingReferences = new System.Collections.ObjectModel.ObservableCollection<ConfigurableDevice>();
                // 如果有设备信息，获取设备信息（仅适用于有数据无设备的前提）
                if (calibrationRecords.Count > 0 && calibrationRecords[0].CalibrationInfo != null
                    && calibrationRecords[0].CalibrationInfo.CalibrationDeviceList != null
                    && calibrationRecords[0].CalibrationInfo.CalibrationDeviceList.Count > 0)
                {
                    List<string> DeviceIDs = new List<string>();
                    for (int i = 0; i < calibrationRecords[0].CalibrationInfo.CalibrationDeviceList.Count; i++)
                    {
                        DeviceIDs.Add(calibrationRecords[0].CalibrationInfo.CalibrationDeviceList[i].DeviceID);
                    }
                    // The reference devices come from the first record's device list, just as in
                    // the pressure path.
                    testProgramConfiguration.UsingReferences = LabDeviceDAO.GetConfigurableDevices(DeviceIDs);
                    testProgramConfiguration.IsUsingSpecifiedReference = true;
                }

                // DataCenter makes the configuration overload keep the references loaded above
                // when that list is not empty.
                testProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;

                return StartCalibration(testProgramConfiguration);
            }
            else if (classID == UUTClassificationConstant.TEMP_FEILD_TEST)
            {// 便携式参考仪表
                // 检查是否不支持校准器
                if (calDataList.FirstOrDefault().DataSource == 20)
                {
                    // The same DataSource 20 refusal used in the temperature path, checked on the
                    // first item.
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NOTSUPPORT_CALIBRATOR_STARTCAL"));
                    return false;
                }

                // 查找校准任务，并通知温度校准任务管理界面，启动校准
                TempFieldCalTask task = CalibrationTaskDataDAO.GetTempFieldCalTaskByID(calDataList.FirstOrDefault().CalTaskID);
                if (task == null)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TASK_NOT_FINDTEMPFIELD"));
                    return false;
                }
                // Sends only the task ID under the key TEMPFIELD_START_CALTASK_MESSAGE, and
                // returns true once it is sent.
                SendMessage<StartTempFieldTaskMessage>("TEMPFIELD_START_CALTASK_MESSAGE", new StartTempFieldTaskMessage(task.TaskID));
                return true;
            }
            else if (classID == UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS)
            {// 温湿度计
                // 检查是否不支持校准器
                if (calDataList.FirstOrDefault().DataSource == 20)
                {
                    // The same DataSource 20 refusal, again checked on the first item only.
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NOTSUPPORT_CALIBRATOR_STARTCAL"));
                    return false;
                }
                // 查找校准任务，并通知温度校准任务管理界面，启动校准
                ThermohygrometerCalTask task = CalibrationTaskDataDAO.GetThermohygrometerCalTaskByID(calDataList.FirstOrDefault().CalTaskID);
                if (task == null)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TASK_NOT_FIND"));
                    return false;
                }
                // Sends the task ID under the key THERMOHYGROMETER_START_CALTASK_MESSAGE, and
                // returns true after sending.
                SendMessage<StartThermohygrometerCalTaskMessage>("THERMOHYGROMETER_START_CALTASK_MESSAGE", new StartThermohygrometerCalTaskMessage(task.TaskID));
                return true;
            }
            else
            {
                // Any other class returns false without a message.
                return false;
            }
        }

        /// <summary>
        /// 启动校准的接口
        /// </summary>
        /// <param name="uutList">Drag特制的受测件信息集合，强制需要提供测试类型TestType</param>
        public bool StartCalibration(System.Collections.ObjectModel.ObservableCollection<UUT> uutList)
        {
            // A null or empty list returns false before anything is built.
            if (uutList == null || uutList.Count == 0) return false;

            // 获取uutInfoList
            var uutInfoList = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo>();
            foreach (UUT uut in uutList)
            {
                // Each UUT becomes a UUTBaseInfo through CreateInstance, in list order. Element 0
                // of this list decides the route below.
                uutInfoList.Add(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo.CreateInstance(uut));
            }

            // All items must share exactly one UUTTypeID. Mixed types get the warning and return
            // false.
            if (!IsSameUUTType(uutInfoList))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTPRESSURETYPEERROR"));
                return false;
            }

            // The type check runs on the first item. Because the types were just proven equal,
            // that item stands for the whole list.
            if (!IsSupportCalibration(uutInfoList[0].UUTType.UUTTypeID)) return false; // 未启用对应测试类别

            // Pressure-class and class 700 items go through the default profile for their type,
            // with call entry UUT.
            if (uutInfoList[0].UUTType.ClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS || uutInfoList[0].UUTType.ClassID == 700)
            {// 气压表和压力开关
                // 构造校准配置参数
                // 获取UUTConfiguration
                UUTConfiguration uutConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uutInfoList[0].UUTType);
                // No default profile for the type ends the start without a message.
                if (uutConfiguration == null) return false; // 未获取到对应的配置文件

                TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
                testProgramConfiguration.UUTType = uutInfoList[0].UUTType;
                testProgramConfiguration.Configuration = uutConfiguration;
                testProgramConfiguration.UUTObjects = uutInfoList;
                testProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.UUT;

                // The UUT objects are set here, so the accuracy checks in the configuration
                // overload run on pressure gauge items.
                return StartCalibration(testProgramConfiguration);
            }
            else if (uutInfoList[0].UUTType.ClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS)
            {// 温度校准
                // 通知校准任务管理器，创建校准任务并启动校准
                SendMessage<TemperatureNewTaskMessage>("TEMPERATURE_NEW_TASK_MESSAGE", new TemperatureNewTaskMessage(uutInfoList));
                // The whole list goes into the temperature new-task message. The method returns
                // true once it is sent.
                return true;
            }
            else if (UUTClassificationConstant.IsProcessInstrument(uutInfoList[0].UUTType.ClassID))
            {// 流量计，流量计校准器，频率计，天平，承重机等
                // 构造校准配置参数
                // 获取UUTConfiguration
                UUTConfiguration uutConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uutInfoList[0].UUTType);
                // The process path needs a default profile too; without one it returns false.
                if (uutConfiguration == null) return false; // 未获取到对应的配置文件

                TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
                testProgramConfiguration.UUTType = uutInfoList[0].UUTType;
                testProgramConfiguration.Configuration = uutConfiguration;
                testProgramConfiguration.UUTObjects = uutInfoList;
                testProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.UUT;

                // Same configuration shape as the pressure path, with call entry UUT.
                return StartCalibration(testProgramConfiguration);
            }
            else if (uutInfoList[0].UUTType.ClassID == UUTClassificationConstant.TEMP_FEILD_TEST)
            {// 便携式温度校准器
                // 通知温度便携式校准任务管理器
                SendMessage<TempFieldTaskMessage>("TEMPFIELD_NEW_TASK_MESSAGE", new TempFieldTaskMessage(uutInfoList.FirstOrDefault()));
                // The temperature-field message carries only the first info. Any further items in
                // the list are not passed on.
                return true;
            }
            else if (uutInfoList[0].UUTType.ClassID == UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS)
            {//温湿度计
                // 通知校准任务管理器，创建校准任务并启动校准
                SendMessage<ThermohygrometerTaskMessage>("THERMOHYGROMETER_NEW_TASK_MESSAGE", new ThermohygrometerTaskMessage(uutInfoList));
                // The thermohygrometer message carries the whole list, and the method returns true
                // after sending.
                return true;
            }
            else
            {
                // Unknown classes return false without a message.
                return false;
            }
        }

        /// <summary>
        /// 启动校准的接口,任务处理未封装，仅用于通过测试管理中的校准任务进入校准的情况调用
        /// </summary>
        public bool StartCalibration(System.Collections.ObjectModel.ObservableCollection<MyUUTTestQueueView> testQueues)
        {
            // 获取uutInfoList
            var uutInfoList = UUTDAO.GetUUTInfoList(testQueues);
            // Customer names and addresses are filled in from the customer table before the type
            // check, so every path below sees them.
            SetCustomer(uutInfoList);

            // There is no empty check before this. An empty list yields zero distinct types, so
            // IsSameUUTType returns false and the mixed-type warning is shown.
            if (!IsSameUUTType(uutInfoList))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTPRESSURETYPEERROR"));
                return false;
            }

            // The first item decides type support and the route, just as in the UUT list overload.
            if (!IsSupportCalibration(uutInfoList[0].UUTType.UUTTypeID)) return false; // 未启用对应测试类别

            if (uutInfoList[0].UUTType.ClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS || uutInfoList[0].UUTType.ClassID == 700)
            {
                // 获取UUTConfiguration
                UUTConfiguration uutConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uutInfoList[0].UUTType);
                // No default profile for the type returns false.
                if (uutConfiguration == null) return false; // 未获取到对应的配置文件

                TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
                testProgramConfiguration.UUTType = uutInfoList[0].UUTType;
                testProgramConfiguration.Configuration = uutConfiguration;
                testProgramConfiguration.UUTObjects = uutInfoList;
                // MyUUTTestQueue marks the source. Unlike DataCenter, it always sends the
                // configuration overload down the path that loads the solution's references.
                testProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.MyUUTTestQueue;

                return StartCalibration(testProgramConfiguration);
            }
            else if (uutInfoList[0].UUTType.ClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS)
            {//温度校准
                // 通知校准任务管理器，创建校准任务并启动校准
                SendMessage<TemperatureNewTaskMessage>("TEMPERATURE_NEW_TASK_MESSAGE", new TemperatureNewTaskMessage(uutInfoList));
                // The temperature path forwards the full list as a new-task message, and the
                // method returns true.
                return true;
            }
            else if (UUTClassificationConstant.IsProcessInstrument(uutInfoList[0].UUTType.ClassID))
            {// 流量计，流量计校准器，频率计，天平，承重机等
                // 获取UUTConfiguration
                UUTConfiguration uutConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uutInfoList[0].UUTType);
                // The process path also needs the type's default profile.
                if (uutConfiguration == null) return false; // 未获取到对应的配置文件

                TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
                testProgramConfiguration.UUTType = uutInfoList[0].UUTType;
                testProgramConfiguration.Configuration = uutConfiguration;
                testProgramConfiguration.UUTObjects = uutInfoList;
                testProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.MyUUTTestQueue;

                // The configuration carries the queue-derived infos, so pressure gauge accuracy
                // checks run on them.
                return StartCalibration(testProgramConfiguration);
            }
            else if (uutInfoList[0].UUTType.ClassID == UUTClassificationConstant.TEMP_FEILD_TEST)
            {//便携式温度校准器
                // 通知温度便携式校准任务管理器
                SendMessage<TempFieldTaskMessage>("TEMPFIELD_NEW_TASK_MESSAGE", new TempFieldTaskMessage(uutInfoList.FirstOrDefault()));
                // Only the first info reaches the temperature-field message.
                return true;
            }
            else if (uutInfoList[0].UUTType.ClassID == UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS)
            {//温湿度计
                // 通知校准任务管理器，创建校准任务并启动校准
                SendMessage<ThermohygrometerTaskMessage>("THERMOHYGROMETER_NEW_TASK_MESSAGE", new ThermohygrometerTaskMessage(uutInfoList));
                // The full list goes into the thermohygrometer new-task message.
                return true;
            }
            else
            {
                // Other classes return false quietly.
                return false;
            }
        }

        /// <summary>
        /// For each info whose UUT has a NewCustomerID, finds the first customer with the same
        /// NewCustomerID. It then copies that customer's name, object and address onto both the UUT
        /// and the info.
        /// </summary>
        private void SetCustomer(IList<Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo> uutInfoList)
        {
            foreach (var info in uutInfoList)
            {
                try
                {
                    // The customer list is fetched inside the try for each element. An exception
                    // while fetching or matching for one element is handled, and the loop goes on
                    // with the next.
                    var customerlist = Cal2.DataAccess.DataClass.CustomerDAO.GetData().ToList();
                    // Infos with a null or empty NewCustomerID keep their existing customer
                    // fields.
                    if (!string.IsNullOrEmpty(info.UUT.NewCustomerID))
                    {
                        for (int i = 0; i < customerlist.Count; i++)
                        {
                            // Compares with string Equals, which is ordinal and case-sensitive.
                            // The break means the first matching customer wins when IDs repeat.
                            if (info.UUT.NewCustomerID.Equals(customerlist[i].NewCustomerID))
                            {
                                info.UUT.CustomerText = customerlist[i].Name;
                                info.UUT.Customer = customerlist[i];
                                info.NewCustomerID = customerlist[i].NewCustomerID;
                                info.Customer = customerlist[i].Name;
                                info.CustomerAddress = customerlist[i].Address;
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is passed to ExceptionHelper and not rethrown, so the start
                    // continues even when customer details could not be filled in.
                    ExceptionHelper.HandleException(ex);
                }
            }
        }

        /// <summary>
        /// 启动校准的接口
        /// </summary>
        /// <param name="scheduleDetailDataViewList">任务计划明细</param>
        public bool StartCalibration(System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.UUTScheduleDetailDataView> scheduleDetailDataViewList)
        {
            // 获取uutInfoList
            var uutInfoList = Cal2.DataAccess.DataClass.UUTDAO.GetUUTInfoList(scheduleDetailDataViewList);

            // This overload does not call SetCustomer. The infos keep whatever customer data the
            // DAO supplied.
            if (!IsSameUUTType(uutInfoList))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTPRESSURETYPEERROR"));
                return false;
            }

            // Type support is checked on the first item, as in the other overloads.
            if (!IsSupportCalibration(uutInfoList[0].UUTType.UUTTypeID)) return false; // 未启用对应测试类别

            // Pressure-class and class 700 items get the default profile with call entry
            // UUTSchedule.
            if (uutInfoList[0].UUTType.ClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS || uutInfoList[0].UUTType.ClassID == 700)
            {
                // 获取UUTConfiguration
                UUTConfiguration uutConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uutInfoList[0].UUTType);
                if (uutConfiguration == null) return false; // 未获取到对应的配置文件

                TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
                testProgramConfiguration.UUTType = uutInfoList[0].UUTType;
                testProgramConfiguration.Configuration = uutConfiguration;
                testProgramConfiguration.UUTObjects = uutInfoList;
                // UUTSchedule marks the schedule as the source for the configuration overload.
                testProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.UUTSchedule;

                return StartCalibration(testProgramConfiguration);
            }
            else if (uutInfoList[0].UUTType.ClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS)
            {//温度校准
                // 通知校准任务管理器，创建校准任务并启动校准
                SendMessage<TemperatureNewTaskMessage>("TEMPERATURE_NEW_TASK_MESSAGE", new TemperatureNewTaskMessage(uutInfoList));
                // The temperature path forwards all infos as a new-task message.
                return true;
            }
            else if (uutInfoList[0].UUTType.ClassID == UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS)
            {//温湿度计
                // 通知校准任务管理器，创建校准任务并启动校准
                SendMessage<ThermohygrometerTaskMessage>("THERMOHYGROMETER_NEW_TASK_MESSAGE", new ThermohygrometerTaskMessage(uutInfoList));
                // Here the thermohygrometer test comes before the process-instrument test, unlike
                // in the other entry points. Within each overload, the first matching test decides
                // the route.
                return true;
            }
            else if (UUTClassificationConstant.IsProcessInstrument(uutInfoList[0].UUTType.ClassID))
            {// 流量计，流量计校准器，频率计，天平，承重机等
                // 获取UUTConfiguration
                UUTConfiguration uutConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uutInfoList[0].UUTType);
                // The process path needs the type's default profile and returns false without it.
                if (uutConfiguration == null) return false; // 未获取到对应的配置文件

                TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
                testProgramConfiguration.UUTType = uutInfoList[0].UUTType;
                testProgramConfiguration.Configuration = uutConfiguration;
                testProgramConfiguration.UUTObjects = uutInfoList;
                testProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.UUTSchedule;

                // Same configuration shape as the pressure path, with call entry UUTSchedule.
                return StartCalibration(testProgramConfiguration);
            }
            else if (uutInfoList[0].UUTType.ClassID == UUTClassificationConstant.TEMP_FEILD_TEST)
            {//便携式温度校准器
                // 通知温度便携式校准任务管理器
                SendMessage<TempFieldTaskMessage>("TEMPFIELD_NEW_TASK_MESSAGE", new TempFieldTaskMessage(uutInfoList.FirstOrDefault()));
                // Only the first info is passed to the temperature-field message.
                return true;
            }
            else
            {
                // Unmatched classes return false.
                return false;
            }
        }

        /// <summary>
        /// 启动校准的接口，未封装校准任务的更新
        /// </summary>
        public bool StartCalibration(TestProgramConfiguration tpConfig)
        {
            // Every check below dereferences tpConfig.UUTType, so callers must set it. A null
            // configuration returns false.
            if (tpConfig == null) return false;
            // The module license is checked against the type ID and the software version before
            // anything else. Failure returns false, and this method shows no message for it.
            if (!LicenseVerifyHelper.VerifyModule(tpConfig.UUTType.UUTTypeID, ACalProductInfo.SoftwareVersion)) return false;

            // Repeated here because this overload is public and can be called directly, without
            // one of the entry points above.
            if (!IsSupportCalibration(tpConfig.UUTType.UUTTypeID)) return false; // 未启用对应测试类别

            // Demo builds show a trial notice on the dispatcher and then carry on with the start.
            if (ACalProductInfo.IsSalesDemoVersion)
            {
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_SOFTREGISTER_TRIALMESSAGE");
                }));
            }

            // The same visualizer shows the solution browser, the verification dialog and the
            // final test program view.
            var visualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();

            // 是否为不符合当前校准配置的不确定度档位的数据，如果从测试管理查阅，需要区分是否符合配置
            bool isAccuracyNotMatch = false;

            // 首先，验证发现的设备是否符合当前配置
            if (tpConfig.Configuration != null)
            {
                // First accuracy pass: only PressureGaugeInfo objects with a known accuracy type
                // are compared. The first type missing from the configuration's list sets the
                // flag, which forces the solution browser even when a solution was found.
                var uutAccuracyTypes = tpConfig.Configuration.GetAccuracyTypeList();
                if (tpConfig.UUTObjects != null && tpConfig.UUTObjects.Count > 0)
                {
                    foreach (var uutObject in tpConfig.UUTObjects)
                    {
                        // 当前只验证气压一种配置不匹配的情况，仅检查当前校准配置，下边用的另外不完全匹配的测试流程，需要用另外的检查逻辑，当前只能这样，预留一定的不足
                        if (uutObject is PressureGaugeInfo)
                        {
                            var info = uutObject as PressureGaugeInfo;
                            if (info.Accuracy != null && !info.Accuracy.Type.IsUnknown())
                            {
                                if (!uutAccuracyTypes.Contains(info.Accuracy.Type))
                                {
                                    isAccuracyNotMatch = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // 基于配置的UUT类型的ID，确定当前测试方案的选择
            SubscribedTestSolutionDataView selectedTestSolution = null;
            // A stored subscription ID is tried first. Only when that gives nothing are the user's
            // solutions for the class and type loaded and the default picked.
            if (!String.IsNullOrEmpty(tpConfig.SubscribedTestSolutionID))
            {
                selectedTestSolution = SubscribedTestSolutionDataViewDAO.GetSubscribedTestSolutionView(TestConfigurationGlobal.ClientID, tpConfig.SubscribedTestSolutionID);
            }

            if (selectedTestSolution == null) // 未获取得到测试方案
            {
                System.Collections.ObjectModel.ObservableCollection<SubscribedTestSolutionDataView> testSolutions = TestSolutionAuthorityHelper.GetUserTestSolutionDataViewsByUUTType(TestConfigurationGlobal.ClientID, tpConfig.UUTType.ClassID, tpConfig.UUTType);
                selectedTestSolution = GetDefaultTestSolution(testSolutions);
            }
            // The browser opens either when no solution could be chosen or when the first pass
            // found an accuracy mismatch.
            if (selectedTestSolution == null || isAccuracyNotMatch)
            {// 默认不能确定测试方案，设置为null,后面会选择
                // ShowView MyTestSolutions
                var vm = new MyTestSolutionsViewModel(tpConfig.UUTType);

                var result = ModuleManager.Instance.ShowView(visualizer, "Cal2UI_SystemProfiles_MyTestSolutionBrowser", vm);
                // A dialog that is closed or cancelled gives null or false, and the start stops.
                if (!result.HasValue || !result.Value) return false;

                // 更新测试方案
                selectedTestSolution = vm.SelectedCalibrationSolution;

                // 需要重新获取testprofile，当前只有不匹配情况下，才会修改
                UUTConfiguration configProfile = UUTProfileDAO.GetUUTProfile(vm.SelectedCalProfile.ID);
                // The profile chosen in the dialog replaces the configuration only when there are
                // no calibration records. With records, as from the data entry point, the
                // configuration loaded from the records stays in place.
                if ((tpConfig.CalibrationRecords == null || tpConfig.CalibrationRecords.Count == 0))
                {
                    tpConfig.Configuration = configProfile;
                }

                // A null configuration at this point, for example from a failed profile load,
                // stops the start, because the accuracy check and the program key below both read
                // it.
                if (tpConfig.Configuration == null)
                {
                    return false;
                }
            }

            // The solution's configuration is loaded against all configurable devices. This
            // happens before the recognizer license check and before references are read from the
            // solution.
            selectedTestSolution.LoadConfig(TestConfigurationGlobal.GetAllConfigurableDeviceList());

            // The intelligent recognizer license is checked only when UUTClassification is set.
            // Otherwise this check is skipped.
            if (tpConfig?.UUTClassification != null)
            {
                if (!CheckInteligentRecogizierLicense(selectedTestSolution.TestSolution, tpConfig.UUTClassification.ClassID))
                {
                    return false;
                }
            }

            // 额外检查,配置与所处理的校准任务的不确定档位的不确定度类型的匹配性
            // 1.UUT的准确度等级是否在校准配置（CalBase配置集）里面
            var accuracyTypes = tpConfig.Configuration.GetAccuracyTypeList();
            // Second pass: it uses the configuration as it stands now, possibly replaced in the
            // dialog, and collects every unsupported type. A type shared by two gauges is added
            // twice and appears twice in the message.
            var notInClassAccuracyTypes = new List<AccuracyType>();
            if (tpConfig.UUTObjects != null && tpConfig.UUTObjects.Count > 0)
            {
                foreach (var uutObject in tpConfig.UUTObjects)
                {
                    // 当前只验证气压一种配置不匹配的情况
                    if (uutObject is PressureGaugeInfo)
                    {
                        var info = uutObject as PressureGaugeInfo;
                        if (info.Accuracy != null && !info.Accuracy.Type.IsUnknown())
                        {
                            if (!accuracyTypes.Contains(info.Accuracy.Type))
                            {
                                notInClassAccuracyTypes.Add(info.Accuracy.Type);
                            }
                        }
                    }
                }
            }
            // 弹出不匹配
            if (notInClassAccuracyTypes.Count > 0)
            {
                // Builds the refusal text: a header, the current profile name, the comma-joined
                // Description of each supported type, and then the unsupported ones.
                var profileTypes = new List<string>();
                foreach (var type in accuracyTypes)
                {
                    profileTypes.Add(type.Description);
                }

                var uutTypes = new List<string>();
                foreach (var uutType in notInClassAccuracyTypes)
                {
                    uutTypes.Add(uutType.Description);
                }

                var profileInfo = new StringBuilder();
                profileInfo.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_UUTACCURACYTYPE_PROFILE_NOTMATCH_FOR_UUT"));
                profileInfo.AppendLine();
                profileInfo.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CURRENTCALBRATIONPROFILE"));
                profileInfo.Append(":   ");
                profileInfo.AppendLine(tpConfig.Configuration.Name);
                profileInfo.AppendLine();
                profileInfo.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SUPPORTACCURACYTYPETITLE"));
                profileInfo.Append("   ");
                profileInfo.AppendLine(String.Join(",", profileTypes));
                profileInfo.AppendLine();
                profileInfo.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NOSUPPORTACCURACYTYPETITLE"));
                profileInfo.Append("   ");
                profileInfo.AppendLine(String.Join(",", uutTypes));
                profileInfo.AppendLine();

                // A mismatch that the dialog did not resolve ends here with an information box and
                // false.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_UNABLESTARTCALIBRATION"), profileInfo.ToString());
                return false;
            }

            // 显示VerifyTestSolutionViewModel ,只读视图，仅用于校准校准之前验证设备
            var verifiedSolutionVM = new VerifyTestSolutionViewModel(selectedTestSolution, tpConfig.UUTType);
            // The verification view is shown with its reselect button visible, so the user can
            // swap the solution before confirming.
            verifiedSolutionVM.ReselectButtonVisibility = System.Windows.Visibility.Visible;
            var verifyResult = ModuleManager.Instance.ShowView(visualizer, "Cal2UI_TestSolutions_VerifyTestSolutionView", verifiedSolutionVM);
            // Cancelling verification returns false. No test program has been resolved yet at this
            // point.
            if (!verifyResult.HasValue || !verifyResult.Value) return false;
            // The solution is read back from the view model because the user may have reselected
            // it. Its subscription ID and TestSolution are then stored on the configuration.
            selectedTestSolution = verifiedSolutionVM._TestSolution;
            tpConfig.SubscribedTestSolutionID = selectedTestSolution.SubScriptionID;
            tpConfig.TestSolution = selectedTestSolution.TestSolution;

            // 打开相应的TestProgram
            object testProgramObject = null;
            // The configuration's TestProgramDefinition supplies the key used to resolve the test
            // program view model. If TryLocate finds nothing for that key, the start returns
            // false.
            var testProgramKey = tpConfig.Configuration.TestProgramDefinition.TestProgram;
            if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(testProgramKey, out testProgramObject)) return false;
            var tp = testProgramObject as TestProgramViewModelBase;
            // From here on, values are written through both tpConfig and tp.TestConfiguration.
            tp.TestConfiguration = tpConfig;

            // 有数据且已绑定设备的情况，仅获取集成敲击器配置与静默模式
            if ((tpConfig.CallEntry == TestProgramConfiguration.TestProgramCallEntry.DataCenter && tpConfig.UsingReferences != null && tpConfig.UsingReferences.Count > 0))
            {
                // With data-center references present, the solution's reference devices are not
                // applied. Only the tapper profile and the silent mode flag are taken, and only
                // when the solution has a reference configuration.
                if (!string.IsNullOrEmpty(selectedTestSolution.ReferenceConfigXML))
                {
                    System.Collections.Generic.List<string> usingReferenceIds = selectedTestSolution.LoadReferenceConfig();

                    tp.TestConfiguration.IntegratedTapperProfile = selectedTestSolution.IntegratedTapperProfile;
                    // A missing tapper profile is replaced by a new default, so the program never
                    // receives a null IntegratedTapperProfile from this path.
                    if (tp.TestConfiguration.IntegratedTapperProfile == null)
                        tp.TestConfiguration.IntegratedTapperProfile = new IntegratedTapperProfile();
                    tp.TestConfiguration.SilentModeEnabled = selectedTestSolution.SilentModeEnabled;
                }
            }
            else
            {
                //增加多种校准站配置
                if (!string.IsNullOrEmpty(selectedTestSolution.ReferenceConfigXML))
                {
                    // Every other entry point, or a DataCenter entry with no references, loads the
                    // solution's reference configuration. Specified devices, groups and the
                    // measurement reference are applied only when the solution asks for specified
                    // references.
                    System.Collections.Generic.List<string> usingReferenceIds = selectedTestSolution.LoadReferenceConfig();
                    if (selectedTestSolution.IsUsingSpecifiedReferences)
                    {
                        selectedTestSolution.UsingReferences = LabDeviceDAO.GetConfigurableDevices(usingReferenceIds);
                        tp.TestConfiguration.UsingReferences = selectedTestSolution.UsingReferences;
                        tp.TestConfiguration.UsingReferenceGroups = selectedTestSolution.UsingReferenceGroups;
                        tp.TestConfiguration.IsUsingSpecifiedReference = selectedTestSolution.IsUsingSpecifiedReferences;
                        tp.TestConfiguration.MeasurementReferenceDeviceID = selectedTestSolution.MeasurementReferenceDeviceID;
                    }

                    // 增加工作介质的获取
                    if (string.IsNullOrEmpty(selectedTestSolution.WorkMedium)) tpConfig.WorkMedium = TestSolutionAuthorityHelper.GetPressureSourceWorkMedium(selectedTestSolution.TestSolution); else tpConfig.WorkMedium = selectedTestSolution.WorkMedium;
                    // Valve port, blowdown, multimeter collection and pressure rate profiles come
                    // from the solution only when a reference configuration exists.
                    tpConfig.SettingWorkMediumBeforeCal = selectedTestSolution.SettingWorkMediumBeforeCal;
                    tpConfig.SolenoidValvePortId = selectedTestSolution.SolenoidValvePortId;
                    tpConfig.BlowdownProfile = selectedTestSolution.BlowndownProfile;
                    tpConfig.MultimeterDataCollectProfile = selectedTestSolution.MultimeterDataCollectProfile;
                    tpConfig.PressureControlRateProfile = selectedTestSolution.PressureControlRateProfile;

                    tp.TestConfiguration.IntegratedTapperProfile = selectedTestSolution.IntegratedTapperProfile;
                    // Same null replacement for the tapper profile as in the data-center path.
                    if (tp.TestConfiguration.IntegratedTapperProfile == null)
                        tp.TestConfiguration.IntegratedTapperProfile = new IntegratedTapperProfile();
                    tp.TestConfiguration.SilentModeEnabled = selectedTestSolution.SilentModeEnabled;

                    // Inner module info and measurement standards are likewise set only when the
                    // reference configuration is present.
                    tp.TestConfiguration.IsAddInnerModuleInfo = selectedTestSolution.IsAddInnerModuleInfo;

                    tp.TestConfiguration.UsingMeasurementStandards = selectedTestSolution.UsingMeasurementStandardInfos;
                }
            }

            // 通用方案信息赋值于试验参数中
            tp.TestConfiguration.UsingTraditionalModel = selectedTestSolution.UsingTraditionalModel;
            // Station count, station information, layout and channel configs are copied from the
            // solution on every path, whether or not it had a reference configuration.
            tp.TestConfiguration.StationNumber = selectedTestSolution.StationNumber;
            tp.TestConfiguration.PressureStationInfomation = selectedTestSolution.PressureStationInfomation;
            tp.TestConfiguration.StationLayoutMethod = selectedTestSolution.StationLayoutMethod;
            tp.TestConfiguration.StationChannelConfigsForMultiChannelSwitch = selectedTestSolution.StationChannelConfigsForMultiChannelSwitch;
            // This assignment runs after the branch above and overwrites the work medium with the
            // solution's value only when that value is not empty.
            if (!string.IsNullOrEmpty(selectedTestSolution.WorkMedium)) tp.TestConfiguration.WorkMedium = selectedTestSolution.WorkMedium;
            // Assigned on every path, so it also covers solutions without a reference
            // configuration.
            tp.TestConfiguration.SettingWorkMediumBeforeCal = selectedTestSolution.SettingWorkMediumBeforeCal;
            // The vent control device likewise comes from the solution on every path.
            tp.TestConfiguration.VentControlDevice = selectedTestSolution.VentControlDevice;

            // 需要在打开试验界面之前调用InitializeTestProgram初始化，
            // Tip:但流量计不支持，因为流量计需要数据之后才知道型号（选择型号之后配置不确定度档位并符合要求）
            if (tp is PressureTestProgramBaseViewModel || tp is ProcessTestProgramBaseViewModel || tp is ElectricalTestProgramBaseViewModel)
            {
                // Only these three program base types are initialized before their view opens. Any
                // other type goes to its view without InitializeTestProgram.
                tp.InitializeTestProgram();
            }

            // The view is shown with the view model as its context. The result of ShowView is not
            // checked, and true is returned afterwards.
            ModuleManager.Instance.ShowView(visualizer, tp.View, tp);

            return true;
        }

        /// <summary>
        /// 检查UUT类型是否相同
        /// </summary>
        private bool IsSameUUTType(System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo> uutInfoList)
        {
            // Collects the distinct UUTTypeIDs in the list. For example, IDs 5, 5, 7 give [5, 7],
            // Count 2, so the result is false.
            List<int> uutTypeIDs = new List<int>();
            foreach (var uutInfo in uutInfoList)
            {
                if (!uutTypeIDs.Contains(uutInfo.UUTType.UUTTypeID)) uutTypeIDs.Add(uutInfo.UUTType.UUTTypeID);
            }
            // Exactly one distinct type is required, so an empty list also returns false.
            return uutTypeIDs.Count == 1;
        }

        /// <summary>
        /// 获取默认的测试方案
        /// </summary>
        public SubscribedTestSolutionDataView GetDefaultTestSolution(System.Collections.ObjectModel.ObservableCollection<SubscribedTestSolutionDataView> subscribedSolutionList)
        {
            // With no solutions it returns null, which makes the configuration overload open the
            // solution browser.
            if (subscribedSolutionList == null || subscribedSolutionList.Count == 0) return null;
            // A single solution is returned whatever its IsDefault value.
            if (subscribedSolutionList.Count == 1)
            {
                // 只有一个说明一定是自用的，做默认的返回
                return subscribedSolutionList[0];
            }

            foreach (var solution in subscribedSolutionList)
            {
                // With several solutions, the first whose IsDefault is true wins. If none is
                // flagged, the result is null and the browser opens.
                if (solution.IsDefault!=null&&solution.IsDefault.Value) return solution;
            }

            return null;
        }

        /// <summary>
        /// 验证类型是否支持校准
        /// </summary>
        public bool IsSupportCalibration(int uutTypeID)
        {
            // When the product only allows task management, every type is refused with the same
            // not-supported error.
            if (ACalProductInfo.OnlyAccessTaskManagement)
            {
                DispatcherInvoke(new Action(() =>
                {ACalMessageBox.ShowResxError("LANG_MODULE_TESTCENTER_NOTSUPPORT_UUTTYPE");}));
                return false;
            }

            // An unknown type ID (null from UUTTypeHelper) and a type whose SupportCalibration is
            // false are refused alike.
            UUTType uutType = UUTTypeHelper.GetUUTType(uutTypeID);
            if (uutType != null && uutType.SupportCalibration)
            {
                return true;
            }
            else
            {
                // Errors are shown through DispatcherInvoke, so callers get false right after the
                // message is queued or shown on the UI thread.
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowResxError("LANG_MODULE_TESTCENTER_NOTSUPPORT_UUTTYPE");
                }));
                return false;
            }
        }

        public bool CheckInteligentRecogizierLicense(NewTestSolution testSolution, int uutClassID)
        {
            // Only the first device in the solution that implements IInstrumentRecognizer is
            // checked. A solution without one passes.
            ConfigurableDevice instrumentRecognizer = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(testSolution, typeof(IInstrumentRecognizer));
            if (instrumentRecognizer != null)
            {
                // Class IDs map to license modules: PRESSURE_INSTRUMENTS to the gauge module, 400
                // to the switch module and 700 to the transmitter module.
                if (uutClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS)
                {
                    return VerifyIntelligent(instrumentRecognizer, LicenseModuleType.PressureGaugeWithIntelligentSensor);
                }
                else if (uutClassID == 400)
                {
                    return VerifyIntelligent(instrumentRecognizer, LicenseModuleType.PressureSwitchWithIntelligentSensor);
                }
                else if (uutClassID == 700)
                {
                    return VerifyIntelligent(instrumentRecognizer, LicenseModuleType.PressureTransmitterIntelligentSensor);
                }
            }

            // Other classes, or a solution with no recognizer, need no recognizer license and
            // pass.
            return true;
        }

        private bool VerifyIntelligent(ConfigurableDevice instrumentRecognizer, LicenseModuleType licenseModuleType)
        {
            // If the communication instance cannot be created, the check fails with no message.
            if (!instrumentRecognizer.CreateCommInstance())
            {
                return false;
            }

            // Only recognizers whose comm instance is an IIntelligentReader need the module
            // license. Any other reader passes.
            if (instrumentRecognizer.CommInstance is Cal2.Device.Interfaces.InstrumentRecognizer.IIntelligentReader)
            {
                var result = LicenseModuleHelper.GetLicenseModulePermission((int)licenseModuleType);

                // Outside the demo build, any permission other than Granted or Trialing shows the
                // expiry tip and refuses the start.
                if (!ACalProductInfo.IsSalesDemoVersion && (result != LicenseModulePermission.Granted && result != LicenseModulePermission.Trialing))
                {
                    DispatcherInvoke(new Action(() =>
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LicenseModuleHelper.GetModludeExpiredTip((int)licenseModuleType, ACalProductInfo.SoftwareVersion));
                    }));
                    return false;
                }

                if (!ACalProductInfo.IsSalesDemoVersion)
                {
                    // A trial reminder appears once per module for as long as RemindedModules
                    // holds the ID. The ID is added before the box is shown.
                    if (result == LicenseModulePermission.Trialing
                        && !LicenseModuleHelper.RemindedModules.Any(t => t.Equals((int)licenseModuleType)))
                    {
                        LicenseModuleHelper.RemindedModules.Add((int)licenseModuleType);

                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LicenseModuleHelper.GetModludeExpiredTip((int)licenseModuleType, ACalProductInfo.SoftwareVersion));

                        // A trial permission still allows the start, whether or not a reminder was
                        // shown.
                        return true;
                    }
                }
            }

            return true;
        }
    }
}
