using System.Collections.Generic;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.Tests.Modules;
using UUTUniqueNumberType = UserPlugsBase.UUTUniqueNumberType;
using Xunit;

namespace Cal2.Tests.DataAccess
{
    /// <summary>
    /// The instruments' delete by number (UUTDAO.Delete, which the API service's DUT delete calls)
    /// and save (UUTDAO.Save) on a copy of the factory database.
    /// </summary>
    [Collection("ModuleBase")]
    public class UUTDAOTests
    {
        [Fact]
        public void DeletingByADUTNumberLeavesTheOtherInstrumentsStored()
        {
            using (new FactoryDatabaseCopy("UUTDAOTests"))
            {
                using (Cal2Context context = Cal2Context.CreateInstance())
                {
                    context.UUTs.Add(new UUT { UUTID = "U-1", Name = "Gauge", DUTNo = "D-1" });
                    context.UUTs.Add(new UUT { UUTID = "U-2", Name = "Gauge", DUTNo = "D-2" });
                    Assert.Equal(2, context.SaveChanges());
                }

                List<UUT> deletedItems;
                Assert.True(UUTDAO.Delete(UUTUniqueNumberType.DUTNo, new List<string> { "D-1" }, out deletedItems));

                Assert.DoesNotContain(deletedItems, t => t.UUTID == "U-2");
                using (Cal2Context context = Cal2Context.CreateInstance())
                    Assert.True(context.UUTs.Any(t => t.UUTID == "U-2"));
            }
        }

        [Fact]
        public void AnInstrumentWhoseCategoryIsNotStoredIsSavedWithoutOne()
        {
            using (new FactoryDatabaseCopy("UUTDAOTests"))
            {
                Assert.True(UUTDAO.Save(new UUT { Name = "Gauge-9", UUTCategory = new UUTCategory { NewCategoryID = "Gone" } }));

                using (Cal2Context context = Cal2Context.CreateInstance())
                    Assert.Null(context.UUTs.Single(t => t.Name == "Gauge-9").NewCategoryID);
            }
        }
    }
}
