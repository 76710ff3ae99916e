/*
 * Supplies the port list with WPF layout values: Thickness margins and image keys per byte key,
 * port width and height, and an image key. It also supplies a two-wire resistance.
 */
using System.Collections.Generic;
using System.Windows;
using Cal2.Device.Base.Multimeters;

namespace Cal2.Device.Interfaces.Electrics
{
    public interface IMultiSourcePortLine
    {
        List<MultimeterRefPort> GetMultimeterPorts();

        Dictionary<byte, Thickness> GetPortMarginDics();

        double GetPortWidth();
        double GetPorHeight();
        string GetImageKey();
        Dictionary<byte, string> GetPortImageKeyDics();

        Cal2.MetrologyBase.Electricity.Resistance GetTwoWireResistance();
    }
}
