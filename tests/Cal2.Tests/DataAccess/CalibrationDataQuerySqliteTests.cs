using System;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Tests.Modules;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Xunit;

namespace Cal2.Tests.DataAccess
{
    /// <summary>
    /// The Data Center's record search on SQLite (CalibrationDataQuerySqlite) on a copy of the
    /// factory database.
    /// </summary>
    [Collection("ModuleBase")]
    public class CalibrationDataQuerySqliteTests
    {
        [Fact]
        public void ACertificateFilterKeepsTheCalibrationDateRange()
        {
            using (new FactoryDatabaseCopy("CalibrationDataQuerySqliteTests"))
            {
                int typeID = UUTTypeHelper.GetAllUUTTypeIDList().First();
                using (Cal2Context context = Cal2Context.CreateInstance())
                {
                    foreach (int year in new[] { 2023, 2024 })
                        context.CalibrationDatas.Add(new CalibrationData { DataID = "D-" + year, DataNumber = "N-" + year, UUTConfigurationID = "P-1", UUTTypeID = typeID, IsDelete = false,
                            CertGenerated = true, CalDate = new DateTime(year, 3, 5), CreateDate = DateTime.Now, UpdateDate = DateTime.Now });
                    context.SaveChanges();
                }

                var found = new CalibrationDataQuerySqlite().GetCalibrationDataViewByCondition(null, PagingConfig.Create("Test"), null, null,
                    CalibrationRecordTestItemStatus.Unknown, null, null, null, null, null, null, null, true, null, (int)DataQueryDateType.CalDate,
                    new DateTime(2024, 1, 1), new DateTime(2025, 1, 1), 0, 0, false);

                Assert.Equal(new[] { "D-2024" }, found.Select(t => t.DataID));
            }
        }
    }
}
