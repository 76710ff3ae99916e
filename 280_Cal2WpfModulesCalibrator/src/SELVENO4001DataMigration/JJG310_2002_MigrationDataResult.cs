/*
 * Supplies the fixed UUT type ID 210010 and sets UUTInfo to a default
 * PressureFilledThermometerInfo once the base constructor has run. DataIntegration makes no change
 * to the base behavior.
 */
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData.Temperatures;

namespace Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration
{
    public class JJG310_2002_MigrationDataResult : MigrationDataResultBase
    {
        /// <summary>
        /// The returned ID is constant and does not depend on any imported data.
        /// </summary>
        public override int GetUUTTypeID()
        {
            return 210010;
        }
        public JJG310_2002_MigrationDataResult()
            : base()
        {
            this.UUTInfo = new PressureFilledThermometerInfo();
        }

        public override void DataIntegration()
        {
            base.DataIntegration();
        }
    }
}
