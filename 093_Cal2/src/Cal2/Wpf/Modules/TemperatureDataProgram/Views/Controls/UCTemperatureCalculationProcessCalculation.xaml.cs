/*
 * Lets the user pick a UUT, a set point, a group and a direction, and turns those picks into a
 * four-number selection. Choosing a UUT or point rebuilds Groups and RoundTrips. Groups comes from
 * that set point's round-trip data in the as-found record of TestData. RoundTrips depends on
 * whether that record is round-trip. The saved group and direction positions are then reselected.
 * Every selection handler ends by rebuilding SelectionDataInfo. The index fields start at -1, and
 * neither rebuild step acts until the indices it needs are set.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;


namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.Controls
{
    public partial class UcTemperatureCalculationProcessCalculation : UserControl
    {
        public UcTemperatureCalculationProcessCalculation()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Groups and RoundTrips hold the labels for the group and direction lists; both default to
        /// null and are replaced by new collections on each rebuild, so a holder of an old instance
        /// sees no further changes.
        /// </summary>
        public static readonly DependencyProperty GroupsProperty = DependencyProperty.Register("Groups", typeof(ObservableCollection<string>), typeof(UcTemperatureCalculationProcessCalculation), new     PropertyMetadata(null));
        public static readonly DependencyProperty RoundTripsProperty = DependencyProperty.Register("RoundTrips", typeof(ObservableCollection<string>), typeof(UcTemperatureCalculationProcessCalculation), new     PropertyMetadata(null));
        /// <summary>
        /// SelectionDataInfo is the output: a new collection of UUTIndex, PointIndex, GroupIndex
        /// and a direction flag, built each time all four choices are present; it defaults to null.
        /// </summary>
        public static readonly DependencyProperty SelectionDataInfoProperty = DependencyProperty.Register("SelectionDataInfo", typeof(ObservableCollection<int>), typeof(UcTemperatureCalculationProcessCalculation), new PropertyMetadata(null));
        /// <summary>
        /// TestData is the input whose CalibrationRecords are indexed by UUTIndex; while it is null
        /// the lists are not rebuilt.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(UcTemperatureCalculationProcessCalculation), new     PropertyMetadata(null));

        /// <summary>
        /// -1 marks a UUT not yet chosen; both SetGroupsAndRoundTrips and SetSelectionDataInfo test
        /// for it.
        /// </summary>
        private int _UUTIndex = -1;
        /// <summary>
        /// Position in the set-point list, used to index SetPointDatas in each overload below; -1
        /// until a point is chosen.
        /// </summary>
        private int _PointIndex = -1;
        /// <summary>
        /// Zero-based number parsed from the selected group's text, not its list position; while -1
        /// it blocks SetSelectionDataInfo.
        /// </summary>
        private int _GroupIndex = -1;
        /// <summary>
        /// Last group list position, reapplied after Groups is rebuilt so the same slot stays
        /// selected while it still exists.
        /// </summary>
        private int _SelectionGroup = 0;
        /// <summary>
        /// Direction list position, reapplied after RoundTrips is rebuilt.
        /// </summary>
        private int _SelectionRoundTrip = 0;

        #region 属性

        public int UUTIndex
        {
            get { return _UUTIndex; }
            set { _UUTIndex = value; }
        }
        public int PointIndex
        {
            get { return _PointIndex; }
            set { _PointIndex = value; }
        }
        public int GroupIndex
        {
            get { return _GroupIndex; }
            set { _GroupIndex = value; }
        }
        public int SelectionGroup
        {
            get { return _SelectionGroup; }
            set { _SelectionGroup = value; }
        }
        public int SelectionRoundTrip
        {
            get { return _SelectionRoundTrip; }
            set { _SelectionRoundTrip = value; }
        }

        public ObservableCollection<string> Groups
        {
            get { return (ObservableCollection<string>)GetValue(GroupsProperty); }
            set { SetValue(GroupsProperty, value); }

        }
        public ObservableCollection<string> RoundTrips
        {
            get { return (ObservableCollection<string>)GetValue(RoundTripsProperty); }
            set { SetValue(RoundTripsProperty, value); }
        }

        public ObservableCollection<int> SelectionDataInfo
        {
            get { return (ObservableCollection<int>)GetValue(SelectionDataInfoProperty); }
            set { SetValue(SelectionDataInfoProperty, value); }
        }

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }
        #endregion

        #region 事件

        /// <summary>
        /// Keeps the previous UUTIndex when the selection is cleared but still rebuilds; the lists
        /// are rebuilt first so SetSelectionDataInfo reads the new Groups and RoundTrips.
        /// </summary>
        private void uutcb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (uutcb.SelectedValue != null)
            {
                this.UUTIndex = uutcb.SelectedIndex;
            }
            SetGroupsAndRoundTrips();
            SetSelectionDataInfo();
        }

        /// <summary>
        /// Same flow as the UUT handler, for the set point; a new point can change the group list
        /// because groups come from that point's round-trip data.
        /// </summary>
        private void pointcb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (pointcb.SelectedValue != null)
            {
                this.PointIndex = pointcb.SelectedIndex;
            }
            SetGroupsAndRoundTrips();
            SetSelectionDataInfo();
        }

        private void groupcb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (groupcb.SelectedItem != null)
            {
                // Strips every run of non-digits, so a label such as "Group 3" yields "3" and
                // GroupIndex 2; digits spread through the text are joined, and a label with none
                // gives an empty string that Convert.ToInt32 rejects with a FormatException.
                string StrEndAsignString = Regex.Replace(groupcb.SelectedItem.ToString(), "[^0-9]+", "");
                this.GroupIndex = Convert.ToInt32(StrEndAsignString) - 1;
                // The list position is kept apart from the parsed number so a rebuild can restore
                // the same slot even when the two differ.
                this.SelectionGroup = groupcb.SelectedIndex;
            }
            SetSelectionDataInfo();
        }

        /// <summary>
        /// The direction is read straight from the combo inside SetSelectionDataInfo, so nothing
        /// needs storing here.
        /// </summary>
        private void roundtripcb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetSelectionDataInfo();
        }
        #endregion

        /// <summary>
        /// Builds the selection only when UUT, point and group are set and a direction item is
        /// selected; otherwise the previous SelectionDataInfo is left in place.
        /// </summary>
        private void SetSelectionDataInfo()
        {
            if (this.UUTIndex != -1 && this.PointIndex != -1 && this.GroupIndex != -1 && roundtripcb.SelectedItem != null)
            {
                // A fresh collection is assigned before the items are added, so the property
                // change is raised on every rebuild even when the four values repeat.
                this.SelectionDataInfo = new ObservableCollection<int>();
                this.SelectionDataInfo.Add(this.UUTIndex);
                this.SelectionDataInfo.Add(this.PointIndex);
                this.SelectionDataInfo.Add(this.GroupIndex);
                // Direction 0 means the selected item equals the first RoundTrips entry, which is
                // the ascending label for round-trip data or the single label otherwise; any other
                // item, or an empty Groups, gives 1.
                if (this.Groups.Count > 0 && roundtripcb.SelectedItem.ToString() == RoundTrips[0])
                {
                    this.SelectionDataInfo.Add(0);//正
                }
                else
                {
                    this.SelectionDataInfo.Add(1);//反
                }
            }
        }

        /// <summary>
        /// Last as-found data resolved by the switch below, held as the base type; the rest of the
        /// rebuild reads IsRoundTrip from it.
        /// </summary>
        private TemperatureTestData _testdata;
        public TemperatureTestData testdata { get { return _testdata; } set { _testdata = value; } }


        /// <summary>
        /// Runs only with TestData and both indices set. It replaces both lists and fills Groups
        /// through the overload for the as-found data's type. It then fills RoundTrips and
        /// reselects the saved positions.
        /// </summary>
        private void SetGroupsAndRoundTrips()
        {
            if (TestData != null && this.UUTIndex != -1 && this.PointIndex != -1)
            {
                this.Groups = new ObservableCollection<string>();
                this.RoundTrips = new ObservableCollection<string>();
                // Chooses by the string form of AsFoundData compared with full type names; the
                // cast in each case picks the matching overload at compile time.
                switch (TestData.CalibrationRecords[this.UUTIndex].AsFoundData.ToString())
                {
                    case "Cal2.DomainModel.Calibration.TestData.Temperatures.JJG141_2013_TestData":
                        testdata = TestData.CalibrationRecords[this.UUTIndex].AsFoundData as JJG141_2013_TestData;
                        SetGroupsAndRoundTrips(testdata as JJG141_2013_TestData);
                        break;
                    case "Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1637_2017_TestData":
                        testdata = TestData.CalibrationRecords[this.UUTIndex].AsFoundData as JJF1637_2017_TestData;
                        SetGroupsAndRoundTrips(testdata as JJF1637_2017_TestData);
                        break;
                    case "Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1262_2010_TestData":
                        testdata = TestData.CalibrationRecords[this.UUTIndex].AsFoundData as JJF1262_2010_TestData;
                        SetGroupsAndRoundTrips(testdata as JJF1262_2010_TestData);
                        break;
                    case "Cal2.DomainModel.Calibration.TestData.Temperatures.JJG351_1996_TestData":
                        testdata = TestData.CalibrationRecords[this.UUTIndex].AsFoundData as JJG351_1996_TestData;
                        SetGroupsAndRoundTrips(testdata as JJG351_1996_TestData);
                        break;
                    case "Cal2.DomainModel.Calibration.TestData.Temperatures.JJG368_2000_TestData":
                        testdata = TestData.CalibrationRecords[this.UUTIndex].AsFoundData as JJG368_2000_TestData;
                        SetGroupsAndRoundTrips(testdata as JJG368_2000_TestData);
                        break;
                    case "Cal2.DomainModel.Calibration.TestData.Temperatures.JJG75_1995_TestData":
                        testdata = TestData.CalibrationRecords[this.UUTIndex].AsFoundData as JJG75_1995_TestData;
                        SetGroupsAndRoundTrips(testdata as JJG75_1995_TestData);
                        break;
                    case "Cal2.DomainModel.Calibration.TestData.Temperatures.JJG229_2010_TestData":
                        testdata = TestData.CalibrationRecords[this.UUTIndex].AsFoundData as JJG229_2010_TestData;
                        SetGroupsAndRoundTrips(testdata as JJG229_2010_TestData);
                        break;
                    case "Cal2.DomainModel.Calibration.TestData.Temperatures.ThermistorThermometerTestData":
                        testdata = TestData.CalibrationRecords[this.UUTIndex].AsFoundData as ThermistorThermometerTestData;
                        SetGroupsAndRoundTrips(testdata as ThermistorThermometerTestData);
                        break;
                    // With no match Groups stays empty and testdata keeps whatever an earlier call
                    // stored, which then decides RoundTrips.
                    default:
                        break;
                }
                if (testdata != null)
                {
                    // Round-trip data offers ascending then descending, so position 0 is
                    // ascending; other data offers a single entry.
                    if (testdata.IsRoundTrip)
                    {
                        this.RoundTrips.Add(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_CALCULATIONPROCESS_ASC"));
                        this.RoundTrips.Add(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_CALCULATIONPROCESS_DESC"));
                    }
                    else
                    {
                        this.RoundTrips.Add(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_CALCULATIONPROCESS_SINGLE"));
                    }
                }
                // A saved group position equal to or greater than the count falls back to 0, so
                // the group combo does not keep a position outside the list.
                if (SelectionGroup >= this.Groups.Count)
                {
                    // When this changes the selection, groupcb_SelectionChanged runs and re-parses
                    // GroupIndex from the newly selected item.
                    groupcb.SelectedIndex = 0;
                }
                else
                {
                    groupcb.SelectedIndex = SelectionGroup;
                }
                // A saved direction position greater than the count falls back to 0; when the
                // assignment changes the selection, roundtripcb_SelectionChanged rebuilds
                // SelectionDataInfo.
                if (SelectionRoundTrip > this.RoundTrips.Count)
                {
                    roundtripcb.SelectedIndex = 0;
                }
                else
                {
                    roundtripcb.SelectedIndex = SelectionRoundTrip;
                }
            }
        }

        /// <summary>
        /// Adds the GroupBindingString of each round-trip entry of the chosen set point to Groups
        /// in stored order, reading the point as NobleMetalTCSetPointDataFinalResult.
        /// </summary>
        private void SetGroupsAndRoundTrips(JJG141_2013_TestData testdata)
        {
            NobleMetalTCSetPointDataFinalResult jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013 = testdata.TestItemOfIndicator.SetPointDatas[this.PointIndex] as NobleMetalTCSetPointDataFinalResult;
            for (int i = 0; i < jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013.RoundTripSetPointData.Count; i++)
            {
                string StrGroup = jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013.RoundTripSetPointData[i].GroupBindingString;
                this.Groups.Add(StrGroup);
            }
        }

        /// <summary>
        /// Same loop, reading the point as CheapMetalTCSetPointDataFinalResult.
        /// </summary>
        private void SetGroupsAndRoundTrips(JJF1637_2017_TestData testdata)
        {
            CheapMetalTCSetPointDataFinalResult jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013 = testdata.TestItemOfIndicator.SetPointDatas[this.PointIndex] as CheapMetalTCSetPointDataFinalResult;
            for (int i = 0; i < jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013.RoundTripSetPointData.Count; i++)
            {
                string StrGroup = jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013.RoundTripSetPointData[i].GroupBindingString;
                this.Groups.Add(StrGroup);
            }
        }
        /// <summary>
        /// Same loop, reading the point as SheathedTCSetPointDataFinalResult.
        /// </summary>
        private void SetGroupsAndRoundTrips(JJF1262_2010_TestData testdata)
        {
            SheathedTCSetPointDataFinalResult jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013 = testdata.TestItemOfIndicator.SetPointDatas[this.PointIndex] as SheathedTCSetPointDataFinalResult;
            for (int i = 0; i < jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013.RoundTripSetPointData.Count; i++)
            {
                string StrGroup = jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013.RoundTripSetPointData[i].GroupBindingString;
                this.Groups.Add(StrGroup);
            }
        }

        /// <summary>
        /// Same loop, and like the JJF1637_2017 overload it reads the point as
        /// CheapMetalTCSetPointDataFinalResult.
        /// </summary>
        private void SetGroupsAndRoundTrips(JJG351_1996_TestData testdata)
        {
            CheapMetalTCSetPointDataFinalResult jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013 = testdata.TestItemOfIndicator.SetPointDatas[this.PointIndex] as CheapMetalTCSetPointDataFinalResult;
            for (int i = 0; i < jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013.RoundTripSetPointData.Count; i++)
            {
                string StrGroup = jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013.RoundTripSetPointData[i].GroupBindingString;
                this.Groups.Add(StrGroup);
            }
        }
        /// <summary>
        /// Same loop, reading the point as TTCSetPointDataFinalResult.
        /// </summary>
        private void SetGroupsAndRoundTrips(JJG368_2000_TestData testdata)
        {
            TTCSetPointDataFinalResult jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013 = testdata.TestItemOfIndicator.SetPointDatas[this.PointIndex] as TTCSetPointDataFinalResult;
            for (int i = 0; i < jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013.RoundTripSetPointData.Count; i++)
            {
                string StrGroup = jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013.RoundTripSetPointData[i].GroupBindingString;
                this.Groups.Add(StrGroup);
            }
        }
        /// <summary>
        /// Same loop, reading the point as STDSTCSetPointDataFinalResult.
        /// </summary>
        private void SetGroupsAndRoundTrips(JJG75_1995_TestData testdata)
        {
            STDSTCSetPointDataFinalResult jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013 = testdata.TestItemOfIndicator.SetPointDatas[this.PointIndex] as STDSTCSetPointDataFinalResult;
            for (int i = 0; i < jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013.RoundTripSetPointData.Count; i++)
            {
                string StrGroup = jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013.RoundTripSetPointData[i].GroupBindingString;
                this.Groups.Add(StrGroup);
            }
        }
        /// <summary>
        /// Same loop, reading the point as RTDSetPointDataFinalResult.
        /// </summary>
        private void SetGroupsAndRoundTrips(JJG229_2010_TestData testdata)
        {
            RTDSetPointDataFinalResult jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013 = testdata.TestItemOfIndicator.SetPointDatas[this.PointIndex] as RTDSetPointDataFinalResult;
            for (int i = 0; i < jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013.RoundTripSetPointData.Count; i++)
            {
                string StrGroup = jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013.RoundTripSetPointData[i].GroupBindingString;
                this.Groups.Add(StrGroup);
            }
        }
        /// <summary>
        /// Same loop, reading the point as ThermistorThermometerSetPointDataFinalResult.
        /// </summary>
        private void SetGroupsAndRoundTrips(ThermistorThermometerTestData testdata)
        {
            ThermistorThermometerSetPointDataFinalResult jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013 = testdata.TestItemOfIndicator.SetPointDatas[this.PointIndex] as ThermistorThermometerSetPointDataFinalResult;
            for (int i = 0; i < jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013.RoundTripSetPointData.Count; i++)
            {
                string StrGroup = jJG141_2013_TestDataItemTDataPointNobleMetalTCJJG141_2013.RoundTripSetPointData[i].GroupBindingString;
                this.Groups.Add(StrGroup);
            }
        }
    }
}
