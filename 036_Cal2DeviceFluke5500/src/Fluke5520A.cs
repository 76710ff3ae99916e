/*
 * Supplies fixed port-layout data to a multi-source port view by explicitly implementing
 * IMultiSourcePortLine, on top of Fluke552XABase, whose CurrentDeviceID it overrides. Every method
 * returns freshly built values, so no state is shared between calls. Ports, margins and image keys
 * are tied together only through MultimeterRefPort IDs. Apart from the identity string, every
 * value matches Fluke5522A, including the image key strings.
 */
using System.Collections.Generic;
using System.Windows;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Electrics;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Selbera.Domain.Electricity;
using Resistance = Cal2.MetrologyBase.Electricity.Resistance;

namespace Cal2.Device.Fluke5500
{
    [ConfigurableDevice("6570")]
    public class Fluke5520A : Fluke552XABase,IMultiSourcePortLine
    {
        public Fluke5520A()
        {
        }

        protected override string CurrentDeviceID
        {
            get { return "Fluke5520A";}
        }

        /// <summary>
        /// Margins are left, top, right, bottom, so only right and bottom vary. RefA sits 150 units
        /// below COMA in the bottom value (-33 to -183), and the four-wire entries copy the COMA
        /// and mA margins.
        /// </summary>
        Dictionary<byte, Thickness> IMultiSourcePortLine.GetPortMarginDics()
        {
            return new Dictionary<byte, Thickness>
                                {
                                    {MultimeterRefPort.RefCOMA.ID, new Thickness(0, 0, -140, -33)},
                                    {MultimeterRefPort.RefCOMV.ID, new Thickness(0, 0, 120, -33)},
                                    {MultimeterRefPort.RefV_Ω.ID, new Thickness(0, 0, 120, 117)},
                                    {MultimeterRefPort.RefmA.ID, new Thickness(0, 0, -140, 117)},
                                    {MultimeterRefPort.RefA.ID, new Thickness(0, 0, -140, -183)},
                                    {MultimeterRefPort.RefΩ_4Wire_Com.ID, new Thickness(0, 0, -140, -33)},
                                    {MultimeterRefPort.RefΩ_4Wire.ID, new Thickness(0, 0, -140, 117)},
                                };
        }
        List<MultimeterRefPort> IMultiSourcePortLine.GetMultimeterPorts()
        {
            // AUX is built with RefmA's ID, so entries keyed by RefmA.ID in the margin and image
            // dictionaries also serve AUX; its range is -2.9999 A to 2.9999 A.
            var m_PortAux = new MultimeterRefPort(MultimeterRefPort.RefmA.ID, "AUX", new List<int> { 8, 9, 11, 12, 14, 15 }, new List<int> { 13, 7, 10 }, new CurrentRange(-2.9999, 2.9999, CurrentUnit.A), true);
            // Five ports are listed, adding RefA to the 5500A set; the four-wire IDs have margins
            // but are not returned here.
            return new List<MultimeterRefPort> { MultimeterRefPort.RefV_Ω, m_PortAux, MultimeterRefPort.RefCOMV, MultimeterRefPort.RefCOMA, MultimeterRefPort.RefA };
        }

        double IMultiSourcePortLine.GetPortWidth()
        {
            return 50;
        }

        double IMultiSourcePortLine.GetPorHeight()
        {
            return 74;
        }

        string IMultiSourcePortLine.GetImageKey()
        {
            // The image key is the Fluke5522A name, so this class and Fluke5522A use the same
            // image keys.
            return "Fluke5522A";
        }

        Dictionary<byte, string> IMultiSourcePortLine.GetPortImageKeyDics()
        {
            // No key exists for COMV or COMA, so looking up those IDs finds nothing.
            return new Dictionary<byte, string>
                                {
                                    {MultimeterRefPort.RefV_Ω.ID, "Fluke5522A_V"},
                                    {MultimeterRefPort.RefmA.ID, "Fluke5522A_mA"},
                                    {MultimeterRefPort.RefA.ID, "Fluke5522A_A"},
                                    {MultimeterRefPort.RefΩ_4Wire.ID, "Fluke5522A_Ohm"}
                                };
        }

        /// <summary>
        /// A new Resistance of 100.1 kOhm is returned on every call, so callers never share an
        /// instance.
        /// </summary>
        Resistance IMultiSourcePortLine.GetTwoWireResistance()
        {
            return new Resistance(100.1,ResistanceUnit.kOhm);
        }
    }
}
