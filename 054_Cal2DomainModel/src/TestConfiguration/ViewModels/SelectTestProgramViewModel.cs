/*
 * Backs a dialog where the user picks one test program from a list. OK closes it with true and is
 * enabled only while a program is selected.
 */
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;

namespace Cal2.DomainModel.TestConfiguration.ViewModels
{
    /// <summary>
    /// SelectTestProgramViewModel
    /// </summary>
    public class SelectTestProgramViewModel : ViewModel
    {
        private string _title;

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                SetPropertyValue<string>(ref _title, value, "Title");
            }
        }

        private TestProgramDefinition _SelectedTestProgram;

        public TestProgramDefinition SelectedTestProgram
        {
            get { return _SelectedTestProgram; }
            set 
            {
                SetPropertyValue<TestProgramDefinition>(ref _SelectedTestProgram, value, "SelectedTestProgram");
            }
        }

        private ObservableCollection<TestProgramDefinition> _TestProgramList;

        public ObservableCollection<TestProgramDefinition> TestProgramList
        {
            get { return _TestProgramList; }
            set 
            {
                SetPropertyValue<ObservableCollection<TestProgramDefinition>>(ref _TestProgramList, value, "TestProgramList");
            }
        }

        #region "IDelegateCommands"
        /// <summary>
        /// Apply Command
        /// </summary>
        public IDelegateCommand OKCommand
        {
            get;
            private set;
        }       
        #endregion


        /// <summary>
        /// Constructor
        /// </summary>
        public SelectTestProgramViewModel(ObservableCollection<TestProgramDefinition> tpList, TestProgramDefinition tpd)
        {
            // The title is a fixed English string and is not looked up through localization.
            this.Title = "Specify a test program";
            // CanSave is passed as a predicate, so the command reads the current selection each
            // time it checks whether it can run.
            this.OKCommand = new DelegateCommand(Save, () => CanSave);

            TestProgramList = tpList;
            // A given program is selected as it is, even if it is not in tpList. Without one, the
            // first list entry is used. An empty or null list leaves the selection null, so
            // CanSave is false.
            if (tpd != null)
            {
                SelectedTestProgram = tpd;
            }
            else
            {
                if (tpList != null && tpList.Count > 0)
                {
                    SelectedTestProgram = tpList[0];
                }
            }
        }

        public bool CanSave
        {
            get 
            {
                return SelectedTestProgram != null;
            }
        }

        /// <summary>
        /// Only signals a true result; whoever showed the dialog reads SelectedTestProgram.
        /// </summary>
        private void Save()
        {
            this.RaiseCloseRequest(true);
        } 
    }
}
