/*
 * Backs a dialog that lists calibration data for one UUT type in pages and closes with an accept
 * or cancel result. The constructor looks up the type from its ID. Only when a type is found does
 * it load the first list through CalibrationDataViewDAO using PagingInfo. PagingRefreshCommand
 * repeats the same load with whatever paging state PagingInfo holds at that time. OK and Cancel
 * only raise the close request and leave SelectedCalibrationData as the view last set it.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.UncertaintyCenter.ViewModels
{
    public class QueryCalibrationDataViewModel : ViewModel
    {
        private ObservableCollection<CalibrationDataView> _CalibrationDataList = null;
        private CalibrationDataView _SelectedCalibrationData = null;
        private UUTType _CurrentUUTType = null;

        private IDelegateCommand _PagingRefreshCommand;
        private object _PagingRefreshCommandParameter;
        private PagingConfig _PagingInfo;

        #region 属性

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        public ObservableCollection<CalibrationDataView> CalibrationDataList
        {
            get { return _CalibrationDataList; }
            set
            {
                SetPropertyValue(ref _CalibrationDataList, value, "CalibrationDataList");
            }
        }

        public CalibrationDataView SelectedCalibrationData
        {
            get { return _SelectedCalibrationData; }
            set { SetPropertyValue(ref _SelectedCalibrationData, value, "SelectedCalibrationData"); }
        }

        public UUTType CurrentUUTType
        {
            get { return _CurrentUUTType; }
            set { SetPropertyValue(ref _CurrentUUTType, value, "CurrentUUTType"); }

        }

        /// <summary>
        /// 分页命令
        /// </summary>
        public IDelegateCommand PagingRefreshCommand
        {
            get { return _PagingRefreshCommand; }
            set { SetPropertyValue(ref _PagingRefreshCommand, value, () => this.PagingRefreshCommand); }
        }
        /// <summary>
        /// 分页参数
        /// </summary>
        public object PagingRefreshCommandParameter
        {
            get { return _PagingRefreshCommandParameter; }
            set { SetPropertyValue(ref _PagingRefreshCommandParameter, value, () => this.PagingRefreshCommandParameter); }
        }
        /// <summary>
        /// 分页信息
        /// </summary>
        public PagingConfig PagingInfo
        {
            get
            {
                // PagingInfo is loaded on first read and then cached. The key is built from this
                // property's expression, and the stored paging config for that key is fetched from
                // the shared PagingConfigManager. Assigning null through the setter makes the next
                // read load it again.
                if (_PagingInfo == null)
                {
                    string configKey = PagingConfigManager.Instance.GeneratePagingConfigKey<PagingConfig>(() => this.PagingInfo);
                    _PagingInfo = PagingConfigManager.Instance.GetPagingConfig(configKey);
                }
                return _PagingInfo;
            }
            set
            {
                SetPropertyValue(ref _PagingInfo, value, () => this.PagingInfo);
            }
        }
        #endregion

        #region 构造函数
        public QueryCalibrationDataViewModel(int uutTypeID)
        {
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancel);
            // The closure keeps the constructor's uutTypeID, so every refresh reloads the same
            // type. It does nothing while CurrentUUTType is null, as happens when the lookup below
            // finds no type.
            PagingRefreshCommand = new DelegateCommand(() =>
            {
                if (CurrentUUTType != null)
                {
                    CalibrationDataList = CalibrationDataViewDAO.GetViewDataByUUTTypeID(this.PagingInfo, uutTypeID);
                }
            });

            // If no type exists for the ID, CalibrationDataList stays null because the load below
            // is skipped.
            CurrentUUTType = UUTTypeHelper.GetUUTType(uutTypeID);
            if (CurrentUUTType != null)
            {
                CalibrationDataList = CalibrationDataViewDAO.GetViewDataByUUTTypeID(this.PagingInfo, uutTypeID);
            }
        }
        #endregion

        #region 事件
        public void OK()
        {
            // true marks the dialog as accepted, while Cancel sends false.
            RaiseCloseRequest(true);
        }

        public void Cancel()
        {
            RaiseCloseRequest(false);
        }
        #endregion
    }
}
