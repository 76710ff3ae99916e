/*
 * Edits the accuracy values offered for the digital pressure gauge, which are held in GlobalParam.
 * The constructor reads the full list and a copy of the custom entries, then selects the first
 * value, or NaN when there is none. The add and remove commands change both lists together. Values
 * found in the system list cannot be removed, and duplicate or non-positive values are refused
 * with a localized warning. Save writes only the custom list back to GlobalParam and closes with
 * true; Cancel closes with false and writes nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.DataCenter.ISOSetDegradeList.ViewModels
{
    [ExportViewModel("Cal2UI_PressureDataProgram_ISO17025_YLJDataProgramSetDegradeListView")]
    public class YLJSetDegradeListViewModel : ModuleViewModel
    {
        #region Ctors
        public YLJSetDegradeListViewModel()
        {
            this.DigitalNewAccuracyCommand = new DelegateCommand(DigitalNewAccuracy);
            // Remove is disabled while the selection is NaN, and add is disabled while no new
            // value is entered, so the handlers below rely on a selection or a value being
            // present.
            this.DigitalRemoveAccuracyCommand = new DelegateCommand(DigitalRemoveAccuracy, () => CanDeleteDigitalAccuracy);
            this.DigitalAddAccuracyCommand = new DelegateCommand(DigitalAddAccuracy, () => CanAddDigitalAccuracy);

            this.OKCommand = new DelegateCommand(Save);
            this.CancelCommand = new DelegateCommand(Cancel);
            // The input area for a new value starts hidden; DigitalNewAccuracy toggles it and a
            // successful add hides it again.
            this.IsNewDigitalAccuracyVisible = Visibility.Collapsed;

            #region 初始化查寻的精度值，精度预点值
            this.DigitalAccuracyList = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList;
            var storedCustomList = GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList;
            // Building a new ObservableCollection copies the stored items, so edits here stay
            // local until Save. When nothing is stored, the field keeps its empty initializer.
            if (storedCustomList != null)
                this.DigitalCustomAccuracyList = new ObservableCollection<double>(storedCustomList);
            // NaN marks "nothing selected" and is what turns the remove command off.
            DigitalSelectedAccuracy = DigitalAccuracyList != null && DigitalAccuracyList.Count > 0
                                          ? DigitalAccuracyList[0]
                                          : double.NaN;
            #endregion
        }
        #endregion

        #region Data
        private ObservableCollection<double> _DigitalAccuracyList;
        private double _DigitalSelectedAccuracy;
        private Double? _DigitalNewAccuracyValue;
        /// <summary>
        /// Starts empty so add and remove have a collection even when GlobalParam holds no custom
        /// list.
        /// </summary>
        private ObservableCollection<double> _DigitalCustomAccuracyList = new ObservableCollection<double>();
        private Visibility _IsNewDigitalAccuracyVisible;

        /// <summary>
        /// 精度值集合
        /// </summary>
        public ObservableCollection<double> DigitalAccuracyList
        {
            get { return this._DigitalAccuracyList; }
            set { this.SetPropertyValue(ref this._DigitalAccuracyList, value, () => this.DigitalAccuracyList); }
        }

        /// <summary>
        /// 自定义精度值集合
        /// </summary>
        public ObservableCollection<double> DigitalCustomAccuracyList
        {
            get
            {
                return _DigitalCustomAccuracyList;
            }
            set
            {
                SetPropertyValue(ref _DigitalCustomAccuracyList, value, () => DigitalCustomAccuracyList);
            }
        }
        /// <summary>
        /// 选择精度值
        /// </summary>
        public double DigitalSelectedAccuracy
        {
            get { return this._DigitalSelectedAccuracy; }
            set { this.SetPropertyValue(ref this._DigitalSelectedAccuracy, value, () => this.DigitalSelectedAccuracy); }
        }

        /// <summary>
        /// 新增精度值
        /// </summary>
        public Double? DigitalNewAccuracyValue
        {
            get { return this._DigitalNewAccuracyValue; }
            set { this.SetPropertyValue(ref this._DigitalNewAccuracyValue, value, () => this.DigitalNewAccuracyValue); }
        }

        public Visibility IsNewDigitalAccuracyVisible
        {
            get { return this._IsNewDigitalAccuracyVisible; }
            set { this.SetPropertyValue(ref this._IsNewDigitalAccuracyVisible, value, () => this.IsNewDigitalAccuracyVisible); }
        }

        private Boolean CanDeleteDigitalAccuracy
        {
            // Only NaN counts as no selection; any other value is treated as removable.
            get { return !Double.IsNaN(DigitalSelectedAccuracy); }
        }
        private Boolean CanAddDigitalAccuracy
        {
            get { return DigitalNewAccuracyValue != null; }
        }
        #endregion

        #region Commands
        /// <summary>
        /// 显示新增精度值
        /// </summary>
        public IDelegateCommand DigitalNewAccuracyCommand { get; private set; }
        /// <summary>
        /// 删除精度值
        /// </summary>
        public IDelegateCommand DigitalRemoveAccuracyCommand { get; private set; }
        /// <summary>
        /// 新增精度值
        /// </summary>
        public IDelegateCommand DigitalAddAccuracyCommand { get; private set; }

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }
        #endregion

        #region Methods
        public void DigitalNewAccuracy()
        {
            // Each call flips the panel, so the same command both opens and closes it.
            if (IsNewDigitalAccuracyVisible == Visibility.Visible)
                IsNewDigitalAccuracyVisible = Visibility.Collapsed;
            else
                IsNewDigitalAccuracyVisible = Visibility.Visible;
        }

        public void DigitalRemoveAccuracy()
        {
            // The selected value is compared against the system list, so a custom entry equal to a
            // system value is also refused.
            if (GlobalParam.Instance.DigitalPressureGauge.Accuracy.SystemAccuracyList.Contains(DigitalSelectedAccuracy))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
                return;
            }
            else
            {
                // Removing from both lists keeps them in step. Remove drops only the first equal
                // entry and does nothing when the value is absent.
                DigitalCustomAccuracyList.Remove(DigitalSelectedAccuracy);
                DigitalAccuracyList.Remove(DigitalSelectedAccuracy);
                // The selection falls back to the first remaining value, or to NaN on an empty
                // list, which disables removal.
                DigitalSelectedAccuracy = DigitalAccuracyList.Count < 1 ? Double.NaN : DigitalAccuracyList[0];
            }
        }

        public void DigitalAddAccuracy()
        {
            // The duplicate check runs before the positivity check. .Value relies on the add
            // command's predicate keeping the new value non-null.
            if (DigitalAccuracyList.Contains(DigitalNewAccuracyValue.Value))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
            }
            else if (DigitalNewAccuracyValue <= 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
            }
            else
            {
                // Recreates the list if the property was set to null from outside.
                if (DigitalCustomAccuracyList == null)
                    DigitalCustomAccuracyList = new ObservableCollection<double>();
                DigitalCustomAccuracyList.Add(DigitalNewAccuracyValue.Value);
                DigitalAccuracyList.Add(DigitalNewAccuracyValue.Value);

                // A sorted copy replaces the whole collection, so the setter announces a new list;
                // for example, {0.05, 0.1, 0.25} plus 0.2 becomes {0.05, 0.1, 0.2, 0.25} with 0.2
                // selected. The custom list keeps insertion order.
                List<Double> accuracyList = DigitalAccuracyList.ToList();
                accuracyList.Sort();
                DigitalAccuracyList = new ObservableCollection<Double>(accuracyList);
                DigitalSelectedAccuracy = DigitalNewAccuracyValue.Value;
                IsNewDigitalAccuracyVisible = Visibility.Collapsed;
            }
        }

        public virtual void Save()
        {
            // Only the custom list is assigned back; the full list is not written here. Closing
            // with true tells the caller the edit was confirmed.
            Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList = DigitalCustomAccuracyList;
            RaiseCloseRequest(true);
        }

        public virtual void Cancel()
        {
            // Closes with false and leaves GlobalParam's custom list as it was.
            RaiseCloseRequest(false);
        }
        #endregion
    }
}
