/*
 * Backs a dialog that lets the user choose which calibration item type's uncertainty evaluation
 * record is shown. The constructor takes the record dictionary, the item type list, the visibility
 * flag and the current selection from an UncertaintyPreviewViewModel by reference, then shows the
 * record for that selection. Running SelectedCalItemTypeChangedCommand after the selection changes
 * swaps EvaluationRecord to the matching record and resets its selected set point. OK closes the
 * dialog with true.
 */
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.UncertaintyCenter.ViewModels
{
    public class SelectedUncertaintyDataViewModel:ModuleViewModel
    {
        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => this.Title); }
        }

        private UncertaintyEvaluationRecord _EvaluationRecord;
        public UncertaintyEvaluationRecord EvaluationRecord
        {
            get { return _EvaluationRecord; }
            set
            {
                SetPropertyValue(ref _EvaluationRecord, value, () => this.EvaluationRecord);
            }
        }

        private ObservableCollection<DomainModel.UncertaintyCalibrationItemType> _CalItemTypeList;
        public ObservableCollection<DomainModel.UncertaintyCalibrationItemType> CalItemTypeList
        {
            get { return _CalItemTypeList; }
            set { SetPropertyValue(ref _CalItemTypeList, value, () => this.CalItemTypeList); }
        }

        /// <summary>
        /// Taken from the preview view model at construction and not changed anywhere in this
        /// class.
        /// </summary>
        private bool _IsShowCalItem;
        public bool IsShowCalItem
        {
            get { return _IsShowCalItem; }
            set { SetPropertyValue(ref _IsShowCalItem, value, () => this.IsShowCalItem); }
        }

        private DomainModel.UncertaintyCalibrationItemType _SelectedCalItemType;
        public DomainModel.UncertaintyCalibrationItemType SelectedCalItemType
        {
            get { return _SelectedCalItemType; }
            set { SetPropertyValue(ref _SelectedCalItemType, value, () => this.SelectedCalItemType); }
        }

        /// <summary>
        /// Maps each calibration item type to its evaluation record; both the constructor and
        /// SelectedCalItemTypeChanged look records up by SelectedCalItemType.
        /// </summary>
        private Dictionary<DomainModel.UncertaintyCalibrationItemType, UncertaintyEvaluationRecord> _UncertaintyEvaluationRecordDic;
        public Dictionary<DomainModel.UncertaintyCalibrationItemType, UncertaintyEvaluationRecord> UncertaintyEvaluationRecordDic
        {
            get { return _UncertaintyEvaluationRecordDic; }
            set { SetPropertyValue(ref _UncertaintyEvaluationRecordDic, value, () => this.UncertaintyEvaluationRecordDic); }
        }

        /// <summary>
        /// Filled by MEF composition through the Import attribute; it holds null until the instance
        /// is composed.
        /// </summary>
        [System.ComponentModel.Composition.Import]
        private IUIVisualizer _uiVisualizer = null;

        public IDelegateCommand SelectedCalItemTypeChangedCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }

        public SelectedUncertaintyDataViewModel(UncertaintyPreviewViewModel modelData)
        {
            this.UncertaintyEvaluationRecordDic = modelData.UncertaintyEvaluationRecordDic;
            this.CalItemTypeList = modelData.CalItemTypeList;
            this.IsShowCalItem = modelData.IsShowCalItem;
            this.SelectedCalItemType = modelData.SelectedCalItemType;
            // Indexes the dictionary without a check, so SelectedCalItemType must be a non-null
            // key. A missing key throws KeyNotFoundException and a null key throws
            // ArgumentNullException, either of which ends the constructor.
            this.EvaluationRecord = this.UncertaintyEvaluationRecordDic[SelectedCalItemType];
            SelectedCalItemTypeChangedCommand = new DelegateCommand(SelectedCalItemTypeChanged);
            OKCommand = new DelegateCommand(OK);
            // The localized string for this resource key, read once at construction.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_DATA_SELECT");
        }
        /// <summary>
        /// Must run after SelectedCalItemType changes, because that property's setter alone does
        /// not swap EvaluationRecord.
        /// </summary>
        public void SelectedCalItemTypeChanged()
        {
            var item = SelectedCalItemType;
            // With no dictionary or an unknown type nothing changes, and the previously shown
            // record stays in place.
            if (UncertaintyEvaluationRecordDic != null && UncertaintyEvaluationRecordDic.Keys.Contains(SelectedCalItemType))
            {
                EvaluationRecord = UncertaintyEvaluationRecordDic[SelectedCalItemType];
                // Each switch resets the selection to the first set point data, or to null when
                // SetPointDatas is empty; EvaluationData must be non-null.
                EvaluationRecord.EvaluationData.SelectedSetPointData = EvaluationRecord.EvaluationData.SetPointDatas.FirstOrDefault();
            }
        }
        private void OK()
        {
            // Closes with true; this view model offers no cancel command of its own.
            this.RaiseCloseRequest(true);
        }

    }
}
