/*
 * Supplies the test program view model for the JJG499_2021 profile, with JJG499_2021_TestData as
 * its test data type. It chooses the manual or the automatic collect process from the panels'
 * auto-collect flag. After each set point it writes both the temperature and the humidity
 * indication points found at that temperature set point. It then stores the test data as as-found
 * or as-left data.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.ThermohygrometerCalBase;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Program;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.Wpf.Modules.ThermohygrometerTestProgram.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Thermohygrometer_JJG499_2021_TestProgramVM")]
    public class JJG499_2021_TestProgramViewModel : ThermohygrometerTestProgramViewModelBase
    {
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JJG499_2021_TestData);
            }
        }

        /// <summary>
        /// Manual only when the list is non-null and every panel has IsAutoCollectData false; an
        /// empty list counts as all-manual. If any panel auto-collects, or the list is null, the
        /// auto process is used.
        /// </summary>
        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                if (DUTTestPanelList != null)
                {
                    if (DUTTestPanelList.All(t => !t.IsAutoCollectData))
                        return "ManualCollectDataProcessOfIndicator";
                }

                return "AutoCollectDataProcessOfIndicator";
            }
        }

        public override string View
        {
            get { return "Cal2UI_ThermohygrometerTestProgram_General_TestProgramUserControl"; }
        }

        public override void WriteCurrentSetPointDataToTestData(ThermohygrometerDUTTestPanel dutPanel, TestDataType dataType)
        {
            this.CollectionAssignmentData();
            JJG499_2021_TestData testData = dutPanel.TestData as JJG499_2021_TestData;
            var onlineSolutionVM = OnlineSolutionsManager.Instance.GetExistedOnlineSolutionViewModel(this.CalibrationTask.CalProfile.TestSolutionID);

            // Neither list is filtered by item type or by humidity value. Both are matched on
            // SetPoint alone, so a set point of 25 writes every temperature entry and every
            // humidity entry at 25.
            ThermohygrometerSetPointData[] points = testData.TestItemOfIndication.TemperatureSetPointDatas.Select(t => t.IndicationPoint).Where(t => t.SetPoint == this.CurrentSetPoint.SetPoint).ToArray();
            ThermohygrometerSetPointData[] points2 = testData.TestItemOfIndication.HumiditySetPointDatas.Select(t => t.IndicationPoint).Where(t => t.SetPoint == this.CurrentSetPoint.SetPoint).ToArray();
            // Temperature points are written before humidity points, each with false as the flag.
            this.WritePointsToTestData(points, dutPanel, false);
            this.WritePointsToTestData(points2, dutPanel, false);

            // Anything other than AsFound ends up in AsLeftData.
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
