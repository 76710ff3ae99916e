/*
 * Exported view model for the JJG205_2005 thermohygrometer test program. Its overrides give the
 * base class the test data type, the name of the indicator's single-point collection method and
 * the view key. When a set point's data is written, it picks point records from the panel's test
 * data by the current item type and point type. It passes those records to WritePointsToTestData,
 * then attaches the whole test data to the calibration record as as-found or as-left data.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.ThermohygrometerCalBase;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Base;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Program;

namespace Cal2.Wpf.Modules.ThermohygrometerTestProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF build a new instance for every import, so no state is shared between
    /// program screens.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Thermohygrometer_JJG205_2005_TestProgramVM")]
    public class JJG205_2005_TestProgramViewModel : ThermohygrometerTestProgramViewModelBase
    {
        /// <summary>
        /// Precondition for WriteCurrentSetPointDataToTestData: the panel's TestData must be this
        /// type, or the 'as' cast there yields null.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof(JJG205_2005_TestData); }
        }

        public override String SinglePointCollectProcessMethodOfIndicator
        {
            get { return "ManualCollectDataProcessOfIndicator"; }
        }

        public override string View
        {
            get
            {
                return "Cal2UI_ThermohygrometerTestProgram_General_TestProgramUserControl";
            }
        }

        /// <summary>
        /// Nothing is written unless the current item is indication, hysteresis or repeatability;
        /// the record assignment at the end still runs.
        /// </summary>
        public override void WriteCurrentSetPointDataToTestData(ThermohygrometerDUTTestPanel dutPanel, TestDataType dataType)
        {
            base.CollectionAssignmentData();
            JJG205_2005_TestData jjg205_2005 = dutPanel.TestData as JJG205_2005_TestData;

            // The online solution supplies the ascending/descending choice and the repeatability
            // group index used in the selections below.
            var solution = OnlineSolutionsManager.Instance.GetExistedOnlineSolutionViewModel(this.CalibrationTask.CalProfile.TestSolutionID); //当前测试方案
            if (this.CurrentItem.Type == ThermohygrometerCalItemType.Indicator) //indication
            {
                if (this.CurrentSetPoint.PointType == ThermohygroCalibrationPointType.HumidityPoint)  //湿度资料
                {
                    // Humidity points are matched on both temperature and humidity set point;
                    // .Value throws if the current humidity set point is null. The filter runs
                    // after projection, so it tests each indication point's own fields.
                    ThermohygrometerSetPointData[] datas = jjg205_2005.TestItemOfIndication.HumiditySetPointDatas.Select(t => t.IndicationPoint).Where(t => t.SetPoint == this.CurrentSetPoint.SetPoint && t.HumiditySetPoint == this.CurrentSetPoint.HumiditySetPoint.Value).ToArray();
                    this.WritePointsToTestData(datas, dutPanel, false);
                }
                else
                {
                    // Temperature points are matched on SetPoint only, so every indication point
                    // at that temperature is written.
                    ThermohygrometerSetPointData[] datas = jjg205_2005.TestItemOfIndication.TemperatureSetPointDatas.Select(t => t.IndicationPoint).Where(t => t.SetPoint == this.CurrentSetPoint.SetPoint).ToArray();
                    this.WritePointsToTestData(datas, dutPanel, false);
                }
            }
            else if (this.CurrentItem.Type == ThermohygrometerCalItemType.Hysterisis)//类型是迟滞
            {
                if (this.CurrentSetPoint.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                {
                    // Each hysteresis entry holds an ascending and a descending point; IsAscCal
                    // picks one side for the whole pass.
                    ThermohygrometerSetPointData[] datas = jjg205_2005.TestItemOfHysteresis.HumiditySetPointDatas.Select(t => (solution.IsAscCal ? t.AscPoint : t.DescPoint)).Where(t => t.SetPoint == this.CurrentSetPoint.SetPoint && t.HumiditySetPoint == this.CurrentSetPoint.HumiditySetPoint.Value).ToArray();
                    this.WritePointsToTestData(datas, dutPanel, false);
                }
                else
                {
                    ThermohygrometerSetPointData[] datas = jjg205_2005.TestItemOfHysteresis.TemperatureSetPointDatas.Select(t => (solution.IsAscCal ? t.AscPoint : t.DescPoint)).Where(t => t.SetPoint == this.CurrentSetPoint.SetPoint).ToArray();
                    this.WritePointsToTestData(datas, dutPanel, false);
                }
            }
            else if (this.CurrentItem.Type == ThermohygrometerCalItemType.Repeatability)
            {
                if (this.CurrentSetPoint.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                {
                    // GroupIndex is one-based: a value of 2 selects RepeatabilityPoints[1]. A
                    // value of 0, or one above the array length, throws.
                    ThermohygrometerSetPointData[] datas = jjg205_2005.TestItemOfRepeatability.HumiditySetPointDatas.Select(t => t.RepeatabilityPoints[solution.GroupIndex - 1]).Where(t => t.SetPoint == this.CurrentSetPoint.SetPoint && t.HumiditySetPoint == this.CurrentSetPoint.HumiditySetPoint.Value).ToArray();
                    this.WritePointsToTestData(datas, dutPanel, false);
                }
                else
                {
                    ThermohygrometerSetPointData[] datas = jjg205_2005.TestItemOfRepeatability.TemperatureSetPointDatas.Select(t => t.RepeatabilityPoints[solution.GroupIndex - 1]).Where(t => t.SetPoint == this.CurrentSetPoint.SetPoint).ToArray();
                    this.WritePointsToTestData(datas, dutPanel, false);
                }
            }
            // The whole test data object is assigned, not a copy of single points. Any data type
            // other than AsFound is stored as AsLeft.
            if (dataType == TestDataType.AsFound)
            {
                dutPanel.CalRecord.AsFoundData = dutPanel.TestData;
            }
            else
            {
                dutPanel.CalRecord.AsLeftData = dutPanel.TestData;
            }
        }

    }
}
