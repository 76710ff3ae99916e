/*
 * Filters calibration test solutions and solution-template interfaces by software license and
 * edition, and finds the devices configured in a solution by interface. Solution lists come from
 * DAO queries, and their interface configs are loaded on demand against the global configurable
 * device list. Screening then runs in steps. Pressure solutions that assign a pressure-controller
 * device are dropped when the licensed run-check applies. Temperature solutions that use a device
 * outside a fixed ID list are dropped when the temperature check applies. An automation index can
 * narrow the list further. The GetFirstInterfaceDevice overloads are shared by the feature
 * queries, and FilterTestSolutionByACalEdition is the last step for every subscribed-solution
 * query.
 */
using Cal2.DataAccess.Config;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.Dongles.Client.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Conditions;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration;

namespace Cal2.Wpf.Business.Helper
{
    public class TestSolutionAuthorityHelper
    {
        /// <summary>
        /// Interface IDs, compared as simple type names, that trigger edition filtering. A solution
        /// with at least one device under such an interface is dropped, and the interface is
        /// removed from templates on ServiceCenter versions. It holds only the pressure controller
        /// interface name.
        /// </summary>
        public static readonly List<string> FilteringDeviceIntefaceIDList;
        public static readonly List<string> SupportTemperatureDeviceIDList;

        /// <summary>
        /// 静态构造函数
        /// </summary>
        static TestSolutionAuthorityHelper()
        {
            FilteringDeviceIntefaceIDList = new List<string>()
            {
                typeof(IPressureController).Name,
            };

            // Device IDs allowed in temperature solutions when the temperature check license
            // applies. GetEnableTestSolutions drops any temperature solution that contains a
            // device whose ID is not in this list.
            SupportTemperatureDeviceIDList = new List<string>()
            {
                //协议类设备
                "685E02B7B37F488797ECFA62E9383CB6",//STK-C6:134
                "5595109736C94757AC0245A0396D6FAC",//STK-C8:135
                "CFFCFE550B4B47B68C76F57FE8593A07",//STK-C3:130
                "66668231C81D42D299F7D49E363D9B3C",//STK-C2:129
                "3C4B8B7BF1C247C3B25A15A136D1488E",//HBW-DRV-CH8:138
                "6510C8481A4C40FBBA6F306D4DCAE66B", //PBW-DRV-CH8:140
                "5B8B6E158A764C44BCB365CA98944766", //OLE-DRV-CH8:142
                //过滤功能支持类设备ID  拓展触点卡 单通道电压 单通道温度无需校验
                "FCA20F1E4A1F45E8A569F1B79BCF0933", //ST685-8K    RM3
                "40E10A0776424E399829F7537E50979D", //ST685-6K    RM5
                "1E1C4A76DC084492B6A346BC3177CD37",//STK-C5
                "A1A99CA82CDA4672957BB2B8DD1B4570",// STK-C16
                "E54AB13556034B54813E23A5A2A095F1"//STK-C11
            };
        }

