/*
 * Pairs a HART identifier with output information; both are fixed by the constructor and cannot be
 * changed outside the class afterwards.
 */
namespace Cal2.Device.Base.Hart {
    public class HartDeviceInfo {
         public Selbera.Comm.HartProtocal.HartIdentifier Identifier { get; private set; }
         public Selbera.Comm.HartProtocal.OutputInfo OutputInfo { get; private set; }

         public HartDeviceInfo(Selbera.Comm.HartProtocal.HartIdentifier identifier, Selbera.Comm.HartProtocal.OutputInfo outputInfo) {
             Identifier = identifier;
             OutputInfo = outputInfo;
         }
    }
}
