/*
 * Supplies fixed port-layout data to a multi-source port view by explicitly implementing
 * IMultiSourcePortLine, and overrides CurrentDeviceID from Fluke5500Base to give the device
 * identity string. Each interface method builds its collections or values anew on every call, so
 * no state is shared between calls. The margin and image-key dictionaries are keyed by
 * MultimeterRefPort IDs, and that key is what links them to the ports returned by
 * GetMultimeterPorts.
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
    public class Fluke5500A :Fluke5500Base,IMultiSourcePortLine
    {
        public Fluke5500A()
        {
        }

        protected override string CurrentDeviceID
        {
            get{ return "Fluke5500A";}
        }

        /// <summary>
        /// Thickness takes left, top, right, bottom, so only the right and bottom values position
        /// each port, and negative values are used. The four-wire common entry repeats the COMA
        /// margins and the four-wire entry repeats the mA margins, so those IDs get the same
        /// positions.
        /// </summary>
        Dictionary<byte, Thickness> IMultiSourcePortLine.GetPortMarginDics()
        {
            return new Dictionary<byte, Thickness>
                                {
                                    {MultimeterRefPort.RefCOMA.ID, new Thickness(0, 0, -147, -148)},
                                    {MultimeterRefPort.RefCOMV.ID, new Thickness(0, 0, 145, -148)},
                                    {MultimeterRefPort.RefV_Ω.ID, new Thickness(0, 0, 145,72)},
                                    {MultimeterRefPort.RefmA.ID, new Thickness(0, 0, -147, 72)},
                                    {MultimeterRefPort.RefΩ_4Wire_Com.ID, new Thickness(0, 0, -147, -148)},
                                    {MultimeterRefPort.RefΩ_4Wire.ID, new Thickness(0, 0, -147, 72)},
                                };
        }

        List<MultimeterRefPort> IMultiSourcePortLine.GetMultimeterPorts()
        {
            // AUX reuses RefmA's ID, so margin and image-key entries stored under RefmA.ID also
            // match it; its current range runs from -2.9999 A to 2.9999 A.
            var m_PortAux = new MultimeterRefPort(MultimeterRefPort.RefmA.ID, "AUX", new List<int> { 8, 9, 11, 12, 14, 15 }, new List<int> { 13, 7, 10 }, new CurrentRange(-2.9999, 2.9999, CurrentUnit.A), true);
            // Four ports are returned, so the four-wire IDs in the margin dictionary have no
            // matching port here.
            return new List<MultimeterRefPort> { MultimeterRefPort.RefV_Ω, m_PortAux, MultimeterRefPort.RefCOMV, MultimeterRefPort.RefCOMA };
        }

        double IMultiSourcePortLine.GetPortWidth()
        {
            return 55;
        }

        double IMultiSourcePortLine.GetPorHeight()
        {
            return 82;
        }

        string IMultiSourcePortLine.GetImageKey()
        {
            return "Fluke5500A";
        }

        /// <summary>
        /// COMV and COMA have no entry, so a lookup by their IDs finds nothing.
        /// </summary>
        Dictionary<byte, string> IMultiSourcePortLine.GetPortImageKeyDics()
        {
            return new Dictionary<byte, string>
                       {
                           {MultimeterRefPort.RefV_Ω.ID, "Fluke5500A_V"},
                           {MultimeterRefPort.RefmA.ID, "Fluke5500A_mA"},
                           {MultimeterRefPort.RefΩ_4Wire.ID, "Fluke5500A_Ohm"}
                       };
        }

        Resistance IMultiSourcePortLine.GetTwoWireResistance()
        {
            return new Resistance(100.1, ResistanceUnit.kOhm);
        }
    }
}
