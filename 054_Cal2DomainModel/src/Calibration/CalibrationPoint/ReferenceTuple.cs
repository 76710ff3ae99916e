/*
 * Holds two mutable values of independent types as a reference-type pair, set by the constructor
 * and changeable afterwards.
 */
namespace Cal2.DomainModel.Calibration.CalibrationPoint
{
    public class ReferenceTuple<T1, T2>
    {
        public ReferenceTuple(T1 item1, T2 item2)
        {
            this.Item1 = item1;
            this.Item2 = item2;
        }
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
    }
}