        /// <summary>
        /// 根据滤波分类获取可用测试方案
        /// </summary>
        /// <param name="testTaskType"></param>
        /// <returns></returns>
        public static ObservableCollection<NewTestSolution> GetEnableTestSolutions(int solutionType, CalibrationSolutionCondition calibrationSolutionCondition)
        {
            //1.分类查询
            ObservableCollection<NewTestSolution> dbTestSolutionList = NewTestSolutionDAO.GetEnableTestSolutions(solutionType, calibrationSolutionCondition);

            //2.版本过滤
            ObservableCollection<NewTestSolution> enableTestSolutionList = new ObservableCollection<NewTestSolution>();
            // Fetched once and reused for every solution whose configs still need loading, instead
            // of querying the global list per solution.
            ObservableCollection<ConfigurableDevice> allConfigDeviceList = TestConfigurationGlobal.GetAllConfigurableDeviceList();
            for (int i = 0; i < dbTestSolutionList.Count; i++)
            {
                // Reset for each solution; true means the solution is excluded from the result.
                bool isContainFilteringInterfaceConfig = false;
                // An exception while loading or checking one solution is swallowed, so that
                // solution is left out and the rest of the list is still processed.
                try
                {
                    if (dbTestSolutionList[i].SolutionConfigs == null)
                    {
                        dbTestSolutionList[i].LoadConfig(allConfigDeviceList);
                    }
                    // LoadConfig can leave SolutionConfigs null; such solutions are skipped and
                    // never appear in the result.
                    if (dbTestSolutionList[i].SolutionConfigs == null)
                    {
                        continue;
                    }

                    // 这里做特殊处理是因为有版本要对压力校验进行过滤操作，等将来满足非单通道设备也可以做单通道校验时，需要再去掉这个判断
                    if (solutionType == TestSolutionType.Pressure.ID)
                    {
                        // The pressure-controller exclusion only applies when the license reports
                        // the run-check subsystem for the ServiceCenter version; otherwise every
                        // loaded pressure solution is kept.
                        if (ACalProductInfo.SoftLicense.CheckSubSystemVersion(ACalProductInfo.SoftwareVersion, LicenseModuleType.RunCheck, WelteNixwareVersion.ServiceCenter))
                        {
                            foreach (InterfaceDeviceConfigViewModel interfaceConfig in dbTestSolutionList[i].SolutionConfigs)
                            {
                                // An interface slot with no assigned devices does not count. Only
                                // a pressure controller that actually has devices excludes the
                                // solution.
                                if (FilteringDeviceIntefaceIDList.Contains(interfaceConfig.InterfaceInfo.InterfaceID) &&
                                    interfaceConfig.InterfaceSolutionDevices != null && interfaceConfig.InterfaceSolutionDevices.Count > 0)
                                {
                                    isContainFilteringInterfaceConfig = true;
                                    break;
                                }
                            }
                        }
                    }
                    else if (solutionType == TestSolutionType.Temperature.ID)
                    {
                        // 增加版本过滤，温度校验方案中包含的设备是要满足当前版本的要求
                        if (ACalProductInfo.SoftLicense.CheckSubSystemVersion(ACalProductInfo.SoftwareVersion, LicenseModuleType.TemperatureCheck, WelteNixwareVersion.ServiceCenter))
                        {
                            // Excluded if any device ID is missing from the supported list. For
                            // example, devices {listed, unlisted} gives true and drops the
                            // solution, while an empty device list gives false and keeps it.
                            isContainFilteringInterfaceConfig = dbTestSolutionList[i].SolutionDeviceList.Any(device =>
                            {
                                if (!SupportTemperatureDeviceIDList.Contains(device.ID))
                                    return true;
                                else
                                    return false;
                            });
                        }
                    }

                    // Solution types other than pressure and temperature never set the flag, so
                    // they pass whenever their configs loaded.
                    if (!isContainFilteringInterfaceConfig)
                    {
                        enableTestSolutionList.Add(dbTestSolutionList[i]);
                    }
                }
                catch
                {
                }
            }

            //3.自动化筛选
            if (calibrationSolutionCondition != null)
            {
                // An index of zero or below applies no automation filter. For example, index 2
                // keeps only solutions whose automation type converts to the integer 2.
                if (calibrationSolutionCondition.AutomationIndex > 0)
                {
                    enableTestSolutionList = new ObservableCollection<NewTestSolution>(enableTestSolutionList.Where(t => (int)t.GetAutomationType == calibrationSolutionCondition.AutomationIndex));
                }
            }
            return enableTestSolutionList;

        }

