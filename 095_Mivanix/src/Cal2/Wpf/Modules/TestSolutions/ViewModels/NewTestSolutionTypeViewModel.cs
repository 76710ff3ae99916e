/*
 * Backs a dialog for picking a test solution type: it loads the supported types, preselects the
 * first, and raises a close request carrying true on confirm or false on cancel. OK and
 * double-click share the same confirm handler, so both end the dialog the same way.
 */
using System.Collections.Generic;
using Cal2.DomainModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TestSolutions.ViewModels
{
    public class NewTestSolutionTypeViewModel : ViewModel
    {
        List<TestSolutionType> _SolutionTypeList;
    	public IDelegateCommand CancelCommand { get; private set; }
    	public IDelegateCommand OKCommand { get; private set; }
    	public IDelegateCommand DoubleClickCommand { get; private set; }

    	public List<TestSolutionType> SolutionTypeList
		{
			get { return _SolutionTypeList; }
			set { SetPropertyValue(ref _SolutionTypeList, value, "SolutionTypeList"); }
		}

        TestSolutionType _SelectedSolutionType;

        public TestSolutionType SelectedSolutionType
        {
            get { return _SelectedSolutionType; }
            set { SetPropertyValue(ref _SelectedSolutionType, value, "SelectedSolutionType"); }
        }

    	public NewTestSolutionTypeViewModel()
		{
            OKCommand = new DelegateCommand(Confirm);
			CancelCommand = new DelegateCommand(Cancel); 
			DoubleClickCommand = new DelegateCommand(Confirm);

            SolutionTypeList = TestSolutionType.GetSupportSolutionTypes();
            // Requires GetSupportSolutionTypes to return at least one entry, or this index throws
            // during construction.
            SelectedSolutionType = SolutionTypeList[0];
		}

		void Confirm()
		{
            // Passes true so the close request tells confirmation apart from Cancel's false.
            RaiseCloseRequest(true);
        }

    	void Cancel()
		{
			RaiseCloseRequest(false);
		}
    }
}
