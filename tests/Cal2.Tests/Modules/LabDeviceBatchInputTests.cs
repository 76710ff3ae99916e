/*
 * Checks the per-row logic of the lab device batch entry, whose pick lists are static fields on
 * BatchCreateLabDeviceViewModel. Each test sets those statics to empty lists before building a
 * row, so no database is needed; being static, they are shared by every test in the process. A row
 * wraps one LabDevice and its commands and selections write straight into that device.
 */
using System;
using System.Collections.Generic;
using Cal2.Device.Base;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// A row of the lab devices' batch entry (143): a due date entered for a device on cyclic
    /// calibration gives back its calibration date.
    /// </summary>
    public class LabDeviceBatchInputTests
    {
        [Fact]
        public void DueDateGivesTheCalibrationDateOneIntervalEarlierPlusADay()
        {
            // The pick lists the batch screen loads from the database: none here.
            BatchCreateLabDeviceViewModel.DeviceTypeList = new List<DeviceType>();
            BatchCreateLabDeviceViewModel.ManageCategoryList = new List<ReferenceCategory>();
            BatchCreateLabDeviceViewModel.CalIntervalTypes = new List<CalibrationIntervalDateType>();

            // The interval value is set here, the interval type on the next line.
            LabDevice device = new LabDevice { CalIntervalValue = 12 };
            device.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
            BatchLabDeviceInput row = new BatchLabDeviceInput(device);

            device.DueDate = new DateTime(2025, 3, 10);
            row.DueDateChangedCommand.Execute(null);
            // Twelve months back from 10 March 2025 is 10 March 2024, and one day later gives 11
            // March 2024.
            Assert.Equal(new DateTime(2024, 3, 11), device.CalDate);

            // The type is switched before the value, and the command is executed again to
            // recompute from the new due date.
            device.CalIntervalDateTypeObject = CalibrationIntervalDateType.Days;
            device.CalIntervalValue = 30;
            device.DueDate = new DateTime(2025, 1, 31);
            row.DueDateChangedCommand.Execute(null);
            // Thirty days back from 31 January 2025 is 1 January 2025, and one day later gives 2
            // January.
            Assert.Equal(new DateTime(2025, 1, 2), device.CalDate);
        }

        [Fact]
        public void ATypeWithNoMatchingInstrumentClearsTheInstrumentOfTheRow()
        {
            BatchCreateLabDeviceViewModel.DeviceTypeList = new List<DeviceType>();
            BatchCreateLabDeviceViewModel.ManageCategoryList = new List<ReferenceCategory>();
            BatchCreateLabDeviceViewModel.CalIntervalTypes = new List<CalibrationIntervalDateType>();
            // No enabled instrument belongs to the type chosen below.
            BatchCreateLabDeviceViewModel.SystemConfigurableDevice = new List<ConfigurableDevice>();

            LabDevice device = new LabDevice();
            BatchLabDeviceInput row = new BatchLabDeviceInput(device);
            // Selecting an instrument copies its ID into the device's SystemDeviceID.
            row.SelectedConfigurableDevice = new ConfigurableDevice { ID = "A1B2C3" };
            Assert.Equal("A1B2C3", device.SystemDeviceID);

            // SystemConfigurableDevice is empty, so no instrument matches the new type and both
            // the row's selection and the device's ID are cleared.
            row.SelectedDeviceType = DeviceType.Multimeter;

            Assert.Null(row.SelectedConfigurableDevice);
            Assert.Null(device.SystemDeviceID);
        }
    }
}
