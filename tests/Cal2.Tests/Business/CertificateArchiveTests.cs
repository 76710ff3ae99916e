/*
 * Copies the factory database to a target file beside it, then writes a calibration data row D-1
 * and a certificate C-1 into both databases. The name fields tell which database each row came
 * from. It then archives from source to target and checks that the source still holds both rows
 * with their Source values. Connection pools are cleared around every file-level step so that no
 * pooled connection holds a file open.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Tests.Modules;
using Cal2.Wpf.Business.DataSync;
using Xunit;

namespace Cal2.Tests.Business
{
    /// <summary>
    /// Certificate archiving (ACalDataSyncTool.ArchiveCertificateData) from one copy of the factory
    /// database into another, outside the internal mode: a record or certificate the target already
    /// holds is left there as it is, so its source row is not copied.
    /// </summary>
    [Collection("ModuleBase")]
    public class CertificateArchiveTests
    {
        [Fact]
        public void RecordAndCertificateTheTargetAlreadyHoldsStayInTheSource()
        {
            using (new FactoryDatabaseCopy("CertificateArchiveTests"))
            {
                string source = Cal2Context.ACalStandaloneConnectionString;
                var builder = new SQLiteConnectionStringBuilder(source);
                string targetFile = Path.Combine(Path.GetDirectoryName(builder.DataSource), "Target.db");
                // No pooled connection may hold the source file while File.Copy reads it.
                SQLiteConnection.ClearAllPools();
                File.Copy(builder.DataSource, targetFile);
                builder.DataSource = targetFile;
                string target = builder.ConnectionString;

                // The same keys are written to both databases; UUTName and CertNo, Source or
                // Target, mark the origin of each row.
                foreach (string conn in new[] { target, source })
                {
                    using (Cal2Context context = Cal2Context.CreateSqliteInstance(conn))
                    {
                        context.CalibrationDatas.Add(new CalibrationData { DataID = "D-1", UUTConfigurationID = "P-1", IsCertificateData = true, UpdateDate = DateTime.Now, UUTName = conn == source ? "Source" : "Target" });
                        context.Certificates.Add(new CertificateData { CertID = "C-1", DataID = "D-1", CertNo = conn == source ? "Source" : "Target", BuildDate = DateTime.Now, UpdateDate = DateTime.Now });
                        context.SaveChanges();
                    }
                }
                // Released again so the sync tool opens both files fresh after the writes.
                SQLiteConnection.ClearAllPools();

                Assert.True(new ACalDataSyncTool(source, target).ArchiveCertificateData(false));

                using (Cal2Context context = Cal2Context.CreateSqliteInstance(source))
                {
                    // Single also fails if the archive duplicated the row within the source.
                    Assert.Equal("Source", context.CalibrationDatas.Single(t => t.DataID == "D-1").UUTName);
                    Assert.Equal("Source", context.Certificates.Single(t => t.CertID == "C-1").CertNo);
                }
                // Releases the files before the database copy is disposed.
                SQLiteConnection.ClearAllPools();
            }
        }
    }
}
