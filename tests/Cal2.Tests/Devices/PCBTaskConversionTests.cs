/*
 * Builds a temperature calibration task with one enabled test item holding a single 300 degree
 * point and two thermocouple UUTs, and assigns only the second UUT to that point. The task is
 * converted into the device's DI tasks with ConST650.CalibratorCalTaskInfoToDITask, which must
 * give exactly one task. The first UUT's points go to FirstTestPoints and the second's to
 * SecondTestPoints. The test checks that the point is selected only in the slot list of the UUT it
 * was assigned to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Device.T05;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITasks;
using Xunit;

namespace Cal2.Tests.Devices
{
    /// <summary>
    /// The PCB (T05) adapter turns a temperature calibration task into the device's tasks, with
    /// each UUT's points in its own slot list.
    /// </summary>
    public class PCBTaskConversionTests
    {
        public PCBTaskConversionTests()
        {
            // Runs before each test, because xUnit creates a new instance for every test.
            ProgramConfigFiles.EnsureSerialPortDefaults();
        }

        [Fact]
        public void TwoThermocouplesInATaskGetTheirPointsInTheirOwnSlots()
        {
            // The item is enabled and starts with an empty point list, which receives the single
            // point below.
            var item = new TemperatureIndicatorCalibrationItem { IsEnable = true, Points = new System.Collections.ObjectModel.ObservableCollection<GeneralTemperatureTaskCalPointInfo>() };
            // NewPoint builds the point and its InnerID, which is the key into
            // SetPointConfigDicts.
            GeneralTemperatureTaskCalPointInfo point = item.NewPoint(300, "℃");
            item.Points.Add(point);
            // The task has one test item and, further below, two UUTs.
            var calTask = new TemperatureCalTask
            {
                TaskID = Guid.NewGuid().ToString(), TaskName = "TC", CalDate = DateTime.Now, UpdateDate = DateTime.Now,
                UUTType = new UUTType { UUTTypeID = 200000 }, CalConfiguration = new UUTConfiguration { Operator = "op" },
                CalSetting = new TemperatureCalibrationSettings()
            };
            calTask.CalProfile.TestItems.Add(item);
            calTask.UUTList.Add(new TemperatureUUTInfo { UUTID = Guid.NewGuid().ToString(), UUTName = "TC1", FactoryNo = "1" });
            // UUTList[0] is TC1 and UUTList[1] is TC2. Their order decides which slot list each
            // UUT's points go to.
            calTask.UUTList.Add(new TemperatureUUTInfo { UUTID = Guid.NewGuid().ToString(), UUTName = "TC2", FactoryNo = "2" });
            // Only the second thermocouple is assigned to the point.
            item.SetPointConfigDicts[point.InnerID] = new List<string> { calTask.UUTList[1].UUTID };

            // Single throws unless the conversion gives exactly one DI task for the two UUTs.
            DITask task = new ConST650().CalibratorCalTaskInfoToDITask(calTask).Single();

            // TC1 was not assigned to the point, so its only point is present but not selected.
            Assert.False(task.TestInfo.ProcessTestSetting.FirstTestPoints.Single().IsSelected);
            // TC2 was assigned, so the same point is selected in the second list.
            Assert.True(task.TestInfo.ProcessTestSetting.SecondTestPoints.Single().IsSelected);
        }
    }
}
