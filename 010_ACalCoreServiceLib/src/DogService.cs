/*
 * Tracks licensed client sessions against the activation and trial data kept on the server. A
 * single service instance serves every call, so the two session dictionaries are shared by all
 * clients and live as long as the host. CheckDongle reads the licence, maintains the trial record,
 * enforces the seat limit and records the caller only on success. UpdateClientStatus refreshes
 * that record, LogoutClient drops it, and RemoveOverdueClientSession expires any entry idle for
 * more than five minutes. GetLicenseInfo reports the licence without touching sessions or trial
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using System.ServiceModel;
using System.Runtime.Serialization;

using Cal2.Dongles.Client.Interfaces;
using Cal2.Util;

namespace ACalCoreServiceLib
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)] 
    public class DongleService: IDongleService
    {
        /// <summary>
        /// Maps a source client ID to the last time that client was seen; its Count is what the
        /// seat limit in CheckDongle measures.
        /// </summary>
        private Dictionary<string, DateTime> sessionList = null;
        /// <summary>
        /// Maps a source client ID to the latest ClientSession sent by that client.
        /// CacheClientSession and RemoveOverdueClientSession keep its keys the same as
        /// sessionList's.
        /// </summary>
        private Dictionary<string, ClientSession> clientSessionInfoList = null;
        /// <summary>
        /// Idle timeout in milliseconds, compared against TotalMilliseconds: 300000 ms is five
        /// minutes.
        /// </summary>
        private int sessionTimeout = 300000;
        private object sessionlocker = new System.Object();
        private IUserDongle dongleDevice = null;
        private string _VendorID = "ACALSYSTEM";

        public DongleService()
        {
            if (sessionList == null)
                sessionList = new Dictionary<string, DateTime>();
            if (clientSessionInfoList == null)
                clientSessionInfoList = new Dictionary<string, ClientSession>();

            sessionList.Clear();
            clientSessionInfoList.Clear();
        }

        #region IDongleService 成员

        public CheckDongleResponse CheckDongle(ClientSession session)
        {      
            CheckDongleResponse res = new CheckDongleResponse();
            res.Status = CoreServiceResponseStatus.OK;

            DateTime? serverValidDate = null;
            string sourceClientID = "";
            ActivationInfo dongleInfo = null;
            TrialData ta= new TrialData();
            LicenseInfo licenseInfo = new LicenseInfo();

            // The null check must come first because the session's ID is read next; the out
            // parameter gives the source client ID used as the session key.
            if (session == null || !ClientIDHelper.IsValidClientID(session.SessionID, out sourceClientID))
            {
                res.Status = CoreServiceResponseStatus.INVALID_CLIENTID;
                return res;
            }
                
            // Purging before the seat check keeps clients idle for more than five minutes from
            // counting against the limit.
            RemoveOverdueClientSession();
            try
            {
                #region

                ActivationFileHelper.CheckActivationFile(ActivationFileHelper.ActivationFile);
                if (File.Exists(ActivationFileHelper.ActivationFile))
                {
                    dongleInfo = ActivationFileHelper.ReadActivationFile(ActivationFileHelper.ActivationFile);
                    // If the file is missing or unreadable, licenseInfo stays the freshly
                    // constructed value, and the IsEmpty branch below supplies a trial licence.
                    if (dongleInfo != null)
                    {
                        try
                        {
                            licenseInfo = (LicenseInfo)StructureHelper.ByteToStruct(dongleInfo.LicenseData, typeof(LicenseInfo));
                        }
                        catch
                        {
                            // Returning from inside try still runs the finally block, which fills
                            // HardwareID and Model and serialises the default licence into the
                            // response. Because the status is not OK, the caller is not cached.
                            res.Status = CoreServiceResponseStatus.DONGLE_DATA_DAMAGEORLOSE;
                            return res;
                        }
                    }
                }
                if (licenseInfo.IsEmpty())
                {
                    licenseInfo.CreateACalNetworkTrailLicense();//若狗中没有执照档则本地创立一个执照档
                }

                // Trial bookkeeping applies only to licences that are not demo licences and grant
                // a positive number of days; all others go straight to the seat check.
                if (!licenseInfo.IsDemoLicense())
                {
                    if (licenseInfo.NumberOfDaysAvailable > 0)
                    {
                        if (!licenseInfo.IsTrailVersion)
                        {
                            // Only non-trial licences consult the server-side expiry extension;
                            // for trial licences serverValidDate starts as null.
                            serverValidDate = ActivationFileHelper.GetValidExtendExpiredDate(licenseInfo.LicenseNumber);//server时间同步			
                        }

                        ta = ActivationFileHelper.GetTrialData();

                        bool isTaWrite = false;

                        // On first use, the record is started and last updated today at midnight
                        // and ends NumberOfDaysAvailable days later: 30 days from day D gives an
                        // end of D+30.
                        if (ta.IsEmpty())//试用档为空
                        {
                            TrialData td = new TrialData();
                            if (licenseInfo.NumberOfDaysAvailable > 0)
                            {
                                DateTime datetime = DateTime.Now;
                                td.TrialUpdateDate = datetime = datetime.Date;
                                td.TrialStartDate = datetime;
                                datetime = td.TrialStartDate.AddDays(licenseInfo.NumberOfDaysAvailable);
                                td.TrialEndDate = datetime.Date;
                            }
                            ta = td;
                            isTaWrite = true;
                        }
                        else
                        {

                            TrialData td = ta;
                            if (licenseInfo.NumberOfDaysAvailable > 0)
                            {
                                // ts is the time since the last recorded use; sts, computed below,
                                // is the number of days from that use to the effective expiry.
                                TimeSpan ts = DateTime.Now - td.TrialUpdateDate;
                                TimeSpan sts = TimeSpan.MinValue;

                                // The effective expiry becomes the later of the server date and
                                // the stored trial end; a missing server date falls back to the
                                // stored end.
                                if (!serverValidDate.HasValue || (serverValidDate.Value - td.TrialEndDate).TotalDays < 0)
                                {
                                    serverValidDate = td.TrialEndDate.Date; //趋动下一步狗内时间小则取狗内时间
                                }
                                sts = serverValidDate.Value - td.TrialUpdateDate.Date;

                                // The cast truncates toward zero, so only a clock at least one
                                // hour behind the last recorded use is rejected; a clock 30
                                // minutes behind gives 0 and passes.
                                if ((int)ts.TotalHours < 0)
                                {
                                    res.Status = CoreServiceResponseStatus.TRIAL_OVERDUE_DAYS_ABNORMAL;
                                    return res;
                                }

                                // The last recorded use already lies past the expiry, so the call
                                // fails without updating the record.
                                if (sts.TotalDays < 0)
                                {
                                    res.Status = CoreServiceResponseStatus.TRIAL_OVERDUE_DAYS_NORMAL;
                                    return res;
                                }
                                // Any positive gap moves the last-use stamp to now, and this stamp
                                // is what the backward-clock check above compares against next
                                // time.
                                if (ts.TotalHours > 0)
                                {
                                    td.TrialUpdateDate = DateTime.Now;
                                    ta = td;
                                    isTaWrite = true;
                                }

                                // This re-checks against the new stamp. With expiry D+30 and a
                                // last use on D+29, a call on D+31 passes the check above (1 day),
                                // moves the stamp to D+31 and lands here at -1 day. The status
                                // becomes overdue, yet the new stamp is still written.
                                if ((serverValidDate.Value - td.TrialUpdateDate.Date).TotalDays < 0)
                                {
                                    res.Status = CoreServiceResponseStatus.TRIAL_OVERDUE_DAYS_NORMAL;
                                }
                            }
                        }

                        if (isTaWrite)
                        {
                            // A failed write sets DONGLE_WRITE_FAILED but does not return, so the
                            // seat check still runs and may overwrite that status.
                            if (!ActivationFileHelper.UpdateTrialData(ta))
                                res.Status = CoreServiceResponseStatus.DONGLE_WRITE_FAILED;
                        }
                    }
                }

                int serverAppendBuypoints = ActivationFileHelper.GetValidAppendBuyPoints(licenseInfo.LicenseNumber);

                // The limit is factory points plus points bought on the server: with 3 and 2, a
                // call is refused once 5 unexpired sessions are cached. The count includes this
                // caller's own entry if it is already cached.
                if (sessionList.Count >= licenseInfo.FactoryLicensePoints + serverAppendBuypoints)
                {
                    res.Status = CoreServiceResponseStatus.OVER_BUYPOINTS;
                    return res;
                }

                #endregion

            }
            catch (Exception ex)
            {
                // Any other failure is logged and reported as UNKNOWN_ERROR; the finally block
                // still builds the rest of the response.
                Cal2Logger.Instance.Exception(ex);
                res.Status = CoreServiceResponseStatus.UNKNOWN_ERROR;
            }
            finally
            {
                if (dongleInfo != null)
                {
                    res.HardwareID = dongleInfo.DongleHID;
                    res.Model = dongleInfo.DongleModel;
                }
                
                try
	            {
                    // Licence and trial data travel as Base64 of fixed-size byte images produced
                    // by StructureHelper.StructToBytes.
                    res.FactoryProfile = Convert.ToBase64String(StructureHelper.StructToBytes(licenseInfo, 1024));

                    // This happens after UpdateTrialData has run, so it changes only what the
                    // client is sent: the later of the server date and the stored end.
                    if (serverValidDate.HasValue)
                        ta.TrialEndDate = serverValidDate.Value;

                    res.TrialData = Convert.ToBase64String(StructureHelper.StructToBytes(ta, 128));
	            }
	            catch (Exception ex)
	            {
		
		             Cal2Logger.Instance.Exception(ex);
                    res.Status = CoreServiceResponseStatus.DONGLE_DATA_DAMAGEORLOSE;
	            }

                // Only a fully successful check caches the caller, so rejected clients never
                // occupy a seat.
                if(res.Status ==CoreServiceResponseStatus.OK)
                    CacheClientSession(sourceClientID, session);                  
            }

            return res;
        }

       
        /// <summary>
        /// Refreshes the caller's last-seen time and stored session without any licence or seat
        /// check, so a client must call again within the five-minute timeout to keep its seat.
        /// </summary>
        public UpdateSessionResponse UpdateClientStatus(Cal2.Dongles.Client.Interfaces.ClientSession session)
        {            
            UpdateSessionResponse res = new UpdateSessionResponse();           
            res.Status = CoreServiceResponseStatus.OK;

            string sourceClientID = "";
            if (!ClientIDHelper.IsValidClientID(session.SessionID, out sourceClientID))//clinetid无效
            {
                res.Status = CoreServiceResponseStatus.INVALID_CLIENTID;
                return res;
            }

            CacheClientSession(sourceClientID, session);           

            return res;
        }

        /// <summary>
        /// 登出
        /// </summary>
        /// <param name="sessionID">session ID</param>
        /// <returns></returns>
        public UpdateSessionResponse LogoutClient(string sessionID)
        {         
            UpdateSessionResponse res = new UpdateSessionResponse();
            res.Status = CoreServiceResponseStatus.OK;

            string sourceClientID = "";
            if (!ClientIDHelper.IsValidClientID(sessionID, out sourceClientID))
            {
                res.Status = CoreServiceResponseStatus.INVALID_CLIENTID;
                return res;
            }

            // An ID that is not cached is simply ignored and still reported as OK.
            RemoveOverdueClientSession();

            if (sessionList.ContainsKey(sourceClientID))
            {
                sessionList.Remove(sourceClientID);
            }

            if (clientSessionInfoList.ContainsKey(sourceClientID))
            {
                clientSessionInfoList.Remove(sourceClientID);
            }

            return res;
        }

        /// <summary>
        /// 获取当前登陆的所有Client列表
        /// </summary>        
        /// <returns></returns>
        public List<Cal2.Dongles.Client.Interfaces.ClientSession> GetAllSessions(string sessionID)
        {           
            string sourceClientID = "";
            if (!ClientIDHelper.IsValidClientID(sessionID, out sourceClientID))
            {
                return null;
            }

            // Returns a copy of the cached sessions. Entries are purged only by the other calls,
            // so a session idle past the timeout can still appear until the next purge.
            return clientSessionInfoList.Values.ToList();
        }

        /// <summary>
        /// 获取执照档
        /// </summary>
        /// <param name="sessionID"></param>
        /// <returns></returns>
        public CheckDongleResponse GetLicenseInfo(string sessionID)
        {
            CheckDongleResponse res = new CheckDongleResponse();            
            res.Status = CoreServiceResponseStatus.OK;

            DateTime? serverValidDate = null;
            string sourceClientID = "";
            ActivationInfo dongleInfo = null;
            TrialData ta = new TrialData();
            LicenseInfo licenseInfo = new LicenseInfo();

            if (!ClientIDHelper.IsValidClientID(sessionID, out sourceClientID))
            {
                res.Status = CoreServiceResponseStatus.INVALID_CLIENTID;
                return res;
            }

            // Reads the licence the same way as CheckDongle but skips the trial bookkeeping, the
            // seat limit and session caching.
            RemoveOverdueClientSession();
            try
            {                
                #region

                ActivationFileHelper.CheckActivationFile(ActivationFileHelper.ActivationFile);
                if (File.Exists(ActivationFileHelper.ActivationFile))
                {
                    dongleInfo = ActivationFileHelper.ReadActivationFile(ActivationFileHelper.ActivationFile);
                    if (dongleInfo != null)
                    {
                        try
                        {
                            licenseInfo = (LicenseInfo)StructureHelper.ByteToStruct(dongleInfo.LicenseData, typeof(LicenseInfo));
                        }
                        catch
                        {
                            res.Status = CoreServiceResponseStatus.DONGLE_DATA_DAMAGEORLOSE;
                            return res;
                        }
                    }
                }
                if (licenseInfo.IsEmpty())
                {
                    licenseInfo.CreateACalNetworkTrailLicense();//若狗中没有执照档则本地创立一个执照档
                }
                #endregion
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                res.Status = CoreServiceResponseStatus.UNKNOWN_ERROR;
            }
            finally
            {
                if (dongleInfo != null)
                {
                    res.HardwareID = dongleInfo.DongleHID;
                    res.Model = dongleInfo.DongleModel;
                }

                try
                {
                    res.FactoryProfile = Convert.ToBase64String(StructureHelper.StructToBytes(licenseInfo, 1024));

                    if (serverValidDate.HasValue)
                        ta.TrialEndDate = serverValidDate.Value;

                    // No trial file is read here, so TrialData carries the serialised TrialData
                    // constructed at the top of the method.
                    res.TrialData = Convert.ToBase64String(StructureHelper.StructToBytes(ta, 128));
                }
                catch (Exception ex)
                {

                    Cal2Logger.Instance.Exception(ex);
                    res.Status = CoreServiceResponseStatus.DONGLE_DATA_DAMAGEORLOSE;
                }                
            }

            return res;
        }
        #endregion

        #region 私有函式
        /// <summary>
        /// Updates or adds the entry in both dictionaries under the same key; expired entries of
        /// other clients are purged first.
        /// </summary>
        private void CacheClientSession(string sourceClientID, ClientSession session)
        {
            RemoveOverdueClientSession();

            if (sessionList.ContainsKey(sourceClientID))//sessionList,clientSessionInfoList of Client are Synchronized
                sessionList[sourceClientID] = DateTime.Now;
            else
                sessionList.Add(sourceClientID, DateTime.Now);

            if (clientSessionInfoList.ContainsKey(sourceClientID))
                clientSessionInfoList[sourceClientID] = session;
            else
                clientSessionInfoList.Add(sourceClientID, session);
        }
        /// <summary>
        /// Expired keys are collected first because removing from a Dictionary while enumerating it
        /// throws InvalidOperationException. An entry last seen 301 seconds ago is removed and one
        /// seen 299 seconds ago is kept; removing from both dictionaries keeps their keys in step.
        /// </summary>
        private void RemoveOverdueClientSession()
        {
            List<string> removeclientIDList = new List<string>();
            foreach (KeyValuePair<string, DateTime> kv in this.sessionList)
            {
                if ((DateTime.Now - kv.Value).TotalMilliseconds > this.sessionTimeout)//清除无效
                {
                    removeclientIDList.Add(kv.Key);
                    
                }
            }

            for (int i = removeclientIDList.Count - 1; i >= 0; i--)
            {
                if (sessionList.ContainsKey(removeclientIDList[i]))
                {
                    sessionList.Remove(removeclientIDList[i]);
                }
            }

            for (int i = removeclientIDList.Count - 1; i >= 0; i--)
            {
                if (clientSessionInfoList.ContainsKey(removeclientIDList[i]))
                {
                    clientSessionInfoList.Remove(removeclientIDList[i]);
                }
            }
        }
        #endregion
    }

    [DataContract]
    public class UpdateSessionResponse
    { 
        [DataMember]
        public CoreServiceResponseStatus Status { get; set; }
    }

    /// <summary>
    /// Result of CheckDongle and GetLicenseInfo; HardwareID and Model are set only when an
    /// activation file was read.
    /// </summary>
    [DataContract]
    public class CheckDongleResponse
    {
        [DataMember]
        public CoreServiceResponseStatus Status { get; set; }

        [DataMember]
        public string HardwareID { get; set; }

        [DataMember]
        public string Model { get; set; }

        /// <summary>
        /// 执照档
        /// </summary>
        [DataMember]
        public string FactoryProfile { get; set; }

        /// <summary>
        /// 试用档
        /// </summary>
        [DataMember]
        public string TrialData { get; set; }
    }
}
