/*
 * Backs a dialog where the user ticks which test items to recalibrate, each listed with per-panel
 * pass status. The dialog edits whatever Clone() returns for the collection it is given. OK closes
 * with true only when at least one item is ticked, Cancel closes with false, and the caller reads
 * the ticked items from TestItems afterwards.
 */
namespace Cal2.Wpf.Modules.TestProgramBase
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Linq.Expressions;

    using Cal2.Core.Extensions;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;

    /// <summary>
    /// The dialog outcome is reported through RaiseCloseRequest; IsShowPanelStatus is only a flag
    /// for the view to bind to.
    /// </summary>
    public class ReCalibrationTestItemConfigViewModel : ViewModel
    {
        public ReCalibrationTestItemConfigViewModel(
            ObservableCollection<ReCalibrationTestItemStatus> testItems,
            bool isShowPanelStatus = false)
        {
            // TestItems holds the result of Clone(), not the collection passed in.
            TestItems = testItems.Clone();
            IsShowPanelStatus = isShowPanelStatus;

            OKCommand = new DelegateCommand(this.OK);
            CancelCommand = new DelegateCommand(this.Cancel);
        }

        private ObservableCollection<ReCalibrationTestItemStatus> _TestItems = null;

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        private bool _IsShowPanelStatus = false;

        public bool IsShowPanelStatus
        {
            get
            {
                return _IsShowPanelStatus;
            }
            set
            {
                this.SetPropertyValue(ref _IsShowPanelStatus, value, () => this.IsShowPanelStatus);
            }
        }

        public ObservableCollection<ReCalibrationTestItemStatus> TestItems
        {
            get => _TestItems;
            set => SetPropertyValue(ref _TestItems, value, nameof(TestItems));
        }

        private bool _IsCheckedAll = false;

        public bool IsCheckedAll
        {
            get
            {
                return _IsCheckedAll;
            }
            set
            {
                // Pushes the new value to every item only when SetPropertyValue reports a change.
                // The flag is not recomputed when items are toggled one by one, so after manual
                // ticking it may not match them.
                if (SetPropertyValue(ref _IsCheckedAll, value, () => this.IsCheckedAll))
                {
                    TestItems.ForEach((t) => { t.IsChecked = value; });
                }
            }
        }

        private void OK()
        {
            // An empty collection also fails this check, because All is true when there are no
            // items. In that case the error is shown and the dialog stays open.
            if (TestItems == null || TestItems.All((item) => !item.IsChecked))
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PLEASESELECTCONFIG"));
            }
            else
            {
                this.RaiseCloseRequest(true);
            }
        }

        private void Cancel()
        {
            this.RaiseCloseRequest(false);
        }
    }

    /// <summary>
    /// One panel's name with a three-state result: true, false or null.
    /// </summary>
    public class ReCalibrationTestPanelStatus : SimpleViewModel
    {
        public ReCalibrationTestPanelStatus()
        {
        }

        public ReCalibrationTestPanelStatus(string panelName, bool? isPassed)
        {
            PanelName = panelName;
            IsPassed = isPassed;
        }

        private string _PanelName;

        public string PanelName
        {
            get
            {
                return _PanelName;
            }
            set
            {
                this.SetPropertyValue(ref _PanelName, value, () => this.PanelName);
            }
        }

        private bool? _IsPassed;

        public bool? IsPassed
        {
            get
            {
                return _IsPassed;
            }
            set
            {
                this.SetPropertyValue(ref _IsPassed, value, () => this.IsPassed);
            }
        }
    }

    /// <summary>
    /// One selectable row. The parameterless constructor leaves PanelStatus as an empty collection,
    /// while the four-argument constructor assigns whatever it is given, including null.
    /// </summary>
    public class ReCalibrationTestItemStatus : SimpleViewModel
    {
        public ReCalibrationTestItemStatus()
        {
        }

        public ReCalibrationTestItemStatus(string testItemID, string testItemName, bool isChecked, ObservableCollection<ReCalibrationTestPanelStatus> panelStatus)
        {
            TestItemID = testItemID;
            TestItemName = testItemName;
            IsChecked = isChecked;
            PanelStatus = panelStatus;
        }

        private string _TestItemID;

        public string TestItemID
        {
            get
            {
                return _TestItemID;
            }
            set
            {
                this.SetPropertyValue(ref _TestItemID, value, () => this.TestItemID);
            }
        }

        private string _TestItemName;

        public string TestItemName
        {
            get
            {
                return _TestItemName;
            }
            set
            {
                this.SetPropertyValue(ref _TestItemName, value, () => this.TestItemName);
            }
        }

        private bool _IsChecked;

        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                this.SetPropertyValue(ref _IsChecked, value, () => this.IsChecked);
            }
        }

        private ObservableCollection<ReCalibrationTestPanelStatus> _PanelStatus = new ObservableCollection<ReCalibrationTestPanelStatus>();

        public ObservableCollection<ReCalibrationTestPanelStatus> PanelStatus
        {
            get
            {
                return _PanelStatus;
            }
            set
            {
                this.SetPropertyValue(ref _PanelStatus, value, () => this.PanelStatus);
            }
        }
    }
}
