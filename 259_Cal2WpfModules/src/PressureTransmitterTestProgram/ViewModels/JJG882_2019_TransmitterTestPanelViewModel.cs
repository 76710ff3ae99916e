/*
 * Drives the test panel for one instrument under the 2019 transmitter procedure, keeping two
 * JJG882_2019_TestData objects: UUTTestData holds the pressure set points and OtherItemTestData
 * holds the static-pressure item. InitializeTestData and InitializeOtherItemTestData build them.
 * The second one either starts fresh or reuses a stored calibration record's as-left or as-found
 * data. The static-pressure handlers act only while that item is being calibrated and the sensor
 * type is D; they fill in defaults and remember the first values seen in TempStaticPressureData
 * and TempStaticPressure, which new other-item data later take over. On a lost-focus event from
 * the panel itself, CalibrationDataLostFocus copies the static-pressure values from
 * OtherItemTestData into UUTTestData and judges them again.
 */
using System;
using System.Linq;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Util;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.Profiles;
using System.Windows;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using System.Xml.Serialization;
using Cal2.Wpf.Modules.PressureTransmitterTestProgram.Views;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Metro;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels
{
    public class JJG882_2019_TransmitterTestPanelViewModel : PressureTransmitterTestPanelViewModelBase
    {
        public JJG882_2019_TransmitterTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            CalculateStaticPressureToleranceCommand = new DelegateCommand(CalculateStaticPressureTolerance);
        }

        public IDelegateCommand CalculateStaticPressureToleranceCommand { get; private set; }

        protected override void StaticPressureTypeSelectedChanged()
        {
            if ((OtherItemTestData as JJG882_2019_TestData) == null)
                return;

            // This guard is shared with StaticPressureTextChanged and
            // CalculateStaticPressureTolerance: the static-pressure item must not be
            // NotCalibration and the sensor type must be D, otherwise nothing changes.
            if ((OtherItemTestData as JJG882_2019_TestData).TestItemOfStaticPressure !=
                CalibrationRecordTestItemStatus.NotCalibration &&
                (OtherItemTestData.UUTInfo as PressureTransmitterInfo).SensorType == PressureSensorType.D) 
            {
                // Missing static-pressure set point data get a default whose change type is
                // LowerValueChange.
                if ((OtherItemTestData as JJG882_2019_TestData).StaticPressureValue == null)
                    (OtherItemTestData as JJG882_2019_TestData).StaticPressureValue = new StaticPressureSetPointData() {
                        StaticPressureValueChangeType = StaticPressureType.LowerValueChange
                    };
                   
                // Assigned only while null, so TempStaticPressureData keeps the first
                // StaticPressureValue seen; InitializeOtherItemTestData reads its change type when
                // it builds fresh data.
                if (TempStaticPressureData == null)
                    TempStaticPressureData = (OtherItemTestData as JJG882_2019_TestData).StaticPressureValue;

                // The upper range value is shown only for RangeValueChange, so the
                // LowerValueChange default keeps it hidden.
                this.IsShowUpperRangeValue = (OtherItemTestData as JJG882_2019_TestData).StaticPressureValue.StaticPressureValueChangeType ==
                    StaticPressureType.RangeValueChange;
            }
        }

        protected override void StaticPressureTextChanged()
        {
            if ((OtherItemTestData as JJG882_2019_TestData) == null)
                return;

            if ((OtherItemTestData as JJG882_2019_TestData).TestItemOfStaticPressure !=
                CalibrationRecordTestItemStatus.NotCalibration &&
                (OtherItemTestData.UUTInfo as PressureTransmitterInfo).SensorType == PressureSensorType.D) 
            {
                // Under the same guard, a missing static pressure defaults to 1 MPa.
                if ((OtherItemTestData as JJG882_2019_TestData).StaticPressure == null)
                {
                    (OtherItemTestData as JJG882_2019_TestData).StaticPressure = new Pressure(1, "MPa");
                }   

                // Like TempStaticPressureData, TempStaticPressure is filled only once, and
                // InitializeOtherItemTestData assigns it to fresh other-item data.
                if (TempStaticPressure == null)
                    TempStaticPressure = (OtherItemTestData as JJG882_2019_TestData).StaticPressure;
            }
        }

        /// <summary>
        /// Run by CalculateStaticPressureToleranceCommand; under the static-pressure guard it has
        /// the other-item data compute the tolerance, passing true.
        /// </summary>
        public void CalculateStaticPressureTolerance()
        {
            if ((OtherItemTestData as JJG882_2019_TestData) == null)
                return;

            if ((OtherItemTestData as JJG882_2019_TestData).TestItemOfStaticPressure !=
                CalibrationRecordTestItemStatus.NotCalibration &&
                (OtherItemTestData.UUTInfo as PressureTransmitterInfo).SensorType == PressureSensorType.D)
            {
                (OtherItemTestData as JJG882_2019_TestData).CalculateStaticPressureTolerance(true);
            }
        }

        /// <summary>
        /// 误差值失去焦点后
        /// </summary>
        /// <param name="sender"></param>
        protected override void CalibrationDataLostFocus(object sender)
        {
            if (this.UUTTestData == null)
                return;

            DispatcherInvoke(() =>
            {
                // A standard-pressure reading is first taken into the test data, then the set
                // point recomputes its results and stamps the current time as its finish time.
                if (sender is RoundTripPressureTransmitterSetPointData)  //标压数据输入
                {
                    (this.UUTTestData as JJG882_2019_TestData).AssignmentData(sender as RoundTripPressureTransmitterSetPointData);
                    (sender as RoundTripPressureTransmitterSetPointData).Calculate();
                    (sender as RoundTripPressureTransmitterSetPointData).FinishTestDate = DateTime.Now;
                }
                else if (sender is JJG882_2019_TransmitterTestPanelViewModel)
                {
                    (this.UUTTestData as JJG882_2019_TestData).StaticPressureValue = (OtherItemTestData as JJG882_2019_TestData).StaticPressureValue;
                    (this.UUTTestData as JJG882_2019_TestData).ToleranceOfStaticPressureZeroStr = (OtherItemTestData as JJG882_2019_TestData).ToleranceOfStaticPressureZeroStr;

                    (this.UUTTestData as JJG882_2019_TestData).AssignmentStaticPressureData();
                    (this.UUTTestData as JJG882_2019_TestData).DoIsPassStaticPressure();
                }
            });
        }

        /// <summary>
        /// 根据压力传感器类型创建具体压力传感器数据对象
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        protected override TestDataBase CreateTestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
        {
            // The UUT info is cast to PressureTransmitterInfo for the 2019 data type.
            return new JJG882_2019_TestData(uutInfo as PressureTransmitterInfo,
                                                    profile,
                                                    accuracy
                                                );
        }

        /// <summary>
        /// 在此方法中初始化需要处理的数据
        /// </summary>
        public override void InitializeTestData()
        {
            // Without a calibration profile, UUTTestData is left as it was.
            if (this.TestProgramViewModel.CalibrationProfile != null)
            {
                PressureTransmitterInfo pGaugeInfo = UUTInfo as PressureTransmitterInfo;
                UUTTestData = new JJG882_2019_TestData(UUTInfo as PressureTransmitterInfo,
                                                    this.TestProgramViewModel.CalibrationProfile,
                                                    GlobalParam.Instance.PressureTransmitter.Accuracy);
                // The electric-signal flag and the output unit both come from the same transmitter
                // info.
                IsElectricSignalData = (UUTInfo as PressureTransmitterInfo).IsElectricSignalData;
                this.UUTUnitString = (UUTInfo as PressureTransmitterInfo).GetOutputSignalUnit();

                // Only calibration items whose ServiceCondition equals the transmitter's are
                // passed in; a configuration listing items for two service conditions contributes
                // just the instrument's own.
                UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>( 
                    TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where<CalibrationItem>(t => t.ServiceCondition == pGaugeInfo.ServiceCondition) 
                    )
                );
            }
        }

        /// <summary>
        /// 初始化其他项目试验数据
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            PressureTransmitterInfo pGaugeInfo = UUTInfo as PressureTransmitterInfo;
            // Fresh data are built when there is no record, or the record has neither as-left nor
            // as-found data; otherwise the stored data are reused.
            if ((CalRecord == null)||
                 ((CalRecord.AsLeftData == null)&&(CalRecord.AsFoundData==null)))
            {
                OtherItemTestData = new JJG882_2019_TestData(pGaugeInfo,
                                                        TestProgramViewModel.CalibrationProfile, //传入profile比较重要，这样，TestData产生之初已经带有当前的TestProfile对象。
                                                        GlobalParam.Instance.PressureTransmitter.Accuracy);

                // pRating takes the output signal's lower range value for electric-signal
                // instruments, otherwise the lower end of the pressure range; a missing link
                // anywhere leaves it NaN.
                double pRating = double.NaN;
                if (pGaugeInfo.IsElectricSignalData)
                    pRating = pGaugeInfo.OutputSignal?.LRV ?? double.NaN;
                else
                    pRating = pGaugeInfo?.Range?.Down?.P ?? double.NaN;

                (OtherItemTestData as JJG882_2019_TestData).StaticPressureValue = new StaticPressureSetPointData() {
                    StaticPressureValueChangeType = TempStaticPressureData.StaticPressureValueChangeType,
                };
                // The new StaticPressureValue takes its change type from TempStaticPressureData;
                // both lower values are set only when pRating was found, so an electric output
                // whose LRV is 4 sets both to 4.
                if(!double.IsNaN(pRating))
                {
                    (OtherItemTestData as JJG882_2019_TestData).StaticPressureValue.LowerUnderAtmosphereValue = pRating;
                    (OtherItemTestData as JJG882_2019_TestData).StaticPressureValue.LowerUnderStaticPressure = pRating;
                }

                (OtherItemTestData as JJG882_2019_TestData).StaticPressure = TempStaticPressure;
            }
            else
            {
                // As-left data take precedence over as-found data.
                if (CalRecord.AsLeftData != null)
                    OtherItemTestData = CalRecord.AsLeftData;
                else
                    OtherItemTestData = CalRecord.AsFoundData;
            }

            // The upper range field follows the change type for fresh and reused data alike.
            if (OtherItemTestData != null && (OtherItemTestData as JJG882_2019_TestData).StaticPressureValue != null)
                this.IsShowUpperRangeValue = (OtherItemTestData as JJG882_2019_TestData).StaticPressureValue.StaticPressureValueChangeType ==
                StaticPressureType.RangeValueChange;

            // Both paths then get the current transmitter info and the calibration items filtered
            // by service condition, as in InitializeTestData.
            OtherItemTestData.UUTInfo = pGaugeInfo;
            OtherItemTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(
                    TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where<CalibrationItem>(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)
                            )
                );
         }
    }
}
