/*
 * Holds one instrument record as a flat set of auto-properties with no logic, and tells
 * Newtonsoft.Json to read and write it through InstrumentJsonConverter. Every value-typed property
 * is nullable, so a field absent from the data stays null instead of becoming 0, false or
 * DateTime.MinValue. The type implements IDataVersion through the DataVersion string and the
 * UpdateVersion method. None of the setters validates or links values, so any check on ranges,
 * units or IDs has to happen outside this class.
 */
using Selbera.ACal.Dto.Json.Converters;
using Selbera.ACal.Dto.Interfaces;
using Newtonsoft.Json;
using System;

namespace Selbera.ACal.Dto.Instruments
{
    /// <summary>
    /// Newtonsoft.Json hands every InstrumentView it serializes or deserializes to this converter,
    /// so the JSON layout is set there and not only by these property names.
    /// </summary>
    [JsonConverter(typeof(InstrumentJsonConverter))]
    public class InstrumentView : IDataVersion
    {
        public string UUTID { get; set; }
        public int? UUTClassID { get; set; }
        public int? UUTTypeID { get; set; }
        public int? UUTSubTypeID { get; set; }
        public string Name { get; set; }
        public string FactoryNo { get; set; }
        public string SampleNo { get; set; }
        public string ConsignationNo { get; set; }
        public string ManufacturerName { get; set; }
        public DateTime? ManufactureDate { get; set; }
        public string Model { get; set; }
        public string ModelSummary { get; set; }
        public string WorkMedium { get; set; }
        public string InstallLocation { get; set; }
        public string ConnectionType { get; set; }
        public string OtherInformation { get; set; }
        public string Uncertainty { get; set; }
        public bool? IsCycleCal { get; set; }
        /// <summary>
        /// CalInterval and CalIntervalDateType are bytes, so a set value lies between 0 and 255,
        /// and a larger interval cannot be stored here.
        /// </summary>
        public byte? CalInterval { get; set; }
        public byte? CalIntervalDateType { get; set; }
        public DateTime? CalDate { get; set; }
        public DateTime? DueDate { get; set; }
        public string Remark { get; set; }
        public long? InputSignalTypeID { get; set; }
        /// <summary>
        /// The LRV and URV values are two separate nullable doubles, so either end can be null on
        /// its own, and nothing here checks their order.
        /// </summary>
        public double? InputSignalLRV { get; set; }
        public double? InputSignalURV { get; set; }
        public string InputSignalUnit { get; set; }
        public string InputSignalUnit2 { get; set; }
        public string InputSignalString { get; set; }
        public long? OutputSignalTypeID { get; set; }
        public double? OutputSignalLRV { get; set; }
        public double? OutputSignalURV { get; set; }
        public string OutputSignalUnit { get; set; }
        public string OutputSignalString { get; set; }
        /// <summary>
        /// ToleranceType, SensorType and TransferFuncation are raw bytes with no enum, so any code
        /// from 0 to 255 is accepted.
        /// </summary>
        public byte? ToleranceType { get; set; }
        public double? ToleranceReading { get; set; }
        public double? ToleranceSpan { get; set; }
        public double? ToleranceSpan2 { get; set; }
        public string ToleranceUnit { get; set; }
        public double? Resolution { get; set; }
        public byte? SensorType { get; set; }
        public byte? TransferFuncation { get; set; }
        public bool? Shotpin { get; set; }
        public bool? Shotpin2 { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime? UpdateDate { get; set; }
        public string Operator { get; set; }
        /// <summary>
        /// IsDelete is a nullable bool, which gives three states: true, false, and null when the
        /// flag was never set.
        /// </summary>
        public bool? IsDelete { get; set; }
        public string ReserveNoOne { get; set; }
        public string ReserveNoTwo { get; set; }
        public string InstallMode { get; set; }
        public DateTime? ReceiveDate { get; set; }
        public string UUTCategoryName { get; set; }
        public string CustomerName { get; set; }
        public int? CalStatusID { get; set; }
        public int? ElectricContactTypeID { get; set; }
        public int? CanAdjustSwitchSetPointID { get; set; }
        public int? CanAdjustSwitchDeadbandID { get; set; }
        public int? SwitchControlModeID { get; set; }
        public int? ServiceConditionID { get; set; }
        public byte? SensorWorkLineID { get; set; }
        public byte? SensorLineTypeID { get; set; }
        public int? ElectricContactAdjustTypeID { get; set; }
        /// <summary>
        /// These two IDs are strings, unlike the numeric IDs above, so they are stored and compared
        /// as text.
        /// </summary>
        public string NewCategoryID { get; set; }
        public string NewCustomerID { get; set; }
        public string CalFee { get; set; }
        public bool? IsTemplate { get; set; }
        public string TMPLevelID { get; set; }

        /// <summary>
        /// RTD线制
        /// </summary>
        public byte? RTDWireTypeID { get; set; }

        /// <summary>
        /// RTD元件
        /// </summary>
        public byte? RTDComponentTypeID { get; set; }

        /// <summary>
        /// TC直径
        /// </summary>
        public double? TCDiameter { get; set; }

        public byte? ImmersionModeID { get; set; }

        public string ToleranceLevelString { get; set; }

        /// <summary>
        /// 版本信息
        /// </summary>
        public string DataVersion { get; set; }

        /// <summary>
        /// ToleranceString and ToleranceLevelString are free text kept beside the numeric tolerance
        /// fields, and nothing here derives one from the others.
        /// </summary>
        public string ToleranceString { get; set; }

        public void UpdateVersion()
        {
        }
    }
}
