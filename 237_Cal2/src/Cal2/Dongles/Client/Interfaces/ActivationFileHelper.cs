/*
 * Stores and reads this machine's activation record, trial record, purchased session-point serials
 * and expiry-extension serial, in a per-company folder under the common application data
 * directory. Those file paths stay empty until SetPath fills them, so SetPath must run before any
 * file operation. Activation and trial data are written twice, as a binary value under
 * HKLM\SOFTWARE\BRARANIX and as a file, and the readers try the registry before the file.
 * Activation data is binary-serialized and AES-encrypted, while trial data is a raw 128-byte
 * struct. Serials are AES-encrypted text split on '|' as tag, license number and timestamp, with
 * tag "ASP" for session points and "EPD" for extensions. A separate ApplyID is generated once and
 * kept in the user's roaming application data folder.
 */
using Cal2.Util;
using Cal2.SpreadSheet.Utils;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Linq;

namespace Cal2.Dongles.Client.Interfaces
{
    /// <summary>
    /// Static-only helper: every path and cache is a process-wide static, so a SetPath call changes
    /// the files used by every caller.
    /// </summary>
    public class ActivationFileHelper
    {
        /// <summary>
        /// The four file paths below stay empty until SetPath runs. File.Exists on an empty path
        /// returns false, so readers such as GetValidAppendBuyPoints give their empty result before
        /// then.
        /// </summary>
        public static string _TrialDataFile1 = "";
        public static string ActivationFile = "";
        public static string BuySessionPointsFile = "";
        public static string ExtendExpiredDateFile = "";
        /// <summary>
        /// Cache behind AppBinPath; an empty string means it has not been computed yet.
        /// </summary>
        private static string _AppBinPath = "";
        /// <summary>
        /// "C:\ProgramData\ACalServer"
        /// </summary>
        private static string _acalServerAppPathBase = string.Empty;

        /// <summary>
        /// <para>在Home目录暂存插件试用期结束日期</para>
        /// </summary>
        public static string ModuleTrialDataFolder;
      
        /// <summary>
        /// Set when the type loads, from the current user's roaming AppData, and does not depend on
        /// SetPath or the company name.
        /// </summary>
        public static string ApplyIdFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Microsoft\\VSNET6\\mscore.dat";

        public static string AppBinPath
        {
            get
            {
                // Computed on first read only. Setting the property to "" makes the next read
                // recompute it.
                if (_AppBinPath == "")
                {
                    // Location of the assembly that contains this class, which is not necessarily
                    // the entry executable.
                    string s = Assembly.GetExecutingAssembly().Location;
                    _AppBinPath = Path.GetDirectoryName(s);
                }
                return _AppBinPath;
            }
            set
            {
                _AppBinPath = value;
            }
        }

        /// <summary>
        /// 设置加密狗授权文件地址
        /// </summary>
        /// <param name="companyName"></param>
        public static void SetPath(string companyName)
        {
            // ConvertLicenseNumberToFileName builds on this base. Every other file sits in its
            // MicroX86 subfolder, which is also ModuleTrialDataFolder.
            _acalServerAppPathBase = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + companyName + "\\ACalServer";
            _TrialDataFile1 = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + companyName + "\\ACalServer\\MicroX86\\microcedf.dll";
            ModuleTrialDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + companyName + "\\ACalServer\\MicroX86";
            ActivationFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + companyName + "\\ACalServer\\MicroX86\\microsrf.dll";
            BuySessionPointsFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + companyName + "\\ACalServer\\MicroX86\\microaspf.dll"; ;
            ExtendExpiredDateFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + companyName + "\\ACalServer\\MicroX86\\microepdf.dll"; 
        }

        #region Activation file applications

