/*
 * Builds a parasitic potential point from boxes that each hold one channel of readings, with a 0.5
 * tolerance set on the point, the boxes and the channels. It calculates the point once while a
 * reading is still NaN, then again after filling it in, and checks the maximum and the verdict.
 */
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// A parasitic potential point (JJF 1098-2003, 054): the largest reading over its acquisition
    /// boxes and channels, checked against the electrical tolerance.
    /// </summary>
    public class ParasiticPotentialResultTests
    {
        /// <summary>
        /// Each reading becomes one channel value, and NaN marks a reading not yet taken.
        /// </summary>
        private static ParasiticPotentialChannelSetPointData Channel(params double[] readings)
        {
            ParasiticPotentialChannelSetPointData channel = new ParasiticPotentialChannelSetPointData(null, null, null, null);
            channel.ToleranceValue.Value = 0.5;
            foreach (double reading in readings) channel.ParasiticPotentialDatas.Add(new SetPointDataValue(reading));
            return channel;
        }

        /// <summary>
        /// Each box wraps exactly one channel.
        /// </summary>
        private static ParasiticPotentialBoxSetPointData Box(ParasiticPotentialChannelSetPointData channel)
        {
            ParasiticPotentialBoxSetPointData box = new ParasiticPotentialBoxSetPointData(null, null, null, null);
            box.ToleranceValue.Value = 0.5;
            box.ChannelSetPointDatas.Add(channel);
            return box;
        }

        [Fact]
        public void ABoxWithAMissingReadingLeavesThePointUncalculated()
        {
            ParasiticPotentialSetPointData point = new ParasiticPotentialSetPointData(null, null);
            point.ToleranceValue.Value = 0.5;
            // Kept in a variable so its NaN reading can be filled in later on the same object.
            ParasiticPotentialChannelSetPointData pending = Channel(0.1, double.NaN);
            point.BoxSetPointDatas.Add(Box(Channel(0.2, 0.3)));
            point.BoxSetPointDatas.Add(Box(pending));

            // The second box still lacks a reading, so no maximum or verdict is given yet.
            Assert.False(point.Calculate());

            // The readings are now 0.2, 0.3, 0.1 and 0.7, so the maximum is 0.7, which is above
            // the 0.5 tolerance.
            pending.ParasiticPotentialDatas[1].Value = 0.7;
            Assert.True(point.Calculate());
            Assert.Equal(0.7, point.ParasiticPotentialDataMax, 9);
            Assert.False(point.IsParasiticPotentialPassed);
        }
    }
}