        /// <summary>
        /// 获取温度参考类设备
        /// </summary>
        /// <param name="ts"></param>
        /// <returns></returns>
        public static TemperatureReferenceFeature GetTemperatureReferenceFeature(NewTestSolution ts)
        {
            // Flags accumulate with OR, so a reference device implementing several of these
            // interfaces gets every matching bit. The result is None when no reference device is
            // configured or its communication instance cannot be created.
            TemperatureReferenceFeature tf = TemperatureReferenceFeature.None;
            ConfigurableDevice referenceDevice = GetFirstInterfaceDevice(ts, typeof(ITemperatureReference));
            if (referenceDevice == null)
                return tf;

            // The interface tests below need a live communication instance, so it is created first
            // and creation failure ends the check.
            if (!referenceDevice.CreateCommInstance())
                return tf;
            if (referenceDevice.CommInstance is IExternalReferenceTemperatureSensor)
                tf |= TemperatureReferenceFeature.ExternalReferenceTemperatureSensor;
            if (referenceDevice.CommInstance is IGeneralTemperatureSensor)
                tf |= TemperatureReferenceFeature.GeneralTemperatureSensor;
            if (referenceDevice.CommInstance is ITemperatureGauge)
            {
                tf |= TemperatureReferenceFeature.TemperatureGauge;
            }
            return tf;
        }

        /// <summary>
        /// 判断备选方案中参考类设备是否是独立式温度仪表
        /// </summary>
        /// <returns></returns>
        public static bool IsStandaloneTemperatureGauge(NewTestSolution ts)
        {
            // Takes the first device of the temperature-reference config without creating a
            // communication instance.
            ConfigurableDevice referenceDevice = GetFirstInterfaceDevice(ts, typeof(ITemperatureReference));
            if (referenceDevice == null)
                return false;
            // Uses whatever CommInstance the device already holds; when it is null or not a gauge
            // the as-cast yields null and the result is false.
            ITemperatureGauge gauge = referenceDevice.CommInstance as ITemperatureGauge;
            return gauge != null && gauge.IsStandaloneDevice;
        }

        /// <summary>
        /// 判断备选方案中是否有温度内部冷端补
        /// </summary>
        /// <param name="ts"></param>
        /// <returns></returns>
        public static bool IsSupportInnerCJC(NewTestSolution ts)
        {
            // Searches the multichannel collector slots, then the multiplex switch slots, for the
            // first device whose communication instance implements the inner cold-junction
            // compensator interface; any such device means true.
            ConfigurableDevice referenceDevice = GetFirstInterfaceDevice(ts,
                new Type[] { typeof(IMultiChannelTemperatureCollector), typeof(IMultiplexChannelSwitch) },
                typeof(IInnerColdJunctionCompensator));
            if (referenceDevice == null)
                return false;
            else
                return true;
        }

