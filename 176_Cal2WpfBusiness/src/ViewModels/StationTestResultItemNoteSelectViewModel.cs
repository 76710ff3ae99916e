/*
 * Lets the user edit the note of one test result item by typing, clearing, or appending not-pass
 * causes picked from a list, and opens a separate dialog to manage that list. The constructor
 * copies the item's current note and loads the causes on a background task through a
 * NotPassCauseOfTestItemViewModel, which also backs the management dialog. The edited text stays
 * in TestResultItemNote. OK and Cancel only raise a close request with true or false, and nothing
 * here writes the note back to the item.
 */
using System;
using System.Collections.ObjectModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.TestConfiguration;
using System.ComponentModel.Composition;
using Cal2.Core.Services;
using System.Threading.Tasks;
using Cal2.Windows;
using Cal2.Wpf.Business.Base.ViewModels;

namespace Cal2.Wpf.Business.ViewModels
{
	public class StationTestResultItemNoteSelectViewModel : ViewModel
	{
		private TestResultItemBase _TestResultItem;
		private UUTConfiguration _UUTConfiguration;
		private ObservableCollection<NotPassCauseOfCalibrationItem> _TestResultItemNotes;
		private string _TestResultItemNote;

		public String Title { get; set; }

		public TestResultItemBase TestResultItem
		{
			get { return _TestResultItem; }
		}

		public UUTConfiguration UUTConfiguration
		{
			get { return _UUTConfiguration; }
			set { SetPropertyValue(ref _UUTConfiguration, value, "UUTConfiguration"); }
		}

		public ObservableCollection<NotPassCauseOfCalibrationItem> TestResultItemNotes
		{
			get { return _TestResultItemNotes; }
			set { SetPropertyValue(ref _TestResultItemNotes, value, () => TestResultItemNotes); }
		}

		public String TestResultItemNote
		{
			get { return _TestResultItemNote; }
			set { SetPropertyValue(ref _TestResultItemNote, value, () => TestResultItemNote); }
		}

		public IDelegateCommand OKCommand { get; private set; }

		public IDelegateCommand CancelCommand { get; private set; }

		public IDelegateCommand ClearCommand { get; private set; }

		public IDelegateCommand ManageNotPassCauseCommand { get; private set; }

		public IDelegateCommand TestResultItemNotesSelectedCommand { get; private set; }

		[Import]
        private IUIVisualizer _uiVisualizer = null;

		private NotPassCauseOfTestItemViewModel _NotPassCauseOfTestItemViewModel = null;

		/// <summary>
		/// Both arguments are required. A null one throws ArgumentNullException before any command
		/// or helper is created.
		/// </summary>
		public StationTestResultItemNoteSelectViewModel(TestResultItemBase testResultItem, UUTConfiguration uUTConfiguration)
		{
			if (testResultItem == null) throw new ArgumentNullException("testResultItem");
			if (uUTConfiguration == null) throw new ArgumentNullException("uUTConfiguration");

			this._TestResultItem = testResultItem;
			this._UUTConfiguration = uUTConfiguration;

			this.OKCommand = new DelegateCommand(OK);
			this.CancelCommand = new DelegateCommand(Cancel);
			this.ClearCommand = new DelegateCommand(Clear);
			this.ManageNotPassCauseCommand = new DelegateCommand(ManageNotPassCause);
			this.TestResultItemNotesSelectedCommand = new DelegateCommand<NotPassCauseOfCalibrationItem>(TestResultItemNotesSelected);

			_NotPassCauseOfTestItemViewModel = new NotPassCauseOfTestItemViewModel(_UUTConfiguration,_TestResultItem);

            this.TestResultItemNote = testResultItem.Note;

			// The causes arrive asynchronously, so TestResultItemNotes stays null until the task
			// finishes and the continuation assigns its result.
			Task.Factory
				.StartNew(() => _NotPassCauseOfTestItemViewModel.GetNotPassCauseOfCalibrationItems())
				.ContinueWith(t => TestResultItemNotes = t.Result);
		}

		private void OK(object obj)
		{
			this.RaiseCloseRequest(true);
		}

		private void Clear()
		{
            this.TestResultItemNote = string.Empty;
		}

        /// <summary>
        /// Does nothing when there is no helper view model. A true dialog result replaces the cause
        /// list with the helper's NotPassCauses, and any other result keeps the old list. The
        /// helper is disposed after the dialog in every case.
        /// </summary>
        private void ManageNotPassCause(object obj)
        {
            if (this._NotPassCauseOfTestItemViewModel == null) return;

            var uIVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            var uiResult = uIVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_NotPassCauseOfTestItemView", this._NotPassCauseOfTestItemViewModel);

            if (uiResult.HasValue && uiResult.Value)
            {
               TestResultItemNotes = new ObservableCollection<NotPassCauseOfCalibrationItem>(_NotPassCauseOfTestItemViewModel.NotPassCauses);
            }

            this._NotPassCauseOfTestItemViewModel.Dispose();
        }
		/// <summary>
		/// A null selection is ignored. Otherwise the cause's Content is appended, with a newline
		/// first when a note already exists. For example, note "Cable loose" plus cause "Out of
		/// range" gives "Cable loose", a newline, then "Out of range", while an empty note simply
		/// becomes "Out of range".
		/// </summary>
		private void TestResultItemNotesSelected(NotPassCauseOfCalibrationItem notPassCauseOfCalibrationItem)
		{
			if (notPassCauseOfCalibrationItem != null)
			{
				if (!string.IsNullOrEmpty(this.TestResultItemNote))
				{
					this.TestResultItemNote += Environment.NewLine;
				}
				this.TestResultItemNote += notPassCauseOfCalibrationItem.Content;
			}
		}

		private void Cancel()
		{
			this.RaiseCloseRequest(false);
        }
	}
}
