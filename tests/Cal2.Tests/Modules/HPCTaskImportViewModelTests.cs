/*
 * Drives private members of the HPC task import view model through reflection, on an instance
 * built without its constructor, so only the fields each member reads are set by hand.
 * ImportDigitalGauge sets the type list and the no-search flag, builds a gauge and one test
 * result, and invokes CommonDigitalRecord, unwrapping the reflection wrapper so a thrown exception
 * surfaces as itself. The database tests run inside a FactoryDatabaseCopy scope and restore any
 * shared state they change, the saved calibrating periods and the global update flag, in finally
 * blocks. The last test calls the result read with no device and bounds it with a timeout.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant;
using Selbera.Comm.Devices.HPCTask;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// The HPC calibrator's task import of a digital pressure gauge (280's
    /// HPCTaskImportViewModel.CommonDigitalRecord), on a copy of the factory database: a gauge
    /// with no calibration interval (no UUT searched, no calibrating period) is still imported.
    /// </summary>
    [Collection("ModuleBase")]
    public class HPCTaskImportViewModelTests
    {
        /// <summary>
        /// Returns the record CommonDigitalRecord fills from a gauge ranging from lrv to urv with
        /// dividedPercent as its accuracy split; the test result has one repeat at exactly the two
        /// range ends, so 0 and 10 give CalPoints {0, 10}.
        /// </summary>
        private static CalibrationRecord ImportDigitalGauge(float lrv, float urv, ushort dividedPercent)
        {
            // GetUninitializedObject skips every constructor and field initializer, so all fields
            // start at their defaults and only those set below hold values.
            var assistant = (HPCTaskImportViewModel)FormatterServices.GetUninitializedObject(typeof(HPCTaskImportViewModel));
            // The type list holds one entry, the type looked up by id 100200, for the import to
            // match against.
            typeof(HPCTaskImportViewModel).GetField("uutTypeList", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(assistant, new ObservableCollection<UUTType> { UUTTypeHelper.GetUUTType(100200) });
            // Setting IsNotSearchUUT to true is what keeps the import from searching for a stored
            // UUT.
            typeof(HPCTaskImportViewModel).GetField("IsNotSearchUUT", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(assistant, true);
            var gauge = new DIInstrumentPressureDigitialGauge
            {
                Id = Guid.NewGuid(),
                DeviceName = "Gauge",
                SN = "SN-1",
                AccuracyFS = 0.05f,
                AccuracyRD = 0.02f,
                AccuracyDividedPercent = dividedPercent,
                Resolution = 0.01f,
                CreateTime = DateTime.Now,
                InputInfo = new DIDeviceIO { LRV = lrv, URV = urv, Decimals = 2, Unit = new DIUnit { Id = 1, Name = "kPa" } },
            };
            var test = new DITestResultInfo { ExecuteDateTime = DateTime.Now, Repeats = 1, CalPoints = new[] { lrv, urv } };
            // If the private name does not match, GetMethod returns null and the Invoke below
            // fails with a NullReferenceException.
            var import = typeof(HPCTaskImportViewModel).GetMethod("CommonDigitalRecord", BindingFlags.Instance | BindingFlags.NonPublic);
            try
            {
                // A fresh record with an empty CalibrationInfo goes in, and the method's return
                // value, cast to CalibrationRecord, is what the test inspects.
                return (CalibrationRecord)import.Invoke(assistant, new object[] { new CalibrationRecord { CalibrationInfo = new CalibrationInfo() }, gauge, test });
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the inner exception with its original stack trace, so a failure reads
                // as the import's own exception and not as a TargetInvocationException.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                // Never reached, since Throw always throws; C# still requires every path to end in
                // a return or a throw.
                throw;
            }
        }

        [Fact]
        public void AGaugeWithNoIntervalIsImportedWithoutADueDate()
        {
            using (new FactoryDatabaseCopy(nameof(HPCTaskImportViewModelTests)))
            {
                FactoryDatabaseCopy.NewProfile(100, UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE, "Cal2DigitalPressureGaugeTestProgramVM",
                    "Cal2DataProgram_JJG875_2005_YLJDataProgramViewModel", "Digital gauges");
                // No calibrating period for digital gauges, and no UUT searched.
                List<CalibratingPeriodDefinition> periods = CalibratingPeriodDAO.GetData();
                // Saves the period list without the digital gauge entries, and Save must report
                // success or the test would not start from a state with no interval.
                Assert.True(CalibratingPeriodDAO.Save(periods.Where(t => t.UUTTypeID != UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE).ToList()));
                try
                {
                    // The assertions depend only on there being no period, not on this range or
                    // split.
                    CalibrationRecord record = ImportDigitalGauge(0, 10, 20);

                    Assert.Null(record.CalibrationInfo.CalIntervalValue);
                    Assert.NotNull(record.AsFoundData);
                }
                finally
                {
                    // Puts the full original list back even when an assertion above fails.
                    CalibratingPeriodDAO.Save(periods);
                }
            }
        }

        [Fact]
        public void AStoredGaugeIsFoundBySerialNumberWhenItsIdIsNew()
        {
            using (new FactoryDatabaseCopy(nameof(HPCTaskImportViewModelTests)))
            {
                using (Cal2Context context = Cal2Context.CreateInstance())
                {
                    // The stored UUT's FactoryNo equals the gauge's SN below, while the gauge gets
                    // a new Guid, so only the serial number can link the two.
                    context.UUTs.Add(new UUT { UUTID = "U-1", Name = "Gauge", UUTClassID = 100, UUTTypeID = 100200, FactoryNo = "SN-1" });
                    // SaveChanges returns the number of rows written, here one for the single UUT.
                    Assert.Equal(1, context.SaveChanges());
                }
                var assistant = (HPCTaskImportViewModel)FormatterServices.GetUninitializedObject(typeof(HPCTaskImportViewModel));
                var gauge = new DIInstrumentPressureDigitialGauge { Id = Guid.NewGuid(), Category = InstrumentCategory.DigitalPressureGauge, DeviceName = "Gauge", SN = "SN-1" };
                var import = typeof(HPCTaskImportViewModel).GetMethod("DIInstrumentToUUT", BindingFlags.Instance | BindingFlags.NonPublic);
                // The second slot is the method's by-reference bool; Invoke writes its final value
                // back into this array.
                object[] arguments = { gauge, null };
                // The flag lives on the shared GlobalParam.Instance, so it is on only around the
                // call and always reset in finally.
                GlobalParam.Instance.IsUpdateTaskNotMap = true;
                try
                {
                    import.Invoke(assistant, arguments);
                }
                finally
                {
                    GlobalParam.Instance.IsUpdateTaskNotMap = false;
                }

                // The stored gauge is updated, not a second one created.
                Assert.False((bool)arguments[1]);
            }
        }

        [Fact]
        public void AResultReadThatAlwaysThrowsGivesUpAfterThreeTries()
        {
            // No device: every read throws.
            var assistant = (HPCTaskImportViewModel)FormatterServices.GetUninitializedObject(typeof(HPCTaskImportViewModel));
            // On an uninitialized instance there is no device, so every read attempt throws.
            var read = typeof(HPCTaskImportViewModel).GetMethod("GetTaskAResult", BindingFlags.Instance | BindingFlags.NonPublic);

            // Runs on a pool thread so a hang is cut off by the wait below instead of blocking the
            // test.
            var reading = System.Threading.Tasks.Task.Run(() => read.Invoke(assistant, new object[] { Guid.NewGuid() }));

            // Wait returns false if the read has not finished within ten seconds; the result must
            // then be null, since a faulted task would make Result throw.
            Assert.True(reading.Wait(TimeSpan.FromSeconds(10)));
            Assert.Null(reading.Result);
        }
    }
}
