/*
 * Reads the UUT classification tree from the system configuration XML named by
 * ACalInstallerProfile.Current and answers lookups over it. Two static caches hold the result. The
 * main list is filled lazily on first access to UUTClassificationList or by
 * LoadUUTClassifications. A separate list holds only class 200 and is filled by
 * LoadUUTTemperatureClassifications. Each class carries its enabled UUT types, and each type
 * carries its enabled sub-types and calibrating period types. The query methods all read these
 * cached lists, so their answers reflect the filters applied at load time: disabled types dropped,
 * and under the XCalibration edition types without IsXCal dropped from the main list only.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;

namespace Cal2.Wpf.ModuleBase.Configuration
{
    public class UUTTypeHelper
    {
        /// <summary>
        /// Type IDs the add-UUT view (130) compares with, for which the code base knows no ID
        /// (UUTTypeConstant, SubUUTTypeConstant and UUTType.xml have none): values no configured
        /// type has, so those branches wait for the real IDs.
        /// </summary>
        public const int VacuumGuage = int.MinValue + 29;
        public const int VacuumAbsolute = int.MinValue + 30;
        public const int AverageAtmosphericBarometer = int.MinValue + 31;
        public const int DigitalPressureTransimitter = int.MinValue + 32;

        #region 器具分类列表

        /// <summary>
        /// Cache for the main classification list. It is null until the first load and is then
        /// replaced as a whole by each reload, so a caller still holding the old list keeps seeing
        /// the old objects.
        /// </summary>
        private static List<UUTClassification> _UUTClassificationList;


        /// <summary>
        /// Loads on first read through the reload path. After that every read returns the same
        /// cached list until LoadUUTClassifications(true) builds a new one.
        /// </summary>
        public static List<UUTClassification> UUTClassificationList
        {
            get
            {
                if (_UUTClassificationList == null)
                {
                    // Passing true here behaves the same as false would, since the field is null
                    // at this point.
                    LoadUUTClassifications(true);
                }
                return _UUTClassificationList;
            }
        }

        /// <summary>
        /// Cache for the class-200-only list built by LoadUUTTemperatureClassifications. It is
        /// independent of the main cache, so reloading one does not refresh the other.
        /// </summary>
        private static List<UUTClassification> _UUTTemperatureClassification;

        public static List<UUTClassification> UUTTemperatureClassification
        {
            get
            {
                if (_UUTTemperatureClassification == null)
                {
                    // Loaded once here; any later direct call to LoadUUTTemperatureClassifications
                    // replaces the cached list.
                    LoadUUTTemperatureClassifications();
                }
                return _UUTTemperatureClassification;
            }
        }

        /// <summary>
        /// 加载器具分类
        /// </summary>
        /// <returns></returns>
        public static List<UUTClassification> LoadUUTClassifications()
        {
            // Reuses the cache when one exists, so this overload reads the file at most once until
            // a forced reload.
            return LoadUUTClassifications(false);
        }

        /// <summary>
        /// 加载器具分类
        /// </summary>
        /// <returns></returns>
        public static List<UUTClassification> LoadUUTClassifications(bool reload)
        {
            // With reload false and a cache present the file is not read again. With reload true
            // the cache is always rebuilt from the file.
            if (!reload && _UUTClassificationList != null) return _UUTClassificationList;


            // The field is replaced before the file is read. If Load or parsing throws, the field
            // is left as an empty or partly filled list, and the getter then returns it without
            // loading again.
            _UUTClassificationList = new List<UUTClassification>();

            XmlDocument document = new XmlDocument();
            // With no resolver the document loads without fetching external resources such as a
            // referenced DTD.
            document.XmlResolver = null;
            document.Load(ACalInstallerProfile.Current.SysUUTTypeConfigFile);
            // Matches Class elements under a UUTClassifications element at any depth. Classes come
            // out in document order, and the lookups below that take the first match depend on
            // that order.
            var classNodes = document.SelectNodes("//UUTClassifications/Class");

            foreach (XmlNode classNode in classNodes)
            {



                var uutClass = new UUTClassification();
                uutClass.ClassID = XmlHelper.GetAttributeIntValue(classNode, "ID");

                uutClass.ResxName = XmlHelper.GetAttributeStringValue(classNode, "xKey");
                // The display name comes from the localized resource keyed by xKey. When that
                // lookup gives null or empty, the Name attribute is used instead; DefalutName
                // always holds the raw Name attribute.
                uutClass.Name = LanguageHelper.Instance.GetString(uutClass.ResxName);
                uutClass.DefalutName = XmlHelper.GetAttributeStringValue(classNode, "Name");
                if (string.IsNullOrEmpty(uutClass.Name))
                {
                    uutClass.Name = XmlHelper.GetAttributeStringValue(classNode, "Name");
                }
                uutClass.UUTTypeList = new ObservableCollection<UUTType>();

                var typeNodes = classNode.SelectNodes("UUTType");
                foreach (XmlNode typeNode in typeNodes)
                {
                    // Types whose IsEnable is not a positive number are dropped before any object
                    // is built.
                    var uutEnable = XmlHelper.GetAttributeIntValue(typeNode, "IsEnable") > 0;
                    if (!uutEnable)
                    {
                        continue;
                    }

                    // Under the XCalibration edition a type must also carry a positive IsXCal.
                    // This filter exists only in this loader, not in the temperature loader, and
                    // it is not applied to sub-types.
                    if (ACalInstallerProfile.Current.InstallerParameter.SoftVersion == Dongles.Client.Interfaces.WelteNixwareVersion.XCalibration)
                    {
                        //"IsXCal" -> X 系统支持
                        var uutXCal = XmlHelper.GetAttributeIntValue(typeNode, "IsXCal") > 0;
                        if (!uutXCal)
                        {
                            continue;
                        }
                    }
                    
                    var uutType = new UUTType();
                    uutType.UUTTypeID = XmlHelper.GetAttributeIntValue(typeNode, "ID");
                    // Each type carries its class ID, so a caller can get from a type back to its
                    // class.
                    uutType.ClassID = uutClass.ClassID;
                    uutType.ResxName = XmlHelper.GetAttributeStringValue(typeNode, "xKey");
                    uutType.Name = LanguageHelper.Instance.GetString(uutType.ResxName);
                    // DefaultName strips every space from the Name attribute. For example,
                    // Name="Digital Thermometer" gives DefaultName "DigitalThermometer", while a
                    // fallback display name keeps the spaces.
                    uutType.DefaultName = XmlHelper.GetAttributeStringValue(typeNode, "Name").Replace(" ", "");
                    if (string.IsNullOrEmpty(uutType.Name))
                    {
                        uutType.Name = XmlHelper.GetAttributeStringValue(typeNode, "Name");
                    }
                    uutType.GroupResxName = XmlHelper.GetAttributeStringValue(typeNode, "GroupKey");
                    uutType.GroupName = XmlHelper.GetAttributeStringValue(typeNode, "GroupName");
                    // Test data management ends up true when any of IsTestDataManagement,
                    // IsCalibration or IsTaskManagement is positive; for example 0, 1, 0 still
                    // gives true. The two overrides must stay after the reads they overwrite.
                    uutType.SupportTestDataManagement = XmlHelper.GetAttributeIntValue(typeNode, "IsTestDataManagement") > 0;
                    uutType.SupportCalibration = XmlHelper.GetAttributeIntValue(typeNode, "IsCalibration") > 0;
                    if (uutType.SupportCalibration) uutType.SupportTestDataManagement = true; //支持校准细分必然支持测试数据管理
                    uutType.SupportTaskManagement = XmlHelper.GetAttributeIntValue(typeNode, "IsTaskManagement") > 0;
                    if (uutType.SupportTaskManagement) uutType.SupportTestDataManagement = true; //支持任务管理细分必然支持测试数据管理
                    // An absent or empty IsUUTManagement means supported. Only a present value
                    // that is not positive turns it off; for example IsUUTManagement="0" gives
                    // false.
                    var uutManagementStr = XmlHelper.GetAttributeStringValue(typeNode, "IsUUTManagement");
                    if (string.IsNullOrEmpty(uutManagementStr))
                    {
                        //默认支持台账管理
                        uutType.SupportUUTManagement = true;
                    }
                    else
                    {
                        uutType.SupportUUTManagement = XmlHelper.GetAttributeIntValue(typeNode, "IsUUTManagement") > 0;
                    }

                    uutType.SupportCalTaskMgr = XmlHelper.GetAttributeBooleanValue(typeNode, "CalTaskMgr");
                    uutType.SupportCalDataTaskMgr = XmlHelper.GetAttributeBooleanValue(typeNode, "CalDataTaskMgr");
                    uutType.SupportHistoricalDataAnalysis = XmlHelper.GetAttributeBooleanValue(typeNode, "HistoricalDataAnalysis");


                    // Always true at this point, because disabled types were skipped above.
                    uutType.Enabled = XmlHelper.GetAttributeIntValue(typeNode, "IsEnable") > 0;
                    uutType.SolutionRequiredInterfaces = XmlHelper.GetAttributeStringValue(typeNode, "SolutionRequiredInterfaces");
                    uutType.SolutionOptionsInterfaces = XmlHelper.GetAttributeStringValue(typeNode, "SolutionOptionsInterfaces");
                    uutType.SolutionAtLeastOneInterfaces = XmlHelper.GetAttributeStringValue(typeNode, "SolutionAtLeastOneInterfaces");

                    // Sub-types get no ClassID, group or management flags. Only enabled ones are
                    // kept, so the sub-type lookups below never find a disabled one.
                    uutType.SubUUTTypeList = new ObservableCollection<UUTType>();
                    var subTypeNodes = typeNode.SelectNodes("SubUUTType");
                    foreach (XmlNode subTypeNode in subTypeNodes)
                    {
                        var subType = new UUTType();
                        subType.UUTTypeID = XmlHelper.GetAttributeIntValue(subTypeNode, "ID");
                        subType.ResxName = XmlHelper.GetAttributeStringValue(subTypeNode, "xKey");
                        subType.Name = LanguageHelper.Instance.GetString(subType.ResxName);
                        subType.DefaultName = XmlHelper.GetAttributeStringValue(subTypeNode, "Name").Replace(" ", "");
                        if (string.IsNullOrEmpty(subType.Name))
                        {
                            subType.Name = XmlHelper.GetAttributeStringValue(subTypeNode, "Name");
                        }
                        subType.SupportCalibration = XmlHelper.GetAttributeIntValue(subTypeNode, "IsCalibration") > 0;
                        subType.SupportTaskManagement = XmlHelper.GetAttributeIntValue(subTypeNode, "IsTaskManagement") > 0;
                        subType.Enabled = XmlHelper.GetAttributeIntValue(subTypeNode, "IsEnable") > 0;

                        if (subType.Enabled) uutType.SubUUTTypeList.Add(subType);
                    }

                    uutType.CalibratingPeriodTypeList = new ObservableCollection<CalibratingPeriodType>();
                    var periodTypeNodes = typeNode.SelectNodes("PeriodType");
                    // Each PeriodType element becomes an entry listing the IDs from its
                    // SupportedTypeID children. An element with no such children is skipped, so a
                    // type whose PeriodType elements all lack them ends up with an empty period
                    // list rather than the default.
                    if (periodTypeNodes != null && periodTypeNodes.Count > 0)
                    {
                        foreach (XmlNode periodTypeNode in periodTypeNodes)
                        {
                            var supportTypeNodes = periodTypeNode.SelectNodes("SupportedTypeID");
                            if (supportTypeNodes == null || supportTypeNodes.Count == 0) continue;

                            var periodType = new CalibratingPeriodType();
                            periodType.SubUUTTypeIDList = new List<int>();
                            foreach (XmlNode subNode in supportTypeNodes)
                            {
                                // Each SupportedTypeID child adds its ID attribute, in document
                                // order.
                                periodType.SubUUTTypeIDList.Add(XmlHelper.GetAttributeIntValue(subNode, "ID"));
                            }
                            periodType.ResxName = XmlHelper.GetAttributeStringValue(periodTypeNode, "xKey");
                            periodType.Name = LanguageHelper.Instance.GetString(periodType.ResxName);
                            if (string.IsNullOrEmpty(periodType.Name))
                            {
                                periodType.Name = XmlHelper.GetAttributeStringValue(periodTypeNode, "Name");
                            }
                            // DefaultValue and DefaultDateTypeID are taken as read, with no check
                            // and no fallback to the fixed values used in the branch below.
                            periodType.DefaultValue = XmlHelper.GetAttributeIntValue(periodTypeNode, "DefaultValue");
                            periodType.DefaultDateTypeID = XmlHelper.GetAttributeIntValue(periodTypeNode, "DefaultDateTypeID");

                            uutType.CalibratingPeriodTypeList.Add(periodType);
                        }
                    }
                    else
                    {
                        // With no PeriodType elements at all, one default entry is made. It reuses
                        // the type's resource key and display name, has an empty SubUUTTypeIDList,
                        // and takes the fixed defaults 12 and 30.
                        var periodType = new CalibratingPeriodType();
                        periodType.SubUUTTypeIDList = new List<int>();

                        periodType.ResxName = uutType.ResxName;
                        periodType.Name = uutType.Name;
                        periodType.DefaultValue = 12;
                        periodType.DefaultDateTypeID = 30;

                        uutType.CalibratingPeriodTypeList.Add(periodType);
                    }

                    // Classes are added even when every type was filtered out, so a class can sit
                    // in the list with an empty UUTTypeList. Methods below that need types check
                    // Count.
                    uutClass.UUTTypeList.Add(uutType);
                }


                _UUTClassificationList.Add(uutClass);
            }
            return _UUTClassificationList;
        }

        /// <summary>
        /// Builds the temperature cache from the same file with the same per-type parsing as the
        /// main loader. It keeps only the class whose ID is 200 and applies no IsXCal filter, so
        /// under the XCalibration edition it can hold types the main list lacks. It always rereads
        /// the file and replaces the cache.
        /// </summary>
        public static List<UUTClassification> LoadUUTTemperatureClassifications()
        {
            _UUTTemperatureClassification = new List<UUTClassification>();

            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(ACalInstallerProfile.Current.SysUUTTypeConfigFile);
            var classNodes = document.SelectNodes("//UUTClassifications/Class");

            foreach (XmlNode classNode in classNodes)
            {



                var uutClass = new UUTClassification();
                uutClass.ClassID = XmlHelper.GetAttributeIntValue(classNode, "ID");
                // Every other class is skipped before its name or types are read. If no class has
                // ID 200, the result is an empty list.
                if (uutClass.ClassID != 200) continue;

                uutClass.ResxName = XmlHelper.GetAttributeStringValue(classNode, "xKey");
                uutClass.Name = LanguageHelper.Instance.GetString(uutClass.ResxName);
                uutClass.DefalutName = XmlHelper.GetAttributeStringValue(classNode, "Name");
                if (string.IsNullOrEmpty(uutClass.Name))
                {
                    uutClass.Name = XmlHelper.GetAttributeStringValue(classNode, "Name");
                }
                uutClass.UUTTypeList = new ObservableCollection<UUTType>();

                var typeNodes = classNode.SelectNodes("UUTType");
                foreach (XmlNode typeNode in typeNodes)
                {
                    var uutEnable = XmlHelper.GetAttributeIntValue(typeNode, "IsEnable") > 0;
                    if (!uutEnable)
                    {
                        continue;
                    }
                    var uutType = new UUTType();
                    uutType.UUTTypeID = XmlHelper.GetAttributeIntValue(typeNode, "ID");

                    uutType.ClassID = uutClass.ClassID;

                    uutType.ResxName = XmlHelper.GetAttributeStringValue(typeNode, "xKey");
                    uutType.Name = LanguageHelper.Instance.GetString(uutType.ResxName);
                    uutType.DefaultName = XmlHelper.GetAttributeStringValue(typeNode, "Name").Replace(" ", "");
                    if (string.IsNullOrEmpty(uutType.Name))
                    {
                        uutType.Name = XmlHelper.GetAttributeStringValue(typeNode, "Name");
                    }

                    uutType.GroupResxName = XmlHelper.GetAttributeStringValue(typeNode, "GroupKey");
                    uutType.GroupName = XmlHelper.GetAttributeStringValue(typeNode, "GroupName");

                    uutType.SupportTestDataManagement = XmlHelper.GetAttributeIntValue(typeNode, "IsTestDataManagement") > 0;
                    uutType.SupportCalibration = XmlHelper.GetAttributeIntValue(typeNode, "IsCalibration") > 0;
                    if (uutType.SupportCalibration) uutType.SupportTestDataManagement = true; //支持校准细分必然支持测试数据管理
                    uutType.SupportTaskManagement = XmlHelper.GetAttributeIntValue(typeNode, "IsTaskManagement") > 0;
                    if (uutType.SupportTaskManagement) uutType.SupportTestDataManagement = true; //支持任务管理细分必然支持测试数据管理
                    var uutManagementStr = XmlHelper.GetAttributeStringValue(typeNode, "IsUUTManagement");
                    if (string.IsNullOrEmpty(uutManagementStr))
                    {
                        //默认支持台账管理
                        uutType.SupportUUTManagement = true;
                    }
                    else
                    {
                        uutType.SupportUUTManagement = XmlHelper.GetAttributeIntValue(typeNode, "IsUUTManagement") > 0;
                    }

                    uutType.SupportCalTaskMgr = XmlHelper.GetAttributeBooleanValue(typeNode, "CalTaskMgr");
                    uutType.SupportCalDataTaskMgr = XmlHelper.GetAttributeBooleanValue(typeNode, "CalDataTaskMgr");
                    uutType.SupportHistoricalDataAnalysis = XmlHelper.GetAttributeBooleanValue(typeNode, "HistoricalDataAnalysis");

                    uutType.Enabled = XmlHelper.GetAttributeIntValue(typeNode, "IsEnable") > 0;
                    uutType.SolutionRequiredInterfaces = XmlHelper.GetAttributeStringValue(typeNode, "SolutionRequiredInterfaces");
                    uutType.SolutionOptionsInterfaces = XmlHelper.GetAttributeStringValue(typeNode, "SolutionOptionsInterfaces");
                    uutType.SolutionAtLeastOneInterfaces = XmlHelper.GetAttributeStringValue(typeNode, "SolutionAtLeastOneInterfaces");

                    uutType.SubUUTTypeList = new ObservableCollection<UUTType>();
                    var subTypeNodes = typeNode.SelectNodes("SubUUTType");
                    foreach (XmlNode subTypeNode in subTypeNodes)
                    {
                        var subType = new UUTType();
                        subType.UUTTypeID = XmlHelper.GetAttributeIntValue(subTypeNode, "ID");
                        subType.ResxName = XmlHelper.GetAttributeStringValue(subTypeNode, "xKey");
                        subType.Name = LanguageHelper.Instance.GetString(subType.ResxName);
                        subType.DefaultName = XmlHelper.GetAttributeStringValue(subTypeNode, "Name").Replace(" ", "");
                        if (string.IsNullOrEmpty(subType.Name))
                        {
                            subType.Name = XmlHelper.GetAttributeStringValue(subTypeNode, "Name");
                        }
                        subType.SupportCalibration = XmlHelper.GetAttributeIntValue(subTypeNode, "IsCalibration") > 0;
                        subType.SupportTaskManagement = XmlHelper.GetAttributeIntValue(subTypeNode, "IsTaskManagement") > 0;
                        subType.Enabled = XmlHelper.GetAttributeIntValue(subTypeNode, "IsEnable") > 0;

                        if (subType.Enabled) uutType.SubUUTTypeList.Add(subType);
                    }

                    uutType.CalibratingPeriodTypeList = new ObservableCollection<CalibratingPeriodType>();
                    var periodTypeNodes = typeNode.SelectNodes("PeriodType");
                    if (periodTypeNodes != null && periodTypeNodes.Count > 0)
                    {
                        foreach (XmlNode periodTypeNode in periodTypeNodes)
                        {
                            var supportTypeNodes = periodTypeNode.SelectNodes("SupportedTypeID");
                            if (supportTypeNodes == null || supportTypeNodes.Count == 0) continue;

                            var periodType = new CalibratingPeriodType();
                            periodType.SubUUTTypeIDList = new List<int>();
                            foreach (XmlNode subNode in supportTypeNodes)
                            {
                                periodType.SubUUTTypeIDList.Add(XmlHelper.GetAttributeIntValue(subNode, "ID"));
                            }
                            periodType.ResxName = XmlHelper.GetAttributeStringValue(periodTypeNode, "xKey");
                            periodType.Name = LanguageHelper.Instance.GetString(periodType.ResxName);
                            if (string.IsNullOrEmpty(periodType.Name))
                            {
                                periodType.Name = XmlHelper.GetAttributeStringValue(periodTypeNode, "Name");
                            }
                            periodType.DefaultValue = XmlHelper.GetAttributeIntValue(periodTypeNode, "DefaultValue");
                            periodType.DefaultDateTypeID = XmlHelper.GetAttributeIntValue(periodTypeNode, "DefaultDateTypeID");

                            uutType.CalibratingPeriodTypeList.Add(periodType);
                        }
                    }
                    else
                    {
                        var periodType = new CalibratingPeriodType();
                        periodType.SubUUTTypeIDList = new List<int>();

                        periodType.ResxName = uutType.ResxName;
                        periodType.Name = uutType.Name;
                        periodType.DefaultValue = 12;
                        periodType.DefaultDateTypeID = 30;

                        uutType.CalibratingPeriodTypeList.Add(periodType);
                    }

                    uutClass.UUTTypeList.Add(uutType);
                }


                _UUTTemperatureClassification.Add(uutClass);
            }
            return _UUTTemperatureClassification;
        }

        /// <summary>
        /// 获得器具分类
        /// </summary>
        /// <param name="classID"></param>
        /// <returns></returns>
        public static UUTClassification GetUUTClassification(int classID)
        {
            // Returns the first class with the given ID in document order, or null when none
            // matches. Reading the property loads the file if no cache exists yet.
            var r = UUTClassificationList.Where(t => t.ClassID == classID);
            if (r == null) return null;
            var re = r.ToArray();
            return re.Length == 0 ? null : re[0];
        }

        /// <summary>
        /// 获得所有器具
        /// </summary>
        /// <param name="classID"></param>
        /// <returns></returns>
        public static ObservableCollection<UUTType> GetUUTTypes(int classID)
        {
            ObservableCollection<UUTType> uutList = new ObservableCollection<UUTType>();
            var obj = GetUUTClassification(classID);
            if (obj != null)
            {
                // Returns a new collection over the same UUTType objects. Adding or removing items
                // leaves the cache untouched, but changing a type's properties changes the cached
                // type.
                return new ObservableCollection<UUTType>(obj.UUTTypeList);
            }

            // Null, not an empty collection, when the class ID is unknown. Several callers below
            // turn that into an empty collection with ??.
            return null;
        }

        /// <summary>
        /// 获得具有测量不确定度的器具
        /// </summary>
        /// <param name="classID"></param>
        /// <returns></returns>
        public static ObservableCollection<UUTType> GetMeasuringUncertaintyUUTTypes(int classID)
        {
            // Keeps every type of the class except one excluded type ID. A null result for an
            // unknown class passes straight through.
            var uutList = GetUUTTypes(classID);
            if (uutList == null) return null;

            return new ObservableCollection<UUTType>(uutList.Where(t => (t.UUTTypeID != UUTTypeConstant.T_MULTIPLEX_CHANNEL_SWITCH))); //光照度计不支持
        }

        /// <summary>
        /// 支持 '台账管理' 温度器具
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<UUTType> GetSupportUUTManagementTemperatureUUTTypes()
        {
            // Reads class 200 from the main list, with XCal filtering applied, not from the
            // separate temperature cache. An unknown class yields an empty result rather than
            // null.
            var uutList = GetUUTTypes(200) ?? new ObservableCollection<UUTType>();  //所有温度相关器具
            return new ObservableCollection<UUTType>(uutList.Where(t => t.SupportUUTManagement));
        }

        /// <summary>
        /// 支持 '台账管理' 温湿度器具
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<UUTType> GetSupportUUTManagementThermohygrometerUUTTypes()
        {
            // Same filter as the temperature variant, applied to class 600.
            var uutList = GetUUTTypes(600) ?? new ObservableCollection<UUTType>();  //所有温湿度相关器具 Thermohygrometer
            return new ObservableCollection<UUTType>(uutList.Where(t => t.SupportUUTManagement));
        }

        /// <summary>
        /// 支持 '台账管理' 电学器具
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<UUTType> GetSupportUUTManagementElectricalUUTTypes()
        {
            // Same filter, applied to class 700.
            var uutList = GetUUTTypes(700) ?? new ObservableCollection<UUTType>();  //所有电学相关器具
            return new ObservableCollection<UUTType>(uutList.Where(t => t.SupportUUTManagement));
        }

        /// <summary>
        /// 获得温度传感器等级相关的器具
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<UUTType> GetTemperatureSensorLevelUUTTypes()
        {
            // Keeps the class-200 types whose ID is one of four constants. Types that were not
            // loaded are simply absent, so the result may hold fewer than four or none.
            var uutList = GetUUTTypes(200) ?? new ObservableCollection<UUTType>();  //所有温度相关器具
            var returnUUTList = uutList.Where(
                uutType => uutType.UUTTypeID == UUTTypeConstant.T_NOBLE_METAL_TC ||
                           uutType.UUTTypeID == UUTTypeConstant.T_CHEAP_METAL_TC ||
                           uutType.UUTTypeID == UUTTypeConstant.T_NOBLE_METAL_STDS ||
                           uutType.UUTTypeID == UUTTypeConstant.T_RTD);


            if (returnUUTList != null) return new ObservableCollection<UUTType>(returnUUTList);
            return new ObservableCollection<UUTType>();
        }

        /// <summary>
        /// 获得器具
        /// </summary>
        /// <param name="uutID"></param>
        /// <returns></returns>
        public static UUTType GetUUTType(int uutID)
        {
            // Searches the top-level types of every class, in class then type order, and returns
            // the first ID match. Sub-type IDs are not searched here, so they give null.
            var r = from uutClass in UUTClassificationList
                    from uutType in uutClass.UUTTypeList
                    where uutType.UUTTypeID == uutID
                    select uutType;

            var re = r.ToArray();
            return re.Length == 0 ? null : re[0];
        }
        /// <summary>
        /// The display name of a top-level UUT type (as GetUUTType finds it), or an empty string
        /// when the ID is unknown.
        /// </summary>
        public static string GetUUTTypeChineseName(int uutTypeID)
        {
            UUTType uutType = GetUUTType(uutTypeID);
            return uutType == null ? string.Empty : uutType.Name;
        }
        public static UUTType GetTemperatureUUTType(int uutID)
        {
            // Same search over the temperature cache, which holds only class 200 without the XCal
            // filter. The first read of UUTTemperatureClassification triggers its load.
            var r = from uutClass in UUTTemperatureClassification
                    from uutType in uutClass.UUTTypeList
                    where uutType.UUTTypeID == uutID
                    select uutType;

            var re = r.ToArray();
            return re.Length == 0 ? null : re[0];
        }

        public static UUTType GetFirstUUTType()
        {
            // Looks only at the first class. If it has no types, the result is null even when
            // later classes have some.
            if (UUTClassificationList == null || UUTClassificationList.Count == 0
                || UUTClassificationList[0].UUTTypeList == null || UUTClassificationList[0].UUTTypeList.Count == 0) return null;
            return UUTClassificationList[0].UUTTypeList[0];

        }

        public static UUTType GetUUTTypeBySubUUTTypeID(int subTypeID)
        {
            // Returns the parent type of the first sub-type with this ID. Disabled sub-types were
            // never stored, so their IDs give null.
            var r = from uutClass in UUTClassificationList
                    from uutType in uutClass.UUTTypeList
                    from subType in uutType.SubUUTTypeList
                    where subType.UUTTypeID == subTypeID
                    select uutType;

            var re = r.ToArray();
            return re.Length == 0 ? null : re[0];
        }

        public static UUTType GetTemperatureUUTTypeBySubUUTTypeID(int subTypeID)
        {
            // Same parent lookup, run over the temperature cache.
            var r = from uutClass in UUTTemperatureClassification
                    from uutType in uutClass.UUTTypeList
                    from subType in uutType.SubUUTTypeList
                    where subType.UUTTypeID == subTypeID
                    select uutType;

            var re = r.ToArray();
            return re.Length == 0 ? null : re[0];
        }

        /// <summary>
        /// 获得器具子类型
        /// </summary>
        /// <param name="uutSubID"></param>
        /// <returns></returns>
        public static UUTType GetUUTSubType(int uutSubID)
        {
            // Returns the sub-type object itself rather than its parent. When two parents list the
            // same sub-type ID, the first in load order wins.
            var r = from uutClass in UUTClassificationList
                    from uutType in uutClass.UUTTypeList
                    from subType in uutType.SubUUTTypeList
                    where subType.UUTTypeID == uutSubID
                    select subType;

            var re = r.ToArray();
            return re.Length == 0 ? null : re[0];
        }
        /// <summary>
        /// Sub-type lookup over the temperature cache, loading that cache on first use.
        /// </summary>
        public static UUTType GetTemperatureSubUUTType(int uutSubID)
        {
            var r = from uutClass in UUTTemperatureClassification
                    from uutType in uutClass.UUTTypeList
                    from subType in uutType.SubUUTTypeList
                    where subType.UUTTypeID == uutSubID
                    select subType;

            var re = r.ToArray();
            return re.Length == 0 ? null : re[0];
        }

        /// <summary>
        /// 判断是否包含该分类
        /// </summary>
        /// <param name="uutClassID"></param>
        /// <returns></returns>
        public static bool IsContainClassification(int uutClassID)
        {

            // True only when the class exists and kept at least one type after load-time
            // filtering. A class whose types were all dropped at load counts as absent.
            var r = UUTClassificationList.Where(t => t.ClassID == uutClassID && t.UUTTypeList != null && t.UUTTypeList.Count > 0);
            var re = r.ToArray();
            return re.Length == 0 ? false : true;

        }

        /// <summary>
        /// 判断是否包含流程仪器器具分类
        /// </summary>
        /// <returns></returns>
        public static bool IsContainProcessClassification()
        {
            // Returns true at the first process class ID that has at least one loaded type, in the
            // order the constant list gives. Returns false when none does or the list is empty.
            var InstrumentClassifications = UUTClassificationConstant.GetProcessInstrumentClassications();
            foreach (var uutClassID in InstrumentClassifications)
            {

                var r = UUTClassificationList.Where(t => t.ClassID == uutClassID && t.UUTTypeList != null && t.UUTTypeList.Count > 0);
                var re = r.ToArray();

                if (re.Length !=0) return true;
            }
            return false;
        }


        /// <summary>
        /// 判断是否使用流程识别工具
        /// </summary>
        /// <returns></returns>
        public static bool CanUseProcessRecognizer()
        {
            // Both checks go through IsContain, so they depend on the types kept in the main list,
            // including the XCal filter.
            return IsContain(400060) || //XCAL-RX-继电器
                   IsContain(400010); //XCAL-TX-继电器

        }
        /// <summary>
        /// 判断是否使用压力识别工具
        /// </summary>
        /// <returns></returns>
        public static bool CanUsePressureRecognizer()
        {
            // True when any of the five pressure types is loaded; evaluation stops at the first
            // one found.
            return IsContain(100100) || //标准指针压力表
                   IsContain(100105) || //标准弹簧管压力表
                   IsContain(100110) || //电子压力表
                   IsContain(100200) || //数字压力计
                   IsContain(100300);  //活塞式压力计

        }
        /// <summary>
        /// 判断是否使用电学识别工具
        /// </summary>
        /// <returns></returns>
        public static bool CanUseElectricRecognizer()
        {
            // Depends on a single top-level type ID being loaded.
            return IsContain(700010);// '电测仪表'

        }

        /// <summary>
        /// 判断是否包含该器具类型
        /// </summary>
        /// <param name="uutTypeID"></param>
        /// <returns></returns>
        public static bool IsContain(int uutTypeID)
        {
            // Searches top-level types only, so a sub-type ID gives false even when that sub-type
            // is loaded.
            var r = from uutClass in UUTClassificationList
                    from uutType in uutClass.UUTTypeList
                    where uutType.UUTTypeID == uutTypeID
                    select uutType;
            var re = r.ToArray();
            return re.Length == 0 ? false : true;
        }

        /// <summary>
        /// Builds a WPF pack URI to a PNG in the Images folder of the Cal2 assembly. Zero maps to
        /// instrument.png and any other value to its decimal text; for example 200 gives
        /// Images/200.png.
        /// </summary>
        public static string GetUUTTypeIconString(int uutIndex)
        {
            string baseUri = @"pack://application:,,,/Cal2;component/Images/{0}.png";
            if (uutIndex.ToString().Equals("0"))
            {
                return string.Format(baseUri, "instrument");
            }
            else
            {
                return string.Format(baseUri, uutIndex.ToString());
            }
        }
        /// <summary>
        /// 是否支持任务管理
        /// </summary>
        /// <param name="uutTypeID"></param>
        /// <returns></returns>
        public static bool IsSupportTaskManagement(int uutTypeID)
        {
            // False for an unknown ID or for a sub-type ID, since GetUUTType searches only
            // top-level types. Otherwise it returns the flag as loaded.
            var uut = GetUUTType(uutTypeID);
            if (uut == null) return false;
            return uut.SupportTaskManagement;
        }

        /// <summary>
        /// 是否支持数据任务管理
        /// </summary>
        /// <param name="uutTypeID"></param>
        /// <returns></returns>
        public static bool IsSupportCalDataTaskManagement(int uutTypeID)
        {
            // Same lookup as IsSupportTaskManagement but reads the CalDataTaskMgr flag.
            var uut = GetUUTType(uutTypeID);
            if (uut == null) return false;
            return uut.SupportCalDataTaskMgr;
        }

        /// <summary>
        /// 获得所有类型
        /// </summary>
        /// <returns></returns>
        public static List<int> GetAllUUTTypeIDList()
        {
            // Flattens the top-level type IDs of every class in load order. Duplicates are kept,
            // and classes with no types add nothing.
            var typeList = UUTClassificationList.SelectMany(c => c.UUTTypeList, (c, u) => u.UUTTypeID);

            return typeList.ToList();
        }

        /// <summary>
        /// 获得所有分类
        /// </summary>
        /// <returns></returns>
        public static List<int> GetAllUUTClassificationIDList()
        {
            // Leaves out classes whose types were all dropped at load, unlike
            // GetSupportUncertaintyUUTClassType.
            var typeList = UUTClassificationList.Where(c => c.UUTTypeList != null && c.UUTTypeList.Count > 0).Select(c => c.ClassID);

            return typeList.ToList();
        }

        /// <summary>
        /// 获得温度传感器的器具类型列表
        /// </summary>
        /// <returns></returns>
        public static List<UUTType> GetTemperatureSenosrTypeList()
        {
            // Concatenates the sub-types of three types in this fixed order. Each of the three
            // must be present in the main list, because the result of GetUUTType is used without a
            // null check.
            List<UUTType> list = new List<UUTType>();

            list.AddRange(GetUUTType(UUTTypeConstant.T_NOBLE_METAL_TC).SubUUTTypeList);
            list.AddRange(GetUUTType(UUTTypeConstant.T_CHEAP_METAL_TC).SubUUTTypeList);
            list.AddRange(GetUUTType(UUTTypeConstant.T_RTD).SubUUTTypeList);

            return list;
        }


        /// <summary>
        /// 是否包含了百分表或千分表
        /// </summary>
        /// <param name="uutTypeID"></param>
        /// <returns></returns>
        public static bool IsContainDialGauge(int uutTypeID)
        {
            // Tests membership in a fixed list of IDs, independent of what the configuration
            // loaded. It returns true for these IDs even when they are not installed.
            List<int> DialGauges = new List<int>() { 
                100100,//标准指针压力表
                100110,//电子压力表
                100900, //百分表
                1001000, //千分表
                210020,//汽车车速里程表示值误差行驶试验台
                210010 //汽车车速里程表示值误差滚筒试验台
            };
            return DialGauges.Exists(t => t == uutTypeID);
        }


        public static ObservableCollection<UUTClassification> GetSupportUncertaintyUUTClassType()
        {
            // Keeps classes 100, 200 and 600 in list order, even when their type lists are empty,
            // and returns a new collection on each call.
            return new ObservableCollection<UUTClassification>(UUTClassificationList.Where(t => (t.ClassID == 100 || t.ClassID == 200 || t.ClassID == 600)));
        }

        #endregion
    }
}
