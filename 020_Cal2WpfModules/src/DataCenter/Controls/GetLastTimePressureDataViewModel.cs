/*
 * Lets the user pick an earlier calibration of the same digital pressure gauge whose test points
 * match the current profile. The constructor stores the gauge info and profile and builds a
 * comma-separated point summary. It then calls InitialData, which loads the number types, selects
 * the first one so NumberValue is filled from the gauge, and runs Search. Search queries history
 * records for the gauge and the chosen number, keeps those whose profile has the same points,
 * units and division method, and loads their display rows. Select closes with true and leaves the
 * chosen row in CalibrationDataView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;

using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Windows.UI;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.Base;
namespace Cal2.Wpf.Modules.DataCenter.Controls
{
    public class GetLastTimePressureDataViewModel : ViewModel
    {
        private ObservableCollection<CalibrationDataView> _CalibrationDataViewList;
        private CalibrationDataView _CalibrationDataView;
        private ObservableCollection<CalibrationRecord> _CalibrationRecordList;
        private DigitalPressureGaugeInfo _UUTInfo;
        private CalibrationProfileBase _Profile;
        /// <summary>
        /// Number types offered for the lookup, narrowed by GlobalParamDAO.
        /// </summary>
        private List<Cal2.MetrologyBase.Scanner.ScannerDataSubType> _NoList;
        private Cal2.MetrologyBase.Scanner.ScannerDataSubType _NoSelectedItem;
        private string _NumberValue;

        public IDelegateCommand SelectCommand { get; private set; }
        public IDelegateCommand ViewDetialsCommand { get; private set; }
        public IDelegateCommand MouseDownCommand { get; private set; }
        public IDelegateCommand SearchCommand { get; private set; }


        /// <summary>
        /// 所有的取压数据View类的集合
        /// </summary>
        public ObservableCollection<CalibrationDataView> CalibrationDataViewList
        {
            get { return _CalibrationDataViewList; }
            set { SetPropertyValue(ref _CalibrationDataViewList, value, "CalibrationDataViewList"); }
        }

        /// <summary>
        /// 选中的取压数据View类
        /// </summary>
        public CalibrationDataView CalibrationDataView
        {
            get { return _CalibrationDataView; }
            set { SetPropertyValue(ref _CalibrationDataView, value, "CalibrationDataView"); }
        }

        public ObservableCollection<CalibrationRecord> CalibrationRecordList
        {
            get { return _CalibrationRecordList; }
            set { SetPropertyValue(ref _CalibrationRecordList, value, "CalibrationRecordList"); }
        }

        /// <summary>
        /// UUT信息
        /// </summary>
        public DigitalPressureGaugeInfo UUTInfo
        {
            get { return _UUTInfo; }
            set { _UUTInfo = value; }
        }

        /// <summary>
        /// 试验点raw
        /// </summary>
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


        private string _PointString;
        /// <summary>
        /// 试验点
        /// </summary>
        public string PointString
        {
            get { return _PointString; }
            set { SetPropertyValue(ref _PointString, value, "PointString"); }
        }

        public List<Cal2.MetrologyBase.Scanner.ScannerDataSubType> NoList
        {
            get { return _NoList; }
            set { SetPropertyValue(ref _NoList, value, "NoList"); }
        }

        public Cal2.MetrologyBase.Scanner.ScannerDataSubType NoSelectedItem
        {
            get { return _NoSelectedItem; }
            set
            {
                SetPropertyValue(ref _NoSelectedItem, value, "NoSelectedItem");
                // Choosing a number type copies the matching identifier from UUTInfo into
                // NumberValue. Any type other than the four tested falls through to ReserveNoTwo.
                // UUTInfo must already be assigned, which the constructor does before InitialData
                // runs.
                if (value == Cal2.MetrologyBase.Scanner.ScannerDataSubType.FactoryNo)
                    NumberValue = UUTInfo.FactoryNo;
                else if (value == Cal2.MetrologyBase.Scanner.ScannerDataSubType.SampleNo)
                    NumberValue = UUTInfo.SampleNo;
                else if (value == Cal2.MetrologyBase.Scanner.ScannerDataSubType.ConsignationNo)
                    NumberValue = UUTInfo.ConsignationNo;
                else if (value == Cal2.MetrologyBase.Scanner.ScannerDataSubType.ReserveNoOne)
                    NumberValue = UUTInfo.ReserveNoOne;
                else NumberValue = UUTInfo.ReserveNoTwo;
            }
        }

        public string NumberValue
        {
            get { return _NumberValue; }
            set { SetPropertyValue(ref _NumberValue, value, "NumberValue"); }
        }


        public GetLastTimePressureDataViewModel(UUTBaseInfo uutInfo, CalibrationProfileBase profile)
        {
            this.SelectCommand = new DelegateCommand(this.Select);
            this.ViewDetialsCommand = new DelegateCommand(this.ViewDetials);
            this.MouseDownCommand = new DelegateCommand<MouseButtonEventArgs>(this.MouseDown);
            this.SearchCommand = new DelegateCommand(this.Search);
            // UUTInfo stays null for any UUT type other than DigitalPressureGaugeInfo.
            this.UUTInfo = uutInfo as DigitalPressureGaugeInfo;
            this.Profile = profile;
            // Example: points whose binding set points are 0, 10 and 20 give "0, 10, 20".
            this.PointString = string.Join(", ", Profile.Points.Select(t => t.BindingSetPoint));
            InitialData();
        }

        private void InitialData()
        {
            // The full list of scanner sub-types is replaced by the subset
            // GlobalParamDAO.GetAllNumber returns.
            NoList = Cal2.MetrologyBase.Scanner.ScannerDataSubType.GetTextScannerDataSubType();
            NoList = GlobalParamDAO.GetAllNumber(this.NoList);
            // Assigning through the property also fills NumberValue, which Search uses as its
            // query value. With an empty list, Search runs with no selection.
            if (NoList != null && NoList.Count > 0) this.NoSelectedItem = NoList[0];
            Search();
        }

        /// <summary>
        /// 判断试验点列表是否相等
        /// </summary>
        /// <param name="points1"></param>
        /// <param name="points2"></param>
        /// <returns></returns>
        private bool CheckProfilePointsEqual(ObservableCollection<CalibrationPointInfo> points1, ObservableCollection<CalibrationPointInfo> points2)
        {
            // Lists match only with equal length and, index by index, equal SetPoint and Unit.
            // Order matters, so points 0, 10 and points 10, 0 do not match.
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

        /// <summary>
        /// Only raises IsOpenDetialData. Nothing here sets it back to false.
        /// </summary>
        private void ViewDetials()
        {
            IsOpenDetialData = true;
        }

        private void Search()
        {
            // A fresh collection per search means rows from an earlier query never survive. It
            // also means an empty result still leaves an empty list rather than null.
            this.CalibrationDataViewList = new ObservableCollection<CalibrationDataView>();
            // History records are fetched by gauge plus the selected number type and its value.
            this.CalibrationRecordList = CalibrationDataDAO.GetHistoryCalibrationRecordByUUT(this.UUTInfo, this.NoSelectedItem, this.NumberValue);

            if (CalibrationRecordList == null || CalibrationRecordList.Count == 0) return;
            foreach (var c in CalibrationRecordList)
            {
                // Records without a profile cannot be compared and are skipped.
                if (c.TestData.Profile == null) continue;
                // A record qualifies only when its points match this profile point by point and
                // its division method is the same.
                if (CheckProfilePointsEqual(c.TestData.Profile.Points, this.Profile.Points) && c.TestData.Profile.DivisionMethod == this.Profile.DivisionMethod)
                {
                    // The display row is looked up by the source data ID. Records with no stored
                    // view are dropped.
                    var view = CalibrationDataViewDAO.GetViewDataByDataID(c.SourceCalData.DataID);
                    if (view == null) continue;
                    CalibrationDataViewList.Add(view);
                }
            }

            // The list is put into the order SequencingService gives, and its first entry becomes
            // the initial selection, or null when nothing matched.
            this.CalibrationDataViewList = SequencingService.SetCollectionSequence<CalibrationDataView>(CalibrationDataViewList);
            this.CalibrationDataView = CalibrationDataViewList.FirstOrDefault();
        }

        /// <summary>
        /// Clears IsSelected on every row, then sets it on the current CalibrationDataView, so at
        /// most one row is flagged. The event is marked handled even when nothing is selected.
        /// </summary>
        private void MouseDown(MouseButtonEventArgs e)
        {
            if (CalibrationDataView != null)
            {
                foreach (var item in CalibrationDataViewList)
                {
                    item.IsSelected = false;
                }
                CalibrationDataView.IsSelected = true;
            }
            e.Handled = true;
        }
    }
}
