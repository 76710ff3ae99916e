/*
 * A view-model for thermal treatment furnace test programs. It binds GBT9452_2012_TestData as the
 * test-data type and names the matching user control as its view.
 */
using System;
using System.Windows.Controls;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.TempFieldTestProgram.ViewModels
{
    /// <summary>
    /// The export name lets this view-model be looked up by key. NonShared creates a fresh one each
    /// time.
    /// </summary>
    [ExportViewModel("Cal2TempField_ThermalTreatmentFurnaceTestProgramVM"), PartCreationPolicy(CreationPolicy.NonShared)]
    public class ThermalTreatmentFurnaceTestProgramViewModel : TempFieldTestProgramViewModeBase
    {     
        public override Type TestDataReflectionType
        {
            get { return typeof(GBT9452_2012_TestData); }
        }

        /// <summary>
        /// This must match the ExportUserControl name on UcThermalTreatmentFurnaceTestProgramView.
        /// </summary>
        public override string View
        {
            get { return "Cal2UI_TempField_ThermalTreatmentFurnace_TestProgramUserControl"; }
        }

    }    
}
