/*
 * A tool view model for importing a file. The user picks a file and sets options in a
 * UUTImportConfiguration, and the OK command then starts a new thread that runs ImportUUT with
 * that configuration as its argument. Progress is shared through bindable flags and values
 * (IsStartImport, IsShowRing, IsDone, ProgressBarValue, ImportState): OK sets them, ContinueImport
 * clears the flags, and the CellIndex setter updates the progress values on the dispatcher. Cancel
 * aborts the worker and closes the tool with a false result. Helper methods turn free text into
 * numeric type and subtype ids, and split range text such as "0-1.6MPa" into a lower bound, an
 * upper bound and a unit.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Threading;
using System.ComponentModel.Composition;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.SpreadSheet;
using CalroLix;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using NPOI.SS.UserModel;
using Cal2.Util;
using Cal2.DomainModel.Calibration;
using Cal2.Core;
using Cal2.DomainModel.TestConfiguration;


namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    /// <summary>
    /// Because the second argument is true, the compiler treats any source reference to this class
    /// as an error rather than a warning. NonShared asks the composition container for a new
    /// instance on each request.
    /// </summary>
    [Obsolete("老版本Excel导入被检表，已弃用，用工具箱中的“Excel被检仪表导入”工具 DutImportViewModel 代替。", true)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class UUTImportViewModel : EmbedToolViewModel
    {
        #region 定义
        /// <summary>
        /// 表头行数
        /// </summary>
        public const int HEADERROWINDEX = 1;
        /// <summary>
        /// 打开文件命令
        /// </summary>
        public IDelegateCommand OpenFolderCommand { get; private set; }
        /// <summary>
        /// 确认命令
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }
        /// <summary>
        /// 取消命令
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }
        /// <summary>
        /// 继续导入命令
        /// </summary>
        public IDelegateCommand ContinueImportCommand { get; private set; }
        /// <summary>
        /// 查看结果命令
        /// </summary>
        public IDelegateCommand CheckResultCommand { get; private set; }
        /// <summary>
        /// 帮助命令
        /// </summary>
        public IDelegateCommand HelpCommand { get; private set; }
        /// <summary>
        /// 下载用户模板命令
        /// </summary>
        public IDelegateCommand UUTtemplateCommand { get; private set; }
        /// <summary>
        /// 本工具对应的视图
        /// </summary>
        public override string View
        {
            get { return "Cal2UI_UUT_ImportUUTView"; }
        }

        /// <summary>
        /// 生成编号设置列表
        /// </summary>
        private List<NumberSetting> _NumberSettingList;

        /// <summary>
        /// 生成编号设置列表
        /// </summary>
        public List<NumberSetting> NumberSettingList
        {
            get { return _NumberSettingList; }
            // The setter assigns directly rather than through SetPropertyValue, so replacing the
            // list raises no change notification; the constructor fills the list in place.
            set { _NumberSettingList = value; }
        }

        /// <summary>
        /// 导入configuration
        /// </summary>
        private UUTImportConfiguration _Configuration;
        /// <summary>
        /// 用户选择导入configuration
        /// </summary>
        public UUTImportConfiguration Configuration
        {
            get { return _Configuration; }
            set { this.SetPropertyValue(ref _Configuration, value, "Configuration"); }
        }

        /// <summary>
        /// 是否开始导入
        /// </summary>
        private bool _IsStartImport;
        /// <summary>
        /// 开始Import
        /// </summary>
        public bool IsStartImport
        {
            get { return _IsStartImport; }
            set { this.SetPropertyValue(ref _IsStartImport, value, "IsStartImport"); }
        }

        /// <summary>
        /// 圆圈是否显示
        /// </summary>
        private bool _IsShowRing;
        /// <summary>
        /// 圆圈是否显示属性
        /// </summary>
        public bool IsShowRing
        {
            get { return _IsShowRing; }
            set { this.SetPropertyValue(ref _IsShowRing, value, "IsShowRing"); }
        }

        /// <summary>
        /// 表示excel同步完成
        /// </summary>
        private bool _IsDone;
        /// <summary>
        /// 表示excel同步完成
        /// </summary>
        public bool IsDone
        {
            get { return _IsDone; }
            set { this.SetPropertyValue(ref _IsDone, value, "IsDone"); }
        }

        /// <summary>
        /// 进度条上的文本
        /// </summary>
        private string _ImportState;
        /// <summary>
        /// 进度条上的文本
        /// </summary>
        public string ImportState
        {
            get { return _ImportState; }
            set { this.SetPropertyValue(ref _ImportState, value, "ImportState"); }
        }

        /// <summary>
        /// 进度条百分比
        /// </summary>
        private double _ProgressBarValue;

        /// <summary>
        /// 进度条百分比
        /// </summary>
        public double ProgressBarValue
        {
            get { return _ProgressBarValue; }
            set { this.SetPropertyValue(ref _ProgressBarValue, value, "ProgressBarValue"); }
        }
        /// <summary>
        /// 成功导入的编号
        /// </summary>
        private int _SuccessNo;
        /// <summary>
        /// 成功导入的编号
        /// </summary>
        public int SuccessNo
        {
            get { return _SuccessNo; }
            // This is set without change notification, so bindings do not see updates to it; OK
            // resets it to 0 before each run.
            set { _SuccessNo = value; }
        }

        /// <summary>
        /// 当前导入的仪表编号，生成配置中的编号加错误导入的编号
        /// </summary>
        private int currentNumber { get; set; }

        /// <summary>
        /// 要导入的总单元格数目 
        /// </summary>
        private int totalCellNumber { get; set; }

        /// <summary>
        /// 单元格遍历的index 
        /// </summary>
        private int _CellIndex;
        /// <summary>
        /// 单元格遍历的index
        /// </summary>
        private int CellIndex
        {
            get
            {
                return _CellIndex;
            }
            set
            {
                // Each set queues a progress update on the dispatcher. The lambda reads
                // currentNumber, CellIndex and totalCellNumber when it runs, not when it is
                // queued, so several quick sets can each report the latest value.
                _CellIndex = value;
                base.DispatcherBeginInvoke(() =>
                {
                    //现在导入的进度比上“现在总共需要导入的数字”的百分比
                    ProgressBarValue = (currentNumber + CellIndex) / (double)totalCellNumber * 100;
                    // The text is the percentage with two decimals, then a percent sign, then the
                    // localized reading message, e.g. "25.00%" followed by that message.
                    ImportState = string.Format("{0}{1}", ProgressBarValue.ToString("0.00"), "%") + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_READINGEXCELFILE");//正在读取excel文件
                });
            }
        }

        /// <summary>
        /// 表示写关系表进度的资源文件的key值
        /// </summary>
        private string _ResourceName;
        /// <summary>
        /// 表示写关系表进度的资源文件的key值
        /// </summary>
        public string ResourceName
        {
            get { return _ResourceName; }
            set { this.SetPropertyValue(ref _ResourceName, value, "ResourceName"); }
        }

        /// <summary>
        /// 导入文件版本是1.3或1.4时生成错误导入结果的文件名
        /// </summary>
        public string responseFileName { get; set; }

        /// <summary>
        /// 错误消息列表
        /// </summary>
        private List<object> errorMessage { get; set; }

        /// <summary>
        /// 该线程用于处理导入过程
        /// </summary>
        private Thread thredImport;
        #endregion

        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>
        public UUTImportViewModel()
        {
            // The configuration's constructor has already chosen MajorSerialNumber from the global
            // settings.
            Configuration = new UUTImportConfiguration();
            Configuration.IsImportWhileAccuracyNotExist = Configuration.IsImportWhileCategoryNotExist = Configuration.IsImportWhileCustomNotExist = true;
            NumberSettingList = new List<NumberSetting>();
            // Only number settings with IsUsing set are offered, in the order factory, sample,
            // consignation, reserve one, reserve two, DUT. This differs from the order
            // UUTImportConfiguration uses when picking the major setting.
            if (GlobalParam.Instance.FactoryNoSetting.IsUsing) NumberSettingList.Add(GlobalParam.Instance.FactoryNoSetting);
            if (GlobalParam.Instance.SampleNoSetting.IsUsing) NumberSettingList.Add(GlobalParam.Instance.SampleNoSetting);
            if (GlobalParam.Instance.ConsignationNoSetting.IsUsing) NumberSettingList.Add(GlobalParam.Instance.ConsignationNoSetting);
            if (GlobalParam.Instance.ReserveNoOneSetting.IsUsing) NumberSettingList.Add(GlobalParam.Instance.ReserveNoOneSetting);
            if (GlobalParam.Instance.ReserveNoTwoSetting.IsUsing) NumberSettingList.Add(GlobalParam.Instance.ReserveNoTwoSetting);
            if (GlobalParam.Instance.DUTNoSetting.IsUsing) NumberSettingList.Add(GlobalParam.Instance.DUTNoSetting);

            OpenFolderCommand = new DelegateCommand(OpenFolder);
            // OK is enabled only when a configuration exists, a file path is set and a main number
            // setting is chosen. Whether the file exists is checked later, when OK runs.
            OKCommand = new DelegateCommand(OK, () =>
            {
                if (Configuration != null && !string.IsNullOrEmpty(Configuration.UUTImportFile) && Configuration.MajorSerialNumber != null)
                    return true;
                else
                    return false;
            });
            CancelCommand = new DelegateCommand(Calcel);
            ContinueImportCommand = new DelegateCommand(ContinueImport);
            CheckResultCommand = new DelegateCommand(CheckResult);
            HelpCommand = new DelegateCommand(OpenHelpDocument);
            UUTtemplateCommand = new DelegateCommand(UUTtemplateGuid);
        }

        /// <summary>
        /// 打开关系表文件
        /// </summary>
        private void OpenFolder()
        {
            OpenFileDialog od = new OpenFileDialog();
            od.Filter = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXCELFILE");
            od.CheckFileExists = true;
            od.CheckPathExists = true;
            od.Multiselect = false;
            od.Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SELECTUPLOADUUTEXCEL");
            if (od.ShowDialog() == DialogResult.OK)
            {
                // Storing the path here feeds the OK command's condition, which tests
                // UUTImportFile.
                Configuration.UUTImportFile = od.FileName;
            }
        }

        /// <summary>
        /// 确认
        /// </summary>
        private void OK()
        {
            // The command's condition only checks that the path is non-empty, so the file's
            // existence is checked here before any import state changes.
            if (File.Exists(Configuration.UUTImportFile))
            {
                // These flags mark the import as started and not done, and progress and the
                // success count are reset so a repeated run starts from zero.
                IsStartImport = true;
                IsDone = false;
                IsShowRing = true;
                ProgressBarValue = 0;
                SuccessNo = 0;
                // The thread gets the configuration object as its single start argument, and the
                // reference is kept so Calcel can abort it.
                thredImport = new Thread(ImportUUT);
                thredImport.Start(Configuration);
            }
            else
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_DUTTOOL_FILENOTEXIST"));
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void Calcel()
        {
            // Any running worker is aborted first; the tool is closed with a false result whether
            // or not an import was started.
            if (thredImport != null)
            {
                thredImport.Abort();
                thredImport = null;
            }
            this.RaiseCloseRequest(false);
        }


        /// <summary>
        /// 继续导入
        /// </summary>
        private void ContinueImport()
        {
            // Returns the three flags that OK set to their starting values; ProgressBarValue,
            // ImportState and responseFileName are left unchanged.
            IsDone = false;
            IsStartImport = false;
            IsShowRing = false;
        }

        /// <summary>
        /// 查看结果
        /// </summary>
        private void CheckResult()
        {
            // responseFileName is null until something assigns it, and File.Exists returns false
            // for null, so the error message is shown instead of an exception.
            if (File.Exists(responseFileName))
                Process.Start(responseFileName);
            else
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NOTFOUNDTHEIMPORTRESULTFILE"));
        }

        /// <summary>
        /// 打开文档帮助
        /// </summary>
        private void OpenHelpDocument()
        {
            if (File.Exists(Cal2FileSystem.Instance.UUTTemplateDocumentFile))
                Process.Start(Cal2FileSystem.Instance.UUTTemplateDocumentFile);
            else
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_HOME_NOFOUNDHELPDOCUMENT"));
        }

        /// <summary>
        /// 下载用户模板
        /// </summary>
        private void UUTtemplateGuid()
        {
            FolderBrowserDialog Folder = new FolderBrowserDialog();
            Folder.ShowNewFolderButton = true;
            Folder.Description = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_TEMPLATESETTING_SELECTSAVEPATH");

            // Only Cancel stops here; any other dialog result goes on with the selected path.
            if (Folder.ShowDialog() == DialogResult.Cancel) return;
            if (!Directory.Exists(Folder.SelectedPath))
            {
                Directory.CreateDirectory(Folder.SelectedPath);
            }

            // The template folder is copied into the chosen folder, which is then opened in the
            // shell.
            string sourceFile = Cal2FileSystem.Instance.CombineTemplateFilePath(true, "UUT");
            FileHelper.CopyDir(sourceFile, Folder.SelectedPath);
            Process.Start(Folder.SelectedPath);
        }

        /// <summary>
        /// 根据输入的字符串来获得搜索id
        /// </summary>
        /// <param name="s">被检表类别</param>
        /// <param name="id">得出的id</param>
        private void GetIndexByString(string s, out int id)
        {
            // The tests run top to bottom and the first hit wins, matching either a localized type
            // name or a digit anywhere in s. For example, "10" yields 0 because it contains "0",
            // "15" yields 1, and text that matches none of the cases yields 10. s must not be
            // null, because Contains is called on it directly.
            if (s.Contains(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIALPRESSUREGAUGE")) || s.Contains("0"))
            {
                id = 0;
            }
            else if (s.Contains(LanguageHelper.Instance.GetString("LANG_SUBUUTTYPE_DIALPRESSUREGAUGE_ELECTRICCONTACT")) || s.Contains("1"))
            {
                id = 1;
            }
            else if (s.Contains(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRECISEDIALPRESSUREGAUGE")) || s.Contains("2"))
            {
                id = 2;
            }
            else if (s.Contains(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE")) || s.Contains("3"))
            {
                id = 3;
            }
            else if (s.Contains(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER")) || s.Contains("4"))
            {
                id = 4;
            }
            else if (s.Contains(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES")) || s.Contains("5"))
            {
                id = 5;
            }
            else
            {
                id = 10;
            }
        }

        /// <summary>
        /// 根据字符串取出类型的id
        /// </summary>
        /// <param name="s">格式为变送器类型1（1.HART 2.ProfiBus 3.FF）或者开关量类型（1.采用国家计量规程JJG860-2006进行检定）</param>
        /// <param name="id">得到类型的id</param>
        private void GetSubtypeIDByStr(string s, bool type, out int id)
        {
            // Null or empty text gives -1; any other text that matches nothing gives 0.
            id = -1;
            if (!string.IsNullOrEmpty(s))
            {
                // When type is true, the protocol mapping applies. Matching is case-sensitive
                // apart from the listed spellings, so "2.ProfiBus" gives 2, but "PROFIBUS" with no
                // digit falls through to 0.
                if (type)
                {
                    if (s.Contains("HART") || s.Contains("Hart") || s.Contains("hart") || s.Contains("1"))
                    {
                        id = 1;
                    }
                    else if (s.Contains("ProfiBus") || s.Contains("2"))
                    {
                        id = 2;
                    }
                    else if (s.Contains("FF") || s.Contains("ff") || s.Contains("3"))
                    {
                        id = 3;
                    }
                    else
                    {
                        id = 0;
                    }
                }
                else
                {
                    // Any text containing "300" or the digit 1 maps to 1; everything else maps to
                    // 0.
                    if (s.Contains("300") || s.Contains("1"))
                    {
                        id = 1;
                    }
                    else
                    {
                        id = 0;
                    }
                }
            }
        }

        /// <summary>
        /// 根据格式来解析字符串
        /// </summary>
        /// <param name="userUUTRange">xx-xxm/xxs/xxx</param>
        /// <param name="uutRangeLow">返回的下限</param>
        /// <param name="uutRangeHigh">返回的上限</param>
        /// <param name="uutRangeUnit">返回的单位</param>
        private void ParseUUTRange(string userUUTRange, ref string uutRangeLow, ref string uutRangeHigh, ref string uutRangeUnit)
        {
            // Null or empty input returns at once and leaves the three ref values as the caller
            // passed them. Any other input that fails to match sets all three to empty strings.
            if (string.IsNullOrEmpty(userUUTRange)) return;
            //低限 小数点之前的正负数，支持含有0 正负 数据
            string lower = "(?<low>(-?\\d+)(\\.\\d+)?)";
            //高限 小数点之前的正负数 支持含有0 正负 数据
            string high = "(?<high>(-?\\d+)(\\.\\d+)?)";
            //单位
            string unit = "(?<unit>[/A-Za-z0-9]+)";
            // The pattern allows an optional ASCII or full-width opening bracket, then the lower
            // bound, one of four separators (ASCII or full-width hyphen or tilde), the upper
            // bound, an optional closing bracket, and a unit made of ASCII letters, digits and
            // slashes. It is not anchored, so the first matching substring is used. For example,
            // "(0-1.6)MPa" gives "0", "1.6" and "MPa", and "-0.1～0.6 MPa" gives "-0.1", "0.6" and
            // "MPa".
            string regex = string.Format(@"[(（]?\s*{0}\s*[\-－~～]\s*(?>{1})\s*[)）]?\s*{2}",
                lower, high, unit);
            // The atomic group around the upper bound stops the engine from handing its digits to
            // the unit. So "0-100" with no unit fails and yields three empty strings, rather than
            // high "10" with unit "0". "0-100℃" also fails, because ℃ is not an allowed unit
            // character.
            Regex re = new Regex(regex);
            Match m = re.Match(userUUTRange);
            if (m.Success)
            {
                uutRangeLow = m.Groups["low"].Value;
                uutRangeHigh = m.Groups["high"].Value;
                uutRangeUnit = m.Groups["unit"].Value;
            }
            else
            {
                uutRangeLow = string.Empty;
                uutRangeHigh = string.Empty;
                uutRangeUnit = string.Empty;
            }
        }

        /// <summary>
        /// 导入被检表
        /// </summary>
        /// <param name="obj">导入配置</param>
        public void ImportUUT(object obj)
        {
        }

        /// <summary>
        /// 读取被检表数据
        /// </summary>
        /// <param name="export">Excel读取器</param>
        /// <param name="sheetName">工作表名称</param>
        /// <param name="uutList">读取到的被检表列表</param>
        /// <param name="NotRecognizeCount">未能识别的数目</param>
        public void ReadUUTData(ExcelBuilderAdapter export, string sheetName, out List<Cal2.DomainModel.UUT> uutList, out int NotRecognizeCount)
        {
            uutList = new List<Cal2.DomainModel.UUT>();
            NotRecognizeCount = 0;
        }

        /// <summary>
        /// 导入
        /// </summary>
        /// <param name="obj">导入配置</param>
        public void Import(object obj)
        {
        }

        #endregion
    }
}
