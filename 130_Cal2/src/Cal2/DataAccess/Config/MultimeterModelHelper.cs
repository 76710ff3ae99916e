/*
 * Loads the multimeter model list for a UUT type and caches it in static fields, so the same
 * collection comes back until the type id changes, the list is empty, or a refresh is asked for.
 * The user's own models are loaded first. Unless the station config's IsShowSystemModel value is
 * "0", system models are then added. Before the first system-model load, InitialModelDatabase may
 * copy the factory model database over the user copy. System models whose UUTID matches a user
 * model are left out.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Multimeter;
using Cal2.Core.Extensions;
using Cal2.Wpf.ModuleBase;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Cal2.DataAccess.Config
{
    public class MultimeterModelHelper
    {
        /// <summary>
        /// Cached result shared by all callers; it is rebuilt by GetMultimeterModels, never cleared
        /// in place.
        /// </summary>
        private static ObservableCollection<UUTView> models;

        /// <summary>
        /// 系统建模文件路径
        /// </summary>
        private static string StationConfigFilePath
        {
            // The file name is appended with no separator, so UserCalCenterStationConfigPath must
            // already end in one.
            get { return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "DigitalMultimeterStationConfig.ini"; }
        }

        /// <summary>
        /// True until InitialModelDatabase finishes once; the database check then runs at most once
        /// per process.
        /// </summary>
        private static bool IsNeedCopy = true;

        /// <summary>
        /// Type id the cached list was built for; starts at 0, so the first non-zero id forces a
        /// build.
        /// </summary>
        private static int UUTTypeId;

        /// <summary>
        /// 初始DMM Model资料库 2017/08/22
        /// </summary>
        private static void InitialModelDatabase()
        {
            // Set when the user copy is missing, either version can't be parsed, or the factory
            // version is newer.
            bool isCoverModel = false;

            if (!File.Exists(Cal2FileSystem.Instance.USER_MULTIMETERMODEL_PATH))
            {
                isCoverModel = true;
            }
            else
            {
                var factoryModelVersionStr = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.FACTORY_MULTIMETERMODEL_VERSION_PATH, "Version", "ModelVersion");
                var userModelVersionStr = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.USER_MULTIMETERMODEL_VERSION_PATH, "Version", "ModelVersion");

                // 如果工厂数据库MultimeterModelVersion.ini文件 与 用户数据库MultimeterModelVersion.ini文件，统一获取版本号失败， 则需复制文件 2017/08/24
                System.Version factoryModelVersion;
                System.Version userModelVersion;
                if (!System.Version.TryParse(factoryModelVersionStr, out factoryModelVersion))
                {
                    isCoverModel = true;
                }
                if (!System.Version.TryParse(userModelVersionStr, out userModelVersion))
                {
                    isCoverModel = true;
                }

                // Versions are compared only when both parsed; for example factory 1.2.0 against
                // user 1.1.5 copies, while equal versions do not.
                if (!isCoverModel && factoryModelVersion > userModelVersion)
                {
                    isCoverModel = true;
                }
            }


            if (isCoverModel)
            {
                var baseName = Path.GetDirectoryName(Cal2FileSystem.Instance.USER_MULTIMETERMODEL_PATH);

                // The target directory is created first because File.Copy does not create it.
                if (!Directory.Exists(baseName))
                {
                    Directory.CreateDirectory(baseName);
                }

                File.Copy(Cal2FileSystem.Instance.FACTORY_MULTIMETERMODEL_PATH, Cal2FileSystem.Instance.USER_MULTIMETERMODEL_PATH, true);
                // The version file is copied along with the database, so the next check finds
                // equal versions and skips the copy.
                File.Copy(Cal2FileSystem.Instance.FACTORY_MULTIMETERMODEL_VERSION_PATH, Cal2FileSystem.Instance.USER_MULTIMETERMODEL_VERSION_PATH, true);
            }
            // If a copy throws, this line is not reached and the check is tried again on the next
            // build.
            IsNeedCopy = false;
        }

        /// <summary>
        /// 取得Multimeter的Models 2017/08/21
        /// 增加uuttypeid
        /// </summary>
        public static ObservableCollection<UUTView> GetMultimeterModels(int uutTypeId, bool isRefresh = false)
        {
            // Read on every call, but it only matters when the list is rebuilt; a cached list
            // keeps the setting it was built with.
            var isShowSystemModel = Cal2.Util.INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsShowSystemModel");

            if (isRefresh)
            {
                // A refresh replaces the collection with a new instance, and an earlier returned
                // instance is left unchanged.
                models = null;
            }

            // An empty result never stays cached, so a type with no models queries the database on
            // every call.
            if (models == null || models.Count == 0 || (UUTTypeId != uutTypeId))
            {
                UUTTypeId = uutTypeId;
                models = new ObservableCollection<Cal2.DomainModel.UUTView>();


                // 取得使用者的modle
                var multimeterModels = UUTViewDAO.GetMultimeterModelByCondition(null, "", "", "", uutTypeId, null, 0, "");
                if (multimeterModels != null)
                    models.AddRange(multimeterModels);

                // isShowSystemModel 判断是否显示 使用者建模 和 系统模型
                if (isShowSystemModel != "0")
                {
                    if (IsNeedCopy)
                    {
                        InitialModelDatabase();
                    }

                    var sysMultimeterModels = UUTViewDAO.GetSysMultimeterModelByCondition(null, "", "", "", uutTypeId, null, 0, "");

                    // 如果用户建模的Model和系统模型的UUTID相同，不显示系统模型
                    var uutTypeIDUserModels = models?.Select(t => t.UUTID).ToList();
                    if (sysMultimeterModels != null)
                    {
                        foreach (var systemModel in sysMultimeterModels)
                        {
                            if (uutTypeIDUserModels != null && uutTypeIDUserModels.Contains(systemModel.UUTID))
                            {
                                continue;
                            }
                            // System models are added already checked; user models keep whatever
                            // the DAO set.
                            systemModel.IsChecked = true;
                            models.Add(systemModel);
                        }
                    }
                }
            }

            return models;
        }
    }
}
