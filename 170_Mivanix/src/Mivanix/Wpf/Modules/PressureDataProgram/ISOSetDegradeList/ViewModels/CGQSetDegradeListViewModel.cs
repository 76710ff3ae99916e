/*
 * Backs the dialog where the user maintains the pressure-sensor accuracy grades. The constructor
 * loads the full grade list and a copy of the stored custom grades from GlobalParam. The add and
 * remove commands then edit both collections together and keep the selection pointing at a valid
 * entry. OK writes the custom collection back to GlobalParam and closes with a true result. Cancel
 * closes with false and writes nothing back. Grades found in GlobalParam's system list cannot be
 * removed here.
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

    /// <summary>
    /// This export key is the same string as the one on CGQSetDegradeListView's ExportUIVisualizer
    /// attribute.
    /// </summary>
    [ExportViewModel("Cal2UI_PressureDataProgram_ISO17025_CGQDataProgramSetDegradeListView")]
    public class CGQSetDegradeListViewModel : ModuleViewModel
    {
        #region constructor
        public CGQSetDegradeListViewModel()
        {
            this.PressureSensorNewAccuracyCommand = new DelegateCommand(this.PressureSensorNewAccuracy);
            // Remove is enabled only while a grade is selected. Add is enabled only once a new
            // value exists, and PressureSensorAddAccuracy relies on that when it reads .Value
            // without its own null check.
            this.PressureSensorRemoveAccuracyCommand = new DelegateCommand(this.PressureSensorRemoveAccuracy, () => this.CanDeletePressureSensorAccuracy);
            this.PressureSensorAddAccuracyCommand = new DelegateCommand(this.PressureSensorAddAccuracy, () => this.CanAddPressureSensorAccuracy);
            this.OKCommand = new DelegateCommand(this.Save);
            this.CancelCommand = new DelegateCommand(this.Cancel);
            // The entry panel for a new grade starts hidden; PressureSensorNewAccuracy toggles it
            // and a successful add hides it again.
            this.IsNewPressureSensorAccuracyVisible = System.Windows.Visibility.Collapsed;
            this.PressureSensorAccuracyList = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList;
            var storedCustomList = GlobalParam.Instance.PressureSensor.Accuracy.CustomAccuracyList;
            // The stored custom grades are copied into a fresh collection, so edits here leave
            // that stored collection unchanged until Save. When none are stored, the empty
            // collection from the field initializer stays.
            if (storedCustomList != null)
                this.PressureSensorCustomAccuracyList = new ObservableCollection<double>(storedCustomList);
            // The selection defaults to the first grade, or to NaN when the list is missing or
            // empty.
            this.PressureSensorSelectedAccuracy = (this.PressureSensorAccuracyList != null && this.PressureSensorAccuracyList.Count > 0) ? this.PressureSensorAccuracyList[0] : double.NaN;
        }
        #endregion

        #region properties
        /// <summary>
        /// Full list of grades shown to the user, taken from GlobalParam and replaced by a new
        /// sorted instance after each add.
        /// </summary>
        private ObservableCollection<double> _PressureSensorAccuracyList;
        public ObservableCollection<double> PressureSensorAccuracyList
        {
            get
            {
                return _PressureSensorAccuracyList;
            }
            set
            {
                this.SetPropertyValue(ref this._PressureSensorAccuracyList, value, "PressureSensorAccuracyList");
            }
        }

        /// <summary>
        /// This collection holds the stored custom grades, loaded in the constructor, and the
        /// grades the user added or removed in this dialog session.
        /// </summary>
        private ObservableCollection<double> _PressureSensorCustomAccuracyList = new ObservableCollection<double>();
        public ObservableCollection<double> PressureSensorCustomAccuracyList
        {
            get
            {
                return _PressureSensorCustomAccuracyList;
            }
            set
            {
                this.SetPropertyValue(ref this._PressureSensorCustomAccuracyList, value, "PressureSensorCustomAccuracyList");
            }
        }

        /// <summary>
        /// Nullable so that remove can tell whether anything is selected; the remove command's
        /// can-execute check tests HasValue.
        /// </summary>
        private double? _PressureSensorSelectedAccuracy;
        public double? PressureSensorSelectedAccuracy
        {
            get
            {
                return _PressureSensorSelectedAccuracy;
            }
            set
            {
                this.SetPropertyValue(ref this._PressureSensorSelectedAccuracy, value, "PressureSensorSelectedAccuracy");
            }
        }

        /// <summary>
        /// Value typed into the new-grade panel; it stays null until the user enters one, which
        /// keeps the add command disabled.
        /// </summary>
        private double? _PressureSensorNewAccuracyValue;
        public double? PressureSensorNewAccuracyValue
        {
            get
            {
                return _PressureSensorNewAccuracyValue;
            }
            set
            {
                this.SetPropertyValue(ref this._PressureSensorNewAccuracyValue, value, "PressureSensorNewAccuracyValue");
            }
        }

        private Visibility _IsNewPressureSensorAccuracyVisible;
        public Visibility IsNewPressureSensorAccuracyVisible
        {
            get
            {
                return _IsNewPressureSensorAccuracyVisible;
            }
            set
            {
                this.SetPropertyValue(ref this._IsNewPressureSensorAccuracyVisible, value, "IsNewPressureSensorAccuracyVisible");
            }
        }
        #endregion

        #region methods
        public IDelegateCommand PressureSensorNewAccuracyCommand { get; private set; }
        /// <summary>
        /// Toggles the entry panel: Visible becomes Collapsed, and any other state becomes Visible.
        /// </summary>
        public void PressureSensorNewAccuracy()
        {
            if (this.IsNewPressureSensorAccuracyVisible == System.Windows.Visibility.Visible)
                this.IsNewPressureSensorAccuracyVisible = System.Windows.Visibility.Collapsed;
            else
                this.IsNewPressureSensorAccuracyVisible = System.Windows.Visibility.Visible;
        }

        private bool CanDeletePressureSensorAccuracy
        {
            get { return this.PressureSensorSelectedAccuracy.HasValue; }
        }
        public IDelegateCommand PressureSensorRemoveAccuracyCommand { get; private set; }
        /// <summary>
        /// Removes the selected grade from both collections, unless it is a system grade.
        /// </summary>
        public void PressureSensorRemoveAccuracy()
        {
            if (!this.PressureSensorSelectedAccuracy.HasValue)
                return;
            // A system grade is refused with a warning, and neither collection changes.
            if (GlobalParam.Instance.PressureSensor.Accuracy.SystemAccuracyList.Contains(this.PressureSensorSelectedAccuracy.Value))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
                return;
            }
            // A grade that came from the full list only is not in the custom collection, and
            // Remove then just returns false.
            this.PressureSensorCustomAccuracyList.Remove(this.PressureSensorSelectedAccuracy.Value);
            this.PressureSensorAccuracyList.Remove(this.PressureSensorSelectedAccuracy.Value);
            // The selection falls back to the first remaining grade; for example, removing 0.25
            // from [0.1, 0.25, 0.5] selects 0.1. An empty list gives NaN.
            this.PressureSensorSelectedAccuracy = (this.PressureSensorAccuracyList.Count < 1) ? double.NaN : this.PressureSensorAccuracyList[0];
        }

        private bool CanAddPressureSensorAccuracy
        {
            get { return this.PressureSensorNewAccuracyValue.HasValue; }
        }
        public IDelegateCommand PressureSensorAddAccuracyCommand { get; private set; }
        /// <summary>
        /// Adds the entered grade to both collections and selects it, after rejecting duplicates
        /// and non-positive values.
        /// </summary>
        public void PressureSensorAddAccuracy()
        {
            // Duplicates are checked against the full list before the sign check, so any value
            // already shown is refused.
            if (this.PressureSensorAccuracyList.Contains(this.PressureSensorNewAccuracyValue.Value))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
                return;
            }
            // Zero and negative values are refused with a warning.
            if (this.PressureSensorNewAccuracyValue <= 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                return;
            }
            // Recreates the custom collection if it was set to null, so the Add below has a
            // target.
            if (this.PressureSensorCustomAccuracyList == null)
                this.PressureSensorCustomAccuracyList = new ObservableCollection<double>();
            this.PressureSensorCustomAccuracyList.Add(this.PressureSensorNewAccuracyValue.Value);
            this.PressureSensorAccuracyList.Add(this.PressureSensorNewAccuracyValue.Value);
            // The full list is sorted ascending and replaced by a new collection. For example,
            // [0.1, 0.5] plus 0.25 becomes [0.1, 0.25, 0.5], while the custom collection just gets
            // 0.25 appended unsorted.
            List<double> doubleList = this.PressureSensorAccuracyList.ToList<double>();
            doubleList.Sort();
            this.PressureSensorAccuracyList = new ObservableCollection<double>(doubleList);
            // The new grade becomes the selection, and the entry panel closes.
            this.PressureSensorSelectedAccuracy = this.PressureSensorNewAccuracyValue.Value;
            this.IsNewPressureSensorAccuracyVisible = System.Windows.Visibility.Collapsed;
        }

        public IDelegateCommand OKCommand { get; private set; }
        /// <summary>
        /// Hands this dialog's custom collection to GlobalParam and closes with a true result; no
        /// other method here writes the custom list back.
        /// </summary>
        public virtual void Save()
        {
            GlobalParam.Instance.PressureSensor.Accuracy.CustomAccuracyList = this.PressureSensorCustomAccuracyList;
            this.RaiseCloseRequest(true);
        }

        public IDelegateCommand CancelCommand { get; private set; }
        /// <summary>
        /// Closes with a false result and leaves GlobalParam's custom list as it was.
        /// </summary>
        public virtual void Cancel()
        {
            this.RaiseCloseRequest(false);
        }
        #endregion
    }
}
