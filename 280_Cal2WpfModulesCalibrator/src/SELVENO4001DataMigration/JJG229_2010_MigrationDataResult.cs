/*
 * Supplies the fixed UUT type ID 200200 and, after the base constructor, sets UUTInfo to an
 * RTDInfo with Resolution 2 and ElectricalResolution 4. DataIntegration only calls the base
 * version.
 */
namespace Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration
{
    public class JJG229_2010_MigrationDataResult : MigrationDataResultBase
    {
        public override int GetUUTTypeID()
        {
            return 200200;
        }
        public JJG229_2010_MigrationDataResult()
            : base()
        {
            this.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.RTDInfo()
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
