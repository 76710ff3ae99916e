/*
 * Handles account login and logout for the web API, checking credentials against the user store
 * and tracking access with server-side sessions. Login looks up the user by AccountID, rejects
 * unknown, disabled or deleted users, then compares the MD5Hash.MD5_16Encrypt form of the
 * submitted password with the stored one. On success it sets the current user, loads settings and
 * opens a session whose SessionID is returned. Logout reads that SessionID back from the request
 * header and removes the session. Both operations set ApiLog.ApiLogContext.WriteLogAction to a
 * system-log write rather than logging inline.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.SpreadSheet.Utils;
using Cal2.Wpf.ModuleBase.Localization;
using ACalAPIService.DataContracts;
using SwaggerWcf.Attributes;
using System.ServiceModel.Web;
using System.Text;

namespace ACalAPIService.Services
{
    [SwaggerWcfAttribute("ACal/AccountService")]
    [SwaggerWcfServiceInfo("Account", "1.0.0")]
    public class AccountService : IAccountService
    {
        [SwaggerWcfTag("Accounts")]
        public object Login(Account account)
        {
            // Get user information
            var dao = new UserDAO();
            // The user is looked up by AccountID alone; a null result means the account does not
            // exist and is handled in the next check.
            var user = dao.GetUser(account.AccountID);

            // Starts as OK and is downgraded by each failed check; later steps test this value
            // instead of re-checking the user.
            var status = ResponseStatusCode.OK;
            string log = null;

            // The user must exist, be enabled and not be deleted
            if (user == null || user.IsEnable != true || user.IsDelete != false)
            {
                // A user is rejected unless IsEnable is exactly true and IsDelete is exactly
                // false, so a null user, a disabled one and a deleted one all get the same
                // InvalidAccount response.
                status = ResponseStatusCode.InvalidAccount;
                log = LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERNAMENOTEXISTS");
            }

            // The status test must come first: for a null user the status is already
            // InvalidAccount, so the && stops before user.Password is read.
            if (status == ResponseStatusCode.OK && user.Password != MD5Hash.MD5_16Encrypt(account.Password))
            {
                status = ResponseStatusCode.AccountOrPasswordError;
                log = LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERNAMEORPASSWORDERROR");
            }

            if (status != ResponseStatusCode.OK)
            {
                // The failure log is only stored here, not written. Passing AccountID as userName
                // makes WriteLog choose CreateLogBeforeLogin, because no current user has been set
                // at this point.
                ApiLog.ApiLogContext.WriteLogAction = () => WriteLog(log, account.AccountID);
                return new
                {
                    StatusCode = status,
                    Message = log
                };
            }

            // Set the current login information
            ServicesCommon.SetCurrentUser(user);
            // SetCurrentUser runs before LoadSettings and before the session is created, so both
            // steps see the user who just logged in.
            ServicesCommon.LoadSettings();

            // Add a session.
            var session = SessionManager.Instance.AddSession(user);

            // With no arguments userName is empty, so WriteLog uses CreateLog rather than the
            // before-login variant.
            ApiLog.ApiLogContext.WriteLogAction = () => WriteLog();
            return new
            {
                StatusCode = ResponseStatusCode.OK,
                AccountID = account.AccountID,
                UserName = user.FullName,
                SessionID = session.SessionID
            };
        }

        /// <summary>
        /// Record the system log of "Login" to the database
        /// </summary>
        /// <param name="content">Description</param>
        private void WriteLog(string content = "", string userName = "")
        {
            // When system logging is turned off, nothing is built or saved.
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                // Any exception while building or saving the log is caught and ignored, so a
                // logging failure never changes the login response that was already chosen.
                try
                {
                    var systemlog = new Cal2.DomainModel.SystemLog();
                    //System type
                    string type = LanguageHelper.Instance.GetString("MODULE_CLASS_SYSTEM");
                    //Function name
                    string functionName = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_PURVIEW");
                    //Operation
                    string operation = LanguageHelper.Instance.GetString("USER_MODULE_USER_LOGIN");
                    // An empty userName marks a successful login; a non-empty one names the
                    // account that failed before any user was set.
                    if (string.IsNullOrEmpty(userName))
                    {
                        systemlog = Cal2.DomainModel.SystemLog.CreateLog(type, functionName, operation, content, false);
                    }
                    else
                    {
                        systemlog = Cal2.DomainModel.SystemLog.CreateLogBeforeLogin(userName, type, functionName, operation, content);
                    }
                    //Save system log
                    var sysLogDao = new SystemLogDAO();
                    bool res = sysLogDao.AddLog(systemlog);
                }
                catch
                {

                }
            }
        }

        [SwaggerWcfTag("Accounts")]
        public object Logout()
        {
            // Record the system log
            ApiLog.ApiLogContext.WriteLogAction = () =>
            {
                // Unlike WriteLog, this lambda has no try/catch, so exceptions it raises are not
                // caught here.
                if (GlobalParam.Instance.IsRecordSystemLog)
                {
                    var systemlog = new Cal2.DomainModel.SystemLog();
                    //System type
                    string type = LanguageHelper.Instance.GetString("MODULE_CLASS_SYSTEM");
                    //Function name
                    string functionName = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_PURVIEW");
                    //Operation
                    string operation = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_LOGOUT");
                    systemlog = Cal2.DomainModel.SystemLog.CreateLog(type, functionName, operation, "", false);
                    //Save system log
                    var sysLogDao = new SystemLogDAO();
                    bool res = sysLogDao.AddLog(systemlog);
                }
            };

            // Logoff
            var sessionID = WebOperationContext.Current.IncomingRequest.Headers["SessionID"];
            // The response is OK whatever this call does with the ID; no check on the session is
            // made before it.
            SessionManager.Instance.RemoveSession(sessionID);

            return new
            {
                StatusCode = ResponseStatusCode.OK
            };
        }
    }
}
