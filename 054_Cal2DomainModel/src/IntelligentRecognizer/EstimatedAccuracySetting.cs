/*
 * Holds a serializable on/off flag and a double accuracy value; each setter stores its value
 * through the base class's SetPropertyValue.
 */
using System;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.IntelligentRecognizer
{
	[Serializable]
	public class EstimatedAccuracySetting : SimpleViewModel
	{
		private bool _IsEnabled;
		public bool IsEnabled
		{
			get
			{
				return _IsEnabled;
			}
			set
			{
				SetPropertyValue(ref _IsEnabled, value, () => IsEnabled);
			}
		}

		private double _EstimatedAccuracy;
		public double EstimatedAccuracy
		{
			get
			{
				return _EstimatedAccuracy;
			}
			set
			{
				SetPropertyValue(ref _EstimatedAccuracy, value, () => EstimatedAccuracy);
			}
		}
	}
}
