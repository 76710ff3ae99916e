/*
 * Builds a static table of licensable software modules, sets their permissions from a license, and
 * keeps per-module trial records in several mirrored XML files under the user and common profile
 * folders. InitializeModules must run first to fill SoftModules from the LicenseModuleType enum.
 * LoadLicenseInfo, called directly or through LoadActivationFile, then raises modules to Granted,
 * and LoadTrialModules adds Trialing or Expired states from the trial file to modules not yet
 * granted. CopyEachOther keeps the trial files in step by recreating any missing copy from the
 * last existing one, and UpdateTrialDataFile rewrites every copy on each update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cal2.Dongles.Client.Interfaces
{
    /// <summary>
    /// 激活信息助手
    /// </summary>
    public class LicenseModuleHelper
    {
        /// <summary>
        ///     获取公共用户目录
        /// </summary>
        static string allUsersProfileDir
        {
            // The parent of the common Pictures folder is used as the shared profile root. If that
            // throws, the parent of the common Music folder is tried, and null is returned when
            // both fail. The catch also covers a DirectoryInfo whose Parent is null, because
            // dereferencing it throws inside the try.
            get
            {
                //当用户以非管理员账号运行的时候 Win7 以上系统会抛出异常 暂用GetFolderPath
                try
                {
                    var dir = new System.IO.DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonPictures));
                    return dir.Parent.FullName;
                }
                catch
                {
                    try
                    {
                        var dirEx = new System.IO.DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonMusic));
                        return dirEx.Parent.FullName;
                    }
                    catch
                    {
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// 用户配置文件夹路径
        /// </summary>
        public static string AppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

        /// <summary>
        /// 模块试用文件路径
        /// </summary>
        public static string[] ModuleTrialDataFilePaths = new[] 
        {
            AppDataPath + @"\Microsoft\CLR Core Config\cc3m.dll",
            AppDataPath + @"\Microsoft\MongoWIC\lacaapim.dat",
            AppDataPath + @"\Microsoft\XPerformance\directXm.bin",
            System.IO.Path.Combine(allUsersProfileDir, @"AppData", "Roaming", "Microsoft Office Profile\\clrm.bin"),
        };

        /// <summary>
        /// 激活劵软件模块表
        /// </summary>
        public static List<LicenseModuleInfo> SoftModules { get; set; }

        /// <summary>
        /// 被禁用的软件模块表
        /// </summary>
        public static List<LicenseModuleInfo> DisableSoftModules { get; set; }

        /// <summary>
        ///     提示过的模块列表
        /// </summary>
        public static List<int> RemindedModules = new List<int>();

        /// <summary>
        /// 初始化
        /// </summary>
        public static void InitializeModules(bool isNetworkVersion = false)
        {
            // Both lists are replaced rather than cleared, so a second call drops every permission
            // set earlier. DisableSoftModules starts empty here, and nothing in this class adds to
            // it.
            SoftModules = new List<LicenseModuleInfo>();
            DisableSoftModules = new List<LicenseModuleInfo>();
            string subSystemSN = string.Empty;
            string moduleName = string.Empty;
            string moduleSN = string.Empty;
            // Every integer from 0 to 255 is tried. Enum.TryParse on a numeric string succeeds
            // even for undefined values and returns the bare number, so the name check below keeps
            // only defined members. For example, if 7 is undefined, its ToString is "7", which
            // equals i.ToString(), and it is skipped.
            for (int i = 0; i < 256; i++)
            {
                LicenseModuleType moduleType;
                if (Enum.TryParse(i.ToString(), out moduleType))
                {
                    moduleName = moduleType.ToString();
                    if (moduleName != i.ToString())
                    {
                        // A member becomes a module only when its Description attribute holds the
                        // name of another LicenseModuleType member, which is treated as its
                        // subsystem. Members with no Description, or with a description that does
                        // not parse, are left out of the table.
                        var desc = GetEnumSubSystemDescription<System.ComponentModel.DescriptionAttribute>(moduleType);
                        LicenseModuleType subSysType;
                        if (desc != null && Enum.TryParse<LicenseModuleType>(desc.Description, out subSysType))
                        {
                            // The subsystem serial number comes from the
                            // SubSystemLicenseAttribute.Name on the parent member. moduleSN is
                            // reset for each module so a value from the previous iteration cannot
                            // carry over.
                            subSystemSN = GetEnumSubSystemDescription<SubSystemLicenseAttribute>(subSysType).Name;
                            moduleSN = null;
                            // For these five subsystems the module serial number is found by
                            // reverse lookup in the matching U8ACalSaleModel dictionary. The key
                            // of the last entry whose value text equals the module name is used.
                            // With no match, LastOrDefault gives a default pair whose key is null.
                            // Every other subsystem leaves moduleSN null.
                            switch (subSysType)
                            {
                                case LicenseModuleType.Func_Pressure_Calibration_Enable:
                                    moduleSN = U8ACalSaleModel.PressureModuleModelVersionDictionary.Where(t => t.Value.ToString() == moduleName).LastOrDefault().Key;
                                    break;
                                case LicenseModuleType.Func_Temperature_Calibration_Enable:
                                    moduleSN = U8ACalSaleModel.TemperatureModuleModelVersionDictionary.Where(t => t.Value.ToString() == moduleName).LastOrDefault().Key;
                                    break;
                                case LicenseModuleType.Func_Process_Calibration_Enable:
                                    moduleSN = U8ACalSaleModel.ProcessModuleModelVersionDictionary.Where(t => t.Value.ToString() == moduleName).LastOrDefault().Key;
                                    break;
                                case LicenseModuleType.Func_Thermohygrometer_Test_Enable:
                                    moduleSN = U8ACalSaleModel.ThermohygrometerModuleModelVersionDictionary.Where(t => t.Value.ToString() == moduleName).LastOrDefault().Key;
                                    break;
                                case LicenseModuleType.Func_Electrical_Test_Enable:
                                    moduleSN = U8ACalSaleModel.ElectricalModuleModelVersionDictionary.Where(t => t.Value.ToString() == moduleName).LastOrDefault().Key;
                                    break;
                            }
                            // Each module starts at permission None with an empty ModuleTrialData.
                            // LoadLicenseInfo and LoadTrialModules assign the real state later, so
                            // they must run after this.
                            SoftModules.Add(new LicenseModuleInfo(subSystemSN, moduleSN, moduleName, LicenseModulePermission.None, new ModuleTrialData(), subSysType, moduleType));
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     根据选择的激活文件装载授权模块
        /// </summary>
        /// <param name="activationInfo">选中的激活文件</param>
        /// <param name="IsFullFunction">是否全功能</param>
        public static void LoadActivationFile(ActivationInfo activationInfo, bool IsFullFunction)
        {
            // A null activation does nothing, so every module keeps the permission it already had.
            if (activationInfo != null)
            {
                var offlineLicense = activationInfo.GetLicense();
                LoadLicenseInfo(IsFullFunction, offlineLicense);
            }
        }


        /// <summary>
        ///     根据授权信息装载授权模块
        /// </summary>
        /// <param name="IsFullFunction">是否全功能</param>
        /// <param name="offlineLicense">授权信息</param>
        public static void LoadLicenseInfo(bool IsFullFunction, LicenseInfo offlineLicense)
        {
            // Outside full-function mode, disabled modules are merged back into the table first,
            // and the industry version then prunes the table.
            if (!IsFullFunction)
            {
                foreach (var item in DisableSoftModules)
                {
                    SoftModules.Add(item);
                }
                var industryVersion = offlineLicense.GetIndustryVersion();
                if (industryVersion == ACalIndustryVersion.ACalCommon)
                {
                    // The loop runs backwards so RemoveAt does not shift the indices still to be
                    // visited. For ACalCommon it removes every module type listed in MetList.
                    for (var k = SoftModules.Count - 1; k >= 0; k--)
                    {
                        if (MetList.Contains(SoftModules[k].ModuleType))
                        {
                            SoftModules.RemoveAt(k);
                        }
                    }
                }
                if (industryVersion == ACalIndustryVersion.ACalEducation)
                {
                    // For ACalEducation the only modules kept are the digital pressure gauge and
                    // those whose byte ID the license authorizes.
                    for (var k = SoftModules.Count - 1; k >= 0; k--)
                    {
                        if (SoftModules[k].ModuleType != LicenseModuleType.DUT_PRESSURE_DigitalPressureGauge && !offlineLicense.GetModuleAuthurizationValue((byte)SoftModules[k].ModuleType))
                        {
                            SoftModules.RemoveAt(k);
                        }
                    }
                }
            }
            // In full-function mode every remaining module is granted. Otherwise a module is
            // granted only when the license flag for its type, cast to byte, is set. This step
            // only raises modules to Granted and never lowers them, so unauthorized modules keep
            // their earlier state.
            foreach (var module in SoftModules)
            {
                if (offlineLicense.GetModuleAuthurizationValue((byte)module.ModuleType) || IsFullFunction)
                    module.Permission = LicenseModulePermission.Granted;
            }
            // When BoolProperties1 is false, every module whose UUTClassID is 100 is granted,
            // except the six types listed here.
            if (!offlineLicense.BoolProperties1)
            {
                var noGrants = new List<LicenseModuleType>()
                {
                    LicenseModuleType.DUT_TEMPERATURE_SimulationOfResistance,
                    LicenseModuleType.Func_Thermohygrometer_Humidity_Enable,
                    LicenseModuleType.Func_Electrical_ElecCurrav_powersupplymeter_Enable,
                    LicenseModuleType.Func_Electrical_ElecCurrav_powermeter_Enable,
                    LicenseModuleType.Func_Integral_Enable,
                    LicenseModuleType.DUT_TEMPERATURE_SimulationTemp,
                };
                SoftModules.Where(t => t.UUTClassID == 100 && noGrants.All(u => u != t.ModuleType)).ToList().ForEach(t => t.Permission = LicenseModulePermission.Granted);
            }

            // For both network versions the subsystem-level Func_None entries are removed. For
            // ACalProfessional the last module whose ModuleSN is "Professional" is granted. Other
            // versions change nothing here.
            var version = offlineLicense.GetSoftwareVersion();
            switch (version)
            {
                case WelteNixwareVersion.ACalNetwork:
                case WelteNixwareVersion.ACalOfflineNetwork:
                    for (int i = SoftModules.Count - 1; i >= 0; i--)
                    {
                        if (SoftModules[i].ModuleType == LicenseModuleType.Func_None)
                            SoftModules.Remove(SoftModules[i]);
                    }
                    break;
                case WelteNixwareVersion.ACalProfessional:
                    var info = SoftModules.Where(t => t.ModuleSN == "Professional").LastOrDefault();
                    if (info != null)
                    {
                        info.Permission = LicenseModulePermission.Granted;
                    }
                    break;
            }

        }

        /// <summary>
        /// These module types are removed from SoftModules when the license reports the ACalCommon
        /// industry version, as done in LoadLicenseInfo.
        /// </summary>
        public static System.Collections.Generic.List<LicenseModuleType> MetList = new List<LicenseModuleType>
            { 
                LicenseModuleType.Func_Field_Meteorological_Field_Pressure_Enable,
                LicenseModuleType.DUT_TEMPERATURE_SimulationTemp,
                LicenseModuleType.Func_Integral_Enable,
                LicenseModuleType.Func_Field_Meteorological_Field_Electrical_Enable,
                LicenseModuleType.Func_Field_Meteorological_Enable,
                LicenseModuleType.Func_Field_Meteorological_Field_Temperature_and_Humidity_Enable
            };

        /// <summary>
        /// 查询模块的授权是否有效
        /// </summary>
        /// <param name="licenseModuleTypeID"></param>
        /// <returns></returns>
        public static LicenseModulePermission GetLicenseModulePermission(int licenseModuleTypeID)
        {
            // IDs of -1 or above 230 return None, because 231–253 belong to
            // GetProModulePermission. Before InitializeModules has run, GrantedExpired is
            // returned. Enum.Parse accepts any numeric string, so an ID with no module in the
            // table reaches the null check and returns None. When the same type appears more than
            // once, the last match wins.
            if (licenseModuleTypeID == -1 || licenseModuleTypeID > 230)
                return LicenseModulePermission.None;
            if (SoftModules == null)
                return LicenseModulePermission.GrantedExpired;
            var module = SoftModules.Where(t => t.ModuleType == (LicenseModuleType)Enum.Parse(typeof(LicenseModuleType), licenseModuleTypeID.ToString())).LastOrDefault();
            if (module == null)
                return LicenseModulePermission.None;
            return module.Permission;
        }

        /// <summary>
        /// 根据专业版模块ID查询专业版模块的授权是否有效
        /// </summary>
        /// <param name="proModuleTypeID"></param>
        /// <returns></returns>
        public static LicenseModulePermission GetProModulePermission(int proModuleTypeID)
        {

            // IDs 231–253 name a subsystem. Its permission is read from the subsystem-level entry,
            // which is the module with that SubSystemLicenseModuleType and the ModuleType
            // Func_None. SoftModules must already be initialized.
            if (proModuleTypeID < 231 || proModuleTypeID > 253)
                return LicenseModulePermission.None;
            var module = SoftModules.Where(t => t.SubSystemLicenseModuleType == (LicenseModuleType)Enum.Parse(typeof(LicenseModuleType), proModuleTypeID.ToString()) && t.ModuleType == LicenseModuleType.Func_None).LastOrDefault();
            if (module == null)
                return LicenseModulePermission.None;
            return module.Permission;
        }


        #region 试用期文件操作（保存、读取）
        /// <summary>
        ///     根据试用期文件（干脆直接存到AppData）读取试用模块
        /// </summary>
        public static void LoadTrialModules(bool? disableTrial, bool IsFullFunction)
        {
            // Only an explicit true skips trial loading; both null and false go ahead.
            if (disableTrial != true)
            {
                // Missing copies are restored first, so the file read below holds the same content
                // the other copies will hold.
                CopyEachOther();
                if (ModuleTrialDataFilePaths.Count(t => System.IO.File.Exists(t)) > 0)
                {
                    List<ModuleTrialData> moduleTrialDatas;
                    // The source is the last existing path in array order, so the common-profile
                    // copy is preferred when it exists.
                    string moduleTrialDataFilePath = ModuleTrialDataFilePaths.Last(t => System.IO.File.Exists(t));
                    if (!System.IO.File.Exists(moduleTrialDataFilePath))
                        return;
                    // FileMode.Open with default access opens the file for reading and writing.
                    // Write access is needed because the same stream is rewritten after the
                    // permissions are applied.
                    using (var file = new System.IO.FileStream(moduleTrialDataFilePath, System.IO.FileMode.Open))
                    {
                        try
                        {
                            var data = new byte[file.Length];
                            file.Read(data, 0, data.Length);
                            moduleTrialDatas = Cal2.Util.SerializerFactory.XmlDeserialize(typeof(List<ModuleTrialData>), data) as List<ModuleTrialData>;
                            if (moduleTrialDatas == null)
                                moduleTrialDatas = new List<ModuleTrialData>();
                            // Each trial record is matched to a module by ModuleSN. Modules that
                            // are already Granted are left alone. Any other matched module takes
                            // the record and becomes Expired or Trialing depending on IsExpired.
                            // Records with no matching module stay in the list and are written
                            // back unchanged.
                            for (var i = moduleTrialDatas.Count - 1; i >= 0; i--)
                            {
                                var info = SoftModules.Where(t1 => t1.ModuleSN == moduleTrialDatas[i].ModuleSN).LastOrDefault();
                                if (info != null)
                                {
                                    if (info.Permission == LicenseModulePermission.Granted)
                                        continue;
                                    info.TrialData = moduleTrialDatas[i];
                                    info.Permission = info.TrialData.IsExpired() ? LicenseModulePermission.Expired : LicenseModulePermission.Trialing;
                                }
                            }
                            try
                            {
                                // In full-function mode, the trial data and state of the last
                                // Trialing or Expired module are copied to every module still at
                                // None, so all of them share one trial period. A failure here is
                                // logged without stopping the file rewrite below.
                                if (IsFullFunction == true)
                                {
                                    LicenseModuleInfo trialingModule = SoftModules.Where(t => t.Permission.Equals(LicenseModulePermission.Trialing) || t.Permission.Equals(LicenseModulePermission.Expired)).LastOrDefault();
                                    if (trialingModule != null)
                                    {
                                        var noGrantingModules = SoftModules.Where(t => t.Permission.Equals(LicenseModulePermission.None));
                                        if (noGrantingModules != null)
                                            noGrantingModules.ToList()?.ForEach(u =>
                                           {
                                               u.TrialData = trialingModule.TrialData;
                                               u.Permission = trialingModule.Permission;
                                           });
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Cal2Logger.Instance.Exception(ex);
                            }

                            // The stream is rewound and truncated before writing, so no bytes of
                            // longer old content remain after the new XML. Only this one copy is
                            // rewritten here; the other copies are not touched. If reading or
                            // deserializing throws, the catch logs it and the file is left as it
                            // was.
                            var trialData = Encoding.UTF8.GetBytes(Cal2.Util.SerializerFactory.XmlSerialize(moduleTrialDatas, Encoding.UTF8));
                            file.Seek(0, System.IO.SeekOrigin.Begin);
                            file.SetLength(0);
                            file.Write(trialData, 0, trialData.Length);
                            file.Flush();
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                        finally
                        {
                            file.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 试用文件互相拷贝（补全被删除的文件）
        /// </summary>
        public static void CopyEachOther()
        {


            #region 拷贝试用信息

            // Copying happens only when at least one file is missing and at least one exists. If
            // every file is missing, nothing is created here; UpdateTrialDataFile creates them on
            // the next write.
            if (ModuleTrialDataFilePaths.Count(t => !System.IO.File.Exists(t)) > 0)//如果有文件被删除
            {
                if (ModuleTrialDataFilePaths.Count(t => System.IO.File.Exists(t)) > 0)//存在一个即可拷贝
                {
                    // The last existing path in array order is the source, matching the file the
                    // readers choose.
                    string moduleTrialDataFilePath = ModuleTrialDataFilePaths.Last(t => System.IO.File.Exists(t));

                    foreach (var path in ModuleTrialDataFilePaths)
                    {
                        if (!System.IO.File.Exists(path))
                        {
                            var k = System.IO.Path.GetDirectoryName(path);

                            // The target directory is created first because File.Copy does not
                            // create folders. No overwrite is needed, since only paths that do not
                            // exist are copied to.
                            if (!System.IO.Directory.Exists(k))//避免目录不存在
                            {
                                System.IO.Directory.CreateDirectory(k);
                            }
                            System.IO.File.Copy(moduleTrialDataFilePath, path);
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 获取专业版或授权的试用数据
        /// </summary>
        /// <param name="sysTrialDataType"></param>
        /// <param name="paths"></param>
        public static ModuleTrialData GetSysTrial(SysTrialDataType sysTrialDataType, params string[] paths)
        {
            // An empty ModuleTrialData is returned when no trial file exists or reading throws. It
            // becomes null when the list deserializes to null or holds no record with the
            // requested key, so callers must handle both empty and null.
            ModuleTrialData moduleTrialData = new ModuleTrialData();

            // This repeats the repair done by CopyEachOther before reading.
            if (ModuleTrialDataFilePaths.Count(t => !System.IO.File.Exists(t)) > 0)//如果有文件被删除
            {
                if (ModuleTrialDataFilePaths.Count(t => System.IO.File.Exists(t)) > 0)//存在一个即可拷贝
                {
                    string moduleTrialDataFilePath = ModuleTrialDataFilePaths.Last(t => System.IO.File.Exists(t));

                    foreach (var path in ModuleTrialDataFilePaths)
                    {
                        if (!System.IO.File.Exists(path))
                        {
                            var k = System.IO.Path.GetDirectoryName(path);

                            if (!System.IO.Directory.Exists(k))//避免目录不存在
                            {
                                System.IO.Directory.CreateDirectory(k);
                            }
                            System.IO.File.Copy(moduleTrialDataFilePath, path);
                        }
                    }
                }
            }

            if (ModuleTrialDataFilePaths.Count(t => System.IO.File.Exists(t)) > 0)
            {
                string moduleTrialDataFilePath = ModuleTrialDataFilePaths.Last(t => System.IO.File.Exists(t));
                if (!System.IO.File.Exists(moduleTrialDataFilePath))
                    return moduleTrialData;

                using (var file = new System.IO.FileStream(moduleTrialDataFilePath, System.IO.FileMode.Open))
                {
                    try
                    {

                        var data = new byte[file.Length];
                        file.Read(data, 0, data.Length);
                        var moduleTrialDatas = Cal2.Util.SerializerFactory.XmlDeserialize(typeof(List<ModuleTrialData>), data) as List<ModuleTrialData>;
                        // The record key is "Professional" by default and "License" for
                        // SysTrialDataType.License. These are the same keys UpdateSysTrialData
                        // writes.
                        string name = "Professional";
                        if (sysTrialDataType == SysTrialDataType.License)
                            name = "License";

                        moduleTrialData = moduleTrialDatas == null ? null : moduleTrialDatas.Where(t => t.ModuleSN == name).LastOrDefault();

                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                    finally
                    {
                        file.Close();
                    }
                }
            }
            return moduleTrialData;
        }

        /// <summary>
        /// 更新单个模块的试用数据
        /// </summary>
        /// <param name="info"></param>
        /// <param name="trialData"></param>
        /// <returns></returns>
        public static bool UpdateModuleTrialData(LicenseModuleInfo info, ModuleTrialData trialData)
        {
            // A null module, or a module without a ModuleSN, returns false and no file is touched.
            // Otherwise the module's serial number is stamped onto the caller's trialData, all
            // copies are written, and the record is attached to the module. A null trialData
            // throws inside the try, is logged, and returns false.
            if (info == null)
                return false;
            string moduleSN = info.ModuleSN;
            if (moduleSN == null || moduleSN.Equals(string.Empty))
                return false;
            try
            {
                trialData.ModuleSN = moduleSN;
                UpdateTrialDataFile(trialData, moduleSN);
                info.TrialData = trialData;
                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// 根据专业版的的情况,判断返回的版本值
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public static WelteNixwareVersion VerifySoftwareVersion(WelteNixwareVersion version)
        {
            // ACalStandard is raised to ACalProfessional only while a Professional trial record
            // exists that is non-empty and not expired. Every other version is returned unchanged.
            // Calling GetSysTrial may also recreate missing trial files as a side effect.
            var trialData = GetSysTrial(SysTrialDataType.Professional);
            if (trialData != null && !trialData.IsEmpty() && !trialData.IsExpired() && version == WelteNixwareVersion.ACalStandard)
                return WelteNixwareVersion.ACalProfessional;
            return version;
        }

        /// <summary>
        /// 更新专业版的试用数据
        /// </summary>
        /// <param name="trialData"></param>
        /// <param name="sysTrialDataType"></param>
        /// <returns></returns>
        public static bool UpdateSysTrialData(ModuleTrialData trialData, SysTrialDataType sysTrialDataType)
        {
            // The same two record keys as in GetSysTrial are used, so a record written here is the
            // one read back there.
            string moduleSN = "Professional";
            if (sysTrialDataType == SysTrialDataType.License)
                moduleSN = "License";
            try
            {
                trialData.ModuleSN = moduleSN;
                UpdateTrialDataFile(trialData, moduleSN);
                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }


        /// <summary>
        /// 将试用数据写入所有试用期文件（文件不存在时先创建）
        /// </summary>
        /// <param name="trialData"></param>
        /// <param name="moduleSN"></param>
        public static void UpdateTrialDataFile(ModuleTrialData trialData, string moduleSN)
        {
            // Each copy is handled on its own. A missing file, and its folder, is first created
            // empty. The file is then read, the last record with the same ModuleSN is removed, the
            // new record is appended, and the whole list is rewritten. If an earlier duplicate
            // with that ModuleSN remains, readers still pick the appended record because they use
            // the last match. An exception on one copy is logged and the loop moves on to the
            // next.
            for (int i = 0; i < ModuleTrialDataFilePaths.Length; i++)
            {
                if (!System.IO.File.Exists(ModuleTrialDataFilePaths[i]))
                {
                    if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(ModuleTrialDataFilePaths[i])))
                    {
                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(ModuleTrialDataFilePaths[i]));
                    }

                    // The file is created empty so the read below can open it with FileMode.Open.
                    using (var file = new System.IO.FileStream(ModuleTrialDataFilePaths[i], System.IO.FileMode.Create))
                    {
                        file.Flush();
                        file.Close();
                    }
                }


                List<ModuleTrialData> moduleTrialDatas = new List<ModuleTrialData>();
                using (var file = new System.IO.FileStream(ModuleTrialDataFilePaths[i], System.IO.FileMode.Open))
                {

                    try
                    {
                        var data = new byte[file.Length];
                        file.Read(data, 0, data.Length);
                        moduleTrialDatas = Cal2.Util.SerializerFactory.XmlDeserialize(typeof(List<ModuleTrialData>), data) as List<ModuleTrialData>;
                        // A null deserialization result is treated as an empty list, so the new
                        // record becomes the only entry.
                        if (moduleTrialDatas == null)
                            moduleTrialDatas = new List<ModuleTrialData>();

                        var candidateTrialData = moduleTrialDatas == null ? null : moduleTrialDatas.Where(t => t.ModuleSN == moduleSN).LastOrDefault();
                        if (candidateTrialData != null)
                            moduleTrialDatas.Remove(candidateTrialData);
                        moduleTrialDatas.Add(trialData);
                        var newData = Encoding.UTF8.GetBytes(Cal2.Util.SerializerFactory.XmlSerialize(moduleTrialDatas, Encoding.UTF8));
                        file.Seek(0, System.IO.SeekOrigin.Begin);
                        file.SetLength(0);
                        file.Write(newData, 0, newData.Length);
                        file.Flush();
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                    finally
                    {
                        file.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 获取模块试用数据
        /// </summary>
        /// <param name="moduleSN"></param>
        /// <returns></returns>
        public static ModuleTrialData GetTrialData(string moduleSN)
        {
            // An empty record is returned when no file exists, no record matches, or reading
            // fails. Missing copies are repaired before the read.
            var moduleTrialData = new ModuleTrialData();
            CopyEachOther();
            if (ModuleTrialDataFilePaths.Count(t => System.IO.File.Exists(t)) > 0)
            {
                string moduleTrialDataFilePath = ModuleTrialDataFilePaths.Last(t => System.IO.File.Exists(t));

                if (!System.IO.File.Exists(moduleTrialDataFilePath))
                    return moduleTrialData;

                using (var file = new System.IO.FileStream(moduleTrialDataFilePath, System.IO.FileMode.Open))
                {

                    try
                    {
                        var data = new byte[file.Length];
                        file.Read(data, 0, data.Length);
                        var moduleTrialDatas = Cal2.Util.SerializerFactory.XmlDeserialize(typeof(List<ModuleTrialData>), data) as List<ModuleTrialData>;
                        var info = moduleTrialDatas.LastOrDefault(t => t.ModuleSN == moduleSN);
                        if (info != null)
                        {
                            moduleTrialData = info;
                        }
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                    finally
                    {
                        file.Close();
                    }
                }
            }
            return moduleTrialData;
        }
        #endregion


        /// <summary>
        /// 获取enum成员的描述
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="enumValue"></param>
        /// <returns></returns>
        public static T GetEnumSubSystemDescription<T>(Enum enumValue)
        {
            // Reflection looks up the field named by the enum value's ToString and returns the
            // first attribute of type T, not including inherited ones. default(T) is returned when
            // the value is null or has no such attribute.
            if (enumValue == null)
                return default(T);
            string valueStr = enumValue.ToString();
            System.Reflection.FieldInfo field = enumValue.GetType().GetField(valueStr);
            object[] objs = field.GetCustomAttributes(typeof(T), false);
            if (objs == null || objs.Length == 0)
                return default(T);
            T t = (T)objs[0];
            return t;
        }


        /// <summary>
        /// 判断【授权模块试用文件】是否存在
        /// </summary>
        /// <returns></returns>
        public static bool IsContainModuleFile()
        {
            // Returns true only when some stored record's ModuleSN contains "ACAL". It returns
            // false when no file exists, when the list deserializes to null, or when reading
            // throws, because the catch falls through to the final return.
            CopyEachOther();
            if (ModuleTrialDataFilePaths.Count(t => System.IO.File.Exists(t)) > 0)
            {
                string moduleTrialDataFilePath = ModuleTrialDataFilePaths.Last(t => System.IO.File.Exists(t));
                if (!System.IO.File.Exists(moduleTrialDataFilePath))
                    return false;

                using (var file = new System.IO.FileStream(moduleTrialDataFilePath, System.IO.FileMode.Open))
                {

                    try
                    {
                        var data = new byte[file.Length];
                        file.Read(data, 0, data.Length);

                        var moduleTrialDatas = Cal2.Util.SerializerFactory.XmlDeserialize(typeof(List<ModuleTrialData>), data) as List<ModuleTrialData>;
                        if (moduleTrialDatas == null)
                            return false;

                        return moduleTrialDatas.Any(t => t.ModuleSN.Contains("ACAL"));
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                    finally
                    {
                        file.Close();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 获取过期提示
        /// </summary>
        /// <param name="moduleType"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public static string GetModludeExpiredTip(int moduleType, WelteNixwareVersion version)
        {
            // The localization key is chosen by permission, and Granted leaves the key empty. The
            // localized text is formatted with the module name as {0} and its ModuleSN as {1};
            // both are null when the module type is not in the table.
            LicenseModulePermission Permission = GetLicenseModulePermission((byte)moduleType);
            var moduleName = SoftModules.Where(t => t.ModuleType == (LicenseModuleType)Enum.Parse(typeof(LicenseModuleType), moduleType.ToString())).LastOrDefault()?.ModuleName;
            var ModuleSN = SoftModules.Where(t => t.ModuleType == (LicenseModuleType)Enum.Parse(typeof(LicenseModuleType), moduleType.ToString())).LastOrDefault()?.ModuleSN;
            string tipStr = string.Empty;
            switch (Permission)
            {
                case LicenseModulePermission.Expired:
                    tipStr = "LANG_SOFTREGISTER_TRIALENDED";
                    break;
                case LicenseModulePermission.GrantedExpired:
                    tipStr = "LANG_SOFTREGISTER_GRANTEDEXPIRED";
                    break;
                case LicenseModulePermission.None:
                    tipStr = "LANG_SOFTREGISTER_RECOGNIZIERCANTRIAL";
                    break;
                case LicenseModulePermission.Trialing:
                    tipStr = (version.Equals(WelteNixwareVersion.ACalNetwork) || version.Equals(WelteNixwareVersion.ACalOfflineNetwork)) ? "LANG_SOFTREGISTER_TRIALINGNETTIP" : "LANG_SOFTREGISTER_TRIALINGTIP";
                    break;
            }
            return string.Format(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(tipStr), moduleName, ModuleSN);
        }

        /// <summary>
        /// 改变用户配置文件夹路径
        /// </summary>
        /// <param name="appDataPath"></param>
        /// <returns></returns>
        public static bool ChangeAppDataPath(string appDataPath)
        {
            // The path array is rebuilt from the new root. The fourth path still depends only on
            // the common profile folder, not on the argument. Files at the old locations are not
            // moved, but the next CopyEachOther fills the new locations from any copy that still
            // exists, such as the unchanged fourth one. The method always returns true.
            AppDataPath = appDataPath;

            ModuleTrialDataFilePaths = new[] 
            {
            AppDataPath + @"\Microsoft\CLR Core Config\cc3m.dll",
            AppDataPath + @"\Microsoft\MongoWIC\lacaapim.dat",
            AppDataPath + @"\Microsoft\XPerformance\directXm.bin",
            System.IO.Path.Combine(allUsersProfileDir, @"AppData", "Roaming", "Microsoft Office Profile\\clrm.bin"),
            };
            return true;
        }
    }
}
