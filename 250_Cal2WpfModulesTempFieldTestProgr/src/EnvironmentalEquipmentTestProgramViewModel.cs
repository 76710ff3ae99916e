/*
 * A view-model for environmental equipment test programs. It fills in the base class's two
 * abstract choices: the test-data type and the key of the view to show.
 */
using System;
using System.Windows.Controls;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.TempFieldTestProgram
{
    /// <summary>
    /// NonShared gives each import its own instance.
    /// </summary>
    [ExportViewModel("Cal2TempField_EnvironmentalEquipmentTestProgramVM"), PartCreationPolicy(CreationPolicy.NonShared)]
    public class EnvironmentalEquipmentTestProgramViewModel : TempFieldTestProgramViewModeBase
    {
        public override Type TestDataReflectionType
        {
            // The base class uses this type to find the test-data layout for this program.
            get { return typeof(JJF1101_2003_TestData); }
        }

        public override string View
        {
            // This key matches the export name on UcEnvironmentalEquipmentTestProgramView, which
            // links the two.
            get { return "Cal2UI_TempField_EnvironmentalEquipment_TestProgramUserControl"; }
        }
    }
}
