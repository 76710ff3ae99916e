/*
 * Holds the parts of one migrated calibration record as separate properties, and DataIntegration
 * links them into calibrationRecord. The constructor fills every part except AsFoundData and
 * AsLeftData, which stay null until a subclass sets them. It also pre-creates ten IDs each for set
 * points and lab devices. Subclasses fill the parts first and call DataIntegration last, because
 * it assigns whatever values the properties hold at that moment.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Core;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.TestData.Temperatures;

namespace Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration
{
    public class MigrationDataResultBase
    {

        public MigrationDataResultBase()
        {
            calibrationRecord = new CalibrationRecord();
            labDevices = new List<LabDevice>();
            UUTInfo = new TemperatureUUTInfo();
            calibrationInfo = new CalibrationInfo();
            profile = new CalibrationProfileBase();
            UUTConfiguration = new UUTConfiguration();
            // Ten fresh IDs, indexed by set-point position, so a profile built from them can give
            // IDs to at most ten points (index 0 to 9).
            setPointDataIDs = new List<string>(10) { Cal2Guid.NewGuid(), Cal2Guid.NewGuid(), Cal2Guid.NewGuid(), Cal2Guid.NewGuid(), Cal2Guid.NewGuid(), Cal2Guid.NewGuid(), Cal2Guid.NewGuid(), Cal2Guid.NewGuid(), Cal2Guid.NewGuid(), Cal2Guid.NewGuid() };
            labDeviceIDs = new List<string>(10) { Cal2Guid.NewGuid(), Cal2Guid.NewGuid(), Cal2Guid.NewGuid(), Cal2Guid.NewGuid(), Cal2Guid.NewGuid(), Cal2Guid.NewGuid(), Cal2Guid.NewGuid(), Cal2Guid.NewGuid(), Cal2Guid.NewGuid(), Cal2Guid.NewGuid() };
        }

        public CalibrationRecord calibrationRecord { get; set; }

        public List<LabDevice> labDevices { get; set; }

        public TemperatureUUTInfo UUTInfo { get; set; }

        public CalibrationInfo calibrationInfo { get; set; }

        public UUTConfiguration UUTConfiguration { get; set; }

        public TemperatureTestData AsFoundData { get; set; }

        public TemperatureTestData AsLeftData { get; set; }

        public CalibrationProfileBase profile { get; set; }

        public List<string> setPointDataIDs { get; set; }

        public List<string> labDeviceIDs { get; set; }

        /// <summary>
        /// Group count of the indicator test item; ThermometerSELVENO4001DataMigration sets it to 3
        /// or 1.
        /// </summary>
        public int Groups = 1;

        /// <summary>
        /// Key that MultipleDUT.SetTaskID uses to group records belonging to the same main task.
        /// </summary>
        public string tastMainID;

        /// <summary>
        /// 获取通组的CST4000TestdataType类型
        /// </summary>
        /// <returns></returns>
        public virtual int GetUUTTypeID()
        {
            // Default of 0 when a subclass does not override it.
            return 0;
        }

        /// <summary>
        /// 数据整合
        /// </summary>
        public virtual void DataIntegration()
        {
            // Only these five parts are assigned here; profile and labDevices are not, and
            // AsFoundData and AsLeftData go in as null if no subclass set them.
            calibrationRecord.UUTInfo = UUTInfo;
            calibrationRecord.CalibrationInfo = calibrationInfo;
            calibrationRecord.UUTConfiguration = UUTConfiguration;
            calibrationRecord.AsFoundData = AsFoundData;
            calibrationRecord.AsLeftData = AsLeftData;
        }
    }
}
