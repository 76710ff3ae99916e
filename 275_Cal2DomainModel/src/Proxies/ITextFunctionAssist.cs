/*
 * Evaluates text either against a source set beforehand or one passed with the call.
 */
namespace Cal2.DomainModel.Proxies
{
    public interface ITextFunctionAssist
    {
        void SetDataSource(object dataSourceInstance);
        void ClearDataSource();
        string Evaluate(string textToEvaluate);
        string Evaluate(object dataSourceInstance, string textToEvaluate);
    }
}
