/*
 * Declares retrieval of a multimeter's port list and the digit count of its main display.
 */
using System.Collections.Generic;
using Cal2.Device.Base.Multimeters;

namespace Cal2.Device.Interfaces.Electrics
{
    public interface IMultimeterPortLine
    {
        List<MultimeterPort> GetMultimeterPorts();

        /// <summary>
        /// 万用表主显示的位数
        /// </summary>
        /// <returns></returns>
        int GetDisplayBits();
    }
}
