using System.Globalization;
using System.Runtime.Serialization;
using System.Threading;
using Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// The APC task import (280's APCTaskImportViewModel): the UUT resolution is taken from the
    /// first as-found reading.
    /// </summary>
    public class APCTaskImportViewModelTests
    {
        // The constructor opens the serial port; the rules below need none of it.
        private static APCTaskImportViewModel Assistant()
        {
            return (APCTaskImportViewModel)FormatterServices.GetUninitializedObject(typeof(APCTaskImportViewModel));
        }

        private static ScanedTask FirstReading(string reading)
        {
            ScanedTask task = new ScanedTask(null);
            task.AsFoundCalibrationDataList.Add(new SingleCalibrationData { ReadingValueUp = reading });
            return task;
        }

        [Fact]
        public void AWholeReadingGivesAWholeUnitStep()
        {
            Assert.Equal(1, Assistant().GetValidResolution(FirstReading("12")));
        }

        [Fact]
        public void UnderACommaCultureTheDecimalsAreStillCounted()
        {
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                // The reading text is written by float.ToString() in the same culture.
                Assert.Equal(0.001, Assistant().GetValidResolution(FirstReading(12.345f.ToString())));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
            }
        }
    }
}
