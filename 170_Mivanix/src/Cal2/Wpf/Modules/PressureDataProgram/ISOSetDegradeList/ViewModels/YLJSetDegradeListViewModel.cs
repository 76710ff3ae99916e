/*
 * Backs a dialog for editing the accuracy grades offered for digital pressure gauges, loaded from
 * TestConfiguration.GlobalParam.Instance.DigitalPressureGauge.Accuracy in the constructor. The
 * entry panel toggles, a typed grade is added to both the full and custom lists, and the selected
 * grade is removed from both unless it is a system grade. After each change the selection is moved
 * to the added grade or to the first grade left. OK saves only the custom list to the global
 * settings and closes with true; Cancel closes with false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration;
using TestConfiguration = Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.ViewModels
{
    [ExportViewModel("Cal2UI_PressureDataProgram_ISO17025_YLJDataProgramSetDegradeListView")]
    public class YLJSetDegradeListViewModel : ModuleViewModel
    {
        #region 变量
        /// <summary>
        /// Shown list of grades; a successful add replaces it with a sorted copy instead of sorting
        /// the existing collection.
        /// </summary>
        private ObservableCollection<double> _DigitalAccuracyList;
        /// <summary>
        /// The constructor fills this from the stored custom grades, so Save keeps them along with
        /// those added in this session.
        /// </summary>
        private ObservableCollection<double> _DigitalCustomAccuracyList = new ObservableCollection<double>();
        /// <summary>
        /// Holds NaN whenever the list offers nothing to select.
        /// </summary>
        private double _DigitalSelectedAccuracy;
        /// <summary>
        /// Null while the entry box is empty; CanAddDigitalAccuracy tests HasValue on it.
        /// </summary>
        private Nullable<double> _DigitalNewAccuracyValue;
        private Visibility _IsNewDigitalAccuracyVisible;

        #endregion
        #region 构造函数
        public YLJSetDegradeListViewModel()
        {
            DigitalNewAccuracyCommand = new DelegateCommand(DigitalNewAccuracy);
            DigitalRemoveAccuracyCommand = new DelegateCommand(
                DigitalRemoveAccuracy,
                () => this.CanDeleteDigitalAccuracy);
            DigitalAddAccuracyCommand = new DelegateCommand(
                DigitalAddAccuracy,
                () => this.CanAddDigitalAccuracy);
            OKCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
            IsNewDigitalAccuracyVisible = Visibility.Collapsed;

			// The add and remove paths use this list unchecked, so the global settings are
			// expected to return a non-null list.
			DigitalAccuracyList = TestConfiguration.GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList;
            var storedCustomList = TestConfiguration.GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList;
            // A null stored list keeps the empty collection created by the field initializer.
            if (storedCustomList != null)
                DigitalCustomAccuracyList = new ObservableCollection<double>(storedCustomList);
            // E.g. [0.02, 0.05] selects 0.02; a null or empty list gives NaN.
            DigitalSelectedAccuracy = (DigitalAccuracyList != null && DigitalAccuracyList.Count > 0)
                ? DigitalAccuracyList[0]
                : Double.NaN;
        }

        #endregion

        #region 属性
        public ObservableCollection<double> DigitalAccuracyList
        {
            get { return _DigitalAccuracyList; }
            set { SetPropertyValue(ref _DigitalAccuracyList, value, "DigitalAccuracyList"); }
        }
        public ObservableCollection<double> DigitalCustomAccuracyList
        {
            get { return _DigitalCustomAccuracyList; }
            set { SetPropertyValue(ref _DigitalCustomAccuracyList, value, "DigitalCustomAccuracyList"); }
        }
        public double DigitalSelectedAccuracy
        {
            get { return _DigitalSelectedAccuracy; }
            set { SetPropertyValue(ref _DigitalSelectedAccuracy, value, "DigitalSelectedAccuracy"); }
        }
        public Nullable<double> DigitalNewAccuracyValue
        {
            get { return _DigitalNewAccuracyValue; }
            set { SetPropertyValue(ref _DigitalNewAccuracyValue, value, "DigitalNewAccuracyValue"); }
        }
        public Visibility IsNewDigitalAccuracyVisible
        {
            get { return _IsNewDigitalAccuracyVisible; }
            set { SetPropertyValue(ref _IsNewDigitalAccuracyVisible, value, "IsNewDigitalAccuracyVisible"); }
        }
        /// <summary>
        /// Always true; the system-grade rule is applied inside DigitalRemoveAccuracy rather than
        /// by disabling the command.
        /// </summary>
        private bool CanDeleteDigitalAccuracy
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Guards DigitalAddAccuracy, whose .Value reads would throw while no value is entered.
        /// </summary>
        private bool CanAddDigitalAccuracy
        {
            get { return this.DigitalNewAccuracyValue.HasValue; }
        }
        #endregion

        #region Commands
        public IDelegateCommand DigitalNewAccuracyCommand { get; private set; }

        public IDelegateCommand DigitalRemoveAccuracyCommand { get; private set; }

        public IDelegateCommand DigitalAddAccuracyCommand { get; private set; }

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }
        #endregion

        #region 方法
        /// <summary>
        /// Anything but Visible, Hidden included, turns into Visible.
        /// </summary>
        public void DigitalNewAccuracy()
        {
            if (IsNewDigitalAccuracyVisible == Visibility.Visible)
                IsNewDigitalAccuracyVisible = Visibility.Collapsed;
            else
                IsNewDigitalAccuracyVisible = Visibility.Visible;
        }

        /// <summary>
        /// System grades are kept and produce a warning; others are removed from both lists, and
        /// Remove returns false where the value is absent.
        /// </summary>
        public void DigitalRemoveAccuracy()
        {
            if (TestConfiguration.GlobalParam.Instance.DigitalPressureGauge.Accuracy.SystemAccuracyList.Contains(DigitalSelectedAccuracy))
            {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
            }
            else
            {
                DigitalCustomAccuracyList.Remove(DigitalSelectedAccuracy);
                DigitalAccuracyList.Remove(DigitalSelectedAccuracy);
                // E.g. removing 0.05 from [0.02, 0.05] selects 0.02; an emptied list gives NaN.
                DigitalSelectedAccuracy = DigitalAccuracyList.Count < 1
                    ? double.NaN
                    : DigitalAccuracyList[0];
            }

        }

        /// <summary>
        /// A duplicate is reported before the sign check, so the non-positive warning only appears
        /// for new values; only new positive values are added.
        /// </summary>
        public void DigitalAddAccuracy()
        {
            if (DigitalAccuracyList.Contains(DigitalNewAccuracyValue.Value))
            {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
            }
            else if (DigitalNewAccuracyValue <= 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
            }
            else
            {
                if (DigitalCustomAccuracyList == null)
                    DigitalCustomAccuracyList = new ObservableCollection<double>();
                // Not sorted; the custom list keeps the order of entry.
                DigitalCustomAccuracyList.Add(DigitalNewAccuracyValue.Value);
                DigitalAccuracyList.Add(DigitalNewAccuracyValue.Value);

                // [0.02, 0.1] plus 0.05 becomes [0.02, 0.1, 0.05] after appending, then the sorted
                // copy [0.02, 0.05, 0.1] replaces the collection.
                var newList = DigitalAccuracyList.ToList<double>();
                newList.Sort();
                DigitalAccuracyList = new ObservableCollection<double>(newList);
                // Set after the replacement so the selection matches an item in the new list.
                DigitalSelectedAccuracy = DigitalNewAccuracyValue.Value;

                // Only a successful add hides the panel.
                IsNewDigitalAccuracyVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only the custom list is stored in the global settings before closing with true.
        /// </summary>
        public virtual void Save()
        {
            TestConfiguration.GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList = DigitalCustomAccuracyList;
            this.RaiseCloseRequest(true);
        }

        public virtual void Cancel()
        {
            // Leaves the stored custom list untouched.
            this.RaiseCloseRequest(false);
        }
        #endregion

    }

}
