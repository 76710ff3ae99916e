/*
 * Lets the user pick an earlier calibration record of a pressure gauge whose profile matches the
 * current one. The constructor casts the unit info, builds PointString from the profile points and
 * sets the number type, which also copies the matching identifier into NumberValue. It then runs
 * Search. Search queries history records by unit, number type and number value. It keeps those
 * whose profile has the same points and the same division method, loads their view rows, orders
 * them and makes the first one current. MouseDown marks that current row as selected, and Select
 * requests closing with true.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Scanner;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Cal2.DataAccess.DataClass;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.DataProgramBase.Controls
{
    public class GetLastTimePressureDataViewModel : ViewModel
    {
        public IDelegateCommand SelectCommand { get; private set;}
        public IDelegateCommand ViewDetialsCommand { get; private set; }
        public IDelegateCommand MouseDownCommand { get; private set; }
        public IDelegateCommand SearchCommand { get; private set; }

        #region properties
        private ObservableCollection<CalibrationDataView> _CalibrationDataViewList;
        public ObservableCollection<CalibrationDataView> CalibrationDataViewList
        {
            get { return _CalibrationDataViewList; }
            set { SetPropertyValue(ref _CalibrationDataViewList, value, "CalibrationDataViewList"); }
        }


        private CalibrationDataView _CalibrationDataView;
        public CalibrationDataView CalibrationDataView
        {
            get { return _CalibrationDataView; }
            set { SetPropertyValue(ref _CalibrationDataView, value, "CalibrationDataView"); }
        }


        private ObservableCollection<CalibrationRecord> _CalibrationRecordList;
        public ObservableCollection<CalibrationRecord> CalibrationRecordList
        {
            get { return _CalibrationRecordList; }
            set { SetPropertyValue(ref _CalibrationRecordList, value, "CalibrationRecordList"); }
        }

        private PressureGaugeInfo _UUTInfo;
        public PressureGaugeInfo UUTInfo
        {
            get { return _UUTInfo; }
            set { _UUTInfo = value; }
        }

        private CalibrationProfileBase _Profile;
        public CalibrationProfileBase Profile
        {
            get { return _Profile; }
            set { _Profile = value; }
        }


        private bool _IsOpenDetialData;
        public bool IsOpenDetialData
        {
            get { return _IsOpenDetialData; }
            set { SetPropertyValue(ref _IsOpenDetialData, value, "IsOpenDetialData"); }
        }

        private String _PointString;
        public String PointString
        {
            get { return _PointString; }
            set { SetPropertyValue(ref _PointString, value, "PointString"); }
        }

        private List<ScannerDataSubType> _NoList;
        public List<ScannerDataSubType> NoList
        {
            get { return _NoList; }
            set { SetPropertyValue(ref _NoList, value, "NoList"); }
        }

        private ScannerDataSubType _NoSelectedItem;
        public ScannerDataSubType NoSelectedItem
        {
            get { return _NoSelectedItem; }
            set {
                SetPropertyValue(ref _NoSelectedItem, value, "NoSelectedItem"); 
                // Copies the identifier that matches the chosen type from UUTInfo into
                // NumberValue, so Search filters by it. Any type not listed here, Unknown
                // included, falls through to ReserveNoTwo. UUTInfo must be non-null before this
                // setter runs.
                if(value == ScannerDataSubType.FactoryNo) NumberValue = UUTInfo.FactoryNo;
                else if (value ==  ScannerDataSubType.SampleNo) NumberValue = UUTInfo.SampleNo;
                else if(value == ScannerDataSubType.ConsignationNo) NumberValue = UUTInfo.ConsignationNo;
                else if (value == ScannerDataSubType.ReserveNoOne) NumberValue = UUTInfo.ReserveNoOne;
                else  NumberValue = UUTInfo.ReserveNoTwo;
            }
        }

        private string _NumberValue;
        public string NumberValue
        {
            get { return _NumberValue; }
            set { SetPropertyValue(ref _NumberValue, value, "NumberValue"); }
        }

        #endregion

        public GetLastTimePressureDataViewModel(UUTBaseInfo uutInfo, CalibrationProfileBase profile)
            : this(uutInfo,profile,ScannerDataSubType.Unknown)
        {

        }

        public GetLastTimePressureDataViewModel(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ScannerDataSubType noSelectedItem)
        {
            SelectCommand = new DelegateCommand(Select);
            ViewDetialsCommand = new DelegateCommand(ViewDetials);
            MouseDownCommand = new DelegateCommand<MouseButtonEventArgs>(MouseDown);
            SearchCommand = new DelegateCommand(Search);

            // The as cast yields null when the given info is not a PressureGaugeInfo.
            UUTInfo = uutInfo as PressureGaugeInfo;
            Profile = profile;

            // Example: points whose BindingSetPoint values are 0, 10 and 20 give the text "0, 10,
            // 20".
            PointString = string.Join(", ", (Profile.Points.Select(t => t.BindingSetPoint)));

            // A type other than Unknown is applied first, and InitialData(false) then keeps it
            // instead of replacing it with the first list entry.
            if (noSelectedItem != null && noSelectedItem != ScannerDataSubType.Unknown)
            {
                NoSelectedItem = noSelectedItem;
                InitialData(false);
            }
            else
            {
                InitialData();
            }
        }

        /// <summary>
        /// Fills the list of number types, optionally selects its first entry (which also sets
        /// NumberValue through the setter), then runs the first search.
        /// </summary>
        private void InitialData(bool setNoSelectedItemDefaultValue = true)
        {
            NoList = ScannerDataSubType.GetDUTScannerTextSubTypeList();
            if (setNoSelectedItemDefaultValue && NoList != null && NoList.Count > 0)
                NoSelectedItem = NoList[0];

            Search();
        }
                    

        /// <summary>
        /// Compares point by point in order, on SetPoint and Unit only. Example: [0 kPa, 10 kPa]
        /// against [10 kPa, 0 kPa] returns false, even though the same points appear in both.
        /// </summary>
        private bool CheckProfilePointsEqual(ObservableCollection<CalibrationPointInfo> points1, ObservableCollection<CalibrationPointInfo> points2)
        {
            if (points1.Count != points2.Count) return false;

            for (int i = 0; i < points2.Count; i++)
            {
                if (points1[i].SetPoint != points2[i].SetPoint || points1[i].Unit != points2[i].Unit)
                {
                    return false;
                }
            }
            return true;
        }

        private void Select()
        {
            RaiseCloseRequest(true);
        }

        private void ViewDetials()
        {
            // Only raises the flag; nothing in this class sets it back to false.
            IsOpenDetialData = true;
        }


        private void Search()
        {
            // A fresh list is created before the query, so an empty or null result leaves an empty
            // list rather than the previous results.
            CalibrationDataViewList = new ObservableCollection<CalibrationDataView>();
            CalibrationRecordList = CalibrationDataDAO.GetHistoryCalibrationRecordByUUT(UUTInfo, NoSelectedItem, NumberValue);

            if (CalibrationRecordList == null || CalibrationRecordList.Count==0)
                return;

            foreach (CalibrationRecord item in CalibrationRecordList)
            {
                // Records saved without a profile cannot be compared and are skipped.
                if (item.TestData.Profile == null)
                    continue;

                // A record matches only when its points equal the current profile's points in
                // count, order, set point and unit, and its DivisionMethod is also the same.
                if (CheckProfilePointsEqual(item.TestData.Profile.Points, Profile.Points) && item.TestData.Profile.DivisionMethod == Profile.DivisionMethod)
                {
                    // Display rows are loaded through the record's source data ID, and records
                    // without a row are skipped.
                    var data = CalibrationDataViewDAO.GetViewDataByDataID(item.SourceCalData.DataID);

                    if (data == null)
                        continue;
                    CalibrationDataViewList.Add(data);
                }
            }

            // The filtered rows are ordered, and the first one becomes current. The current row is
            // null when no record matched.
            CalibrationDataViewList = SequencingService.SetCollectionSequence(CalibrationDataViewList);
            CalibrationDataView = CalibrationDataViewList.FirstOrDefault();
        }


        /// <summary>
        /// Clears IsSelected on every row and sets it only on the current one, so at most one row
        /// is marked. The event is marked handled whether or not a row is current.
        /// </summary>
        private void MouseDown(MouseButtonEventArgs e)
        {
            if (CalibrationDataView != null)
            {
                foreach (var listitem in CalibrationDataViewList)
                {
                    listitem.IsSelected = false;
                }
                CalibrationDataView.IsSelected = true;
            }

            e.Handled = true;
        }
    }
}
