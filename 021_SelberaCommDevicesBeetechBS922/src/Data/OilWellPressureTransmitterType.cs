/*
 * Holds the Modbus register addresses for each kind of oil-well pressure sensor, which
 * BeetechBS922 uses to read pressure, instrument info and reporting time.
 */
namespace Selbera.Comm.Devices.BeetechBS922.Data
{
    public class OilWellPressureTransmitterType
    {
        public string Name { get; set; }
        public int ID { get; set; }
        public string PressureAddress { get; set; }
        public string InstrumentInfoAddress { get; set; }
        public string DataReportingTimeAddress { get;set; }

        public OilWellPressureTransmitterType(string name, int id, string pressureAddress, string instrumentinfoAddress,string dataReportingTimeAddress)
        {
            Name = name;
            ID = id;
            PressureAddress = pressureAddress;
            InstrumentInfoAddress = instrumentinfoAddress;
            DataReportingTimeAddress = dataReportingTimeAddress;
        }

        /// <summary>
        /// Pressure addresses step by 2 to match the two-register float read. Info addresses step
        /// by 20 while GetInstrumentInfo reads 16 registers. Reporting-time addresses step by 6,
        /// which matches the six-register date read.
        /// </summary>
        public static OilWellPressureTransmitterType OilPressureTransmitter = new OilWellPressureTransmitterType("油压传感器",1,"299","3999","9122");
        public static OilWellPressureTransmitterType CasingPressureTransmitter = new OilWellPressureTransmitterType("套压传感器",2,"301","4019","9128");
        public static OilWellPressureTransmitterType BackPressureTransmitter = new OilWellPressureTransmitterType("回压传感器",3,"303","4039","9134");
    }
}
