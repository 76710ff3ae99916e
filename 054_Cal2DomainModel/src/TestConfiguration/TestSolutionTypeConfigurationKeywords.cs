namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// The property names of a test solution's type configuration, as its setters report them.
    /// </summary>
    public static class TestSolutionTypeConfigurationKeywords
    {
        public const string Name = "Name";

        public const string SortIndex = "SortIndex";

        public const string IsChecked = "IsChecked";
    }
}
