/*
 * Lets the user edit the code of a user device built from an embedded C# template, then compile or
 * save it. The template holds marker comments around the using section and around each method
 * body. The constructor cuts each method's name and body out into a ucEditMethodModel. For an
 * existing device it then overwrites those bodies, the class name, the using text and the library
 * list from the device's Base64-encoded XML configuration. Compile reverses the cutting: it
 * splices the edited using text and bodies back between the same markers in the stored template
 * text and compiles the result in memory against the listed libraries. Save gathers the same
 * pieces into SaveItemData, and Return closes the dialog with a true result only when that data
 * exists.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UserDevices.Controls;
using Cal2.Wpf.Modules.UserDevices.Data_Structure;
using Cal2.XDeviceEngine.Core;
using ICSharpCode.AvalonEdit.Document;
using Microsoft.Build.Utilities;
using Microsoft.CSharp;
using Microsoft.Win32;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Runtime.Versioning;
using System.Text;
using System.Windows.Data;
using System.Xml;

namespace Cal2.Wpf.Modules.UserDevices.ViewModels
{
    [ExportViewModel("Cal2ModuleConfigNewUserDeviceDynamicCompileViewModel")]
    public class DynamicCompileViewModel : ViewModel
    {
        #region 字段
        bool _isNew;

        ConfigurableDevice _calibrationDevice;

        SaveItemData _saveItemData;
        /// <summary>
        /// Holds the template with method names already cut out; Compile starts from this text, so
        /// the constructor's edits to it must keep every marker in place.
        /// </summary>
        string codeText = string.Empty;     //输入动态代码
        string _title = string.Empty;               //标题
        string _templetClassName = string.Empty;    //根据用户设备类型引用不同的模板
        string _compileClassName = string.Empty;    //动态编译后的类名
        ObservableCollection<LibraryInfo> _libraryInfoList = new ObservableCollection<LibraryInfo>();    // 包含的dll名称的集合
        /// <summary>
        /// Starts as an empty object that is not in LibraryInfoList, so DeleteLibrary before any
        /// selection removes nothing from the list.
        /// </summary>
        LibraryInfo _libraryInfoSeleted = new LibraryInfo();    // Dll列表集合中选中对象
        string _namespaceInfo = string.Empty;   //Using语句段
        /// <summary>
        /// One entry per template method, in marker order; Compile and Save match entries to
        /// markers by this index.
        /// </summary>
        List<ucEditMethodModel> _methodList = new List<ucEditMethodModel>();
        #endregion


        #region 构造函数
        public DynamicCompileViewModel(ConfigurableDevice Device, string userDeviceType)
        {
            TempletClassName = userDeviceType;
            CompileCommand = new DelegateCommand(Compile);
            AddLibraryCommand = new DelegateCommand(AddLibrary);
            DeleteLibraryCommand = new DelegateCommand(DeleteLibrary);
            SaveCommand = new DelegateCommand(Save);
            ReturnCommand = new DelegateCommand(Return);
            // A device without an ID is treated as new and built from the template defaults;
            // otherwise its saved configuration is loaded.
            IsNew = String.IsNullOrEmpty(Device.ID);
            if (IsNew)
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NEWDEVICECODE");
                CompileClassName = "NewUserDeviceCompileClass";      //反正新建的时候给的是默认CompileClassName,定个约定OK

                codeText = Properties.Resources.XPressureGauge;

                // The using marker is 33 characters long, so adding 35 skips it and the next two
                // characters; the using text runs up to the start of the end marker.
                int nsStartPos = codeText.IndexOf("/*-----KeyWord[usingStart]-----*/") + 35;
                int nsEndPos = codeText.Substring(nsStartPos).IndexOf("/*-----KeyWord[usingEnd]-----*/") + nsStartPos;
                NamespaceInfo = codeText.Substring(nsStartPos, nsEndPos - nsStartPos);

                // Splitting on the start marker and dropping empty pieces gives one more piece
                // than there are markers when text comes before the first marker, so subtracting 1
                // counts the methods. For "head M body1 M body2" the split gives 3 pieces and
                // count 2.
                int count = codeText.Split(new string[] { "/*-----KeyWord[methodStart]-----*/" }, StringSplitOptions.RemoveEmptyEntries).Length - 1;
                for (int i = 0; i < count; i++)
                {
                    ucEditMethodModel m = new ucEditMethodModel();
                    
                    // Recomputed from the current codeText on every pass because the previous pass
                    // shortened the text by removing a method name.
                    int methodStartPos = getMethodStartPosition(i, codeText);

                    // The method name sits between "{(" and ")}" after its start marker; both
                    // searches begin at that marker, so an earlier method's text is never matched.
                    int methodNameStartPos = codeText.Substring(methodStartPos).IndexOf("{(") + methodStartPos;
                    int methodNameEndPos = codeText.Substring(methodStartPos).IndexOf(")}") + methodStartPos;

                    m.MethodName = codeText.Substring(methodNameStartPos + 2, methodNameEndPos - methodNameStartPos - 2);
                    // Removes the name with its brackets and the two characters before "{(", so
                    // for "xx{(Read)}" the name becomes "Read" and all ten characters leave
                    // codeText. Text before the cut keeps its positions, so methodStartPos stays
                    // valid.
                    codeText = codeText.Substring(0, methodNameStartPos - 2) + codeText.Substring(methodNameEndPos + 2, codeText.Length - methodNameEndPos - 2);

                    int methodEndPos = codeText.Substring(methodStartPos).IndexOf("/*-----KeyWord[methodEnd]-----*/") + methodStartPos;

                    m.MethodStartKeyWord = "/*-----KeyWord[methodStart]-----*/";
                    m.MethodEndKeyWord = "/*-----KeyWord[methodEnd]-----*/";
                    // The body is read from 36 characters after the marker start (the 34-character
                    // marker plus two more) up to the end marker.
                    m.CodeDocument.Text = codeText.Substring(methodStartPos + 36, methodEndPos - methodStartPos - 36);

                    MethodList.Add(m);
                }

                // Default references for a new device; all are tagged with the localized system
                // type, which DeleteLibrary refuses to remove.
                string[] def_namespaces = new string[]
                {
                    "Cal2.Core.dll",
                    "Cal2.Device.Base.dll",
                    "Cal2.Device.Interfaces.dll",
                    "Cal2.MetrologyBase.dll",
                    "Microsoft.CSharp.dll",
                    "PresentationCore.dll",
                    "PresentationFramework.dll",
                    "System.dll",
                    "System.Core.dll",
                    "System.Data.dll",
                    "System.Data.DataSetExtensions.dll",
                    "System.Xaml.dll",
                    "System.XML.dll",
                    "System.Xml.Linq.dll",
                    "WindowsBase.dll",
                    "Selbera.Comm.Base.dll",
                    "Selbera.Comm.Core.dll"
                };

                foreach(var item in def_namespaces)
                {
                    LibraryInfo libraryinfo = new LibraryInfo();
                    libraryinfo.LibraryName = item;
                    libraryinfo.TypeName = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_SYSTEM");

                    LibraryInfoList.Add(libraryinfo);
                }
            }
            else
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_EDITDEVICECODE");
                XmlDocument XmlDocs = new XmlDocument();
                // A null resolver stops the parser from loading external DTDs or entities
                // referenced by the stored XML.
                XmlDocs.XmlResolver = null;
                // DeviceConfigXML holds UTF-16 XML text encoded as Base64; an invalid string makes
                // FromBase64String or LoadXml throw out of the constructor.
                byte[] outputbyte = Convert.FromBase64String(Device.DeviceConfigXML);
                string outputstring = Encoding.Unicode.GetString(outputbyte);
                XmlDocs.LoadXml(outputstring);

                if (XmlDocs != null)
                {
                    // 模板代码，编译前的
                    codeText = Properties.Resources.XPressureGauge;

                    // 加载已保存的用户设备信息，并保存于这些字段之中
                    string classname = XmlDocs.FirstChild.SelectSingleNode("ClassName").InnerText;
                    // The root element's ClassName and UsingInfo children replace the template
                    // defaults; if either element is missing, SelectSingleNode returns null and
                    // reading InnerText throws.
                    CompileClassName = classname;
                    string usinginfo = XmlDocs.FirstChild.SelectSingleNode("UsingInfo").InnerText;
                    NamespaceInfo = usinginfo;

                    // 模板中的方法集合
                    int methodNum = codeText.Split(new string[] { "/*-----KeyWord[methodStart]-----*/" }, StringSplitOptions.RemoveEmptyEntries).Length - 1;
                    // Parses the template exactly as for a new device, so MethodList and codeText
                    // have the same shape in both modes; only the bodies are then replaced.
                    for (int i = 0; i < methodNum; i++)
                    {
                        // 将模板消除方法，方法的模板特指“public void methodNameHolder(string content){...}”
                        ucEditMethodModel m = new ucEditMethodModel();
                        int methodStartPos = getMethodStartPosition(i, codeText);

                        int methodNameStartPos = codeText.Substring(methodStartPos).IndexOf("{(") + methodStartPos;
                        int methodNameEndPos = codeText.Substring(methodStartPos).IndexOf(")}") + methodStartPos;

                        m.MethodName = codeText.Substring(methodNameStartPos + 2, methodNameEndPos - methodNameStartPos - 2);
                        codeText = codeText.Substring(0, methodNameStartPos - 2) + codeText.Substring(methodNameEndPos + 2, codeText.Length - methodNameEndPos - 2);

                        int methodEndPos = codeText.Substring(methodStartPos).IndexOf("/*-----KeyWord[methodEnd]-----*/") + methodStartPos;

                        m.MethodStartKeyWord = "/*-----KeyWord[methodStart]-----*/";
                        m.MethodEndKeyWord = "/*-----KeyWord[methodEnd]-----*/";
                        m.CodeDocument.Text = codeText.Substring(methodStartPos + 36, methodEndPos - methodStartPos - 36);

                        MethodList.Add(m);
                    }

                    // 加载方法体信息
                    XmlNode methodCL = XmlDocs.FirstChild.SelectSingleNode("MethodsCodeList");
                    // Saved bodies, each Base64 of UTF-16 text, are matched to methods by
                    // position: child i overwrites MethodList[i], so there must be no more saved
                    // bodies than template methods.
                    for (int i = 0; i < methodCL.ChildNodes.Count; i++)
                    {
                        byte[] model3 = Convert.FromBase64String(methodCL.ChildNodes[i].InnerText);
                        string outputstring3 = Encoding.Unicode.GetString(model3);
                        
                        MethodList[i].CodeDocument.Text = outputstring3;
                    }

                    // 加载引用的dll信息
                    XmlNode quotes = XmlDocs.FirstChild.SelectSingleNode("QuoteInfos");
                    // QuoteInfos is optional; when it is absent the library list stays empty and
                    // does not get the defaults. Every saved name, including a custom DLL path, is
                    // tagged as system, so none can be deleted afterwards.
                    if (quotes != null)
                    {
                        for (int i = 0; i < quotes.ChildNodes.Count; i++)
                        {
                            LibraryInfo libraryinfo = new LibraryInfo();
                            libraryinfo.LibraryName = quotes.ChildNodes[i].InnerText;
                            libraryinfo.TypeName = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_SYSTEM");

                            LibraryInfoList.Add(libraryinfo);
                        }
                    }
                }
            }

            // Groups the library list in the view by TypeName, separating system entries from
            // custom ones.
            ICollectionView ildv = CollectionViewSource.GetDefaultView(LibraryInfoList);
            ildv.GroupDescriptions.Clear();
            ildv.GroupDescriptions.Add(new PropertyGroupDescription("TypeName"));
        }
        /// <summary>
        /// 得到第i个方法模板的起始点
        /// </summary>
        /// <param name="index"></param>
        /// <param name="codeTextPart">当前用来计算位置点的codeText</param>
        /// <returns></returns>
        int getMethodStartPosition(int index,string codeTextPart)
        {
            int result = 0;
            // Each pass searches for the next start marker beginning 34 characters past the
            // previous result, so the loop runs index + 1 times and returns the position of marker
            // number index + 1. The first search starts at 34, so a marker inside the first 34
            // characters is not found. With markers at 100 and 300, index 0 returns 100, and index
            // 1 searches from 134 and returns 300.
            for(int i = 0; i < index+1; i++)   //因为模板例每两个key Word相差的字符数有所不同，所以只能这么做
            {
                result = codeTextPart.Substring(result + 34, codeTextPart.Length - result - 34).IndexOf("/*-----KeyWord[methodStart]-----*/") + result + 34;    //关键字的长度为34
            }

            return result;
        }
        #endregion


        #region 公共属性

        public string Title
        {
            get { return _title; }
            set
            {
                SetPropertyValue(ref _title, value, "Title");
            }
        }

        public bool IsNew    //用来控制是“保存”还是“修改”
        {
            get
            {
                return _isNew;
            }
            set
            {
                SetPropertyValue(ref _isNew, value, "IsNew");
            }
        }

        public ConfigurableDevice CalibrationDevice       // 编辑的用户设备
        {
            get
            {
                return _calibrationDevice;
            }
            set
            {
                SetPropertyValue(ref _calibrationDevice, value, "CalibrationDevice");
            }
        }

        public string TempletClassName //如果是编辑，则初始化的时候进行赋值
        {
            get
            {
                return _templetClassName;
            }
            set
            {
                SetPropertyValue(ref _templetClassName, value, "TempletClassName");
            }
        }


        public string CompileClassName   // 编辑界面的“类名称”,默认调用的是“XpressureGaugeTemplet”中的设置
        {
            get
            {
                return _compileClassName;
            }
            set
            {
                SetPropertyValue(ref _compileClassName, value, "CompileClassName");
            }
        }

        /// <summary>
        /// 包含的dll名称的集合
        /// </summary>
        public ObservableCollection<LibraryInfo> LibraryInfoList
        {
            get
            {
                return _libraryInfoList;
            }
            set
            {
                SetPropertyValue(ref _libraryInfoList, value, "LibraryInfoList");
            }
        }

        /// <summary>
        /// Dll列表集合中选中对象
        /// </summary>
        public LibraryInfo LibraryInfoSeleted
        {
            get
            {
                return _libraryInfoSeleted;
            }
            set
            {
                SetPropertyValue(ref _libraryInfoSeleted, value, "LibraryInfoSeleted");
            }
        }

        public string NamespaceInfo   //包含的namespace
        {
            get
            {
                return _namespaceInfo;
            }
            set
            {
                SetPropertyValue(ref _namespaceInfo, value, "NamespaceInfo");
            }
        }

        public List<ucEditMethodModel> MethodList  //方法集合
        {
            get
            {
                return _methodList;
            }
            set
            {
                SetPropertyValue(ref _methodList, value, "MethodList");
            }
        }

        public SaveItemData SaveItemData
        {
            get
            {
                return _saveItemData;
            }
            set
            {
                SetPropertyValue(ref _saveItemData, value, "SaveItemData");
            }
        }
        #endregion


        #region 命令
        /// <summary>
        /// 编译
        /// </summary>
        public IDelegateCommand CompileCommand { get; private set; }

        /// <summary>
        /// 添加dll
        /// </summary>
        public IDelegateCommand AddLibraryCommand { get; private set; }

        /// <summary>
        /// 删除选中的dll
        /// </summary>
        public IDelegateCommand DeleteLibraryCommand { get; private set; }

        /// <summary>
        /// 保存
        /// </summary>
        public IDelegateCommand SaveCommand { get; private set; }

        /// <summary>
        /// 返回
        /// </summary>
        public IDelegateCommand ReturnCommand { get; private set; }
        #endregion


        #region 命令响应
        /// <summary>
        /// 编译
        /// </summary>
        private void Compile()
        {
            // Rebuilds the source from the stripped template: first the template class name is
            // replaced by CompileClassName, then each method body is spliced in, then the using
            // section.
            string code = codeText;

            //替换代码中的类名
            code = code.Replace("XPressureGaugeTemplet", CompileClassName);

            // 插入方法段  
            for (int i = 0; i < MethodList.Count; i++)
            {
                // Splices start right after the 34-character marker, so the two characters the
                // constructor skipped (at offset 36) stay in the code. Each splice changes
                // lengths, so positions are found again in the current code for every method.
                int methodStartPos = getMethodStartPosition(i, code) + 34;    //关键字的长度为34

                int methodEndPos = code.Substring(methodStartPos).IndexOf(MethodList[i].MethodEndKeyWord) + methodStartPos;

                code = code.Substring(0, methodStartPos) + MethodList[i].CodeDocument.Text + code.Substring(methodEndPos, code.Length - methodEndPos);
            }

            // 插入NameSpace段
            int nsStartPos = code.IndexOf("/*-----KeyWord[usingStart]-----*/") + 35;
            // Uses the same 35-character offset as the constructor, so the edited using text goes
            // back exactly where it was read from.
            int nsEndPos = code.Substring(nsStartPos).IndexOf("/*-----KeyWord[usingEnd]-----*/") + nsStartPos;

            code = code.Substring(0, nsStartPos) + NamespaceInfo + code.Substring(nsEndPos, code.Length - nsEndPos);

            CSharpCodeProvider csc = new CSharpCodeProvider();
            CompilerParameters cp = new CompilerParameters();
            //引用基础dll,约定程序运行的时候里面一定要包含dll的绝对路径
            for(int i = 0; i < LibraryInfoList.Count; i++)
            {
                // These three WPF assemblies are referenced by full path in the first .NET
                // Framework 4.0 reference-assembly folder that ToolLocationHelper returns. Every
                // other entry is passed as stored, either a bare file name or the full path chosen
                // in AddLibrary.
                if(LibraryInfoList[i].LibraryName == "PresentationCore.dll" || LibraryInfoList[i].LibraryName == "PresentationFramework.dll" || LibraryInfoList[i].LibraryName == "WindowsBase.dll")
                {
                    IList<string> assembliesPaths = ToolLocationHelper.GetPathToReferenceAssemblies(new FrameworkName(".NETFramework,Version=v4.0"));
                    cp.ReferencedAssemblies.Add(assembliesPaths[0] + "\\" + LibraryInfoList[i].LibraryName);
                }
                else
                {
                    cp.ReferencedAssemblies.Add(LibraryInfoList[i].LibraryName);
                }
            }

            cp.GenerateExecutable = false;  
            // The assembly is produced in memory only; the results are checked just for HasErrors
            // and then dropped, so compiling has no effect on what Save stores.
            cp.GenerateInMemory = true; 
            CompilerResults cr = csc.CompileAssemblyFromSource(cp, code);    

            //编译不成功，打印错误；编译成功则更新方法集合
            if (cr.Errors.HasErrors)
            {
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_ERROR", "LANG_MESSAGE_ERROR");
            }
            else
            {
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_RDEVICE_COMPILESUCCESSFULLY");
            }
        }

        /// <summary>
        /// 添加dll
        /// </summary>
        private void AddLibrary()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = "dll";
            dlg.Filter = "*.dll(Dynamic Link Library)|*.dll";
            dlg.CheckFileExists = true;
            dlg.Multiselect = false;
            // The file dialog opens in the process's current working directory.
            dlg.InitialDirectory = System.IO.Path.GetFullPath(".");

            if (dlg.ShowDialog() == true)
            {
                LibraryInfo libraryinfo = new LibraryInfo();
                // The full path of the chosen DLL is stored and tagged with the custom type, which
                // keeps it deletable.
                libraryinfo.LibraryName = dlg.FileName;
                libraryinfo.TypeName = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_CUSTOM");

                LibraryInfoList.Add(libraryinfo);
            }
        }

        /// <summary>
        /// 删除dll
        /// </summary>
        private void DeleteLibrary()
        {
            // Entries are classed as system by comparing TypeName with the localized system
            // string, so this check relies on the same language string that was used when the
            // entries were created.
            if(LibraryInfoSeleted.TypeName == LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_SYSTEM"))
            {
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_RDEVICE_CANNOTDELETESYSTEMDLL");
            }
            else
            {
                LibraryInfoList.Remove(LibraryInfoSeleted);
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void Save()
        {
            // A blank or whitespace-only class name stops the save with a message and leaves the
            // dialog open.
            if (String.IsNullOrWhiteSpace(CompileClassName))
            {
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_RDEVICE_CLASSNAMECONNOTBEEMPTY");
                return;
            }
            else
            {
                // A new SaveItemData replaces any earlier one. It holds the class name, every
                // library name in list order, the using text, and each method's markers and body
                // in MethodList order.
                _saveItemData = new SaveItemData();
                _saveItemData.ClassName = this.CompileClassName;

                for (int i = 0; i < this.LibraryInfoList.Count; i++)
                {
                    _saveItemData.DllNamesInfo.Add(LibraryInfoList[i].LibraryName);
                }
                _saveItemData.UsingInfo = this.NamespaceInfo;

                for (int i = 0; i < this.MethodList.Count; i++)
                {
                    _saveItemData.MethodCodeList.Add(new CompileMethodInfo(MethodList[i].MethodStartKeyWord, MethodList[i].MethodEndKeyWord, MethodList[i].CodeDocument.Text));
                }
            }

            // Closing goes through Return, which now finds saved data and reports a true result.
            Return();
        }

        /// <summary>
        /// 返回
        /// </summary>
        private void Return()
        {
            // The dialog result depends only on whether Save has built data.
            if (_saveItemData != null)   //表示目前所处的模式是保存功能
                RaiseCloseRequest(true);
            else                        //表示目前所处的模式是返回功能
                RaiseCloseRequest(false);
        }
        #endregion
    }
}
