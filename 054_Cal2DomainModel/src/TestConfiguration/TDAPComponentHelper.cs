/*
 * Finds TDAP components from ComponentConfig.xml files under the configured component folder and
 * manages their lifetimes. Construction loads every config into ComponentInfoList, optionally
 * narrowed to the instrument type derived from a UUT type id. CreateComponentInstance then starts
 * each checked component and tears down each unchecked one: embedded components are loaded from
 * their assembly and external ones are launched as processes. EmbeddedComponentDic maps each
 * component ID to its live instance or Process, and it is the link the other methods share.
 * ConnectTDAPServer, SetCommunicationConfig and RestComponentInfo act on that state, and
 * DisposeComponent releases it.
 */
using Cal2.Core.Extensions;
using Cal2.Device.TDAPDevice;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using TDAP.Interfaces;

namespace Cal2.DomainModel.TestConfiguration
{
    public class TDAPComponentHelper : SimpleViewModel
    {

        #region 字段

        //TDAP设备类
        private TDAPDevice m_TDAPDevice;

        /// <summary>
        /// 包含的组件列表,包括内嵌组件和外部组件
        /// </summary>
        private ObservableCollection<TDAPComponentInfo> _ComponentInfoList;

        /// <summary>
        /// TDAP内嵌组件实例
        /// </summary>
        private List<IEmbeddedTDAPComponent> m_EmbeddedComponentsInstance;

        /// <summary>
        /// TDAP内嵌组件会话字典，用于标识组件的关系, key为组件ID主键， value为内嵌组件可能对应的组件实例
        /// </summary>
        private Dictionary<string, object> m_EmbeddedComponentDic;

        /// <summary>
        /// TDAP 外部组件进程列表
        /// </summary>
        private List<Process> m_ExtraComponentsProcess;

        /// <summary>
        /// TDAP组件指定连接的仪器类型
        /// </summary>
        private TdapInstrumentType m_InstrumentType;

        #endregion

        #region 属性

        /// <summary>
        /// 组件列表
        /// </summary>
        public ObservableCollection<TDAPComponentInfo> ComponentInfoList
        {
            get { return _ComponentInfoList; }
            set { SetPropertyValue(ref _ComponentInfoList, value, () => ComponentInfoList); }
        }

        /// <summary>
        /// 判断是否存在可用组件
        /// </summary>
        public bool HasValidComponents
        {
            get
            {
                // False both when the component folder was missing, which leaves the list null,
                // and when filtering by instrument type left nothing.
                return ComponentInfoList != null && ComponentInfoList.Count > 0;
            }
        }

        /// <summary>
        /// TDAP内嵌组件实例
        /// </summary>
        public List<IEmbeddedTDAPComponent> EmbeddedComponentsInstance
        {
            get { return m_EmbeddedComponentsInstance; }
            private set { m_EmbeddedComponentsInstance = value; }
        }

        /// <summary>
        /// TDAP内嵌组件会话字典
        /// </summary>
        public Dictionary<string, object> EmbeddedComponentDic
        {
            // Values are either an IEmbeddedTDAPComponent or a Process, so readers type-test them;
            // only the first instance registered for an ID is kept.
            get { return m_EmbeddedComponentDic; }
            private set { m_EmbeddedComponentDic = value; }
        }


        /// <summary>
        /// TDAP 外部组件进程列表
        /// </summary>
        public List<Process> ExtractedComponentsProcess
        {
            // Holds every process this helper started, including ones whose ID already had a
            // dictionary entry; DisposeComponent closes all of them.
            get { return m_ExtraComponentsProcess; }
            private set { m_ExtraComponentsProcess = value; }
        }

        /// <summary>
        /// TDAP组件指定连接的仪器类型
        /// </summary>
        public TdapInstrumentType InstrumentType
        {
            // Left at its default unless the uutTypeid constructor sets it. It is passed to
            // Initialize for embedded components and as the first argument to external ones.
            get { return m_InstrumentType; }
            private set { m_InstrumentType = value; }
        }

        /// <summary>
        /// TDAP Device实例
        /// </summary>
        public TDAPDevice TDAPDevice
        {
            get { return m_TDAPDevice; }
            private set { m_TDAPDevice = value; }
        }

