/*
 * Backs the window that lists script methods for picking one: it loads the list from
 * ScriptMethodDAO, and each change of selection loads that method's parameters and test-runs it
 * with the demo values. Add and Edit open the NewScriptMethodView dialog with a
 * NewScriptMethodViewModel and reload the list only when the dialog returns true. Delete asks for
 * confirmation and reloads after a successful delete. Select copies each DemoValue into Value and
 * closes with a true result, with the chosen method still in SelectedScriptMethod.
 */
using Cal2.Core.Services;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.XDeviceEngine.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;

namespace Cal2.Wpf.Modules.UserDevices.ViewModels
{
    public class ScriptiManagementViewModel : ViewModel
    {
        #region Property

        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                SetPropertyValue(ref _title, value, () => Title);
            }
        }

        public IDelegateCommand SelectCommand { get; private set; }
        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand DoubleClickCommand { get; private set; }
        public IDelegateCommand TestCommand { get; private set; }

        private ObservableCollection<ScriptMethod> _ScriptMethodList;
        public ObservableCollection<ScriptMethod> ScriptMethodList
        {
            get { return _ScriptMethodList; }
            set { SetPropertyValue(ref _ScriptMethodList, value, () => ScriptMethodList); }
        }

        private ScriptMethod _SelectedScriptMethod;
        public ScriptMethod SelectedScriptMethod
        {
            get { return _SelectedScriptMethod; }
            set
            {
                // Parameters are loaded and the script test-run only when SetPropertyValue reports
                // a change to a non-null method, so reselecting the same item does nothing.
                if (SetPropertyValue(ref _SelectedScriptMethod, value, () => SelectedScriptMethod))
                {
                    if (SelectedScriptMethod != null)
                    {
                        SelectedScriptMethod.GetParameters();
                        Test();
                    }
                }
            }
        }

        private string _TestResult;
        public string TestResult
        {
            get { return _TestResult; }
            set { SetPropertyValue(ref _TestResult, value, () => TestResult); }
        }
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        ScriptEngine scriptEngine = new ScriptEngine();

        #endregion

        // Constructor
        public ScriptiManagementViewModel()
        {
            Title = "选择数据解析方法";

            SelectCommand = new DelegateCommand(Select, () => CanEdit);
            AddCommand = new DelegateCommand(Add);
            EditCommand = new DelegateCommand(Edit, () => CanEdit);
            DeleteCommand = new DelegateCommand(Delete, () => CanDelete);
            DoubleClickCommand = new DelegateCommand(DoubleClick);
            TestCommand = new DelegateCommand(Test, () => CanEdit);

            Refresh();
        }

        private void Refresh()
        {
            ScriptMethodList = ScriptMethodDAO.GetData();
            SequencingService.SetCollectionSequence(ScriptMethodList);
            // The first method is selected after each reload, and through the setter it is also
            // tested; on an empty or null list the earlier selection is left in place.
            if (ScriptMethodList != null && ScriptMethodList.Count > 0) SelectedScriptMethod = ScriptMethodList[0];
        }
        public bool CanEdit
        {
            get { return SelectedScriptMethod != null; }
        }

        public bool CanDelete
        {
            // System scripts can be selected and edited, but the delete command stays disabled for
            // them.
            get { return SelectedScriptMethod != null && !SelectedScriptMethod.IsSystemScript; }
        }

        private void Select()
        {
            foreach (var parameter in SelectedScriptMethod.ParameterList)
            {
                parameter.Value = parameter.DemoValue;
            }
            RaiseCloseRequest(true);
        }

        private void Test()
        {
            try
            {
                List<object> inputParameters = new List<object>();
                foreach (var p in SelectedScriptMethod.ParameterList)
                {
                    inputParameters.Add(p.DemoValue);
                }
                object result = scriptEngine.Run(SelectedScriptMethod.EntryMethod, inputParameters.ToArray(), SelectedScriptMethod.ScriptCode);
                TestResult = result != null ? result.ToString() : "";
            }
            catch (System.Exception e)
            {
                // A failing test clears TestResult before ExceptionHelper handles the exception,
                // so an earlier method's result is not left showing.
                TestResult = "";
                ExceptionHelper.HandleException(e);
            }
        }

        private void Add()
        {
            // New methods start as JavaScript with one parameter, matching the single parameter
            // the dialog adds for a new method.
            NewScriptMethodViewModel vm = new NewScriptMethodViewModel(new ScriptMethod() { Language = "JavaScript", ParameterCount = 1 });
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_NewScriptMethodView", vm);
            if (result.HasValue && result.Value) Refresh();
        }

        private void Edit()
        {
            // The dialog edits the method fetched again by ID rather than the list item; on cancel
            // the list is not reloaded.
            ScriptMethod model = ScriptMethodDAO.GetScriptMethod(SelectedScriptMethod.ID);
            NewScriptMethodViewModel vm = new NewScriptMethodViewModel(model);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_NewScriptMethodView", vm);
            if (result.HasValue && result.Value) Refresh();
        }

        private void Delete()
        {
            if (SelectedScriptMethod == null) return;
            string s1 = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
            string info = LanguageHelper.Instance.GetString("LANG_MOUDLE_UUT_DELETEMESSAGE");
            // Only a Yes answer proceeds; the prompt text comes from LanguageHelper keys.
            bool isDelet = ACalMessageBox.ShowQuestion(s1, info) == MessageBoxResult.Yes;

            if (!isDelet) return;

            bool rst = ScriptMethodDAO.Delete(SelectedScriptMethod.ID);
            // The list is reloaded only when the DAO reports that the delete succeeded.
            if (rst) Refresh();
        }

        private void DoubleClick()
        {
            // Double-clicking a row opens the same edit dialog as EditCommand.
            Edit();
        }
    }
}
