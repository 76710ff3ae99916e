/*
 * Edits the ordered chain of script methods that parses one device command's return value, and can
 * run that chain on sample input. The constructor takes the list from the return value and binds
 * seven commands. Add, remove, clear and the two moves change the list in place and renumber it
 * through SequencingService, while the Can* guards read the same list and selection to enable
 * those commands. Test passes TestContent through every method in list order, each output becoming
 * the next input. OK writes the list back onto the return value and closes the dialog with a true
 * result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.Device.Base.Core;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.XDeviceEngine.Core;

namespace Cal2.Wpf.Modules.UserDevices.ViewModels
{
    public class DataProcessorDefinitionViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        #region 字段

        /// <summary>
        /// Supplied through MEF [Import] composition; AddScriptMethod uses it to show the script
        /// picker dialog, so composition must have run before that command is used.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;


        XDeviceReturnValue _ReturnValue;
        public XDeviceReturnValue ReturnValue
        {
            get
            {
                return _ReturnValue;
            }
            set
            {
                SetPropertyValue<XDeviceReturnValue>(ref _ReturnValue, value, "ReturnValue");
            }
        }

        /// <summary>
        /// The constructor replaces this with the return value's processor list, which may be null;
        /// every guard checks for null before reading Count.
        /// </summary>
        ObservableCollection<ScriptMethod> _ScriptMethodList = new ObservableCollection<ScriptMethod>();

        ScriptMethod _SelectedScriptMethod;
        public ScriptMethod SelectedScriptMethod
        {
            get
            {
                return _SelectedScriptMethod;
            }
            set
            {
                if (SetPropertyValue<ScriptMethod>(ref _SelectedScriptMethod, value, "SelectedScriptMethod"))
                {
                }
            }
        }

        public ObservableCollection<ScriptMethod> ScriptMethodList
        {
            get
            {
                return _ScriptMethodList;
            }
            set
            {
                SetPropertyValue<ObservableCollection<ScriptMethod>>(ref _ScriptMethodList, value, "ScriptMethodList");
            }
        }

        /// <summary>
        /// Shown to the user 1-based: the constructor stores CommandIndex + 1, so command index 0
        /// displays as 1.
        /// </summary>
        int _BindingCommandIndex;

        public int BindingCommandIndex
        {
            get
            {
                return _BindingCommandIndex;
            }
            set
            {
                SetPropertyValue<int>(ref _BindingCommandIndex, value, "BindingCommandIndex");
            }
        }

        string _TestResult;
        public string TestResult
        {
            get
            {
                return _TestResult;
            }
            set
            {
                SetPropertyValue<string>(ref _TestResult, value, "TestResult");
            }
        }

        object _TestContent;
        public object TestContent
        {
            get
            {
                return _TestContent;
            }
            set
            {
                SetPropertyValue<object>(ref _TestContent, value, "TestContent");
            }
        }


        public bool CanTest
        {
            get
            {
                return ScriptMethodList != null && ScriptMethodList.Count > 0;
            }
        }

        string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                SetPropertyValue(ref _title, value, "Title");
            }
        }

        bool CanRemove  //可以移除
        {
            get
            {
                return ScriptMethodList != null && ScriptMethodList.Count > 0 && SelectedScriptMethod != null;
            }
        }

        bool CanClear
        {
            get
            {
                return ScriptMethodList != null && ScriptMethodList.Count > 0;
            }
        }
        /// <summary>
        /// The move guards treat SequenceNumber as a 1-based position, with the first item at 1 and
        /// the last at Count. Moving up needs a number above 1 and moving down a number below
        /// Count; with [A, B, C], B (number 2) can move either way.
        /// </summary>
        bool CanMoveUp
        {
            get
            {
                return ScriptMethodList != null && ScriptMethodList.Count > 1 && SelectedScriptMethod != null && SelectedScriptMethod.SequenceNumber > 1;
            }
        }
        bool CanMoveDown
        {
            get
            {
                return ScriptMethodList != null && ScriptMethodList.Count > 1 && SelectedScriptMethod != null && SelectedScriptMethod.SequenceNumber < ScriptMethodList.Count;
            }
        }

        public IDelegateCommand AddScriptMethodCommand
        {
            get;
            private set;
        }

        public IDelegateCommand RemoveScriptMethodCommand
        {
            get;
            private set;
        }
        public IDelegateCommand ClearScriptMethodCommand
        {
            get;
            private set;
        }

        public IDelegateCommand MoveUpCommand
        {
            get;
            private set;
        }

        public IDelegateCommand MoveDownCommand
        {
            get;
            private set;
        }

        public IDelegateCommand TestCommand
        {
            get;
            private set;
        }

        public IDelegateCommand OKCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// One engine instance is reused for every script run by Test.
        /// </summary>
        ScriptEngine scriptEngine = new ScriptEngine();
        #endregion


        #region 构造函数

        public DataProcessorDefinitionViewModel(XDeviceReturnValue rv)
        {
            ReturnValue = rv;
            BindingCommandIndex = rv.CommandIndex + 1;


            ScriptMethodList = rv.DataProcessorList;
            // Preselects the first method so the remove and move commands have a selection as soon
            // as the dialog opens with a non-empty list.
            if (ScriptMethodList != null && ScriptMethodList.Count > 0)
                SelectedScriptMethod = ScriptMethodList[0];
            Title = "指令解析规则定义";

            // Add and OK are given no enable check; every other command uses its Can* property for
            // one.
            AddScriptMethodCommand = new Cal2.Windows.Mvvm.DelegateCommand(AddScriptMethod);
            RemoveScriptMethodCommand = new Cal2.Windows.Mvvm.DelegateCommand(RemoveScriptMethod, () => CanRemove);
            ClearScriptMethodCommand = new Cal2.Windows.Mvvm.DelegateCommand(ClearScriptMethod, () => CanClear);
            MoveUpCommand = new Cal2.Windows.Mvvm.DelegateCommand(MoveUp, () => CanMoveUp);
            MoveDownCommand = new Cal2.Windows.Mvvm.DelegateCommand(MoveDown, () => CanMoveDown);
            TestCommand = new Cal2.Windows.Mvvm.DelegateCommand(Test, () => CanTest);

            OKCommand = new Cal2.Windows.Mvvm.DelegateCommand(Save);
        }

        #endregion


        #region 方法

        void Save()
        {
            // The edited list is assigned back to the return value here, before the dialog closes
            // with a true result.
            ReturnValue.DataProcessorList = ScriptMethodList;
            RaiseCloseRequest(true);
        }

        void AddScriptMethod()
        {
            try
            {
                ScriptiManagementViewModel newScriptvm = new ScriptiManagementViewModel();
                // Only a true dialog result adds the method chosen in the picker; cancelling
                // leaves the list unchanged. Exceptions from the dialog or the list go to
                // ExceptionHelper and are not rethrown.
                if (_uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_ScriptiManagementView", newScriptvm) == true)
                {
                    ScriptMethodList.Add(newScriptvm.SelectedScriptMethod);
                    // Renumbers after each add so SequenceNumber matches the new positions that
                    // the move guards read; the new item, appended last, is then selected.
                    Cal2.Core.Services.SequencingService.SetCollectionSequence<ScriptMethod>(ScriptMethodList);
                    SelectedScriptMethod = ScriptMethodList[ScriptMethodList.Count - 1];
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        void RemoveScriptMethod()
        {
            try
            {
                ScriptMethodList.Remove(SelectedScriptMethod);
                // When items remain, they are renumbered and the first one is selected.
                if (ScriptMethodList.Count > 0)
                {
                    Cal2.Core.Services.SequencingService.SetCollectionSequence<ScriptMethod>(ScriptMethodList);
                    SelectedScriptMethod = ScriptMethodList[0];
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }
        void ClearScriptMethod()
        {

            // Clearing needs no renumbering because no items remain; it also drops the selection,
            // so CanRemove and the move guards become false.
            ScriptMethodList.Clear();
            SelectedScriptMethod = null;
        }

        void MoveUp()
        {
            // Moves by inserting a second reference before removing the original. With [A, B, C]
            // and B at index 1, Insert(0, B) gives [B, A, B, C], RemoveAt(2) gives [B, A, C], and
            // index 0 is reselected. CanMoveUp keeps index above 0 while sequence numbers match
            // positions.
            int index = ScriptMethodList.IndexOf(SelectedScriptMethod);
            if (index < 0)
                return;
            ScriptMethodList.Insert(index - 1, SelectedScriptMethod);
            ScriptMethodList.RemoveAt(index + 1);
            Cal2.Core.Services.SequencingService.SetCollectionSequence<ScriptMethod>(ScriptMethodList);
            SelectedScriptMethod = ScriptMethodList[index - 1];
        }

        void MoveDown()
        {
            int index = ScriptMethodList.IndexOf(SelectedScriptMethod);
            if (index < 0)
                return;
            // Inserting two places past the item puts the copy after its next neighbour; when that
            // neighbour is last, Add appends instead. With [A, B, C], A at 0 gives [A, B, A, C],
            // then RemoveAt(0) leaves [B, A, C]. B at 1 gives [A, B, C, B], then RemoveAt(1)
            // leaves [A, C, B]. Either way the moved item ends at index + 1.
            if (index + 2 < ScriptMethodList.Count)
                ScriptMethodList.Insert(index + 2, SelectedScriptMethod);
            else
                ScriptMethodList.Add(SelectedScriptMethod);
            ScriptMethodList.RemoveAt(index);
            Cal2.Core.Services.SequencingService.SetCollectionSequence<ScriptMethod>(ScriptMethodList);
            SelectedScriptMethod = ScriptMethodList[index + 1];
        }

        void Test()
        {
            try
            {
                // The chain starts from the user's sample input; with an empty list that input is
                // shown unchanged.
                object result = TestContent;
                if (ScriptMethodList != null && ScriptMethodList.Count > 0)
                {
                    foreach (ScriptMethod sm in ScriptMethodList)
                    {
                        // Null entries are skipped, so the previous result passes straight to the
                        // next method.
                        if (sm == null)
                            continue;
                        //获取所有的输入参数
                        List<object> args = new List<object>();
                        // Each parameter contributes its DemoValue, in ParameterList order, as the
                        // sample arguments.
                        foreach (ScriptMethodParameter item in sm.ParameterList)
                        {
                            args.Add(item.DemoValue);
                        }
                        // The engine receives a two-element array: the previous result, and the
                        // whole argument list as one object. For methods M1 then M2 and input x,
                        // M1 gets x and M2 gets M1's output; M2's output becomes TestResult.
                        result = scriptEngine.Run(sm.EntryMethod, new object[] { result, args }, sm.ScriptCode);
                    }
                }
                // A null result shows as empty text; an exception from a script clears the result
                // and is reported.
                TestResult = result == null ? "" : result.ToString();
            }
            catch (Exception e)
            {
                TestResult = "";
                ExceptionHelper.HandleException(e);
            }
        }

        #endregion
    }
}
