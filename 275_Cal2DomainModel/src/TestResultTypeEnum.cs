namespace Cal2.DomainModel
{
    /// <summary>
    /// Codes of test result items (each the name of the item it codes), as the indicator test items
    /// pass them to their result items.
    /// </summary>
    public static class TestResultTypeEnum
    {
        public const string ReadingError_t = "ReadingError_t";

        public const string HysteresisError_t = "HysteresisError_t";
    }
}