        /// <summary>
        /// 获取当前模板支持的设备列表
        /// </summary>
        /// <param name="tempateType"></param>
        /// <param name="templateOption"></param>
        /// <returns></returns>
        public static List<DeviceInterfaceAttribute> GetSolutionTemplateInterfaces(string tempateType, TestSolutionTemplateOptions templateOption)
        {
            // Starts from every interface the template type declares; each one is then kept or
            // skipped by edition, template option and flowmeter license.
            List<DeviceInterfaceAttribute> interfaces = DeviceInterfaceHelper.GetSolutionTemplateInterfaces(tempateType);
            List<DeviceInterfaceAttribute> filterInterfaces = new List<DeviceInterfaceAttribute>();
            foreach (var item in interfaces)
            {
                // On ServiceCenter versions, interfaces in FilteringDeviceIntefaceIDList are never
                // offered, which matches the solution filtering elsewhere in this class.
                if (ACalProductInfo.SoftLicense.IsContainSoftwareVersion(ACalProductInfo.SoftwareVersion, WelteNixwareVersion.ServiceCenter) && FilteringDeviceIntefaceIDList.Contains(item.InterfaceID))
                {
                    continue;
                }

                // Each option removes the interfaces that option supplies itself. For example, the
                // multichannel-switch-and-multimeter option drops the switch and multimeter
                // interfaces and keeps the rest; options not listed remove nothing here.
                if (templateOption == TestSolutionTemplateOptions.MultiChannelSwitchAndMultimeter)
                {
                    if (item.InterfaceID == typeof(IMultiplexChannelSwitch).Name || item.InterfaceID == typeof(IMultimeter).Name)
                        continue;
                }
                else if (templateOption == TestSolutionTemplateOptions.MultiChannelTemperatureCollector)
                {
                    if (item.InterfaceID == typeof(IMultiChannelTemperatureCollector).Name)
                        continue;
                }
                else if (templateOption == TestSolutionTemplateOptions.PressureMultiplexSwitchAndMultimeter)
                {
                    if (item.InterfaceID == typeof(IPressureMultiplexSwitch).Name || item.InterfaceID == typeof(IMultimeter).Name)
                        continue;
                }
                else if (templateOption == TestSolutionTemplateOptions.ParallelPressureCollector)
                {
                    if (item.InterfaceID == typeof(IParallelCollector).Name)
                        continue;
                }
                else if (templateOption == TestSolutionTemplateOptions.DewpointGenerator)
                {
                    // This option keeps only the dewpoint interfaces. HumidityGenerator below does
                    // the reverse and drops exactly those two.
                    if (item.InterfaceID != typeof(IDewpointReference).Name && item.InterfaceID != typeof(IDewpointController).Name)
                        continue;
                }
                else if (templateOption == TestSolutionTemplateOptions.HumidityGenerator)
                {
                    if (item.InterfaceID == typeof(IDewpointReference).Name || item.InterfaceID == typeof(IDewpointController).Name)
                        continue;
                }
                // The flowmeter interface is offered only when both the PF module license and the
                // ConST company setting are present.
                if (item.InterfaceID == typeof(IFlowmeter).Name)
                {
                    // Both conditions must hold; a missing PF module license or a different
                    // company setting each hides the flowmeter interface.
                    bool isContainPFLic = LicenseModuleHelper.SoftModules.Any(e => e.ModuleType ==  LicenseModuleType.PFModule);
                    bool isSolleVo = ACalProductInfo.Company == CompanyName.ConST;
                    if (!(isContainPFLic && isSolleVo))
                    {
                        continue;
                    }
                }
                filterInterfaces.Add(item);
            }
            return filterInterfaces;
        }

        /// <summary>
        /// 根据uut类型查询可用的校验方案
        /// </summary>
        /// <param name="uutTypeID"></param>
        /// <param name="testTaskTypeID"></param>
        /// <returns></returns>
        public static ObservableCollection<SubscribedTestSolutionDataView> GetSubscribedTestSolutionList(string clientID, TreeViewNode uutTypeNode, CalibrationSolutionCondition calibrationSolutionCondition, ObservableCollection<ConfigurableDevice> allDeviceList)
        {
            // The DAO query already narrows by client, UUT type node and condition; only the
            // edition filter is applied on top.
            ObservableCollection<SubscribedTestSolutionDataView> dbTestSolutionList =
                SubscribedTestSolutionDataViewDAO.GetUserTestSolutionDataViewsByUUTType(clientID, uutTypeNode, calibrationSolutionCondition, allDeviceList);

            //压力校验单通道方案 低版本需要过虑
            return FilterTestSolutionByACalEdition(dbTestSolutionList);
        }

        /// <summary>
        /// 根据流程树的技云父类节点查询方案（温度校验专用版）
        /// 根据温度方案的支持的类型来进行分别载入
        /// </summary>
        /// <param name="clientID"></param>
        /// <param name="uutClassID"></param>
        /// <param name="selectedUUTType"></param>
        /// <returns></returns>
        public static ObservableCollection<SubscribedTestSolutionDataView> GetUserTestSolutionDataViewsByUUTType(string clientID, int uutClassID, UUTType selectedUUTType)
        {
            // Same path as the node-based query, with the UUT selected by class ID and type.
            ObservableCollection<SubscribedTestSolutionDataView> dbTestSolutionList =
                SubscribedTestSolutionDataViewDAO.GetUserTestSolutionDataViewsByUUTType(clientID, uutClassID, selectedUUTType);
            return FilterTestSolutionByACalEdition(dbTestSolutionList);
        }

