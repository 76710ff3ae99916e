using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.TestProgramBase;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// Which subscribed test solution a calibration starts with (198's TestProgramHelper): a lone
    /// solution is taken as it is; among several, the one marked default; none marked, none.
    /// </summary>
    public class DefaultTestSolutionTests
    {
        [Fact]
        public void TheLoneOrTheMarkedSolutionIsTaken()
        {
            TestProgramHelper helper = new TestProgramHelper();
            SubscribedTestSolutionDataView lone = new SubscribedTestSolutionDataView { IsDefault = false };
            SubscribedTestSolutionDataView plain = new SubscribedTestSolutionDataView { IsDefault = null };
            SubscribedTestSolutionDataView marked = new SubscribedTestSolutionDataView { IsDefault = true };

            Assert.Same(lone, helper.GetDefaultTestSolution(new ObservableCollection<SubscribedTestSolutionDataView> { lone }));
            Assert.Same(marked, helper.GetDefaultTestSolution(new ObservableCollection<SubscribedTestSolutionDataView> { lone, plain, marked }));
            Assert.Null(helper.GetDefaultTestSolution(new ObservableCollection<SubscribedTestSolutionDataView> { lone, plain }));
        }
    }
}
