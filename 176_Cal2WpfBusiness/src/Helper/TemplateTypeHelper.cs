/*
 * Keeps calibration document templates in step between the database, a local file cache and export
 * folders, and resolves which template file a certificate body, cover, report or barcode label
 * should use. Imports read files from disk into versioned DocumentData records.
 * RefreshLocalUserTemplates downloads the current culture's user templates into each owning tree
 * node's user folder and rewrites a local XML index describing them. Path lookups match tag fields
 * to a node in the system template type config XML, then prefer a cached user template over that
 * node's system file. Because lookups read only the local index, they see database changes only
 * after a refresh. Workbook validity checks and system log entries for template operations are
 * built here as well.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.BarcodeMaker;
using Cal2.MetrologyBase.Scanner;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.ViewModels.Templates;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration.UserTemplate;
using Cal2.Wpf.ModuleBase.Localization;
using CalroLix;
using CalroLix.Examinations;
using CalroLix.Examinations.Interfaces;
using Selbera.Aspose;
using Cal2.SpreadSheet.Utils;
using MakerType = Cal2.MetrologyBase.BarcodeMaker.MakerType;

namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// Holds only static methods and constants, so all state lives in the database, the file system
    /// and global singletons such as GlobalParam and Cal2FileSystem.
    /// </summary>
    public class TemplateTypeHelper
    {
        /// <summary>
        /// Format for CreateDate and UpdateDate when the index XML is written. Reading back uses
        /// DateTime.TryParse with no explicit format, and any value it cannot parse becomes the
        /// default DateTime.
        /// </summary>
        const string DATETIME_FORMAT = "yyyy/MM/dd HH:mm:ss";

        /// <summary>
        /// NODE_ROOT and NODE_USERTEMPLATE_TREE build the path
        /// /UserTemplateTypeConfig/UserTemplateTypeExTreeViewConfig/ExTreeViewNode in the system
        /// template type config, which ForeachLocalUserTemplateFile uses as its starting node.
        /// </summary>
        const string NODE_ROOT = "UserTemplateTypeConfig";
        const string NODE_USERTEMPLATE_TREE = "UserTemplateTypeExTreeViewConfig";
        /// <summary>
        /// Root element of the custom pressure template version file. RefreshLocalUserTemplates
        /// reads it only to decide whether that file and its folder get deleted at the end.
        /// </summary>
        const string NODE_CUSTOMPRESSURETEMPLATEVERSION_ROOT = "CustomPressureTemplateVersion";


        /// <summary>
        /// Root element and per-entry element of the local user template index.
        /// UpdateTemplateInfoXmlFile writes one Template element per database view, and
        /// LoadTemplateInfoXmlFile reads the children of this root.
        /// </summary>
        const string NODE_USERTEMPLATEFILEINFOCONFIG_ROOT = "UserTemplateFileInfoConfig";
        const string NODE_USERTEMPLATEFILEINFO = "Template";

        const string NODE_EXPORTFOLDER = "ExportFolder";
        /// <summary>
        /// Compared with ExportReportHelper.BriefReportType to choose the record or certificate
        /// report subtype encoding.
        /// </summary>
        const string NODE_CERTIFICATE = "Certificate";
        const string NODE_RECORD = "Record";

        /// <summary>
        /// Attribute names for the index XML, one per DocumentDataView property. The writer and the
        /// reader must use the same names, or a value round-trips as its default (null, 0, false or
        /// the default DateTime).
        /// </summary>
        const string ATTR_FILEID = "FileID";
        const string ATTR_FILETYPE = "FileType";
        const string ATTR_FILENAME = "FileName";
        const string ATTR_FILEVERSION = "FileVersion";
        const string ATTR_CHECKCODE = "CheckCode";
        const string ATTR_OWNERID = "OwnerID";
        const string ATTR_ENCODING = "Encoding";
        const string ATTR_TAG = "Tag";
        const string ATTR_TAG2 = "Tag2";
        const string ATTR_TAG3 = "Tag3";
        const string ATTR_CREATEDATE = "CreateDate";
        const string ATTR_UPDATEDATE = "UpdateDate";
        const string ATTR_OPERATOR = "Operator";
        const string ATTR_ISDEFAULT = "IsDefault";
        const string ATTR_ISENABLE = "IsEnable";

        #region Template Management

        /// <summary>
        /// 获取某节点及其下级节点所对应范本类型的对应范本信息集合
        /// </summary>
        /// <param name="selectedTreeviewNode"></param>
        /// <returns></returns>
        public static ObservableCollection<DocumentDataView> GetTemplateFilesUnderTreeviewNode(TemplateTypeTreeviewNode selectedTreeviewNode)
        {
            // Stays null when no node is selected, so callers get null rather than an empty
            // collection in that case.
            ObservableCollection<DocumentDataView> templateFiles = null;
            if (selectedTreeviewNode != null)
            {
                // Flattens the selected subtree depth-first. Each tree node's DataContext carries
                // the template type whose tags are matched.
                List<TreeViewNode> templateTreeViewNodes = selectedTreeviewNode.GetChildrenDepthFirst(true);

                // RemoveAll compares exact runtime types, so plain TemplateTypeBase instances are
                // dropped and only derived template types contribute tag sets.
                List<TemplateTypeBase> templateTypes = templateTreeViewNodes.Select(n => n.DataContext as TemplateTypeBase).ToList();
                templateTypes.RemoveAll(t => t.GetType() == typeof(TemplateTypeBase));

                // Each inner list is one template type's complete tag set. The DAO receives one
                // tag set per type and returns the views that match any of them.
                List<List<TemplateTagBase>> tagsToMatch = new List<List<TemplateTagBase>>();
                foreach (TemplateTypeBase m in templateTypes)
                {
                    //没有赋value的，需要返回错误值，影响到查询结果；且这里不应该需要判空处理
                    tagsToMatch.Add(m.Tags);
                }
                // Documents are matched against the tag sets of every remaining type in the
                // subtree, so selecting a parent node also lists the templates of all its
                // descendants.
                templateFiles = DocumentDataViewDAO.SelectAllDocumentDataViewsWhere(tagsToMatch);
            }

            return templateFiles;
        }
        /// <summary>
        /// 导入模板文件
        /// </summary>
        /// <param name="importTemplateFileInfos"></param>
        /// <returns></returns>
        public static List<DocumentData> ImportTemplateFiles(IEnumerable<ImportTemplateFileInfo> importTemplateFileInfos)
        {
            // Stays null for null or empty input; in that case nothing is read from disk and
            // nothing is saved.
            List<DocumentData> importTemplateFiles = null;

            if (importTemplateFileInfos != null && importTemplateFileInfos.Count() > 0)
            {
                importTemplateFiles = new List<DocumentData>();

                // Every file is read and prepared first, and all of them are written in one
                // DocumentDataDAO.Save call after the loop. A failure on any file means nothing
                // from this call is saved.
                foreach (ImportTemplateFileInfo importInfo in importTemplateFileInfos)
                {   //设定时间
                    // One timestamp per file, so a new record gets identical CreateDate and
                    // UpdateDate.
                    DateTime dtNow = DateTime.Now;

                    //首先查找可能的ID
                    IEnumerable<DocumentDataView> temps = DocumentDataViewDAO.SelectDocumentDataViewWhere
                        (v => v.Tag == importInfo.DBFields.Tag
                           && v.FileName == importInfo.FileName
                           && v.OwnerID == importInfo.DBFields.OwnerID
                           && v.Tag2 == importInfo.DBFields.Tag2
                           && v.Tag3 == importInfo.DBFields.Tag3
                           && v.Encoding == importInfo.DBFields.Encoding);
                    // Fallback lookup for a record with no owner, matched on Tag, FileName and
                    // FileType, with Tag2 filtered in memory. It runs only when the owner-specific
                    // lookup found nothing.
                    if (temps == null || temps.Count() == 0)
                    {
                        temps = DocumentDataViewDAO.SelectDocumentDataViewWhere(
                            v =>
                            v.Tag == importInfo.DBFields.Tag
                            && v.FileName == importInfo.FileName
                            && v.FileType == importInfo.DBFields.FileType
                            && v.OwnerID == null
                        ).Where(v => v.Tag2 == importInfo.DBFields.Tag2);
                    }
                    // When several records match, the first returned wins. Reusing its FileID lets
                    // Save update that record instead of inserting a new one.
                    DocumentDataView exist = null;
                    if (temps != null && temps.Count() > 0) exist = temps.FirstOrDefault();

                    //要导入的模板
                    DocumentData newDocumentData = new DocumentData();
                    // An existing record keeps its identity, tags, encoding and CreateDate, and
                    // only its content, version and update fields change.
                    if (exist != null)
                    {
                        newDocumentData.FileID = exist.FileID;
                        newDocumentData.FileType = exist.FileType;
                        newDocumentData.FileName = exist.FileName;
                        newDocumentData.FileVersion = exist.FileVersion;
                        newDocumentData.CreateDate = exist.CreateDate;
                        newDocumentData.OwnerID = exist.OwnerID;
                        newDocumentData.Tag = exist.Tag;
                        newDocumentData.Tag2 = exist.Tag2;
                        newDocumentData.Tag3 = exist.Tag3;
                        newDocumentData.Encoding = exist.Encoding;
                    }
                    else
                    {
                        // A null FileID marks a new record for Save, and version 0 becomes 1 after
                        // the increment below.
                        newDocumentData.FileID = null;
                        newDocumentData.FileType = importInfo.DBFields.FileType;
                        newDocumentData.FileName = importInfo.FileName;
                        newDocumentData.FileVersion = 0;
                        newDocumentData.CreateDate = dtNow;

                        newDocumentData.OwnerID = importInfo.DBFields.OwnerID;
                        newDocumentData.Tag = importInfo.DBFields.Tag;
                        newDocumentData.Tag2 = importInfo.DBFields.Tag2;
                        newDocumentData.Tag3 = importInfo.DBFields.Tag3;
                        newDocumentData.Encoding = importInfo.DBFields.Encoding;
                    }
                    // FileShare.ReadWrite lets the file be read even while another process has it
                    // open for writing. The whole file is loaded into memory.
                    using (FileStream fs = new FileStream(importInfo.FullFilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
                    {
                        BinaryReader br = new BinaryReader(fs);
                        newDocumentData.DataStream = br.ReadBytes((int)fs.Length);
                    }

                    // Example: an existing record at version 3 is saved as version 4, while a new
                    // record goes from 0 to 1.
                    newDocumentData.FileVersion++;
                    // The check code is the MD5 of the Base64 text of the bytes, not of the raw
                    // bytes, so any comparison against it must hash the same way.
                    newDocumentData.CheckCode = MD5Hash.StringToMD5Hash(Convert.ToBase64String(newDocumentData.DataStream));
                    newDocumentData.UpdateDate = dtNow;
                    // The operator is taken from the logged-in user held by GlobalParam.
                    newDocumentData.Operator = GlobalParam.Instance.LoginUser.UserName;
                    // IsDefault and IsEnable always come from the import info, even when an
                    // existing record supplied the other fields.
                    newDocumentData.IsDefault = importInfo.DBFields.IsDefault;
                    newDocumentData.IsEnable = importInfo.DBFields.IsEnable;

                    importTemplateFiles.Add(newDocumentData);
                }

                DocumentDataDAO.Save(importTemplateFiles);
            }

            return importTemplateFiles;
        }
        /// <summary>
        /// 导出范本文件
        /// </summary>
        /// <param name="selectedTreeviewNode"></param>
        /// <param name="exportUserTemplates"></param>
        /// <param name="exportFolder"></param>
        public static void ExportUserTemplateFiles(TemplateTypeTreeviewNode selectedTreeviewNode, ObservableCollection<DocumentDataView> exportUserTemplates, string exportFolder)
        {
            // Nothing is written unless a node is selected and at least one template view is
            // given.
            if (selectedTreeviewNode != null && exportUserTemplates != null && exportUserTemplates.Count > 0)
            {
                //首先查找导出文件的数据明细
                ObservableCollection<DocumentData> exportUserTemplateFiles = DocumentDataDAO.GetDocumentData(exportUserTemplates);
                // Full records, including their bytes, are loaded for the chosen views, and the
                // subtree's template types are collected so each file can be placed under its
                // owning node.
                List<string> exportUserTemplateFileNames = exportUserTemplateFiles.Select(t => t.FileName).ToList();
                List<TreeViewNode> treeViewNodes = selectedTreeviewNode.GetChildrenDepthFirst(true);
                List<TemplateTypeBase> templateTypes = treeViewNodes.Select(n => n.DataContext as TemplateTypeBase).ToList();

                foreach (DocumentData exportUserTpl in exportUserTemplateFiles)
                {
                    // A record without an owner is matched to a tree node through its tags.
                    // Records that still have no node, or whose node is outside the selected
                    // subtree, are skipped.
                    string treeNodeID = exportUserTpl.OwnerID;
                    if (treeNodeID == null) treeNodeID = DocumentDataDAO.MatchTreeNodeIDWithDocumentDataView(exportUserTpl);
                    if (treeNodeID == null) continue;

                    TemplateTypeBase exportTemplate = templateTypes.FirstOrDefault(c => c.ID == treeNodeID);
                    if (exportTemplate == null) continue;

                    string containFolder = string.Empty;
                    // A single file goes directly into the chosen folder. With several files, each
                    // goes into a subfolder built from its template's position in the tree, so
                    // files with the same name under different nodes do not overwrite each other.
                    if (exportUserTemplateFiles.Count == 1) containFolder = exportFolder;
                    else containFolder = exportTemplate.CombineAbsoluteVisualUserTemplatePath(exportFolder);

                    // Trailing backslashes are trimmed before joining, so a folder like "C:\Out\"
                    // does not produce a doubled separator.
                    string selectedExportFilePath = string.Format("{0}\\{1}", containFolder.TrimEnd('\\'), exportUserTpl.FileName);

                    // The target folder is created on demand, and FileMode.Create overwrites an
                    // existing file of the same name.
                    if (!Directory.Exists(containFolder)) Directory.CreateDirectory(containFolder);

                    using (FileStream fs = new FileStream(selectedExportFilePath, FileMode.Create))
                    {
                        fs.Write(exportUserTpl.DataStream, 0, exportUserTpl.DataStream.Length);
                    }
                }
            }
        }
        /// <summary>
        /// 导出系统模板文件
        /// </summary>
        /// <param name="selectedTreeviewNode"></param>
        /// <param name="exportFolder"></param>
        public static void ExportSystemTemplateFiles(TemplateTypeTreeviewNode selectedTreeviewNode, string exportFolder)
        {
            // Each template type in the selected subtree copies its own system template files into
            // a folder built from its tree position under exportFolder.
            if (selectedTreeviewNode != null)
            {
                List<TreeViewNode> templateTreeViewNodes = selectedTreeviewNode.GetChildrenDepthFirst(true);
                List<TemplateTypeBase> templateTypes = templateTreeViewNodes.Select(n => n.DataContext as TemplateTypeBase).ToList();

                foreach (TemplateTypeBase template in templateTypes)
                {
                    List<string> sysTemplateFiles = template.GetSystemTemplateFiles();
                    // Types with no system files are skipped, so no empty folders are created for
                    // them.
                    if (sysTemplateFiles.Count <= 0) continue;

                    string containFolder = template.CombineAbsoluteVisualSystemTemplatePath(exportFolder);
                    if (!Directory.Exists(containFolder)) Directory.CreateDirectory(containFolder);

                    foreach (string fullFilePath in sysTemplateFiles)
                    {
                        // Listed paths that no longer exist are skipped. Existing target files are
                        // overwritten because File.Copy is called with overwrite set to true.
                        if (File.Exists(fullFilePath))
                        {
                            string fileName = Path.GetFileName(fullFilePath);
                            string destFilePath = Path.Combine(containFolder, fileName);
                            File.Copy(fullFilePath, destFilePath, true);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 更新本地用户级范本。否则读取新文档
        /// </summary>
        public static void RefreshLocalUserTemplates()
        {
            // The flags record whether each XML file was present and held at least one entry, and
            // they decide the later cleanup and incremental steps.
            bool existCustomPressureTemplateVersion = false;
            bool existUserTemplateFileInfoConfig = false;
            List<DocumentDataView> customPressureTemplateConfigInfos = null;
            List<DocumentDataView> newTemplateInfos = null;

            // The custom pressure version file matters here only as a trigger: if it has entries,
            // it and its template folder are deleted after the user templates are synchronised.
            if (File.Exists(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.CustomPressureTemplateFilesConfig))
            {
                customPressureTemplateConfigInfos = LoadTemplateInfoXmlFile(
                    Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.CustomPressureTemplateFilesConfig
                    , NODE_CUSTOMPRESSURETEMPLATEVERSION_ROOT);
                if (customPressureTemplateConfigInfos != null && customPressureTemplateConfigInfos.Count > 0)
                {
                    existCustomPressureTemplateVersion = true;
                }
            }
            if (File.Exists(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.UserTemplateFileInfoConfigFile))
            {
                // If loading the index throws, the file is deleted and the flag stays false. Every
                // database template is then rewritten and a new index is produced.
                try
                {
                    newTemplateInfos = LoadTemplateInfoXmlFile(
                        Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.UserTemplateFileInfoConfigFile
                        , NODE_USERTEMPLATEFILEINFOCONFIG_ROOT);
                    if (newTemplateInfos != null && newTemplateInfos.Count > 0) existUserTemplateFileInfoConfig = true;
                }
                catch (Exception)
                {
                    //有些Xml文件会打不开，需要重新删除并生成
                    File.Delete(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.UserTemplateFileInfoConfigFile);
                }
            }
            //从数据库中获取所有范本列表。
            //只限当前语言版本的模板文件
            List<DocumentDataView> documentDataViews = DocumentDataViewDAO.SelectDocumentDataViewWhere( v => v.Tag == TemplateTagCulture.Current.Tag ).ToList();

            // Holds views whose local copy is already current. Everything else from the database
            // is downloaded.
            List<DocumentDataView> needNotUpdateTemplates = new List<DocumentDataView>();

            // Without a usable index, this block is skipped, needNotUpdateTemplates stays empty,
            // and every template of the current culture is downloaded again.
            if (existUserTemplateFileInfoConfig)
            {
                //移除数据库中没有的范本,并从磁盘中移除
                List<DocumentDataView> removedTemplates = newTemplateInfos.Where(i => documentDataViews.All(v => v.FileID != i.FileID)).ToList();
                // Index entries whose FileID no longer appears in the database are removed from
                // the list and their local files deleted. Null fields are filled first so
                // DocumentData.CreateFromDocumentDataView gets complete views.
                newTemplateInfos.RemoveAll(i => removedTemplates.Contains(i));
                removedTemplates = removedTemplates.Select(t => DocumentDataViewDAO.FillInNullValues(t)).ToList();
                ForeachLocalUserTemplateFile(removedTemplates.Select(v => DocumentData.CreateFromDocumentDataView(v)),
                (doc, path) =>
                {
                    if (File.Exists(path)) File.Delete(path);
                });

                //找出未改变的范本文件,不需要更新。
                IEnumerable<DocumentDataView> keepOrdinaryTemplateFileInfos = documentDataViews.Where(v =>
                               newTemplateInfos.Any(i => i.FileID == v.FileID && i.FileVersion == v.FileVersion));
                // A template counts as unchanged when the index has the same FileID and
                // FileVersion. Example: index at version 2 and database at version 3 means the
                // file is downloaded again.
                needNotUpdateTemplates.AddRange(keepOrdinaryTemplateFileInfos);

                // The source is materialised with ToList because the callback removes items from
                // needNotUpdateTemplates. Enumerating that list lazily while removing from it
                // would throw.
                ForeachLocalUserTemplateFile(
                    needNotUpdateTemplates.Select(v => DocumentData.CreateFromDocumentDataView(v)).ToList(),
                    (doc, path) =>
                    {
                        if (!File.Exists(path))
                        {   //若要保持未修改的文档不需要更新，但文件不存在，则需要更新
                            // An unchanged entry whose local file is missing is moved back to the
                            // download set, so deleted cache files are restored.
                            needNotUpdateTemplates.RemoveAll(v => v.FileID == doc.FileID);
                        }
                    });
            }

            //从数据库中获取需要更新的范本添加到本地磁盘内
            IEnumerable<DocumentDataView> needUpdateTemplates = documentDataViews.Except(needNotUpdateTemplates).ToList(); ;
            // Except leaves the views not marked current. The kept entries are items of
            // documentDataViews itself, so they drop out whichever equality Except uses.
            if (needUpdateTemplates.Count() > 0)
            {
                // Full records with their bytes are fetched only for templates that need writing,
                // which keeps the transfer to changed files.
                ObservableCollection<DocumentData> needUpdateTemplateFiles = DocumentDataDAO.GetDocumentData(needUpdateTemplates);

                //开始生成本地文件
                ForeachLocalUserTemplateFile(needUpdateTemplateFiles,
                (doc, path) =>
                {
                    // The owner node's user folder is created on demand, and FileMode.Create
                    // overwrites the stale copy.
                    string dirPath = Path.GetDirectoryName(path);
                    if (!Directory.Exists(dirPath)) Directory.CreateDirectory(dirPath);

                    using (FileStream fs = new FileStream(path, FileMode.Create))
                    {
                        fs.Write(doc.DataStream, 0, doc.DataStream.Length);
                    }
                });

            }

            //更新范本信息列表
            UpdateTemplateInfoXmlFile(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.UserTemplateFileInfoConfigFile, documentDataViews);

            // The custom pressure file and its folder are removed only after the index has been
            // rewritten, and only when that file had entries.
            if (existCustomPressureTemplateVersion)
            {
                if (File.Exists(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.CustomPressureTemplateFilesConfig)) File.Delete(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.CustomPressureTemplateFilesConfig);
                if (Directory.Exists(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.CustomPressureTemplateFilesPath))
                {
                    DirectoryInfo di = new DirectoryInfo(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.CustomPressureTemplateFilesPath);
                    // The delete is recursive, so every file and subfolder under the custom
                    // pressure template path goes with it.
                    di.Delete(true);
                }
            }
        }

        #endregion

        #region 根据条件得到范本信息
        /// <summary>
        /// 根据校验记录状态获取FileType为CertificateElement，且tag2、tag3满足校验记录相关属性特征的范本文件，
        /// 都没找到时取共用的文档，返回范本文件路径。
        /// </summary>
        /// <param name="calibrationRecord"></param>
        /// <returns></returns>
        public static string GetCertificateBodyTemplateFilePath(CalibrationRecord calibrationRecord)
        {
            // Body templates are found through the body file type plus the business Tag2 and
            // calibration Tag3 of the record.
            string CertificateElementStr = TemplateTagCertificateElement.Body.FileType;

            // A record without a business type uses the default business type's ID.
            int businessTypeID = calibrationRecord.SourceCalData.BusinessTypeID.HasValue ? calibrationRecord.SourceCalData.BusinessTypeID.Value : BusinessType.Default.TypeID;
            TemplateTagBusiness customTemplateBusinessTag = TemplateTagManager.FitTagForDBFields<TemplateTagBusiness>(businessTypeID);
            // When no business tag fits the ID, the literal "UNKNOWN" is passed into the tree node
            // match. The same applies to the calibration tag below.
            string businessStr = customTemplateBusinessTag != null ? customTemplateBusinessTag.Tag2 : "UNKNOWN";

            int uutClassID = calibrationRecord.UUTConfiguration.UUTClassID;
            TemplateTagCalibration customTemplateCalibrationTag = TemplateTagManager.FitTagForDBFields<TemplateTagCalibration>(uutClassID);
            string fieldTagStr = customTemplateCalibrationTag != null ? customTemplateCalibrationTag.Tag3 : "UNKNOWN";

            // The UUT configuration's workbook name is the system fallback file, and its ID is the
            // encoding that user templates must carry to apply to this record.
            string defaultBodyTemplateFileName = calibrationRecord.UUTConfiguration.XlsTemplateFileName;
            string treeNodeID = DocumentDataViewDAO.MatchTreeNodeIDWithDocumentDataView(CertificateElementStr, businessStr, fieldTagStr);
            string calibrationRecordID = calibrationRecord.UUTConfiguration.ID;

            string systemTemplateFilePath = null;
            string userTemplateFilePath = null;
            GetDefaultOrLatestTemplateFilePath(
                defaultBodyTemplateFileName,
                treeNodeID,
                calibrationRecordID,
                out systemTemplateFilePath,
                out userTemplateFilePath);

            // A cached user template wins over the system file. The result is null when neither
            // exists.
            return userTemplateFilePath ?? systemTemplateFilePath;
        }


        /// <summary>
        /// 根据证书，获取FileType为CertificateElement，且tag2、tag3满足校验记录相关属性特征的范本文件，
        /// 都没找到时取共用的文档，返回范本文件路径。
        /// </summary>
        /// <param name="certificate"></param>
        /// <param name="defaultCoverTemplateFileName"></param>
        /// <returns></returns>
        public static string GetCertificateCoverTemplateFilePath(Certificate certificate, string defaultCoverTemplateFileName)
        {
            // Delegates to the calibration record overload using the certificate's record.
            return GetCertificateCoverTemplateFilePath(certificate.CalRecord, defaultCoverTemplateFileName);
        }


        /// <summary>
        /// 根据校验记录状态获取FileType为CertificateElement，且tag2、tag3满足校验记录相关属性特征的范本文件，
        /// </summary>
        /// <param name="calibrationRecord"></param>
        /// <param name="defaultCoverTemplateFileName"></param>
        /// <returns></returns>
        public static string GetCertificateCoverTemplateFilePath(CalibrationRecord calibrationRecord, string defaultCoverTemplateFileName)
        {
            // Cover lookup tries four combinations in order until a cached user template is found:
            // record encoding, then the common cover encoding, then common calibration Tag3, then
            // common business Tag2.
            string CertificateElementStr = TemplateTagCertificateElement.Cover.FileType;

            TemplateTagBusiness customTemplateBusinessTag = TemplateTagManager.FitTagForDBFields<TemplateTagBusiness>(calibrationRecord.CalibrationInfo.BusinessType.TypeID);
            string businessStr = customTemplateBusinessTag != null ? customTemplateBusinessTag.Tag2 : "UNKNOWN";

            int uutClassID = calibrationRecord.UUTConfiguration.UUTClassID;
            TemplateTagCalibration customTemplateCalibrationTag = TemplateTagManager.FitTagForDBFields<TemplateTagCalibration>(uutClassID);
            string fieldTagStr = customTemplateCalibrationTag != null ? customTemplateCalibrationTag.Tag3 : "UNKNOWN";

            string defaultCertTemplateFileName = defaultCoverTemplateFileName;
            string treeNodeID = DocumentDataViewDAO.MatchTreeNodeIDWithDocumentDataView(CertificateElementStr, businessStr, fieldTagStr);
            string calibrationRecordID = calibrationRecord.UUTConfiguration.ID;
            string systemCertTemplateFilePath = null;

            string systemTemplateFilePath = null;
            string userTemplateFilePath = null;
            // Collects the system template path from each failed step in order, so the fallback
            // can take the earliest one that exists.
            Queue<string> templates = new Queue<string>();

            GetDefaultOrLatestTemplateFilePath(
                defaultCertTemplateFileName,
                treeNodeID,
                calibrationRecordID,
                out systemTemplateFilePath,
                out userTemplateFilePath);
            //模板仅用户级有
            systemCertTemplateFilePath = userTemplateFilePath;
            // Step one: record-specific encoding with the record's own business and calibration
            // tags.
            if (systemCertTemplateFilePath != null) return systemCertTemplateFilePath;
            else
            {   //模板未在用户级查找到，则查找默认
                // Step two widens the encoding to the shared cover subtype. This encoding stays in
                // force for the later steps.
                templates.Enqueue(systemTemplateFilePath);
                //校验记录未在用户级查找到，则查找共通
                calibrationRecordID = TemplateTagSubType.CoverCommon.Encoding;
                GetDefaultOrLatestTemplateFilePath(
                    defaultCertTemplateFileName,
                    treeNodeID,
                    calibrationRecordID,
                    out systemTemplateFilePath,
                    out userTemplateFilePath);
                //模板仅用户级有
                systemCertTemplateFilePath = userTemplateFilePath;
                if (systemCertTemplateFilePath != null) return systemCertTemplateFilePath;
                else
                {
                    // Step three keeps the record's business tag but switches to the common
                    // calibration Tag3, so the tree node is matched again.
                    templates.Enqueue(systemTemplateFilePath);
                    //模板参数有(Cal2Tag3Common)查到，对应的业务参数(Cal2Tag2Common)未查到，则查共通参数的(Cal2Tag3Common):                 //(Cal2Tag2Common)
                    fieldTagStr = TemplateTagCalibration.Common.Tag3;
                    treeNodeID = DocumentDataViewDAO.MatchTreeNodeIDWithDocumentDataView(CertificateElementStr, businessStr, fieldTagStr);

                    GetDefaultOrLatestTemplateFilePath(
                        defaultCertTemplateFileName,
                        treeNodeID,
                        calibrationRecordID,
                        out systemTemplateFilePath,
                        out userTemplateFilePath);
                    //模板仅用户级有
                    systemCertTemplateFilePath = userTemplateFilePath;
                    if (systemCertTemplateFilePath != null) return systemCertTemplateFilePath;
                    else
                    {
                        // Step four makes both the business and calibration tags common.
                        templates.Enqueue(systemTemplateFilePath);
                        // 模板和校验记录共通（(Cal2Tag3Common)、(Cal2Tag2Common)），查共通的(Cal2Tag3Common)、(Cal2Tag2Common)
                        businessStr = TemplateTagBusiness.Common.Tag2;

                        treeNodeID = DocumentDataViewDAO.MatchTreeNodeIDWithDocumentDataView(CertificateElementStr, businessStr, fieldTagStr);

                        GetDefaultOrLatestTemplateFilePath(
                            defaultCertTemplateFileName,
                        treeNodeID,
                        calibrationRecordID,
                        out systemTemplateFilePath,
                        out userTemplateFilePath);
                        //模板仅用户级有
                        systemCertTemplateFilePath = userTemplateFilePath;
                        if (systemCertTemplateFilePath != null) return systemCertTemplateFilePath;
                        else
                        {
                            // No user template at any step, so the first non-null system path in
                            // step order is returned. Example: steps one to four give null, "A",
                            // null, "B" and "A" is returned. The result is null when all four are
                            // null.
                            templates.Enqueue(systemTemplateFilePath);
                            systemCertTemplateFilePath = templates.Dequeue();
                            while (systemCertTemplateFilePath == null && templates.Count > 0) systemCertTemplateFilePath = templates.Dequeue();
                            return systemCertTemplateFilePath;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据导出报告状态获取FileType为CertificateElement，且tag2、tag3满足校验记录相关属性特征的范本文件，
        /// 都没找到时取共用的文档，返回范本文件路径。
        /// </summary>
        /// <param name="exportReportHelper"></param>
        /// <param name="defaultReoprtTemplateFileName"></param>
        /// <returns></returns>
        public static string GetCertificateReportTemplateFilePath(ExportReportHelper exportReportHelper, string defaultReoprtTemplateFileName)
        {
            string CertificateElementStr = TemplateTagCertificateElement.Report.FileType;

            // Reports are not split by business, so Tag2 is always "UNKNOWN" and only the
            // calibration Tag3 varies.
            string businessStr = "UNKNOWN";

            int uutClassID = exportReportHelper.UUTClassID;
            TemplateTagCalibration customTemplateCalibrationTag = TemplateTagManager.FitTagForDBFields<TemplateTagCalibration>(uutClassID);
            string fieldTagStr = customTemplateCalibrationTag != null ? customTemplateCalibrationTag.Tag3 : "UNKNOWN";

            string reportTemplateFileName = defaultReoprtTemplateFileName;
            string treeNodeID = DocumentDataViewDAO.MatchTreeNodeIDWithDocumentDataView(CertificateElementStr, businessStr, fieldTagStr);
            string calibrationRecordID;
            // Record and certificate report types pick their own subtype encoding. Any other value
            // falls back to the record report encoding.
            if (exportReportHelper.BriefReportType == NODE_RECORD) calibrationRecordID = TemplateTagSubType.ReportRecord.Encoding;
            else if (exportReportHelper.BriefReportType == NODE_CERTIFICATE) calibrationRecordID = TemplateTagSubType.ReportCertificate.Encoding;
            else calibrationRecordID = TemplateTagSubType.ReportRecord.Encoding;

            string systemTemplateFilePath = null;
            string userTemplateFilePath = null;
            GetDefaultOrLatestTemplateFilePath(
                reportTemplateFileName,
                treeNodeID,
                calibrationRecordID,
                out systemTemplateFilePath,
                out userTemplateFilePath);
            return userTemplateFilePath ?? systemTemplateFilePath;
        }

        /// <summary>
        /// 根据打印标签的状态获取FileType为BarcodeElement，且tag2满足DUT、REF、CERT，tag3满足打印机型号相关属性特征的范本文件
        /// </summary>
        /// <param name="barCodePrintData"></param>
        /// <param name="defaultBarcodeTemplateFileName"></param>
        /// <returns></returns>
        public static string GetCertificateBarcodeTemplateFilePath(BarCodePrintData barCodePrintData, string defaultBarcodeTemplateFileName)
        {
            // Barcode templates use the barcode category file type, with no business tag and the
            // printer model as Tag3.
            string BarcodeElementStr = TemplateTagCategory.Barcode.FileType;

            string businessStr = "UNKNOWN";

            string fieldTagStr = null;
            // Each known printer maker maps to its model tag. Any other maker uses the Brother
            // model tag.
            if (barCodePrintData.MakerType == MakerType.Brother) fieldTagStr = TemplateTagPrinterModel.Brother.Tag3;
            else if (barCodePrintData.MakerType == MakerType.GodexEZ1100Plus) fieldTagStr = TemplateTagPrinterModel.GodexEZ1100Plus.Tag3;
            else if (barCodePrintData.MakerType == MakerType.ACalLabelPlus) fieldTagStr = TemplateTagPrinterModel.ACalLabelPlus.Tag3;
            else fieldTagStr = TemplateTagPrinterModel.Brother.Tag3;
            string defaultReoprtTemplateFileName = defaultBarcodeTemplateFileName;
            string treeNodeID = DocumentDataViewDAO.MatchTreeNodeIDWithDocumentDataView(BarcodeElementStr, businessStr, fieldTagStr);
            string calibrationRecordID;
            // The scanned data type chooses the subtype encoding. Certificates and calibration
            // records share the certificate encoding, and unknown types fall back to the
            // device-under-test encoding.
            if (barCodePrintData.DataType == ScannerDataType.UUT) calibrationRecordID = TemplateTagSubType.BarcodeDUT.Encoding;
            else if (barCodePrintData.DataType == ScannerDataType.LaBDevice) calibrationRecordID = TemplateTagSubType.BarcodeREF.Encoding;
            else if (barCodePrintData.DataType == ScannerDataType.Certificate) calibrationRecordID = TemplateTagSubType.BarcodeCERT.Encoding;
            else if (barCodePrintData.DataType == ScannerDataType.CalibrationRecord) calibrationRecordID = TemplateTagSubType.BarcodeCERT.Encoding;
            else if (barCodePrintData.DataType == ScannerDataType.Channel) calibrationRecordID = TemplateTagSubType.BarcodeCHANNEL.Encoding;
            else calibrationRecordID = TemplateTagSubType.BarcodeDUT.Encoding;
            string systemTemplateFilePath = null;
            string userTemplateFilePath = null;
            //ACal标签打印机时由用户选择模板
            bool isShowSelectTemplate = (barCodePrintData.MakerType == MakerType.ACalLabelPlus);

            GetDefaultOrLatestTemplateFilePath(
                 defaultReoprtTemplateFileName,
                 treeNodeID,
                 calibrationRecordID,
                 out systemTemplateFilePath,
                 out userTemplateFilePath,
                 isShowSelectTemplate);
            // The user's or rule-selected template wins, otherwise the system file. The result can
            // be null.
            return userTemplateFilePath ?? systemTemplateFilePath;
        }
       
        /// <summary>
        /// Opens a copy of the template for viewing. A database template is refreshed into the
        /// local cache first so the copy matches the database.
        /// </summary>
        public static void PreviewUserTemplate(DocumentDataView ddv)
        {
            //取服务器端的路径
            string userTemplateFilePath = GetTemplatePath(ddv, TemplateTagCertificateElement.Body);

            // The method returns early when the resolved path does not exist yet, so the refresh
            // below only runs for a template that already has a local file.
            if (!File.Exists(userTemplateFilePath)) return;

            // Only views with a FileID come from the database. System templates have none and need
            // no refresh.
            if (!String.IsNullOrEmpty(ddv.FileID))
            {
                TemplateTypeHelper.RefreshLocalUserTemplates();
            }

            // The path is checked again because the refresh can delete a local file whose record
            // has left the database.
            if ( File.Exists(userTemplateFilePath) )
            {
                // The file is copied into an ACal\Templates folder under the user's temp path and
                // opened through the shell's file association. Changes made in the viewer
                // therefore touch only the copy.
                string tmpPath = Path.Combine(Path.GetTempPath(), "ACal", "Templates");
                if (!Directory.Exists(tmpPath)) Directory.CreateDirectory(tmpPath);
                string tmpFilePath = Path.Combine(tmpPath, Path.GetFileName(userTemplateFilePath));
                try
                {
                    File.Copy(userTemplateFilePath, tmpFilePath,true);
                    System.Diagnostics.Process.Start(tmpFilePath);
                }
                catch
                {
                    
                }
            }

        }


        /// <summary>
        /// Resolves the on-disk path of a view as a body template. Without a FileID it is a system
        /// template found through its tags; with one it is the cached copy in the owner node's user
        /// folder.
        /// </summary>
        public static string GetTemplatePath(DocumentDataView ddv)
        {
            string filename = ddv.FileName;
            string templateFileType = TemplateTagCertificateElement.Body.FileType;


            // A view without a FileID is a system template. Its Tag2 and Tag3 select the tree
            // node, and the file name is looked up among that node's system files.
            if (String.IsNullOrEmpty(ddv.FileID))
            {
                string treeNodeID = DocumentDataViewDAO.MatchTreeNodeIDWithDocumentDataView(templateFileType, ddv.Tag2, ddv.Tag3);

                TemplateTypeBase template = SelectTemplateTypeInfoFromConfigFile(treeNodeID);

                // The method returns null when no tree node matches, instead of throwing.
                if (template == null)
                {
                    return null;
                }
                //取默认
                string systemTemplateFilePath = null;
                bool exists = template.TryGetAlternateSystemTemplateFilePath(filename, out systemTemplateFilePath);
                // A missing system file throws FileNotFoundException naming the path that was
                // attempted.
                if (!exists) throw new FileNotFoundException("System template file not found: " + systemTemplateFilePath, systemTemplateFilePath);
                return systemTemplateFilePath;

            }
            else {


                // Database templates are located through OwnerID. This path is not checked for
                // existence, so callers must test it.
                TemplateTypeBase template = SelectTemplateTypeInfoFromConfigFile(ddv.OwnerID);

                if (template == null)
                {
                    return null;
                }

                string systemTemplateFilePath = Path.Combine(template.UserTemplatePath, filename);
                return systemTemplateFilePath;
            
            
            }
        }

        public static string GetTemplatePath(IEnumerable<CalibrationRecord> exportingCalibrationRecordList, bool showcalculationprocess)
        {
            // The file name is taken from the first key of the DAO's grouping of the records' user
            // templates.
            Dictionary<DocumentDataView, List<DocumentDataView>> dict = DocumentDataViewDAO.GetRecordsDistinctUserTemplateLists(exportingCalibrationRecordList);

            string fileName = dict.FirstOrDefault().Key.FileName;
            string templateFileType = TemplateTagCertificateElement.Body.FileType;

            // The file is always looked for in the Calculation/Temperature template folder,
            // whatever the records' types.
            string subfolderName = Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.CombineTemplateFilePath(true, "Calculation", "Temperature");


            string systemTemplateFilePath = Path.Combine(subfolderName, fileName);

            //取默认根目录的template
            if (!File.Exists(systemTemplateFilePath)) throw new FileNotFoundException("System template file not found: " + systemTemplateFilePath, systemTemplateFilePath);

            // A missing file throws FileNotFoundException before this return, so a returned path
            // always existed at the time of the check.
            return systemTemplateFilePath;

        }

        /// <summary>
        /// Same resolution as the single-argument overload, except the file type used for the tag
        /// match comes from the caller instead of being fixed to the body element.
        /// </summary>
        public static string GetTemplatePath(DocumentDataView ddv, TemplateTagCertificateElement fileType)
        {
            string filename = ddv.FileName;

            if (String.IsNullOrEmpty(ddv.FileID))
            {
                string treeNodeID = DocumentDataViewDAO.MatchTreeNodeIDWithDocumentDataView(fileType.FileType, ddv.Tag2, ddv.Tag3);

                TemplateTypeBase template = SelectTemplateTypeInfoFromConfigFile(treeNodeID);

                if (template == null)
                {
                    return null;
                }
                //取默认
                string systemTemplateFilePath = null;
                bool exists = template.TryGetAlternateSystemTemplateFilePath(filename, out systemTemplateFilePath);
                if (!exists) throw new FileNotFoundException("System template file not found: " + systemTemplateFilePath, systemTemplateFilePath);
                return systemTemplateFilePath;

            }
            else
            {


                TemplateTypeBase template = SelectTemplateTypeInfoFromConfigFile(ddv.OwnerID);

                if (template == null)
                {
                    return null;
                }

                string systemTemplateFilePath = Path.Combine(template.UserTemplatePath, filename);
                return systemTemplateFilePath;
            }
        }

        #endregion

        /// <summary>
        /// 检查每个范本中的每个sheet的打印区域是否已设定。
        /// </summary>
        /// <param name="templateFullFilePaths"></param>
        public static List<NpoiExamination> CheckCertificateTemplateValidity(
            IEnumerable<string> templateFullFilePaths)
        {
            // Stays null for null or empty input. Otherwise there is one WorkbookExamination per
            // path, even when it has no failing children.
            List<NpoiExamination> certExaminations = null;

            if (templateFullFilePaths != null && templateFullFilePaths.Count() > 0)
            {
                certExaminations = new List<NpoiExamination>();
                foreach (string tplPath in templateFullFilePaths)
                {
                    // Each path gets its own adapter, kept on the examination so a later Repair
                    // can edit that workbook.
                    ExcelBuilderAdapter npoiExcel = new ExcelBuilderAdapter();
                    npoiExcel.InitializeWorkbook(tplPath);
                    WorkbookExamination exam = new WorkbookExamination() { Message = npoiExcel.WorkbookFilePath, NpoiExcel = npoiExcel, Children = new List<NpoiExamination>() };
                    certExaminations.Add(exam);

                    //新增WorkbookDefect检查项目需增加在此方法体(1/2)
                    List<NpoiExamination> workbookExaminations = CheckWorkbookValidity(npoiExcel);
                    // Workbook-level failures and sheet-level failures both become children of the
                    // workbook's examination.
                    if (workbookExaminations != null)
                    {
                        exam.Children.AddRange(workbookExaminations);
                    }

                    // Sheet names come from the workbook that has just been loaded and are passed
                    // to the sheet checks.
                    List<string> sheetNames = npoiExcel.GetAllSheets();

                    //新增WorkbookDefect检查项目需增加在此方法体(2/2)
                    List<NpoiExamination> sheetExaminations = CheckSheetValidity(npoiExcel, sheetNames);
                    if (sheetExaminations != null)
                    {
                        exam.Children.AddRange(sheetExaminations);
                    }
                }
            }
            return certExaminations;
        }

        /// <summary>
        /// WorkbookExamination检查。需要检查什么，如何检查，如何修改。写在method体内。
        /// 返回未通过的检查项目
        /// </summary>
        /// <param name="npoiExcel"></param>
        /// <returns></returns>
        public static List<NpoiExamination> CheckWorkbookValidity(ExcelBuilderAdapter npoiExcel)
        {
            // Returns only failed checks. An empty list means every workbook-level check passed,
            // which differs from CheckSheetValidity's null for no input.
            List<NpoiExamination> root = new List<NpoiExamination>();
            //只检查每个sheet是否有打印区域，一个sheet有多个存一个;没有就加.
            List<IRepairExaminationDefect> workbookLevelDefects = new List<IRepairExaminationDefect>();
            #region CheckPrintArea(WorkbookExamination)
            // Check and Repair are lambdas that capture printAreaExamination, so they share the
            // sheet-to-range pairs that Check records.
            PrintAreaWorkbookExamination printAreaExamination = new PrintAreaWorkbookExamination() { NpoiExcel = npoiExcel };
            printAreaExamination.Check = () =>
                {
                    // The workbook in memory is written to a temp file because AsposeHelper works
                    // on file paths, not on the adapter.
                    string templateFileName = Path.GetFileName(printAreaExamination.NpoiExcel.WorkbookFilePath);
                    string tempFilePath = CertificateFileHelper.BuildTempFilePath(templateFileName);
                    printAreaExamination.NpoiExcel.WriteToFile(tempFilePath);

                    List<string> sheetNames = printAreaExamination.NpoiExcel.GetAllSheets();

                    Dictionary<string, string> result;
                    // When TryGetPrintArea returns true, the found sheet-to-range pairs are kept
                    // for Repair and the check fails. When it returns false, the check passes.
                    bool returnValue = AsposeHelper.TryGetPrintArea(tempFilePath, sheetNames, out result);
                    if (returnValue)
                    {
                        printAreaExamination.SheetName_CellRangeReferenceString_Pairs = result;
                    }
                    printAreaExamination.IsCheckPassed = !returnValue;
                    return printAreaExamination.IsCheckPassed;
                };

            // Repair relies on Check having run, since it reads IsCheckPassed and the stored
            // pairs. It does nothing when the check passed.
            printAreaExamination.Repair = () =>
                {
                    if (!printAreaExamination.IsCheckPassed)
                    {
                        string templateFileName = Path.GetFileName(printAreaExamination.NpoiExcel.WorkbookFilePath);
                        string tempFilePath = CertificateFileHelper.BuildTempFilePath(templateFileName);

                        // Only sheets that Check reported are cleared. The in-memory workbook is
                        // written out, the print areas are removed in the file, and the adapter
                        // reloads from that edited file.
                        List<string> sheetNames = printAreaExamination.SheetName_CellRangeReferenceString_Pairs.Keys.ToList();

                        printAreaExamination.NpoiExcel.WriteToFile(tempFilePath);
                        AsposeHelper.RemovePrintArea(tempFilePath, sheetNames);

                        printAreaExamination.NpoiExcel.InitializeWorkbook(tempFilePath);
                    }
                };

            workbookLevelDefects.Add(printAreaExamination);
            //在此添加检查项目，以此格式复制叠加！
            #endregion
            bool b;
            // Every workbook-level check runs, even after one fails, so all failures are reported
            // together.
            foreach (IRepairExaminationDefect examination in workbookLevelDefects)
            {
                b = examination.Check();
                //检查项目未通过时加入结果
                if (!b)
                {
                    // Failing checks are stored as NpoiExamination so they can sit next to sheet
                    // results in the examination tree.
                    root.Add(examination as NpoiExamination);
                }
            }
            return root;
        }

        /// <summary>
        /// SheetExamination检查。需要检查什么，如何检查，如何修改。写在method体内。
        /// 如果没有问题返回null
        /// </summary>
        /// <param name="npoiExcel"></param>
        /// <param name="sheetNames"></param>
        /// <returns></returns>
        public static List<NpoiExamination> CheckSheetValidity(ExcelBuilderAdapter npoiExcel, IEnumerable<string> sheetNames)
        {
            // Returns null when the adapter is null or there are no sheet names. Otherwise it
            // returns only the sheets that have at least one failing check.
            List<SheetExamination> sheetExaminations = null;

            if (npoiExcel == null || sheetNames.Count() == 0)
            {
                return null;
            }
            else
            {
                sheetExaminations = new List<SheetExamination>();
                foreach (string sheetName in sheetNames)
                {
                    // Each sheet gets its own SheetExamination, which is added to the result only
                    // when its children list ends up non-empty.
                    SheetExamination sheetExamination = new SheetExamination() { Message = sheetName, NpoiExcel = npoiExcel, SheetName = sheetName, Children = new List<NpoiExamination>() };

                    List<IRepairExaminationDefect> sheetLevelDefects = new List<IRepairExaminationDefect>();
                    //新增SheetDefect检查方法体需要种入此处.（1/2）

                    bool b;
                    foreach (IRepairExaminationDefect examination in sheetLevelDefects)
                    {
                        b = examination.Check();
                        //检查项目未通过时加入结果
                        if (!b)
                        {
                            sheetExamination.Children.Add(examination as NpoiExamination);
                        }
                    }

                    if (sheetExamination.Children.Count > 0)
                    {
                        sheetExaminations.Add(sheetExamination);
                    }
                }
                // The list is converted to the base examination type so it can be added to a
                // workbook's children.
                return sheetExaminations.Cast<NpoiExamination>().ToList();
            }
        }

        #region Template( .xls ) copy
        /// <summary>
        /// Always inserts a new record, with a null FileID and version 1, and the caller's tags
        /// attached. Unlike ImportTemplateFiles, it never looks up or updates an existing record,
        /// and it leaves IsDefault unset.
        /// </summary>
        public static void ImportTemplateFileWithTags(ImportTemplateFileInfo importTemplateFileInfo, ICollection<DocumentTag> pickedTemplateTags)
        {
            DateTime dtNow = DateTime.Now;
            DocumentData newDoc = new DocumentData();
            newDoc.FileID = null;
            newDoc.FileType = importTemplateFileInfo.DBFields.FileType;
            newDoc.FileName = importTemplateFileInfo.FileName;
            newDoc.FileVersion = 0;
            newDoc.CreateDate = dtNow;
            // The file is read fully into memory. FileShare.ReadWrite allows reading while another
            // process has it open for writing.
            using (FileStream fs = new FileStream(importTemplateFileInfo.FullFilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
            {
                BinaryReader br = new BinaryReader(fs);
                newDoc.DataStream = br.ReadBytes((int)fs.Length);
            }
            newDoc.FileVersion++;
            // Same check code scheme as ImportTemplateFiles: MD5 of the Base64 text of the bytes.
            newDoc.CheckCode = MD5Hash.StringToMD5Hash(Convert.ToBase64String(newDoc.DataStream));
            newDoc.UpdateDate = dtNow;
            newDoc.Operator = GlobalParam.Instance.LoginUser.UserName;
            newDoc.DocumentTags = pickedTemplateTags;
            newDoc.IsEnable = true;

            DocumentDataDAO.Save(newDoc);
        }
        #endregion

        /// <summary>
        /// Delegates to the calibration record overload using the record held by the certificate
        /// info.
        /// </summary>
        public static List<TemplateTagBase> GetTemplateTagsFromDataRecord(CertificateExcelInfo certificateInfo)
        {
            return GetTemplateTagsFromDataRecord(certificateInfo.Record);
        }

        public static List<TemplateTagBase> GetTemplateTagsFromDataRecord(CalibrationRecord calibrationRecord)
        {
            string CertificateElementStr = TemplateTagCertificateElement.Body.FileType;

            TemplateTagBusiness customTemplateBusinessTag = TemplateTagManager.FitTagForDBFields<TemplateTagBusiness>(calibrationRecord.CalibrationInfo.BusinessType.TypeID);
            string businessStr = customTemplateBusinessTag != null ? customTemplateBusinessTag.DocumentTagID : null;

            int uutClassID = calibrationRecord.UUTConfiguration.UUTClassID;
            TemplateTagCalibration customTemplateCalibrationTag = TemplateTagManager.FitTagForDBFields<TemplateTagCalibration>(uutClassID);
            string fieldTagStr = customTemplateCalibrationTag != null ? customTemplateCalibrationTag.DocumentTagID : null;

            string defaultCertTemplateFileName = calibrationRecord.UUTConfiguration.ID;

            return null;
        }
        /// <summary>
        /// Builds four tags in a fixed order: current culture, calibration type, business type,
        /// body element. The calibration and business entries are whatever FitTagForDBFields
        /// returns, and that may be null.
        /// </summary>
        public static List<TemplateTagBase> GetTemplateTagsFromDataRecord(CalibrationDataView calibrationDataView)
        {
            string defaultCertTemplateFileName = calibrationDataView.UUTConfigurationID;
            TemplateTagCulture culture = TemplateTagCulture.Current;
            TemplateTagCalibration fieldTagStr = TemplateTagManager.FitTagForDBFields<TemplateTagCalibration>(calibrationDataView.UUTClassID);
            TemplateTagBusiness businessStr = TemplateTagManager.FitTagForDBFields<TemplateTagBusiness>(calibrationDataView.BusinessTypeID);

            TemplateTagCertificateElement CertificateElementStr = TemplateTagCertificateElement.Body;

            List<TemplateTagBase> tags = new List<TemplateTagBase>() { culture, fieldTagStr, businessStr, CertificateElementStr };

            return tags;
        }

        #region WithTags
        /// <summary>
        /// 返回是否保存成功
        /// </summary>
        /// <param name="templateInfoList"></param>
        /// <returns></returns>
        public static bool UpdateDefaultTemplate(IEnumerable<DocumentDataView> templateInfoList)
        {
            //首先查找数据库同步数据
            ObservableCollection<DocumentData> defaultTemplateInfos = DocumentDataDAO.GetDocumentData(templateInfoList);

            // Reloads full records for the views, copies each view's IsDefault onto the record
            // with the same FileID, and saves them all. Every other field is saved as loaded from
            // the database.
            foreach (DocumentData defaultTemplateInfo in defaultTemplateInfos)
            {
                DocumentDataView documentDataView = templateInfoList.FirstOrDefault(t => t.FileID == defaultTemplateInfo.FileID);
                if (documentDataView != null)
                {
                    //不会刷新数据库中的DefaultFlag，限定就是本地修改，否则需要做的动作太多
                    defaultTemplateInfo.IsDefault = documentDataView.IsDefault;
                }
            }

            //返回是否保存成功
            bool returnCount = DocumentDataDAO.Save(defaultTemplateInfos);

            // Returns the DAO's save result, so false means the default flags were not stored.
            return returnCount;
        }

        /// <summary>
        /// Wraps the single view in a list for the batch DAO call and returns the first record, or
        /// null if none came back.
        /// </summary>
        public static DocumentData GetDocumentData(DocumentDataView documentDataView)
        {
            ObservableCollection<DocumentData> documentDatas =
            DocumentDataDAO.GetDocumentData(new List<DocumentDataView>() { documentDataView });
            return documentDatas.FirstOrDefault();
        }

        /// <summary>
        /// Materialises the DAO's observable collection into a plain list.
        /// </summary>
        public static List<DocumentData> GetDocumentData(IEnumerable<DocumentDataView> documentDataViews)
        {
            List<DocumentData> documentDatas = DocumentDataDAO.GetDocumentData(documentDataViews).ToList();
            return documentDatas;
        }
        #endregion

        #region Template SystemLog
        /// <summary>
        /// Builds a system log entry from template names and descriptions, using the current
        /// module's display names, and returns whether the DAO added it.
        /// </summary>
        private static bool SaveTemplateOperationLog(IEnumerable<string> templateNames, IEnumerable<string> descriptionInfos, string operationTypeResxName)
        {
            StringBuilder tempTemplateNames = new StringBuilder();
            // Each name becomes "  [name]", so two files give "  [a.xls]  [b.xls]".
            templateNames.ForEach(t => tempTemplateNames.Append("  [" + t + "]"));
            // Descriptions are joined with two spaces, and the outer spaces are trimmed.
            string tempDescInfo = String.Join("  ", descriptionInfos) ?? string.Empty;
            tempDescInfo = tempDescInfo.Trim();

            ModuleInfo currentModuleInfo, parentModuleInfo;
            // A parent module, when one exists, gives the entry name and the current module gives
            // the type. Without a parent, the current module gives the entry and the description
            // text fills the type.
            currentModuleInfo = ModuleManager.Instance.GetModuleInfo(ModuleManager.Instance.CurrentModuleID, out parentModuleInfo);
            string tempModuleEntryName;
            string tempModuleTypeName;
            if (parentModuleInfo != null)
            {
                tempModuleEntryName = LanguageHelper.Instance.GetString(parentModuleInfo.ModuleID);
                tempModuleTypeName = LanguageHelper.Instance.GetString(currentModuleInfo?.ModuleID);
            }
            else
            {
                tempModuleEntryName = LanguageHelper.Instance.GetString(currentModuleInfo?.ModuleID);
                tempModuleTypeName = tempDescInfo.Trim();
            }

            //记录目标对象
            string tempTargetObjectNames = string.Empty;
            // The localized target label is added only when there is at least one template name.
            if (tempTemplateNames.Length > 0)
            {
                tempTargetObjectNames = string.Format("{0}:{1},    "

                , LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_TEMPLATEFILENAME")
                , tempTemplateNames);
            }

            string tempDescriptionInfos = string.Empty;
            // 记录描述
            if (!string.IsNullOrEmpty(tempDescInfo))
            {
                // The description part appears only when some description text remains after
                // trimming.
                tempDescriptionInfos = LanguageHelper.Instance.GetString("LANG_DOMAIN_INDUSTRYNORM_INDUSTRYNORMDESCRIPTION") + ":  " + tempDescInfo;
            }

            string tempOperationType = LanguageHelper.Instance.GetString(operationTypeResxName);
            SystemLog log = SystemLog.CreateLog(tempModuleEntryName, tempModuleTypeName, tempOperationType, tempTargetObjectNames, tempDescriptionInfos);
            SystemLogDAO dao = new SystemLogDAO();
            // The result is whatever SystemLogDAO.AddLog reports for this single entry.
            return dao.AddLog(log);
        }

        /// <summary>
        /// Single-record convenience overload of the batch method below.
        /// </summary>
        public static bool AddSystemLog(DocumentData documentData, string operationTypeResxName)
        {
            return AddSystemLog(new List<DocumentData>() { documentData }, operationTypeResxName);
        }
        /// <summary>
        /// Returns false, logging nothing, when system log recording is off or no records are
        /// given. Otherwise each record is turned into a view, with null and not-mapped values
        /// filled in, before being logged.
        /// </summary>
        public static bool AddSystemLog(IEnumerable<DocumentData> documentDatas, string operationTypeResxName)
        {
            if (GlobalParam.Instance.IsRecordSystemLog && documentDatas != null)
            {
                List<DocumentDataView> documentDataViews = new List<DocumentDataView>();
                foreach (DocumentData d in documentDatas)
                {
                    DocumentDataView ddv = DocumentDataView.CreateFromDocumentData(d);
                    DocumentDataView view = DocumentDataViewDAO.FillInNullValues(ddv);
                    documentDataViews.Add(DocumentDataViewDAO.FillInNotMappedValues(view));
                }
                return AddSystemLog(documentDataViews, operationTypeResxName);
            }
            else return false;
        }

        /// <summary>
        /// Single-view convenience overload of the batch method below.
        /// </summary>
        public static bool AddSystemLog(DocumentDataView documentDataView, string operationTypeResxName)
        {
            return AddSystemLog(new List<DocumentDataView>() { documentDataView }, operationTypeResxName);
        }
        /// <summary>
        /// File names and descriptions of all views go into one log entry, not one entry per
        /// template.
        /// </summary>
        public static bool AddSystemLog(IEnumerable<DocumentDataView> documentDataViews, string operationTypeResxName)
        {
            if (GlobalParam.Instance.IsRecordSystemLog && documentDataViews != null)
            {
                return SaveTemplateOperationLog(
                    documentDataViews.Select(t => t.FileName),
                    documentDataViews.Select(t => t.DescriptionInfo),
                    operationTypeResxName
                    );
            }
            else return false;
        }
        #endregion

        #region Template Data

        /// <summary>
        /// Returns an empty list when the file is missing and null when the root has no child list.
        /// A missing root element makes the ChildNodes access throw, which
        /// RefreshLocalUserTemplates catches for the user index by deleting the file.
        /// </summary>
        private static List<DocumentDataView> LoadTemplateInfoXmlFile(string filePath, string rootNodeName)
        {
            List<DocumentDataView> templateInfoList = new List<DocumentDataView>();
            if (!File.Exists(filePath)) return templateInfoList;

            XmlDocument xmlConfigDom = new XmlDocument();
            xmlConfigDom.Load(filePath);
            // The root name is selected relative to the document, so it must be the name of the
            // document element.
            XmlNode templateFileInfoNodeRoot = xmlConfigDom.SelectSingleNode(rootNodeName);
            XmlNodeList userTemplateNodes = templateFileInfoNodeRoot.ChildNodes;
            if (userTemplateNodes == null) return null;

            // Each child element of the root becomes one view, built from its attributes alone.
            foreach (XmlNode templateNode in userTemplateNodes)
            {
                DocumentDataView info = new DocumentDataView();
                // A missing attribute yields null for string fields.
                info.FileID = templateNode.Attributes[ATTR_FILEID] != null ? templateNode.Attributes[ATTR_FILEID].Value : null;
                info.FileType = templateNode.Attributes[ATTR_FILETYPE] != null ? templateNode.Attributes[ATTR_FILETYPE].Value : null;
                info.FileName = templateNode.Attributes[ATTR_FILENAME] != null ? templateNode.Attributes[ATTR_FILENAME].Value : null;
                int tempVersion = 0;
                // A missing or non-numeric FileVersion becomes 0, which never equals a real
                // database version, so that template is downloaded again on the next refresh.
                info.FileVersion = templateNode.Attributes[ATTR_FILEVERSION] != null && int.TryParse(templateNode.Attributes[ATTR_FILEVERSION].Value, out tempVersion) ? tempVersion : 0;
                info.CheckCode = templateNode.Attributes[ATTR_CHECKCODE] != null ? templateNode.Attributes[ATTR_CHECKCODE].Value : null;
                info.OwnerID = templateNode.Attributes[ATTR_OWNERID] != null ? templateNode.Attributes[ATTR_OWNERID].Value : null;
                info.Encoding = templateNode.Attributes[ATTR_ENCODING] != null ? templateNode.Attributes[ATTR_ENCODING].Value : null;
                info.Tag = templateNode.Attributes[ATTR_TAG] != null ? templateNode.Attributes[ATTR_TAG].Value : null;
                info.Tag2 = templateNode.Attributes[ATTR_TAG2] != null ? templateNode.Attributes[ATTR_TAG2].Value : null;
                info.Tag3 = templateNode.Attributes[ATTR_TAG3] != null ? templateNode.Attributes[ATTR_TAG3].Value : null;
                DateTime tempCreateDate = new DateTime();
                DateTime tempUpdateDate = new DateTime();
                // Dates that are missing or cannot be parsed become the default DateTime.
                info.CreateDate = templateNode.Attributes[ATTR_CREATEDATE] != null && DateTime.TryParse(templateNode.Attributes[ATTR_CREATEDATE].Value, out tempCreateDate) ? tempCreateDate : new DateTime();
                info.UpdateDate = templateNode.Attributes[ATTR_UPDATEDATE] != null && DateTime.TryParse(templateNode.Attributes[ATTR_UPDATEDATE].Value, out tempUpdateDate) ? tempUpdateDate : new DateTime();
                info.Operator = templateNode.Attributes[ATTR_OPERATOR] != null ? templateNode.Attributes[ATTR_OPERATOR].Value : null;
                bool tempIsDefault = false;
                // A missing or unparseable IsDefault or IsEnable becomes false, so
                // SelectUserTemplateInfoFromLocal excludes entries that have no IsEnable
                // attribute.
                info.IsDefault = templateNode.Attributes[ATTR_ISDEFAULT] != null && bool.TryParse(templateNode.Attributes[ATTR_ISDEFAULT].Value, out tempIsDefault) ? tempIsDefault : false;
                bool tempIsEnable = false;
                info.IsEnable = templateNode.Attributes[ATTR_ISENABLE] != null && bool.TryParse(templateNode.Attributes[ATTR_ISENABLE].Value, out tempIsEnable) ? tempIsEnable : false;

                templateInfoList.Add(info);
            }

            return templateInfoList;
        }

        /// <summary>
        /// 初始化一个FileName.xml
        /// </summary>
        /// <param name="configFilePath"></param>
        private static void CreateTemplateInfoXmlFile(string configFilePath)
        {
            // Writes an index that holds only the XML declaration and an empty root element.
            XmlDocument xmlConfigDom = new XmlDocument();
            XmlNode node = xmlConfigDom.CreateXmlDeclaration("1.0", "UTF-8", null);//创建第一行描述
            xmlConfigDom.AppendChild(node);
            XmlElement userTemplateFileInfoNodeRoot = xmlConfigDom.CreateElement(NODE_USERTEMPLATEFILEINFOCONFIG_ROOT);
            xmlConfigDom.AppendChild(userTemplateFileInfoNodeRoot);

            SaveXml(xmlConfigDom, configFilePath);
        }

        /// <summary>
        /// Does nothing for a null document. Otherwise it creates the target folder if needed and
        /// deletes any existing file before saving.
        /// </summary>
        private static void SaveXml(XmlDocument xmlDoc, string savePath)
        {
            if (xmlDoc != null)
            {
                string dirPath = Path.GetDirectoryName(savePath);
                if (!Directory.Exists(dirPath)) Directory.CreateDirectory(dirPath);

                if (File.Exists(savePath)) File.Delete(savePath);

                xmlDoc.Save(savePath);
            }
        }

        /// <summary>
        /// XDocument counterpart of the save above, with the same folder creation and
        /// delete-then-save order.
        /// </summary>
        private static void SaveXml(XDocument xDoc, string savePath)
        {
            if (xDoc != null)
            {
                string dirPath = Path.GetDirectoryName(savePath);
                if (!Directory.Exists(dirPath)) Directory.CreateDirectory(dirPath);

                if (File.Exists(savePath)) File.Delete(savePath);

                xDoc.Save(savePath);
            }
        }

        /// <summary>
        /// A missing file gives a new document with a declaration but no root element.
        /// GetOrCreateRootXElement adds the root on first use.
        /// </summary>
        private static XDocument LoadXml(string xmlFilePath)
        {
            XDocument xDoc = null;
            if (File.Exists(xmlFilePath))
            {
                xDoc = XDocument.Load(xmlFilePath);
            }
            else
            {
                xDoc = new XDocument();
                XDeclaration xDecl = new XDeclaration("1.0", "UTF-8", "yes");
                xDoc.Declaration = xDecl;
            }
            return xDoc;
        }
        /// <summary>
        /// 将范本信息重新写入FileName.xml
        /// </summary>
        /// <param name="configFilePath"></param>
        /// <param name="underUpdateList"></param>
        private static void UpdateTemplateInfoXmlFile(string configFilePath, IEnumerable<DocumentDataView> underUpdateList)
        {
            // Rebuilds the whole index from the given list and replaces the old file, so entries
            // not in the list disappear from the index.
            XmlDocument xmlConfigDom = new XmlDocument();
            XmlNode node = xmlConfigDom.CreateXmlDeclaration("1.0", "UTF-8", null);//创建第一行描述
            xmlConfigDom.AppendChild(node);
            XmlElement userTemplateFileInfoNodeRoot = xmlConfigDom.CreateElement(NODE_USERTEMPLATEFILEINFOCONFIG_ROOT);
            xmlConfigDom.AppendChild(userTemplateFileInfoNodeRoot);

            foreach (DocumentDataView info in underUpdateList)
            {
                XmlElement userTemplateFileInfoNode = xmlConfigDom.CreateElement(NODE_USERTEMPLATEFILEINFO);

                AppendXmlAttributeForXmlElement(xmlConfigDom, userTemplateFileInfoNode, ATTR_FILEID, info.FileID);
                AppendXmlAttributeForXmlElement(xmlConfigDom, userTemplateFileInfoNode, ATTR_FILETYPE, info.FileType);
                AppendXmlAttributeForXmlElement(xmlConfigDom, userTemplateFileInfoNode, ATTR_FILENAME, info.FileName);
                // Values are written as strings that the loader parses back: the version as an
                // integer, dates in DATETIME_FORMAT, and booleans as "True" or "False", which
                // bool.TryParse accepts.
                AppendXmlAttributeForXmlElement(xmlConfigDom, userTemplateFileInfoNode, ATTR_FILEVERSION, info.FileVersion.ToString());
                AppendXmlAttributeForXmlElement(xmlConfigDom, userTemplateFileInfoNode, ATTR_CHECKCODE, info.CheckCode);
                AppendXmlAttributeForXmlElement(xmlConfigDom, userTemplateFileInfoNode, ATTR_OWNERID, info.OwnerID);
                AppendXmlAttributeForXmlElement(xmlConfigDom, userTemplateFileInfoNode, ATTR_ENCODING, info.Encoding);
                AppendXmlAttributeForXmlElement(xmlConfigDom, userTemplateFileInfoNode, ATTR_TAG, info.Tag);
                AppendXmlAttributeForXmlElement(xmlConfigDom, userTemplateFileInfoNode, ATTR_TAG2, info.Tag2);
                AppendXmlAttributeForXmlElement(xmlConfigDom, userTemplateFileInfoNode, ATTR_TAG3, info.Tag3);
                AppendXmlAttributeForXmlElement(xmlConfigDom, userTemplateFileInfoNode, ATTR_CREATEDATE, info.CreateDate.ToString(DATETIME_FORMAT));
                AppendXmlAttributeForXmlElement(xmlConfigDom, userTemplateFileInfoNode, ATTR_UPDATEDATE, info.UpdateDate.ToString(DATETIME_FORMAT));
                AppendXmlAttributeForXmlElement(xmlConfigDom, userTemplateFileInfoNode, ATTR_OPERATOR, info.Operator);
                AppendXmlAttributeForXmlElement(xmlConfigDom, userTemplateFileInfoNode, ATTR_ISDEFAULT, info.IsDefault.ToString());
                AppendXmlAttributeForXmlElement(xmlConfigDom, userTemplateFileInfoNode, ATTR_ISENABLE, info.IsEnable.ToString());


                // Entries are appended in the order of the input list.
                userTemplateFileInfoNodeRoot.AppendChild(userTemplateFileInfoNode);
            }

            SaveXml(xmlConfigDom, configFilePath);
        }

        /// <summary>
        /// Creates the attribute through the owning document and appends it to the element.
        /// </summary>
        private static void AppendXmlAttributeForXmlElement(XmlDocument xmlDocument, XmlElement xmlElement, string attributeName, string attributeValue)
        {
            XmlAttribute xmlAttr = xmlDocument.CreateAttribute(attributeName);
            xmlAttr.Value = attributeValue;
            xmlElement.Attributes.Append(xmlAttr);
        }


        /// <summary>
        /// Returns the existing root whatever its name. A new root with rootName is created only
        /// when the document has none.
        /// </summary>
        private static XElement GetOrCreateRootXElement(XDocument xDoc, string rootName)
        {
            XElement rotot = xDoc.Root;
            if (rotot == null)
            {
                rotot = new XElement(rootName);
                xDoc.Add(rotot);
            }
            return rotot;
        }

        /// <summary>
        /// Returns null when the parent is null. Otherwise it returns the first child with that
        /// name, appending a new empty one if none exists.
        /// </summary>
        private static XElement GetOrCreateXElement(XElement parent, string name)
        {
            XElement child = null;
            if (parent != null)
            {
                child = parent.Element(name);
                if (child == null)
                {
                    child = new XElement(name);
                    parent.Add(child);
                }
            }
            return child;
        }

        /// <summary>
        /// 遍历userTemplates中文件信息时执行fileOperation操作
        /// </summary>
        /// <param name="userTemplates">文件信息集合</param>
        /// <param name="fileOperation">文件处理操作 参数1 文件信息 参数2 本地目标文件路径</param>
        private static void ForeachLocalUserTemplateFile(
            IEnumerable<DocumentData> userTemplates,
            Action<DocumentData, string> fileOperation)
        {
            // The system template type config is loaded on every call. Each record's local path is
            // the user folder of the tree node whose ID equals the record's OwnerID.
            XmlDocument sysTemplateTypeConfigDoc = new XmlDocument();
            sysTemplateTypeConfigDoc.Load(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.SysTemplateTypeConfigFile);
            string xpath = string.Format("/{0}/{1}/{2}", NODE_ROOT, NODE_USERTEMPLATE_TREE, "ExTreeViewNode");
            XmlNode sysTemplateTypeConfigNodes = sysTemplateTypeConfigDoc.SelectSingleNode(xpath);
            foreach (DocumentData userTemplate in userTemplates)
            {
                string xpath_ownerID = string.Format("//{0}[@{1}='{2}']", "ExTreeViewNode", "ID", userTemplate.OwnerID);
                // Records whose owner has no matching node are skipped, and the action is never
                // called for them.
                XmlNode templateNode_fileinfo = sysTemplateTypeConfigNodes.SelectSingleNode(xpath_ownerID);
                if (templateNode_fileinfo != null)
                {
                    TemplateTypeBase templateNodeData = TemplateTypeManager.CreateInstanceFromXmlNode(templateNode_fileinfo);
                    //找到对应节点的本地存储路径
                    string sysTemplateFilePath = Path.Combine(templateNodeData.UserTemplatePath, userTemplate.FileName);
                    if (fileOperation != null) fileOperation(userTemplate, sysTemplateFilePath);
                }
            }
        }
        /// <summary>
        /// 获取默认范本或者最后更新的范本
        /// </summary>
        /// <param name="defaultTemplateFileName"></param>
        /// <param name="nodeID"></param>
        /// <param name="encoding"></param>
        /// <param name="systemTemplateFilePath"></param>
        /// <param name="userTemplateFilePath"></param>
        /// <param name="isShowSelectTemplate"></param>
        private static void GetDefaultOrLatestTemplateFilePath(
            string defaultTemplateFileName,
            string nodeID,
            string encoding,
            out string systemTemplateFilePath,
            out string userTemplateFilePath,
            bool isShowSelectTemplate = false)
        {
            // Both outputs start null, so every early exit leaves them null.
            systemTemplateFilePath = null;
            userTemplateFilePath = null;

            //首先得到制定操作配置节点的相关信息
            TemplateTypeBase template = SelectTemplateTypeInfoFromConfigFile(nodeID);
            // An unknown node ID leaves both paths null. There is then neither a system file nor a
            // user template.
            if (template != null)
            {
                //取默认
                bool exists = template.TryGetAlternateSystemTemplateFilePath(defaultTemplateFileName, out systemTemplateFilePath);
                // The system path is kept only when the node reports that its alternate system
                // file exists.
                if (!exists) systemTemplateFilePath = null;

                //检测本地用户文件路径，检查默认文件是否存在
                List<DocumentDataView> userTemplates = SelectUserTemplateInfoFromLocal(nodeID,encoding);

                // Without enabled local user templates for this node and encoding, only the system
                // path can be set.
                if (userTemplates != null && userTemplates.Count > 0)
                {
                    if (isShowSelectTemplate)
                    {
                        IUIVisualizer uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
                        DocumentDataView selectedUserTemplate;

                        // A cancelled dialog clears both paths and returns, so the caller falls
                        // back to nothing rather than to the system file.
                        if (SelectTemplateViewModel.ShowDialog(uiVisualizer, null, userTemplates, out selectedUserTemplate))
                        {
                            userTemplateFilePath = Path.Combine(template.UserTemplatePath, selectedUserTemplate.FileName);
                        }
                        else
                        {
                            systemTemplateFilePath = null;
                            userTemplateFilePath = null;
                            return;
                        }
                    }
                    else
                    {
                        if (userTemplateFilePath == null)
                        {   //先找默认的Default
                            // The first enabled template flagged IsDefault wins. Otherwise the one
                            // with the latest UpdateDate is taken. Example: A is default and
                            // older, B is newer; A is chosen. In every case, a user path whose
                            // file is missing on disk is set back to null.
                            DocumentDataView userTemplate = userTemplates.FirstOrDefault(i => i.IsDefault.HasValue && i.IsDefault.Value);
                            if (userTemplate != null)
                            {
                                userTemplateFilePath = Path.Combine(template.UserTemplatePath, userTemplate.FileName);
                            }
                        }

                        if (userTemplateFilePath == null)
                        {   //找更新日期最新
                            DocumentDataView userTemplate_latestDate = userTemplates.OrderByDescending(i => i.UpdateDate).FirstOrDefault();
                            if (userTemplate_latestDate != null)
                            {
                                userTemplateFilePath = Path.Combine(template.UserTemplatePath, userTemplate_latestDate.FileName);
                            }
                        }
                    }
                    //都没得，回到原来默认
                    if (!File.Exists(userTemplateFilePath)) userTemplateFilePath = null;
                }
            }
        }

        /// <summary>
        /// Loads the system config on each call and builds a template type from the first
        /// ExTreeViewNode with this ID anywhere in the document. The result is null when no node
        /// matches.
        /// </summary>
        public static TemplateTypeBase SelectTemplateTypeInfoFromConfigFile(string nodeID)
        {
            TemplateTypeBase template = null;
            XmlDocument sysTemplateTypeConfigDoc = new XmlDocument();
            sysTemplateTypeConfigDoc.Load(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.SysTemplateTypeConfigFile);
            string xpath = string.Format("//{0}[@{1}='{2}']", "ExTreeViewNode", "ID", nodeID);
            XmlNode templateNode = sysTemplateTypeConfigDoc.SelectSingleNode(xpath);
            if (templateNode != null)
            {
                template = TemplateTypeManager.CreateInstanceFromXmlNode(templateNode);
            }
            return template;
        }

        /// <summary>
        /// Reads the whole local index and keeps enabled entries whose owner and encoding both
        /// match.
        /// </summary>
        public static List<DocumentDataView> SelectUserTemplateInfoFromLocal(string nodeID, string encoding)
        {
            List<DocumentDataView> allUserTemplates = LoadTemplateInfoXmlFile(
                                                Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.UserTemplateFileInfoConfigFile
                                                , NODE_USERTEMPLATEFILEINFOCONFIG_ROOT);

            // The filter is IsEnable != false, but the loader turns a missing IsEnable into false,
            // so only entries explicitly enabled in the index pass.
            List<DocumentDataView> userTemplates = allUserTemplates.Where(i => (i.OwnerID == nodeID) && (i.Encoding == encoding) && i.IsEnable != false).ToList();

            return userTemplates;
        }
        #endregion
    }
}
