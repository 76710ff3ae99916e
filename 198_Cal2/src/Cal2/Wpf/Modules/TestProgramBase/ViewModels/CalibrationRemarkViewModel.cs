/*
 * View model for a dialog that lists DUTNoteInfo entries so remarks can be edited under a
 * localized title. Save and Cancel only raise a close request with true or false. Nothing here
 * copies or restores the list, so the caller decides what to do with the close result.
 */
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.Generic;
using System.Windows;
namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public class CalibrationRemarkViewModel : ViewModel
    {
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        private string _Title;
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetPropertyValue(ref _Title, value, "Title");
            }
        }

        private List<DUTNoteInfo> _NoteList;
        public List<DUTNoteInfo> NoteList
        {
            get { return _NoteList; }
            set { SetPropertyValue(ref _NoteList, value, "NoteList"); }
        }
        public CalibrationRemarkViewModel(List<DUTNoteInfo> noteList)
        {
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_REMARK");
            // The list passed in is the one bound to the view; edits made in the dialog go to
            // these same entries.
            this.NoteList = noteList;

            OKCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
        }

        private void Save()
        {
            // True tells the caller the remarks were confirmed, and Cancel sends false.
            RaiseCloseRequest(true);
        }

        private void Cancel()
        {
            RaiseCloseRequest(false);
        }
    }
}
