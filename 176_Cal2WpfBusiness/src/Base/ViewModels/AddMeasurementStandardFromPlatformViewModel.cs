/*
 * Loads measurement standards from the LIMS platform service when the dialog is built, lets the
 * user pick rows in a grid and saves the picked rows through MeasurementStandarDAO. The
 * constructor wires the commands, sets the title and calls Search, which fills MStandarInfoList
 * and gives each item a default classification. Grid selection events rebuild
 * SelectedMStandarInfoList, which Add walks. The single SelectedMStandarInfo gates AddCommand and
 * EditCommand through CanDoNext and is handed to the edit dialog. Add closes the dialog with true
 * only when every save succeeds.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Wpf.ModuleBase.Localization;
using MimeZo.Dto.Account;
using MimeZo.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    public class AddMeasurementStandardFromPlatformViewModel : ViewModel
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 搜索命令
        /// </summary>
        public IDelegateCommand SearchCommand { get; private set; }

        /// <summary>
        /// 添加命令
        /// </summary>
        public IDelegateCommand AddCommand { get; private set; }

        /// <summary>
        /// 取消命令
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// 选择变更命令
        /// </summary>
        public IDelegateCommand SelectionChangedCommand { get; private set; }

        /// <summary>
        /// 鼠标双击数据行显示详情命令
        /// </summary>
        public IDelegateCommand DoubleEditCommand { get; private set; }

        /// <summary>
        /// 编辑命令
        /// </summary>
        public IDelegateCommand EditCommand { get; private set; }

        private ObservableCollection<MeasurementStandardInfo> _MStandarInfoList;
        /// <summary>
        /// 标准参数列表
        /// </summary>
        public ObservableCollection<MeasurementStandardInfo> MStandarInfoList
        {
            get
            {
                return _MStandarInfoList;
            }
            set
            {
                SetPropertyValue(ref _MStandarInfoList, value, () => MStandarInfoList);
            }
        }

        /// <summary>
        /// 选中仪器平台仪器标准Id
        /// </summary>
        public string SelectedMStandarInfoId { get; set; }

        private MeasurementStandardInfo _SelectedMStandarInfo;
        /// <summary>
        /// 选中的仪器标准
        /// </summary>
        public MeasurementStandardInfo SelectedMStandarInfo
        {
            get
            {
                return _SelectedMStandarInfo;
            }
            set
            {
                // The id is updated only when SetPropertyValue reports a change and the new value
                // is non-null, so clearing the selection leaves SelectedMStandarInfoId at the
                // previous id.
                if (SetPropertyValue(ref _SelectedMStandarInfo, value, () => SelectedMStandarInfo))
                {
                    if (value != null)
                    {
                        SelectedMStandarInfoId = value.ID;
                    }
                }
            }
        }

        private ObservableCollection<MeasurementStandardInfo> _SelectedMStandarInfoList;
        /// <summary>
        /// 选中的标准参数列表 
        /// </summary>
        public ObservableCollection<MeasurementStandardInfo> SelectedMStandarInfoList
        {
            get
            {
                return _SelectedMStandarInfoList;
            }
            set
            {
                SetPropertyValue(ref _SelectedMStandarInfoList, value, () => SelectedMStandarInfoList);
            }
        }

        /// <summary>
        /// 是否能进入下一步操作
        /// </summary>
        public bool CanDoNext
        {
            get
            {
                // Depends only on the single current item, not on how many rows are in
                // SelectedMStandarInfoList.
                return SelectedMStandarInfo != null;
            }
        }

        private bool _IsWaittingStatus;
        /// <summary>
        /// 等待状态，如数据处理中避免被打断
        /// </summary>
        public bool IsWaittingStatus
        {
            get
            {
                return _IsWaittingStatus;
            }
            set
            {
                SetPropertyValue(ref _IsWaittingStatus, value, () => IsWaittingStatus);
            }
        }

        /// <summary>
        /// Filled by MEF composition through the Import attribute; Edit uses it to show the edit
        /// dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;


        private List<Cal2.Wpf.ModuleBase.UUTClassification> _UUTClassifications;
        public List<Cal2.Wpf.ModuleBase.UUTClassification> UUTClassifications
        {
            get { return _UUTClassifications; }
            set { SetPropertyValue(ref _UUTClassifications, value, "UUTClassifications"); }
        }

        public AddMeasurementStandardFromPlatformViewModel()
        {
            InitCommand();
            Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_MEASUREMENT_ADDSTANDARD_FROMPLATFORM");
            Search();
        }

        private void InitCommand()
        {
            this.SearchCommand = new DelegateCommand(Search);
            // AddCommand and EditCommand share the CanDoNext predicate, so both are enabled only
            // while a current item exists.
            this.AddCommand = new DelegateCommand(Add, () => CanDoNext);
            this.CancelCommand = new DelegateCommand(Cancel);

            this.DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);

            this.EditCommand = new DelegateCommand(Edit, () => CanDoNext);
            this.SelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(SelectionChanged);

        }

        private void SelectionChanged(SelectionChangedEventArgs e)
        {
            // The event source is cast to DataGrid and all its selected rows, not just the current
            // one, are copied into a new collection; OfType drops items of other types.
            var selectList = (e.Source as DataGrid).SelectedItems;
            SelectedMStandarInfoList = new ObservableCollection<MeasurementStandardInfo>(selectList.OfType<MeasurementStandardInfo>());
            // Marking the routed event handled stops it from bubbling to outer selectors.
            e.Handled = true;
        }

        public void DoubleEdit(MouseButtonEventArgs e)
        {
            // The element under the mouse decides whether the double click counts: clicks on the
            // scroll viewer or a column header are swallowed without opening the editor.
            var view = e.MouseDevice.DirectlyOver;
            if (view is ScrollViewer || view is DataGridColumnHeader)
            {
                e.Handled = true;
                return;
            }

            if (CanDoNext) Edit();
            e.Handled = true;
        }

        private void Edit()
        {
            try
            {

                // The selected item itself is passed to the edit view model; the dialog result is
                // not read, and any exception is reported through ExceptionHelper.
                var vm = new NewMeasurementStandardViewModel(this.SelectedMStandarInfo) { Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_MEASUREMENT_STANDARD_EDIT") };

                var result = _uiVisualizer.ShowDialog("MeasurementStandarEditView", vm, MyViewWindow);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void Search()
        {
            try
            {
            // The constructor runs this, so the dialog opens only after the platform request
            // returns, and a failure there is reported instead of being thrown.
            ILimsApiService limsApiService = LimsPlatform.Default.LimsApiService;
            var result2 = limsApiService.GetMeteringStandards(new MimeZo.Services.Param_Lims_GetMeteringStandards());
            MStandarInfoList = new ObservableCollection<MeasurementStandardInfo>(result2.ACalMeasurementStandardInfos);

            // Classifications are loaded after the list; FirstOrDefault gives each item the first
            // classification, or null when none were loaded.
            UUTClassifications = UUTTypeHelper.LoadUUTClassifications();

            foreach (MeasurementStandardInfo item in MStandarInfoList)
            {
                item.ApplicableUUTClassification = UUTClassifications.FirstOrDefault();
            }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }

        }

        private void Add()
        {
            bool result = true;
            // Saves rows in selection order and stops at the first save that returns false; rows
            // saved before it stay saved and the dialog stays open.
            foreach (MeasurementStandardInfo mStandarInfo in this.SelectedMStandarInfoList)
            {
                // Class and type ids are rewritten only for items with a classification; others
                // are saved with their ids unchanged.
                if (mStandarInfo.ApplicableUUTClassification != null)
                {
                    mStandarInfo.UUTClassID = mStandarInfo.ApplicableUUTClassification.ClassID.ToString();
                    // The ids of the checked types are joined with pipes and then wrapped, e.g.
                    // checked ids 3 and 7 give "|3|7|"; with nothing checked the value becomes
                    // "||".
                    mStandarInfo.UUTTypeID = string.Join("|", mStandarInfo.ApplicableUUTTypeComboBoxViewModel.ItemSource.Where(t => t.IsSelected).Select(t => t.ID).ToList());
                    mStandarInfo.UUTTypeID = string.Format("|{0}|", mStandarInfo.UUTTypeID);
                }
                if (!MeasurementStandarDAO.Save(mStandarInfo))
                {
                    result = false;
                    break;
                }
            }

            // Closes with a true result only after every selected row was saved.
            if (result) RaiseCloseRequest(true);
        }

        public void Cancel()
        {
            RaiseCloseRequest(false);
        }
    }
}
