/*
 * Supplies the fixed UUT type ID 200000 and, after the base constructor runs, sets UUTInfo to a
 * NobleMetalTCInfo with Resolution 2 and ElectricalResolution 4. DataIntegration only calls the
 * base version.
 */
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData.Temperatures;

namespace Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration
{
    public class JJG141_2013_MigrationDataResult : MigrationDataResultBase
    {
        public override int GetUUTTypeID()
        {
            return 200000;
        }
        public JJG141_2013_MigrationDataResult()
            : base()
        {
            // This is assigned after base() completes, so it overrides any UUTInfo set there.
            this.UUTInfo = new NobleMetalTCInfo()
            {
                Resolution = 2,
                ElectricalResolution = 4
            };

        }

        public override void DataIntegration()
        {
            base.DataIntegration();
        }
    }
}
