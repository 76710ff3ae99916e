/*
 * Drives one unit's calibration panel for the JJG875_2019 test data type, which it keeps in two
 * objects: UUTTestData, built per unit from the calibration profile, and OtherItemTestData, which
 * may come from an existing record. Zero-shift and static-pressure zero readings are worked out on
 * OtherItemTestData and then copied into UUTTestData before it recalculates. Focus-loss handlers
 * pick their work by the sender's type and run it through the dispatcher. Last-time calibration
 * data is loaded either through a dialog the user confirms or automatically from the newest recent
 * passing record.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;
using Cal2.Wpf.Modules.DataProgramBase.Controls;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System;
using System.Linq;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.JJG875_2019_ViewModels
{
    /// <summary>
    /// Every test-data access casts to JJG875_2019_TestData, so both UUTTestData and
    /// OtherItemTestData are expected to hold that type.
    /// </summary>
    public class JJG875_2019_DigitalPressureGaugeTestPanelViewModel : DigitalPressureGaugeTestPanelViewModelBase
    {
        #region Constructors

        public JJG875_2019_DigitalPressureGaugeTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// 若部分數據資料於畫面只需讓當下的 Station UUTTestData，則需修改此部分。
        /// </summary>
        public override void CalibrationDataLostFocus(object sender)
        {
            // The base handling runs first; the type-specific updates below follow it.
            base.CalibrationDataLostFocus(sender);

            base.DispatcherInvoke(() =>
            {
                // A set-point row is assigned into the unit's test data before Calculate runs on
                // it, and only then gets its finish time. When the sender is a panel, the five
                // zero-shift readings are copied from OtherItemTestData and the zero shift is
                // recalculated.
                if (sender is RoundTripDigitalPressureGaugeSetPointData)
                {
                    (this.UUTTestData as JJG875_2019_TestData).AssignmentData(sender as RoundTripDigitalPressureGaugeSetPointData);
                    (sender as RoundTripDigitalPressureGaugeSetPointData).Calculate();
                    (sender as RoundTripDigitalPressureGaugeSetPointData).FinishTestDate = DateTime.Now;
                }
                else if (sender is JJG875_2019_DigitalPressureGaugeTestPanelViewModel)
                {
                    (this.UUTTestData as JJG875_2019_TestData).FirstZeroShiftValue = (this.OtherItemTestData as JJG875_2019_TestData).FirstZeroShiftValue;
                    (this.UUTTestData as JJG875_2019_TestData).SecondZeroShiftValue = (this.OtherItemTestData as JJG875_2019_TestData).SecondZeroShiftValue;
                    (this.UUTTestData as JJG875_2019_TestData).ThirdZeroShiftValue = (this.OtherItemTestData as JJG875_2019_TestData).ThirdZeroShiftValue;
                    (this.UUTTestData as JJG875_2019_TestData).FourthZeroShiftValue = (this.OtherItemTestData as JJG875_2019_TestData).FourthZeroShiftValue;
                    (this.UUTTestData as JJG875_2019_TestData).FifthZeroShiftValue = (this.OtherItemTestData as JJG875_2019_TestData).FifthZeroShiftValue;
                    (this.UUTTestData as JJG875_2019_TestData).SetZeroShiftValue();
                    (this.UUTTestData as JJG875_2019_TestData).CalculateZeroShift();
                }
            });
        }

        public override void CalibrationDataLastTimeLostFocus(object sender)
        {
            // Same pattern as the first-time handler, but after the assignment only the stability
            // data of that single set point is recalculated.
            base.CalibrationDataLastTimeLostFocus(sender);

            base.DispatcherInvoke(() =>
            {
                if (sender is RoundTripDigitalPressureGaugeSetPointData)
                {
                    (this.UUTTestData as JJG875_2019_TestData).AssignmentData(sender as RoundTripDigitalPressureGaugeSetPointData);
                    (this.UUTTestData as JJG875_2019_TestData).CalculateSingleSetPointStabilityData(sender as RoundTripDigitalPressureGaugeSetPointData);
                }
            });
        }

        /// <summary>
        /// 上次检定数据输入
        /// </summary>
        public override void GetCalibrationDataLastTime()
        {
            // Only in the non-traditional model with station support does the station owning this
            // panel refresh the panel's unit info, before the dialog below is built from UUTInfo.
            if (!this.TestConfiguration.UsingTraditionalModel && base.TestProgramViewModel.IsSupportStation)
            {
                var tpStation = base.TestProgramViewModel.TestProgramStations.FirstOrDefault(t => t.UUTPanel == this);

                if (tpStation != null)
                    tpStation.UpdateUUTPanelUUTInfo();
            }

            // The dialog's view model gets the unit info and the current profile;
            // vm.CalibrationDataView holds the user's choice afterwards.
            var vm = new GetLastTimePressureDataViewModel(UUTInfo, this.UUTTestData.Profile);

            var dResult = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_GetLastTimePressureData", vm);

            // dResult is a nullable bool, so null and false both skip the load; only an explicit
            // true continues.
            if (dResult != null && dResult == true)
            {
                // Turns the chosen view row into a full calibration record by reading its data and
                // building the record from it.
                var calRecord = Cal2.DataAccess.DataClass.CalibrationDataDAO.CreateCalibrationRecord(Cal2.DataAccess.DataClass.CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(vm.CalibrationDataView));
                // The as cast yields null if the stored record holds a different test data type.
                var testData = calRecord.TestData as JJG875_2019_TestData;
                (this.UUTTestData as JJG875_2019_TestData).InitialCalibrationDataLastTime(testData);
                ShowCalDataLastTimeInfo(calRecord);
            }
        }

        public override void AutoGetCalibrationDataLastTime()
        {
            // Nothing happens unless the unit has both a calibration interval and an interval date
            // type.
            if (UUTInfo != null && UUTInfo.CalInterval != null && UUTInfo.CalIntervalDateType != null)
            {
                // Here the view model is built with ScannerDataSubType.FactoryNo and its candidate
                // list is used directly, with no dialog.
                var vm = new GetLastTimePressureDataViewModel(UUTInfo, this.UUTTestData.Profile, ScannerDataSubType.FactoryNo);
                // A TimeSpan from now to the due date one interval ahead. For example, an interval
                // that puts the due date a year away gives about 365 days.
                var calIntervalDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(DateTime.Now, UUTInfo.CalInterval.Value, UUTInfo.CalIntervalDateType) - DateTime.Now;

                // Picks the newest passing record dated no earlier than three months before now,
                // further reduced by that span. With a one-year interval this accepts records from
                // about the last fifteen months.
                var calibraionDataView = vm?.CalibrationDataViewList?
                    .OrderByDescending(t => t.CalDate)
                    .FirstOrDefault(t => t.CalDate >= (DateTime.Now.AddMonths(-3) - calIntervalDate) && t.TestResultStatus == CalibrationRecordTestItemStatus.Pass);

                // If no record qualifies, the current test data is left unchanged.
                if (calibraionDataView != null)
                {
                    var calRecord = Cal2.DataAccess.DataClass.CalibrationDataDAO.CreateCalibrationRecord(Cal2.DataAccess.DataClass.CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(calibraionDataView));
                    var testData = calRecord.TestData as JJG875_2019_TestData;
                    (this.UUTTestData as JJG875_2019_TestData).InitialCalibrationDataLastTime(testData);
                    ShowCalDataLastTimeInfo(calRecord);
                }
            }
        }

        /// <summary>
        /// 每顆UUT建立TEST Model
        /// </summary>
        public override void InitializeTestData()
        {
            // Without a calibration profile, no test data is created at all.
            if (base.TestProgramViewModel.CalibrationProfile != null)
            {
                var pGaugeInfo = UUTInfo as DigitalPressureGaugeInfo;
                // The accuracy setting comes from the global digital-pressure-gauge parameters,
                // not from the unit.
                this.UUTTestData = new JJG875_2019_TestData(UUTInfo as PressureGaugeInfo, base.TestProgramViewModel.CalibrationProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                // Only the configured calibration items whose ServiceCondition matches the gauge's
                // are kept.
                var calibrationItems = new System.Collections.ObjectModel.ObservableCollection<CalibrationItem>(this.TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition));
                this.UUTTestData.InitialCalibrationItems(calibrationItems);

                // OtherItemTestData exists only if InitializeOtherItemTestData already ran. It
                // then receives the current profile and the same filtered item collection instance
                // as UUTTestData.
                if (this.OtherItemTestData != null)
                {
                    this.OtherItemTestData.Profile = base.TestProgramViewModel.CalibrationProfile;
                    this.OtherItemTestData.InitialCalibrationItems(calibrationItems);
                }
            }
        }

        public override void InitializeOtherItemTestData()
        {
            var pGaugeInfo = UUTInfo as DigitalPressureGaugeInfo;

            // A fresh test-data object is made when there is no record or the record has neither
            // as-left nor as-found data. Otherwise the record's data is reused, with as-left
            // preferred over as-found.
            if (this.CalRecord == null || (this.CalRecord.AsLeftData == null && this.CalRecord.AsFoundData == null))
            {
                this.OtherItemTestData = new JJG875_2019_TestData(pGaugeInfo, base.TestProgramViewModel.CalibrationProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            }
            else
            {
                if (this.CalRecord.AsLeftData != null)
                    this.OtherItemTestData = this.CalRecord.AsLeftData;
                else
                    this.OtherItemTestData = this.CalRecord.AsFoundData;
            }

            // Reused record data gets the current gauge info, replacing whatever unit info it
            // carried.
            this.OtherItemTestData.UUTInfo = pGaugeInfo;

            // A separate filtered collection is built here, using the same ServiceCondition match
            // as InitializeTestData.
            this.OtherItemTestData.InitialCalibrationItems(new System.Collections.ObjectModel.ObservableCollection<CalibrationItem>(this.TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
            (this.OtherItemTestData as JJG875_2019_TestData).InitializeZeroShiftData();
            (this.OtherItemTestData as JJG875_2019_TestData).InitializeStaticPressureZeroPercentData();
        }

        /// <summary>
        /// Overrides the base factory so that the test data it creates is JJG875_2019_TestData,
        /// built from the given profile and accuracy.
        /// </summary>
        protected override TestDataBase CreateTestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
        {
            // The unit info is passed as a gauge info; for any other info type the cast gives null.
            return new JJG875_2019_TestData(uutInfo as PressureGaugeInfo, profile, accuracy);
        }

        /// <summary>
        /// 數位顯示器是
        /// 第一列零位-靜態壓力第一點零值力
        /// 第二列零位-靜態壓力第二點零值力
        /// 第三列零位-靜態壓力第三點零值力
        /// 第四列零位-靜態壓力第四點零值力
        /// 第五列零位-靜態壓力第五點零值力
        /// </summary>
        public override void SetZeroShiftValue()
        {
            (this.OtherItemTestData as JJG875_2019_TestData).SetZeroShiftValue();
            (this.UUTTestData as JJG875_2019_TestData).FirstZeroShiftValue = (this.OtherItemTestData as JJG875_2019_TestData).FirstZeroShiftValue;
            (this.UUTTestData as JJG875_2019_TestData).SecondZeroShiftValue = (this.OtherItemTestData as JJG875_2019_TestData).SecondZeroShiftValue;
            (this.UUTTestData as JJG875_2019_TestData).ThirdZeroShiftValue = (this.OtherItemTestData as JJG875_2019_TestData).ThirdZeroShiftValue;
            (this.UUTTestData as JJG875_2019_TestData).FourthZeroShiftValue = (this.OtherItemTestData as JJG875_2019_TestData).FourthZeroShiftValue;
            (this.UUTTestData as JJG875_2019_TestData).FifthZeroShiftValue = (this.OtherItemTestData as JJG875_2019_TestData).FifthZeroShiftValue;
            (this.UUTTestData as JJG875_2019_TestData).SetZeroShiftValue();
        }

        /// <summary>
        /// 數位顯示器是
        /// 第一列零位-靜態壓力第一點
        /// 第二列零位-靜態壓力第二點
        /// 第三列零位-靜態壓力第三點
        /// </summary>
        public override void SetStaticPressureZeroPercentValue()
        {
            (this.OtherItemTestData as JJG875_2019_TestData).SetStaticPressureZeroPercentValue();
            (this.UUTTestData as JJG875_2019_TestData).FirstStaticPressureZeroValue = (this.OtherItemTestData as JJG875_2019_TestData).FirstStaticPressureZeroValue;
            (this.UUTTestData as JJG875_2019_TestData).SecondStaticPressureZeroValue = (this.OtherItemTestData as JJG875_2019_TestData).SecondStaticPressureZeroValue;
            (this.UUTTestData as JJG875_2019_TestData).ThirdStaticPressureZeroValue = (this.OtherItemTestData as JJG875_2019_TestData).ThirdStaticPressureZeroValue;
            (this.UUTTestData as JJG875_2019_TestData).SetStaticPressureZeroPercentValue();
        }

        #endregion
    }
}
