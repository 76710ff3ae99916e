/*
 * View model for one pressure transmitter UUT panel, backed by JJG882_2004_TestData. It keeps two
 * data objects. UUTTestData holds set-point readings, and OtherItemTestData holds other items such
 * as static pressure, which comes from a calibration record when one exists. When the panel itself
 * loses focus, the static pressure strings are copied from OtherItemTestData into UUTTestData, and
 * then that copy is assessed. TempStaticPressureData and TempStaticPressure keep the static
 * pressure settings, and InitializeOtherItemTestData reuses them when it builds fresh data.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels
{
    public class PressureTransmitterTestPanelViewModel:PressureTransmitterTestPanelViewModelBase
    {

        #region 构造
        public PressureTransmitterTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {

        }
        #endregion

        #region 重写父类的虚方法
        /// <summary>
        /// 如果选择了静压值
        /// </summary>
        protected override void StaticPressureTypeSelectedChanged()
        {
            // Any other data type, or null, ends the handler.
            var td = OtherItemTestData as JJG882_2004_TestData;
            if (td == null)
                return;
            // Acts only when the static pressure item is being calibrated and the sensor type is
            // D; the cast means UUTInfo must be a PressureTransmitterInfo.
            if (td.TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration
                && ((PressureTransmitterInfo)td.UUTInfo).SensorType == PressureSensorType.D)
            {
                // Missing static pressure settings are created with LowerValueChange as the change
                // type.
                if (td.StaticPressureValue == null)
                    td.StaticPressureValue = new StaticPressureSetPointData { StaticPressureValueChangeType = DomainModel.StaticPressureType.LowerValueChange };
                // Captured only when still null, so the first value seen is kept for later fresh
                // data.
                if (TempStaticPressureData == null)
                    TempStaticPressureData = td.StaticPressureValue;
                // Only RangeValueChange shows the upper range value; for example, the default
                // LowerValueChange leaves it hidden.
                IsShowUpperRangeValue = td.StaticPressureValue.StaticPressureValueChangeType == DomainModel.StaticPressureType.RangeValueChange;
            }
        }
        /// <summary>
        /// 测得静压变化值，并添加至静压设置点数据
        /// </summary>
        protected override void StaticPressureTextChanged()
        {
            var td = OtherItemTestData as JJG882_2004_TestData;
            if (td == null)
                return;
            if (td.TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration
                    && ((PressureTransmitterInfo)td.UUTInfo).SensorType == PressureSensorType.D)
            {
                if (td.StaticPressure == null)
                {
                    // With no static pressure entered yet, it defaults to 1 MPa.
                    td.StaticPressure = new Pressure(1, "MPa");
                }
                if (TempStaticPressure == null)
                    TempStaticPressure = td.StaticPressure;
            }
        }


        protected override void CalibrationDataLostFocus(object sender)
        {
            // Work is handed to DispatcherInvoke, and the sender decides what runs.
            DispatcherInvoke(() =>
            {
                // A set-point row is first written into UUTTestData, then recalculated and stamped
                // with the finish time, in that order. If the panel itself is the sender, the
                // static pressure strings and zero tolerance are copied from OtherItemTestData
                // into UUTTestData, and then the static pressure result is assigned and judged.
                if (sender is RoundTripPressureTransmitterSetPointData)
                {
                    (UUTTestData as JJG882_2004_TestData).AssignmentData((RoundTripPressureTransmitterSetPointData)sender);
                    (sender as RoundTripPressureTransmitterSetPointData).Calculate();
                    (sender as RoundTripPressureTransmitterSetPointData).FinishTestDate = DateTime.Now;
                }
                else if (sender is PressureTransmitterTestPanelViewModel)
                {
                    (UUTTestData as JJG882_2004_TestData).StaticPressureValue.LowerUnderAtmosphereValueStr = (OtherItemTestData as JJG882_2004_TestData).StaticPressureValue.LowerUnderAtmosphereValueStr;
                    (UUTTestData as JJG882_2004_TestData).StaticPressureValue.LowerUnderStaticPressureStr = (OtherItemTestData as JJG882_2004_TestData).StaticPressureValue.LowerUnderStaticPressureStr;
                    (UUTTestData as JJG882_2004_TestData).StaticPressureValue.UpperUnderAtmosphereValueStr = (OtherItemTestData as JJG882_2004_TestData).StaticPressureValue.UpperUnderAtmosphereValueStr;
                    (UUTTestData as JJG882_2004_TestData).StaticPressureValue.UpperUnderStaticPressureStr = (OtherItemTestData as JJG882_2004_TestData).StaticPressureValue.UpperUnderStaticPressureStr;
                    (UUTTestData as JJG882_2004_TestData).ToleranceOfStaticPressureZeroStr = (OtherItemTestData as JJG882_2004_TestData).ToleranceOfStaticPressureZeroStr;
                    (UUTTestData as JJG882_2004_TestData).AssignmentStaticPressureData();
                    (UUTTestData as JJG882_2004_TestData).DoIsPassStaticPressure();
                }
            });
        }

        public override void InitializeTestData()
        {
            // With no calibration profile, nothing is built and UUTTestData keeps its previous
            // value.
            if (TestProgramViewModel.CalibrationProfile != null)
            {
                var pGaugeInfo = (PressureTransmitterInfo)UUTInfo;
                // Accuracy comes from the global pressure transmitter setting, not from the UUT.
                UUTTestData = (JJG882_2004_TestData)CreateTestData((PressureTransmitterInfo)UUTInfo, TestProgramViewModel.CalibrationProfile, DomainModel.TestConfiguration.GlobalParam.Instance.PressureTransmitter.Accuracy);
                IsElectricSignalData = ((PressureTransmitterInfo)UUTInfo).IsElectricSignalData;
                UUTUnitString = ((PressureTransmitterInfo)UUTInfo).GetOutputSignalUnit();
                // Only calibration items whose ServiceCondition matches the UUT's are loaded.
                UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
            }
        }
        public override void InitializeOtherItemTestData()
        {
            var pGaugeInfo = (PressureTransmitterInfo)UUTInfo;
            // Fresh data is built when there is no record or the record holds neither as-left nor
            // as-found data. This branch reads TempStaticPressureData, so it must be non-null
            // here.
            if (CalRecord == null || (CalRecord.AsLeftData == null && CalRecord.AsFoundData == null))
            {
                OtherItemTestData = (JJG882_2004_TestData)CreateTestData(pGaugeInfo, TestProgramViewModel.CalibrationProfile, DomainModel.TestConfiguration.GlobalParam.Instance.PressureTransmitter.Accuracy);
                ((JJG882_2004_TestData)OtherItemTestData).StaticPressureValue = new StaticPressureSetPointData { StaticPressureValueChangeType = TempStaticPressureData.StaticPressureValueChangeType };
                ((JJG882_2004_TestData)OtherItemTestData).StaticPressure = TempStaticPressure;
            }
            else
            {
                // As-left data takes precedence over as-found data when both exist.
                if (CalRecord.AsLeftData != null)
                    OtherItemTestData = CalRecord.AsLeftData;
                else
                   OtherItemTestData = CalRecord.AsFoundData;
            }
            // IsShowUpperRangeValue is refreshed only when static pressure settings exist;
            // otherwise it keeps its last value.
            if (OtherItemTestData != null && ((JJG882_2004_TestData)OtherItemTestData).StaticPressureValue != null)
                IsShowUpperRangeValue = ((JJG882_2004_TestData)OtherItemTestData).StaticPressureValue.StaticPressureValueChangeType == DomainModel.StaticPressureType.RangeValueChange;
            // Record data is re-pointed at this panel's UUT info before its items are loaded.
            OtherItemTestData.UUTInfo = pGaugeInfo;
            OtherItemTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
        }
        protected override TestDataBase CreateTestData(UUTBaseInfo uutInfo, DomainModel.Calibration.Profiles.CalibrationProfileBase profile, DomainModel.Calibration.AccuracyGradesSetting accuracy)
        {
           
           // Every data object this panel builds is JJG882_2004_TestData, which the hard casts
           // elsewhere in the class depend on.
           return new JJG882_2004_TestData(uutInfo as PressureTransmitterInfo, profile, accuracy);
        }
        #endregion

    }
}
