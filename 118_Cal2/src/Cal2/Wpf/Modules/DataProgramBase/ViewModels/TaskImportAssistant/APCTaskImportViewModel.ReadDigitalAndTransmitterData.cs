/*
 * Turns the raw task data of a scanned APC task into display strings and grouped calibration rows
 * on the ScanedTask object the caller passes in. ReadDigitalData and ReadTransmitterData read the
 * task status to decide whether the as-found results, the as-left results, or both are filled in.
 * Each filled set is then wrapped in a ListCollectionView grouped by cycle number.
 * ReadDigitalDataFoundLeft does the per-set work for digital data: it builds the error labels from
 * the full-scale percentage, copies environment values and the date, maps the process mode code,
 * and appends one row per calibration point for up to three cycles. Every method changes the
 * passed object in place and returns that same instance.
 */
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    using System;
    using System.Text;
    using System.Timers;
    using System.Windows.Data;
    using Cal2.DomainModel.Calibration;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Wpf.Business.Base;
    using UserPlugin;
    using System.Windows;
    using Cal2.Wpf.Helpers;
    using Cal2.DomainModel.Common;
    using Selbera.IO.USB;
    using Selbera.Comm.Common;
    using Selbera.Comm.Devices;
    using Cal2.DataAccess;
    
    /// <summary>
    /// APC类型外导任务导入辅助ViewModel，完成SDD文件和PTD文件读取，并向View提供这些数据.
    /// 完成任务导入操作，向数据库添加PTD，SDD和EXE文件及其他相关数据.
    /// 完成将读取的SDD和PTD文件转化为相应数据格式
    /// </summary>
    public partial class APCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region 设置读取数据
        /// <summary>
        /// 读取SDD文件到ScanedTask类及其属性成员中.
        /// </summary>
        /// <param name="scanedTaskTemp">返回ReadDigitalData方法处理的ScanedTask类</param>
        /// <returns>返回ReadDigitalData方法处理的ScanedTask类</returns>
        public ScanedTask ReadDigitalData(ScanedTask scanedTaskTemp)
        {
            //Asleft执行，显示asleft量程误差，asleft读数误差，温度，湿度，校验时间等字段值，根据sdd文件显示asleft模式，根据asleft循环次数显示asleft校验信息；
            //Asfound执行，显示asfound量程误差，asleft读数误差，温度，湿度，校验时间等字段，根据sdd文件显示asfound模式，根据asfound循环次数显示asfound校验信息；
            //AslAsfound都执行，设置显示asleft和asfound量程误差，asleft和asfound读数误差，温度，湿度，校验时间等字段值，根据sdd文件显示asleft和asfound模式，根据asleft和asfound循环次数显示asleft和asfound校验信息；
            //未执行，设置asleft和asfound量程误差，asleft和asfound读数误差，温度，湿度，校验时间等字段值为空，asli和asfond校验信息为空；
            switch (scanedTaskTemp.TaskData.Status)
            {
                // Status 0 reads only the as-found set, so AsLeftGroupedTestDataList is not
                // assigned here.
                case 0:
                    ReadDigitalDataFoundLeft(scanedTaskTemp, true);
                    // The view is built after the rows are appended, so it wraps the filled list,
                    // and the "CycleIndex" string must match the property name on
                    // SingleCalibrationData for the cycle grouping to work.
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                // Status 1 reads only the as-left set and leaves AsFoundGroupedTestDataList
                // unassigned.
                case 1:
                    ReadDigitalDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                // Status 2 reads as-found first and then as-left, so both lists and both grouped
                // views are filled.
                case 2:
                    ReadDigitalDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    // This second call sets the temperature, humidity, date and mode fields again,
                    // so after status 2 those shared fields hold the as-left values.
                    ReadDigitalDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                // Any other status value, for example 3 or -1, reads no calibration data and
                // builds no grouped view.
                default:
                    // CalDateBinding gets the localized "unexecuted" text instead of a date, so
                    // the date column shows that text for tasks that were not run.
                    scanedTaskTemp.CalDateBinding = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                    break;
            }
            // This is the same instance that was passed in, so callers may also ignore the return
            // value.
            return scanedTaskTemp;
        }

        /// <summary>
        /// 读取SDD/PTD文件到ScanedTask对象相应的属性成员中.
        /// </summary>
        /// <param name="scanedTaskTemp">返回ReadDigitalDataFoundLeft方法处理的ScanedTask类</param>
        /// <param name="isAsFound">AsFound或AsLeft标志变量；“true”，读AsFound数据； “false”，读AsLeft数据；</param>
        /// <returns>返回ReadDigitalDataFoundLeft方法处理的ScanedTask类</returns>
        public ScanedTask ReadDigitalDataFoundLeft(ScanedTask scanedTaskTemp, bool isAsFound)
        {
            //量程误差，除量程误差为0时，设置为空值外，其余情况都依次按 量程误差百分比%FS存储；
            if (Math.Abs(scanedTaskTemp.TaskData.FSPercent - 0f) < 0.01)
            {
                // FSPercent within 0.01 of zero, for example 0.005, leaves the range-error label
                // empty. The test is on FSPercent, not on RangeErrorValue.
                scanedTaskTemp.RangeErrorBinding = string.Empty;

            }
            else
            {
                // Example: RangeErrorValue 0.5 with FSPercent 40 gives "0.5%FS".
                scanedTaskTemp.RangeErrorBinding = string.Format("{0}%FS", scanedTaskTemp.TaskData.RangeErrorValue);
            }
            //量程误差引用，量程误差值为0，空值；其余情况（0~100）%
            if (Math.Abs(scanedTaskTemp.TaskData.FSPercent - 0f) < 0.01)
            {
                // This uses the same FSPercent test as above, so the range-error value and its
                // percent span are always empty or filled together.
                scanedTaskTemp.RangeErrorPercent = string.Empty;
            }
            else
            {
                // Example: FSPercent 40 gives "(0~40)%", which is the lower part of the 0 to 100
                // percent span.
                scanedTaskTemp.RangeErrorPercent = string.Format("(0~{0})%", scanedTaskTemp.TaskData.FSPercent);
            }

            //读数误差，除量程为100%时，设置为空值外，其余情况都依次按 读数误差百分比%RD存储
            if (Math.Abs(scanedTaskTemp.TaskData.FSPercent - 100f) < 0.01)
            {
                // FSPercent within 0.01 of 100 leaves the reading-error label empty, because no
                // part of the span is left above it.
                scanedTaskTemp.ReadErrorBinding = string.Empty;
            }
            else
            {
                // Example: ReadErrorValue 0.2 with FSPercent 40 gives "0.2%RD".
                scanedTaskTemp.ReadErrorBinding = string.Format("{0}%RD", scanedTaskTemp.TaskData.ReadErrorValue);
            }
            //读数误差对应的百分比，除量程为100%时，设置为空值外，其余情况都依次按百分比存储           
            if (Math.Abs(scanedTaskTemp.TaskData.FSPercent - 100f) < 0.01)
            {
                scanedTaskTemp.ReadErrorPercent = string.Empty;
            }
            else
            {
                // Example: FSPercent 40 gives "(40~100)%", which is the upper part of the span.
                // With FSPercent 40, both the FS and RD labels are filled.
                scanedTaskTemp.ReadErrorPercent = string.Format("({0}~100)%", scanedTaskTemp.TaskData.FSPercent);
            }
            
            //AsFound校验数据
            if (isAsFound)
            {
                //温度和湿度和校验日期绑定
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsFoundTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsFoundHumidity;
                // The as-found date is stored as a DateTime and also formatted as a four-digit
                // year, two-digit month and two-digit day for display.
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsFoundTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");

                //模式处理
                switch (scanedTaskTemp.TaskData.AsFoundProcessMode)
                {
                    // Mode code 1 maps to RoundTrip and 2 to Symmetric. Every other code,
                    // including 0, falls to OneWay.
                    case 1:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case 2:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                        break;
                    default:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                        break;
                }

                //循环处理
                for (var j = 0; j < scanedTaskTemp.TaskData.AsFoundCycles; j++)//循环次数 
                {
                    // The loop index picks the cycle list: j 0, 1 and 2 map to cycles one, two and
                    // three. With AsFoundCycles above 3, the extra j values match no case and add
                    // nothing. Zero or a negative count adds no rows, but the labels above are
                    // still set.
                    switch (j)
                    {
                        case 0:
                            // The row count comes from the cycle list, while CalibrationPointValue
                            // is indexed with the same i. That array must therefore have at least
                            // as many entries as the cycle list, or the indexing throws.
                            for (var i = 0; i < scanedTaskTemp.TaskData.AsFoundCalDataCycleOne.Count; i++)
                            {
                                var singleCalibrationData = new SingleCalibrationData();
                                // CycleIndex is one-based (j + 1), and the grouped view uses it as
                                // the group key.
                                singleCalibrationData.CycleIndex = 1;//循环次数
                                singleCalibrationData.SetPoint = (scanedTaskTemp.TaskData.CalibrationPointValue[i]).ToString();//设定点
                                // A value within 0.01 of -255 is shown as "-----" instead of a
                                // number. For example, -255.005 becomes "-----", while -254.5
                                // stays "-254.5". The same test applies to all four values of each
                                // row.
                                singleCalibrationData.StandardValueUp = (Math.Abs((scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueUp)+255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueUp.ToString());//上行标准值
                                singleCalibrationData.StandardValueDown = (Math.Abs((scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueDown)+255f) < 0.01 ? "-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueDown).ToString());//下行标准值
                                singleCalibrationData.ReadingValueUp = ((Math.Abs((scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueUp) + 255f) < 0.01) ? "-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueUp).ToString());//上行读数值
                                singleCalibrationData.ReadingValueDown = ((Math.Abs((scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueDown) + 255f) < 0.01) ? "-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueDown).ToString());//下行读数值
                                // Rows are appended to the existing list, which is never cleared.
                                // Calling this again on the same object adds a second copy of
                                // every row.
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(singleCalibrationData);//校验数据列表添加数据
                            }
                            break;
                        case 1:
                            // The second cycle builds its rows the same way, from the cycle-two
                            // list, with CycleIndex 2.
                            for (var i = 0; i < scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo.Count; i++)
                            {
                                var singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 2;
                                singleCalibrationData.SetPoint = (scanedTaskTemp.TaskData.CalibrationPointValue[i]).ToString();
                                singleCalibrationData.StandardValueUp = ((Math.Abs((scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueUp)+255f)) < 0.01 ? "-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueUp).ToString());
                                singleCalibrationData.StandardValueDown = ((Math.Abs((scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueDown)+255f)) < 0.01 ? "-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueDown).ToString());
                                singleCalibrationData.ReadingValueUp = ((Math.Abs((scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueUp)+255f)) < 0.01 ? "-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueUp).ToString());
                                singleCalibrationData.ReadingValueDown = ((Math.Abs((scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueDown)+255f)) < 0.01 ? "-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueDown).ToString());
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(singleCalibrationData);
                            }
                            break;
                        case 2:
                            // The third cycle builds its rows the same way, from the cycle-three
                            // list, with CycleIndex 3.
                            for (var i = 0; i < scanedTaskTemp.TaskData.AsFoundCalDataCycleThree.Count; i++)
                            {
                                var singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 3;
                                singleCalibrationData.SetPoint = (scanedTaskTemp.TaskData.CalibrationPointValue[i]).ToString();
                                singleCalibrationData.StandardValueUp = ((Math.Abs((scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueUp)+255f) < 0.01) ? "-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueUp).ToString());
                                singleCalibrationData.StandardValueDown = ((Math.Abs((scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueDown)+255f) < 0.01) ? "-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueDown).ToString());
                                singleCalibrationData.ReadingValueUp = ((Math.Abs((scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueUp)+255f) < 0.01) ? "-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueUp).ToString());
                                singleCalibrationData.ReadingValueDown = ((Math.Abs((scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueDown)+255f) < 0.01) ? "-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueDown).ToString());
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(singleCalibrationData);
                            }
                            break;
                    }
                }
                // The method returns here, so the as-left branch below never runs when isAsFound
                // is true.
                return scanedTaskTemp;
            }
            else
            {
                //温度和湿度和校验日期绑定              
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;
                // The as-left date replaces any as-found date set by an earlier call, and the
                // formatted text follows it.
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");

                //模式处理
                switch (scanedTaskTemp.TaskData.AsLeftProcessMode)
            {
                    // This uses the same code mapping as as-found, read from AsLeftProcessMode: 1
                    // is RoundTrip, 2 is Symmetric, and anything else is OneWay.
                    case 1:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case 2:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                        break;
                    default:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                        break;
                }

                //循环处理
                for (var j = 0; j < scanedTaskTemp.TaskData.AsLeftCycles; j++)//循环次数 
                {
                    // Here j again picks the as-left cycle list, one to three. Counts above 3 are
                    // ignored past the third cycle, and zero adds no rows.
                    switch (j)
                    {
                        case 0:
                            // CalibrationPointValue is shared with the as-found branch, so the
                            // same set points label both sets.
                            for (var i = 0; i < scanedTaskTemp.TaskData.AsLeftCalDataCycleOne.Count; i++)
                            {
                                var singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 1;//循环次数
                                singleCalibrationData.SetPoint = (scanedTaskTemp.TaskData.CalibrationPointValue[i]).ToString();
                                // A value within 0.01 of -255 is shown as "-----", the same as in
                                // the as-found rows.
                                singleCalibrationData.StandardValueUp = ((Math.Abs((scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueUp)+255f)) < 0.01 ? "-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueUp).ToString());
                                singleCalibrationData.StandardValueDown = ((Math.Abs((scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueDown)+255f)) < 0.01 ? "-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueDown).ToString());
                                singleCalibrationData.ReadingValueUp = ((Math.Abs((scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueUp) + 255f)) < 0.01 ? "-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueUp).ToString());
                                singleCalibrationData.ReadingValueDown = ((Math.Abs((scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueDown)+255f)) < 0.01 ? "-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueDown).ToString());
                                // Rows are appended to AsLeftCalibrationDataList without clearing
                                // it, so repeated calls add duplicate rows.
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(singleCalibrationData);
                            }
                            break;
                        case 1:
                            for (var i = 0; i < scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo.Count; i++)
                            {
                                var singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 2;
                                singleCalibrationData.SetPoint = (scanedTaskTemp.TaskData.CalibrationPointValue[i]).ToString();
                                singleCalibrationData.StandardValueUp = ((Math.Abs((scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueUp)+255f)) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueUp.ToString());
                                singleCalibrationData.StandardValueDown = ((Math.Abs((scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueDown)+255f)) < 0.01 ? "-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueDown).ToString());
                                singleCalibrationData.ReadingValueUp = ((Math.Abs((scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueUp)+255f)) < 0.01 ? "-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueUp).ToString());
                                singleCalibrationData.ReadingValueDown = ((Math.Abs((scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueDown)+255f)) < 0.01 ? "-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueDown).ToString());
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(singleCalibrationData);
                            }
                            break;
                        case 2:
                            for (var i = 0; i < scanedTaskTemp.TaskData.AsLeftCalDataCycleThree.Count; i++)
                            {
                                var singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 3;
                                // The set point comes from the same index i, so the third as-left
                                // cycle also needs CalibrationPointValue to be at least as long as
                                // its list.
                                singleCalibrationData.SetPoint = (scanedTaskTemp.TaskData.CalibrationPointValue[i]).ToString();
                                singleCalibrationData.StandardValueUp = ((Math.Abs((scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueUp)+255f)) < 0.01 ? "-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueUp).ToString());
                                singleCalibrationData.StandardValueDown = ((Math.Abs((scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueDown)+255f)) < 0.01 ? "-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueDown).ToString());
                                singleCalibrationData.ReadingValueUp = ((Math.Abs((scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueUp)+255f)) < 0.01 ? "-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueUp).ToString());
                                singleCalibrationData.ReadingValueDown = ((Math.Abs((scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueDown)+255f)) < 0.01 ? "-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueDown).ToString());
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(singleCalibrationData);
                            }
                            break;
                    }
                }
                // The as-left path ends with the same instance that was passed in.
                return scanedTaskTemp;
            }
        }
        #endregion

        #region 非数字型仪器读取PTD文件
        /// <summary>
        /// 读取PTD文件到ScanedTask对象
        /// </summary>
        /// <param name="scanedTaskTemp">PTD文件读取并数据处理后的ScanedTask对象</param>
        /// <returns>PTD文件读取并数据处理后的ScanedTask对象</returns>
        public ScanedTask ReadTransmitterData(ScanedTask scanedTaskTemp)
        {
            //Asleft执行，显示asleft量程误差，asleft读数误差，温度，湿度，校验时间等字段值，根据sdd文件显示asleft模式，根据asleft循环次数显示asleft校验信息；
            //Asfound执行，显示asfound量程误差，asleft读数误差，温度，湿度，校验时间等字段，根据sdd文件显示asfound模式，根据asfound循环次数显示asfound校验信息；
            //AslAsfound都执行，设置显示asleft和asfound量程误差，asleft和asfound读数误差，温度，湿度，校验时间等字段值，根据sdd文件显示asleft和asfound模式，根据asleft和asfound循环次数显示asleft和asfound校验信息；
            //未执行，设置asleft和asfound量程误差，asleft和asfound读数误差，温度，湿度，校验时间等字段值为空，asli和asfond校验信息为空；
            switch (scanedTaskTemp.TaskData.Status)
            {
                // The status handling matches ReadDigitalData, but each set is read by
                // ReadTransmitterDataFoundLeft instead.
                case 0:
                    ReadTransmitterDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear();
                    // The grouping key "CycleIndex" must name a property on the rows that
                    // ReadTransmitterDataFoundLeft adds to the list.
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                case 1:
                    ReadTransmitterDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                case 2:
                    // Status 2 reads as-found first, then as-left, and builds both grouped views.
                    ReadTransmitterDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    // The as-left read comes second, so any shared fields it sets replace those
                    // from the as-found read.
                    ReadTransmitterDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                default:
                    // An unknown status shows the localized "unexecuted" text in the date column
                    // and builds no grouped view.
                    scanedTaskTemp.CalDateBinding = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                    break;
            }
            // The same ScanedTask instance is returned after its fields and views are set.
            return scanedTaskTemp;
        }
        #endregion
    }
}
