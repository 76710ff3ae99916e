/*
 * Backs a window that shows, recalculates and outputs uncertainty evaluation records, one record
 * per calibration item type. The constructor only creates an empty CalItemTypeList and
 * UncertaintyEvaluationRecordDic. A caller fills both and then calls InitializeEvaluationRecord to
 * select the first item type and its record. Changing the selected item type swaps
 * EvaluationRecord for the matching dictionary entry and resets its selected set point to the
 * first one. Preview, Export and Print share one pattern: each opens a selection dialog on a new
 * SelectedUncertaintyDataViewModel built from this instance and, only when the dialog returns
 * true, hands that view model's record to a helper.
 */
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business;
using Cal2.DomainModel;

namespace Cal2.Wpf.Modules.UncertaintyCenter.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class UncertaintyPreviewViewModel : ViewModel, IAuthority
    {
        private string _Title;
        private UncertaintyEvaluationRecord _EvaluationRecord;
        private ObservableCollection<UncertaintyCalibrationItemType> _CalItemTypeList = null;
        private bool _IsShowCalItem;
        private UncertaintyCalibrationItemType _SelectedCalItemType;
        /// <summary>
        /// Keys are looked up with the item type's own equality, so the selected item type must be
        /// an equal object to a key for its record to load.
        /// </summary>
        private Dictionary<UncertaintyCalibrationItemType, UncertaintyEvaluationRecord> _UncertaintyEvaluationRecordDic = null;


        /// <summary>
        /// This field is filled by MEF composition, not by the constructor. Preview, Export and
        /// Print call it, so they need a composed instance.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        public IDelegateCommand CalculateCommand { get; private set; }
        public IDelegateCommand PreviewCommand { get; private set; }
        public IDelegateCommand ExportCommand { get; private set; }
        public IDelegateCommand PrintCommand { get; private set; }
        public IDelegateCommand ExitCommand { get; private set; }
        public IDelegateCommand SelectedCalItemTypeChangedCommand { get; private set; }
        #region 属性

        /// <summary>
        /// HaveSaved is not assigned within this class, so it stays false unless a caller sets it.
        /// Exit reports it as the close result.
        /// </summary>
        public bool HaveSaved { get; set; }
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetPropertyValue(ref _Title, value, () => Title);
            }
        }

        public UncertaintyEvaluationRecord EvaluationRecord
        {
            get { return _EvaluationRecord; }
            set { SetPropertyValue(ref _EvaluationRecord, value, () => EvaluationRecord); }
        }

        public ObservableCollection<UncertaintyCalibrationItemType> CalItemTypeList
        {
            get { return _CalItemTypeList; }
            set
            {
                SetPropertyValue(ref _CalItemTypeList, value, () => CalItemTypeList);
            }
        }

        public bool IsShowCalItem
        {
            get { return _IsShowCalItem; }
            set
            {
                SetPropertyValue(ref _IsShowCalItem, value, () => IsShowCalItem);
            }
        }

        public UncertaintyCalibrationItemType SelectedCalItemType
        {
            get { return _SelectedCalItemType; }
            set { SetPropertyValue(ref _SelectedCalItemType, value, () => SelectedCalItemType); }
        }

        public Dictionary<UncertaintyCalibrationItemType, UncertaintyEvaluationRecord> UncertaintyEvaluationRecordDic
        {
            get { return _UncertaintyEvaluationRecordDic; }
            set { SetPropertyValue(ref _UncertaintyEvaluationRecordDic, value, () => UncertaintyEvaluationRecordDic); }
        }
        #endregion

        #region 构造函数
        public UncertaintyPreviewViewModel()
        {
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_DATA_PREVIEWRECORD");
            CalItemTypeList = new ObservableCollection<UncertaintyCalibrationItemType>();
            UncertaintyEvaluationRecordDic = new Dictionary<UncertaintyCalibrationItemType, UncertaintyEvaluationRecord>();

            InitializeCommand();
        }
        #endregion
        #region 事件
        /// <summary>
        /// 选择被测项变更时
        /// </summary>
        public void SelectedCalItemTypeChanged()
        {
            // When the new item type has no entry, EvaluationRecord keeps its previous value.
            if (UncertaintyEvaluationRecordDic != null && UncertaintyEvaluationRecordDic.Keys.Contains(SelectedCalItemType))
            {
                EvaluationRecord = UncertaintyEvaluationRecordDic[SelectedCalItemType];
                // FirstOrDefault leaves the selected set point null when the record has no set
                // points.
                EvaluationRecord.EvaluationData.SelectedSetPointData = EvaluationRecord.EvaluationData.SetPointDatas.FirstOrDefault();
            }
        }

        /// <summary>
        /// 初始化命令
        /// </summary>
        public void InitializeCommand()
        {
            CalculateCommand = new DelegateCommand(Calculate);
            PreviewCommand = new DelegateCommand(Preview);
            ExportCommand = new DelegateCommand(Export);
            PrintCommand = new DelegateCommand(Print);
            ExitCommand = new DelegateCommand(Exit);
            SelectedCalItemTypeChangedCommand = new DelegateCommand(SelectedCalItemTypeChanged);
        }

        /// <summary>
        /// 检查是否含有当前数据
        /// 如果有，加载当前的数据
        /// </summary>
        public void InitializeEvaluationRecord()
        {
            if (CalItemTypeList != null && CalItemTypeList.Count > 0)
            {
                // With an empty or null list, SelectedCalItemType keeps its previous value and
                // IsShowCalItem is left unchanged.
                SelectedCalItemType = CalItemTypeList.First();
                // The item type picker is only needed with several types: one type gives false,
                // and two or more give true.
                IsShowCalItem = CalItemTypeList.Count > 1;
            }
            if (UncertaintyEvaluationRecordDic != null && UncertaintyEvaluationRecordDic.Keys.Contains(SelectedCalItemType))
            {
                EvaluationRecord = UncertaintyEvaluationRecordDic[SelectedCalItemType];
            }
            // This step runs even when the dictionary had no matching entry, so a record assigned
            // earlier still gets its set point reset.
            if (EvaluationRecord != null && EvaluationRecord.EvaluationData != null)
            {
                EvaluationRecord.EvaluationData.SelectedSetPointData = EvaluationRecord.EvaluationData.SetPointDatas.FirstOrDefault();
            }
        }

        /// <summary>
        /// 计算不确定度
        /// </summary>
        public void Calculate()
        {
            // This parameterless overload backs CalculateCommand, and it always shows the result
            // message.
            Calculate(true);
        }

        /// <param name="showMessage">计算完成后是否提示结果</param>
        public void Calculate(bool showMessage)
        {
            if (EvaluationRecord != null && EvaluationRecord.EvaluationData != null)
            {
                // The boolean from EvaluationData.Calculate only picks the success or failure
                // message. Nothing happens at all when there is no record or no evaluation data.
                bool isCalculated = EvaluationRecord.EvaluationData.Calculate();
                if (showMessage)
                {
                    string msg = LanguageHelper.Instance.GetString(isCalculated ? "LANG_MODULE_UNCERTAINTYCENTER_CALCULATIONSUCCESSFUL" : "LANG_MODULE_UNCERTAINTYCENTER_CALCULATIONFAILED");
                    ACalMessageBox.ShowInfo(msg);
                }
            }
        }

        /// <summary>
        /// 预览不确定度计算记录
        /// </summary>
        public void Preview()
        {
            SelectedUncertaintyDataViewModel vm = new SelectedUncertaintyDataViewModel(this);
            // A null result counts as not confirmed, the same as false.
            bool? result = _uiVisualizer.ShowDialog("CalUI_SelectedUncertaintyDataView", vm, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                // The record comes from the dialog's view model, not from this view model's
                // EvaluationRecord.
                RecordPreviewHelper.PreviewUncertaintyRecord(vm.EvaluationRecord);
            }
        }

        /// <summary>
        /// 导出不确定度计算记录
        /// </summary>
        public void Export()
        {
            SelectedUncertaintyDataViewModel vm = new SelectedUncertaintyDataViewModel(this);
            bool? result = _uiVisualizer.ShowDialog("CalUI_SelectedUncertaintyDataView", vm, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                // This is the same dialog flow as Preview; only the helper called on confirmation
                // differs.
                UncertaintyRecordHelper.ExportUncertaintyRecord(vm.EvaluationRecord);
            }
        }

        /// <summary>
        /// 打印不确定度计算记录
        /// </summary>
        public void Print()
        {
            SelectedUncertaintyDataViewModel vm = new SelectedUncertaintyDataViewModel(this);
            bool? result = _uiVisualizer.ShowDialog("CalUI_SelectedUncertaintyDataView", vm, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                // This is the same flow again, ending in printing instead of export.
                UncertaintyRecordHelper.PrintUncertaintyRecord(vm.EvaluationRecord);
            }
        }

        /// <summary>
        /// 退出不确定度计算
        /// </summary>
        public void Exit()
        {
            RaiseCloseRequest(HaveSaved);
        }
        #endregion

        #region IAuthority 成员
        private IApp _App;
        public IApp App
        {
            get
            {
                // The as cast yields null when the application does not implement IApp. _App then
                // stays null, and the cast is tried again on the next read.
                if (_App == null)
                    _App = Application.Current as IApp;
                return _App;
            }
        }

        public void SetAuthoritys()
        {
        }

        #endregion
    }
}
