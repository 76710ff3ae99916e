/*
 * Supplies the test program view model for the JJF1076_2020 indicator profile. It names
 * JJF1076_2020_TestData as the test data type, the shared general view key and the manual collect
 * process. When a set point is finished, WriteCurrentSetPointDataToTestData picks the matching
 * indication points for indicator items and hands them to the base class's WritePointsToTestData.
 * It then stores the panel's test data on the calibration record as as-found or as-left data.
 */
using System;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Program;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items;
using Cal2.Wpf.Modules.ThermohygrometerCalBase;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain;
using System.Linq;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Base;
using System.Windows.Markup;


namespace Cal2.Wpf.Modules.ThermohygrometerTestProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a new instance for each import, so base-class state such as the
    /// current item and set point is not shared between importers.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Thermohygrometer_JJF1076_2020_TestProgramVM")]
    public class JJF1076_2020_TestProgramViewModel : ThermohygrometerTestProgramViewModelBase
    {
        /// <summary>
        /// WriteCurrentSetPointDataToTestData casts dutPanel.TestData to this same type with as; a
        /// panel holding another type gives null there, and the first member access throws.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JJF1076_2020_TestData);
            }
        }

        public override string View
        {
            get { return "Cal2UI_ThermohygrometerTestProgram_General_TestProgramUserControl"; }
        }

        /// <summary>
        /// This profile always returns the manual process name, whatever the DUT panels' settings
        /// are.
        /// </summary>
        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                return "ManualCollectDataProcessOfIndicator";
            }
        }

        public override void WriteCurrentSetPointDataToTestData(ThermohygrometerDUTTestPanel dutPanel, TestDataType dataType)
        {
            this.CollectionAssignmentData();
            JJF1076_2020_TestData testData = dutPanel.TestData as JJF1076_2020_TestData;
            var onlineSolutionVM = OnlineSolutionsManager.Instance.GetExistedOnlineSolutionViewModel(this.CalibrationTask.CalProfile.TestSolutionID);

            // Only indicator items have points written, but the test data is still stored on the
            // record below for every item type.
            if (this.CurrentItem.Type == ThermohygrometerCalItemType.Indicator)
            {
                if (this.CurrentSetPoint.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                {
                    // A humidity point must match both the temperature and the humidity set point;
                    // for example, SetPoint 20 with HumiditySetPoint 50 keeps only entries
                    // carrying both values. HumiditySetPoint.Value throws if the current point has
                    // none.
                    ThermohygrometerSetPointData[] points = testData.TestItemOfIndication.HumiditySetPointDatas.Select(t => t.IndicationPoint).Where(t => t.SetPoint == this.CurrentSetPoint.SetPoint && t.HumiditySetPoint == this.CurrentSetPoint.HumiditySetPoint.Value).ToArray();
                    this.WritePointsToTestData(points, dutPanel, false);
                }
                else
                {
                    // Temperature points are matched on SetPoint alone.
                    ThermohygrometerSetPointData[] points = testData.TestItemOfIndication.TemperatureSetPointDatas.Select(t => t.IndicationPoint).Where(t => t.SetPoint == this.CurrentSetPoint.SetPoint).ToArray();
                    this.WritePointsToTestData(points, dutPanel, false);
                }
            }

            // Any data type other than AsFound is stored as as-left data.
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
