/*
 * Backs the calibration period dialog: the constructor loads the date unit list and the stored
 * period definitions, the view edits the Profiles list, and the three commands end or reset the
 * dialog. OK writes the whole list through CalibratingPeriodDAO.Save before closing with true.
 * Cancel closes with false and writes nothing, so edits made in the dialog are dropped.
 */
using System.Collections.Generic;
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Common;
using Cal2.DomainModel;
namespace Cal2.Wpf.Business.Base.ViewModels
{
    public class CalibratingPeriodManagementViewModel : ViewModel
    {
        #region Commands
        /// <summary>
        /// OK
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 设置为默认值
        /// </summary>
        public IDelegateCommand SetDefaultCommand { get; private set; }

        /// <summary>
        /// Cancel
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }

        #endregion
        #region Actions
        /// <summary>
        /// 保存所有新数据和修改后的数据 
        /// </summary>
        public void OK()
        {
            // 保存所有数据
            CalibratingPeriodDAO.Save(Profiles);
            // The close request comes only after Save returns, so a Save that throws never reaches
            // it and the dialog stays open with the edits.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 设置为默认值
        /// </summary>
        public void SetDefault()
        {
            // Replaces the whole list rather than editing entries, so the setter publishes the new
            // collection to the view; nothing is stored until OK saves it.
            Profiles = CalibratingPeriodDAO.GetData(true);
        }
        #endregion

        #region Properties

        /// <summary>
        /// 对话框标题
        /// </summary>
        public string Title { get; set; }

        private List<CalibrationIntervalDateType> _DateTypeList;
        /// <summary>
        /// 有效性描述单位
        /// </summary>
        public List<CalibrationIntervalDateType> DateTypeList
        {
            get { return _DateTypeList; }
            set
            {
                SetPropertyValue(ref _DateTypeList, value, () => DateTypeList);
            }

        }

        private List<CalibratingPeriodDefinition> _Profiles;
        /// <summary>
        /// 校准周期的集合
        /// </summary>
        public List<CalibratingPeriodDefinition> Profiles
        {
            get { return _Profiles; }
            set
            {
                SetPropertyValue(ref _Profiles, value, () => Profiles);
            }
        }

        #endregion
        #region Constructor
        /// <summary>
        /// The commands are created before the data loads, and both lists are read here, so a new
        /// instance always starts from the stored periods and not from another instance's unsaved
        /// edits.
        /// </summary>
        public CalibratingPeriodManagementViewModel()
        {
            OKCommand = new DelegateCommand(OK);
            SetDefaultCommand = new DelegateCommand(SetDefault);
            CancelCommand = new DelegateCommand(Cancel);
            Title = ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_CALCYCLE_MANAGEMENT");



            // 初始化校准术语单位
            DateTypeList = CalibrationIntervalDateType.GetData();

            // 初始化数据
            Profiles = CalibratingPeriodDAO.GetData();
        }
        /// <summary>
        /// 取消关闭界面
        /// </summary>
        public void Cancel()
        {
            // False tells the listener that the dialog ended without saving.
            RaiseCloseRequest(false);
        }
        #endregion
    }
}
