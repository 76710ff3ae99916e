using Xunit;
using ConST811Task = Cal2.DomainModel.TestConfiguration.ConST811Task.Task;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// A ConST 811 task record (054's ConST811Task.Task) written out as one colon-separated line.
    /// </summary>
    public class ConST811TaskTests
    {
        // A blank record has type code 0, which maps to no instrument type; like an I/P converter it
        // gets only the seven common fields.
        [Fact]
        public void ARecordWithoutATypeGetsTheCommonFields()
        {
            Assert.Equal("::0:0:0:mA:0:", new ConST811Task().TaskToString());
        }
    }
}