        /// <summary>
        /// 根据流程树的技云父类节点查询方案（温度校验专用版）
        /// 根据温度方案的支持温度传感器和标准的类型来进行分别载入
        /// </summary>
        /// <param name="clientID"></param>
        /// <param name="uutClassID"></param>
        /// <param name="selectedUUTType"></param>
        /// <returns></returns>
        public static ObservableCollection<SubscribedTestSolutionDataView> GetUserTemperatureTestSolutionDataViewsByUUTType(string clientID, int uutClassID, UUTType selectedUUTType,
            Temperature setPoint, ObservableCollection<ConfigurableDevice> allDeviceList)
        {
            //若为温度条件则需要继续进行匹配查询
            ObservableCollection<SubscribedTestSolutionDataView> dbTestSolutionList =
                SubscribedTestSolutionDataViewDAO.GetUserTestSolutionDataViewsByUUTType(clientID, uutClassID, selectedUUTType);

            //构造新筛选
            ObservableCollection<SubscribedTestSolutionDataView> tempSolutionList = new ObservableCollection<SubscribedTestSolutionDataView>();
            // Only solutions with a temperature-field device whose rated range accepts the set
            // point are kept. Solutions that fail to load, lack such a device or whose device
            // instance fails are dropped.
            foreach (SubscribedTestSolutionDataView testSolution in dbTestSolutionList)
            {
                // A NewTestSolution is built and loaded from the device list passed in, because
                // the subscribed data view itself is what gets returned.
                NewTestSolution ts = testSolution.CreateNewTestSoltuion();
                ts.LoadConfig(allDeviceList);
                if (ts.SolutionDeviceList == null)
                    continue;
                // 找到温场类设备
                ConfigurableDevice temperatureFieldDevice = GetFirstInterfaceDevice(ts, typeof(ITemperatureField));
                ITemperatureField tempFieldDevice = null;
                if (temperatureFieldDevice != null && temperatureFieldDevice.CreateCommInstance())
                {
                    tempFieldDevice = temperatureFieldDevice.CommInstance as ITemperatureField;
                    if (tempFieldDevice != null)
                    {
                        TemperatureRange fieldRange = tempFieldDevice.GetTemperatureFieldRatedRange();
                        // An empty rated range is treated as unrestricted. For example, a field
                        // rated for a range that excludes a 200 degree set point drops the
                        // solution, while an empty range keeps it.
                        if (fieldRange.IsEmpty() || fieldRange.Contains(setPoint))
                        {
                            tempSolutionList.Add(testSolution);
                        }
                    }
                }
            }

            // The temperature match runs first, and the edition filter is then applied to the
            // survivors.
            return FilterTestSolutionByACalEdition(tempSolutionList);
        }

        /// <summary>
        /// 根据接口匹配所有
        /// </summary>
        /// <param name="tsList"></param>
        /// <param name="slnInterfaces"></param>
        /// <returns></returns>
        public static ObservableCollection<NewTestSolution> GetTestSolutionByInterfaceAndDeviceID(ObservableCollection<NewTestSolution> tsList, Type[] querySlnInterfaceTypes, List<string> deviceIDs)
        {
            // A null input list gives null, not an empty collection.
            if (tsList == null)
                return null;
            ObservableCollection<NewTestSolution> newList = new ObservableCollection<NewTestSolution>();
            foreach (NewTestSolution ts in tsList)
            {
                bool isMatch = false;
                // Interface types are tried in order. The first config of any queried type that
                // holds a device from deviceIDs keeps the solution, and both loops stop.
                for (int i = 0; i < querySlnInterfaceTypes.Length; i++)
                {
                    foreach (InterfaceDeviceConfigViewModel interfaceConfig in ts.SolutionConfigs)
                    {
                        if (interfaceConfig.InterfaceInfo.InterfaceID.Equals(querySlnInterfaceTypes[i].Name))
                        {
                            if (interfaceConfig.InterfaceSolutionDevices == null || interfaceConfig.InterfaceSolutionDevices.Count == 0)
                                continue;
                            if (interfaceConfig.InterfaceSolutionDevices.Any(t => deviceIDs.Contains(t.ID)))
                            {
                                isMatch = true;
                                break;
                            }
                        }
                    }
                    if (isMatch)
                        break;
                }
                if (isMatch)
                    newList.Add(ts);
            }
            return newList;
        }

