using System.Collections.ObjectModel;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Tests.Modules;
using Cal2.Wpf.ModuleBase.Configuration;
using Xunit;

namespace Cal2.Tests.DataAccess
{
    /// <summary>
    /// The default profile of an instrument type (158's UUTProfileDAO, as the task imports and the
    /// uncertainty center ask for it) on a copy of the factory database.
    /// </summary>
    [Collection("ModuleBase")]
    public class DefaultUUTProfileTests
    {
        [Fact]
        public void ADeletedDefaultLeavesTheTypeWithAProfile()
        {
            ObservableCollection<IndustryStandardSettings> settings = GlobalParam.Instance.IndustryStandardSettings;
            using (new FactoryDatabaseCopy("DefaultUUTProfileTests"))
            {
                try
                {
                    // Three profiles of the type; the third is set as the type's default, then deleted.
                    FactoryDatabaseCopy.NewProfile(600, 600010, "Cal2Thermohygrometer_JJF1076_2020_TestProgramVM", "Cal2DataProgram_JJF1076_2020_DataProgramViewModel", "A");
                    FactoryDatabaseCopy.NewProfile(600, 600010, "Cal2Thermohygrometer_JJF1076_2020_TestProgramVM", "Cal2DataProgram_JJF1076_2020_DataProgramViewModel", "B");
                    UUTConfiguration chosen = FactoryDatabaseCopy.NewProfile(600, 600010, "Cal2Thermohygrometer_JJF1076_2020_TestProgramVM", "Cal2DataProgram_JJF1076_2020_DataProgramViewModel", "C");
                    GlobalParam.Instance.IndustryStandardSettings = new ObservableCollection<IndustryStandardSettings>
                    {
                        new IndustryStandardSettings { UUTTypeID = 600010, DefaultIndustryStandardID = chosen.ID }
                    };
                    Assert.True(GlobalParamDAO.SaveIndustryStandardSettings());
                    Assert.True(UUTProfileDAO.Delete(chosen.ID));

                    UUTConfiguration found = UUTProfileDAO.GetDefaultUUTProfile(UUTTypeHelper.GetUUTType(600010));
                    Assert.NotNull(found);
                    Assert.Equal(600010, found.UUTTypeID);
                }
                finally
                {
                    GlobalParam.Instance.IndustryStandardSettings = settings;
                    UUTProfileDAO.ClearUUTConfigurationsCache();
                }
            }
        }
    }
}
