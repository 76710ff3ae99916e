/*
 * A view model for one automatically scanned device that lets the user confirm which serial number
 * to use. It holds the device's display name, the serial numbers found, the chosen serial, a logo,
 * and a map from serial number to communication configuration. Each settable property notifies
 * bindings through SetPropertyValue. SelectedConf is worked out on each read from ConfigList and
 * SelectedSN, so both must be set before it is read.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using Cal2.Device.Communications;

namespace Cal2.DomainModel.TestConfiguration
{
	public class AutoScanConfirmDevice : SimpleViewModel
	{
		#region Properties-public

		private string _DeviceNameWithSequenceNumber;

		public string DeviceNameWithSequenceNumber
		{
			get { return _DeviceNameWithSequenceNumber; }
			set { SetPropertyValue<string>(ref _DeviceNameWithSequenceNumber, value, "DeviceNameWithSequenceNumber"); }
		}

		private ObservableCollection<string> _SNList;

		public ObservableCollection<string> SNList
		{
			get { return _SNList; }
			set { SetPropertyValue<ObservableCollection<string>>(ref _SNList, value, "SNList"); }
		}

		private string _SelectedSN;

		public string SelectedSN
		{
			get { return _SelectedSN; }
			set { SetPropertyValue<string>(ref _SelectedSN, value, "SelectedSN"); }
		}

		private BitmapImage _LogoPicture;

		public BitmapImage LogoPicture
		{
			get { return _LogoPicture; }
			set { SetPropertyValue<BitmapImage>(ref _LogoPicture, value, "LogoPicture"); }
		}

		private Dictionary<string, CommunicationConfiguration> _ConfigList;

		public Dictionary<string, CommunicationConfiguration> ConfigList
		{
			get { return _ConfigList; }
			set { SetPropertyValue<Dictionary<string, CommunicationConfiguration>>(ref _ConfigList, value, "ConfigList"); }
		}

		public CommunicationConfiguration SelectedConf
		{
			get
			{
				// Dictionary keys are unique, so at most one pair matches. If SelectedSN is not a
				// key, LastOrDefault gives the default pair, and the result is that pair's default
				// Value. A null ConfigList makes Where throw ArgumentNullException. The property
				// has no setter and raises no notification when SelectedSN changes.
				CommunicationConfiguration communicationConfiguration = ConfigList.Where(u => u.Key == SelectedSN).LastOrDefault().Value;
				return communicationConfiguration;
			}
		}

		#endregion

		#region Ctor

		public AutoScanConfirmDevice(string deviceNameWithSequenceNumber, ObservableCollection<string> sNList,
			string selectedSN, BitmapImage logoPicture,
			Dictionary<string, CommunicationConfiguration> configList)
		{
			// Assignments go through the property setters, so each one raises a change
			// notification during construction.
			DeviceNameWithSequenceNumber = deviceNameWithSequenceNumber;
			SNList = sNList;
			SelectedSN = selectedSN;
			LogoPicture = logoPicture;
			this.ConfigList = configList;
		}

		#endregion
	}
}
