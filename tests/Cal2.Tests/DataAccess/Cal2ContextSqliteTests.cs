using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Xunit;

namespace Cal2.Tests.DataAccess
{
    public class Cal2ContextSqliteTests
    {
        [Fact]
        public void ARecordStoredThroughCal2ContextReadsBackFromTheSqliteFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "Cal2ContextSqliteTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string connString = Cal2Context.GetStandaloneConnectionString(Path.Combine(folder, "Cal2.sl3"));
            try
            {
                // Cal2Context makes no schema (its initializer is null): the program copies a factory
                // database and its database check (ACalStandaloneDbService.CheckDBVersionTable) makes
                // the version table with this statement when it is missing.
                using (SQLiteConnection conn = new SQLiteConnection(connString))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "CREATE TABLE ServerInfo (Name text,Value text)";
                        cmd.ExecuteNonQuery();
                    }
                }

                using (Cal2Context context = Cal2Context.CreateSqliteInstance(connString))
                {
                    context.ServerInfos.Add(new ServerInfo { Name = "DbVersion", Value = "7" });
                    Assert.Equal(1, context.SaveChanges());
                }

                // A new context reads it from the file, with the query Cal2Context.Test makes.
                using (Cal2Context context = Cal2Context.CreateSqliteInstance(connString))
                {
                    ServerInfo serverInfo = context.ServerInfos.FirstOrDefault(t => t.Name.ToUpper() == "DBVERSION");
                    Assert.NotNull(serverInfo);
                    Assert.Equal("DbVersion", serverInfo.Name);
                    Assert.Equal("7", serverInfo.Value);
                }
            }
            finally
            {
                SQLiteConnection.ClearAllPools();
                Directory.Delete(folder, true);
            }
        }
    }
}
