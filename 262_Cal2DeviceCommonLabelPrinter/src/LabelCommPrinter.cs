/*
 * Declares an empty internal class with no members, next to the label printer implementations.
 */
using Cal2.Device.Interfaces.BarCodeMaker;
using Cal2.LabelComponent;
using Cal2.MetrologyBase.BarcodeMaker;
using Cal2.MetrologyBase.Scanner;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;

namespace Cal2.Device.CommonLabelPrinter
{
    class LabelCommPrinter
    {
    }
}
