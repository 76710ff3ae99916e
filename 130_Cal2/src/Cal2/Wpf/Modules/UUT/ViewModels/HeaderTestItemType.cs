/*
 * Pairs a TestItemType value with a name string.
 */
namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    using Cal2.DomainModel.HistoricalError;

    public class HeaderTestItemType
    {
        public TestItemType Type { get; set; }
        public string Name { get; set; }
    }
}
