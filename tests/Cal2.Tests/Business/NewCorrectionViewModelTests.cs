using System.Collections.ObjectModel;
using System.Reflection;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Base.ViewModels;
using Selbera.Domain.Thermology;
using Xunit;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.Tests.Business
{
    /// <summary>
    /// The correction dialog edits a correction the caller passes in; switching the type builds a
    /// new correction and leaves the caller's one as it was. The list dialog merges a new range
    /// into the ranges it overlaps.
    /// </summary>
    public class NewCorrectionViewModelTests
    {
        [Fact]
        public void SwitchingTheTypeOfAnEditedCorrectionLeavesTheCallersCorrectionUnchanged()
        {
            CorrectionBase stored = new CorrectionBase
            {
                Type = CorrectionType.Temperature,
                CorrectionID = "c1",
                Range = new TemperatureRange(0, 100, TemperatureUnit.C),
                CorrectionValue = new Temperature(0.5, TemperatureUnit.C)
            };
            NewCorrectionViewModel vm = new NewCorrectionViewModel(stored);

            vm.SelectedCorrectionType = CorrectionType.Voltage;

            Assert.True(vm.CorrectionInstance.Type == CorrectionType.Voltage);
            Assert.True(stored.Type == CorrectionType.Temperature);
        }

        [Fact]
        public void AnOverlappingRangeInAnotherUnitTrimsTheStoredRangeInItsOwnUnit()
        {
            CorrectionBase stored = new CorrectionBase
            {
                Type = CorrectionType.Temperature,
                CorrectionID = "c1",
                Range = new TemperatureRange(0, 100, TemperatureUnit.C),
                CorrectionValue = new Temperature(0.5, TemperatureUnit.C)
            };
            CorrectionBase added = new CorrectionBase
            {
                Type = CorrectionType.Temperature,
                CorrectionID = "c2",
                Range = new TemperatureRange(122, 302, TemperatureUnit.F),
                CorrectionValue = new Temperature(0.2, TemperatureUnit.F)
            };
            var vm = new NewCustomCorrectionViewModel(new ObservableCollection<CorrectionBase> { stored });

            // What New does once the correction dialog returns the added correction.
            typeof(NewCustomCorrectionViewModel).GetMethod("AddNewCorrection", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(vm, new object[] { added });

            // 122 °F is 50 °C.
            Assert.Equal(50, stored.Range.Upper.Value, 6);
        }
    }
}
