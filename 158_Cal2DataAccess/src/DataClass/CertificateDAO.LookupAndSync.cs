/*
 * Looks up, deletes and updates certificate records through one short-lived Cal2Context per call,
 * and assembles full Certificate objects from them. Most methods accept either certificate IDs or
 * certificate numbers, chosen by an idType flag where 0 means ID and 1 means number. Any other
 * idType value makes the method do nothing. Writes are made on tracked entities and committed by a
 * single SaveChanges at the end of each method. Reads follow one chain: certificate record, then
 * calibration data by DataID, then a CalibrationRecord, then a Certificate, and any missing link
 * drops that item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Helpers;

namespace Cal2.DataAccess.DataClass
{
    public partial class CertificateDAO
    {
        /// <summary>
        /// 更新档案的回传资料状态 ((此方法已通过测试，可以使用！))
        /// </summary>
        /// <param name="idList">档案编号或是档案ID</param>
        /// <param name="idType">idList 变数中是 ID 或是 档案编号：档号 型態：0：档案ID，1：档案编号</param>
        /// <param name="updatedItems">有成功被更新状态的档案回传资料</param>
        /// <returns>成功与否</returns>
        public static bool UpdateDataSyncStatus(List<string> idList, int idType, out List<CertificateData> updatedItems)
        {
            // Set before any query, so callers get an empty list rather than null when nothing
            // matches or idType is neither 0 nor 1.
            updatedItems = new List<CertificateData>();

            using (var db = Cal2Context.CreateInstance())
            {
                // Read once so every record updated in this call gets the same CertUploadDate.
                var time = DateTime.Now;

                if (idType == 0)
                {
                    // Contains inside Where is turned by Entity Framework into one IN filter, so
                    // the batch is fetched in a single query. IDs with no record are skipped, and
                    // an ID listed twice still marks its record only once.
                    var cds = db.Certificates.Where(t => idList.Contains(t.CertID));

                    foreach (var cd in cds)
                    {
                        cd.CertDataSyncStatus = true;
                        cd.CertUploadDate = time;

                        updatedItems.Add(cd);
                    }
                }
                else if (idType == 1)
                {
                    // Several records can share one number, and every one of them is marked and
                    // returned.
                    var updateCds = db.Certificates.Where(t => idList.Contains(t.CertNo));

                    foreach (var cd in updateCds)
                    {
                        cd.CertDataSyncStatus = true;
                        cd.CertUploadDate = time;

                        updatedItems.Add(cd);
                    }
                }

                // The changes live on entities tracked by this context and are written only here.
                // The method returns true whenever it gets this far, and a database error surfaces
                // as an exception.
                db.SaveChanges();
              
                return true;
            }
        }

        /// <summary>
        /// 刪除档案 ((此方法已通过测试，可以使用！))
        /// </summary>
        /// <param name="source">档案编号或是档案ID</param>
        /// <param name="idType">idList 变数中是 ID 或是 档案编号：档号 型態：0：档案ID，1：档案编号</param>
        /// <returns></returns>
        public static bool Delete(List<string> source, int idType, out List<CertificateData> deletedItems)
        {
            // Starts empty so the out value is never null, even when nothing is found.
            deletedItems = new List<CertificateData>();
            
            using (var db = Cal2Context.CreateInstance())
            {
                //ID
                if (idType == 0)
                {
                    foreach (string id in source)
                    {
                        //确认此档案ID是否有存
                        var c = db.Certificates.FirstOrDefault(t => t.CertID == id);
                        // Unknown IDs are skipped silently, so deletedItems can be shorter than
                        // source.
                        if (c == null)
                            continue;

                        // The entity is added to the output before it is marked Deleted, so
                        // callers keep its loaded values after removal.
                        deletedItems.Add(c);
                         
                        //let db know to delete this object
                        db.Entry(c).State = System.Data.Entity.EntityState.Deleted; 
                    }
                }
                else if (idType == 1)
                {
                    foreach (string certNo in source)
                    {
                        // Only one record is removed per number, and no ordering decides which one
                        // when a number is shared.
                        var c = db.Certificates.FirstOrDefault(t => t.CertNo == certNo);
                        if (c == null)
                            continue;
 
                        deletedItems.Add(c);

                        //let db know to delete this object
                        db.Entry(c).State = System.Data.Entity.EntityState.Deleted;
                    }
                }

                // All removals marked in the loop are committed together.
                db.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// 依照 cdvList 档案资料列表来更新档案的备份档案路径、最後上传时间、档案上传状态 
        /// </summary>
        /// <param name="cdvList"></param>
        /// <param name="onlyUpdateBackupPath">仅更新备份档案路径。若为 true 表示仅需更新 CertBackupPath 属性值，其它的属性不管</param>
        /// <returns></returns>
        public static bool UpdateUploadCertFileInfo(ObservableCollection<CertificateDataView> cdvList, bool onlyUpdateBackupPath )
        {
            using (var db = Cal2Context.CreateInstance())
            {
                foreach (CertificateDataView cdv in cdvList)
                {

                    // Each view item is matched to its stored record by CertID, one query per
                    // item.
                    CertificateData cd = db.Certificates.FirstOrDefault(t => t.CertID.Equals(cdv.CertID));

                    // Returning here skips SaveChanges, so edits already made to earlier items are
                    // dropped with the context and nothing from this call is written.
                    if (cd == null)
                        return false;

                    //更新备份档案路径
                    cd.CertBackupPath = cdv.CertBackupPath;

                    // For example, with onlyUpdateBackupPath true, only CertBackupPath is copied,
                    // and the stored upload date and sync status stay as they were.
                    if (!onlyUpdateBackupPath)  //只有需要更新全部属性，才需要更新时间、状态
                    {
                        //更新时间(是用同步时，请求了标准时间回來的 DateTime.Now)
                        cd.CertUploadDate = cdv.CertUploadDate;
                        //更新状态
                        cd.CertDataSyncStatus = cdv.CertDataSyncStatus;
                    }

                    db.Update(cd.CertID, cd);
                }
                
                // Every item is committed at once, and only after all of them were found.
                db.SaveChanges();
            }
            return true;
        }

        /// <summary>
        /// 以档案ID查询档案，并已補齊BenchmarkUnits的单位Json放在UserSorcDevices。
        /// </summary>
        /// <param name="certID">档案ID</param>
        /// <returns>档案资料</returns>
        public static List<Certificate> GetCertificateByIDList(IEnumerable<string> certID)
        {
            using (var db = Cal2Context.CreateInstance())
            {
                // Loaded once through this same context before any Certificate is built, not once
                // per ID.
                UnitDAO.LoadUnits(db);

                var certList = new List<Certificate>();
                foreach(var id in certID)
                {
                    // If any step from record to calibration data to CalibrationRecord fails, the
                    // ID is dropped silently. The result can then be shorter than the input and
                    // cannot be matched back to it by position.
                    CertificateData certData = db.Certificates.Where(t => t.CertID == id).FirstOrDefault();
                   
                    if (certData == null)
                        continue;

                    CalibrationData caliData = db.CalibrationDatas.Where(t => t.DataID.Equals(certData.DataID)).FirstOrDefault();

                    if (caliData == null)
                        continue;

                    CalibrationRecord calibrationRecord = CalibrationDataDAO.CreateCalibrationRecord(caliData);

                    if (calibrationRecord == null)
                        continue;

                    Certificate cert = new Certificate(certData, calibrationRecord);
                    certList.Add(cert);
                    
                }
                // The order follows the input, minus the IDs that were dropped.
                return certList;
            }           
        }
      
        ///<summary>
        ///依型態以档案ID或是档案编号查询档案，并已補齊BenchmarkUnits的单位Json放在UserSorcDevices
        /// </summary>
        public static List<Certificate> GetCertificateByIDType(List<string> source , int idType)
        {
            using (var db = Cal2Context.CreateInstance())
            {
                // Stays empty when idType is neither 0 nor 1.
                var certList = new List<Certificate>();

                //idType == 0是表示，查询条件以档案ID为主键查询。
                if (idType == 0)
                {
                    foreach (string s in source)
                    {
                        CertificateData certData = db.Certificates.Where(t => t.CertID == s).FirstOrDefault();
                        if (certData == null)
                            continue;

                        CalibrationData caliData = db.CalibrationDatas.Where(t => t.DataID.Equals(certData.DataID)).FirstOrDefault();

                        if (caliData == null)
                            continue;

                        CalibrationRecord calibrationRecord = CalibrationDataDAO.CreateCalibrationRecord(caliData);

                        if (calibrationRecord == null)
                            continue;

                        Certificate cert = new Certificate(certData, calibrationRecord);
                        certList.Add(cert);
                    }
                }
                else if (idType == 1) //以档案编号为主键查询
                {
                    foreach (string s in source)
                    {
                        // Ordering by UpdateDate descending makes the newest record win. If two
                        // records carry number N, the one updated later is the one returned.
                        CertificateData certData = db.Certificates.Where(t => t.CertNo == s).OrderByDescending(t => t.UpdateDate).FirstOrDefault();
                        if (certData == null)
                            continue;

                        CalibrationData caliData = db.CalibrationDatas.Where(t => t.DataID.Equals(certData.DataID)).FirstOrDefault();

                        if (caliData == null)
                            continue;

                        CalibrationRecord calibrationRecord = CalibrationDataDAO.CreateCalibrationRecord(caliData);

                        if (calibrationRecord == null)
                            continue;

                        Certificate cert = new Certificate(certData, calibrationRecord);
                        certList.Add(cert);
                    }
                }

                return certList;
            }
        }

        /// <summary>
        ///依档案ID查询档案，并已補齊BenchmarkUnits的单位Json放在UserSorcDevices
        /// </summary>
        public static Dictionary<string, List<Certificate>> GetCertificateByCertIDList(string[] certID)
        {
            using (var db = Cal2Context.CreateInstance())
            {
                UnitDAO.LoadUnits(db);

                Dictionary<string, List<Certificate>> dictCertList = new Dictionary<string, List<Certificate>>();
                // Every requested ID becomes a key, so callers can look up each ID to see whether
                // it succeeded.
                foreach (string s in certID)
                {
                    // Repeated IDs are handled once. For input A, B, A where B has no record, the
                    // result is A mapped to a one-item list and B mapped to null.
                    if (dictCertList.ContainsKey(s))
                        continue;
                    List<Certificate> certList = new List<Certificate>()
;                   
                    var certData = db.Certificates.Where(t => t.CertID == s).FirstOrDefault();
                   
                    if (certData == null)
                    {
                        // A null value marks an ID whose record, calibration data or calibration
                        // record could not be found. That differs from a key that is absent.
                        dictCertList.Add(s, null);
                        continue;
                    }

                    CalibrationData caliData = db.CalibrationDatas.Where(t => t.DataID.Equals(certData.DataID)).FirstOrDefault();

                    if (caliData == null)
                    {
                        dictCertList.Add(s, null);
                        continue;
                    }

                    CalibrationRecord calibrationRecord = CalibrationDataDAO.CreateCalibrationRecord(caliData);

                    if (calibrationRecord == null)
                    {
                        dictCertList.Add(s, null);
                        continue; 
                    }

                    Certificate cert = new Certificate(certData, calibrationRecord);
                    // Each list holds at most one Certificate, because a certificate ID matches
                    // one record.
                    certList.Add(cert);
                    if (dictCertList.Count > 0 && dictCertList.Keys.Contains(s))
                        continue;

                    dictCertList.Add(s, certList);
                    
                }
                return dictCertList;
            }
                
        }

        /// <summary>
        ///依档案编号查询档案，并已補齊BenchmarkUnits的单位Json放在UserSorcDevices
        /// </summary>
        public static Dictionary<string, List<Certificate>> GetCertificateByCertNoList(string[] certNo)
        {
            using (var db = Cal2Context.CreateInstance())
            {
                UnitDAO.LoadUnits(db);

                Dictionary<string, List<Certificate>> dictCertList = new Dictionary<string, List<Certificate>>();

                foreach (string s in certNo)
                {
                    List<Certificate> certList = new List<Certificate>();
                  
                    // Unlike the ID lookup, this takes every record carrying the number, so one
                    // key can map to several certificates.
                    ObservableCollection<CertificateData> queryCertDatas = new ObservableCollection<CertificateData>(db.Certificates.Where(t => t.CertNo == s));

                    if (queryCertDatas == null)
                    {
                        dictCertList.Add(s, null);
                        continue;
                    }

                    // Records whose calibration data or calibration record is missing are left
                    // out, and the rest of that number's records are still used.
                    foreach (var certData in queryCertDatas)
                    {
                        CalibrationData caliData = db.CalibrationDatas.Where(t => t.DataID.Equals(certData.DataID)).FirstOrDefault();

                        if (caliData == null)
                            continue;

                        CalibrationRecord calibrationRecord = CalibrationDataDAO.CreateCalibrationRecord(caliData);

                        if (calibrationRecord == null)
                            continue;

                        Certificate cert = new Certificate(certData, calibrationRecord);
                        certList.Add(cert);
                        
                    }

                    // For a repeated number the list is rebuilt but discarded, so the first entry
                    // stays.
                    if (dictCertList.Count > 0 && dictCertList.Keys.Contains(s))
                        continue;
                    
                    // A number with no usable records maps to an empty list, not null.
                    dictCertList.Add(s, certList);
                    
                }
                return dictCertList;
            }
        }

        /// <summary>
        /// Creates a fresh XmlDocument and hands it to the overload that takes a document, which
        /// builds the element. isBuildSuccess and isAppendErrorNode are passed through unchanged
        /// for that overload to use.
        /// </summary>
        public static XmlElement BuildCertificateXmlElement(string type, string key, Certificate cert, ref bool isBuildSuccess, bool isAppendErrorNode)
        {
            XmlDocument doc = new XmlDocument();
            doc.CreateXmlDeclaration("1.0", "UTF-8", null);

            return BuildCertificateXmlElement(doc, type, key, cert, ref isBuildSuccess, isAppendErrorNode);
        }
    
    }

   
}
