/*
 * Holds one manufacturer calibration record: the test project and unit it covers, a count,
 * point/value pairs, and a timestamp.
 */
namespace Selbera.Comm.Devices.TCB_P.Data
{
    using Selbera.Domain;
    using System;
    using System.Collections.Generic;

    public class ManufacturerElectricityCalibrationData
    {
        public TestProjectCode ProjectID { get; set; }
        public Unit NowProjectUnit { get; set; }
        /// <summary>
        /// Nothing here keeps CalibrationCount equal to StandardCalibrations.Count.
        /// </summary>
        public int CalibrationCount { get; set; }
        public List<StandardCalibration> StandardCalibrations { get; set; }
        public DateTime Date { get; set; }
    }
}
