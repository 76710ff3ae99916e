/*
 * Supplies the fixed UUT type ID 210000 and sets UUTInfo to a default GlassLiquidThermometerInfo
 * after the base constructor runs; DataIntegration adds nothing to the base behavior.
 */
namespace Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration
{
    public class JJG130_2011_MigrationDataResult : MigrationDataResultBase
    {
        public override int GetUUTTypeID()
        {
            return 210000;
        }
        public JJG130_2011_MigrationDataResult()
            : base()
        {
            this.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.GlassLiquidThermometerInfo();
        }

        public override void DataIntegration()
        {
            base.DataIntegration();
        }


    }
}
