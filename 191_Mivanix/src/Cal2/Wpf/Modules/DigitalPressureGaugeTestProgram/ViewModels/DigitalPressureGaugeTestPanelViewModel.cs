/*
 * Drives one gauge's panel in the digital pressure gauge program, holding two JJG875_2005_TestData
 * objects. UUTTestData holds the set-point and stability readings, and OtherItemTestData holds the
 * zero-shift and static-pressure-zero items. Both objects take the calibration items whose service
 * condition matches the gauge's. The lost-focus handlers run the base handler first, then on the
 * dispatcher copy the edited data into UUTTestData and recalculate. Last-time data is loaded
 * through a dialog, after any matching remote station has refreshed the panel's gauge info. The
 * code assumes UUTInfo is a DigitalPressureGaugeInfo and that both data objects are
 * JJG875_2005_TestData.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Modules.DataProgramBase.Controls;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Selbera.Comm.Common;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// 压力检定调试面板ViewModel
    /// </summary>
    public class DigitalPressureGaugeTestPanelViewModel : DigitalPressureGaugeTestPanelViewModelBase
    {
        /// <summary>
        /// 类的初始化
        /// </summary>
        /// <param name="uutInfo">被测件的信息</param>
        /// <param name="testConfig">被测试的配置信息</param>
        /// <param name="ptpViewModel">压力测试程序的ViewModel</param>
        public DigitalPressureGaugeTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, Cal2.Wpf.Modules.TestProgramBase.ViewModels.PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo,testConfig, ptpViewModel)
        { }

        /// <summary>
        /// 校准数据失去焦点处理
        /// </summary>
        /// <param name="sender"></param>
        public override void CalibrationDataLostFocus(object sender)
        {
            base.CalibrationDataLostFocus(sender);
            DispatcherInvoke(() =>
            {
                // There are two kinds of sender: an edited round-trip set point, or the panel
                // itself after a zero-shift entry. In the panel case, the five zero-shift readings
                // are copied from OtherItemTestData into UUTTestData, and the shift value is set
                // before the zero shift is calculated.
                if (sender is RoundTripDigitalPressureGaugeSetPointData)
                {
                    // The set point is copied in before its own Calculate runs, and its finish
                    // time is then stamped with the local clock.
                    UUTTestData.AssignmentData(sender as RoundTripDigitalPressureGaugeSetPointData);

                    (sender as RoundTripDigitalPressureGaugeSetPointData).Calculate();
                    (sender as RoundTripDigitalPressureGaugeSetPointData).FinishTestDate = DateTime.Now;
                }
                else if (sender is DigitalPressureGaugeTestPanelViewModel)
                {
                    (UUTTestData as JJG875_2005_TestData).FirstZeroShiftValue = (OtherItemTestData as JJG875_2005_TestData).FirstZeroShiftValue;
                    (UUTTestData as JJG875_2005_TestData).SecondZeroShiftValue = (OtherItemTestData as JJG875_2005_TestData).SecondZeroShiftValue;
                    (UUTTestData as JJG875_2005_TestData).ThirdZeroShiftValue = (OtherItemTestData as JJG875_2005_TestData).ThirdZeroShiftValue;
                    (UUTTestData as JJG875_2005_TestData).FourthZeroShiftValue = (OtherItemTestData as JJG875_2005_TestData).FourthZeroShiftValue;
                    (UUTTestData as JJG875_2005_TestData).FifthZeroShiftValue = (OtherItemTestData as JJG875_2005_TestData).FifthZeroShiftValue;
                    (UUTTestData as JJG875_2005_TestData).SetZeroShiftValue();
                    (UUTTestData as JJG875_2005_TestData).CalculateZeroShift();
                }
            });
        }

        /// <summary>
        /// 稳定性数据失去焦点处理
        /// </summary>
        /// <param name="sender"></param>
        public override void CalibrationDataLastTimeLostFocus(object sender)
        {
            base.CalibrationDataLastTimeLostFocus(sender);
            // Only set-point senders are handled here: the point is copied into UUTTestData, and
            // then stability is computed for that single point.
            DispatcherInvoke(() =>
            {
                if (sender is RoundTripDigitalPressureGaugeSetPointData)
                {
                    UUTTestData.AssignmentData(sender as RoundTripDigitalPressureGaugeSetPointData);

                    (UUTTestData as JJG875_2005_TestData).CalculateSingleSetPointStabilityData(sender as RoundTripDigitalPressureGaugeSetPointData);
                }
            });
        }

       /// <summary>
        /// 获得上次校准数据
        /// </summary>
        public override void GetCalibrationDataLastTime()
        {
            //生成远程站后需更新UUT标准器信息
            if (!TestConfiguration.UsingTraditionalModel && TestProgramViewModel.IsSupportStation)
            {
                // The station is matched to this panel by name; if no station has this name, the
                // refresh is skipped and the dialog opens with the current info.
                var testStation = TestProgramViewModel.TestProgramStations.FirstOrDefault(t => t.Name == PanelName);
                if (testStation != null)
                {
                    testStation.UpdateUUTPanelUUTInfo();
                }
            }

            var vm = new GetLastTimePressureDataViewModel(UUTInfo, UUTTestData.Profile);
            // Data is loaded only when the dialog returns true; a false or null result leaves the
            // current test data untouched.
            var returnValue = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_GetLastTimePressureData", vm);
            if (returnValue.HasValue && returnValue.Value)
            {
                // The selected data view is turned back into a full record, and its test data is
                // cast so it can seed the current UUTTestData.
                CalibrationRecord calRecord = CalibrationDataDAO.CreateCalibrationRecord(CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(vm.CalibrationDataView));
                JJG875_2005_TestData rData = calRecord.TestData as JJG875_2005_TestData;
                (UUTTestData as JJG875_2005_TestData).InitialCalibrationDataLastTime(rData);
            }
        }

        /// <summary>
        /// 初始化压力测试数据
        /// </summary>
        public override void InitializeTestData()
        {
            // Without a calibration profile, the existing UUTTestData is kept as it is.
            if (TestProgramViewModel.CalibrationProfile != null)
            {
                DigitalPressureGaugeInfo pGaugeInfo = UUTInfo as DigitalPressureGaugeInfo;

                // The accuracy grade comes from the global digital pressure gauge settings, not
                // from the gauge info.
                UUTTestData = new JJG875_2005_TestData(UUTInfo as PressureGaugeInfo, TestProgramViewModel.CalibrationProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                UUTTestData.InitialCalibrationItems(
                    new ObservableCollection<CalibrationItem>(
                    TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)
                    ));
            }
        }

        public override void InitializeOtherItemTestData()
        {
            DigitalPressureGaugeInfo pGaugeInfo = UUTInfo as DigitalPressureGaugeInfo;
            //初始化溯源值数据
            if (CalRecord == null || (CalRecord.AsLeftData == null && CalRecord.AsFoundData == null))
            {
                OtherItemTestData = new JJG875_2005_TestData(pGaugeInfo, TestProgramViewModel.CalibrationProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            }
            else
            {
                if (CalRecord.AsLeftData != null) OtherItemTestData = CalRecord.AsLeftData;
                else OtherItemTestData = CalRecord.AsFoundData;
            }
            // UUTInfo is set again so that data reused from the record points at the current
            // gauge.
            OtherItemTestData.UUTInfo = pGaugeInfo;
            // The items are filtered the same way as in InitializeTestData, and the zero-shift and
            // static-pressure-zero data are prepared only after the items are in place.
            OtherItemTestData.InitialCalibrationItems(
                new ObservableCollection<CalibrationItem>(
                TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)
                ));
            (OtherItemTestData as JJG875_2005_TestData).InitializeZeroShiftData();
            (OtherItemTestData as JJG875_2005_TestData).InitializeStaticPressureZeroPercentData();
        }



        /// <summary>
        /// 创建校准数据
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <param name="profile"></param>
        /// <param name="accuracy"></param>
        /// <returns></returns>
        protected override TestDataBase CreateTestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
        {
            // The gauge info is cast to PressureGaugeInfo; any other kind reaches the
            // constructor as null.
            return new JJG875_2005_TestData(uutInfo as PressureGaugeInfo, profile, accuracy);
        }

        /// <summary>
        /// 设置零点漂移值
        /// </summary>
        public override void SetZeroShiftValue()
        {
            (OtherItemTestData as JJG875_2005_TestData).SetZeroShiftValue();
        }

        /// <summary>
        /// This delegates to OtherItemTestData, as SetZeroShiftValue does, because both items live
        /// there rather than in UUTTestData.
        /// </summary>
        public override void SetStaticPressureZeroPercentValue()
        {
            (OtherItemTestData as JJG875_2005_TestData).SetStaticPressureZeroPercentValue();
        }
    }
}
