/*
 * Holds the program's shared setting tables: relative file and template paths, UI tab and button
 * tokens, read and write command markers, message templates, numeric display formats, fixed
 * display lists, and ItemStruct tables that give each measure, source, sensor and output choice
 * its codes, labels and bound pair. Consts and readonly arrays never change, while the localized
 * lists and certificate template paths are plain static fields that later calls overwrite. The
 * first use of Constant runs its static initializers in textual order, so every
 * CommonMessageManager.GetMessage field fetches its text before SetLanguage reads the culture from
 * the INI profile and the schedule path is built from it. Constants() later re-fetches most
 * localized texts and takes the language from the thread's UI culture. CustomCertTemplate and
 * DefaultCertTemplate both rebuild the main certificate template paths, one under the template
 * folder and one under the startup folder, so whichever runs last decides them.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Application = System.Windows.Forms.Application;

namespace Telveria.FW.Common
{
    /// <summary>
    /// Every member is const or static, so callers use it as Constant.X and nothing here touches
    /// instance state. Const members are copied into each calling assembly when it compiles, so
    /// changing one means rebuilding those assemblies, while static fields are read at run time and
    /// can be reassigned by Constants(), CustomCertTemplate() and DefaultCertTemplate().
    /// </summary>
    public class Constant
    {
        /// <summary>
        /// 软件配置文件路径
        /// </summary>
        public const string CONFIGURE_FILE_PATH_APPLICATION_SETTINGS = @"..\Config\Settings.config";
        /// <summary>
        /// 软件配置文件路径：数据库
        /// </summary>
        public const string CONFIGURE_FILE_PATH_DATABASE_TELVERIA_CAL = @"..\DB\TelveriaCal.db3";

        /// <summary>
        /// Paths that begin with ..\ are relative, and .NET file APIs resolve them against the
        /// process's current directory, not the executable's folder, so anything that changes the
        /// current directory moves every such path. Because these are const, the literal is
        /// embedded in callers at compile time.
        /// </summary>
        public const string CONFIGURE_UPDATEFILE_PATH_DATABASE_TELVERIA_CAL = @"..\Config\SQLScripts"; //The path of sql script files used to update database TelveriaCal

        /// <summary>
        /// 证书风格设定文件
        /// </summary>
        public const string CONFIGURE_TEMPLATE_STYLE_SETTING = @"..\Config\TemplateConfig\TemplateStyle";
        /// <summary>
        /// 软件配置文件路径
        /// </summary>
        public const string CONFIGURE_LANGUAGE_SETTING = @"..\Config\Langs\Lang.ini";
        //命令类型 刷新界面类型
        /// <summary>
        /// 刷新界面类型：首页
        /// </summary>
        public const string REFRESH_TYPE_FIRST_PAGE_INFO = "tabFirstPage";
        /// <summary>
        /// 刷新界面类型：任务概述
        /// </summary>
        public const string REFRESH_TYPE_TASK_INFO = "tabTaskInfo";
        /// <summary>
        /// 刷新界面类型：快照管理
        /// </summary>
        public const string REFRESH_TYPE_SNAP_INFO = "tabSnapInfo";
        /// <summary>
        /// 刷新界面类型：设备信息
        /// </summary>
        public const string REFRESH_TYPE_DEVICE_INFO = "tabDeviceInfo";
        /// <summary>
        /// 刷新界面类型：通讯设置
        /// </summary>
        public const string REFRESH_TYPE_SERIALPORT_CONFIGURE = "tabSerialPortConfigure";
        //按钮类型 功能类型
        /// <summary>
        /// 按钮类型 刷新界面
        /// </summary>
        public const string FUNCTION_TYPE_REFRESH = "btnRefreshFirstPage";
        /// <summary>
        /// 按钮类型 测量参数：电压
        /// </summary>
        public const string FUNCTION_TYPE_M_VOLTAGE = "btnMVoltage";
        /// <summary>
        /// 按钮类型 测量参数：频率
        /// </summary>
        public const string FUNCTION_TYPE_M_FREQUENCY = "btnMFrequency";
        /// <summary>
        /// 按钮类型 测量参数：脉冲
        /// </summary>
        public const string FUNCTION_TYPE_M_PULSE = "btnMPulse";
        /// <summary>
        /// 按钮类型 测量参数：电阻
        /// </summary>
        public const string FUNCTION_TYPE_M_RESISTANCE = "btnMResistance";
        /// <summary>
        /// 按钮类型 测量参数：通断
        /// </summary>
        public const string FUNCTION_TYPE_M_TONGDUAN = "btnMTongDuan";
        /// <summary>
        /// 按钮类型 测量参数：热电偶
        /// </summary>
        public const string FUNCTION_TYPE_M_REOU = "btnMReOu";
        /// <summary>
        /// 按钮类型 测量参数：热电阻
        /// </summary>
        public const string FUNCTION_TYPE_M_REZU = "btnMReZu";
        /// <summary>
        /// 按钮类型 测量参数：电流
        /// </summary>
        public const string FUNCTION_TYPE_M_CURRENT = "btnMCurrent";
        /// <summary>
        /// 按钮类型 测量参数：压力单位
        /// </summary>
        public const string FUNCTION_TYPE_M_PRESSURE_UNIT = "btnMPressureUnit";
        /// <summary>
        /// 按钮类型 输出参数：电压
        /// </summary>
        public const string FUNCTION_TYPE_S_VOLTAGE = "btnSVoltage";
        /// <summary>
        /// 按钮类型 输出参数：频率
        /// </summary>
        public const string FUNCTION_TYPE_S_FREQUENCY = "btnSFrequency";
        /// <summary>
        /// 按钮类型 输出参数：脉冲
        /// </summary>
        public const string FUNCTION_TYPE_S_PULSE = "btnSPulse";
        /// <summary>
        /// 按钮类型 输出参数：电阻
        /// </summary>
        public const string FUNCTION_TYPE_S_RESISTANCE = "btnSResistance";
        /// <summary>
        /// 按钮类型 输出参数：热电偶
        /// </summary>
        public const string FUNCTION_TYPE_S_REOU = "btnSReOu";
        /// <summary>
        /// 按钮类型 输出参数：热电阻
        /// </summary>
        public const string FUNCTION_TYPE_S_REZU = "btnSReZu";
        /// <summary>
        /// 按钮类型 输出参数：电流
        /// </summary>
        public const string FUNCTION_TYPE_S_CURRENT = "btnSCurrent";
        /// <summary>
        /// 按钮类型 输出参数：压力单位
        /// </summary>
        public const string FUNCTION_TYPE_S_PRESSURE_UNIT = "btnSPressureUnit";
        /// <summary>
        /// 按钮类型 输出参数：输出值
        /// </summary>
        public const string FUNCTION_TYPE_S_INPUT_VALUE = "btnSInputValue";
        //命令类型 读写标志
        /// <summary>
        /// 命令类型 读取
        /// </summary>
        public const string COMMAND_TYPE_READ = ":R:";
        /// <summary>
        /// 命令类型 设定
        /// </summary>
        public const string COMMAND_TYPE_WRITE = ":W:";
        //日期格式
        /// <summary>
        /// 日期格式 年月日
        /// </summary>
        public const string FORMAT_DATE_YYYY_MM_DD = "yyyy-mm-dd";
        /// <summary>
        /// 日期格式 月日年
        /// </summary>
        public const string FORMAT_DATE_MM_DD_YYYY = "mm-dd-yyyy";
        /// <summary>
        /// 日期格式 日月年
        /// </summary>
        public const string FORMAT_DATE_DD_MM_YYYY = "dd-mm-yyyy";
        //测量类型
        /// <summary>
        /// 测量类型：压力
        /// </summary>
        public const string M_ITEM_PRESSURE = "PRESSURE";
        /// <summary>
        /// 测量类型：脉冲
        /// </summary>
        public const string M_ITEM_PULSE = "PULSE";
        /// <summary>
        /// 测量类型：RTD
        /// </summary>
        public const string M_ITEM_RTD = "RTD";
        /// <summary>
        /// 测量类型：热电偶
        /// </summary>
        public const string M_ITEM_TC = "TC";
        /// <summary>
        /// 测量类型：HART
        /// </summary>
        public const string M_ITEM_HART = "HART";
        /// <summary>
        /// 测量类型：开关
        /// </summary>
        public const string M_ITEM_SW = "SW";
        /// <summary>
        /// 测量类型：频率
        /// </summary>
        public const string M_ITEM_HZ = "HZ";
        /// <summary>
        /// 测量类型：电流
        /// </summary>
        public const string M_ITEM_MA = "MA";
        /// <summary>
        /// 测量类型：大电压
        /// </summary>
        public const string M_ITEM_75MV = "75MV";
        /// <summary>
        /// 测量类型：小电压
        /// </summary>
        public const string M_ITEM_30V = "30V";
        /// <summary>
        /// 测量类型：二线制电阻(400)
        /// </summary>
        public const string M_ITEM_2WR4H = "2WR4H";
        /// <summary>
        /// 测量类型：三线制电阻(400)
        /// </summary>
        public const string M_ITEM_3WR4H = "3WR4H";
        /// <summary>
        /// 测量类型：四线制电阻(400)
        /// </summary>
        public const string M_ITEM_4WR4H = "4WR4H";
        /// <summary>
        /// 测量类型：二线制电阻(4k)
        /// </summary>
        public const string M_ITEM_2WR4K = "2WR4K";
        /// <summary>
        /// 测量类型：三线制电阻(4k)
        /// </summary>
        public const string M_ITEM_3WR4K = "3WR4K";
        /// <summary>
        /// 测量类型：四线制电阻(4k)
        /// </summary>
        public const string M_ITEM_4WR4K = "4WR4K";
        /// <summary>
        /// 输出类型：RTD
        /// </summary>
        public const string S_ITEM_RTD = "RTD";
        /// <summary>
        /// 输出类型：热电偶
        /// </summary>
        public const string S_ITEM_TC = "TC";
        /// <summary>
        /// 测量类型：压力
        /// </summary>
        public const string S_ITEM_PRESSURE = "PRESSURE";
        /// <summary>
        /// 测量类型：脉冲
        /// </summary>
        public const string S_ITEM_PULSE = "PULSE";
        /// <summary>
        /// 测量类型：频率
        /// </summary>
        public const string S_ITEM_HZ = "HZ";
        //分隔符
        /// <summary>
        /// 逗号
        /// </summary>
        public const char SPLIT_CHAR_COMMA = ',';
        /// <summary>
        /// Template workbooks with no language suffix; the _CHS and _EN variants below are separate
        /// files in the same ..\Template folder, so choosing a language means choosing which
        /// constant to open, not changing this one.
        /// </summary>
        public const string FILENAME_TEMPLATE_FIRST_PAGE_M_DATA = @"..\Template\MeasureDataTemplate.xls";
        public const string FILENAME_TEMPLATE_TASK_DETAIL = @"..\Template\TaskDetailTemplate.xls";
        /// <summary>
        /// The three FILENAME_EXCEL_* constants name the same output folder with a trailing
        /// backslash, so a file name can be appended directly: "..\Excel\" + "Tasks.xls" gives
        /// "..\Excel\Tasks.xls". Without the trailing backslash the name would be glued onto the
        /// folder name instead.
        /// </summary>
        public const string FILENAME_EXCEL_TASK_DETAIL = @"..\Excel\";
        public const string FILENAME_TEMPLATE_TASK_LIST = @"..\Template\TaskListTemplate.xls";
        public const string FILENAME_EXCEL_TASK_LIST = @"..\Excel\";
        public const string FILENAME_TEMPLATE_SNAP_LIST = @"..\Template\SnapListTemplate.xls";
        public const string FILENAME_EXCEL_SNAP_LIST = @"..\Excel\";
        public const string FILENAME_TEMPLATE_FIRST_PAGE_M_DATA_CHS = @"..\Template\MeasureDataTemplateCHS.xls";
        public const string FILENAME_TEMPLATE_FIRST_PAGE_M_DATA_EN = @"..\Template\MeasureDataTemplateEN.xls";
        public const string FILENAME_TEMPLATE_TASK_DETAIL_CHS = @"..\Template\TaskDetailTemplateCHS.xls";
        public const string FILENAME_TEMPLATE_TASK_DETAIL_EN = @"..\Template\TaskDetailTemplateEN.xls";
        public const string FILENAME_TEMPLATE_TASK_LIST_CHS = @"..\Template\TaskListTemplateCHS.xls";
        public const string FILENAME_TEMPLATE_TASK_LIST_EN = @"..\Template\TaskListTemplateEN.xls";
        public const string FILENAME_TEMPLATE_SNAP_LIST_CHS = @"..\Template\SnapListTemplateCHS.xls";
        public const string FILENAME_TEMPLATE_SNAP_LIST_EN = @"..\Template\SnapListTemplateEN.xls";
        /// <summary>
        /// A sheet name, not a path; a lookup by this name needs the snap-list workbook to contain
        /// a sheet called exactly "snap".
        /// </summary>
        public const string FILENAME_TEMPLATE_SNAP_SHEET_NAME_EN = @"snap";
        /// <summary>
        /// Message texts with {0} placeholders are composite format strings for string.Format, and
        /// here {0} receives the serial port name. string.Format throws FormatException when a
        /// placeholder index has no matching argument, so each template needs at least as many
        /// arguments as its highest index plus one.
        /// </summary>
        public const string MESSAGE_I_CONNECTION_SUCCESS = @"扫描成功，连接设备串口为：{0}！";
        /// <summary>
        /// Paired failure texts: the _ZH_CHS and _EN_US constants carry the same message in two
        /// languages and the caller picks one; most other MESSAGE_I_* constants here exist only in
        /// Chinese.
        /// </summary>
        public const string MESSAGE_I_CONNECTION_FAILURE_ZH_CHS = @"连接设备失败，请检查连线或参数设置是否正确！";
        public const string MESSAGE_I_CONNECTION_FAILURE_EN_US = @"Failed to connect the device, please check the connection or the parameter settings are correct or not！";
        public const string MESSAGE_I_TEMPLATE_ERROR = @"模版文件出现错误，请与管理员联系！";
        public const string MESSAGE_I_EXPORT_EXCEL_SUCCESS = @"Excel文件导出成功！";
        public const string MESSAGE_I_EXPORT_EXCEL_FAILURE = @"Excel文件导出失败！";
        /// <summary>
        /// Create, delete and setting messages take the object's name as {0}, so one template
        /// serves every kind of object; the delete confirmation also inserts the name into the
        /// question.
        /// </summary>
        public const string MESSAGE_I_CREATE_SUCCESS = @"新建{0}成功！";
        public const string MESSAGE_I_CREATE_FAILURE = @"新建{0}失败！";
        public const string MESSAGE_I_DELETE_SUCCESS = @"删除{0}成功！";
        public const string MESSAGE_I_DELETE_FAILURE = @"删除{0}失败！";
        public const string MESSAGE_I_DELETE_NOT_SELECTED = @"未选择将要删除的{0}！";
        public const string MESSAGE_I_DELETE_CONFIRM_INFO = @"确定要删除{0}信息吗？";
        public const string MESSAGE_I_SETTING_SUCCESS = @"设定{0}成功！";
        public const string MESSAGE_I_SETTING_FAILURE = @"设定{0}失败！";
        /// <summary>
        /// The three cold-junction ranges are one span in three units and match the
        /// TC_TEMPERATOR_UNIT rows: -10 + 273.15 = 263.15 and 50 + 273.15 = 323.15 for the K row,
        /// -10 × 9/5 + 32 = 14 and 50 × 9/5 + 32 = 122 for the F row. The text is not built from
        /// the table, so a limit changed there must be changed here too.
        /// </summary>
        public const string MESSAGE_I_COOLING_TEMPER_RANGE_C = @"{0}冷端温度范围:(-10.00～50.00)癈！";
        public const string MESSAGE_I_COOLING_TEMPER_RANGE_K = @"{0}冷端温度范围:(263.15～323.15)K！";
        public const string MESSAGE_I_COOLING_TEMPER_RANGE_F = @"{0}冷端温度范围:(14.00～122.00)癋！";
        /// <summary>
        /// Limits are written into the text: 2 to 12 V here and 0.1 to 50000 Hz next. The 50000 Hz
        /// top matches the upper bound of the Hz row of All_SOURCE_ITEM, but the text does not read
        /// that value, so both must change together.
        /// </summary>
        public const string MESSAGE_I_VALUE_RANGE = @"幅值范围:(2～12)V！";
        public const string MESSAGE_I_FREQUENCY_RANGE = @"频率范围:(0.1～50000)Hz！";
        public const string MESSAGE_I_DATA_NOT_EXIST = @"{0}数据不存在！";
        public const string MESSAGE_I_ITEM_NOT_EMPTY = @"{0}不能为空！";
        public const string MESSAGE_I_ITEM_NOT_EQUAL = @"{0}不能相等！";
        /// <summary>
        /// Takes four arguments in order: item name, low limit, high limit, unit. For example
        /// string.Format(MESSAGE_I_ITEM_BETWEEN_A_AND_B, "X", 0, 12, "V") puts 0 and 12 inside the
        /// parentheses and V right after them; with only three arguments {3} has no value and
        /// string.Format throws FormatException.
        /// </summary>
        public const string MESSAGE_I_ITEM_BETWEEN_A_AND_B = @"{0}必须在({1}～{2}){3}之间！";
        public const string MESSAGE_I_INPUT_DATA_NOT_VALID = @"{0}输入有误！";
        /// <summary>
        /// {0} receives the task limit; the number itself is not part of the text.
        /// </summary>
        public const string MESSAGE_I_MAX_TASK_COUNT = @"已建任务数量达到最大值{0}！";
        /// <summary>
        /// English-only texts about Settings.config, the file named by
        /// CONFIGURE_FILE_PATH_APPLICATION_SETTINGS: the first reports that the file is absent, the
        /// second that it exists but is not accepted by the caller's check.
        /// </summary>
        public const string MESSAGE_I_CONFIGURATION_SETTINGS_NOT_EXIST = @"The [Settings.config] in the Config directory is not exist, please create it, or else the application software is useless";
        public const string MESSAGE_I_CONFIGURATION_SETTINGS_NOT_RIGHT = @"The [Settings.config] is not right";
        /// <summary>
        /// Short Chinese captions, kept apart from the message bodies above, one per dialog kind:
        /// question, info, alarm and error.
        /// </summary>
        public const string MESSAGE_Q_REFRESH_DATA = @"是否需要同步？";
        public const string MESSAGE_I_CAPTION_QUESTION = @"询问";
        public const string MESSAGE_I_CAPTION_INFO = @"提示";
        public const string MESSAGE_I_CAPTION_ALARM = @"警告";
        public const string MESSAGE_I_CAPTION_ERROR = @"错误";
        /// <summary>
        /// .NET custom numeric format: 0 forces a digit and # adds one only when needed, but the
        /// leftmost 0 before the point fixes the minimum integer width and the rightmost 0 after it
        /// fixes the minimum decimals. So "0####.0" prints 12.34 as "00012.3", with five integer
        /// digits and one rounded decimal.
        /// </summary>
        public const string DATA_FORMAT_STRING_HEAD_5_END_1 = "0####.0";
        /// <summary>
        /// Two integer digits and four decimals: 1.5 formats as "01.5000" and 12.34567 as
        /// "12.3457".
        /// </summary>
        public const string DATA_FORMAT_STRING_HEAD_2_END_4 = "0#.###0";
        /// <summary>
        /// No decimal point, so values round to whole numbers and pad to six digits: 1234 gives
        /// "001234" and 1234.6 gives "001235".
        /// </summary>
        public const string DATA_FORMAT_STRING_HEAD_6_END_0 = "0####0";
        /// <summary>
        /// Two integer digits and three decimals: 1.5 gives "01.500".
        /// </summary>
        public const string DATA_FORMAT_STRING_HEAD_2_END_3 = "0#.##0";
        /// <summary>
        /// Three integer digits and two decimals: 1.5 gives "001.50".
        /// </summary>
        public const string DATA_FORMAT_STRING_HEAD_3_END_2 = "0##.#0";
        /// <summary>
        /// Four integer digits and one decimal: 12.34 gives "0012.3".
        /// </summary>
        public const string DATA_FORMAT_STRING_HEAD_4_END_1 = "0###.0";
        /// <summary>
        /// Dash strings that stand in for a number which is not shown, sized so the placeholder
        /// fills roughly the width of a formatted value.
        /// </summary>
        public const string OVER_RANGE_STRING_5 = "-----";
        public const string OVER_RANGE_STRING_6 = "------";
        public const string OVER_RANGE_STRING_7 = "-------";
        public const string OVER_RANGE_STRING_8 = "-------";
        /// <summary>
        /// Holds the same five dashes as OVER_RANGE_STRING_5, so comparing the strings by value
        /// cannot tell an invalid reading from an over-range one.
        /// </summary>
        public const string INVALID_VALUE = "-----";
        /// <summary>
        /// A one-character string rather than a char, so it concatenates and compares as a string.
        /// </summary>
        public const string PLACE_HOLDER_STAR_ONE = "*";
        /// <summary>
        /// These display lists are used by position, so an entry's meaning is its index: inserting
        /// or reordering entries shifts every later index for any code that stores or switches on a
        /// selected index. They are readonly only as references, so their elements can still be
        /// overwritten at run time.
        /// </summary>
        public static readonly string[] MEASURE_ITEM = new string[] { "电流", "电压", "通断", "频率", "电阻", "热电阻", "热电偶", "压力", "输入表盘读数", "给定表盘读数" };
        /// <summary>
        /// The order differs from MEASURE_ITEM, with pressure first and current last, so the same
        /// index means different items in the two arrays.
        /// </summary>
        public static readonly string[] SOURCE_ITEM = new string[] { "压力", "热电偶", "热电阻", "电阻", "频率", "电压", "电流" };
        /// <summary>
        /// Measuring offers 75mV and 30V, matching the 75mV and 30V rows of All_MEASURE_ITEM, while
        /// the source list offers 75mV and 12V, matching rows of All_SOURCE_ITEM.
        /// </summary>
        public static readonly string[] VOLTAGE_ITEM_M = new string[] { "75mV", "30V" };
        public static readonly string[] VOLTAGE_ITEM_S = new string[] { "75mV", "12V" };
        public static readonly string[] LINE_METHOD = new string[] { "二线制", "三线制", "四线制" };
        /// <summary>
        /// Only four sensor names, while RTD_SENSOR_TYPE lists eleven rows, so an index into this
        /// array is not an index into that table.
        /// </summary>
        public static readonly string[] RTD_TYPE = new string[] { "Pt100", "Pt10", "Cu100", "Cu50" };
        public static readonly string[] TEMPERATURE_UNIT = new string[] { "癈", "K", "癋" };
        public static readonly string[] COOLING_COMPENSATE_METHOD = new string[] { "内部补偿", "固定补偿" };
        /// <summary>
        /// Eleven units in the same order as the first eleven rows of All_PRESSURE_ITEM and the
        /// first eleven display units of UnitMappingTable, so index i names the same unit in all
        /// three; hPa and the two 20℃ water-column rows exist only in All_PRESSURE_ITEM.
        /// </summary>
        public static readonly string[] PRESSURE_UNIT = new string[] { "Pa", "kPa", "MPa", "psi", "bar", "mbar", "inHg", "mmHg", "inH2O", "mmH2O","kgf/cm2" };
        /// <summary>
        /// Two-entry state lists where the first listed state is index 0: falling edge before
        /// rising edge here, disabled before enabled next. Code that stores the index as a flag
        /// depends on this order.
        /// </summary>
        public static readonly string[] COUNTER_EDGE = new string[] { "下降沿", "上升沿" };
        public static readonly string[] SWITCH_TRIGGER = new string[] { "禁用", "启用" };
        /// <summary>
        /// Thermocouple letters in the same order as the first eight rows of TC_SENSOR_TYPE (S, R,
        /// B, K, N, E, J, T), so index i selects the same type in both; the C, D, G, L and U rows
        /// exist only in TC_SENSOR_TYPE.
        /// </summary>
        public static readonly string[] REOU_TYPE = new string[] { "S", "R", "B", "K", "N", "E", "J", "T" };
        /// <summary>
        /// Supply choice with the internal 24 V supply at index 0 and an external supply at index
        /// 1.
        /// </summary>
        public static readonly string[] SUPPLY_POWER_METHOD = new string[] { "内部24V供电", "外部电源供电" };
        /// <summary>
        /// Pairs each upper-case unit token, the first string, with its display spelling: "KPA"
        /// with "kPa", "HG" with "mmHg". "HG" and "H2O" are also the endings of "INHG" and "INH2O",
        /// which sit earlier in the array, so a scan in array order that tests endings meets the
        /// inch units first. "ohm" is the one lower-case key, and "V" maps to itself.
        /// </summary>
        public static readonly UnitMappingStruct[] UnitMappingTable = new UnitMappingStruct[]
        {
            new UnitMappingStruct("PA", "Pa"),
            new UnitMappingStruct("KPA", "kPa"),
            new UnitMappingStruct("MPA", "MPa"),
            new UnitMappingStruct("PSI", "psi"),
            new UnitMappingStruct("BAR", "bar"),
            new UnitMappingStruct("MBAR", "mbar"),
            new UnitMappingStruct("INHG", "inHg"),
            new UnitMappingStruct("HG", "mmHg"),
            new UnitMappingStruct("INH2O", "inH2O"),
            new UnitMappingStruct("H2O", "mmH2O"),
            new UnitMappingStruct("KGF", "kgf/cm2"),
            new UnitMappingStruct("HPA", "hPa"),
            new UnitMappingStruct("ohm", "Ω"),
            new UnitMappingStruct("MV", "mV"),
            new UnitMappingStruct("HZ", "Hz"),
            new UnitMappingStruct("MA", "mA"),
            new UnitMappingStruct("V", "V"),
        };

        public static readonly ItemStruct[] All_PRESSURE_ITEM =
        {
            new ItemStruct(50331648, ItemType.ITEM_TYPE_PM, 0, "Pa",
                "Pa", 1, 0, -99999f, 99999f, "Pa", ItemClassificationEnum.Fixed),
            new ItemStruct(50331648, ItemType.ITEM_TYPE_PM, 0, "kPa",
                "kPa", 6, 2, -99999f, 99999f, "kPa", ItemClassificationEnum.Fixed),
            new ItemStruct(50331648, ItemType.ITEM_TYPE_PM, 0, "MPa",
                "MPa", 6, 4, -99999f, 99999f, "MPa", ItemClassificationEnum.Fixed),
            new ItemStruct(50331648, ItemType.ITEM_TYPE_PM, 0, "psi",
                "psi", 6, 3, -99999f, 99999f, "psi", ItemClassificationEnum.Fixed),
            new ItemStruct(50331648, ItemType.ITEM_TYPE_PM, 0, "bar",
                "bar", 6, 4, -99999f, 99999f, "bar", ItemClassificationEnum.Fixed),
            new ItemStruct(50331648, ItemType.ITEM_TYPE_PM, 0, "mbar",
                "mbar", 6, 1, -99999f, 99999f, "mbar", ItemClassificationEnum.Fixed),
            new ItemStruct(50331648, ItemType.ITEM_TYPE_PM, 0, "inHg",
                "inHg", 6, 3, -99999f, 99999f, "inHg", ItemClassificationEnum.Fixed),
            new ItemStruct(50331648, ItemType.ITEM_TYPE_PM, 0, "mmHg",
                "mmHg", 6, 1, -99999f, 99999f, "mmHg", ItemClassificationEnum.Fixed),
            new ItemStruct(50331648, ItemType.ITEM_TYPE_PM, 0, "inH2O",
                "inH2O", 6, 1, -99999f, 99999f, "inH2O", ItemClassificationEnum.Fixed),
            new ItemStruct(50331648, ItemType.ITEM_TYPE_PM, 0, "mmH2O",
                "mmH2O", 6, 0, -99999f, 99999f, "mmH2O", ItemClassificationEnum.Fixed),
            new ItemStruct(50331648, ItemType.ITEM_TYPE_PM, 0, "kgf/cm2",
                "kgf/cm2", 6, 4, -99999f, 99999f, "kgf/cm2", ItemClassificationEnum.Fixed),
            new ItemStruct(50331648, ItemType.ITEM_TYPE_PM, 0, "hPa",
                "hPa", 6, 1, -99999f, 99999f, "hPa", ItemClassificationEnum.Fixed),
            new ItemStruct(50331648, ItemType.ITEM_TYPE_PM, 0, "inH2O@20℃",
                "inH2O 20℃", 6, 1, -99999f, 99999f, "inH2O", ItemClassificationEnum.Fixed),
            new ItemStruct(50331648, ItemType.ITEM_TYPE_PM, 0, "mmH2O@20℃",
                "mmH2O 20℃", 6, 0, -99999f, 99999f, "mmH2O", ItemClassificationEnum.Fixed),
        };

        /// <summary>
        /// Labels and order match CONST_811_SIGNAL_TRANSMETTER, so index i in that string list
        /// selects row i here. The three mA rows share their first and third arguments, as do the
        /// two V rows, so the label and the bound pair (4–20, 0–10, 0–20, 1–5, 0–5) are what
        /// separate them. The HART row has its own ItemType and a 4 to 20 mA span.
        /// </summary>
        public static readonly ItemStruct[] PRESSURE_TRANSMITTER_MEASURE_ITEM =
        {
            new ItemStruct(262144, ItemType.ITEM_TYPE_E,
                5, "mA", "(4-20)mA", 6, 4, 4f, 20f, "mA", ItemClassificationEnum.Fixed),
            new ItemStruct(262144, ItemType.ITEM_TYPE_E,
                5, "mA",
                "(0-10)mA", 6, 4, 0f, 10f, "mA", ItemClassificationEnum.Fixed),
            new ItemStruct(262144, ItemType.ITEM_TYPE_E,
                5, "mA",
                "(0-20)mA", 6, 4, 0f, 20f, "mA", ItemClassificationEnum.Fixed),
            new ItemStruct(393216, ItemType.ITEM_TYPE_E,
                6, "Volts", "(1-5)V", 6, 4, 1f, 5f, "V", ItemClassificationEnum.Fixed),
            new ItemStruct(393216, ItemType.ITEM_TYPE_E,
                6, "Volts",
                "(0-5)V", 6, 4, 0f, 5f, "V", ItemClassificationEnum.Fixed),
            new ItemStruct(73596928, ItemType.ITEM_TYPE_HART,
                99, "HART", "HART", 6, 4, 4f, 20f, "mA", ItemClassificationEnum.Fixed),
        };

        /// <summary>
        /// In every row the third argument equals the row's position, 0 to 12, and the first equals
        /// that position × 65536; row 7 gives 7 × 65536 = 458752. Inserting a row breaks both
        /// matches unless later rows are renumbered. All_SOURCE_ITEM reuses these first values for
        /// other functions (65536 is Pulse here, Hz there), so a code only has meaning together
        /// with its table. The 400 Ω rows allow -5 to 420 and the 4k rows -50 to 4200, a little
        /// past the labelled range.
        /// </summary>
        public static readonly ItemStruct[] All_MEASURE_ITEM =
        {
            new ItemStruct(0, ItemType.ITEM_TYPE_E, 
0,
"SW", "SW", 1, 0, 0f, 1f, "SW", ItemClassificationEnum.Fixed),
            new ItemStruct(65536, ItemType.ITEM_TYPE_E, 
1,
"Pulse", "Pulse", 6, 0, 0f, 999999f, "Hz", ItemClassificationEnum.Fixed),
            new ItemStruct(131072, ItemType.ITEM_TYPE_E, 
2,
"Hz", "Hz", 6, 1, 0f, 52000f, "Hz", ItemClassificationEnum.Fixed),
            new ItemStruct(196608, ItemType.ITEM_TYPE_E, 
3,
"CJC", "CJC", 6, 2, 90.19, 121.32, "CJC", ItemClassificationEnum.Fixed),
            new ItemStruct(262144, ItemType.ITEM_TYPE_E, 
4,
"mA", "mA", 6, 4, -31f, 31f, "mA", ItemClassificationEnum.Fixed),
            new ItemStruct(327680, ItemType.ITEM_TYPE_E, 
5,
"75mV", "75mV", 6, 4, -77f, 77f, "mV", ItemClassificationEnum.Fixed),
            new ItemStruct(393216, ItemType.ITEM_TYPE_E, 
6,
"30V", "30V", 6, 4, -31f, 31f, "V", ItemClassificationEnum.Fixed),
            new ItemStruct(458752, ItemType.ITEM_TYPE_E, 
7,
"2WR(400)", "2WR(400)", 6, 3, -5f, 420f, "R", ItemClassificationEnum.Fixed),
            new ItemStruct(524288, ItemType.ITEM_TYPE_E, 
8,
"3WR(400)", "3WR(400)", 6, 3, -5f, 420f, "R", ItemClassificationEnum.Fixed),
            new ItemStruct(589824, ItemType.ITEM_TYPE_E,             
9,
"4WR(400)", "4WR(400)", 6, 3, -5f, 420f, "R", ItemClassificationEnum.Fixed),
            new ItemStruct(655360, ItemType.ITEM_TYPE_E, 
10,
"2WR(4k)", "2WR(4k)", 6, 2, -50f, 4200f, "R", ItemClassificationEnum.Fixed),
            new ItemStruct(720896, ItemType.ITEM_TYPE_E, 
11,
"3WR(4k)", "3WR(4k)", 6, 2, -50f, 4200f, "R", ItemClassificationEnum.Fixed),
            new ItemStruct(786432, ItemType.ITEM_TYPE_E, 
12,
"4WR(4k)", "4WR(4k)", 6, 2, -50f, 4200f, "R", ItemClassificationEnum.Fixed),
        };

        /// <summary>
        /// Three loop-current spans in the same order as CONST_811_SIGNAL_IP_CONVERTER, so index i
        /// there matches row i here. All rows share the first argument, and the bound pairs 4–20,
        /// 4–12 and 12–20 split the full span at 12 mA into two halves.
        /// </summary>
        public static readonly ItemStruct[] PRESSURE_INPUT_ITEM =
        {
            new ItemStruct(262144,
                ItemType.ITEM_TYPE_E, 4 , "mA & 24V",
                "(4-20)mA", 6, 4, 4f, 20f, "mA", ItemClassificationEnum.Fixed),
            new ItemStruct(262144,
                ItemType.ITEM_TYPE_E, 5 , "mA & 24V",
                "(4-12)mA", 6, 4, 4f, 12f, "mA", ItemClassificationEnum.Fixed),
            new ItemStruct(262144,
                ItemType.ITEM_TYPE_E, 5 , "mA & 24V",
                "(12-20)mA", 6, 4, 12f, 20f, "mA", ItemClassificationEnum.Fixed),
        };

        /// <summary>
        /// Same code scheme as All_MEASURE_ITEM: the third argument is the position 0 to 7 and the
        /// first is position × 65536, with different meanings per code. Source bounds are narrower
        /// than the measure ones: 0 to 22 for both mA rows, 0 to 12 V, -10 to 75 mV, 0 to 400 and 0
        /// to 4000 for resistance.
        /// </summary>
        public static readonly ItemStruct[] All_SOURCE_ITEM =
        {
            new ItemStruct(0, ItemType.ITEM_TYPE_E, 
0,
"Pulse", "Pulse", 6, 0, 0f, 999999f, "Pulse", ItemClassificationEnum.Fixed),
            new ItemStruct(65536, ItemType.ITEM_TYPE_E, 
1,
"Hz", "Hz", 6, 1, 0f, 50000f, "Hz", ItemClassificationEnum.Fixed),
            new ItemStruct(131072, ItemType.ITEM_TYPE_E, 
2,
"12V", "12V", 6, 4, 0f, 12f, "V", ItemClassificationEnum.Fixed),
            new ItemStruct(196608, ItemType.ITEM_TYPE_E, 
3,
"75mV", "75mV", 5, 3, -10f, 75f, "mV", ItemClassificationEnum.Fixed),
            new ItemStruct(262144, ItemType.ITEM_TYPE_E, 
4,
"24V-mA", "24V-mA", 5, 3, 0f, 22f, "mA", ItemClassificationEnum.Fixed),
            new ItemStruct(327680, ItemType.ITEM_TYPE_E, 
5,
"mA", "mA", 5, 3, 0f, 22f, "mA", ItemClassificationEnum.Fixed),
            new ItemStruct(393216, ItemType.ITEM_TYPE_E, 
6,
"R(400)", "R(400)", 5, 2, 0f, 400f, "R", ItemClassificationEnum.Fixed),
            new ItemStruct(458752, ItemType.ITEM_TYPE_E, 
7,
"R(4k)", "R(4k)", 5, 1, 0f, 4000f, "R", ItemClassificationEnum.Fixed),

        };

        /// <summary>
        /// Each first argument is 16777216 plus position × 65536, so position 3 gives 16777216 +
        /// 196608 = 16973824, and the third argument is the position 0 to 10. The platinum rows
        /// allow -200 to 850, the nickel rows -80 or -100 to 260, and the copper rows -50 to 150
        /// except Cu10 at -200 to 260. Every row has an empty unit string.
        /// </summary>
        public static readonly ItemStruct[] RTD_SENSOR_TYPE =
        {
            new ItemStruct(16777216
                , ItemType.ITEM_TYPE_RTD, 0,
                "Pt100(385)", "Pt100(385)", 2, 2, -200, 850, "", ItemClassificationEnum.Fixed),
            new ItemStruct(16842752,
                ItemType.ITEM_TYPE_RTD, 1,
                "Pt100(391)", "Pt100(391)", 2, 2, -200, 850, "", ItemClassificationEnum.Fixed),
            new ItemStruct(16908288,
                ItemType.ITEM_TYPE_RTD, 2,
                "Pt100(392)", "Pt100(392)", 2, 2, -200, 850, "", ItemClassificationEnum.Fixed),
            new ItemStruct(16973824,
                ItemType.ITEM_TYPE_RTD, 3,
                "Pt1000(385)", "Pt1000(385)", 2, 2, -200, 850, "", ItemClassificationEnum.Fixed),
            new ItemStruct(17039360,
                ItemType.ITEM_TYPE_RTD, 4,
                "Pt500(385)", "Pt500(385)", 2, 2, -200, 850, "", ItemClassificationEnum.Fixed),
            new ItemStruct(17104896,
                ItemType.ITEM_TYPE_RTD, 5,
                "Pt10(385)", "Pt10(385)", 2, 2, -200, 850, "", ItemClassificationEnum.Fixed),
            new ItemStruct(17170432,
                ItemType.ITEM_TYPE_RTD, 6,
                "Cu100(428)", "Cu100(428)", 2, 2, -50, 150, "", ItemClassificationEnum.Fixed),
            new ItemStruct(17235968,
                ItemType.ITEM_TYPE_RTD, 7,
                "Cu50(428)", "Cu50(428)", 2, 2, -50, 150, "", ItemClassificationEnum.Fixed),
            new ItemStruct(17301504,
                ItemType.ITEM_TYPE_RTD, 8,
                "Cu10(427)", "Cu10(427)", 2, 2, -200, 260, "", ItemClassificationEnum.Fixed),
            new ItemStruct(17367040,
                ItemType.ITEM_TYPE_RTD, 9,
                "Ni120(672)", "Ni120(672)", 2, 2, -80, 260, "", ItemClassificationEnum.Fixed),
            new ItemStruct(17432576,
                ItemType.ITEM_TYPE_RTD, 10,
                "Ni100(618)", "Ni100(618)", 2, 2, -100, 260, "", ItemClassificationEnum.Fixed),
        };

        /// <summary>
        /// Holds the same rows as TC_OUTPUT_TRANSMITTER_ITEM but is a separate array, so editing an
        /// element of one leaves the other untouched. The first three rows repeat the codes and
        /// bounds of the mA, 75mV and 30V rows of All_MEASURE_ITEM under the labels mA, Millivolts
        /// and Volts.
        /// </summary>
        public static readonly ItemStruct[] RTD_OUTPUT_TRANSMITTER_ITEM =
        {
            new ItemStruct(262144, ItemType.ITEM_TYPE_E, 
4,
"mA", "mA", 6, 4, -31f, 31f, "mA", ItemClassificationEnum.Fixed),
            new ItemStruct(327680, ItemType.ITEM_TYPE_E,
5,
"Millivolts", "Millivolts", 6, 4, -77f, 77f, "mV", ItemClassificationEnum.Fixed),
            new ItemStruct(393216, ItemType.ITEM_TYPE_E, 
6,
"Volts", "Volts", 6, 4, -31f, 31f, "V", ItemClassificationEnum.Fixed),
            new ItemStruct(73596928, ItemType.ITEM_TYPE_HART, 
99,
"HART", "HART", 6, 4, 4f, 20f, "mA", ItemClassificationEnum.Fixed),
        };

        /// <summary>
        /// A separate copy of the transmitter output rows for thermocouple instruments; when a
        /// signal is added to one table, the other must be edited as well to stay the same.
        /// </summary>
        public static readonly ItemStruct[] TC_OUTPUT_TRANSMITTER_ITEM =
        {
            new ItemStruct(262144, ItemType.ITEM_TYPE_E, 
4,
"mA", "mA", 6, 4, -31f, 31f, "mA", ItemClassificationEnum.Fixed),
            new ItemStruct(327680, ItemType.ITEM_TYPE_E, 
5,
"Millivolts", "Millivolts", 6, 4, -77f, 77f, "mV", ItemClassificationEnum.Fixed),
            new ItemStruct(393216, ItemType.ITEM_TYPE_E, 
6,
"Volts", "Volts", 6, 4, -31f, 31f, "V", ItemClassificationEnum.Fixed),
            new ItemStruct(73596928, ItemType.ITEM_TYPE_HART, 
99,
"HART", "HART", 6, 4, 4f, 20f, "mA", ItemClassificationEnum.Fixed),
        };

        /// <summary>
        /// Cold-junction bounds per unit: one -10 to 50 span also expressed as 263.15 to 323.15 and
        /// 14 to 122. The third argument 0, 1, 2 matches each row's position, and all rows use
        /// ItemType.None with a zero first argument. The MESSAGE_I_COOLING_TEMPER_RANGE_* texts
        /// repeat these limits by hand.
        /// </summary>
        public static readonly ItemStruct[] TC_TEMPERATOR_UNIT =
        {
            new ItemStruct(0, ItemType.None, 0, "C", 
"C", 2, 2, -10, 50, "C", ItemClassificationEnum.Fixed),
            new ItemStruct(0, ItemType.None, 1, "K", 
"K", 2, 2, 263.15, 323.15, "K", ItemClassificationEnum.Fixed),
            new ItemStruct(0, ItemType.None, 2, "F", 
"F", 2, 2, 14f, 122f, "F", ItemClassificationEnum.Fixed),
        };

        /// <summary>
        /// Each first argument is 33554432 plus position × 65536 (position 12 gives 33554432 +
        /// 786432 = 34340864), and the third argument is the position 0 to 12. The type letter
        /// appears in the label after "TC-", in the display string and in the unit string. The
        /// first eight rows follow REOU_TYPE's order.
        /// </summary>
        public static readonly ItemStruct[] TC_SENSOR_TYPE =
        {
            new ItemStruct(33554432, 
ItemType.ITEM_TYPE_TC, 0,
"TC-S", "S", 2, 2, -50, 1768.1, "S", ItemClassificationEnum.Fixed),
            new ItemStruct(33619968, 
ItemType.ITEM_TYPE_TC, 1,
"TC-R", "R", 2, 2, -50, 1768.1, "R", ItemClassificationEnum.Fixed),
            new ItemStruct(33685504, 
ItemType.ITEM_TYPE_TC, 2,
"TC-B", "B", 2, 2, 0, 1820, "B", ItemClassificationEnum.Fixed),
            new ItemStruct(33751040, 
ItemType.ITEM_TYPE_TC, 3,
"TC-K", "K", 2, 2, -270, 1372, "K", ItemClassificationEnum.Fixed),
            new ItemStruct(33816576, 
ItemType.ITEM_TYPE_TC, 4,
"TC-N", "N", 2, 2, -270, 1300, "N", ItemClassificationEnum.Fixed),
            new ItemStruct(33882112, 
ItemType.ITEM_TYPE_TC, 5,
"TC-E", "E", 2, 2, -270, 1000, "E", ItemClassificationEnum.Fixed),
            new ItemStruct(33947648, 
ItemType.ITEM_TYPE_TC, 6,
"TC-J", "J", 2, 2, -210, 1200, "J", ItemClassificationEnum.Fixed),
            new ItemStruct(34013184, 
ItemType.ITEM_TYPE_TC, 7,
"TC-T", "T", 2, 2, -270, 400, "T", ItemClassificationEnum.Fixed),
            new ItemStruct(34078720, 
ItemType.ITEM_TYPE_TC, 8,
"TC-C", "C", 2, 2, 0, 2315, "C", ItemClassificationEnum.Fixed),
            new ItemStruct(34144256, 
ItemType.ITEM_TYPE_TC, 9,
"TC-D", "D", 2, 2, 0, 2320, "D", ItemClassificationEnum.Fixed),
            new ItemStruct(34209792, 
ItemType.ITEM_TYPE_TC, 10,
"TC-G", "G", 2, 2, 0, 2315, "G", ItemClassificationEnum.Fixed),
            new ItemStruct(34275328, 
ItemType.ITEM_TYPE_TC, 11,
"TC-L", "L", 2, 2, -200, 900, "L", ItemClassificationEnum.Fixed),
            new ItemStruct(34340864, 
ItemType.ITEM_TYPE_TC, 12,
"TC-U", "U", 2, 2, -200, 600, "U", ItemClassificationEnum.Fixed),
        };

        /// <summary>
        /// mA, V and HART outputs; the mA and V rows reuse the -31 to 31 bounds of the transmitter
        /// output tables.
        /// </summary>
        public static readonly ItemStruct[] FLOW_DELTA_PRESSURE_FLOWMETERS_OUTPUT_ITEM =
        {
            new ItemStruct(262144, ItemType.ITEM_TYPE_E, 5,
                "mA", "mA", 6, 4, -31f, 31f, "mA", ItemClassificationEnum.Fixed),
            new ItemStruct(393216, ItemType.ITEM_TYPE_E, 6,
                "Volts", "Volts", 6, 4, -31f, 31f, "V", ItemClassificationEnum.Fixed),
            new ItemStruct(73596928, ItemType.ITEM_TYPE_HART, 
99,
"HART", "HART", 6, 4, 4f, 20f, "mA", ItemClassificationEnum.Fixed),
        };        

        /// <summary>
        /// Every row shares the first argument, ITEM_TYPE_VALUE, third argument 0 and bounds 0 to
        /// 999999; only the flow unit string differs, so the unit is what identifies a row.
        /// </summary>
        public static readonly ItemStruct[] FLOW_INSTANTANEOUS_FLOWMETERS_OUTPUT_ITEM =
        {   
            new ItemStruct(83886080, ItemType.ITEM_TYPE_VALUE, 0, "L/min", "L/min", 6, 4, 0.0f, 999999.0f, "L/min", ItemClassificationEnum.Fixed),
            new ItemStruct(83886080, ItemType.ITEM_TYPE_VALUE, 0, "m3/h", "m3/h", 6, 4, 0.0f, 999999.0f, "m3/h", ItemClassificationEnum.Fixed),
            new ItemStruct(83886080, ItemType.ITEM_TYPE_VALUE, 0, "ft3/min", "ft3/min", 6, 4, 0.0f, 999999.0f, "ft3/min", ItemClassificationEnum.Fixed),
            new ItemStruct(83886080, ItemType.ITEM_TYPE_VALUE, 0, "USgal/s", "USgal/s", 6, 4, 0.0f, 999999.0f, "USgal/s", ItemClassificationEnum.Fixed),
            new ItemStruct(83886080, ItemType.ITEM_TYPE_VALUE, 0, "UKgal/s", "UKgal/s", 6, 4, 0.0f, 999999.0f, "UKgal/s", ItemClassificationEnum.Fixed),
            new ItemStruct(83886080, ItemType.ITEM_TYPE_VALUE, 0, "USbbl/s", "USbbl/s", 6, 4, 0.0f, 999999.0f, "USbbl/s", ItemClassificationEnum.Fixed),
            new ItemStruct(83886080, ItemType.ITEM_TYPE_VALUE, 0, "kg/h", "kg/h", 6, 4, 0.0f, 999999.0f, "kg/h", ItemClassificationEnum.Fixed),
            new ItemStruct(83886080, ItemType.ITEM_TYPE_VALUE, 0, "t/h", "t/h", 6, 4, 0.0f, 999999.0f, "t/h", ItemClassificationEnum.Fixed),
            new ItemStruct(83886080, ItemType.ITEM_TYPE_VALUE, 0, "lb/h", "lb/h", 6, 4, 0.0f, 999999.0f, "lb/h", ItemClassificationEnum.Fixed),
        };


        /// <summary>
        /// Frequency is capped at 50000, both mA rows at 22 and volts at 12, the same caps as the
        /// matching All_SOURCE_ITEM rows. The rows are not in code order (65536, 327680, 262144,
        /// 131072), so a row's position here cannot be turned into its code by arithmetic.
        /// </summary>
        public static readonly ItemStruct[] FLOW_INSTANTANEOUS_FLOWMETERS_INPUT_ITEM =
        {
            new ItemStruct(65536, ItemType.ITEM_TYPE_E, 1,
            "Frequency", "Hz", 6, 4, 0.0f, 50000.0f, "Hz", ItemClassificationEnum.Fixed),

            new ItemStruct(327680, ItemType.ITEM_TYPE_E, 5,
"mA", "mA", 6, 4, 0.0f, 22.0f, "mA", ItemClassificationEnum.Fixed),

            new ItemStruct(262144, ItemType.ITEM_TYPE_E, 4,
"mA & 24V", "mA & 24V", 6, 4, 0.0f, 22.0f, "mA", ItemClassificationEnum.Fixed),

            new ItemStruct(131072, ItemType.ITEM_TYPE_E, 2,
"Volts", "Volts", 6, 4, 0.0f, 12.0f, "V", ItemClassificationEnum.Fixed),
        };

        /// <summary>
        /// Uses the same shared first argument and type as the instantaneous output rows, but the
        /// upper bound is 9999 instead of 999999, and the units are volumes and masses with no time
        /// base.
        /// </summary>
        public static readonly ItemStruct[] FLOW_VOLUME_TOTALIZERS_OUTPUT_ITEM =
        {   
            new ItemStruct(83886080, ItemType.ITEM_TYPE_VALUE, 0, "L", "L", 6, 4, 0.0f, 9999.0f, "L", ItemClassificationEnum.Fixed),
            new ItemStruct(83886080, ItemType.ITEM_TYPE_VALUE, 0, "m3", "m3", 6, 4, 0.0f, 9999.0f, "m3", ItemClassificationEnum.Fixed),
            new ItemStruct(83886080, ItemType.ITEM_TYPE_VALUE, 0, "ft3", "ft3", 6, 4, 0.0f, 9999.0f, "ft3", ItemClassificationEnum.Fixed),
            new ItemStruct(83886080, ItemType.ITEM_TYPE_VALUE, 0, "USgal", "USgal", 6, 4, 0.0f, 9999.0f, "USgal", ItemClassificationEnum.Fixed),
            new ItemStruct(83886080, ItemType.ITEM_TYPE_VALUE, 0, "UKgal", "UKgal", 6, 4, 0.0f, 9999.0f, "UKgal", ItemClassificationEnum.Fixed),
            new ItemStruct(83886080, ItemType.ITEM_TYPE_VALUE, 0, "USbbl", "USbbl", 6, 4, 0.0f, 9999.0f, "USbbl", ItemClassificationEnum.Fixed),
            new ItemStruct(83886080, ItemType.ITEM_TYPE_VALUE, 0, "kg", "kg", 6, 4, 0.0f, 9999.0f, "kg", ItemClassificationEnum.Fixed),
            new ItemStruct(83886080, ItemType.ITEM_TYPE_VALUE, 0, "t", "t", 6, 4, 0.0f, 9999.0f, "t", ItemClassificationEnum.Fixed),
            new ItemStruct(83886080, ItemType.ITEM_TYPE_VALUE, 0, "lb", "lb", 6, 4, 0.0f, 9999.0f, "lb", ItemClassificationEnum.Fixed),
        };

        /// <summary>
        /// Frequency, mA and volts outputs; the frequency row's 0 to 50000 bound equals the Hz
        /// limit of All_SOURCE_ITEM.
        /// </summary>
        public static readonly ItemStruct[] FLOW_TACHOMETERS_VORTEX_METERS_OUTPUT_ITEM =
        {
            new ItemStruct(131072, ItemType.ITEM_TYPE_E, 2,
            "Frequency", "Hz", 6, 1, 0.0f, 50000.0f, "Hz", ItemClassificationEnum.Fixed),

            new ItemStruct(262144, ItemType.ITEM_TYPE_E, 5,
"mA", "mA", 6, 4, 0.0f, 22.0f, "mA", ItemClassificationEnum.Fixed),

            new ItemStruct(393216, ItemType.ITEM_TYPE_E, 2,
"Volts", "Volts", 6, 4, 0.0f, 12.0f, "V", ItemClassificationEnum.Fixed),
        };

        /// <summary>
        /// The four rows repeat rows 2 to 5 of All_SOURCE_ITEM (codes 131072 to 327680, third
        /// arguments 2 to 5) with the same bounds, under the labels Volts, Millivolts, mA &amp; 24V
        /// and mA.
        /// </summary>
        public static readonly ItemStruct[] LOOP_INPUT_ITEM =
        {
            new ItemStruct(131072, ItemType.ITEM_TYPE_E, 2,
            "Volts", "Volts", 6, 4, 0.0f, 12.0f, "V", ItemClassificationEnum.Fixed),

            new ItemStruct(196608, ItemType.ITEM_TYPE_E, 3,
"Millivolts", "Millivolts", 5, 3, -10f, 75f, "mV", ItemClassificationEnum.Fixed),

            new ItemStruct(262144, ItemType.ITEM_TYPE_E, 4,
"mA & 24V", "mA & 24V", 5, 3, 0.0f, 22.0f, "mA", ItemClassificationEnum.Fixed),

            new ItemStruct(327680, ItemType.ITEM_TYPE_E, 5,
"mA", "mA", 5, 3, 0.0f, 22.0f, "mA", ItemClassificationEnum.Fixed)
        };

        /// <summary>
        /// The mA, Millivolts and Volts rows of the transmitter output tables, without the HART
        /// row.
        /// </summary>
        public static readonly ItemStruct[] LOOP_OUTPUT_ITEM =
        {
            new ItemStruct(262144, ItemType.ITEM_TYPE_E, 4,
                "mA", "mA", 6, 4, -31f, 31f, "mA", ItemClassificationEnum.Fixed),

            new ItemStruct(327680, ItemType.ITEM_TYPE_E, 5, 
"Millivolts", "Millivolts", 6, 4, -77f, 77f, "mV", ItemClassificationEnum.Fixed),

            new ItemStruct(393216, ItemType.ITEM_TYPE_E, 6, 
"Volts", "Volts", 6, 4, -31f, 31f, "V", ItemClassificationEnum.Fixed)
        };

        /// <summary>
        /// Two fixed English entries with codes 0 and 1. The array is readonly and Constants() does
        /// not rebuild it, so its texts stay English whatever the language.
        /// </summary>
        public static readonly GeneralItemStruct[] INSTRUMENT_CLASSIFICATION_ITEM =
        {
            new GeneralItemStruct(0, "Critical", "Critical"),//关键
            new GeneralItemStruct(1, "Non-Critical", "Non-Critical")//非关键
        };

        /// <summary>
        /// Not readonly because Constants() replaces it. The initializer fetches each text once,
        /// when Constant's static fields first initialize, and each entry passes the same message
        /// as both strings. Code that kept a reference to this array keeps the old texts after
        /// Constants() assigns a new one.
        /// </summary>
        public static GeneralItemStruct[] INSTRUMENT_STATUS_ITEM =
      {
          new GeneralItemStruct(0, CommonMessageManager.GetMessage("INSTRUMENT_STATUS_ITEM_IN_SERVICE"), 
              CommonMessageManager.GetMessage("INSTRUMENT_STATUS_ITEM_IN_SERVICE")),
          new GeneralItemStruct(1, CommonMessageManager.GetMessage("INSTRUMENT_STATUS_ITEM_INACTIVE"), 
              CommonMessageManager.GetMessage("INSTRUMENT_STATUS_ITEM_INACTIVE")),
          new GeneralItemStruct(2, CommonMessageManager.GetMessage("INSTRUMENT_STATUS_ITEM_OUT_OF_SERVICE"), 
              CommonMessageManager.GetMessage("INSTRUMENT_STATUS_ITEM_OUT_OF_SERVICE"))
      };

        /// <summary>
        /// Codes 0 (daily) through 5 (annual). Constants() rebuilds the array with the same codes
        /// in the same order, so the code stays the same across languages while the text does not.
        /// </summary>
        public static GeneralItemStruct[] INSTRUMENT_CALIBRATION_FREQUENCY_ITEM =
        {
            new GeneralItemStruct(0, CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_DAILY"),
                CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_DAILY")),
            new GeneralItemStruct(1, CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_WEEKLY"),
                CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_WEEKLY")),
            new GeneralItemStruct(2, CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_MONTHLY"),
                CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_MONTHLY")),
            new GeneralItemStruct(3, CommonMessageManager.GetMessage(
                "INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_QUARTERLY"), CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_QUARTERLY")),
            new GeneralItemStruct(4, CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_SEMI_ANNUAL"),
                CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_SEMI_ANNUAL")),
            new GeneralItemStruct(5, CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_ANNUAL"),
CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_ANNUAL"))
        };

        /// <summary>
        /// Codes 0 to 6, with the custom and overdue entries after the fixed periods; Constants()
        /// rebuilds it with the same codes and order.
        /// </summary>
        public static GeneralItemStruct[] SCHEDULE_CALIBRATION_FREQUENCY_ITEM =
        {
            new GeneralItemStruct(0, CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_WEEK"),
                CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_WEEK")), 
            new GeneralItemStruct(1, CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_MONTH"),
                CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_MONTH")),
            new GeneralItemStruct(2, CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_QUARTER"),
                CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_QUARTER")),
            new GeneralItemStruct(3, CommonMessageManager.GetMessage(
                "SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_HALF_YEAR"), CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_HALF_YEAR")),
            new GeneralItemStruct(4, CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_YEAR"),
                CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_YEAR")),
            new GeneralItemStruct(5, CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_CUSTOM"),
CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_CUSTOM")),
            new GeneralItemStruct(6, CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_OVERDUE"),
CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_OVERDUE"))
        };

        /// <summary>
        /// Language names as shown to the user, with Chinese at index 0 and English at index 1.
        /// </summary>
        public static readonly string[] LANGUAGE_SETTING = new string[] { "中文", "English" };
        /// <summary>
        /// 24 V supply state texts, with on at index 0 and off at index 1.
        /// </summary>
        public static readonly string[] POWER_STATE_24V = new string[] { "打开", "关闭" };
        /// <summary>
        /// Standard .NET custom date formats where MM is the month and dd the day of month, giving
        /// year-first, month-first and day-first layouts.
        /// </summary>
        public static readonly string[] DATETIME_FORMAT = new string[] { "yyyy-MM-dd", "MM-dd-yyyy", "dd-MM-yyyy" };


        /// <summary>
        /// Relative certificate template paths. CustomCertTemplate and DefaultCertTemplate
        /// overwrite the four base paths (indicator, transmitter, switch, totalizer) but leave the
        /// AS_FOUND and AS_LEFT variants at these ..\Template values.
        /// </summary>
        public static string FILENAME_TEMPLATE_TASK_INDICATOR_EN =
            @"..\Template\TaskIndicatorTemplateEN.xls";
        public static string FILENAME_TEMPLATE_TASK_INDICATOR_AS_FOUND_EN =
            @"..\Template\TaskIndicatorTemplateAsFoundEN.xls";
        public static string FILENAME_TEMPLATE_TASK_INDICATOR_AS_LEFT_EN =
            @"..\Template\TaskIndicatorTemplateAsLeftEN.xls";
        public static string FILENAME_TEMPLATE_TASK_TRANSMITTER_EN =
            @"..\Template\TaskTransmitterTemplateEN.xls";
        public static string FILENAME_TEMPLATE_TASK_TRANSMITTER_AS_FOUND_EN =
            @"..\Template\TaskTransmitterTemplateAsFoundEN.xls";
        public static string FILENAME_TEMPLATE_TASK_TRANSMITTER_AS_LEFT_EN =
            @"..\Template\TaskTransmitterTemplateAsLeftEN.xls";
        public static string FILENAME_TEMPLATE_TASK_SWITCH_EN =
            @"..\Template\TaskSwitchTemplateEN.xls";
        public static string FILENAME_TEMPLATE_TASK_SWITCH_AS_FOUND_EN =
            @"..\Template\TaskSwitchTemplateAsFoundEN.xls";
        public static string FILENAME_TEMPLATE_TASK_SWITCH_AS_LEFT_EN =
            @"..\Template\TaskSwitchTemplateAsLeftEN.xls";
        public static string FILENAME_TEMPLATE_TASK_FLOW_VOLUME_TOTALIZERS_EN =
            @"..\Template\TaskFlowVolumeTotalizersTemplateEN.xls";
        public static string FILENAME_TEMPLATE_TASK_FLOW_VOLUME_TOTALIZERS_AS_FOUND_EN =
            @"..\Template\TaskFlowVolumeTotalizersTemplateAsFoundEN.xls";
        public static string FILENAME_TEMPLATE_TASK_FLOW_VOLUME_TOTALIZERS_AS_LEFT_EN =
            @"..\Template\TaskFlowVolumeTotalizersTemplateAsLeftEN.xls";

        /// <summary>
        /// Fetched once during static initialization; Constants() does not reassign it, so after a
        /// language switch it still holds that first text.
        /// </summary>
        public static string MESSAGE_I_TEMPLATE_NOT_EXIST = CommonMessageManager.GetMessage("MESSAGE_I_TEMPLATE_NOT_EXIST");

        /// <summary>
        /// A process-wide slot that starts as an empty string; any code can read or replace it, and
        /// nothing else in this class uses it.
        /// </summary>
        public static string GlobalDeviceSN = string.Empty;

        /// <summary>
        /// Each localized instrument-type name is fetched once at static initialization and fetched
        /// again by Constants(). These are fields, not properties, so a reader gets whatever text
        /// was fetched last, not the text for the culture in effect at the time of reading.
        /// </summary>
        public static string INSTRUMENT_TYPE_RTD_INDICATORS_RECORDERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_RTD_INDICATORS_RECORDERS");
        public static string INSTRUMENT_TYPE_RTD_TRANSMITTERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_RTD_TRANSMITTERS");
        public static string INSTRUMENT_TYPE_RTD_SWITCHES_THERMOSTATS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_RTD_SWITCHES_THERMOSTATS");
        public static string INSTRUMENT_TYPE_TC_INDICATORS_RECORDERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_TC_INDICATORS_RECORDERS");
        public static string INSTRUMENT_TYPE_TC_TRANSMITTERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_TC_TRANSMITTERS");
        public static string INSTRUMENT_TYPE_TC_SWITCHES_THERMOSTATS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_TC_SWITCHES_THERMOSTATS");
        public static string INSTRUMENT_TYPE_FLOW_DELTA_PRESSURE_FLOWMETERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_FLOW_DELTA_PRESSURE_FLOWMETERS");
        public static string INSTRUMENT_TYPE_FLOW_INSTANTANEOUS_FLOWMETERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_FLOW_INSTANTANEOUS_FLOWMETERS");
        public static string INSTRUMENT_TYPE_FLOW_TACHOMETERS_VORTEX_METERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_FLOW_TACHOMETERS_VORTEX_METERS");
        public static string INSTRUMENT_TYPE_FLOW_VOLUME_TOTALIZERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_FLOW_VOLUME_TOTALIZERS");
        public static string INSTRUMENT_TYPE_LOOP_INDICATORS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_LOOP_INDICATORS");
        public static string INSTRUMENT_TYPE_LOOP_SIGNAL_ISOLATOR_CONVERTERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_LOOP_SIGNAL_ISOLATOR_CONVERTERS");
        public static string INSTRUMENT_TYPE_LOOP_SENSORS_TRANSMITTERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_LOOP_SENSORS_TRANSMITTERS");
        public static string INSTRUMENT_TYPE_LOOP_LIMIT_SWITCHES_ALARMS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_LOOP_LIMIT_SWITCHES_ALARMS");
        public static string INSTRUMENT_TYPE_DIAL_PRESSURE_GAUGES = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_DIAL_PRESSURE_GAUGES");
        public static string INSTRUMENT_TYPE_DIGITAL_PRESSURE_GAUGES = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_DIGITAL_PRESSURE_GAUGES");
        public static string INSTRUMENT_TYPE_PRESSURE_TRANSMITTERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_PRESSURE_TRANSMITTERS");
        public static string INSTRUMENT_TYPE_PRESSURE_IP_CONVERTERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_PRESSURE_IP_CONVERTERS");
        public static string INSTRUMENT_TYPE_PRESSURE_SWITCHES = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_PRESSURE_SWITCHES");

        /// <summary>
        /// Form caption and mode texts, refreshed by Constants() together with the instrument-type
        /// names.
        /// </summary>
        public static string FORM_CAPTION_UUT = CommonMessageManager.GetMessage("FORM_CAPTION_UUT");
        public static string FORM_APP_MODE_NEW = CommonMessageManager.GetMessage("FORM_APP_MODE_NEW");
        public static string FORM_APP_MODE_EDIT = CommonMessageManager.GetMessage("FORM_APP_MODE_EDIT");

        /// <summary>
        /// Forty-eight tolerance steps in strictly rising order, repeating 1, 1.5, 1.6, 2, 2.5, 4,
        /// 5, 6 in each decade from 0.001 to 600, so Array.BinarySearch can be used on it. The
        /// values are float: 0.1f widened to double is about 0.10000000149, so comparing an entry
        /// with the double 0.1 using == gives false.
        /// </summary>
        public static float[] TOLERANCE_COLLECTION = new float[]
        {
            0.001f, 0.0015f, 0.0016f, 0.002f, 0.0025f, 0.004f, 0.005f, 0.006f, 0.01f, 0.015f, 0.016f, 0.02f, 0.025f,
            0.04f, 0.05f, 0.06f, 0.1f, 0.15f, 0.16f, 0.2f, 0.25f, 0.4f, 0.5f, 0.6f, 1.0f, 1.5f, 1.6f, 2.0f, 2.5f, 4.0f,
            5.0f, 6.0f, 10.0f, 15.0f, 16.0f, 20.0f, 25.0f, 40.0f, 50.0f, 60.0f, 100.0f, 150f, 160.0f, 200.0f, 250.0f,
            400.0f, 500.0f, 600.0f
        };

        /// <summary>
        /// Index order is open/closed, open, closed; Constants() rebuilds the array in the same
        /// order, so a stored index keeps its meaning.
        /// </summary>
        public static string[] SWITCH_TRIP_FUNCTION_ITEM =
                { CommonMessageManager.GetMessage("SWITCH_TRIP_FUNCTION_ITEM_OPEN_CLOSED"), 
                CommonMessageManager.GetMessage("SWITCH_TRIP_FUNCTION_ITEM_OPEN"), 
                CommonMessageManager.GetMessage("SWITCH_TRIP_FUNCTION_ITEM_CLOSED") };

        /// <summary>
        /// High at index 0 and low at index 1, kept in that order by Constants().
        /// </summary>
        public static string[] SWITCH_TRIP_TYPE_ITEM =
                { CommonMessageManager.GetMessage("SWITCH_TRIP_TYPE_ITEM_HIGH"),
                CommonMessageManager.GetMessage("SWITCH_TRIP_TYPE_ITEM_LOW") };

        /// <summary>
        /// Three module kinds fetched by the _G, _A and _D keys, and rebuilt by Constants() in the
        /// same order.
        /// </summary>
        public static string[] PRESSURE_MODULE_TYPE_CONST_811 =
                {CommonMessageManager.GetMessage("PRESSURE_MODULE_TYPE_CONST_811_G"),
                CommonMessageManager.GetMessage("PRESSURE_MODULE_TYPE_CONST_811_A"),
                CommonMessageManager.GetMessage("PRESSURE_MODULE_TYPE_CONST_811_D")};

        /// <summary>
        /// The same labels, in the same order, as PRESSURE_INPUT_ITEM, so index i here selects row
        /// i there.
        /// </summary>
        public static readonly string[] CONST_811_SIGNAL_IP_CONVERTER =
            {"(4-20)mA", "(4-12)mA", "(12-20)mA"
            };
        /// <summary>
        /// "Custom" is the last entry in each of the three accuracy lists: index 11 here, 7 and 6
        /// in the next two. A new value inserted before it moves its index.
        /// </summary>
        public static readonly string[] CONST_811_ACCURACY_DIGITAL_PRESSURE_GAUGE =
            {"±0.01%", "±0.025%", "±0.05%", "±0.1%", "±0.16%", "±0.25%", "±0.4%", "±1.0%", "±1.6%", "±2.5%", "±4.0%", "Custom"
            };
        public static readonly string[] CONST_811_ACCURACY_IP_CONVERTER =
            {"±0.05%", "±0.1%", "±0.15%", "±0.25%", "±0.5%", "±1.0%", "±1.6%", "Custom"};

        public static readonly string[] CONST_811_ACCURACY_PRESSURE_SWITCH =
            {"±0.5%", "±1%", "±1.5%", "±1.6%", "±2.5%", "±4%", "Custom"};

        /// <summary>
        /// The same labels, in the same order, as PRESSURE_TRANSMITTER_MEASURE_ITEM, including HART
        /// last, so index i here selects row i there.
        /// </summary>
        public static readonly string[] CONST_811_SIGNAL_TRANSMETTER =
            {
                "(4-20)mA", "(0-10)mA", "(0-20)mA", "(1-5)V", "(0-5)V", "HART"
            };

        /// <summary>
        /// Value and scale choices fetched at static initialization; Constants() rebuilds this
        /// array and the tapping array below in the same order.
        /// </summary>
        public static string[] CONST_811_DATA_FORMAT =
            {CommonMessageManager.GetMessage("CONST_811_DATA_FORMAT_VALUE"), 
            CommonMessageManager.GetMessage("CONST_811_DATA_FORMAT_SCALE")};

        public static string[] CONST_811_TAPPING =
                { CommonMessageManager.GetMessage("CONST_811_TAPPING_DISABLE"), 
                CommonMessageManager.GetMessage("CONST_811_TAPPING_ENABLE")
                }; 

        /// <summary>
        /// Two fixed model strings, not localized and not rebuilt by Constants().
        /// </summary>
        public static readonly string[] EQUIPMENT_MODEL =
            {"IXVOTRA", "ADT671"};

        /// <summary>
        /// Fixed English lists: gauge kinds here and the three I/P converter measure points next,
        /// neither rebuilt by Constants().
        /// </summary>
        public static readonly string[] PRESSURE_GAUGE_CLASSIFICATION =
            {"Pointer", "Digital"};

        public static readonly string[] MEASURE_ITEM_IP_CONVERTER =
                {"Hi.Range", "Lo.Range", "P.Module"}; 

        /// <summary>
        /// Six gauge, transmitter, switch and I/P converter certificate templates. They start as
        /// ..\Template paths, and CustomCertTemplate or DefaultCertTemplate replaces all six.
        /// </summary>
        public static string FILENAME_TEMPLATE_ADT761_DIAL_PRESSURE_GAUGE_TASK_EN =
            @"..\Template\ADT761DialPressureGaugeTaskTemplateEN.xls";
        public static string FILENAME_TEMPLATE_ADT761_DIAL_PRESSURE_GAUGE_TAPPED_TASK_EN =
            @"..\Template\ADT761DialPressureGaugeTappedTaskTemplateEN.xls";
        public static string FILENAME_TEMPLATE_ADT761_DIGITAL_PRESSURE_GAUGE_TASK_EN =
            @"..\Template\ADT761DigitalPressureGaugeTaskTemplateEN.xls";
        public static string FILENAME_TEMPLATE_ADT761_PRESSURE_TRANSMITTER_TASK_EN =
            @"..\Template\ADT761PressureTransmitterTaskTemplateEN.xls";
        public static string FILENAME_TEMPLATE_ADT761_PRESSURE_SWITCH_TASK_EN =
            @"..\Template\ADT761PressureSwitchTaskTemplateEN.xls";
        public static string FILENAME_TEMPLATE_ADT761_IP_CONVERTER_TASK_EN =
            @"..\Template\ADT761IPConverterTaskTemplateEN.xls";

        /// <summary>
        /// Demo limits are plain static ints rather than const, so they can be changed at run time
        /// and callers read the current value: 5 instruments, 2 references, 5 tasks and 5
        /// calibration records.
        /// </summary>
        public static int MAXIMUM_DEMO_INSTRUMENTS_COUNT = 5;
        public static int MAXIMUM_DEMO_REFERENCES_COUNT = 2;
        public static int MAXIMUM_DEMO_TASKS_COUNT = 5;
        public static int MAXIMUM_DEMO_CALIBRATION_DATA_COUNT = 5;

        /// <summary>
        /// 设定语言
        /// </summary>
        public static string SetLanguage()
        {
            // Runs as the initializer of SOFTWARE_LANGUAGE during Constant's type initialization,
            // after every GetMessage field declared above it, because static initializers run in
            // textual order.
            try
            {
                // Reads key Culture from section Langs of the profile INI. ProfileFilePath is read
                // at the moment Constant first initializes, so a path set after that does not
                // affect this value.
                string value = CommonMethod.ReadINIValue(GlobalParameters.ProfileFilePath, "Langs", "Culture");
                // Null or empty falls back to en-US; any other text, even a single space or an
                // unknown culture name, is returned as it is.
                if (value != string.Empty && value != null)
                    return value;
                else
                    return "en-US";
            }
            catch
            {
                // Any exception from the read, including one from reading ProfileFilePath, is
                // swallowed and gives en-US, so a failure here cannot abort Constant's type
                // initialization.
                return "en-US"; //默认值
            }
        }

        /// <summary>
        /// 软件使用语言
        /// </summary>
        public static string SOFTWARE_LANGUAGE = SetLanguage();
        /// <summary>
        /// 证书日历模板路径(英文)
        /// </summary>
        public static string FILENAME_TEMPLATE_INSTRUMENTS_CALIBRATION_SCHEDULE_EN = SOFTWARE_LANGUAGE + @"\Templates\InstrumentsCalibrationSchedule.xls";


        /// <summary>
        /// Eight characters rejected in file names: both slashes, colon, asterisk, question mark,
        /// both angle brackets and pipe. It suits string.IndexOfAny, which returns -1 when none of
        /// them occur.
        /// </summary>
        public static readonly char[] INVALID_FILE_NAME_CHARS ={ '/', '\\', ':', '*', '?', '>', '<', '|' };

        /// <summary>
        /// Re-reads the localized texts after a language change. It sets SOFTWARE_LANGUAGE from the
        /// calling thread's UI culture, then assigns new arrays and strings to every GetMessage
        /// field except MESSAGE_I_TEMPLATE_NOT_EXIST. The template paths, including the schedule
        /// path built from the earlier SOFTWARE_LANGUAGE, are left to CustomCertTemplate or
        /// DefaultCertTemplate.
        /// </summary>
        public static void Constants()
        {
            // Overrides the INI value chosen by SetLanguage. CultureInfo.ToString returns the
            // culture name, such as "zh-CN" or "en-US", so Thread.CurrentUICulture must be set on
            // this thread before the call.
            SOFTWARE_LANGUAGE = System.Threading.Thread.CurrentThread.CurrentUICulture.ToString();

            // Assigns new arrays instead of editing the old ones, so a control or variable holding
            // the previous array keeps showing the old texts until it reads the field again.
            CONST_811_DATA_FORMAT = new string[] 
            {
          CommonMessageManager.GetMessage("CONST_811_DATA_FORMAT_VALUE"),
          CommonMessageManager.GetMessage("CONST_811_DATA_FORMAT_SCALE")
            };

            // Disable then enable, the same order as the initializer.
            CONST_811_TAPPING = new string[]
                { CommonMessageManager.GetMessage("CONST_811_TAPPING_DISABLE"),
                CommonMessageManager.GetMessage("CONST_811_TAPPING_ENABLE")};

            // Open/closed, open, closed, the same order as the initializer, so stored indexes
            // still match.
            SWITCH_TRIP_FUNCTION_ITEM = new string[] { 
                CommonMessageManager.GetMessage("SWITCH_TRIP_FUNCTION_ITEM_OPEN_CLOSED"), 
                CommonMessageManager.GetMessage("SWITCH_TRIP_FUNCTION_ITEM_OPEN"), 
                CommonMessageManager.GetMessage("SWITCH_TRIP_FUNCTION_ITEM_CLOSED")};

            // High then low, as in the initializer.
            SWITCH_TRIP_TYPE_ITEM = new string[] {         
                CommonMessageManager.GetMessage("SWITCH_TRIP_TYPE_ITEM_HIGH"), 
                CommonMessageManager.GetMessage("SWITCH_TRIP_TYPE_ITEM_LOW")};


            // Same three keys in the same order as the initializer.
            PRESSURE_MODULE_TYPE_CONST_811 = new string[] 
                {
         CommonMessageManager.GetMessage("PRESSURE_MODULE_TYPE_CONST_811_G"),
         CommonMessageManager.GetMessage("PRESSURE_MODULE_TYPE_CONST_811_A"),
         CommonMessageManager.GetMessage("PRESSURE_MODULE_TYPE_CONST_811_D")
                };

            // Same keys as the field initializers, so each INSTRUMENT_TYPE_* field ends up with
            // the text fetched at this call.
            INSTRUMENT_TYPE_RTD_INDICATORS_RECORDERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_RTD_INDICATORS_RECORDERS");
            INSTRUMENT_TYPE_RTD_TRANSMITTERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_RTD_TRANSMITTERS");
            INSTRUMENT_TYPE_RTD_SWITCHES_THERMOSTATS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_RTD_SWITCHES_THERMOSTATS");
            INSTRUMENT_TYPE_TC_INDICATORS_RECORDERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_TC_INDICATORS_RECORDERS");
            INSTRUMENT_TYPE_TC_TRANSMITTERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_TC_TRANSMITTERS");
            INSTRUMENT_TYPE_TC_SWITCHES_THERMOSTATS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_TC_SWITCHES_THERMOSTATS");
            INSTRUMENT_TYPE_FLOW_DELTA_PRESSURE_FLOWMETERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_FLOW_DELTA_PRESSURE_FLOWMETERS");
            INSTRUMENT_TYPE_FLOW_INSTANTANEOUS_FLOWMETERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_FLOW_INSTANTANEOUS_FLOWMETERS");
            INSTRUMENT_TYPE_FLOW_TACHOMETERS_VORTEX_METERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_FLOW_TACHOMETERS_VORTEX_METERS");
            INSTRUMENT_TYPE_FLOW_VOLUME_TOTALIZERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_FLOW_VOLUME_TOTALIZERS");
            INSTRUMENT_TYPE_LOOP_INDICATORS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_LOOP_INDICATORS");
            INSTRUMENT_TYPE_LOOP_SIGNAL_ISOLATOR_CONVERTERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_LOOP_SIGNAL_ISOLATOR_CONVERTERS");
            INSTRUMENT_TYPE_LOOP_SENSORS_TRANSMITTERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_LOOP_SENSORS_TRANSMITTERS");
            INSTRUMENT_TYPE_LOOP_LIMIT_SWITCHES_ALARMS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_LOOP_LIMIT_SWITCHES_ALARMS");
            INSTRUMENT_TYPE_DIAL_PRESSURE_GAUGES = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_DIAL_PRESSURE_GAUGES");
            INSTRUMENT_TYPE_DIGITAL_PRESSURE_GAUGES = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_DIGITAL_PRESSURE_GAUGES");
            INSTRUMENT_TYPE_PRESSURE_TRANSMITTERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_PRESSURE_TRANSMITTERS");
            INSTRUMENT_TYPE_PRESSURE_IP_CONVERTERS = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_PRESSURE_IP_CONVERTERS");
            INSTRUMENT_TYPE_PRESSURE_SWITCHES = CommonMessageManager.GetMessage("INSTRUMENT_TYPE_PRESSURE_SWITCHES"); 

            // Form caption and mode texts refreshed along with the rest.
            FORM_CAPTION_UUT = CommonMessageManager.GetMessage("FORM_CAPTION_UUT");
            FORM_APP_MODE_NEW = CommonMessageManager.GetMessage("FORM_APP_MODE_NEW");
            FORM_APP_MODE_EDIT = CommonMessageManager.GetMessage("FORM_APP_MODE_EDIT");

            // Rebuilt with codes 0 to 6 in the declaration's order; only the texts change.
            SCHEDULE_CALIBRATION_FREQUENCY_ITEM = new GeneralItemStruct[] {
            new GeneralItemStruct(0, 
                CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_WEEK"), 
                CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_WEEK")),
            new GeneralItemStruct(1,
                CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_MONTH"), 
                CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_MONTH")),
            new GeneralItemStruct(2, 
                CommonMessageManager.GetMessage(
                "SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_QUARTER"), 
                CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_QUARTER")),
            new GeneralItemStruct(3,
                CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_HALF_YEAR"),
                CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_HALF_YEAR")),
            new GeneralItemStruct(4,
                CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_YEAR"), 
                CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_NEXT_YEAR")),
            new GeneralItemStruct(5,
                CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_CUSTOM"),
                CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_CUSTOM")),
            new GeneralItemStruct(6, 
                CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_OVERDUE"),
                CommonMessageManager.GetMessage("SCHEDULE_CALIBRATION_FREQUENCY_ITEM_OVERDUE"))
                };

            // Status entries keep codes 0, 1 and 2; only their texts are fetched again.
            INSTRUMENT_STATUS_ITEM = new GeneralItemStruct[] {
          new GeneralItemStruct(0, 
              CommonMessageManager.GetMessage("INSTRUMENT_STATUS_ITEM_IN_SERVICE"), 
              CommonMessageManager.GetMessage("INSTRUMENT_STATUS_ITEM_IN_SERVICE")),
          new GeneralItemStruct(1, 
              CommonMessageManager.GetMessage("INSTRUMENT_STATUS_ITEM_INACTIVE"), 
              CommonMessageManager.GetMessage("INSTRUMENT_STATUS_ITEM_INACTIVE")),
          new GeneralItemStruct(2, 
              CommonMessageManager.GetMessage("INSTRUMENT_STATUS_ITEM_OUT_OF_SERVICE"), 
              CommonMessageManager.GetMessage("INSTRUMENT_STATUS_ITEM_OUT_OF_SERVICE"))
      };
            // Frequency entries keep codes 0 to 5; only their texts are fetched again.
            INSTRUMENT_CALIBRATION_FREQUENCY_ITEM = new GeneralItemStruct[] {
            new GeneralItemStruct(0, 
                CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_DAILY"),
                CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_DAILY")),
            new GeneralItemStruct(1, 
                CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_WEEKLY"),
                CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_WEEKLY")),
            new GeneralItemStruct(2, 
                CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_MONTHLY"),
                CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_MONTHLY")),
            new GeneralItemStruct(3, CommonMessageManager.GetMessage(
                "INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_QUARTERLY"), 
                CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_QUARTERLY")),
            new GeneralItemStruct(4, 
                CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_SEMI_ANNUAL"),
                CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_SEMI_ANNUAL")),
            new GeneralItemStruct(5, 
                CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_ANNUAL"),
                CommonMessageManager.GetMessage("INSTRUMENT_CALIBRATION_FREQUENCY_ITEM_ANNUAL"))
        };
        }

        /// <summary>
        /// Points eleven certificate template paths at a per-culture subfolder of
        /// CalFolder.TemplateFolder. The culture is read from the calling thread's CurrentUICulture
        /// at each call, so a thread with another culture gives other folders. DefaultCertTemplate
        /// writes the same fields, so whichever of the two runs later wins.
        /// </summary>
        public static void CustomCertTemplate()
        {
            // With UI culture en-US the result is <TemplateFolder>\en-US\ followed by the file
            // name; no check is made that the file exists.
            FILENAME_TEMPLATE_ADT761_DIAL_PRESSURE_GAUGE_TASK_EN =
          CalFolder.TemplateFolder + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\ADT761DialPressureGaugeTaskTemplate.xls";
            FILENAME_TEMPLATE_ADT761_DIAL_PRESSURE_GAUGE_TAPPED_TASK_EN =
                CalFolder.TemplateFolder + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\ADT761DialPressureGaugeTappedTaskTemplate.xls";
            FILENAME_TEMPLATE_ADT761_DIGITAL_PRESSURE_GAUGE_TASK_EN =
                CalFolder.TemplateFolder + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\ADT761DigitalPressureGaugeTaskTemplate.xls";
            FILENAME_TEMPLATE_ADT761_PRESSURE_TRANSMITTER_TASK_EN =
                CalFolder.TemplateFolder + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\ADT761PressureTransmitterTaskTemplate.xls";
            FILENAME_TEMPLATE_ADT761_PRESSURE_SWITCH_TASK_EN =
                CalFolder.TemplateFolder + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\ADT761PressureSwitchTaskTemplate.xls";
            FILENAME_TEMPLATE_ADT761_IP_CONVERTER_TASK_EN =
                CalFolder.TemplateFolder + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\ADT761IPConverterTaskTemplate.xls";
            // Replaces the initializer's value, SOFTWARE_LANGUAGE +
            // "\Templates\InstrumentsCalibrationSchedule.xls", such as
            // "en-US\Templates\InstrumentsCalibrationSchedule.xls" relative to the current
            // directory; the file name here ends in EN.
            FILENAME_TEMPLATE_INSTRUMENTS_CALIBRATION_SCHEDULE_EN =
                CalFolder.TemplateFolder + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\InstrumentsCalibrationScheduleEN.xls";
            // Only the base indicator, transmitter, switch and totalizer paths change; their
            // AS_FOUND and AS_LEFT fields keep the ..\Template paths.
            FILENAME_TEMPLATE_TASK_INDICATOR_EN =
                CalFolder.TemplateFolder + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\TaskIndicatorTemplate.xls";
            FILENAME_TEMPLATE_TASK_TRANSMITTER_EN =
                CalFolder.TemplateFolder + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\TaskTransmitterTemplate.xls";
            FILENAME_TEMPLATE_TASK_SWITCH_EN =
                CalFolder.TemplateFolder + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\TaskSwitchTemplate.xls";
            FILENAME_TEMPLATE_TASK_FLOW_VOLUME_TOTALIZERS_EN =
                CalFolder.TemplateFolder + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\TaskFlowVolumeTotalizersTemplate.xls";

        }

        /// <summary>
        /// Writes the same eleven fields as CustomCertTemplate, but rooted at the executable's
        /// folder with the culture folder before a Templates folder, for example
        /// &lt;StartupPath&gt;\en-US\Templates\TaskSwitchTemplate.xls.
        /// </summary>
        public static void DefaultCertTemplate()
        {
            // Application is System.Windows.Forms.Application through the alias in the usings,
            // which avoids a clash with System.Windows.Application. StartupPath is the
            // executable's folder, so unlike the ..\ constants this path does not depend on the
            // current directory.
            FILENAME_TEMPLATE_ADT761_DIAL_PRESSURE_GAUGE_TASK_EN =
                Application.StartupPath + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\Templates\\ADT761DialPressureGaugeTaskTemplate.xls";
            FILENAME_TEMPLATE_ADT761_DIAL_PRESSURE_GAUGE_TAPPED_TASK_EN =
                Application.StartupPath + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\Templates\\ADT761DialPressureGaugeTappedTaskTemplate.xls";
            FILENAME_TEMPLATE_ADT761_DIGITAL_PRESSURE_GAUGE_TASK_EN =
                Application.StartupPath + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\Templates\\ADT761DigitalPressureGaugeTaskTemplate.xls";
            FILENAME_TEMPLATE_ADT761_PRESSURE_TRANSMITTER_TASK_EN =
                Application.StartupPath + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\Templates\\ADT761PressureTransmitterTaskTemplate.xls";
            FILENAME_TEMPLATE_ADT761_PRESSURE_SWITCH_TASK_EN =
                Application.StartupPath + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\Templates\\ADT761PressureSwitchTaskTemplate.xls";
            FILENAME_TEMPLATE_ADT761_IP_CONVERTER_TASK_EN =
                Application.StartupPath + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\Templates\\ADT761IPConverterTaskTemplate.xls";
            // The schedule template moves here too; after either template method runs, this field
            // no longer depends on SOFTWARE_LANGUAGE.
            FILENAME_TEMPLATE_INSTRUMENTS_CALIBRATION_SCHEDULE_EN =
                Application.StartupPath + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\Templates\\InstrumentsCalibrationScheduleEN.xls";
            FILENAME_TEMPLATE_TASK_INDICATOR_EN =
                Application.StartupPath + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\Templates\\TaskIndicatorTemplate.xls";
            FILENAME_TEMPLATE_TASK_TRANSMITTER_EN =
                Application.StartupPath + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\Templates\\TaskTransmitterTemplate.xls";
            FILENAME_TEMPLATE_TASK_SWITCH_EN =
                Application.StartupPath + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\Templates\\TaskSwitchTemplate.xls";
            FILENAME_TEMPLATE_TASK_FLOW_VOLUME_TOTALIZERS_EN =
                Application.StartupPath + "\\" + System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() + "\\Templates\\TaskFlowVolumeTotalizersTemplate.xls";

        }




    }


}
