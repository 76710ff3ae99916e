/*
 * Checks two home page shortcut rules on a factory database copy: a stored setting value split by
 * Shortcut.SEPARATE yields the device type id, and confirming the edit dialog keeps a shortcut's
 * device type when its class offers none to choose.
 */
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.HomePage.ShortCut;
using Cal2.Wpf.Modules.HomePage.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// The home page's shortcuts (343) on a copy of the factory database.
    /// </summary>
    [Collection("ModuleBase")]
    public class HomePageShortcutTests
    {
        [Fact]
        public void AStoredValueWithThreeFieldsLoadsAsAPressureShortcut()
        {
            using (new FactoryDatabaseCopy("HomePageShortcutTests"))
            {
                // The value has three fields, a name, an id and an empty one after the trailing
                // separator; the middle field must become DUTTypeID.
                var set = new SystemSet { NewID = "S-1", Remark = "Gauge", Value = "CalDUT" + Shortcut.SEPARATE + "100100" + Shortcut.SEPARATE };

                var shortcut = new PressureCalShortcut(set);

                Assert.Equal(100100, shortcut.DUTTypeID);
            }
        }

        [Fact]
        public void OKKeepsTheDeviceTypeOfAProcessInstrumentShortcut()
        {
            using (new FactoryDatabaseCopy("HomePageShortcutTests"))
            {
                // Class 300 offers no device types to choose from in the dialog.
                FactoryDatabaseCopy.NewProfile(300, 300020, "Cal2ProcessSensorORTransmitterTestProgramVM",
                    "Cal2DataProgram_RTDTransmittersVM", "RTD transmitters");
                // The profile created above is what makes this type resolvable by its id.
                UUTType transmitter = UUTTypeHelper.GetUUTType(300020);
                var shortcut = new PressureCalShortcut { ShortcutType = ShortcutType.CalDUT, DUTType = transmitter };
                var dialog = new EditShortcutViewModel(shortcut);

                // Executing OK with nothing chosen in the dialog must not overwrite DUTType;
                // Assert.Same checks it is the very object set above.
                dialog.OKCommand.Execute(null);

                Assert.Same(transmitter, shortcut.DUTType);
            }
        }
    }
}