        /// <summary>
        /// 被占用的串口
        /// </summary>
        public List<string> OccupiedComPorts { get; set; }

        #endregion

        #region 构造函数

        /// <summary>
        /// Collections and the device are created before LoadComponentConfigs, so later methods
        /// never find them null; ComponentInfoList can still be null.
        /// </summary>
        public TDAPComponentHelper()
        {
            EmbeddedComponentsInstance = new List<IEmbeddedTDAPComponent>();

            ExtractedComponentsProcess = new List<Process>();

            TDAPDevice = new TDAPDevice();

            EmbeddedComponentDic = new Dictionary<string, object>();

            LoadComponentConfigs();
        }

        public TDAPComponentHelper(int uutTypeid)
            : this()
        {

            // Ids not listed in ConvertToTDAPInstrumentType give InstrumentTypeUnknown.
            InstrumentType = ConvertToTDAPInstrumentType(uutTypeid);

            TDAPDevice.InstrumentType = InstrumentType;


            if (ComponentInfoList != null)
            {
                // Keeps only components that have a supported-instrument entry for this type. With
                // InstrumentTypeUnknown, that means entries whose TypeID failed to parse or named
                // that member.
                ComponentInfoList = new ObservableCollection<TDAPComponentInfo>(ComponentInfoList?.Where(t => t.EmbeddedComponents.Any(x => x.InstrumentType == InstrumentType))?.ToList());
            }
        }
        #endregion


        #region 方法
        /// <summary>
        /// 按照系统设定加载组件配置文件
        /// </summary>
        private void LoadComponentConfigs()
        {
            // Without the folder, ComponentInfoList stays null rather than empty.
            if (!Directory.Exists(Cal2FileSystem.Instance.TDAPComponentFolderPath))
                return;

            ComponentInfoList = new ObservableCollection<TDAPComponentInfo>();

            // Searches every nested directory but not the root folder itself, so a config placed
            // directly in the root is not read.
            var dirs = Directory.GetDirectories(Cal2FileSystem.Instance.TDAPComponentFolderPath, "*", SearchOption.AllDirectories);
            foreach (var dir in dirs)
            {
                var configFile = Path.Combine(dir, "ComponentConfig.xml");
                if (!File.Exists(configFile))
                {
                    continue;
                }

                XmlDocument config = new XmlDocument();
                // A null resolver keeps the loader from fetching external DTDs or entities.
                config.XmlResolver = null;
                config.Load(configFile);

                //Component Info
                var componentInfoNode = config.SelectSingleNode("//TDAPComponent//ComponentInfo");
                // Only the first ComponentInfo element under a TDAPComponent element is read; a
                // config without one adds no component.
                if (componentInfoNode != null)
                {
                    var id = XmlHelper.GetAttributeStringValue(componentInfoNode, "Id");
                    var name = XmlHelper.GetAttributeStringValue(componentInfoNode, "Name");
                    var version = XmlHelper.GetAttributeStringValue(componentInfoNode, "Version");
                    var description = XmlHelper.GetAttributeStringValue(componentInfoNode, "Description");
                    bool isEmbedded;
                    // Accepts both true/false text and integers. "True" parses directly; "1" fails
                    // bool parsing, is then read as the int 1, and 1 > 0 gives true.
                    if (!bool.TryParse(XmlHelper.GetAttributeStringValue(componentInfoNode, "IsEmbedded"), out isEmbedded))
                        isEmbedded = XmlHelper.GetAttributeIntValue(componentInfoNode, "IsEmbedded") > 0;
                    // The EXE attribute is resolved against the component's own directory;
                    // Path.Combine returns it unchanged if it is already rooted.
                    var exe = Path.Combine(dir, XmlHelper.GetAttributeStringValue(componentInfoNode, "EXE"));

                    //Supported Instrument Info
                    var supportInstruments = new List<EmbeddedComponent>();

                    EmbeddedComponent ecItem = null;
                    // Unlike the ComponentInfo lookup, this path starts at the document root, so
                    // the root element must be TDAPComponent for any instruments to be found.
                    XmlNodeList instrumentList = config.SelectNodes("/TDAPComponent/SupportInstruments/Instrument");
                    if (instrumentList != null)
                    {
                        foreach (XmlNode instrumentNode in instrumentList)
                        {
                            var type = XmlHelper.GetAttributeStringValue(instrumentNode, "TypeID");
                            var entryPoint = XmlHelper.GetAttributeStringValue(instrumentNode, "EmbeddedEntryPoint");
                            ecItem = new EmbeddedComponent(type, entryPoint);
                            // Drops exact type-plus-entry-point duplicates. Two unparseable types
                            // with the same entry point collapse to one, because both become
                            // InstrumentTypeUnknown.
                            if (!supportInstruments.Any(t => t.InstrumentType == ecItem.InstrumentType && t.EntryPoint == ecItem.EntryPoint))
                                supportInstruments.Add(ecItem);
                        }
                    }
                    //Add Component
                    ComponentInfoList.Add(new TDAPComponentInfo(id, name, version, description, isEmbedded, exe, supportInstruments));

                    //对组件进行排序
                    var sortedList = ComponentInfoList.ToList();
                    // Re-sorting after every add keeps the list ordered by Name under
                    // culture-sensitive comparison. Each pass assigns a fresh collection through
                    // the property setter.
                    sortedList.Sort((x, y) => x.Name.CompareTo(y.Name));
                    ComponentInfoList = new ObservableCollection<TDAPComponentInfo>(sortedList);

                }
            }
        }

