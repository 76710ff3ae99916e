/*
 * Categories of user feedback, numbered 0 to 4 with Other as 0.
 */
namespace Cal2.Wpf.ModuleBase.ViewModels
{
    public enum FeedbackType
    {
        Other = 0,
        FeatureRequest = 1,
        ProductIssue = 2,
        ImprovementSuggestion = 3,
        RecognitionIssue = 4
    }
}
