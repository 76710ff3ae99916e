/*
 * Supplies the test program view model for the JJF1076_2020 transmitter profile, with
 * JJF1076_2020_Transmitter_TestData as its test data type and the automatic collect process for
 * indicator points. It follows the same steps as the indicator profile's view model, except that
 * it passes true as the third argument of WritePointsToTestData. After a set point, the points
 * that match it are written, and the whole test data object is attached to the calibration
 * record's as-found or as-left slot.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Program;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer;
using Cal2.Wpf.Modules.ThermohygrometerCalBase;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Base;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Views;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.Wpf.Modules.ThermohygrometerTestProgram.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Thermohygrometer_JJF1076_2020_Transmitter_TestProgramVM")]
    public class JJF1076_2020_Transmitter_TestProgramViewModel : ThermohygrometerTestProgramViewModelBase
    {
        /// <summary>
        /// The as cast in WriteCurrentSetPointDataToTestData expects dutPanel.TestData to be of
        /// this type; otherwise testData is null and the first member access throws.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JJF1076_2020_Transmitter_TestData);
            }
        }

        public override string View
        {
            get { return "Cal2UI_ThermohygrometerTestProgram_General_TestProgramUserControl"; }
        }

        /// <summary>
        /// This profile always reports the auto process name, with no check of the panels.
        /// </summary>
        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                return "AutoCollectDataProcessOfIndicator";
            }
        }

        public override void WriteCurrentSetPointDataToTestData(ThermohygrometerDUTTestPanel dutPanel, TestDataType dataType)
        {
            this.CollectionAssignmentData();
            JJF1076_2020_Transmitter_TestData testData = dutPanel.TestData as JJF1076_2020_Transmitter_TestData;

            var onlineSolutionVM = OnlineSolutionsManager.Instance.GetExistedOnlineSolutionViewModel(this.CalibrationTask.CalProfile.TestSolutionID);

            // For non-indicator items no points are written, but the record assignment at the end
            // still runs.
            if (this.CurrentItem.Type == ThermohygrometerCalItemType.Indicator)
            {
                if (this.CurrentSetPoint.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                {
                    ThermohygrometerSetPointData[] points;
                    // Both set points must match. Example: a current point of 30 / 60 keeps only
                    // indication points whose SetPoint is 30 and HumiditySetPoint is 60. Value
                    // throws when the current point has no humidity set point.
                    points = testData.TestItemOfIndication.HumiditySetPointDatas.Select(t => t.IndicationPoint).Where(t => t.SetPoint == this.CurrentSetPoint.SetPoint && t.HumiditySetPoint == this.CurrentSetPoint.HumiditySetPoint.Value).ToArray();

                    // true is passed here, where the indicator profile passes false for the same
                    // call.
                    this.WritePointsToTestData(points, dutPanel, true);
                }
                else
                {
                    ThermohygrometerSetPointData[] points;
                    // Temperature points are filtered on SetPoint only.
                    points = testData.TestItemOfIndication.TemperatureSetPointDatas.Select(t => t.IndicationPoint).Where(t => t.SetPoint == this.CurrentSetPoint.SetPoint).ToArray();
                    this.WritePointsToTestData(points, dutPanel, true);
                }
            }

            // AsFound goes to AsFoundData; every other TestDataType value goes to AsLeftData.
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
