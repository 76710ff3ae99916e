/*
 * Backs a dialog for editing the accuracy grades offered for pressure transmitters, loading the
 * full list and the stored custom grades from GlobalParam.Instance.PressureTransmitter.Accuracy
 * when it is constructed. An entry panel is toggled open, a typed grade is added, or the selected
 * grade is removed. Each change updates the full list and the custom list together and then moves
 * the selection. Grades in the system accuracy list are protected from removal. OK stores only the
 * custom list in the global settings and closes with true; Cancel closes with false.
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
    [ExportViewModel("Cal2UI_PressureDataProgram_ISO17025_YLBDataProgramSetDegradeListView")]
    public class YLBSetDegradeListViewModel : ModuleViewModel
    {
        #region 变量
        /// <summary>
        /// Grades shown to the user; after each successful add this field holds a newly built
        /// sorted collection.
        /// </summary>
        private ObservableCollection<double> _TransmitterAccuracyList;
        /// <summary>
        /// The constructor fills this from the stored custom grades, so Save keeps them along with
        /// those added in this session.
        /// </summary>
        private ObservableCollection<double> _TransmitterCustomAccuracyList = new ObservableCollection<double>();
        /// <summary>
        /// NaN here means no grade is selected because the list was null or empty.
        /// </summary>
        private double _TransmitterSelectedAccuracy;
        /// <summary>
        /// A null value means the entry box is empty, which keeps the add command disabled through
        /// CanAddTransmitterAccuracy.
        /// </summary>
        private Nullable<double> _TransmitterNewAccuracyValue;
        private Visibility _IsNewTransmitterAccuracyVisible;

        #endregion
        #region 构造函数
        public YLBSetDegradeListViewModel()
        {
            TransmitterNewAccuracyCommand = new DelegateCommand(TransmitterNewAccuracy);
            TransmitterRemoveAccuracyCommand = new DelegateCommand(
                TransmitterRemoveAccuracy,
                () => this.CanDeleteTransmitterAccuracy);
            TransmitterAddAccuracyCommand = new DelegateCommand(
                TransmitterAddAccuracy,
                () => this.CanAddTransmitterAccuracy);
            OKCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
            IsNewTransmitterAccuracyVisible = Visibility.Collapsed;

			// The add and remove methods use this list without a null check, so the global
			// settings are expected to supply one.
			TransmitterAccuracyList = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList; ;
            var storedCustomList = GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList;
            // Without a stored list, the field initializer's empty collection is kept, so adding
            // and saving still work.
            if (storedCustomList != null)
                TransmitterCustomAccuracyList = new ObservableCollection<double>(storedCustomList);
            // Defaults to the first grade, e.g. [0.1, 0.2, 0.5] selects 0.1; a null or empty list
            // gives NaN.
            TransmitterSelectedAccuracy = (TransmitterAccuracyList != null && TransmitterAccuracyList.Count > 0)
                ? TransmitterAccuracyList[0]
                : Double.NaN;
        }

        #endregion

        #region 属性
        public ObservableCollection<double> TransmitterAccuracyList
        {
            get { return _TransmitterAccuracyList; }
            set { SetPropertyValue(ref _TransmitterAccuracyList, value, "TransmitterAccuracyList"); }
        }
        public ObservableCollection<double> TransmitterCustomAccuracyList
        {
            get { return _TransmitterCustomAccuracyList; }
            set { SetPropertyValue(ref _TransmitterCustomAccuracyList, value, "TransmitterCustomAccuracyList"); }
        }
        public double TransmitterSelectedAccuracy
        {
            get { return _TransmitterSelectedAccuracy; }
            set { SetPropertyValue(ref _TransmitterSelectedAccuracy, value, "TransmitterSelectedAccuracy"); }
        }
        public Nullable<double> TransmitterNewAccuracyValue
        {
            get { return _TransmitterNewAccuracyValue; }
            set { SetPropertyValue(ref _TransmitterNewAccuracyValue, value, "TransmitterNewAccuracyValue"); }
        }
        public Visibility IsNewTransmitterAccuracyVisible
        {
            get { return _IsNewTransmitterAccuracyVisible; }
            set { SetPropertyValue(ref _IsNewTransmitterAccuracyVisible, value, "IsNewTransmitterAccuracyVisible"); }
        }
        /// <summary>
        /// Always true, so the remove command stays enabled and protection of system grades is
        /// enforced in TransmitterRemoveAccuracy.
        /// </summary>
        private bool CanDeleteTransmitterAccuracy
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// True only when a value has been entered; TransmitterAddAccuracy reads .Value, which
        /// throws on an empty nullable.
        /// </summary>
        private bool CanAddTransmitterAccuracy
        {
            get { return this.TransmitterNewAccuracyValue.HasValue; }
        }
        #endregion

        #region Commands
        public IDelegateCommand TransmitterNewAccuracyCommand { get; private set; }

        public IDelegateCommand TransmitterRemoveAccuracyCommand { get; private set; }

        public IDelegateCommand TransmitterAddAccuracyCommand { get; private set; }

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }
        #endregion

        #region 方法
        /// <summary>
        /// Flips the panel; Hidden counts as not visible and becomes Visible.
        /// </summary>
        public void TransmitterNewAccuracy()
        {
            if (IsNewTransmitterAccuracyVisible == Visibility.Visible)
                IsNewTransmitterAccuracyVisible = Visibility.Collapsed;
            else
                IsNewTransmitterAccuracyVisible = Visibility.Visible;
        }

        /// <summary>
        /// A selected system grade only raises a warning. Any other grade is removed from both
        /// lists; a missing value just makes Remove return false.
        /// </summary>
        public void TransmitterRemoveAccuracy()
        {
            if (GlobalParam.Instance.PressureTransmitter.Accuracy.SystemAccuracyList.Contains(TransmitterSelectedAccuracy))
            {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
            }
            else
            {
                TransmitterCustomAccuracyList.Remove(TransmitterSelectedAccuracy);
                TransmitterAccuracyList.Remove(TransmitterSelectedAccuracy);
                // E.g. removing 0.2 from [0.1, 0.2] selects 0.1; removing the last grade leaves
                // NaN.
                TransmitterSelectedAccuracy = TransmitterAccuracyList.Count < 1
                    ? double.NaN
                    : TransmitterAccuracyList[0];
            }

        }

        /// <summary>
        /// The duplicate check runs before the sign check, so an existing non-positive value
        /// reports the duplicate message; only new positive values are added.
        /// </summary>
        public void TransmitterAddAccuracy()
        {
            if (TransmitterAccuracyList.Contains(TransmitterNewAccuracyValue.Value))
            {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
            }
            else if (TransmitterNewAccuracyValue <= 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
            }
            else
            {
                if (TransmitterCustomAccuracyList == null)
                    TransmitterCustomAccuracyList = new ObservableCollection<double>();
                // Custom grades keep the order in which they were entered and are not sorted.
                TransmitterCustomAccuracyList.Add(TransmitterNewAccuracyValue.Value);
                TransmitterAccuracyList.Add(TransmitterNewAccuracyValue.Value);

                // With [0.1, 1.0] and a new 0.5, appending gives [0.1, 1.0, 0.5], and the sorted
                // copy [0.1, 0.5, 1.0] becomes the new collection.
                var newList = TransmitterAccuracyList.ToList<double>();
                newList.Sort();
                TransmitterAccuracyList = new ObservableCollection<double>(newList);
                // Assigned after the replacement so the selection is an item of the new list.
                TransmitterSelectedAccuracy = TransmitterNewAccuracyValue.Value;

                // Hidden only after a successful add; on a warning the panel state is unchanged.
                IsNewTransmitterAccuracyVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The custom list goes back to the global settings before the close request; the full list
        /// is not assigned here.
        /// </summary>
        public virtual void Save()
        {
            GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList = TransmitterCustomAccuracyList;
            this.RaiseCloseRequest(true);
        }

        public virtual void Cancel()
        {
            // No data is written back on cancel.
            this.RaiseCloseRequest(false);
        }
        #endregion

    }

}
