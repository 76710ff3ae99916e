/*
 * Handles saving and cancelling of the pressure station mode configuration dialog. Save first asks
 * the overridable ValidateBeforeSave for permission. It then runs a chain of save steps, adds a
 * new trimmed calibration place to the system dictionary when needed, and requests the dialog
 * close with true. Any exception shows a save-failed message and closes the dialog with false.
 * Cancel closes with false, and a helper turns a two-part state string into tapping and
 * skip-step-down flags.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    /// <summary>
    /// 编写测试程序配置界面
    /// </summary>
    public partial class PressureStationModeConfigBaseViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        /// <summary>
        /// 保存快捷键设置
        /// </summary>
        /// <returns></returns>
        protected bool SaveShortcutKeySettings()
        {
            // Each flag is written as "1" or "0" under the ShortcutKeys section of the settings
            // file, then copied into GlobalParam. If a write throws, none of the GlobalParam
            // assignments run and false is returned after the exception is handled.
            try
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStartCalibrationShortcutKey", this.IsEnableStartCalibrationShortcutKey ? "1" : "0");
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStopCalibrationShortcutKey", this.IsEnableStopCalibrationShortcutKey ? "1" : "0");
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnablePauseCalibrationShortcutKey", this.IsEnablePauseCalibrationShortcutKey ? "1" : "0");
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStationMoveRightShortcutKey", this.IsEnableStationMoveRightShortcutKey ? "1" : "0");
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStationMoveLeftShortcutKey", this.IsEnableStationMoveLeftShortcutKey ? "1" : "0");
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStationMoveDownShortcutKey", this.IsEnableStationMoveDownShortcutKey ? "1" : "0");
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStationMoveUpShortcutKey", this.IsEnableStationMoveUpShortcutKey ? "1" : "0");
                GlobalParam.Instance.IsEnableStartCalibrationShortcutKey = this.IsEnableStartCalibrationShortcutKey;
                GlobalParam.Instance.IsEnableStopCalibrationShortcutKey = this.IsEnableStopCalibrationShortcutKey;
                GlobalParam.Instance.IsEnablePauseCalibrationShortcutKey = this.IsEnablePauseCalibrationShortcutKey;
                GlobalParam.Instance.IsEnableStationMoveRightShortcutKey = this.IsEnableStationMoveRightShortcutKey;
                GlobalParam.Instance.IsEnableStationMoveLeftShortcutKey = this.IsEnableStationMoveLeftShortcutKey;
                GlobalParam.Instance.IsEnableStationMoveDownShortcutKey = this.IsEnableStationMoveDownShortcutKey;
                GlobalParam.Instance.IsEnableStationMoveUpShortcutKey = this.IsEnableStationMoveUpShortcutKey;

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }

        /// <summary>
        /// Shows the dictionary management dialog for the given category over MyViewWindow. When
        /// ShowDialog returns, CalPlaceList is rebuilt from the dialog's SystemDics values,
        /// whatever category was passed.
        /// </summary>
        private void ManageDictionary(DictionaryCategory category)
        {
            var viewModel = new SystemDictionaryManagementViewModel(category);

            var view = _uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", viewModel, MyViewWindow);

            // A new collection is assigned rather than editing the old one in place, and the
            // changed flag is set so later code knows the list differs.
            this.CalPlaceList = new ObservableCollection<string>(viewModel.SystemDics.Select(t => t.Value).ToList());
            IsCalPlaceListChanged = true;
        }


        /// <summary>
        /// 在保存配置文件前需要检验数据的合法性
        /// </summary>
        public virtual bool ValidateBeforeSave()
        {
            // The base version accepts everything. An override returning false makes Save stop
            // before any setting is written.
            return true;
        }

        private void Save()
        {
            try
            {
                // Returning here raises no close request, so the dialog stays open.
                if (!ValidateBeforeSave())
                    return;
                bool flag0 = SaveCommomSettings();
                bool flag1 = SaveDUTFieldProfile();
                bool flag2 = SaveStationSettings();
                bool flag3 = SaveTestSolutionConfig();
                bool falg4 = this.SaveCalProfile();
                bool flag5 = this.SaveShortcutKeySettings();
                // Only a CalPlace that is non-blank after trimming and not already in CalPlaceList
                // is added under the CalPlace category. For example, " Lab A " is stored as "Lab
                // A", and whitespace-only input is skipped.
                if (!string.IsNullOrEmpty(this.CalPlace?.Trim()))
                {
                    if (!CalPlaceList.Contains(this.CalPlace?.Trim()))
                    {                        
                        SystemDictionaryDAO.BatchAdd(new List<string> { this.CalPlace?.Trim() }, DictionaryCategory.CalPlace.TypeName);
                        IsCalPlaceListChanged = true;
                    }                    
                }
                bool flag6 = SaveUUTConfiguration();

                // Reaching this line after every save step requests that the dialog close with a
                // true result.
                RaiseCloseRequest(true);
            }
            catch (Exception ex)
            {
                // An exception from validation or any save step lands here. Steps that finished
                // before the throw keep what they wrote, and the dialog still closes, with false.
                ExceptionHelper.HandleException(ex);
                ACalMessageBox.ShowResxError("LANG_COMMON_SAVEFAILED");
                RaiseCloseRequest(false);
            }
        }

        private void Cancel()
        {
            // The reader device reference is cleared and LoadDUTFiledSettings is called before the
            // dialog closes with false.
            this.autoReaderDevice = null;
            LoadDUTFiledSettings();
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// statesStr holds IsTapping and IsSkipStepDownTest separated by ';', where only "1" means
        /// true. For example, "1;0" sets IsTapping true and IsSkipStepDownTest false.
        /// </summary>
        private void SetControlStateByServiceCondition(string statesStr, CustomizedBusinessConfiguration customizedBusiness, bool isTapping)
        {
            if (!string.IsNullOrEmpty(statesStr))
            {
                //States:"IsTapping;IsSkipStepDownTest"
                var splitWords = statesStr.Split(new char[] { ';' });
                // Null, empty, or any split that does not yield exactly two parts, such as "1" or
                // "1;0;1", falls through to the defaults below.
                if (splitWords.Length == 2)
                {
                    customizedBusiness.IsTapping = splitWords[0] == "1";
                    customizedBusiness.IsSkipStepDownTest = splitWords[1] == "1";
                    return;
                }
            }
            // With no usable state string, tapping comes from the isTapping argument and skipping
            // step-down comes from IsDefaultDescEqualAsc.
            customizedBusiness.IsTapping = isTapping;
            customizedBusiness.IsSkipStepDownTest = this.IsDefaultDescEqualAsc;
        }
    }
}
