/*
 * Supplies the standard product profile to the shell: a fixed tile layout, localized titles read
 * through LanguageHelper, file paths from Cal2FileSystem, and flags for hiding instrument type
 * pickers. The four IsHide properties walk every classification in
 * UUTTypeHelper.UUTClassificationList on each read, so they reflect the list as it is at that
 * moment. Each one hides its picker when at most one qualifying type exists.
 */
using System;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Wpf.ModuleBase.Installer
{
    public class StandardInstallerProfile : ACalInstallerProfile
    {
        #region Business Properties

        //主页的日历中心图块大小
        public override int HomePageCalCenterTileColumns
        {
            get
            {
                // A fixed three columns, whatever the number of tiles.
                return 3;
            }
        }

        public override string LoginUITitle
        {
            get
            {
                return LanguageHelper.Instance.GetString("LANG_DALREREX_SOFTWARE_CHINESENAME");
            }
        }
        public override string SoftwareTitle
        {
            get
            {
                return LanguageHelper.Instance.GetString("LANG_DALREREX_SOFTWARE_FULLNAME");
            }
        }
        public override string SplashScreenResxName
        {
            get
            {
                // Reads the IsEnable key of the Config section on every access. Only the exact
                // text "1" selects the customized splash image, and anything else falls back to
                // the company-named image.
                var customizedVersionProfileModel = Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.CustomizedVersionProfileFile, "Config", "IsEnable");
                if (customizedVersionProfileModel.Equals("1"))
                {
                    return string.Format("Configs/CustomizedVersion/SpashScreen.jpg");//定制版本的版本闪屏图
                }
                // For example, a Company value whose ToString is X gives skin/Loading/X.jpg.
                return string.Format("skin/Loading/{0}.jpg", ACalProductInfo.Company.ToString());
            }
        }
        public override string SelectTestSolutionPrompt
        {
            get
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SELECT_TESTSOLUTION");
            }
        }
        public override string SysUUTTypeConfigFile
        {
            get
            {
                return Cal2FileSystem.Instance.SysUUTTypeConfigFile;
            }
        }

        public override bool IsHideCalibrationInstrumentTypes
        {
            get
            {
                // Counts the types that support calibration across all classifications. Two or
                // more keep the picker visible, while zero or one hide it. For example,
                // classifications with 1 and 0 supporting types total 1, so this returns true. An
                // empty list also returns true.
                int UUTType_Count = 0;
                for (int i = 0; i < UUTTypeHelper.UUTClassificationList.Count; i++)
                {
                    var classCache = UUTTypeHelper.UUTClassificationList[i];
                    UUTType_Count += classCache.UUTTypeList.Count(t => t.SupportCalibration);
                }
                return UUTType_Count > 1 ? false : true;
            }
        }
        public override bool IsHideDataCenterInstrumentTypes
        {
            get
            {
                // Uses the same counting rule, applied to types that support test data management.
                int UUTType_Count = 0;
                for (int i = 0; i < UUTTypeHelper.UUTClassificationList.Count; i++)
                {
                    var classCache = UUTTypeHelper.UUTClassificationList[i];
                    UUTType_Count += classCache.UUTTypeList.Count(t => t.SupportTestDataManagement);
                }
                return UUTType_Count > 1 ? false : true;
            }
        }
        public override bool IsHideCalibratorTaskInstrumentTypes
        {
            get
            {
                // Uses the same counting rule, applied to types that support task management.
                int UUTType_Count = 0;
                for (int i = 0; i < UUTTypeHelper.UUTClassificationList.Count; i++)
                {
                    var classCache = UUTTypeHelper.UUTClassificationList[i];
                    UUTType_Count += classCache.UUTTypeList.Count(t => t.SupportTaskManagement);
                }
                return UUTType_Count > 1 ? false : true;
            }
        }
        public override bool IsHideDUTInstrumentTypes
        {
            get
            {
                // Counts every type with no capability filter, so this hides the picker only when
                // the whole list holds at most one type.
                int UUTType_Count = 0;
                for (int i = 0; i < UUTTypeHelper.UUTClassificationList.Count; i++)
                {
                    var classCache = UUTTypeHelper.UUTClassificationList[i];
                    UUTType_Count += classCache.UUTTypeList.Count;
                }
                return UUTType_Count > 1 ? false : true;
            }
        }
        #endregion
    }
}
