using System.Collections.Generic;
using System.Windows;
using Mivanix.Device.Base.Multimeters;

namespace Mivanix.Device.Interfaces.Electrics
{
    /// <summary>
    /// Layout data for drawing the source's ports. Margins and image keys are keyed by port number,
    /// and sizes are in WPF units.
    /// </summary>
    public interface IMultiSourcePortLine
    {
        List<MultimeterRefPort> GetMultimeterPorts();

        Dictionary<byte, Thickness> GetPortMarginDics();

        double GetPortWidth();
        double GetPorHeight();
        string GetImageKey();
        Dictionary<byte, string> GetPortImageKeyDics();

        /// <summary>
        /// Lead resistance used for two-wire resistance output.
        /// </summary>
        Mivanix.MetrologyBase.Electricity.Resistance GetTwoWireResistance();
    }
}
