/*
 * Edits the accuracy values offered for the pressure switch, mirroring the digital-gauge editor
 * against GlobalParam.Instance.PressureSwitch. On construction it loads the full list, copies any
 * stored custom entries, and selects the first value or NaN. Adding inserts a positive, not yet
 * listed value into both lists, re-sorts the full list and selects the new value. Removing refuses
 * system values and otherwise deletes from both lists. Only the custom list reaches GlobalParam,
 * and only through Save.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.DataCenter.ISOSetDegradeList.ViewModels
{
    [ExportViewModel("Cal2UI_PressureDataProgram_ISO17025_YLKDataProgramSetDegradeListView")]
    public class YLKSetDegradeListViewModel : ModuleViewModel
    {
        #region Ctors
        public YLKSetDegradeListViewModel()
        {
            this.SwitchNewAccuracyCommand = new DelegateCommand(SwitchNewAccuracy);
            // The remove and add commands take predicates: remove stays off while the selection is
            // NaN, and add stays off while the new value is null.
            this.SwitchRemoveAccuracyCommand = new DelegateCommand(SwitchRemoveAccuracy, () => CanDeleteSwitchAccuracy);
            this.SwitchAddAccuracyCommand = new DelegateCommand(SwitchAddAccuracy, () => CanAddSwitchAccuracy);

            this.OKCommand = new DelegateCommand(Save);
            this.CancelCommand = new DelegateCommand(Cancel);
            // The new-value input area is hidden until SwitchNewAccuracy toggles it.
            this.IsNewSwitchAccuracyVisible = Visibility.Collapsed;

            #region 初始化查寻的精度值，精度预点值
            this.SwitchAccuracyList = GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList;
            var storedCustomList = GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList;
            // When a stored list exists, it is copied into a fresh ObservableCollection; otherwise
            // the empty field initializer remains.
            if (storedCustomList != null)
                SwitchCustomAccuracyList = new ObservableCollection<double>(storedCustomList);
            // An empty or null full list leaves the selection at NaN, so removal starts disabled.
            SwitchSelectedAccuracy = SwitchAccuracyList != null && SwitchAccuracyList.Count > 0
                                          ? SwitchAccuracyList[0]
                                          : double.NaN;
            #endregion

        }
        #endregion

        #region Data
        private ObservableCollection<double> _SwitchAccuracyList;
        private double _SwitchSelectedAccuracy;
        private Double? _SwitchNewAccuracyValue;
        /// <summary>
        /// Non-null from the start, so Remove and Add work before any custom entries exist.
        /// </summary>
        private ObservableCollection<double> _SwitchCustomAccuracyList=new ObservableCollection<double>();
        private Visibility _IsNewSwitchAccuracyVisible;

        /// <summary>
        /// 精度值集合
        /// </summary>
        public ObservableCollection<double> SwitchAccuracyList
        {
            get { return this._SwitchAccuracyList; }
            set { this.SetPropertyValue(ref this._SwitchAccuracyList, value, () => this.SwitchAccuracyList); }
        }

        /// <summary>
        /// 自定义精度值集合
        /// </summary>
        public ObservableCollection<double> SwitchCustomAccuracyList
        {
            get
            {
                return _SwitchCustomAccuracyList;
            }
            set
            {
                SetPropertyValue(ref _SwitchCustomAccuracyList, value, () => SwitchCustomAccuracyList);
            }
        }
        /// <summary>
        /// 选择精度值
        /// </summary>
        public double SwitchSelectedAccuracy
        {
            get { return this._SwitchSelectedAccuracy; }
            set { this.SetPropertyValue(ref this._SwitchSelectedAccuracy, value, () => this.SwitchSelectedAccuracy); }
        }

        /// <summary>
        /// 新增精度值
        /// </summary>
        public Double? SwitchNewAccuracyValue
        {
            get { return this._SwitchNewAccuracyValue; }
            set { this.SetPropertyValue(ref this._SwitchNewAccuracyValue, value, () => this.SwitchNewAccuracyValue); }
        }

        public Visibility IsNewSwitchAccuracyVisible
        {
            get { return this._IsNewSwitchAccuracyVisible; }
            set { this.SetPropertyValue(ref this._IsNewSwitchAccuracyVisible, value, () => this.IsNewSwitchAccuracyVisible); }
        }

        private Boolean CanDeleteSwitchAccuracy
        {
            // NaN is the sole "no selection" marker checked here.
            get { return !Double.IsNaN(SwitchSelectedAccuracy); }
        }
        private Boolean CanAddSwitchAccuracy
        {
            get { return SwitchNewAccuracyValue != null; }
        }

        #endregion

        #region Commands
        /// <summary>
        /// 显示新增精度值
        /// </summary>
        public IDelegateCommand SwitchNewAccuracyCommand { get; private set; }
        /// <summary>
        /// 删除精度值
        /// </summary>
        public IDelegateCommand SwitchRemoveAccuracyCommand { get; private set; }
        /// <summary>
        /// 新增精度值
        /// </summary>
        public IDelegateCommand SwitchAddAccuracyCommand { get; private set; }

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        #endregion

        #region Methods
        public void SwitchNewAccuracy()
        {
            // A single command shows the panel when hidden and hides it when shown.
            if (IsNewSwitchAccuracyVisible == Visibility.Visible)
                IsNewSwitchAccuracyVisible = Visibility.Collapsed;
            else
                IsNewSwitchAccuracyVisible = Visibility.Visible;
        }

        public void SwitchRemoveAccuracy()
        {
            // System values are fixed; the user gets a localized warning and both lists stay
            // unchanged.
            if (GlobalParam.Instance.PressureSwitch.Accuracy.SystemAccuracyList.Contains(SwitchSelectedAccuracy))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
                return;
            }
            else
            {
                // Both lists lose the first matching entry; a value missing from either list
                // leaves that list unchanged.
                SwitchCustomAccuracyList.Remove(SwitchSelectedAccuracy);
                SwitchAccuracyList.Remove(SwitchSelectedAccuracy);
                // The selection then moves to the list head, or to NaN when nothing is left.
                SwitchSelectedAccuracy = SwitchAccuracyList.Count < 1 ? Double.NaN : SwitchAccuracyList[0];
            }
        }

        public void SwitchAddAccuracy()
        {
            // The duplicate test comes first, so an existing value is reported as existing even if
            // it is non-positive. For example, 0 or -1 not in the list gets the positivity
            // warning.
            if (SwitchAccuracyList.Contains(SwitchNewAccuracyValue.Value))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
            }
            else if (SwitchNewAccuracyValue <= 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
            }
            else
            {
                // Handles the property having been set to null after construction.
                if (SwitchCustomAccuracyList == null)
                    SwitchCustomAccuracyList = new ObservableCollection<double>();
                SwitchCustomAccuracyList.Add(SwitchNewAccuracyValue.Value);
                SwitchAccuracyList.Add(SwitchNewAccuracyValue.Value);

                // The list is re-sorted as a copy and assigned as a new collection, which raises
                // the property change; for example, {0.1, 0.5} plus 0.25 gives {0.1, 0.25, 0.5}.
                List<Double> accuracyList = SwitchAccuracyList.ToList();
                accuracyList.Sort();
                SwitchAccuracyList = new ObservableCollection<Double>(accuracyList);
                // Selects the value just added and collapses the input area.
                SwitchSelectedAccuracy = SwitchNewAccuracyValue.Value;
                IsNewSwitchAccuracyVisible = Visibility.Collapsed;
            }
        }

        public virtual void Save()
        {
            // Writes back just the custom entries; additions to the full list are not assigned to
            // GlobalParam here.
            Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList = SwitchCustomAccuracyList;
            RaiseCloseRequest(true);
        }

        public virtual void Cancel()
        {
            // Closes with false; the local custom-list edits are discarded.
            RaiseCloseRequest(false);
        }
        #endregion
    }
}
