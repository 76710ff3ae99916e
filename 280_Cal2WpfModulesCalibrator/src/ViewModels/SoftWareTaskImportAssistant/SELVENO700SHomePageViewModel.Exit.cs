/*
 * Exit handling for this embedded tool view model, passing the exit on to the inherited
 * RaiseCloseRequest.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.Modules.Calibrator.Views.SoftWareTaskImportAssistant;
using Cal2.Wpf.Modules.CalibratorBase;
using Cal2.Wpf.Modules.UUT;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using Cal2.Wpf.Modules.LabDevices;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Comm.Devices.TAU;


namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
{
    public partial class SELVENO700SHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// The CancelEventArgs is neither read nor changed, so nothing done here cancels the exit
        /// that raised it.
        /// </summary>
        public void Exit(CancelEventArgs e)
        {
            // Any exception thrown by the close request is caught and dropped, so Exit always
            // returns normally to its caller.
            try
            {
                RaiseCloseRequest(false);
            }
            catch
            {

            }
        }
    }
}
