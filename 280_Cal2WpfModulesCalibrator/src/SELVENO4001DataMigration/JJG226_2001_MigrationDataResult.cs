/*
 * Supplies the fixed UUT type ID 210020 and sets UUTInfo to a default BimetalThermometerInfo after
 * the base constructor; DataIntegration defers entirely to the base implementation.
 */
namespace Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration
{
    public class JJG226_2001_MigrationDataResult : MigrationDataResultBase
    {
        public override int GetUUTTypeID()
        {
            return 210020;
        }
        public JJG226_2001_MigrationDataResult()
            : base()
        {
            this.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.BimetalThermometerInfo();
        }

        public override void DataIntegration()
        {
            base.DataIntegration();
        }
    }
}