        /// <summary>
        /// Serializes and encrypts the record, writes it to the registry and then to saveFileName,
        /// and for non-SaaS callers may refresh the License system trial. Returns false only when
        /// serialization produces nothing; exceptions from the file write are not caught here.
        /// </summary>
        public static bool SaveActivationFile(ActivationInfo actInfo, string saveFileName, bool isSaaS = false)
        {
            using (MemoryStream ms = SerializerFactory.BinarySerialize(actInfo))
            {
                // A null or empty stream returns before anything is written to the registry or to
                // disk.
                if (ms == null || ms.Length == 0) return false;

                //尝试创建暂存授权文件夹
                string parentFolder = Path.GetDirectoryName(saveFileName);
                // CreateDirectory also creates any missing parent folders, so the company and
                // ACalServer levels appear on first save.
                if (!Directory.Exists(parentFolder))
                    Directory.CreateDirectory(parentFolder);

                // The registry and the file get the same encrypted bytes, so ReadActivationFile
                // can decrypt either source the same way.
                byte[] secretBuffer = AES.AESEncryptBytes(ms.GetBuffer());

                //优先存储于注册表
                try
                {
                    // The registry is written first, and a registry failure is logged without
                    // stopping the file write. This happens even when isSaaS is true, so a SaaS
                    // save also replaces the saprofile value.
                    UpdateRegisterProfile("BRARANIX", "saprofile", secretBuffer);
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                

                // FileMode.Create truncates an existing file, so the new record replaces the old
                // one completely.
                using (FileStream fs = new FileStream(saveFileName, FileMode.Create))
                {
                    fs.Write(secretBuffer, 0, secretBuffer.Length);
                    fs.Flush();

                    // The trial refresh runs inside a try whose exceptions are swallowed, so its
                    // failure never changes the true result.
                    LicenseInfo license = new LicenseInfo() ;
                    try
                    {
                        license = (LicenseInfo)StructureHelper.ByteToStruct(actInfo.LicenseData, typeof(LicenseInfo));
                        //刷新试用期到期日期
                        if (license.IsDeadLine() && !isSaaS)
                        {
                            var trial = LicenseModuleHelper.GetSysTrial(SysTrialDataType.License);
                            // An existing trial keeps its start and end dates. Its update date is
                            // kept only if it lies in the future; for example, an update date one
                            // hour ahead is kept and one an hour ago becomes DateTime.Now. With no
                            // trial, the start is now and the end comes from
                            // license.GetExpirationDate(start).
                            DateTime startDate = !(trial == null || trial.IsEmpty()) ? trial.TrialStartDate : DateTime.Now;
                            DateTime updateDate = !(trial == null || trial.IsEmpty()) ? (trial.TrialUpdateDate - DateTime.Now).TotalSeconds > 0 ? trial.TrialUpdateDate : DateTime.Now : DateTime.Now;
                            DateTime endDate = !(trial == null || trial.IsEmpty()) ? trial.TrialEndDate : license.GetExpirationDate(startDate);
                            ModuleTrialData md = new ModuleTrialData()
                            {
                                TrialStartDate = startDate,
                                ModuleSN = SysTrialDataType.License.ToString(),
                                TrialUpdateDate = updateDate,
                                TrialEndDate = endDate,
                            };
                            LicenseModuleHelper.UpdateSysTrialData(md, SysTrialDataType.License);
                        }
                            
                    }
                    catch { }
                    // Reached once the file is written, whether or not the trial refresh ran or
                    // succeeded.
                    return true;
                }
            }
        }

        /// <summary>
        /// SaaS variant that stores the record under a file named from the license number's MD5
        /// hash and skips the trial refresh.
        /// </summary>
        public static bool SaveActivationFileByLicenseNumber(ActivationInfo actInfo, string licenseNumber)
        {
            return SaveActivationFile(actInfo, ConvertLicenseNumberToFileName(licenseNumber), true);
        }

        /// <summary>
        /// Returns null whenever fileName is missing, even if the registry holds a record. Non-SaaS
        /// reads try the registry first; SaaS reads use only the file.
        /// </summary>
        public static ActivationInfo ReadActivationFile(string fileName, bool isSaaS = false)
        {
            if (!File.Exists(fileName)) return null;
            ActivationInfo actInfo = null;

            if (!isSaaS)
            {
                //优先从注册表读取
                try
                {
                    var data = ReadRegisiterProfile("BRARANIX", "saprofile");
                    if (data != null)
                    {
                        var buffer = AES.AESDecryptBytes(data);
                        actInfo = SerializerFactory.BinaryDeserialize(typeof(ActivationInfo), buffer) as ActivationInfo;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                // A registry record that decrypts and deserializes wins over the file, so the file
                // is read only when the registry has nothing usable.
                if (actInfo != null) return actInfo;
            }
            
            //读取文件
            try
            {
                // Any failure while opening, decrypting or deserializing the file, such as a wrong
                // format, ends in the catch below and returns null.
                using (FileStream fs = new FileStream(fileName, FileMode.Open))
                {
                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, (int)fs.Length);
                    byte[] trial = AES.AESDecryptBytes(buffer);
                    return SerializerFactory.BinaryDeserialize(typeof(ActivationInfo), trial) as ActivationInfo;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the per-license SaaS file, bypassing the registry.
        /// </summary>
        public static ActivationInfo ReadActivationFileByLicenseNumber(string licenseNumber)
        {
            return ReadActivationFile(ConvertLicenseNumberToFileName(licenseNumber), true);
        }

        /// <summary>
        /// Checks the stored record against this machine's hardware and deletes the activation file
        /// when the check fails. The registry copy is left in place.
        /// </summary>
        public static void CheckActivationFile(string fileName, bool isSaaS = false)
        {
            var actInfo = ReadActivationFile(fileName, isSaaS);
            // With no readable record there is nothing to check, so nothing is deleted.
            if (actInfo == null) return;

            // Starts true and is cleared by either struct-decoding failure or by either of the
            // hardware comparisons below.
            bool check = true;

            LicenseInfo license = new LicenseInfo();
            try
            {
                license = (LicenseInfo)StructureHelper.ByteToStruct(actInfo.LicenseData, typeof(LicenseInfo));
            }
            catch
            {
                check = false;
            }

            UserProfile profile = new UserProfile();
            try
            {
                profile = (UserProfile)StructureHelper.ByteToStruct(actInfo.UserProfile, typeof(UserProfile));
            }
            catch
            {
                check = false;
            }

            string macAddress = SystemInfo.GetMacAddressByNetworkInformation();
            string cpu = SystemInfo.GetCpuId();
            string ide = SystemInfo.GetMainHardDiskId();
            string mb = SystemInfo.GetMainBoardID();

            int check1 = 0;

            // 1 对比 LicenseInfo 中的系统特征是否一致
            // 如果lisence中没有设置默认的不绑定，就忽略不参与对比
            if (license.IsBindingComputer)
            {
                if (license.MacAddressInfo != "" && !macAddress.Equals(license.MacAddressInfo)) check1 += 1;
                if (license.MainHarddiskInfo != "" && !ide.Equals(license.MainHarddiskInfo)) check1 += 1;
                if (license.CPUInfo != "" && !cpu.Equals(license.CPUInfo)) check1 += 1;
                if (license.MainboardInfo != "" && !mb.Equals(license.MainboardInfo)) check1 += 1;

                if (check1 > 2)
                {
                    check = false;
                }
            }

            // 2 对比加密的UserProfile中记录的系统信息 两个一样认为没问题
            check1 = 0;
            // This second pass skips a value that is empty on the current machine, not one that is
            // empty in the profile, and uses the same threshold of more than two mismatches.
            if (macAddress != "" && !macAddress.Equals(profile.MacAddressInfo)) check1 += 1;
            if (ide != "" && !ide.Equals(profile.MainHarddiskInfo)) check1 += 1;
            if (cpu != "" && !cpu.Equals(profile.CPUInfo)) check1 += 1;
            if (mb != "" && !mb.Equals(profile.MainboardInfo)) check1 += 1;

            if (check1 > 2)
            {
                check = false;
            }




            if (!check)
            {
                try
                {
                    // The read-only flag is cleared first so the delete can succeed; any failure
                    // to delete is ignored.
                    FileSysHelper.RemoveFileReadOnly(fileName);
                    File.Delete(fileName);
                }
                catch { }
            }
        }

        public static void CheckActivationFileByLicenseNumber(string licenseNumber)
        {
            CheckActivationFile(ConvertLicenseNumberToFileName(licenseNumber), true);
        }

        /// <summary>
        /// Produces &lt;base&gt;\MicroX86\&lt;MD5 of the license number&gt;.db, so it depends on
        /// SetPath having set the base.
        /// </summary>
        private static string ConvertLicenseNumberToFileName(string licenseNumber)
        {
            return Path.Combine(_acalServerAppPathBase, "MicroX86", MD5Hash.StringToMD5Hash(licenseNumber) + ".db"); 
        }

        /// <summary>
        /// Counts lines of the points file that decrypt to ASP|licenseNumber|timestamp, where the
        /// timestamp must parse as exactly yyyyMMddHHmmssfff. Returns 0 when the file is missing,
        /// and the count reached so far if an exception occurs.
        /// </summary>
        public static int GetValidAppendBuyPoints(string licenseNumber)
        {
            if (!File.Exists(BuySessionPointsFile)) return 0;

            List<string> buyPoints = new List<string>();
            int count = 0;
            try
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(BuySessionPointsFile))
                {
                    // Peek returns -1 at the end of the stream, which ends the loop.
                    while (sr.Peek() > 0)
                    {
                        buyPoints.Add(sr.ReadLine());
                    }
                }

                for (int i = 0; i < buyPoints.Count; i++)
                {
                    string points = AES.AESDecrypt(buyPoints[i]);
                    if (String.IsNullOrEmpty(points)) continue;
                    string[] key = points.Split('|');
                    if (key.Length < 3
                        || key[0] != "ASP"
                        || key[1] != licenseNumber
                        || !DateTime.TryParseExact(key[2], "yyyyMMddHHmmssfff", new CultureInfo("zh-CN", true), DateTimeStyles.None, out var dt)
                        )
                    {
                        continue;
                    }

                    count++;
                }
            }
            catch { }

            return count;
        }

        /// <summary>
        /// Only the first line of the extension file is used. Its date is returned when it decrypts
        /// to EPD|licenseNumber|yyyyMMdd; otherwise the result is null. Read errors are not caught
        /// here.
        /// </summary>
        public static DateTime? GetValidExtendExpiredDate(string licenseNumber)
        {
            DateTime? extendTime = null;
            if (File.Exists(ExtendExpiredDateFile))
            {
                using (StreamReader sr = new StreamReader(ExtendExpiredDateFile))
                {
                    string key = sr.ReadLine();

                    string oricode = AES.AESDecrypt(key);
                    if (!String.IsNullOrEmpty(oricode))
                    {
                        string[] sArray = oricode.Split('|');
                        if (sArray.Length >= 3
                            && sArray[0] == "EPD"
                            && sArray[1].Equals(licenseNumber)
                            && DateTime.TryParseExact(sArray[2], "yyyyMMdd", new CultureInfo("zh-CN", true), DateTimeStyles.None, out var dt)
                            )
                        {
                            extendTime = dt;
                        }
                    }
                }
            }

            return extendTime;
        }

        /// <summary>
        /// 注册序列号
        /// </summary>
        /// <param name="importingList"></param>
        /// <param name="licenseNumber"></param>
        /// <param name="InvalidSNList"></param>
        /// <returns></returns>
        public static int ImportLicenseSerialNumbers(List<string> importingList, string licenseNumber, List<string> InvalidSNList)
        {
            List<string> asSNList = new List<string>();
            string sSN = "";
            DateTime? extendTime = null;

            int successSN = 0;

            //根据License解密并整理失败 和成功的列表
            for (int i = 0; i < importingList.Count; i++)
            {
                // Each rejection below adds the original encrypted text to InvalidSNList and moves
                // on to the next candidate.
                string points = AES.AESDecrypt(importingList[i]);
                if (String.IsNullOrEmpty(points))
                {
                    if (!InvalidSNList.Contains(importingList[i])) InvalidSNList.Add(importingList[i]);
                    continue;
                }
                string[] key = points.Split('|');
                if (key.Length < 3)
                {
                    if (!InvalidSNList.Contains(importingList[i])) InvalidSNList.Add(importingList[i]);
                    continue;
                }

                if (key[0] != "ASP"
                     && key[0] != "EPD")
                {
                    if (!InvalidSNList.Contains(importingList[i])) InvalidSNList.Add(importingList[i]);
                    continue;
                }

                if (key[1] != licenseNumber)
                {
                    if (!InvalidSNList.Contains(importingList[i])) InvalidSNList.Add(importingList[i]);
                    continue;
                }

                if (key[0].Equals("ASP"))
                {
                    // An ASP serial needs a timestamp of exactly yyyyMMddHHmmssfff to be accepted.
                    if (!DateTime.TryParseExact(key[2], "yyyyMMddHHmmssfff", new CultureInfo("zh-CN", true), DateTimeStyles.None, out var dt))
                    {
                        if (!InvalidSNList.Contains(importingList[i])) InvalidSNList.Add(importingList[i]);
                        continue;
                    }

                    asSNList.Add(importingList[i]);
                }
                else if (key[0].Equals("EPD"))
                {
                    // Of all EPD serials, only the one with the latest date is kept, and on a tie
                    // the first one seen wins. For example, EPD dates A < B leave sSN holding B's
                    // encrypted text.
                    if (!DateTime.TryParseExact(key[2], "yyyyMMdd", new CultureInfo("zh-CN", true), DateTimeStyles.None, out var dt))
                    {
                        if (!InvalidSNList.Contains(importingList[i])) InvalidSNList.Add(importingList[i]);
                        continue;
                    }

                    if (extendTime == null)
                    {
                        sSN = importingList[i];
                        extendTime = dt;
                        continue;
                    }

                    //剔除过期时间短的Sn
                    if (dt > extendTime)
                    {
                        sSN = importingList[i];
                        extendTime = dt;
                    }
                }
            }

            // Counted before the existing file lines are merged in, so this is the number of newly
            // accepted serials only.
            successSN = asSNList.Count;

            if (asSNList.Count > 0)
            {
                //保存Append SN到文件
                if (File.Exists(BuySessionPointsFile))
                {
                    using (StreamReader sr = new StreamReader(BuySessionPointsFile))
                    {
                        while (sr.Peek() > 0)
                        {
                            string sn = sr.ReadLine();
                            if (!String.IsNullOrEmpty(sn) && !asSNList.Contains(sn))
                            {
                                asSNList.Add(sn);
                            }
                        }
                    }
                }

                // StreamWriter overwrites the file with the merged list; the MicroX86 folder must
                // already exist.
                using (StreamWriter sw = new StreamWriter(BuySessionPointsFile))
                {
                    for (int i = 0; i < asSNList.Count; i++)
                    {
                        sw.WriteLine(asSNList[i]);
                    }
                    sw.Flush();
                }
            }

            //判断是否需要存储延期有效期
            if (extendTime != null)
            {
                //存储前用最近的延期日期判断有效性
                if (File.Exists(ExtendExpiredDateFile))
                {
                    using (StreamReader sr = new StreamReader(ExtendExpiredDateFile))
                    {
                        string key = sr.ReadLine();

                        string oricode = AES.AESDecrypt(key);
                        if (!String.IsNullOrEmpty(oricode))
                        {
                            string[] sArray = oricode.Split('|');
                            if (sArray.Length >= 3
                                && sArray[0] == "EPD"
                                && sArray[1].Equals(licenseNumber)
                                && DateTime.TryParseExact(sArray[2], "yyyyMMdd", new CultureInfo("zh-CN", true), DateTimeStyles.None, out var dt)
                                )
                            {
                                //剔除过期时间到的序列号
                                if (dt > extendTime)
                                {
                                    extendTime = null;
                                }
                            }
                        }
                    }
                }

                if (extendTime != null)
                {
                    // The file is replaced by the winning serial's original encrypted text, so
                    // GetValidExtendExpiredDate reads it back from the first line.
                    using (StreamWriter sw = new StreamWriter(ExtendExpiredDateFile))
                    {
                        sw.WriteLine(sSN);
                        sw.Flush();
                    }
                }
                
            }

            // For example, two accepted ASP serials and one stored extension return 3.
            return successSN + ((extendTime != null) ? 1 : 0);
        }
        #endregion

        #region trial file applications
        /// <summary>
        /// Packs the trial struct into 128 bytes and writes them, unencrypted, to the tdprofile
        /// registry value and then to the trial file. Returns false and logs if creating the folder
        /// or writing the file fails.
        /// </summary>
        public static bool UpdateTrialData(TrialData td)
        {
            byte[] buffer = StructureHelper.StructToBytes(td, 128);
            try
            {
                string parentFolder = Path.GetDirectoryName(_TrialDataFile1);
                if (!Directory.Exists(parentFolder))
                {
                    Directory.CreateDirectory(parentFolder);
                }

                //优先存在注册表
                try
                {
                    UpdateRegisterProfile("BRARANIX", "tdprofile", buffer);
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                

                using (FileStream fs = new FileStream(_TrialDataFile1, FileMode.Create))
                {
                    fs.Write(buffer, 0, buffer.Length);
                    fs.Flush();
                }

                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// Never returns null: it uses the registry value when present, falls back to the file when
        /// the result IsEmpty, and otherwise returns a default TrialData.
        /// </summary>
        public static TrialData GetTrialData()
        {
            byte[] buffer = new byte[128] ;
            TrialData trial = new TrialData();

            //优先从注册表读取
            try
            {
                var data = ReadRegisiterProfile("BRARANIX", "tdprofile");
                if(data != null)
                    trial = (TrialData)StructureHelper.ByteToStruct(data, typeof(TrialData));
            }
            catch(Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

            //优先从注册表中读取，如果注册表中是空值，尝试从文件读取
            if(trial.IsEmpty())
            {
                if (File.Exists(_TrialDataFile1))
                {
                    try
                    {
                        using (FileStream fs = new FileStream(_TrialDataFile1, FileMode.Open))
                        {
                            // Only the first 128 bytes are read. A shorter file leaves the
                            // remaining bytes zero before they are decoded into the struct.
                            fs.Read(buffer, 0, buffer.Length);
                        }
                        trial = (TrialData)StructureHelper.ByteToStruct(buffer, typeof(TrialData));
                    }
                    catch(Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
            return trial;
        }
        #endregion

        #region 存储到注册表
        /// <summary>
        /// 获取注册表中的散列值
        /// </summary>
        /// <param name="regRey"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static byte[] ReadRegisiterProfile(string regRey, string name)
        {
            byte[] value = null;
            RegistryKey rk = Registry.LocalMachine;
            try
            {
                RegistryKey rs1 = rk.OpenSubKey($"SOFTWARE\\{regRey}");
                if (rs1 != null)
                    value = (byte[])rs1.GetValue(name);
            }
            catch
            {

            }
            finally
            {
                rk.Close();
            }

            return value;
        }

        /// <summary>
        /// 删除注册表键值
        /// </summary>
        /// <param name="regRey"></param>
        /// <param name="name"></param>
        public static void DeleteRegisiterProfile(string regRey, string name)
        {
            RegistryKey rk = Registry.LocalMachine;
            try
            {
                RegistryKey rk1 = rk.OpenSubKey("SOFTWARE", true);
                rk1.DeleteSubKey(regRey, false);
            }
            catch
            {

            }
            finally
            {
                rk.Close();
            }
        }

        /// <summary>
        /// 保存或更新注册表信息
        /// </summary>
        /// <param name="regRey"></param>
        /// <param name="name"></param>
        /// <param name="buffer"></param>
        public static void UpdateRegisterProfile(string regRey, string name, byte[] buffer)
        {
            RegistryKey rk = Registry.LocalMachine;
            RegistryKey rk1 = null;
            try
            {
                try
                {
                    rk1 = rk.OpenSubKey($"SOFTWARE\\{regRey}");
                }
                catch
                {

                }
                // The first OpenSubKey is read-only, so the key is reopened with write access
                // before SetValue.
                if (rk1 == null)
                    rk1 = rk.CreateSubKey($"SOFTWARE\\{regRey}");
                    //不存在，则存起来
                    rk1 = rk.OpenSubKey($"SOFTWARE\\{regRey}", true);
                rk1.SetValue(name, buffer, RegistryValueKind.Binary);
            }
            catch
            {

            }
            finally
            {
                rk.Close();
            }
        }
        #endregion

        #region Applyid相关
        /// <summary>
        /// 获取储存于本机的ApplyID
        /// </summary>
        /// <returns></returns>
        public static string GetApplyID()
        {
            string ApplyID = "";
            if (File.Exists(ApplyIdFile))
            {
                ApplyID = File.ReadAllText(ApplyIdFile);
            }

            if (string.IsNullOrEmpty(ApplyID))
            {
                ApplyID = GetNewApplyID();
                if (!Directory.Exists(Path.GetDirectoryName(ApplyIdFile)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(ApplyIdFile));
                }
                File.WriteAllText(ApplyIdFile, ApplyID);
            }
            return ApplyID;
        }

        /// <summary>
        /// 生成一个13位的ApplyID
        /// </summary>
        /// <returns></returns>
        public static string GetNewApplyID()
        {
            List<long> tempIDs = new List<long>();
            tempIDs.Add(new Random((int)DateTime.Now.Ticks).Next(111111111, 999999999)); //取9位
            System.Threading.Thread.Sleep(50);
            tempIDs.Add(new Random((int)DateTime.Now.Ticks).Next(111111111, 888888888)); //取9位
            System.Threading.Thread.Sleep(50);
            tempIDs.Add(new Random((int)DateTime.Now.Ticks).Next(111111111, 777777777)); //取9位
            System.Threading.Thread.Sleep(50);
            tempIDs.Add(new Random((int)DateTime.Now.Ticks).Next(111111111, 777777777)); //取9位
            System.Threading.Thread.Sleep(50);
            tempIDs.Add(new Random((int)DateTime.Now.Ticks).Next(111111111, 666666666)); //取9位

            long checkNumber = 0;
            for (int i = tempIDs.Count - 1; i >= 0; i--)
            {
                checkNumber += (long)(tempIDs[i] * Math.Pow(10, i + 1));
            }
            //补足13位
            return (checkNumber.ToString().PadLeft(13, '0')).Substring(0, 13);
        }

        /// <summary>
        /// Returns "" for text that is not a long. Otherwise it returns the decimal text of the
        /// number XORed with two fixed constants, so applying it to its own output gives the
        /// original number back.
        /// </summary>
        public static string GetAuthID(string applyID)
        {
            if (!long.TryParse(applyID, out var id)) return "";
            return (long.Parse(applyID) ^ 5697536700000L ^ 123456789L).ToString();
        }

        #endregion
    }
}
