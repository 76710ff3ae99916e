/*
 * Supplies the fixed UUT type ID 200100 and, in the constructor, sets UUTInfo to a
 * CheapMetalTCInfo with Resolution 2 and ElectricalResolution 4. DataIntegration only calls the
 * base version.
 */
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData.Temperatures;

namespace Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration
{
    public class JJF1637_2017_MigrationDataResult : MigrationDataResultBase
    {
        public override int GetUUTTypeID()
        {
            return 200100;
        }

        public JJF1637_2017_MigrationDataResult()
            : base()
        {
            // This is assigned after base() completes, so it replaces any UUTInfo the base
            // constructor set.
            this.UUTInfo = new CheapMetalTCInfo()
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
