/*
 * Sets NPLC and exposes its minimum, maximum and present value as doubles.
 */
namespace Cal2.Device.Interfaces.Electrics
{
  public  interface ISetNPLC
    {
        double MinNPLC { get; }
        double MaxNPLC { get; }
        double PresentNPLC { get;}
        bool SetNPLC(double nplc);
    }
}