        /// <summary>
        /// 创建所有组件实例
        /// </summary>
        public void CreateComponentInstance()
        {
            // A missing component folder leaves the list null, so nothing happens.
            if (ComponentInfoList == null)
                return;

            List<Task> tasks = new List<Task>();

            //卸载选择改变的组件
            foreach (var componentInfo in ComponentInfoList)
            {
                // Unchecked components are torn down inline on the calling thread; ones never
                // started have no dictionary entry and are skipped.
                if (!componentInfo.Checked)
                {
                    object instance;
                    if (EmbeddedComponentDic.TryGetValue(componentInfo.ID, out instance))
                    {
                        if(instance is Process)
                        {
                            try
                            {
                                ExtractedComponentsProcess.Remove(instance as Process);
                                // Asks the window to close and kills the process when that request
                                // cannot be sent. The finally block kills and disposes it
                                // regardless, ignoring failures.
                                if (!(instance as Process).CloseMainWindow())
                                {
                                    (instance as Process).Kill();
                                }
                            }
                            catch
                            {

                            }
                            finally
                            {
                                try
                                {
                                    (instance as Process).Kill();
                                }
                                catch
                                {
                                }
                                (instance as Process).Dispose();
                            }
                        }   
                        
                        // Either kind of instance ends with its ID entry removed, so a later call
                        // can start the component again.
                        if(instance is IEmbeddedTDAPComponent)
                        {
                            EmbeddedComponentsInstance.Remove(instance as IEmbeddedTDAPComponent);
                            (instance as IEmbeddedTDAPComponent).Dispose();
                        }
                        EmbeddedComponentDic.Remove(componentInfo.ID);
                    }
                }
                else
                {
                    // Each checked component starts on its own task; shared lists and the
                    // dictionary are changed only inside lock(this).
                    tasks.Add(Task.Factory.StartNew(() =>
                   {
                       if (componentInfo.IsEmbedded)
                       {
                           // For embedded components ExeFile is the assembly path. A load or
                           // reflection failure faults this task and surfaces from Task.WaitAll as
                           // an AggregateException.
                           Assembly assembly = Assembly.LoadFrom(componentInfo.ExeFile);
                           var types = assembly.GetTypes();
                           foreach (var type in types)
                           {
                               // An entry point matches either the short type name or the
                               // namespace-qualified name.
                               if (componentInfo.EmbeddedComponents.Any(t => t.EntryPoint == type.Name || t.EntryPoint == type.FullName ))
                               {
                                   if (typeof(IEmbeddedTDAPComponent).IsAssignableFrom(type))
                                   {
                                       // Needs a public parameterless constructor. The instance is
                                       // built before the lock, so a duplicate may be created and
                                       // then discarded.
                                       IEmbeddedTDAPComponent componentInstance = (IEmbeddedTDAPComponent)Activator.CreateInstance(type);
                                       lock(this)
                                       {
                                           // At most one instance per concrete type is kept, so
                                           // calling this method again does not duplicate running
                                           // embedded components.
                                           if (!EmbeddedComponentsInstance.Any(t => t.GetType() == type))
                                           {
                                               //初始化
                                               componentInstance.Initialize(InstrumentType);
                                               EmbeddedComponentsInstance.Add(componentInstance);
                                               // If the ID is already mapped, the new instance is
                                               // still listed but cannot be reached through the
                                               // dictionary, so ConnectTDAPServer skips it.
                                               if (!EmbeddedComponentDic.ContainsKey(componentInfo.ID))
                                               {
                                                   EmbeddedComponentDic.Add(componentInfo.ID, componentInstance);
                                               }
                                           }
                                           else
                                           {
                                               // A duplicate instance is disconnected and then
                                               // dropped without being initialized.
                                               componentInstance.DisconnectTDAPServer();
                                           }
                                       }
                                   }
                               }
                           }
                          
                       }
                       else
                       {
                           if (!string.IsNullOrEmpty(componentInfo.ExeFile))
                           {
                               //判断组件是否被启动
                               var processList = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(componentInfo.ExeFile));
                               // Any running process with the same file name counts as started,
                               // whether or not this helper launched it, and nothing new is
                               // launched.
                               if (processList.Length == 0)
                               {
                                   lock (this)
                                   {
                                       CreateProcessInstance(componentInfo, ProcessWindowStyle.Minimized);
                                   }
                               }
                           }
                       }
                   }));
                    // Waits 500 ms after each task starts, so checked components are launched one
                    // after another; unchecked ones add no delay.
                    Thread.Sleep(500);
                }
            }

