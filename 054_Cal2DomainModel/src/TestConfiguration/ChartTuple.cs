/*
 * Holds one chart point as a pair of independent and dependent values, both freely settable after
 * construction.
 */
namespace Cal2.DomainModel.TestConfiguration
{
    public class ChartTuple<T1, T2>
    {
        public ChartTuple(T1 independentValue, T2 dependentValue)
        {
            IndependentValue = independentValue;
            DependentValue = dependentValue;
        }
        public T1 IndependentValue { get; set; }
        public T2 DependentValue { get; set; }
    }
}
