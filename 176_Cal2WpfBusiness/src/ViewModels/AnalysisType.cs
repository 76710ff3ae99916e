/*
 * Two analysis choices, 0 and 1, matched by AnalysisTypeToBooleanConverter's parameter.
 */
namespace Cal2.Wpf.Business.ViewModels
{
    public enum AnalysisType
    {
        CalRecordResult,
        UUTName
	}
}
