// Stand-in for Aspose.Words.Replacing (paid, not served here); see Nodes.cs.
namespace Aspose.Words.Replacing
{
    /// <summary>
    /// Options of a find and replace; as in Aspose.Words, case is ignored unless MatchCase is set.
    /// </summary>
    public class FindReplaceOptions
    {
        public bool MatchCase { get; set; }
    }
}
