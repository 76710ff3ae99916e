/*
 * Abstract base for temperature-sensor test programs. It reports the automatic indicator
 * collection process as its single-point method. It extends verification with a VerifyCollectData
 * step after the base check. After the base collection setup, it marks every DUT panel as
 * supporting automatic reading.
 */
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using System.Windows;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
   public abstract class TemperatureSensorTestProgramViewModelBase 
       : TemperatureTestProgramViewModelBase
    {
       public override string SinglePointCollectProcessMethodOfIndicator
       {
           get { return AUTO_COLLECT_DATA_PROCESS_OF_INDICATOR; }
       }

       #region Override methods

       /// <summary>
        /// 验证采集过程
        /// </summary>
        /// <param name="point"></param>
       public override void VerifyCollectDataProcess(GeneralTemperatureTaskCalPointInfo point)
       {
           // The base verification runs first, and VerifyCollectData then checks the collected
           // data for the point.
           base.VerifyCollectDataProcess(point);

           VerifyCollectData(point);
       }

       /// <summary>
        /// 初始化数据采集列表
        /// </summary>
        /// <param name="point"></param>
        public override void InitCollectData(GeneralTemperatureTaskCalPointInfo point)
        {
            base.InitCollectData(point);

            // The flag change goes through DispatcherInvoke, so it runs on the dispatcher thread
            // after the base setup has finished.
            DispatcherInvoke(() =>
                {
                    foreach (var dutTestPanel in DUTTestPanelList)
                    {
                        dutTestPanel.SupportAutoReadingDutData = true;
                    }
                });
        }
       #endregion
    }
}
