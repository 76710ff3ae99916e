/*
 * Builds a calibration record's brief report as one flat string of key═value entries joined by ┋,
 * and parses such strings back. A report subclass overrides GetReport, calls the base version for
 * the install-location entry, and appends its own entries through ConnectKeysandValues. Generate
 * is the entry point: it turns any exception from GetReport into an empty string. LoadReport and
 * GetReportKeyAndValues read a stored report back, by position or by key. CreateBriefReport picks
 * the subclass for a device type ID.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.Calibration.CalibrationBriefReport
{
    /// <summary>
    /// 简要报告基类
    /// </summary>
    public class CalibrationBriefReportBase : Cal2.Windows.Mvvm.SimpleViewModel
    {
        /// <summary>
        /// Separates one key/value pair from the next, and SEPARATORTWO splits a pair into key and
        /// value. Neither character may occur inside a key or value. An entry with an extra ═
        /// splits into three parts, so LoadReport gives an empty string for it and
        /// GetReportKeyAndValues drops it. An extra ┋ shifts every later position.
        /// </summary>
        protected const string SEPARATORONE = "┋";
        protected const string SEPARATORTWO = "═";
        /// <summary>
        /// The entry separator as the temperature briefs name it when they join the base report to
        /// their own (the same as <see cref="SEPARATORONE"/>).
        /// </summary>
        protected const string GST_SPLIT_TOKEN = SEPARATORONE;
        /// <summary>
        /// Key names for entries that derived reports add; the pressure scanner report uses them
        /// for the client version and the service condition ID.
        /// </summary>
        public const string VERSION = "Version";
        public const string UUT_SERVICECONDITION_ID = "ServiceConditionID";

        /// <summary>
        /// 压力源安装位置
        /// </summary>
        public const string UUT_INSTALLLOCATION = "InstallLocation";

        /// <summary>
        /// Calls the overridable GetReport. If it throws, for example on a record whose test data
        /// lacks a sub-object the report reads, the exception goes to
        /// ExceptionHelper.HandleException with false, and the empty string set beforehand is
        /// returned.
        /// </summary>
        public string Generate(CalibrationRecord record)
        {
            string report = string.Empty;
            try
            {
                report = GetReport(record);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, false);
            }
            return report;
        }

        /// <summary>
        /// 解析报表
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public virtual string GetReport(CalibrationRecord record)
        {
            // A null record yields an empty string. The derived reports test their base result
            // with IsNullOrEmpty, and in that case they emit only their own entries with no
            // leading separator.
            if (record == null)
                return string.Empty;
            //记录压力源安装位置
            string[] value = new string[] { record.TestData.UUTInfo.InstallLocation };
            // Keys and values pair by index, giving one entry such as InstallLocation═<location>.
            // A null location concatenates as nothing, leaving InstallLocation═.
            string[] key = new string[] { UUT_INSTALLLOCATION };
            return ConnectKeysandValues(key, value);
        }

        /// <summary>
        /// 组织key和value
        /// </summary>
        /// <param name="keys"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        protected string ConnectKeysandValues(string[] keys,string[] values)
        {
            // Joins keys[i] and values[i] with ═, ends each pair with ┋, then strips the last ┋.
            // Null arrays or arrays of different lengths give an empty string rather than a
            // partial report, so adding a value without its key empties the whole section.
            // Example: keys {A, B} and values {1, 2} build A═1┋B═2┋ and return A═1┋B═2.
            string report = string.Empty;
            if (keys != null && values != null && keys.Length == values.Length)
            {
                for (int i = 0; i < keys.Length; i++)
                {
                    report += keys[i] + SEPARATORTWO + values[i] + SEPARATORONE;
                }

                if (report.Length > 0)
                {
                    // The separator is a single character, so removing one char drops exactly the
                    // trailing ┋. The length guard keeps empty arrays from calling Remove(-1),
                    // which would throw.
                    report = report.Remove(report.Length - 1);
                }
            }
            return report;
        }

        /// <summary>
        /// 从报表获取信息
        /// </summary>
        /// <param name="report"></param>
        /// <returns></returns>
        public static List<string> LoadReport(string report)
        {
            // Returns only the values, in entry order, so callers read them by position. There is
            // one item per ┋-separated piece, malformed pieces included.
            List<string> returnInfo = new List<string>();

            if (string.IsNullOrEmpty(report))
                return returnInfo;

            // StringSplitOptions.None keeps empty pieces, so positions stay aligned with the
            // written entries.
            string[] infoTemp = report.Split(new string[] { SEPARATORONE }, StringSplitOptions.None);
            if (infoTemp != null && infoTemp.Length > 0)
            {
                foreach (string str in infoTemp)
                {
                    string[] temp = str.Split(new string[] { SEPARATORTWO }, StringSplitOptions.None);
                    // A piece that is not exactly key═value still adds an empty string to hold its
                    // place; for example, A═1┋junk┋B═2 gives 1, empty, 2.
                    if (temp.Length == 2)
                    {
                        returnInfo.Add(temp[1]);
                    }
                    else
                    {
                        returnInfo.Add(string.Empty);
                    }
                }
            }

            return returnInfo;
        }

        /// <summary>
        /// 对报表解析，获取key和值
        /// </summary>
        /// <param name="report"></param>
        /// <returns></returns>
        public static Dictionary<string,string> GetReportKeyAndValues(string report)
        {
            // Unlike LoadReport, this skips malformed pieces instead of holding their place. A
            // repeated key keeps the value of its last occurrence, so A═1┋A═2 maps A to 2.
            Dictionary<string, string> reportKeysAndValues = new Dictionary<string,string>();

            if (string.IsNullOrEmpty(report))
                return reportKeysAndValues;

            string[] infoTemp = report.Split(new string[] { SEPARATORONE }, StringSplitOptions.None);
            if (infoTemp != null && infoTemp.Length > 0)
            {
                foreach (string str in infoTemp)
                {
                    string[] temp = str.Split(new string[] { SEPARATORTWO }, StringSplitOptions.None);
                    if (temp.Length == 2)
                    {
                        if (reportKeysAndValues.ContainsKey(temp[0]))
                            reportKeysAndValues[temp[0]] = temp[1];
                        else
                            reportKeysAndValues.Add(temp[0], temp[1]);
                    }
                }
            }

            return reportKeysAndValues;
        }

        /// <summary>
        /// 获取简要报表
        /// </summary>
        /// <param name="uutTypeID">指标类型</param>
        /// <returns></returns>
        public static CalibrationBriefReportBase CreateBriefReport(long uutTypeID)
        {
            // Maps a device type ID to its report class; the IDs from 200000 up go to the
            // temperature reports in the Temperatures namespace. An ID with no case returns null,
            // so callers must check before calling Generate.
            switch (uutTypeID)
            {
                case 100100L:
                    return new CalibrationBriefReport_JJG52_2013_PTB();
                case 100105L:
                    return new CalibrationBriefReport_JJG52_2013_ElectricContactPressureGauge();
                case 100110L:
                    return new CalibrationBriefReport_JJG49_2013_JMB();
                case 100200L:
                    return new CalibrationBriefReport_JJG875_2005_YLJ();
                case 100300L:
                    return new CalibrationBriefReport_JJG882_2004_YLB();
                case 100400L:
                    return new CalibrationBriefReport_JJG544_2011_YLK();
                case 100600L:
                    return new CalibrationBriefReport_JJG860_2015_CGQ();
                case 100700L:
                    return new CalibrationBriefReport_JJG1107_2015_KZQ();
                case 100800L:
                    return new CalibrationBriefReport_JJG270_2008_XYJ();
                case 100900L:
                    return new CalibrationBriefReport_JJF1328_2011_JYQ();
                case 100910L:
                    return new CalibrationBriefReport_JJF1328_2011_LLJJYQ();
                case 1001000L:
                    return new CalibrationBriefReport_JJG193_2007_JCB();
                case 1001100L:
                    return new CalibrationBriefReport_JJG23_1989_IPZ();
                case 1001200L:
                    return new CalibrationBriefReport_JJG272_2007_AneroidBarometer();
                case 1001210L:
                    return new CalibrationBriefReport_JJG1084_2013_QYJ();
                case 1001500L:
                    return new CalibrationBriefReport_JJF329_2022_PressureScanner();
                case 200000L:
                    return new Temperatures.CalibrationBriefReport_JJG141_2013_GJS();
                case 200100L:
                    return new Temperatures.CalibrationBriefReport_LJS();
                case 200200L:
                    return new Temperatures.CalibrationBriefReport_JJG229_2010_RDZ();
                case 200300L:
                    return new Temperatures.CalibrationBriefReport_JJG75_1995_BZSO();
                case 200400L:
                    return new Temperatures.CalibrationBriefReport_ThermistorThermometer();
                case 220000L:
                    return new Temperatures.CalibrationBriefReport_JJG874_2007_KZY();
                case 220010L:
                    return new Temperatures.CalibrationBriefReport_JJF1183_2007_BSQ();
                case 220020L:
                    return new Temperatures.CalibrationBriefReport_TemperatureSwitch();
                case 210000L:
                    return new Temperatures.CalibrationBriefReport_JJG130_2011_BLYTWDJ();
                case 210010L:
                    return new Temperatures.CalibrationBriefReport_JJG310_2002_YLSWDJ();
                case 210020L:
                    return new Temperatures.CalibrationBriefReport_JJG226_2001_SJSWDJ();
                case 210030L:
                    return new Temperatures.CalibrationBriefReport_JJG1409_2013_BMWDJ();
                case 210040L:
                    return new Temperatures.CalibrationBriefReport_DigitalThermometer();
                case 210050L:
                    return new Temperatures.CalibrationBriefReport_JJG111_2003_BLTWJ();
                case 210060L:
                    return new Temperatures.CalibrationBriefReport_JBT8450_2005_RZWKQ();
                default:
                    break;
            }
            return null;
        }
    }
}