            // Returns only after every start task has finished.
            Task.WaitAll(tasks.ToArray());

        }


        /// <summary>
        /// 创建外部可执行文件进程实例
        /// </summary>
        /// <param name="componentInfo"></param>
        /// <param name="windowStyle"></param>
        private void CreateProcessInstance(TDAPComponentInfo componentInfo, ProcessWindowStyle windowStyle)
        {
            //InstrumentType ComPorts
            var args = new List<string>();
            // The command line is the instrument type name, optionally followed by the occupied
            // ports joined with commas. For example, PressureTransmitter with COM3 and COM5 gives
            // "PressureTransmitter COM3,COM5".
            args.Add(InstrumentType.ToString());
            // When OccupiedComPorts is null, the process receives only the instrument type
            // argument.
            if (OccupiedComPorts != null)
            {
                args.Add(string.Join(",", OccupiedComPorts));
            }

            ProcessStartInfo processInfo = new ProcessStartInfo()
            {
                FileName = componentInfo.ExeFile,
                Arguments = string.Join(" ", args),
                WindowStyle = windowStyle
            };
            var process = Process.Start(processInfo);

            // CreateComponentInstance calls this inside lock(this) because several tasks may reach
            // it at once, and the list and dictionary are not thread-safe.
            ExtractedComponentsProcess.Add(process);

            // An existing entry is never overwritten, so a stale Process must be removed first, as
            // SetCommunicationConfig does.
            if (!EmbeddedComponentDic.ContainsKey(componentInfo.ID))
            {
                EmbeddedComponentDic.Add(componentInfo.ID, process);
            }
        }

        /// <summary>
        /// 释放所有组件实例
        /// </summary>
        public void DisposeComponent()
        {
            // An exception escaping the inner handlers skips the remaining cleanup steps silently.
            try
            {
                if (EmbeddedComponentsInstance != null)
                {
                    foreach (var item in EmbeddedComponentsInstance)
                    {
                        item.Dispose();
                    }
                }

                if (ExtractedComponentsProcess != null)
                {
                    foreach (var process in ExtractedComponentsProcess)
                    {
                        //清除上一个已选择的组件
                        try
                        {
                            try
                            {
                                // Kills the process when the close request was sent; errors are
                                // ignored, and the Process is disposed either way.
                                if (process.CloseMainWindow())
                                {
                                    process.Kill();
                                }
                            }
                            catch
                            {
                            }
                        }
                        finally
                        {
                            process.Dispose();
                        }
                    }
                }
                // The collections are cleared but kept, so CreateComponentInstance can fill them
                // again.
                EmbeddedComponentsInstance?.Clear();

                ExtractedComponentsProcess?.Clear();

                EmbeddedComponentDic?.Clear();

                TDAPDevice?.Dispose();
            }
            catch
            {
            }
        }


