using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Telveria.FW.Machine.ConST811;
using Xunit;

namespace Cal2.Tests.DataAccess
{
    /// <summary>
    /// A machine task's calibration data blob (BaseCalTask's BinarySerializeCalData, read back
    /// through CommonMethod.BinaryDeserialize).
    /// </summary>
    public class CalTaskDataTests
    {
        [Serializable]
        private class Foreign
        {
            public static bool Built;

            [OnDeserializing]
            private void Record(StreamingContext context)
            {
                Built = true;
            }
        }

        [Fact]
        public void ATaskBlobLoadsAndOneOfAnotherTypeIsNotBuilt()
        {
            ConST811DialPressureGaugeTaskInfo task = new ConST811DialPressureGaugeTaskInfo { DeviceNumber = "D-7", Delay = 2.5, CalPointsList = new List<double> { 1, 2 } };

            ConST811DialPressureGaugeTaskInfo loaded = task.BinaryDeserializeCalData<ConST811DialPressureGaugeTaskInfo>(task.BinarySerializeCalData());

            Assert.Equal("D-7", loaded.DeviceNumber);
            Assert.Equal(2.5, loaded.Delay);
            Assert.Equal(new List<double> { 1, 2 }, loaded.CalPointsList);
            Assert.NotNull(loaded.UUTData);

            byte[] foreign;
            using (MemoryStream ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, new Foreign());
                foreign = ms.ToArray();
            }
            Assert.Null(task.BinaryDeserializeCalData<ConST811DialPressureGaugeTaskInfo>(foreign));
            Assert.False(Foreign.Built);
        }
    }
}
