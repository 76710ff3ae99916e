/*
 * Round-trip checks on test-configuration types. A reference indicator manager rebuilt from its
 * own BuildXml output must return the thermohygro box indicator with the same evenness text. A
 * cloned schedule detail must keep CalFinishDate. A UUT device category with an empty device list
 * must end with no selected device after SetUUTDevices. Being in the ModuleBase collection, these
 * tests run one after another with that collection's other tests.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// Test-configuration data written by the program reads back as it was stored. The device
    /// categories and groups are view models, which register with the shared message mediator.
    /// </summary>
    [Collection("ModuleBase")]
    public class TestConfigurationStoreTests
    {
        [Fact]
        public void ThermohygroBoxIndicatorSurvivesSaveAndReload()
        {
            var saved = new ReferenceTechnicalIndicatorManager(null);
            saved.TechnicalIndicators.Add(new ThermohygroBoxTechnicalIndicator { TemperartureEvenness = "0.5" });

            // The second manager sees only the XML string of the first, so any field BuildXml
            // leaves out is lost at this point.
            var loaded = new ReferenceTechnicalIndicatorManager(saved.BuildXml());

            ThermohygroBoxTechnicalIndicator box = loaded.GetThermohygroBoxTechnicalIndicator();
            Assert.NotNull(box);
            // The evenness value is stored as text and compared as text; the property is used
            // under its own spelling.
            Assert.Equal("0.5", box.TemperartureEvenness);
        }

        [Fact]
        public void ScheduleDetailCloneKeepsTheFinishDate()
        {
            var detail = new LabDeviceScheduleDetail
            {
                ScheduleID = "S1",
                DeviceID = "D1",
                CalFinishStatus = 1,
                CalFinishDate = new DateTime(2024, 5, 6),
            };

            // Clone returns object, so the copy is cast back before its date is checked.
            var clone = (LabDeviceScheduleDetail)detail.Clone();

            Assert.Equal(new DateTime(2024, 5, 6), clone.CalFinishDate);
        }

        [Fact]
        public void UutCategoryStoredWithoutDeviceSelectionLoadsAsNoSelection()
        {
            var category = new DeviceCategory { Key = "UUT", ConfigurableDeviceList = new ObservableCollection<ConfigurableDevice>() };
            var group = new DeviceGroup { GroupNo = 1, DeviceCategoires = new ObservableCollection<DeviceCategory> { category } };
            var groups = new ObservableCollection<DeviceGroup> { group };
            var solution = new TestSolution();
            // The groups are handed to the solution first; SetUUTDevices then applies an empty UUT
            // device list to those same groups.
            solution.BuildConfigData(null, null, groups);

            solution.SetUUTDevices(groups, new ObservableCollection<ConfigurableDevice>());

            // With nothing to choose from, the category ends with a null selection rather than a
            // default entry.
            Assert.Null(category.SelectedConfigurableDevice);
        }
    }
}
