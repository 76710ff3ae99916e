/*
 * Pulls stored calibration tasks for each listed UUT from the Telveria controller, converts them
 * into CalibrationRecord objects and saves each one to the data center, tallying how many saves
 * succeeded or failed. ImportTaskData drives the flow: it fetches each UUT's task list, sends
 * ConST811 tasks through ConvertConST811CalTaskData, which dispatches on the concrete task
 * subtype, and sends IXVOTRA tasks to their own converter. SetUUTResolution is a separate helper
 * that picks a resolution step from the magnitude of a range's bounds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.DomainModel;
using System.Media;
using Cal2.DomainModel.Calibration;
using Newtonsoft.Json;
using System.Windows.Threading;
using System.Xml.Serialization;
using System.Windows;
using Telveria.FW.Controller;
using Telveria.FW.Machine.Base;
using Telveria.FW.Machine.ConST811;
using Telveria.FW.Machine.IXVOTRA;
using Selbera.Domain;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {


        #region UUT分辨率
        /// <summary>
        /// 计算UUT分辨率
        /// </summary>
        private double SetUUTResolution(double? lrv, double? urv)
        {
            // Both bounds are cast from nullable doubles, so a null lrv or urv throws
            // InvalidOperationException here rather than falling back to a default.
            double maxValue = (double)urv;
            double minValue = (double)lrv;
            // The bound with the larger magnitude decides the step, and a tie goes to minValue.
            // For example, lrv = -250 and urv = 40 takes the else branch, where 250 lies in [100,
            // 1000) and gives 0.001.
            if (Math.Abs(maxValue) > Math.Abs(minValue))
            {
                if (Math.Abs(maxValue) >= 1000)
                {
                    return 0.01;
                }
                else if (Math.Abs(maxValue) >= 100 && Math.Abs(maxValue) < 1000)
                {
                    return 0.001;
                }
                else if (Math.Abs(maxValue) >= 10 && Math.Abs(maxValue) < 100)
                {
                    return 0.0001;
                }
                else if (Math.Abs(maxValue) >= 0 && Math.Abs(maxValue) < 10)
                {
                    // Each decade of magnitude below 1000 adds one more decimal place, so any
                    // magnitude under 10 gets 0.00001.
                    return 0.00001;
                }
            }
            else
            {
                if (Math.Abs(minValue) >= 1000)
                {
                    return 0.01;
                }
                else if (Math.Abs(minValue) >= 100 && Math.Abs(minValue) < 1000)
                {
                    return 0.001;
                }
                else if (Math.Abs(minValue) >= 10 && Math.Abs(minValue) < 100)
                {
                    return 0.0001;
                }
                else if (Math.Abs(minValue) >= 0 && Math.Abs(minValue) < 10)
                {
                    return 0.00001;
                }
            }
            // This is reached only when no comparison above holds, such as a NaN bound, and falls
            // back to the coarsest step.
            return 0.01;
        }
        #endregion


        #region 导入校准数据
   

        /// <summary>
        /// 导入任务数据
        /// </summary>
        /// <param name="uutList"></param>
        private void ImportTaskData(List<Tuple<int, Telveria.FW.Common.InstrumentTypeEnum, UUT>> uutList,ref int dataSuccessCount,ref int datafaildCount)
        {
            // Item1 and Item2 of each tuple select the controller data, and Item3 is the UUT that
            // the converters attach the records to.
            for (int i = 0; i < uutList.Count; i++)
            {
                CalibrationDataController calController = new CalibrationDataController();
                List<BaseCalTask> dataList = calController.GetCalData(uutList[i].Item1, uutList[i].Item2);

                // A UUT with no stored tasks is skipped and is counted as neither a success nor a
                // failure.
                if (dataList == null || dataList.Count == 0)
                {
                    continue;
                }

                foreach (var item in dataList)
                {
                    CalibrationRecord calRecord = null;
                    // The IXVOTRA converter also receives the instrument type enum, while the
                    // ConST811 path chooses its converter from the task's own subtype.
                    if (item is ConST811TaskInfoBase)
                    {
                        calRecord = ConvertConST811CalTaskData(item as ConST811TaskInfoBase, uutList[i].Item3);
                    }
                    else if (item is IXVOTRACalTask)//IXVOTRA陀螺仪测试系统
                    {
                        calRecord = ConvertIXVOTRACalTaskData(item as IXVOTRACalTask, uutList[i].Item2, uutList[i].Item3);
                    }
   

                    // A null record comes from a task type that is not handled or from a converter
                    // returning null, and it is counted as a failure.
                    if (calRecord != null)
                    {
                        // Both dates are passed through SetDatetimeValueValid before saving, so
                        // the stored record carries the adjusted values.
                        calRecord.CreateDate = SetDatetimeValueValid(calRecord.CreateDate);
                        calRecord.UpdateDate = SetDatetimeValueValid(calRecord.UpdateDate);
                        bool isSaveSuccess = false;
                        try
                        {
                            isSaveSuccess = Cal2.Wpf.Business.Base.DataClass.CalibrationDataBAO.SaveForDataCenter(calRecord);
                     
                        }
                        catch(Exception e)
                        {
                            Cal2Logger.Instance.Exception(e);
                            isSaveSuccess = false;
                        }
                        if (isSaveSuccess)
                        {
                            // The counters are ref parameters and are incremented on top of
                            // whatever values the caller passed in, so totals can build up across
                            // calls.
                            dataSuccessCount = dataSuccessCount + 1;
                        }
                        else
                        {
                            datafaildCount = datafaildCount + 1;
                        }

                    }
                    else
                    {
                        datafaildCount = datafaildCount + 1;
                    }
                   
                }
            }

        }
        #endregion


        #region ConST811校准数据转换
        /// <summary>
        /// 转换ConST811校准数据
        /// </summary>
        /// <param name="task"></param>
        /// <param name="u"></param>
        private CalibrationRecord ConvertConST811CalTaskData(ConST811TaskInfoBase task,UUT u)
        {
            // The type checks run in order and the first match returns, so a task that matched
            // more than one of these types would go to the earliest branch.
            if (task is ConST811DialPressureGaugeTaskInfo)
            {
                return ConvertConST811DialPressureGaugeTaskData(task as ConST811DialPressureGaugeTaskInfo,u);
            }
            else if (task is ConST811DigitalPressureGaugeTaskInfo)
            {
                return ConvertConST811DigitalPressureGaugeTaskData(task as ConST811DigitalPressureGaugeTaskInfo,u);
            }
            else if (task is ConST811PressureTransmitterTaskInfo)
            {
                return ConvertConST811PressureTransmitterTaskData(task as ConST811PressureTransmitterTaskInfo,u);
            }
            else if (task is ConST811PressureSwitchTaskInfo)
            {
                return ConvertConST811PressureSwitchTaskData(task as ConST811PressureSwitchTaskInfo, u);
            }
            else if (task is ConST811IPConverterTaskInfo)
            {
                return ConvertConST811IPConverterTaskData(task as ConST811IPConverterTaskInfo, u);
            }
            else
            {
                // Any other ConST811 subtype yields null, which ImportTaskData counts as a failed
                // record.
                return null;
            }
        }

  
        #endregion


    }
}
