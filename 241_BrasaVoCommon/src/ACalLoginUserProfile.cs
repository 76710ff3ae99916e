/*
 * Keeps the current user's identity in static fields that any code can read after start-up. Load
 * takes the user name and user ID from the third and fourth command-line arguments. If the
 * session's login info file exists, its [LoginUser] section can then override those two and fill
 * in the department, job number, telephone and position.
 */
using System.IO;

namespace BrasaVo.Common
{
    /// <summary>
    /// 解析配置文件
    /// </summary>
    public class ACalLoginUserProfile
    {
        public static string NewUserID = "";

        //Non logining user name.
        public static string CurrentUser = "";

        public static string UserNameOfCurrentUser = "";
        public static string DepartmentOfCurrentUser = "";
        public static string JobNumberOfCurrentUser = "";
        public static string TelephoneOfCurrentUser = "";
        public static string PositionOfCurrentUser = "";

        /// <summary>
        /// The path is built from ACalPluginProfile.DataExchangePath, so ACalPluginProfile.Load
        /// must run first; while that path is still empty, Path.Combine returns only the bare file
        /// name, which resolves against the working directory.
        /// </summary>
        public static string CurrentLoginUserInfoFileName
        {
            get { return Path.Combine(ACalPluginProfile.DataExchangePath, "CurrentLoginUserInfoFileName.ini"); }
        }

        /// <summary>
        /// 从静态数据中解析
        /// </summary>
        /// <param name="args"></param>
        public static void Load(string[] args)
        {
            // A null array or fewer than four arguments leaves every field unchanged.
            if (args == null || args.Length < 4)
                return;

            CurrentUser = args[2];
            NewUserID = args[3];

            if (File.Exists(CurrentLoginUserInfoFileName))
            {
                string sID = INIFile.ReadINIValue(CurrentLoginUserInfoFileName, "LoginUser", "NewUserID");
                if (!string.IsNullOrEmpty(sID)) NewUserID = sID;

                string sUserName = INIFile.ReadINIValue(CurrentLoginUserInfoFileName, "LoginUser", "UserName");
                if (!string.IsNullOrEmpty(sUserName)) UserNameOfCurrentUser = sUserName;

                string sFullName = INIFile.ReadINIValue(CurrentLoginUserInfoFileName, "LoginUser", "FullName");
                if (!string.IsNullOrEmpty(sFullName)) CurrentUser = sFullName;

                // Unlike the three values above, these four are assigned even when the file gives
                // an empty value.
                DepartmentOfCurrentUser = INIFile.ReadINIValue(CurrentLoginUserInfoFileName, "LoginUser", "Department");
                JobNumberOfCurrentUser = INIFile.ReadINIValue(CurrentLoginUserInfoFileName, "LoginUser", "JobNumber");
                TelephoneOfCurrentUser = INIFile.ReadINIValue(CurrentLoginUserInfoFileName, "LoginUser", "Telephone");
                PositionOfCurrentUser = INIFile.ReadINIValue(CurrentLoginUserInfoFileName, "LoginUser", "Position");
            }

        }

    }
}
