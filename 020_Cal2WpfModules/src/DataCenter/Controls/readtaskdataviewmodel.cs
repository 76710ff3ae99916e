/*
 * View model for the task-data window. ScanReference lists the serial port names the system
 * reports and constructs an APC for each name, keeping no reference after that loop iteration.
 * Every method apart from the constructor is private.
 */
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using Cal2.Wpf.ModuleBase;

using Selbera.IO.USB;

using Selbera.Comm.Devices;

using System.IO.Ports;
namespace Cal2.Wpf.Modules.DataCenter.Controls
{
    public class ReadTaskDataViewModel:ViewModel
    {
        public ReadTaskDataViewModel()
        { }

        private void Refresh()
        {
            
        }

        private void ScanReference()
        {
            string[] portnames = SerialPort.GetPortNames();
            foreach (string sport in portnames)
            {
                Selbera.Comm.Devices.APC tempAPC = new APC(sport);
            }
        }

        private void ReadTaskData()
        { }

        private void SaveTaskData()
        { }

        private void LoadConST811CalibrationData()
        { }

        private void SaveConST811CalibrationData()
        { }
    }
}
