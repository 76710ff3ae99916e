/*
 * Writes a header and two data rows to a temporary CSV, loads it through the NIBP view model's CSV
 * reader, and checks that the header yields no point and the second column becomes the point's
 * time span.
 */
using System;
using System.IO;
using Cal2.Wpf.Modules.PressureDataProgram.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// The NIBP data program (JJF 1626-2017) reads a recorded curve back from its CSV file: time,
    /// milliseconds since the start, value.
    /// </summary>
    [Collection("ModuleBase")]
    public class NIBPCurveFileTests
    {
        [Fact]
        public void TheSecondColumnIsReadAsMilliseconds()
        {
            using (new FactoryDatabaseCopy("NIBPCurveFileTests"))
            {
                // A fresh GUID in the name keeps each run on its own file.
                string file = Path.Combine(Path.GetTempPath(), "NIBPCurveFileTests_" + Guid.NewGuid().ToString("N") + ".csv");
                try
                {
                    File.WriteAllLines(file, new[] { "Time,ms,Value", "2024-01-01 10:00:00,0,0", "2024-01-01 10:00:01,1500,120" });

                    var points = new JJF1626_2017_NIBPDataProgramViewModel().LoadDataFromCsv(file);

                    Assert.Equal(2, points.Count);
                    // Row two's timestamps are 1 s apart, so 1.5 s shows the column is used, not
                    // the clock time.
                    Assert.Equal(TimeSpan.FromMilliseconds(1500), points[1].TimeLong);
                }
                finally
                {
                    // Deleting in finally removes the file even when an assertion fails.
                    File.Delete(file);
                }
            }
        }
    }
}
