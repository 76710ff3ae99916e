/*
 * Builds, from a set of user records, the name lists of operators, auditors and approvers, writes
 * each user's e-signature image into the signature folder, and answers authority checks for the
 * logged-in user. Initialize must run before the three lists are read, because they stay null
 * until it is called with a non-empty user collection. All authority checks walk the user's groups
 * and compare module authority tags without regard to letter case. Signature paths come from
 * GetESignatureImageFile, so the file Initialize writes is the one later lookups return.
 */
namespace Cal2.DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Media.Imaging;
    using Cal2.DataAccess.DataClass;
    using Cal2.DomainModel;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Util;
    using System.IO;
    using Cal2.Wpf.ModuleBase;



    public class UserHelper
    {
        /// <summary>
        /// Each list holds distinct full names and is replaced by a fresh collection on every
        /// non-empty Initialize.
        /// </summary>
        private static ObservableCollection<string> _Operators;
        private static ObservableCollection<string> _Auditors;
        private static ObservableCollection<string> _Apporovers;

        public static ObservableCollection<string> Operators
        {
            get { return _Operators; }
        }
        public static ObservableCollection<string> Auditors
        {
            get { return _Auditors; }
        }
        public static ObservableCollection<string> Apporovers
        {
            get { return _Apporovers; }
        }


        public static void Initialize()
        {
            Initialize(DataClass.UserDAO.GetAllUserBaseInfo());
        }

        public static void Initialize(ObservableCollection<User> users)
        {
           
            // Null or empty input leaves the previous lists, possibly null, unchanged and writes
            // no signature images.
            if (users == null || users.Count == 0)
                return;

            _Operators = new ObservableCollection<string>();
            _Auditors = new ObservableCollection<string>();
            _Apporovers = new ObservableCollection<string>();

            foreach (var user in users)
            {
                foreach (var group in user.UserGroups)
                {
                    foreach (var anth in group.ModuleAuthorities)
                    {
                        // Tags are upper-cased before comparison, so stored case does not matter.
                        // One user can appear in several lists, and the Contains checks keep a
                        // name only once even when several groups grant the same flag.
                        if (anth.AuthorityTag.ToUpper().Equals("AUTH_MODULE_BIZFLAG_OPERATOR"))
                        {
                            if (!_Operators.Contains(user.FullName))
                                _Operators.Add(user.FullName);
                        }
                        else if (anth.AuthorityTag.ToUpper().Equals("AUTH_MODULE_BIZFLAG_AUDITOR"))
                        {
                            if (!_Auditors.Contains(user.FullName))
                                _Auditors.Add(user.FullName);
                        }
                        else if (anth.AuthorityTag.ToUpper().Equals("AUTH_MODULE_BIZFLAG_APPROVER"))
                        {
                            if (!_Apporovers.Contains(user.FullName))
                                _Apporovers.Add(user.FullName);
                        }
                    }
                }
            }
            //save User's ESIGNATURE icon
            if (!Directory.Exists(Cal2FileSystem.Instance.ESignaturePath))
                Directory.CreateDirectory(Cal2FileSystem.Instance.ESignaturePath);

            try
            {
                foreach (User user in users)
                {
                    // Users without a picture, without a format or with a blank full name are
                    // skipped.
                    if (user.ESignaturePicture != null && !string.IsNullOrEmpty(user.ESignFileFormat) && !string.IsNullOrWhiteSpace(user.FullName))
                    {
                        try
                        {
                            // The path comes from UserDAO.AllUserBaseInfos, not from the users
                            // passed in; an unlisted name gives an empty path, the FileStream
                            // constructor then throws, and the inner catch logs it.
                            string iconFileName = GetESignatureImageFile(user.FullName);

                            BitmapEncoder encoder = null;
                            // The format must match one of four extensions, including the leading
                            // dot, in any letter case; any other format writes no file.
                            if (user.ESignFileFormat.ToLower().Equals(".jpg"))
                            {
                                encoder = new JpegBitmapEncoder();
                            }
                            else if (user.ESignFileFormat.ToLower().Equals(".png"))
                            {
                                encoder = new PngBitmapEncoder();
                            }
                            else if (user.ESignFileFormat.ToLower().Equals(".gif"))
                            {
                                encoder = new GifBitmapEncoder();
                            }
                            else if (user.ESignFileFormat.ToLower().Equals(".bmp"))
                            {
                                encoder = new BmpBitmapEncoder();
                            }

                            if (encoder != null)
                            {
                                encoder.Frames.Add(BitmapFrame.Create(user.ESignaturePicture));
                                // FileMode.Create overwrites an existing signature file for the
                                // same name.
                                using (FileStream fs = new FileStream(iconFileName, FileMode.Create, FileAccess.ReadWrite))
                                {
                                    encoder.Save(fs);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Logging per user lets one failed image leave the remaining users'
                            // images to be written.
                            Cal2Logger.Instance.Exception(e);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
        }

       

        /// <summary>
        /// Returns the signature path in ESignaturePath, named from the full name with
        /// ReplaceInvalidChar applied using "_" plus the stored format extension. An empty name, or
        /// a name not found in AllUserBaseInfos (including when that list is null), gives an empty
        /// string.
        /// </summary>
        public static string GetESignatureImageFile(string userFullName)
        {
            string fileName = string.Empty;
            if (string.IsNullOrEmpty(userFullName))
            {
                return fileName;
            }

            var loginUser = DataClass.UserDAO.AllUserBaseInfos?.FirstOrDefault(u => u.FullName == userFullName);
            if (loginUser == null)
            {
                return fileName;
            }

            if (loginUser != null)
            {
                string folderName = FileSysHelper.ReplaceInvalidChar(loginUser.FullName, "_");
                string temp = folderName + loginUser.ESignFileFormat;
                fileName = System.IO.Path.Combine(Cal2FileSystem.Instance.ESignaturePath, temp);
            }

            return fileName;
        }
        /// <summary>
        /// Looks up the user in AllUserBaseInfos by exact full name and returns its JobNumber, or
        /// an empty string for an empty or unknown name.
        /// </summary>
        public static string GetJobNumber(string userFullName)
        {
            string fileName = string.Empty;
            if (string.IsNullOrEmpty(userFullName))
            {
                return fileName;
            }

            var loginUser = DataClass.UserDAO.AllUserBaseInfos?.FirstOrDefault(u => u.FullName == userFullName);
            if (loginUser == null )
            {
                return fileName;
            }

            if (loginUser != null)
            {
                fileName = loginUser.JobNumber;
            }

            return fileName;
        }
        /// <summary>
        /// These properties all check the currently logged-in user through HasAuthority(string).
        /// </summary>
        public static bool IsLoginUserApprover
        {
            get
            {
                return HasAuthority("AUTH_MODULE_BIZFLAG_APPROVER");
            }
        }
        public static bool IsLoginUserAuditor
        {
            get
            {
                // Mixed-case tags work here because HasAuthority upper-cases both sides before
                // comparing.
                return HasAuthority("Auth_Module_BizFlag_Auditor");
            }
        }
        public static bool IsLoginUserAuditRcrd
        {
            get
            {
                return HasAuthority("Auth_Module_Class_DataCenter_Audit");
            }
        }
        public static bool IsLoginUserAuditCert
        {
            get
            {
                return HasAuthority("Auth_Module_Class_CalCertificates_Audit");
            }
        }
        public static bool IsLoginUserBuildCert
        {
            get
            {
                return HasAuthority("Auth_Module_Class_DataCenter_BuildCert");
            }
        }

        public static bool IsAdministrator
        {
            get
            {
                return HasAuthority("AUTH_MODULE_SYSTEM_USERS");
            }
        }
        public static bool HasAuthority(string name)
        {
            // Uses GlobalParam.Instance.LoginUser, so the result is false when no user is logged
            // in.
            return HasAuthority(GlobalParam.Instance.LoginUser, name);
        }
        public static bool HasAuthority(User user, string name)
        {
            if (user != null)
            {
                return HasAuthority(user, user.UserGroups, name);
            }
            return false;
        }
        /// <summary>
        /// The groups are passed separately from the user, so the check runs against whatever group
        /// set the caller supplies. It returns true at the first matching tag, and false when the
        /// user or the group collection is null.
        /// </summary>
        public static bool HasAuthority(User user, ICollection<UserGroup> userGroups, string name)
        {
            if (user != null && userGroups != null)
            {
                foreach (UserGroup group in userGroups)
                {
                    foreach (ModuleAuthority anth in group.ModuleAuthorities)
                    {
                        if (anth.AuthorityTag.ToUpper().Equals(name.ToUpper()))
                            return true;
                    }
                }
            }

            return false;
        }

        public static bool IsSystemAdmin(User user)
        {
            // True only for a non-null user marked as a system user whose UserName is exactly
            // "admin", compared with case.
            return user?.IsSystemUser == true && user.UserName == "admin";
        }
    }
}
