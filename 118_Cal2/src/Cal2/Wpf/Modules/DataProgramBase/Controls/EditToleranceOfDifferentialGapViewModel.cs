/*
 * View model for a dialog that edits test data. It works on the object that TestDataBase.LoadData
 * rebuilds from the bytes BuildData returns, not on the instance passed in, and derives
 * IsRegulateDifferentGap from that object's UUT info. OK and Cancel only raise a close request
 * with true or false, and the caller acts on the result.
 */
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System.ComponentModel.Composition;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Modules.DataProgramBase.Controls
{
	public class EditToleranceOfDifferentialGapViewModel : ViewModel
	{
		[Import]
		IUIVisualizer _uiVisualizer = null;

		private TestDataBase _TestData;
		public TestDataBase TestData
		{
			get
			{
				return _TestData;
			}
			set
			{
				SetPropertyValue(ref _TestData, value, "TestData");
			}
		}

		private bool _IsRegulateDifferentGap;
		public bool IsRegulateDifferentGap
		{
			get
			{
				return _IsRegulateDifferentGap;
			}
			set
			{
				SetPropertyValue(ref _IsRegulateDifferentGap, value, "IsRegulateDifferentGap");
			}
		}

		public IDelegateCommand OKCommand { get; private set; }
		public IDelegateCommand CancelCommand { get; private set; }

		public EditToleranceOfDifferentialGapViewModel(TestDataBase data)
		{
			this.OKCommand = new DelegateCommand(this.Save);
			this.CancelCommand = new DelegateCommand(this.Cancel);

			byte[] b = data.BuildData();
			TestData = TestDataBase.LoadData(b);
			if (TestData != null)
				TestData.DataMapping();

			// The as-cast yields null for any other UUT info type, so the flag is true only for a
			// PressureSwitchInfo set to Regulate.
			PressureSwitchInfo uut = TestData != null ? TestData.UUTInfo as PressureSwitchInfo : null;
			if (uut != null && uut.RegulateDifferentGap == RegulateType.Regulate)
				IsRegulateDifferentGap = true;
			else
				IsRegulateDifferentGap = false;
		}

		private void Save()
		{
			RaiseCloseRequest(true);
		}

		private void Cancel()
		{
			RaiseCloseRequest(false);
		}
	}
}
