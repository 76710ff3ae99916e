/*
 * Keeps accuracy grade lists for several instruments in the calibration settings view model,
 * alongside certificate wording, set-point counts, estimated accuracy lists and flowmeter medium
 * densities. Where an instrument has both a combined grade list and a custom list, the add path
 * checks the pending value for duplicates and sign, appends it to both lists, replaces the
 * combined list with a sorted copy, selects the new grade and collapses the entry control. The
 * remove path refuses grades found in the SystemAccuracyList of the matching GlobalParam setting;
 * otherwise it drops the selection from both lists and selects the first remaining grade, or NaN.
 * Every property setter goes through SetPropertyValue with the backing field by ref and the
 * notified property name. The Can... properties give enable conditions from the pending values or
 * the selection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using Cal2.Dongles.Client.Interfaces;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.Settings.ViewModels {
    public partial class CalibrationSettingViewModel : ModuleViewModel {
        #region 压力调节充压泵


        /// <summary>
        /// Deletes the selected locomotive pressure gauge grade unless it is a system grade. The
        /// protected values are read from the shared GlobalParam singleton, not from this view
        /// model's own lists.
        /// </summary>
        public void LocomotivePressureGaugeRemoveAccuracy() {
            // A system grade only triggers a localized warning, and the method returns with both
            // lists and the selection unchanged.
            if (GlobalParam.Instance.LocomotivePressureGauge.Accuracy.SystemAccuracyList.Contains(LocomotivePressureGaugeSelectedAccuracy)) {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
                return;
            }
            // The selected grade leaves the custom list first and then the combined list. Remove
            // drops only the first equal entry and does nothing if the value is absent. The custom
            // list must be non-null here; only the add method creates it on demand.
            this.LocomotivePressureGaugeCustomAccuracyList.Remove(this.LocomotivePressureGaugeSelectedAccuracy);
            this.LocomotivePressureGaugeAccuracyList.Remove(this.LocomotivePressureGaugeSelectedAccuracy);
            // The first remaining grade becomes the selection. For example, removing 0.25 from
            // 0.1, 0.25, 0.5 leaves 0.1 selected. An emptied list yields NaN, so the removed value
            // does not stay selected.
            LocomotivePressureGaugeSelectedAccuracy = LocomotivePressureGaugeAccuracyList.Count < 1 ? double.NaN : LocomotivePressureGaugeAccuracyList[0];
        }
        /// <summary>
        /// Adds the pending grade after two checks. The duplicate test runs before the positivity
        /// test, so a value already listed is reported as existing even when it is not positive.
        /// </summary>
        public void LocomotivePressureGaugeAddAccuracy() {
            // Casting the nullable pending value to double throws InvalidOperationException when
            // it holds no value, so a value must be present before this method runs.
            if (this.LocomotivePressureGaugeAccuracyList.Contains((double)this.LocomotivePressureGaugeNewAccuracyValue)) {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
                return;
            }
            // Zero and negative grades are refused with a localized warning, and nothing is
            // changed.
            if ((double)LocomotivePressureGaugeNewAccuracyValue <= 0.0) {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                return;
            }
            // The custom list is created on first use so that the append below always has a
            // collection.
            if (LocomotivePressureGaugeCustomAccuracyList == null)
                LocomotivePressureGaugeCustomAccuracyList = new ObservableCollection<double>();
            // The new grade goes into both lists. The custom list records user-added grades; the
            // combined list is the one the selection is reset from after a removal.
            LocomotivePressureGaugeCustomAccuracyList.Add((double)LocomotivePressureGaugeNewAccuracyValue);
            LocomotivePressureGaugeAccuracyList.Add((double)LocomotivePressureGaugeNewAccuracyValue);
            // The combined list is copied, sorted ascending and replaced with a new collection.
            // For example, 0.1, 0.5 plus 0.25 becomes 0.1, 0.25, 0.5. Assigning a new instance
            // notifies the whole list through the setter, while the custom list keeps insertion
            // order.
            List<double> NewList = LocomotivePressureGaugeAccuracyList.ToList();
            NewList.Sort();
            LocomotivePressureGaugeAccuracyList = new ObservableCollection<double>(NewList);
            // The selection is set after the sorted list is in place, so the selected value is an
            // item of the current list.
            LocomotivePressureGaugeSelectedAccuracy = (double)LocomotivePressureGaugeNewAccuracyValue;
            // Collapsing the entry control ends the add step; a later toggle shows it again.
            IsNewLocomotivePressureGaugeAccuracyVisible = Visibility.Collapsed;
        }
        #endregion		
        #region 流量变换器

        /// <summary>
        /// 新建准确度等级命令
        /// </summary>
        public IDelegateCommand IPConvertersNewAccuracyCommand { get; private set; }

        /// <summary>
        /// 删除准确度等级命令
        /// </summary>
        public IDelegateCommand IPConvertersRemoveAccuracyCommand { get; private set; }

        /// <summary>
        /// 添加准确度等级命令
        /// </summary>
        public IDelegateCommand IPConvertersAddAccuracyCommand { get; private set; }

        /// <summary>
        /// Certificate wording for the converters, stored and notified under this property's own
        /// name.
        /// </summary>
        public string IPConvertersWordsOfCertificate {
            get { return _IPConvertersWordsOfCertificate; }
            set { SetPropertyValue(ref _IPConvertersWordsOfCertificate, value, "IPConvertersWordsOfCertificate"); }
        }

        /// <summary>
        /// Set-point count for the converters. The setter stores and notifies without any range
        /// check, so zero or negative counts are accepted here.
        /// </summary>
        public int IPConvertersSetPointNumber {
            get { return _IPConvertersSetPointNumber; }
            set { SetPropertyValue(ref _IPConvertersSetPointNumber, value, "IPConvertersSetPointNumber"); }
        }

        /// <summary>
        /// Estimated accuracies are kept in a plain List, so adding or removing items in place
        /// raises no collection-change events. Only assigning a new list through the setter is
        /// notified.
        /// </summary>
        public List<Double> IPConvertersEstimatedAccuracyList {
            get { return _IPConvertersEstimatedAccuracyList; }
            set { SetPropertyValue(ref _IPConvertersEstimatedAccuracyList, value, "IPConvertersEstimatedAccuracyList"); }
        }

        /// <summary>
        /// Chosen estimated accuracy. The setter only stores and notifies; it has no link to the
        /// grade lists below.
        /// </summary>
        public Double IPConvertersSelectedEstimatedAccuracy {
            get { return _IPConvertersSelectedEstimatedAccuracy; }
            set {
                SetPropertyValue(ref _IPConvertersSelectedEstimatedAccuracy, value, "IPConvertersSelectedEstimatedAccuracy");
            }
        }

        /// <summary>
        /// 准确度等级的列表
        /// </summary>
        public ObservableCollection<Double> IPConvertersAccuracyList {
            // The add method replaces this collection with a sorted copy. Any code holding the
            // previous instance stops seeing later changes.
            get { return _IPConvertersAccuracyList; }
            set { SetPropertyValue(ref _IPConvertersAccuracyList, value, "IPConvertersAccuracyList"); }
        }

        /// <summary>
        /// 自定义准确度等级的列表
        /// </summary>
        public ObservableCollection<Double> IPConvertersCustomAccuracyList {
            // Holds only grades added through the add method, in insertion order. It may be null,
            // which the add method checks for before appending.
            get { return _IPConvertersCustomAccuracyList; }
            set { SetPropertyValue(ref _IPConvertersCustomAccuracyList, value, "IPConvertersCustomAccuracyList"); }
        }

        /// <summary>
        /// 选中的准确度等级
        /// </summary>
        public Double IPConvertersSelectedAccuracy {
            // Because this is a non-nullable double, an empty grade list is represented by NaN
            // after a removal rather than by null.
            get { return _IPConvertersSelectedAccuracy; }
            set { SetPropertyValue(ref _IPConvertersSelectedAccuracy, value, "IPConvertersSelectedAccuracy"); }
        }

        /// <summary>
        /// 新添加的准确度等级
        /// </summary>
        public Double? IPConvertersNewAccuracyValue {
            // Nullable so that "no value entered" can be represented. The add method unwraps it
            // with a cast and needs it to hold a value.
            get { return _IPConvertersNewAccuracyValue; }
            set { SetPropertyValue(ref _IPConvertersNewAccuracyValue, value, "IPConvertersNewAccuracyValue"); }
        }

        /// <summary>
        /// 获取或设置是否显示新添加的准确度等级的控件
        /// </summary>
        public Visibility IsNewIPConvertersAccuracyVisible {
            // Visibility of the entry control for a new grade. The new-accuracy method toggles it,
            // and a successful add collapses it.
            get { return _IsNewIPConvertersAccuracyVisible; }
            set { SetPropertyValue(ref _IsNewIPConvertersAccuracyVisible, value, "IsNewIPConvertersAccuracyVisible"); }
        }

        /// <summary>
        /// 是否可以删除准确度等级
        /// </summary>
        private bool CanDeleteIPConvertersAccuracy {
            // Returns true for any selection, so this condition never blocks deletion. The
            // protection of system grades happens inside the remove method instead.
            get {
                Double? AccuracyObj = IPConvertersSelectedAccuracy;
                return true;
            }
        }

        /// <summary>
        /// 是否可以添加准确度等级
        /// </summary>
        private bool CanAddIPConvertersAccuracy {
            // Adding is allowed only while a pending value exists, which is exactly what the cast
            // in the add method needs.
            get { return IPConvertersNewAccuracyValue != null; }
        }

        /// <summary>
        /// 准确度等级的新建命令执行的方法
        /// </summary>
        public void IPConvertersNewAccuracy() {
            // Flips the entry control: Visible becomes Collapsed, and any other state, including
            // Hidden, becomes Visible.
            if (IsNewIPConvertersAccuracyVisible == Visibility.Visible)
                IsNewIPConvertersAccuracyVisible = Visibility.Collapsed;
            else
                IsNewIPConvertersAccuracyVisible = Visibility.Visible;
        }

        /// <summary>
        /// 准确度等级的删除命令执行的方法
        /// </summary>
        public void IPConvertersRemoveAccuracy() {
            // System grades for the converters come from the IPConverters setting of the shared
            // GlobalParam instance. Only values in its SystemAccuracyList are protected from
            // deletion.
            AccuracyGradesSetting accSetting = GlobalParam.Instance.IPConverters.Accuracy;
            if (accSetting.SystemAccuracyList.Contains((double)IPConvertersSelectedAccuracy)) {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
                return;
            }
            // Both lists lose the selected value. If it is absent from the custom list, that
            // Remove changes nothing; a null custom list would throw here.
            IPConvertersCustomAccuracyList.Remove((double)IPConvertersSelectedAccuracy);
            IPConvertersAccuracyList.Remove((double)IPConvertersSelectedAccuracy);
            // Selects the first remaining grade, or NaN when none remain. For example, removing
            // the last grade of a one-item list leaves NaN selected.
            IPConvertersSelectedAccuracy = IPConvertersAccuracyList.Count < 1 ? double.NaN : IPConvertersAccuracyList[0];
        }

        /// <summary>
        /// 添加命令执行的方法
        /// </summary>
        public void IPConvertersAddAccuracy() {
            // The duplicate check comes first, so a repeated value produces the "exists" warning
            // before its sign is looked at. The cast needs the non-null value that
            // CanAddIPConvertersAccuracy tests for.
            if (this.IPConvertersAccuracyList.Contains((double)IPConvertersNewAccuracyValue)) {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
                return;
            }

            // A value of zero or below gets the positivity warning, and both lists stay as they
            // were.
            if ((double)IPConvertersNewAccuracyValue <= 0) {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                return;
            }

            // Creates the custom list on the first add so the append below has a target.
            if (IPConvertersCustomAccuracyList == null)
                IPConvertersCustomAccuracyList = new ObservableCollection<double>();
            IPConvertersCustomAccuracyList.Add((double)IPConvertersNewAccuracyValue);
            IPConvertersAccuracyList.Add((double)IPConvertersNewAccuracyValue);

            // Sorting a copy and assigning a new ObservableCollection keeps grades ascending. For
            // example, 0.2, 1.0 plus 0.5 gives 0.2, 0.5, 1.0, and the setter notifies the whole
            // new list.
            List<Double> NewList = IPConvertersAccuracyList.ToList();
            NewList.Sort();
            IPConvertersAccuracyList = new ObservableCollection<double>(NewList);
            // The new grade is selected after the replacement, so it is an item of the sorted
            // list.
            IPConvertersSelectedAccuracy = (double)IPConvertersNewAccuracyValue;

            // Collapses the entry control so that the next new-accuracy toggle shows it again.
            IsNewIPConvertersAccuracyVisible = Visibility.Collapsed;
        }
        #endregion

        #region 气体调节器

        /// <summary>
        /// 新建准确度等级命令
        /// </summary>
        public IDelegateCommand RegulatorNewAccuracyCommand { get; private set; }

        /// <summary>
        /// 删除准确度等级命令
        /// </summary>
        public IDelegateCommand RegulatorRemoveAccuracyCommand { get; private set; }

        /// <summary>
        /// 添加准确度等级命令
        /// </summary>
        public IDelegateCommand RegulatorAddAccuracyCommand { get; private set; }

        /// <summary>
        /// Certificate wording for the pressure regulator, notified under its own property name.
        /// </summary>
        public string RegulatorWordsOfCertificate {
            get { return _RegulatorWordsOfCertificate; }
            set { SetPropertyValue(ref _RegulatorWordsOfCertificate, value, "RegulatorWordsOfCertificate"); }
        }

        /// <summary>
        /// Regulator set-point count, stored and notified without range checks.
        /// </summary>
        public int RegulatorSetPointNumber {
            get { return _RegulatorSetPointNumber; }
            set { SetPropertyValue(ref _RegulatorSetPointNumber, value, "RegulatorSetPointNumber"); }
        }

        /// <summary>
        /// Plain List, so only a whole new assignment raises a change notification; in-place edits
        /// do not.
        /// </summary>
        public List<Double> RegulatorEstimatedAccuracyList {
            get { return _RegulatorEstimatedAccuracyList; }
            set { SetPropertyValue(ref _RegulatorEstimatedAccuracyList, value, "RegulatorEstimatedAccuracyList"); }
        }

        /// <summary>
        /// Chosen estimated accuracy for the regulator. It is independent of the grade selection
        /// below.
        /// </summary>
        public Double RegulatorSelectedEstimatedAccuracy {
            get { return _RegulatorSelectedEstimatedAccuracy; }
            set {
                SetPropertyValue(ref _RegulatorSelectedEstimatedAccuracy, value, "RegulatorSelectedEstimatedAccuracy");
            }
        }

        /// <summary>
        /// 准确度等级的列表
        /// </summary>
        public ObservableCollection<Double> RegulatorAccuracyList {
            // Replaced by a sorted copy on every successful add, so references to an older
            // instance go stale.
            get { return _RegulatorAccuracyList; }
            set { SetPropertyValue(ref _RegulatorAccuracyList, value, "RegulatorAccuracyList"); }
        }

        /// <summary>
        /// 自定义准确度等级的列表
        /// </summary>
        public ObservableCollection<Double> RegulatorCustomAccuracyList {
            // User-added regulator grades in insertion order. The add method creates this list if
            // it is null.
            get { return _RegulatorCustomAccuracyList; }
            set { SetPropertyValue(ref _RegulatorCustomAccuracyList, value, "RegulatorCustomAccuracyList"); }
        }

        /// <summary>
        /// 选中的准确度等级
        /// </summary>
        public Double RegulatorSelectedAccuracy {
            // Set to NaN when a removal empties the combined list.
            get { return _RegulatorSelectedAccuracy; }
            set { SetPropertyValue(ref _RegulatorSelectedAccuracy, value, "RegulatorSelectedAccuracy"); }
        }

        /// <summary>
        /// 新添加的准确度等级
        /// </summary>
        public Double? RegulatorNewAccuracyValue {
            // Pending regulator grade. Null means nothing is entered, and the add method cannot
            // unwrap it in that case.
            get { return _RegulatorNewAccuracyValue; }
            set { SetPropertyValue(ref _RegulatorNewAccuracyValue, value, "RegulatorNewAccuracyValue"); }
        }

        /// <summary>
        /// 获取或设置是否显示新添加的准确度等级的控件
        /// </summary>
        public Visibility IsNewRegulatorAccuracyVisible {
            // Entry control visibility, toggled by RegulatorNewAccuracy and collapsed after a
            // successful add.
            get { return _IsNewRegulatorAccuracyVisible; }
            set { SetPropertyValue(ref _IsNewRegulatorAccuracyVisible, value, "IsNewRegulatorAccuracyVisible"); }
        }

        /// <summary>
        /// 是否可以删除准确度等级
        /// </summary>
        private bool CanDeleteRegulatorAccuracy {
            // Yields true whatever the selected value is; the regulator remove method does its own
            // system-grade check.
            get {
                Double? AccuracyObj = RegulatorSelectedAccuracy;
                return true;
            }
        }

        /// <summary>
        /// 是否可以添加准确度等级
        /// </summary>
        private bool CanAddRegulatorAccuracy {
            // Gives false while no pending value is entered, keeping the cast in
            // RegulatorAddAccuracy from meeting null.
            get {
                return RegulatorNewAccuracyValue != null;
            }
        }

        /// <summary>
        /// 准确度等级的新建命令执行的方法
        /// </summary>
        public void RegulatorNewAccuracy() {
            // Visible switches to Collapsed; Collapsed or Hidden switches to Visible.
            if (IsNewRegulatorAccuracyVisible == Visibility.Visible)
                IsNewRegulatorAccuracyVisible = Visibility.Collapsed;
            else
                IsNewRegulatorAccuracyVisible = Visibility.Visible;
        }

        /// <summary>
        /// 准确度等级的删除命令执行的方法
        /// </summary>
        public void RegulatorRemoveAccuracy() {
            // Protected grades come from the PressureRegulator setting of GlobalParam, not from
            // the lists shown in this view model.
            AccuracyGradesSetting accSetting = GlobalParam.Instance.PressureRegulator.Accuracy;
            // A match shows the localized warning and leaves everything unchanged.
            if (accSetting.SystemAccuracyList.Contains((double)RegulatorSelectedAccuracy)) {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
                return;
            }

            // Removes the selected grade from both lists. Only the first equal entry goes, and the
            // custom list is expected to be non-null.
            RegulatorCustomAccuracyList.Remove((double)RegulatorSelectedAccuracy);
            RegulatorAccuracyList.Remove((double)RegulatorSelectedAccuracy);
            // The first remaining grade is selected, or NaN if the list is now empty.
            RegulatorSelectedAccuracy = RegulatorAccuracyList.Count < 1 ? double.NaN : RegulatorAccuracyList[0];
        }

        /// <summary>
        /// 添加命令执行的方法
        /// </summary>
        public void RegulatorAddAccuracy() {
            // A duplicate pending value is refused before the sign test. The cast requires a
            // non-null value.
            if (this.RegulatorAccuracyList.Contains((double)RegulatorNewAccuracyValue)) {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
                return;
            }

            // Values of zero or below are refused, so only positive grades reach the lists.
            if ((double)RegulatorNewAccuracyValue <= 0) {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                return;
            }

            // The custom list is created on demand before the first append.
            if (RegulatorCustomAccuracyList == null)
                RegulatorCustomAccuracyList = new ObservableCollection<double>();
            RegulatorCustomAccuracyList.Add((double)RegulatorNewAccuracyValue);
            RegulatorAccuracyList.Add((double)RegulatorNewAccuracyValue);

            // The combined list is rebuilt in ascending order. For example, 1.0, 2.5 plus 1.6
            // yields 1.0, 1.6, 2.5.
            List<Double> NewList = RegulatorAccuracyList.ToList();
            NewList.Sort();
            RegulatorAccuracyList = new ObservableCollection<double>(NewList);
            // The new grade is selected only after the sorted collection is assigned, so the
            // selection is an item of it.
            RegulatorSelectedAccuracy = (double)RegulatorNewAccuracyValue;

            // The entry control closes after a successful add.
            IsNewRegulatorAccuracyVisible = Visibility.Collapsed;
        }
        #endregion

        #region 气体调节器-流量计标准表
        /// <summary>
        /// 新建准确度等级命令
        /// </summary>
        public IDelegateCommand RegulatorWithFlowmeterNewAccuracyCommand { get; private set; }

        /// <summary>
        /// 删除准确度等级命令
        /// </summary>
        public IDelegateCommand RegulatorWithFlowmeterRemoveAccuracyCommand { get; private set; }

        /// <summary>
        /// 添加准确度等级命令
        /// </summary>
        public IDelegateCommand RegulatorWithFlowmeterAddAccuracyCommand { get; private set; }

        /// <summary>
        /// 新建准确度等级命令
        /// </summary>
        public IDelegateCommand FlowmeterNewAccuracyCommand { get; private set; }

        /// <summary>
        /// 删除准确度等级命令
        /// </summary>
        public IDelegateCommand FlowmeterRemoveAccuracyCommand { get; private set; }

        /// <summary>
        /// 添加准确度等级命令
        /// </summary>
        public IDelegateCommand FlowmeterAddAccuracyCommand { get; private set; }
        /// <summary>
        /// 新建介质密度
        /// </summary>
        public IDelegateCommand FlowmeterNewDensityCommand { get; private set; }

        /// <summary>
        /// 删除介质密度
        /// </summary>
        public IDelegateCommand FlowmeterRemoveDensityCommand { get; private set; }

        /// <summary>
        /// 添加介质密度 
        /// </summary>
        public IDelegateCommand FlowmeterAddDensityCommand { get; private set; }
        #endregion
        /// <summary>
        /// Certificate wording for the regulator with flowmeter reference, backed by its own field.
        /// </summary>
        public string RegulatorWithFlowmeterWordsOfCertificate {
            get { return _RegulatorWithFlowmeterWordsOfCertificate; }
            // The change notification names RegulatorWithFlowmeterWordsOfCertificate, so bindings to this
            // property are told of a change under that name.
            set { SetPropertyValue(ref _RegulatorWithFlowmeterWordsOfCertificate, value, "RegulatorWithFlowmeterWordsOfCertificate"); }
        }

        /// <summary>
        /// Set-point count for the regulator with flowmeter reference, kept apart from
        /// FlowmeterSetPointNumber.
        /// </summary>
        public int RegulatorWithFlowmeterSetPointNumber {
            get { return _RegulatorWithFlowmeterSetPointNumber; }
            // The change notification here names RegulatorWithFlowmeterSetPointNumber, the name of
            // this property.
            set { SetPropertyValue(ref _RegulatorWithFlowmeterSetPointNumber, value, "RegulatorWithFlowmeterSetPointNumber"); }
        }

        /// <summary>
        /// Flowmeter set-point count, stored and notified separately from the regulator counts.
        /// </summary>
        public int FlowmeterSetPointNumber {
            get { return _FlowmeterSetPointNumber; }
            set { SetPropertyValue(ref _FlowmeterSetPointNumber, value, "FlowmeterSetPointNumber"); }
        }

        /// <summary>
        /// A plain List: replacing it notifies, but editing it in place does not.
        /// </summary>
        public List<Double> RegulatorWithFlowmeterEstimatedAccuracyList {
            get { return _RegulatorWithFlowmeterEstimatedAccuracyList; }
            // The notification name raised here is RegulatorWithFlowmeterEstimatedAccuracyList.
            set { SetPropertyValue(ref _RegulatorWithFlowmeterEstimatedAccuracyList, value, "RegulatorWithFlowmeterEstimatedAccuracyList"); }
        }

        /// <summary>
        /// Chosen estimated accuracy for the regulator with flowmeter; nothing here ties it to the
        /// grade selection.
        /// </summary>
        public Double RegulatorWithFlowmeterSelectedEstimatedAccuracy {
            get { return _RegulatorWithFlowmeterSelectedEstimatedAccuracy; }
            set {
                // The notification name raised here is RegulatorWithFlowmeterSelectedEstimatedAccuracy.
                SetPropertyValue(ref _RegulatorWithFlowmeterSelectedEstimatedAccuracy, value, "RegulatorWithFlowmeterSelectedEstimatedAccuracy");
            }
        }

        /// <summary>
        /// Flowmeter estimated accuracies. As with the other plain Lists, only assignment is
        /// notified.
        /// </summary>
        public List<Double> FlowmeterEstimatedAccuracyList {
            get { return _FlowmeterEstimatedAccuracyList; }
            set { SetPropertyValue(ref _FlowmeterEstimatedAccuracyList, value, "FlowmeterEstimatedAccuracyList"); }
        }

        /// <summary>
        /// Chosen flowmeter estimated accuracy, a plain stored value with change notification.
        /// </summary>
        public Double FlowmeterSelectedEstimatedAccuracy {
            get { return _FlowmeterSelectedEstimatedAccuracy; }
            set {
                SetPropertyValue(ref _FlowmeterSelectedEstimatedAccuracy, value, "FlowmeterSelectedEstimatedAccuracy");
            }
        }

        /// <summary>
        /// 准确度等级的列表
        /// </summary>
        public ObservableCollection<Double> RegulatorWithFlowmeterAccuracyList {
            // Grade list for the regulator with flowmeter. Its remove method resets the selection
            // from this list.
            get { return _RegulatorWithFlowmeterAccuracyList; }
            set { SetPropertyValue(ref _RegulatorWithFlowmeterAccuracyList, value, "RegulatorWithFlowmeterAccuracyList"); }
        }

        /// <summary>
        /// 自定义准确度等级的列表
        /// </summary>
        public ObservableCollection<Double> RegulatorWithFlowmeterCustomAccuracyList {
            // Custom grades for the regulator with flowmeter. Its remove method expects this list
            // to be non-null.
            get { return _RegulatorWithFlowmeterCustomAccuracyList; }
            set { SetPropertyValue(ref _RegulatorWithFlowmeterCustomAccuracyList, value, "RegulatorWithFlowmeterCustomAccuracyList"); }
        }

        /// <summary>
        /// 选中的准确度等级
        /// </summary>
        public Double RegulatorWithFlowmeterSelectedAccuracy {
            // Non-nullable selection, set to NaN when its grade list is emptied by a removal.
            get { return _RegulatorWithFlowmeterSelectedAccuracy; }
            set { SetPropertyValue(ref _RegulatorWithFlowmeterSelectedAccuracy, value, "RegulatorWithFlowmeterSelectedAccuracy"); }
        }

        /// <summary>
        /// 新添加的准确度等级
        /// </summary>
        public Double? RegulatorWithFlowmeterNewAccuracyValue {
            // Pending grade for the regulator with flowmeter. CanAddRegulatorWithFlowmeterAccuracy
            // is false while this is null.
            get { return _RegulatorWithFlowmeterNewAccuracyValue; }
            set { SetPropertyValue(ref _RegulatorWithFlowmeterNewAccuracyValue, value, "RegulatorWithFlowmeterNewAccuracyValue"); }
        }

        /// <summary>
        /// 准确度等级的列表
        /// </summary>
        public ObservableCollection<Double> FlowmeterAccuracyList {
            // Grade list for the flowmeter reference, separate from the regulator-with-flowmeter
            // lists above.
            get { return _FlowmeterAccuracyList; }
            set { SetPropertyValue(ref _FlowmeterAccuracyList, value, "FlowmeterAccuracyList"); }
        }

        /// <summary>
        /// 自定义准确度等级的列表
        /// </summary>
        public ObservableCollection<Double> FlowmeterCustomAccuracyList {
            // Custom flowmeter grades, held apart from the combined flowmeter list.
            get { return _FlowmeterCustomAccuracyList; }
            set { SetPropertyValue(ref _FlowmeterCustomAccuracyList, value, "FlowmeterCustomAccuracyList"); }
        }

        /// <summary>
        /// 选中的准确度等级
        /// </summary>
        public Double FlowmeterSelectedAccuracy {
            // Selected flowmeter grade. CanDeleteFlowmeterAccuracy reads it but does not depend on
            // it.
            get { return _FlowmeterSelectedAccuracy; }
            set { SetPropertyValue(ref _FlowmeterSelectedAccuracy, value, "FlowmeterSelectedAccuracy"); }
        }

        /// <summary>
        /// 新添加的准确度等级
        /// </summary>
        public Double? FlowmeterNewAccuracyValue {
            // Pending flowmeter grade. CanAddFlowmeterAccuracy is false while this is null.
            get { return _FlowmeterNewAccuracyValue; }
            set { SetPropertyValue(ref _FlowmeterNewAccuracyValue, value, "FlowmeterNewAccuracyValue"); }
        }
        /// 介质密度
        public ObservableCollection<FlowTransferMediumDensity> MediumDensityList {
            // Medium densities as FlowTransferMediumDensity items. As an ObservableCollection,
            // in-place adds and removals raise collection-change events.
            get { return _MediumDensityList; }
            set { SetPropertyValue(ref _MediumDensityList, value, "MediumDensityList"); }
        }
        /// <summary>
        /// Custom medium densities, kept as a separate collection from MediumDensityList.
        /// </summary>
        public ObservableCollection<FlowTransferMediumDensity> MediumDensityCustomList {
            get { return _MediumDensityCustomList; }
            set { SetPropertyValue(ref _MediumDensityCustomList, value, "MediumDensityCustomList"); }
        }
        /// <summary>
        /// Selected medium. Null disables density deletion through CanDeleteFlowmeterDensity.
        /// </summary>
        public FlowTransferMediumDensity SelectedMediumDensity {
            get { return _SelectedMediumDensity; }
            set { SetPropertyValue(ref _SelectedMediumDensity, value, "SelectedMediumDensity"); }
        }
        /// <summary>
        /// Name of the pending medium. It must be non-empty before CanAddFlowmeterDensity allows an
        /// add.
        /// </summary>
        public string FlowmeterNewDensityName {
            get { return _FlowmeterNewDensityName; }
            set { SetPropertyValue(ref _FlowmeterNewDensityName, value, "FlowmeterNewDensityName"); }
        }
        /// <summary>
        /// Molecular formula of the pending medium. The add condition does not check it, so it may
        /// be empty.
        /// </summary>
        public string FlowmeterNewDensityMolecularFormula {
            get { return _FlowmeterNewDensityMolecularFormula; }
            set { SetPropertyValue(ref _FlowmeterNewDensityMolecularFormula, value, "FlowmeterNewDensityMolecularFormula"); }
        }
        /// <summary>
        /// Pending density value. Null keeps CanAddFlowmeterDensity false.
        /// </summary>
        public double? FlowmeterNewDensityValue {
            get { return _FlowmeterNewDensityValue; }
            set { SetPropertyValue(ref _FlowmeterNewDensityValue, value, "FlowmeterNewDensityValue"); }
        }

        /// <summary>
        /// 获取或设置是否显示新添加的准确度等级的控件
        /// </summary>
        public Visibility IsNewRegulatorWithFlowmeterAccuracyVisible {
            // Entry control visibility for a new grade of the regulator with flowmeter, toggled by
            // RegulatorWithFlowmeterNewAccuracy.
            get { return _IsNewRegulatorWithFlowmeterAccuracyVisible; }
            set { SetPropertyValue(ref _IsNewRegulatorWithFlowmeterAccuracyVisible, value, "IsNewRegulatorWithFlowmeterAccuracyVisible"); }
        }

        /// <summary>
        /// Entry control visibility for a new flowmeter grade, separate from the
        /// regulator-with-flowmeter flag.
        /// </summary>
        public Visibility IsNewFlowmeterAccuracyVisible {
            get { return _IsNewFlowmeterAccuracyVisible; }
            set { SetPropertyValue(ref _IsNewFlowmeterAccuracyVisible, value, "IsNewFlowmeterAccuracyVisible"); }
        }

        /// <summary>
        /// 新添加的介质密度的控件
        /// </summary>
        public Visibility IsNewFlowmeterDensityVisible {
            // Visibility of the controls used to enter a new medium density.
            get { return _IsNewFlowmeterDensityVisible; }
            set { SetPropertyValue(ref _IsNewFlowmeterDensityVisible, value, "IsNewFlowmeterDensityVisible"); }
        }

        /// <summary>
        /// 是否可以删除准确度等级
        /// </summary>
        private bool CanDeleteRegulatorWithFlowmeterAccuracy {
            // True whatever the selection; system grades are guarded inside
            // RegulatorWithFlowmeterRemoveAccuracy instead.
            get {
                Double? AccuracyObj = RegulatorWithFlowmeterSelectedAccuracy;
                return true;
            }
        }

        /// <summary>
        /// 是否可以添加准确度等级
        /// </summary>
        private bool CanAddRegulatorWithFlowmeterAccuracy {
            // Allows an add only while a pending value exists.
            get {
                return RegulatorWithFlowmeterNewAccuracyValue != null;
            }
        }

        /// <summary>
        /// 是否可以删除准确度等级
        /// </summary>
        private bool CanDeleteFlowmeterAccuracy {
            // Returns true regardless of FlowmeterSelectedAccuracy.
            get {
                Double? AccuracyObj = FlowmeterSelectedAccuracy;
                return true;
            }
        }

        /// <summary>
        /// 是否可以添加准确度等级
        /// </summary>
        private bool CanAddFlowmeterAccuracy {
            // False while no flowmeter grade is entered.
            get {
                return FlowmeterNewAccuracyValue != null;
            }
        }

        /// <summary>
        /// 是否可以删除介质密度命令
        /// </summary>
        private bool CanDeleteFlowmeterDensity {
            // Unlike the accuracy delete conditions, this one depends on the selection: deletion
            // needs a selected medium.
            get { return SelectedMediumDensity != null; }
        }
        /// <summary>
        /// 是否可以添加页面介质密度命令
        /// </summary>
        private bool CanAddFlowmeterDensity {
            get {
                // Requires both a name and a density value. A name of only spaces passes, because
                // IsNullOrEmpty does not trim.
                return !string.IsNullOrEmpty(FlowmeterNewDensityName) && FlowmeterNewDensityValue != null;
            }
        }
        /// <summary>
        /// 准确度等级的新建命令执行的方法
        /// </summary>
        public void RegulatorWithFlowmeterNewAccuracy() {
            // Visible becomes Collapsed; any other state, including Hidden, becomes Visible.
            if (IsNewRegulatorWithFlowmeterAccuracyVisible == Visibility.Visible)
                IsNewRegulatorWithFlowmeterAccuracyVisible = Visibility.Collapsed;
            else
                IsNewRegulatorWithFlowmeterAccuracyVisible = Visibility.Visible;
        }

        /// <summary>
        /// 准确度等级的删除命令执行的方法
        /// </summary>
        public void RegulatorWithFlowmeterRemoveAccuracy() {
            // Protected grades come from the PressureRegulatorWithFlowmeter setting in the shared
            // GlobalParam instance.
            AccuracyGradesSetting accSetting = GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy;
            // A system grade gets the localized warning, and both lists and the selection stay
            // unchanged.
            if (accSetting.SystemAccuracyList.Contains((double)RegulatorWithFlowmeterSelectedAccuracy)) {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
                return;
            }

            // Removes the selection from the custom list, then from the combined list. Each Remove
            // drops only the first equal value, and the custom list must exist here.
            RegulatorWithFlowmeterCustomAccuracyList.Remove((double)RegulatorWithFlowmeterSelectedAccuracy);
            RegulatorWithFlowmeterAccuracyList.Remove((double)RegulatorWithFlowmeterSelectedAccuracy);
            // Resets the selection to the first remaining grade, or to NaN when none remain. For
            // example, deleting 0.5 from 0.5, 1.0 selects 1.0.
            RegulatorWithFlowmeterSelectedAccuracy = RegulatorWithFlowmeterAccuracyList.Count < 1 ? double.NaN : RegulatorWithFlowmeterAccuracyList[0];
        }
    }
}
