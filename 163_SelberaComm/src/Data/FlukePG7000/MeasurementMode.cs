/*
 * Mode values: Unknow is -1 and the others run 0 to 3.
 */
namespace Selbera.Comm.Data.FlukePG7000
{
  public enum MeasurementMode
  {
    Unknow = -1,
    G = 0,
    AVAC = 1,
    AATM = 2,
    D = 3
  }
}
