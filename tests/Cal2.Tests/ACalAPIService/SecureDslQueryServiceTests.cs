/*
 * Points the user data folder at a fresh temporary folder, creates the standalone database there,
 * inserts two settings of one test type that differ in SortID, and runs a dynamic query whose
 * filter compares the nullable int SortID with a long. Exactly one row, the one tagged A, must
 * come back. The finally block resets the path, clears the SQLite pools so the database file is
 * released, then deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using ACalAPIService.MAPServices.MapModel;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Xunit;

namespace Cal2.Tests.ACalAPIService
{
    /// <summary>
    /// The MAP dynamic query of settings, run against the factory database copied to a temporary
    /// user data folder.
    /// </summary>
    // Beside the other EF tests: it points the user data folder at a temporary one.
    [Collection("ModuleBase")]
    public class SecureDslQueryServiceTests
    {
        [Fact]
        public void AFilterOnTheNullableSortIDFindsTheSettingWithThatSortID()
        {
            // The GUID suffix gives each run its own folder, so leftovers from an earlier run
            // cannot interfere.
            string folder = Path.Combine(Path.GetTempPath(), "SecureDslQueryServiceTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Configs"));
            Cal2FileSystem.Instance.ClientDataBasePath = folder;
            try
            {
                Cal2FileSystem.Instance.SaveCustomDbPath(folder);
                // CreateDatabase must succeed in the folder just set, so the standalone connection
                // string below opens that new file.
                Assert.True(ACalStandaloneDbService.Instance.CreateDatabase());
                using (Cal2Context context = Cal2Context.CreateSqliteInstance(Cal2Context.ACalStandaloneConnectionString))
                {
                    context.SystemSets.Add(new SystemSet { NewID = Guid.NewGuid().ToString("N"), Type = "DslTest", SubType = "S", Tag = "A", Value = "1", SortID = 7 });
                    context.SystemSets.Add(new SystemSet { NewID = Guid.NewGuid().ToString("N"), Type = "DslTest", SubType = "S", Tag = "B", Value = "2", SortID = 8 });
                    // SaveChanges returns the number of written entities, so 2 confirms that both
                    // settings were stored.
                    Assert.Equal(2, context.SaveChanges());

                    // SortID is an int? column; the value comes as JSON gives it, a long.
                    List<Dictionary<string, object>> rows = new SecureDslQueryService(context).Execute(new DynamicQueryDto
                    {
                        From = nameof(SystemSet),
                        Where = new FilterNode
                        {
                            Filters = new List<FilterNode>
                            {
                                new FilterNode { Field = "Type", Op = FilterNode.OP_EQUALS, Value = "DslTest" },
                                new FilterNode { Field = "SortID", Op = FilterNode.OP_EQUALS, Value = 7L },
                            },
                        },
                    });

                    // Assert.Single fails on zero rows as well as on two, so the SortID 8 row must
                    // be filtered out and the SortID 7 row must match despite the long value.
                    Dictionary<string, object> row = Assert.Single(rows);
                    Assert.Equal("A", row["Tag"]);
                }
            }
            finally
            {
                Cal2FileSystem.Instance.ClientDataBasePath = null;
                // Pooled connections can keep the database file open, which would make the folder
                // deletion fail.
                SQLiteConnection.ClearAllPools();
                Directory.Delete(folder, true);
            }
        }
    }
}