        /// <summary>
        /// 设置通讯配置
        /// </summary>
        public void SetCommunicationConfig(TDAPComponentInfo componentInfo)
        {
            // Does nothing unless the component has an entry, which means CreateComponentInstance
            // or an earlier call here started it.
            if (EmbeddedComponentDic.ContainsKey(componentInfo.ID))
            {
                if (componentInfo.IsEmbedded)
                {
                    IEmbeddedTDAPComponent worker = EmbeddedComponentDic[componentInfo.ID] as IEmbeddedTDAPComponent;
                    worker.SetCommunicationConfig();
                }
                else
                {
                    // The external component is looked up by process name each time, because its
                    // registered Process may have exited.
                    var processList = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(componentInfo.ExeFile));
                    if (processList.Length == 0)
                    {
                        // Removes the stale entry first because CreateProcessInstance keeps an
                        // existing ID. The relaunch uses a normal window instead of a minimized
                        // one.
                        EmbeddedComponentDic.Remove(componentInfo.ID);
                        CreateProcessInstance(componentInfo, ProcessWindowStyle.Normal);
                    }
                    else
                    {
                        //若被启动, 则获取组件进程的主界面句柄,强制拉去窗口
                        SwitchToThisWindow(processList[0].MainWindowHandle, true);
                    }
                }
            }
        }

        /// <summary>
        /// 连接TDAPServer，并初始化Component
        /// </summary>
        /// <param name="iPAddress"></param>
        /// <param name="port"></param>
        public void ConnectTDAPServer(string iPAddress, int port)
        {
            // Only embedded instances connect here. Each is mapped back to its info through a
            // reverse dictionary lookup by reference, and the result goes into
            // ServiceConnectState.
            foreach (var componentInstance in EmbeddedComponentsInstance)
            {
                if (EmbeddedComponentDic.ContainsValue(componentInstance))
                {
                    // Linear scans of the dictionary and the list; instances missing from the
                    // dictionary were already skipped by the check above.
                    var key = EmbeddedComponentDic.FirstOrDefault(x => x.Value == componentInstance).Key;
                    var componentInfo = ComponentInfoList.Where(t => t.ID == key).FirstOrDefault();
                    componentInfo.ServiceConnectState = componentInstance.ConnectTDAPServer(iPAddress, port);
                }
            }
        }


        /// <summary>
        /// 重置TDAPComponentInfo
        /// </summary>
        public void RestComponentInfo()
        {
            // Clears the waiting-DUT count and numbers on every component, leaving Checked and
            // connection state as they are.
            ComponentInfoList.ForEach(t =>
            {
                t.DUTCount = 0;
                t.DUTFactoryNoList = string.Empty;
            });
        }


        /// <summary>
        /// 由UUT型号转换到TdapInstrument类型
        /// </summary>
        /// <param name="dutTypeID"></param>
        /// <returns></returns>
        private  static TdapInstrumentType ConvertToTDAPInstrumentType(int dutTypeID)
        {
            // Only the listed ids map to an instrument type. 400010 and 400060 both give
            // DigitalTemperatureIndicator, and any other id gives InstrumentTypeUnknown.
            switch (dutTypeID)
            {
                case 100300:
                    return TdapInstrumentType.PressureTransmitter;

                case 100200:
                    return TdapInstrumentType.DigitalPrssureGauge;

                case 1001210:
                    return TdapInstrumentType.DigitalBarometer;

                case 100600:
                    return TdapInstrumentType.PressureSensor;

                case 220010:
                    return TdapInstrumentType.TemperatureTransmitter;

                case 400010:
                case 400060:
                    return TdapInstrumentType.DigitalTemperatureIndicator;
            }
            return TdapInstrumentType.InstrumentTypeUnknown;
        }
        #endregion

        #region Win32

        /// <summary>
        /// Win32 call that SetCommunicationConfig uses, with fAltTab true, to bring a running
        /// external component's main window to the front.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SwitchToThisWindow")]
        private static extern bool SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

        #endregion
    }
}
