/*
 * Sets channel profiles together with two extra switches, square-rooting-2 current and super
 * measurement.
 */
using System.Collections.Generic;

using Cal2.Device.Base;

namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// 用于高压模块，指示软件使用高压模块进行超级测量的数据
    /// </summary>
    public interface ISuperMeasurementMode
    {
        bool SetChannelProfile(List<Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase> boardProfile,
            bool usingSqureRooting2Current, bool usingSuperMeasurement);

        /// <summary>
        /// Reads back the square-rooting-2 current state for one module as a nullable bool.
        /// </summary>
        bool? IsSquareRooting2Current(byte moduleIndex);
    }
}
