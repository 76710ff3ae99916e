/*
 * Holds one scanner channel's number, its UUT reading with a display string, and a reading-error
 * pass flag, as properties whose setters go through SetPropertyValue.
 */
namespace Cal2.DomainModel.Calibration.SetPointData
{
	using Cal2.DomainModel.Calibration.TestData;
	using Cal2.MetrologyBase;
	using Cal2.Util;
	using Cal2.Windows.Mvvm;
	using System;

	[Serializable]
	public class PressureScannerChannelData : SimpleViewModel
	{
		#region Properties
		private int _ChannelNumber;
		public int ChannelNumber
		{
			get { return _ChannelNumber; }
			set { SetPropertyValue<int>(ref _ChannelNumber, value, () => ChannelNumber); }
		}


		/// <summary>
		/// NaN marks a channel that has no reading yet. UUTValue and UUTValueString pass their
		/// names as string literals, so renaming either property means updating its literal too.
		/// </summary>
		private double _UUTValue = double.NaN;
		public double UUTValue
		{
			get { return _UUTValue;}
			set { SetPropertyValue<double>(ref _UUTValue, value, "UUTValue"); }
		}

		private string _UUTValueString;
		public string UUTValueString
		{
			get { return _UUTValueString; }
			set { SetPropertyValue<string>(ref _UUTValueString, value, "UUTValueString"); }
		}

		private bool _IsChannelReadingErrorPassed;
		public bool IsChannelReadingErrorPassed
		{
			get { return _IsChannelReadingErrorPassed; }
			set { SetPropertyValue<bool>(ref _IsChannelReadingErrorPassed, value, () => IsChannelReadingErrorPassed); }
		}
		#endregion


	}
}
