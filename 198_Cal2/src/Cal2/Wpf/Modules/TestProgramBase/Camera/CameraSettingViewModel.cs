/*
 * Edits the AutoCameraParameter passed in by the caller, offering the values 1 to 10 for tapping
 * count and tapping time. A folder can be picked through a WinForms folder dialog. OK writes
 * tapping count, tapping time and image folder to the CameraSetting section of the settings INI,
 * but only when that file already exists. It then closes with true. ScanedCameraDisplay's
 * constructor reads the same keys back, so the section and key names must match in both places.
 */
using Cal2.Device.Base.AutoCamera;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Forms;

namespace Cal2.Wpf.Modules.TestProgramBase.Camera
{
    /// <summary>
    /// 相机全局设置界面
    /// </summary>
    public class CameraSettingViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        #region Memebr
        /// <summary>
        /// 设置的命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 取消的命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand CancelCommand { get; private set; }

     	/// <summary>
        /// 选择图片保存文件夹 
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand SelectImageSavingFolderCommand { get; private set; }

        //轻敲次数候选列表
        private ObservableCollection<int> _TappingCountList = new ObservableCollection<int>();
        /// <summary>
        /// Choices for the tapping count, filled with 1 to 10 by the constructor.
        /// </summary>
        public ObservableCollection<int> TappingCountList
        {
            get
            {
                return _TappingCountList;
            }
            set
            {
                SetPropertyValue(ref _TappingCountList, value, "TappingCountList");
            }
        }

        //轻敲时间候选列表
        private ObservableCollection<int> _TappingTimeList = new ObservableCollection<int>();
        /// <summary>
        /// Choices for the tapping time, filled with 1 to 10 by the constructor.
        /// </summary>
        public ObservableCollection<int> TappingTimeList
        {
            get
            {
                return _TappingTimeList;
            }
            set
            {
                SetPropertyValue(ref _TappingTimeList, value, "TappingTimeList");
            }
        }

        //相机设置参数
        private AutoCameraParameter _CameraParameter = new AutoCameraParameter();
        /// <summary>
        /// Holds the caller's object itself. SelectImageSavingFolder writes into it directly, and
        /// Cancel does not restore the old folder.
        /// </summary>
        public AutoCameraParameter CameraParameter
        {
            get
            {
                return _CameraParameter;
            }
            set
            {
                SetPropertyValue(ref _CameraParameter, value, "CameraParameter");
            }
        }

        #endregion Member

        #region Construction
        /// <summary>
        /// The passed parameter replaces the default instance created by the field initializer.
        /// </summary>
        public CameraSettingViewModel(AutoCameraParameter parameter)
        {
            OKCommand = new Cal2.Windows.Mvvm.DelegateCommand(OK);

            CancelCommand = new Cal2.Windows.Mvvm.DelegateCommand(Cancel);

            SelectImageSavingFolderCommand = new Cal2.Windows.Mvvm.DelegateCommand(SelectImageSavingFolder);

            TappingCountList = new ObservableCollection<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

            TappingTimeList = new ObservableCollection<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

            CameraParameter = parameter;
        }
       
        #endregion 构造函数

        #region Method

        /// <summary>
        /// If the settings file is missing, nothing is saved, yet the dialog still closes with
        /// true.
        /// </summary>
        public void OK()
        {
            if (File.Exists(Cal2FileSystem.Instance.MySettingsFile))
            {
                // The key spelling "TappingCoount" matches the key ScanedCameraDisplay reads;
                // changing it on one side only loses the saved count.
                Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "TappingCoount", CameraParameter.TappingCount.ToString());
                Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "TappingTime", CameraParameter.TappingTime.ToString());
                Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "ImageSavingFolder", CameraParameter.ImageSavingFolder);
            }

            RaiseCloseRequest(true);
           
        }

        public void Cancel()
        {
            RaiseCloseRequest(false);
        }
     
        /// <summary>
        /// Only an OK or Yes result updates the folder; any other result leaves it unchanged.
        /// </summary>
        public void SelectImageSavingFolder()
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.Description = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_SELECTFOLDER");    
            DialogResult result = dlg.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK || result == System.Windows.Forms.DialogResult.Yes)
            {
                CameraParameter.ImageSavingFolder = dlg.SelectedPath;
            }
        }


        #endregion
    }
}