        /// <summary>
        /// 是否包含ST685-1
        /// </summary>
        /// <param name="ts"></param>
        /// <returns></returns>
        public static bool IsContainConST685_1(NewTestSolution ts)
        {
            if (ts.SolutionDeviceList == null)
                return false;
            // Matches one fixed device ID among the solution's devices; a solution with no device
            // list counts as not containing it.
            return ts.SolutionDeviceList.Any(t => t.ID == "FFDAC4C03CE74375B3AFA4D270EFECCC");
        }

        /// <summary>
        /// Only the first config whose ID equals the interface name is examined. If that config has
        /// no devices the result is null, even when a later config has the same ID. No
        /// communication instance is created here.
        /// </summary>
        public static ConfigurableDevice GetFirstInterfaceDevice(NewTestSolution ts, Type interfaceType)
        {
            if (ts == null || ts.SolutionConfigs == null)
                return null;
            foreach (InterfaceDeviceConfigViewModel interfaceConfig in ts.SolutionConfigs)
            {
                if (interfaceConfig.InterfaceInfo.InterfaceID.Equals(interfaceType.Name))
                {
                    if (interfaceConfig.InterfaceSolutionDevices == null || interfaceConfig.InterfaceSolutionDevices.Count == 0)
                        return null;
                    return interfaceConfig.InterfaceSolutionDevices[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the single-type overload, this one skips empty configs and devices whose
        /// communication instance cannot be created. It returns the first device whose CommInstance
        /// implements the queried interface, matched by simple name, and it creates instances on
        /// each device it inspects.
        /// </summary>
        public static ConfigurableDevice GetFirstInterfaceDevice(NewTestSolution ts, Type[] querySlnInterfaceTypes)
        {
            if (ts == null || ts.SolutionConfigs == null)
                return null;
            for (int i = 0; i < querySlnInterfaceTypes.Length; i++)
            {
                foreach (InterfaceDeviceConfigViewModel interfaceConfig in ts.SolutionConfigs)
                {
                    if (interfaceConfig.InterfaceInfo.InterfaceID.Equals(querySlnInterfaceTypes[i].Name))
                    {
                        if (interfaceConfig.InterfaceSolutionDevices == null || interfaceConfig.InterfaceSolutionDevices.Count == 0)
                            continue;
                        foreach (ConfigurableDevice device in interfaceConfig.InterfaceSolutionDevices)
                        {
                            if (!device.CreateCommInstance())
                                continue;
                            // Type.GetInterface looks the interface up by name on the runtime
                            // type, so a device sitting in a slot but not implementing the
                            // interface is passed over.
                            Type thisMatchSlnInterfaceType = device.CommInstance.GetType().GetInterface(querySlnInterfaceTypes[i].Name);
                            if (thisMatchSlnInterfaceType != null)
                                return device;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Configs are chosen by the solution interface types, but devices are accepted by a
        /// separate function interface on their CommInstance. IsSupportInnerCJC, for instance,
        /// looks in collector and switch slots for a cold-junction compensator.
        /// </summary>
        public static ConfigurableDevice GetFirstInterfaceDevice(NewTestSolution ts, Type[] querySlnInterfaceTypes,
            Type queryFunctionInterfaceType)
        {
            if (ts == null || ts.SolutionConfigs == null)
                return null;
            for (int i = 0; i < querySlnInterfaceTypes.Length; i++)
            {
                foreach (InterfaceDeviceConfigViewModel interfaceConfig in ts.SolutionConfigs)
                {
                    if (interfaceConfig.InterfaceInfo.InterfaceID.Equals(querySlnInterfaceTypes[i].Name))
                    {
                        if (interfaceConfig.InterfaceSolutionDevices == null || interfaceConfig.InterfaceSolutionDevices.Count == 0)
                            continue;
                        foreach (ConfigurableDevice device in interfaceConfig.InterfaceSolutionDevices)
                        {
                            if (!device.CreateCommInstance())
                                continue;
                            Type thisMatchSlnInterfaceType = device.CommInstance.GetType().GetInterface(queryFunctionInterfaceType.Name);
                            if (thisMatchSlnInterfaceType != null)
                                return device;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 三个模块根据云的方案筛选出不符合版本的方案并过滤单点模式的方案，在方案模板重新更新后删除此功能
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        private static ObservableCollection<SubscribedTestSolutionDataView> FilterTestSolutionByACalEdition(ObservableCollection<SubscribedTestSolutionDataView> dbTestSolutionList)
        {
            // Non-ServiceCenter versions return the same collection instance unfiltered; otherwise
            // a new collection is built.
            if (!ACalProductInfo.SoftLicense.IsContainSoftwareVersion(ACalProductInfo.SoftwareVersion, WelteNixwareVersion.ServiceCenter))
            {
                // 不是maintenance 软件无需过滤
                return dbTestSolutionList;
            }

            //构造新筛选
            ObservableCollection<SubscribedTestSolutionDataView> tempSolutionList = new ObservableCollection<SubscribedTestSolutionDataView>();
            // Fetched once per call and used only for solutions whose configs are not yet loaded.
            ObservableCollection<ConfigurableDevice> allConfigDeviceList = TestConfigurationGlobal.GetAllConfigurableDeviceList();
            for (int i = 0; i < dbTestSolutionList.Count; i++)
            {
                if (dbTestSolutionList[i].SolutionConfigs == null)
                {
                    dbTestSolutionList[i].LoadConfig(allConfigDeviceList);
                }
                if (dbTestSolutionList[i].SolutionConfigs == null)
                {
                    continue;
                }

                bool isContainFilteringInterfaceConfig = false;
                // Unlike GetEnableTestSolutions, this check applies to every solution regardless
                // of type, and an exception here is not caught.
                if (ACalProductInfo.SoftLicense.CheckSubSystemVersion(ACalProductInfo.SoftwareVersion, LicenseModuleType.RunCheck, WelteNixwareVersion.ServiceCenter))
                {
                    foreach (InterfaceDeviceConfigViewModel interfaceConfig in dbTestSolutionList[i].SolutionConfigs)
                    {
                        if (FilteringDeviceIntefaceIDList.Contains(interfaceConfig.InterfaceInfo.InterfaceID)
                            && interfaceConfig.InterfaceSolutionDevices != null && interfaceConfig.InterfaceSolutionDevices.Count > 0)
                        {
                            isContainFilteringInterfaceConfig = true;
                            break;
                        }
                    }
                }

                // Solutions whose configs could not be loaded were already skipped above, so they
                // are missing from the filtered list too.
                if (!isContainFilteringInterfaceConfig)
                {
                    tempSolutionList.Add(dbTestSolutionList[i]);
                }
            }

            return tempSolutionList;
        }

        public static string GetPressureSourceWorkMedium(NewTestSolution testSolution)
        {
            // The one-element array selects the overload that creates the communication instance
            // and verifies IPressureSource. If no such device exists, the result is an empty
            // string.
            ConfigurableDevice device = GetFirstInterfaceDevice(testSolution, new[] { typeof(IPressureSource) });

            if (device != null && device.CreateCommInstance())
            {
                IPressureSource pressureSource = device.CommInstance as IPressureSource;
                if (pressureSource != null)
                {
                    return pressureSource.WorkMedium;
                }
            }

            return string.Empty;
        }
    }
}
