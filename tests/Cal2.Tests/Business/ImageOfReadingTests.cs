using System;
using System.IO;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using Xunit;

namespace Cal2.Tests.Business
{
    /// <summary>
    /// The photos of readings wait in the local image cache until ImageOfReading.Save copies them
    /// beside the standalone database; with clearCache the cache is then removed.
    /// </summary>
    public class ImageOfReadingTests
    {
        [Fact]
        public void CacheIsKeptWhenTheCopyBesideTheDatabaseFails()
        {
            string dataId = Guid.NewGuid().ToString("N");
            string cache = ImageOfReading.GetImageCachePath(dataId);
            string dbFolder = Path.Combine(Path.GetTempPath(), "Cal2ImageOfReading_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(cache);
            Directory.CreateDirectory(dbFolder);
            try
            {
                string photo = Path.Combine(cache, "photo.jpg");
                File.WriteAllBytes(photo, new byte[] { 1, 2, 3 });
                // A file stands where the image folder beside the database would be created, so
                // the copy fails.
                File.WriteAllText(Path.Combine(dbFolder, "FileServer"), string.Empty);

                CalibrationData data = new CalibrationData { DataID = dataId, CreateDate = new DateTime(2024, 3, 5) };
                bool saved = ImageOfReading.Save(new[] { data }, "Data Source=" + Path.Combine(dbFolder, "cal.db"), true);

                Assert.False(saved);
                Assert.True(File.Exists(photo));
            }
            finally
            {
                if (Directory.Exists(cache)) Directory.Delete(cache, true);
                Directory.Delete(dbFolder, true);
            }
        }
    }
}
