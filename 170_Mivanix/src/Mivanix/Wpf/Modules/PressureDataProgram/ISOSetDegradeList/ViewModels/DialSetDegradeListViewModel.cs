/*
 * Backs the dial-gauge accuracy-grade dialog and works on GlobalParam's DialPressureGauge
 * settings. The constructor loads the full list and a copy of the stored custom grades. Add and
 * remove edit both collections in step, and only OK writes the custom collection back before
 * closing with true. The selection is a plain double, and the remove command's can-execute check
 * always returns true. Removal therefore runs on whatever value is currently selected, including
 * NaN after the list became empty.
 */
namespace Cal2.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using Cal2.Wpf.Business.Base;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Windows.Mvvm;
    using Cal2.Windows.UI;
    using Cal2.Windows.Interfaces;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.DomainModel.Calibration;

    /// <summary>
    /// This export key is the same string as the one on DialSetDegradeListView's ExportUIVisualizer
    /// attribute.
    /// </summary>
    [ExportViewModel("Cal2UI_PressureDataProgram_ISO17025_PTBDataProgramSetDegradeListView")]
    public class DialSetDegradeListViewModel : ModuleViewModel
    {
        #region constructor
        public DialSetDegradeListViewModel()
        {
            this.DialNewAccuracyCommand = new DelegateCommand(this.DialNewAccuracy);
            // Add stays disabled until a new value exists, and DialAddAccuracy relies on that when
            // it reads .Value.
            this.DialRemoveAccuracyCommand = new DelegateCommand(this.DialRemoveAccuracy, () => this.CanDeleteDialAccuracy);
            this.DialAddAccuracyCommand = new DelegateCommand(this.DialAddAccuracy, () => this.CanAddDialAccuracy);
            this.OKCommand = new DelegateCommand(this.Save);
            this.CancelCommand = new DelegateCommand(this.Cancel);
            this.IsNewDialAccuracyVisible = System.Windows.Visibility.Collapsed;
            this.DialAccuracyList = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList;
            var storedCustomList = GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList;
            // The stored custom grades are copied into a new collection, so that stored collection
            // only changes on Save. When none are stored, the field's empty collection stays.
            if (storedCustomList != null)
                this.DialCustomAccuracyList = new ObservableCollection<double>(storedCustomList);
            // The selection starts at the first grade, or at NaN when the list is null or empty.
            this.DialSelectedAccuracy = (this.DialAccuracyList != null && this.DialAccuracyList.Count > 0) ? this.DialAccuracyList[0] : double.NaN;
        }
        #endregion

        #region properties
        private ObservableCollection<double> _DialAccuracyList;
        public ObservableCollection<double> DialAccuracyList
        {
            get
            {
                return _DialAccuracyList;
            }
            set
            {
                this.SetPropertyValue(ref this._DialAccuracyList, value, "DialAccuracyList");
            }
        }

        private ObservableCollection<double> _DialCustomAccuracyList = new ObservableCollection<double>();
        public ObservableCollection<double> DialCustomAccuracyList
        {
            get
            {
                return _DialCustomAccuracyList;
            }
            set
            {
                this.SetPropertyValue(ref this._DialCustomAccuracyList, value, "DialCustomAccuracyList");
            }
        }

        /// <summary>
        /// Non-nullable, so an empty list leaves NaN here rather than null.
        /// </summary>
        private double _DialSelectedAccuracy;
        public double DialSelectedAccuracy
        {
            get
            {
                return _DialSelectedAccuracy;
            }
            set
            {
                this.SetPropertyValue(ref this._DialSelectedAccuracy, value, "DialSelectedAccuracy");
            }
        }

        /// <summary>
        /// Entered value for a new grade; it stays null until typed, which keeps the add command
        /// disabled.
        /// </summary>
        private double? _DialNewAccuracyValue;
        public double? DialNewAccuracyValue
        {
            get
            {
                return _DialNewAccuracyValue;
            }
            set
            {
                this.SetPropertyValue(ref this._DialNewAccuracyValue, value, "DialNewAccuracyValue");
            }
        }

        private Visibility _IsNewDialAccuracyVisible;
        public Visibility IsNewDialAccuracyVisible
        {
            get
            {
                return _IsNewDialAccuracyVisible;
            }
            set
            {
                this.SetPropertyValue(ref this._IsNewDialAccuracyVisible, value, "IsNewDialAccuracyVisible");
            }
        }
        #endregion

        #region methods
        public IDelegateCommand DialNewAccuracyCommand { get; private set; }
        /// <summary>
        /// Flips the entry panel between Visible and Collapsed.
        /// </summary>
        public void DialNewAccuracy()
        {
            if (this.IsNewDialAccuracyVisible == System.Windows.Visibility.Visible)
                this.IsNewDialAccuracyVisible = System.Windows.Visibility.Collapsed;
            else
                this.IsNewDialAccuracyVisible = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Always true, so the remove command stays enabled whatever is selected.
        /// </summary>
        private bool CanDeleteDialAccuracy
        {
            get { return true; }
        }
        public IDelegateCommand DialRemoveAccuracyCommand { get; private set; }
        /// <summary>
        /// Removes the selected grade from both collections, unless GlobalParam lists it as a
        /// system grade; in that case a warning is shown and nothing changes.
        /// </summary>
        public void DialRemoveAccuracy()
        {
            if (GlobalParam.Instance.DialPressureGauge.Accuracy.SystemAccuracyList.Contains(this.DialSelectedAccuracy))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
                return;
            }
            // Removing from the custom collection simply returns false when the grade is not a
            // custom one.
            this.DialCustomAccuracyList.Remove(this.DialSelectedAccuracy);
            this.DialAccuracyList.Remove(this.DialSelectedAccuracy);
            // The selection falls back to the first remaining grade; for example, removing 2.5
            // from [1.0, 1.6, 2.5] selects 1.0. An empty list gives NaN.
            this.DialSelectedAccuracy = (this.DialAccuracyList.Count < 1) ? double.NaN : this.DialAccuracyList[0];
        }

        private bool CanAddDialAccuracy
        {
            get { return this.DialNewAccuracyValue != null; }
        }
        public IDelegateCommand DialAddAccuracyCommand { get; private set; }
        /// <summary>
        /// The duplicate check runs before the sign check, so an existing value is refused as a
        /// duplicate even if it is not positive.
        /// </summary>
        public void DialAddAccuracy()
        {
            if (this.DialAccuracyList.Contains(this.DialNewAccuracyValue.Value))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
                return;
            }
            if (this.DialNewAccuracyValue <= 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                return;
            }
            // Recreates the custom collection if it was set to null, so the Add below has a
            // target.
            if (this.DialCustomAccuracyList == null)
                this.DialCustomAccuracyList = new ObservableCollection<double>();
            this.DialCustomAccuracyList.Add(this.DialNewAccuracyValue.Value);
            this.DialAccuracyList.Add(this.DialNewAccuracyValue.Value);
            // The full list is sorted ascending and reassigned as a new collection. For example,
            // [1.6, 2.5] plus 1.0 becomes [1.0, 1.6, 2.5], while the custom collection gets 1.0
            // appended in entry order.
            List<double> doubleList = this.DialAccuracyList.ToList<double>();
            doubleList.Sort();
            this.DialAccuracyList = new ObservableCollection<double>(doubleList);
            // Selects the added grade and hides the entry panel.
            this.DialSelectedAccuracy = this.DialNewAccuracyValue.Value;
            this.IsNewDialAccuracyVisible = System.Windows.Visibility.Collapsed;
        }

        public IDelegateCommand OKCommand { get; private set; }
        /// <summary>
        /// Passes the custom collection to GlobalParam and closes with a true result.
        /// </summary>
        public virtual void Save()
        {
            GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList = this.DialCustomAccuracyList;
            this.RaiseCloseRequest(true);
        }

        public IDelegateCommand CancelCommand { get; private set; }
        /// <summary>
        /// Closes with a false result and leaves GlobalParam's custom list unchanged.
        /// </summary>
        public virtual void Cancel()
        {
            this.RaiseCloseRequest(false);
        }
        #endregion
    }
}
