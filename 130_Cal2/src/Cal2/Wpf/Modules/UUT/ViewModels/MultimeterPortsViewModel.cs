/*
 * Shows every port from MultimeterPort.GetAllMultimeterPorts as a checkable row, ticking those
 * whose IDs appear in the ports passed in. The rows are new MultimeterPortModel objects in a new
 * collection, so the caller's collection is left untouched. OK only raises a close request with
 * true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Device.Base.Multimeters;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    public class MultimeterPortsViewModel : ViewModel
    {
        /// <summary>
        /// Used alone, this constructor leaves Ports null.
        /// </summary>
        public MultimeterPortsViewModel()
        {
            this.OKCommand = new DelegateCommand(OK);
        }

        /// <summary>
        /// Row order follows the full port list, not the input. Input ports whose IDs are not in
        /// that list are dropped, and a null ports argument throws at the Select call.
        /// </summary>
        public MultimeterPortsViewModel(ObservableCollection<MultimeterPortModel> ports):this()
        {
            this.Ports = new ObservableCollection<MultimeterPortModel>();
            List<byte> portIDList = ports.Select(p => p.ID).ToList();
            List<MultimeterPort> allPorts = MultimeterPort.GetAllMultimeterPorts();
            for(int i=0;i< allPorts.Count ;i++)
            {
                if (portIDList.Contains(allPorts[i].ID))
                    this.Ports.Add(new MultimeterPortModel(allPorts[i]) { IsSelected = true });
                else
                    this.Ports.Add(new MultimeterPortModel(allPorts[i]) { IsSelected = false });
            }
        }

        private ObservableCollection<MultimeterPortModel> _Ports;

        public IDelegateCommand OKCommand { get; private set; }

        public string View
        {
            get { return "MultimeterPortsView"; }
        }

        public ObservableCollection<MultimeterPortModel> Ports
        {
            get { return _Ports; }
            set
            {
                this.SetPropertyValue(ref _Ports, value, () => Ports);
            }
        }
        private void OK()
        {
            this.RaiseCloseRequest(true);
        }
    }
}
