/*
 * Abstract view-model base that only carries an InterfaceID. Its static
 * CreateDefaultTechnicalIndicator returns null for every input, so callers must handle a null
 * result.
 */
using System;
using Cal2.Windows.Mvvm;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;
using System.Windows;
using Selbera.Comm.Common;

namespace Cal2.MetrologyBase
{
	[Serializable]
	public abstract class TechnicalIndicatorBase : SimpleViewModel
	{
		public string InterfaceID { get; set; }

		public static TechnicalIndicatorBase CreateDefaultTechnicalIndicator(string systemDeviceID)
		{
			return null;
		}

		#region ------ Constructors ------

		protected TechnicalIndicatorBase()
		{
		}

		#endregion
	}
}
