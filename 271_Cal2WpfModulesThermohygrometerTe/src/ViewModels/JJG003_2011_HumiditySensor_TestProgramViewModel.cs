/*
 * Supplies the test program view model for the JJG003_2011 humidity sensor profile, with
 * JJG003_2011_TestData as its test data type. It chooses the manual or the automatic collect
 * process from the DUT panels' flags. When a set point is finished, it writes a single humidity
 * indication point, chosen by the online solution's ascending flag. It then stores the panel's
 * test data as as-found or as-left data.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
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
    [ExportViewModel("Cal2Thermohygrometer_JJG003_2011_HumiditySensor_TestProgramVM")]
    public class JJG003_2011_HumiditySensor_TestProgramViewModel : ThermohygrometerTestProgramViewModelBase
    {
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JJG003_2011_TestData);
            }
        }

        public override string View
        {
            get { return "Cal2UI_ThermohygrometerTestProgram_General_TestProgramUserControl"; }
        }

        /// <summary>
        /// Returns the manual process only when the panel list exists and no panel collects
        /// automatically or shows electrical values. An empty list also gives manual, because All
        /// is true on no elements. A null list, or any single panel with either flag set, gives the
        /// auto process.
        /// </summary>
        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get 
            {
                if (DUTTestPanelList != null)
                {
                    if (DUTTestPanelList.All(t => !t.IsAutoCollectData && !t.IsShowElectricalValue))
                        return "ManualCollectDataProcessOfIndicator";
                }

                return "AutoCollectDataProcessOfIndicator";
            }
        }

        public override void WriteCurrentSetPointDataToTestData(ThermohygrometerDUTTestPanel dutPanel, TestDataType dataType)
        {
            this.CollectionAssignmentData();
            JJG003_2011_TestData testData = dutPanel.TestData as JJG003_2011_TestData;

            // The online solution is looked up by the profile's TestSolutionID; its IsAscCal flag
            // decides which matching point is written.
            var onlineSolutionVM = OnlineSolutionsManager.Instance.GetExistedOnlineSolutionViewModel(this.CalibrationTask.CalProfile.TestSolutionID);
            // Points are matched on the humidity set point only, and there is no item-type check,
            // so several temperature entries can share the same humidity value.
            var allPoints = testData.TestItemOfIndication.HumiditySetPointDatas.Select(t => t.IndicationPoint).Where(t => t.HumiditySetPoint == this.CurrentSetPoint.HumiditySetPoint.Value).ToArray();
            ThermohygrometerSetPointData[] points;

            // For example, with matches at temperatures 10, 20 and 30, an ascending run writes the
            // first entry (10) and any other run writes the last (30). First and Last throw if
            // nothing matched.
            if (onlineSolutionVM.IsAscCal)
            {
                points = new[]{allPoints.First()};
            }
            else
            {
                points = new[] { allPoints.Last() };
            }

            // The panel's own IsShowElectricalValue is passed through as the flag, rather than a
            // fixed value.
            this.WritePointsToTestData(points, dutPanel, dutPanel.IsShowElectricalValue);

            // The full test data is attached to the record's as-found or as-left slot, depending
            // on dataType.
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
