/*
 * Provides the dialog model for choosing, per device, whether as-found and as-left data should
 * exist. The full constructor builds one TestDataStatus row per device from its title and from
 * whether its record already holds each kind of data. Two commands switch a whole column on or off
 * together, and OK asks for the dialog to close with a true result.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.DomainModel.Calibration;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    public class ManageTestDataViewModel : ViewModel
    {
        public ManageTestDataViewModel()
        {
            OKCommand = new DelegateCommand(OK);
            AsFoundClickCommand = new DelegateCommand(AsFoundClick);
            AsLeftClickCommand = new DelegateCommand(AsLeftClick);
            TestDataStatus = new ObservableCollection<TestDataStatus>();
        }

        /// <summary>
        /// Titles and records must both be present and of equal length; otherwise the constructor
        /// returns early and leaves the commands and TestDataStatus null.
        /// </summary>
        public ManageTestDataViewModel(ObservableCollection<DUTInfoTitle> dutInfoTitles, ObservableCollection<CalibrationRecord> calibrationRecords)
        {
            if (dutInfoTitles == null || calibrationRecords == null || dutInfoTitles.Count != calibrationRecords.Count)
                return;

            OKCommand = new DelegateCommand(OK);
            AsFoundClickCommand = new DelegateCommand(AsFoundClick);
            AsLeftClickCommand = new DelegateCommand(AsLeftClick);

            TestDataStatus = new ObservableCollection<TestDataStatus>();

            // Row i pairs title i with record i, so the rows keep the device order.
            for (int i = 0; i < dutInfoTitles.Count; i++)
            {
                TestDataStatus item = new TestDataStatus();
                item.DUTTitle = dutInfoTitles[i].Title;
                // A row starts checked when the record already has as-found data.
                item.IsAsFoundTestData = (calibrationRecords[i].AsFoundData == null) ? false : true;
                item.IsAsLeftTestData = (calibrationRecords[i].AsLeftData == null) ? false : true;

                TestDataStatus.Add(item);
            }
        }

        #region"OK Command"

        public IDelegateCommand OKCommand { get; private set; }

        protected virtual void OK()
        {
            // Closing with true lets the caller tell OK apart from other ways of closing.
            RaiseCloseRequest(true);
        }


        public IDelegateCommand AsFoundClickCommand { get; private set; }
        public IDelegateCommand AsLeftClickCommand { get; private set; }

        void AsFoundClick()
        {
            if (TestDataStatus == null || TestDataStatus.Count == 0)
                return;

            // If every row is checked, all rows are cleared; otherwise all are checked, so flags
            // true and false become true and true, and true and true become false and false.
            if (TestDataStatus.All(t => t.IsAsFoundTestData))
            {
                // All is used here to visit every row; the lambda always returns true, so no row
                // is skipped.
                TestDataStatus.All(t =>
                    {
                        t.IsAsFoundTestData = false;
                        return true;
                    });
            }
            else
            {
                TestDataStatus.All(t =>
                    {
                        t.IsAsFoundTestData = true;
                        return true;
                    });
            }
        }

        void AsLeftClick()
        {
            if (TestDataStatus == null || TestDataStatus.Count == 0)
                return;

            // The as-left column uses the same toggle rule as AsFoundClick.
            if (TestDataStatus.All(t => t.IsAsLeftTestData))
            {
                TestDataStatus.All(t =>
                {
                    t.IsAsLeftTestData = false;
                    return true;
                });
            }
            else
            {
                TestDataStatus.All(t =>
                {
                    t.IsAsLeftTestData = true;
                    return true;
                });
            }
        }

        #endregion

        ObservableCollection<TestDataStatus> _TestDataStatus;
        public ObservableCollection<TestDataStatus> TestDataStatus
        {
            get { return _TestDataStatus; }
            set { SetPropertyValue(ref _TestDataStatus, value, () => TestDataStatus); }
        }
    }

    /// <summary>
    /// Holds one device row: its title plus two flags that raise change notifications through
    /// SetPropertyValue, so bound check boxes stay in step with the model.
    /// </summary>
    public class TestDataStatus : SimpleViewModel
    {
        string _DUTTitle;
        public string DUTTitle
        {
            get
            {
                return _DUTTitle;
            }
            set
            {
                SetPropertyValue(ref _DUTTitle, value, () => DUTTitle);
            }
        }

        bool _IsAsFoundTestData;
        public virtual bool IsAsFoundTestData
        {
            get
            {
                return _IsAsFoundTestData;
            }
            set
            {
                SetPropertyValue(ref _IsAsFoundTestData, value, () => IsAsFoundTestData);
            }
        }

        bool _IsAsLeftTestData;
        public virtual bool IsAsLeftTestData
        {
            get
            {
                return _IsAsLeftTestData;
            }
            set
            {
                SetPropertyValue(ref _IsAsLeftTestData, value, () => IsAsLeftTestData);
            }
        }
    }
}
