/*
 * Newtonsoft.Json models of one platform reading: a device serial, a nullable timestamp, a
 * collection interval and a list of channel values, each with a type, unit, channel index and a
 * lower and upper range. NetworkDeviceBase reads these as the content of a ResponseMessage and
 * counts a reading as present only when Data has at least one entry.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Cal2.Device.NetworkEnvironmentDevicePlatform.Data
{
    public class EnviromentResult
    {
        [JsonProperty("deviceSn")]
        public string DeviceSN { get; set; }
        [JsonProperty("utcDateTiem")]
        public DateTime? UtcDateTime { get; set; }
        /// <summary>
        /// NetworkDeviceBase divides this by 1000, truncating, and raises any result below 1 to 1.
        /// </summary>
        [JsonProperty("collectionInterval")]
        public long CollectionInterval { get; set; }
        [JsonProperty("data")]
        public List<EnviromentData> Data { get; set; }
    }
    public class EnviromentData
    {
        [JsonProperty("typeID")]
        public string TypeID { get; set; }
        [JsonProperty("value")]
        public double Value { get; set; }
        [JsonProperty("unitID")]
        public int UnitID { get; set; }
        [JsonProperty("channelIndex")]
        public int ChannelIndex { get; set; }
        [JsonProperty("range")]
        public EnviromentRange Range { get; set; }
    }
    public class EnviromentRange
    {
        [JsonProperty("lrv")]
        public double Lrv { get; set; }
        [JsonProperty("urv")]
        public double Urv { get; set; }
        [JsonProperty("unitId")]
        public string UnitID { get; set; }
    }
}
