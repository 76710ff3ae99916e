/*
 * Backs the dialog that creates or edits one ScriptMethod. It keeps the method's parameter list
 * sized to ParameterCount, runs the script through a ScriptEngine with each parameter's DemoValue
 * to show a test result, and writes the method through ScriptMethodDAO. The constructor treats the
 * method as new or existing by whether its ID is empty; an existing method has its parameters
 * loaded and is test-run straight away. TestCommand and OKCommand share CanSave as their guard,
 * and a successful save closes the dialog with a true result.
 */
using Cal2.Core.Services;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.XDeviceEngine.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace Cal2.Wpf.Modules.UserDevices.ViewModels
{
    public class NewScriptMethodViewModel : ViewModel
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

        private string[] _LanguageList = new string[] { "JavaScript", "VBScript" };
        public string[] LanguageList
        {
            get { return _LanguageList; }
            set { SetPropertyValue(ref _LanguageList, value, () => LanguageList); }
        }

        private bool _IsNew;
        public bool IsNew
        {
            get { return _IsNew; }
            set { SetPropertyValue(ref _IsNew, value, () => IsNew); }
        }

        private string _TestResult;
        public string TestResult
        {
            get { return _TestResult; }
            set { SetPropertyValue(ref _TestResult, value, () => TestResult); }
        }

        private ScriptMethod _SelectedScriptMethod;
        public ScriptMethod SelectedScriptMethod
        {
            get { return _SelectedScriptMethod; }
            set { SetPropertyValue(ref _SelectedScriptMethod, value, () => SelectedScriptMethod); }
        }

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand TestCommand { get; private set; }
        public IDelegateCommand ParameterCountChangedCommand { get; private set; }
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        ScriptEngine scriptEngine = new ScriptEngine();
        #endregion

        /// <summary>
        /// True only when Name, ScriptCode and EntryMethod are non-empty and every parameter has
        /// both a Name and a Type; an empty parameter list passes the loop.
        /// </summary>
        public bool CanSave
        {
            get
            {
                if (string.IsNullOrEmpty(SelectedScriptMethod.Name)) return false;
                else if (string.IsNullOrEmpty(SelectedScriptMethod.ScriptCode)) return false;
                else if (string.IsNullOrEmpty(SelectedScriptMethod.EntryMethod)) return false;
                else
                {
                    for (int i = 0; i < SelectedScriptMethod.ParameterList.Count; i++)
                    {
                        if (string.IsNullOrEmpty(SelectedScriptMethod.ParameterList[i].Name) ||
                            string.IsNullOrEmpty(SelectedScriptMethod.ParameterList[i].Type))
                            return false;
                    }
                    return true;
                }
            }
        }

        // Constructor
        public NewScriptMethodViewModel(ScriptMethod method)
        {
            // A method with an empty or null ID counts as new, which decides below whether
            // parameters are loaded and whether Save sets CreateDate.
            IsNew = string.IsNullOrEmpty(method.ID);
            SelectedScriptMethod = method;

            if (SelectedScriptMethod.ParameterList == null) SelectedScriptMethod.ParameterList = new ObservableCollection<ScriptMethodParameter>();
            if (!IsNew)
            {
                SelectedScriptMethod.GetParameters();
                // Runs the script once so an existing method opens with its TestResult already
                // filled in.
                Test();
            }
            else
            {
                // A new method starts with one blank parameter numbered 1, matching the
                // ParameterCount of 1 that Add in the management view sets.
                SelectedScriptMethod.ParameterList.Add(new ScriptMethodParameter() { Index = 1 });
            }

            scriptEngine.RunTimeout += scriptEngine_RunTimeout;
            scriptEngine.RunError += scriptEngine_RunError;

            Title = "解析方法定义";
            TestCommand = new DelegateCommand(Test, () => CanSave);
            OKCommand = new DelegateCommand(Save, () => CanSave);
            ParameterCountChangedCommand = new DelegateCommand(ParameterCountChanged);
        }

        private void Test()
        {
            List<object> inputParameters = new List<object>();
            foreach (var p in SelectedScriptMethod.ParameterList)
            {
                // Demo values become positional script arguments in list order.
                inputParameters.Add(p.DemoValue);
            }
            try
            {
                object result = scriptEngine.Run(SelectedScriptMethod.EntryMethod, inputParameters.ToArray(), SelectedScriptMethod.ScriptCode);
                // A null result shows as an empty string; on an exception the error is logged and
                // the previous TestResult is kept.
                TestResult = result != null ? result.ToString() : "";
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private void scriptEngine_RunError()
        {
            ACalMessageBox.ShowInfo("提示", "脚本运行错误，请检查脚本代码、入口方法及参数定义是否正确！");
        }

        private void scriptEngine_RunTimeout()
        {
            ACalMessageBox.ShowInfo("提示", "脚本运行超时，请检查脚本代码、入口方法及参数定义是否正确！");
        }

        private void Save()
        {
            if (IsNew)
            {
                // CreateDate is stamped only for a new method, while UpdateDate and Operator are
                // set on every save.
                SelectedScriptMethod.CreateDate = DateTime.Now;
            }
            // 更新参数
            SelectedScriptMethod.UpdateDate = DateTime.Now;
            SelectedScriptMethod.Operator = GlobalParam.Instance.LoginUserName;
            // SetParameters is called before ScriptMethodDAO.Update, so its effect on the method
            // is included in what is saved.
            SelectedScriptMethod.SetParameters();

            bool rst = ScriptMethodDAO.Update(SelectedScriptMethod);
            // If Update returns false the dialog stays open.
            if (rst) RaiseCloseRequest(true);
        }

        private void ParameterCountChanged()
        {
            // Removes from the end down to ParameterCount, appends blank parameters up to it, then
            // renumbers 1-based. Example: 3 parameters and a count of 1 removes positions 2 and 1,
            // leaving one numbered 1; a count of 3 on a list of 1 adds two, numbered 2 and 3. A
            // count of zero or less empties the list.
            for (int i = SelectedScriptMethod.ParameterList.Count - 1; i >= SelectedScriptMethod.ParameterCount; i--)
            {
                SelectedScriptMethod.ParameterList.RemoveAt(i);
            }
            for (int i = SelectedScriptMethod.ParameterList.Count; i < SelectedScriptMethod.ParameterCount; i++)
            {
                SelectedScriptMethod.ParameterList.Add(new ScriptMethodParameter());
            }
            for (int i = 0; i < SelectedScriptMethod.ParameterList.Count; i++)
            {
                SelectedScriptMethod.ParameterList[i].Index = i + 1;
            }
        }
    }
}
