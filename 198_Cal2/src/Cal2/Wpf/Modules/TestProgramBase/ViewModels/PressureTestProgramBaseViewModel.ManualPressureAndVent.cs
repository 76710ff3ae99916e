/*
 * Implements the label-printing, manual pressure, controller-mode, venting and vent-configuration
 * parts of the pressure test view model. For printing, PrintBarCode collects the UUT infos from
 * the test panels and lets the user choose among them in a dialog when there are several. It then
 * passes them to DoPrintBarCode, which builds one field dictionary per UUT with GetNumberString
 * and sends everything to the label maker in a single Print call. The manual pressure methods
 * optionally record the offset from the current set point before calling SetTargetPressure. The
 * measure, control and vent methods pause or resume low-speed control when that slew-rate mode is
 * active. ReadVentConfig overwrites the liquid-vent fields from an INI file, one key at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;

using Cal2.Core;
using Cal2.Windows.Interfaces;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;
using Cal2.MetrologyBase.BarcodeMaker;
using MakerType = Cal2.MetrologyBase.BarcodeMaker.MakerType;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Pressure;


using Cal2.Util ;
using Cal2.Dongles.Client.Interfaces;

using Cal2.Metro;
using Cal2.Wpf.Helpers;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.CommonResx;
using Cal2.DataAccess;

using Cal2.DomainModel ;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration.TestProgram;


using Cal2.Wpf.Business.Helper;



using Cal2.UserPlugin;
using Cal2.Wpf.Modules.BaseData;
using Cal2.Wpf.Modules.LabDevices;
using Cal2.Wpf.Modules.TestSolutions;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.Modules.DataProgramBase.Views;



namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    /// <summary>
    /// 压力程序的测试基类.
	/// </summary>
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        #region 控件命令列表

        #region UUT互感器手动设置目标压力值

        /// <summary>
        /// Has an empty body, so calling it on this class has no effect unless a derived view model
        /// overrides it.
        /// </summary>
        public virtual void SetUUTMultimeters()
        {
        }


        #endregion

        #endregion


        #region 打印标签

        private void PrintBarCode()
        {
            // If UUTTestPanels is null, the result is null and neither branch below runs, so
            // nothing is printed. The Select is deferred, so each Count() call enumerates the
            // panels again.
            var currUUTInfos = this.UUTTestPanels == null ? null : this.UUTTestPanels.Select(t => t.UUTInfo);

            // With three panels the selection dialog opens, with one panel the UUT prints
            // directly, and with zero panels nothing happens.
            if (currUUTInfos != null && currUUTInfos.Count() > 1)
            {
                UUTTestPrintBarCodeViewModel printBarCodeViewModel = new UUTTestPrintBarCodeViewModel(currUUTInfos, TestConfiguration.UUTType);
                bool? dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer,
                                                                     "Cal2UIUUTTestPrintBarCodeView",
                                                                     printBarCodeViewModel,
                                                                     this.View,
                                                                     this.MyWindow);

                // Only an explicit true prints; a false or null dialog result (for example,
                // closing the window) cancels printing.
                if (dialogResult.HasValue && dialogResult.Value == true)
                {
                    DoPrintBarCode(printBarCodeViewModel.UUTSelectedItems);
                }
            }
            else if (currUUTInfos != null && currUUTInfos.Count() == 1)
            {
                // A single UUT skips the dialog and is printed immediately.
                DoPrintBarCode(currUUTInfos);
            }
        }

        /// <param name="uUTBaseInfos">传入打印参数</param>
        private void DoPrintBarCode(IEnumerable<UUTBaseInfo> uUTBaseInfos)
        {
            // Printing stops quietly, without an exception, when no maker is configured or the
            // maker reports it is offline.
            if (null == MakerProvider.MakerInstance.Maker) return;
            if (!MakerProvider.MakerInstance.Online()) return;
            /// 设定条码的数据类型
            MakerProvider.MakerInstance.DataType = ScannerDataType.UUT;
            // A plain BarCodePrintData is the default. For the ACalLabelPlus maker it is replaced
            // by a LabelPrintJob whose lazily evaluated data source wraps each UUT in a
            // CertificateExcelInfo.
            BarCodePrintData barCodeData = new BarCodePrintData();
            if (MakerProvider.MakerInstance.MakerType == MakerType.ACalLabelPlus)
            {
                var labelJob = new LabelPrintJob<CertificateExcelInfo>();
                labelJob.LabelDataSources = uUTBaseInfos.Select(d => {
                    CertificateExcelInfo result = new CertificateExcelInfo(d);
                    return result;
                });

                barCodeData = labelJob;
            }

            // These common fields are set after the possible replacement, so they apply to
            // whichever object barCodeData now refers to.
            barCodeData.DataType = ScannerDataType.UUT;
            barCodeData.MakerType = MakerProvider.MakerInstance.MakerType;
            barCodeData.BarcodeData = new List<Dictionary<string, string>>();
            foreach (UUTBaseInfo uutInfo in uUTBaseInfos)
            {
                Dictionary<string, string> dicBarcodeData = new Dictionary<string, string>();
                // The encoded value comes from the maker's SubDataType. A subtype that
                // GetNumberString does not map yields an empty string.
                string value = this.GetNumberString(uutInfo, MakerProvider.MakerInstance.SubDataType);
                // Unless simple QR content is configured, the value is prefixed with the type and
                // subtype IDs. For example, TypeID 1, SubTypeID 2 and value "A7" give "1/2/A7".
                if (!GlobalParam.Instance.IsSimpleQRContent)
                {
                    value = string.Format("{0}/{1}/{2}",
                        MakerProvider.MakerInstance.DataType.TypeID,
                        MakerProvider.MakerInstance.SubDataType.SubTypeID,
                        value);
                }

                dicBarcodeData.Add("BarcodeData", value);

                // The readable text uses SubTextType, which is chosen independently of
                // SubDataType, so the text can show a different field from the one encoded.
                string textInfo = this.GetNumberString(uutInfo, MakerProvider.MakerInstance.SubTextType);
                dicBarcodeData.Add("TextData", textInfo);

                //另附各个字段的信息
                string strVal = string.Empty;

                // Each UUT field is stored under its QrCodeLabelField name, one dictionary per
                // UUT, with the values copied as they are.
                dicBarcodeData.Add(QrCodeLabelField.ID.FieldName, uutInfo.UUTID);
                dicBarcodeData.Add(QrCodeLabelField.FactoryNo.FieldName, uutInfo.FactoryNo);
                dicBarcodeData.Add(QrCodeLabelField.SampleNo.FieldName, uutInfo.SampleNo);
                dicBarcodeData.Add(QrCodeLabelField.OrderNo.FieldName, uutInfo.ConsignationNo);
                dicBarcodeData.Add(QrCodeLabelField.ReserveNoOne.FieldName, uutInfo.ReserveNoOne);
                dicBarcodeData.Add(QrCodeLabelField.ReserveNoTwo.FieldName, uutInfo.ReserveNoTwo);
                dicBarcodeData.Add(QrCodeLabelField.DUTNo.FieldName, uutInfo.DUTNo);
                dicBarcodeData.Add(QrCodeLabelField.DUTName.FieldName, uutInfo.UUTName);
                dicBarcodeData.Add(QrCodeLabelField.Model.FieldName, uutInfo.Model);
                dicBarcodeData.Add(QrCodeLabelField.Customer.FieldName, uutInfo.Customer);
                dicBarcodeData.Add(QrCodeLabelField.Manufacturer.FieldName, uutInfo.Manufacturer);
                dicBarcodeData.Add(QrCodeLabelField.Operator.FieldName, uutInfo.Operator);
                // Dates use the current culture's short date format, and a missing date becomes an
                // empty string.
                strVal = uutInfo.CalDate.HasValue ? uutInfo.CalDate.Value.ToShortDateString() : string.Empty;
                dicBarcodeData.Add(QrCodeLabelField.CalDate.FieldName, strVal);
                strVal = uutInfo.DueDate.HasValue ? uutInfo.DueDate.Value.ToShortDateString() : string.Empty;
                dicBarcodeData.Add(QrCodeLabelField.DueDate.FieldName, strVal);

                dicBarcodeData.Add(QrCodeLabelField.Notes.FieldName, uutInfo.Remark);

                barCodeData.BarcodeData.Add(dicBarcodeData);
            }

            // All UUT dictionaries go to the maker in one Print call.
            MakerProvider.MakerInstance.Maker.Print(barCodeData);
        }

        /// <summary>
        /// 根据打印内容，得到对应的条码内容或者文本描述
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <param name="scannerDataSubType"></param>
        /// <returns></returns>
        private string GetNumberString(UUTBaseInfo uutInfo, ScannerDataSubType scannerDataSubType)
        {
            // Any subtype not listed below, including one with no matching field, returns this
            // empty string.
            string result = string.Empty;
            if (scannerDataSubType == ScannerDataSubType.Guid)
                result = uutInfo.UUTID;
            else if (scannerDataSubType == ScannerDataSubType.FactoryNo)
                result = uutInfo.FactoryNo;
            else if (scannerDataSubType == ScannerDataSubType.SampleNo)
                result = uutInfo.SampleNo;
            else if (scannerDataSubType == ScannerDataSubType.ConsignationNo)
                result = uutInfo.ConsignationNo;
            else if (scannerDataSubType == ScannerDataSubType.ReserveNoOne)
                result = uutInfo.ReserveNoOne;
            else if (scannerDataSubType == ScannerDataSubType.ReserveNoTwo)
                result = uutInfo.ReserveNoTwo;
            else if (scannerDataSubType == ScannerDataSubType.DUTNo)
                result = uutInfo.DUTNo;
            return result;
        }

        #endregion

        #region 反向加压----显示手动加压控制面板

        /// <summary>
        /// Has an empty body; calling it on this class changes nothing.
        /// </summary>
        protected void ShowManualControlPressurePanelForReverseCalibration()
        {
        }

        #endregion

        #region 手动设置压力值

        private void ShowManualControlPressurePanel()
        {
            // Each call flips the panel's visibility between shown and hidden.
            IsShowManualControlPressurePanel = !IsShowManualControlPressurePanel;
        }



        private void ExecuteManualControlPressure()
        {
            // The pressure is set through StartCommunicateAction rather than directly on the
            // calling thread.
            this.StartCommunicateAction(
                () =>
                {
                   // When the option is on, the offset of the manual value from the current set
                   // point is stored. For example, a manual value of 10.5 with a set point of 10
                   // gives a difference of 0.5.
                   if( GlobalParam.Instance.IsAddManualControlPressureDiff) ManualControlPressureDiff = ManualControlPressureValue - CurrentSetPoint.SetPoint;

                    // The target is built in the unit of the lower bound of the calibration
                    // profile's range. The manual value is assumed to be entered in that unit.
                    if (this.SetTargetPressure(new Pressure(ManualControlPressureValue, this.CalibrationProfile.Range.Down.SUnit)))
                    {
                        // On success, the panel stays open only if auto-return is disabled. On
                        // failure, its visibility is left unchanged.
                        IsShowManualControlPressurePanel = !GlobalParam.Instance.IsAutoBackToPressureControlValuePanel ;
                    }
                });

        }

        /// <summary>
        /// 异步执行手动压力值控制
        /// </summary>
        private void AsyncExecuteManualControlPressure()
        {
            // Uses the reverse-calibration target value as the pressure to apply.
            AsyncExecuteManualControlPressure(ReverseCalibationTargetPressureValue);

        }


        /// <summary>
        /// 异步执行手动压力值控制
        /// </summary>
        private void AsyncExecuteManualControlPressure(double targetPressureValue)
        {
            // Each call starts a new thread. IsManualControlCommandSended works as a busy flag: it
            // is false while a command is running, so a call made during that time returns without
            // doing anything.
            new Thread(() =>
            {
                if (!IsManualControlCommandSended) return;
                try
                {
                    this.IsManualControlCommandSended = false;

                   if (GlobalParam.Instance.IsAddManualControlPressureDiff) ManualControlPressureDiff = targetPressureValue - CurrentSetPoint.SetPoint;

                    var pressure = new Pressure(targetPressureValue, this.CalibrationProfile.Range.Down.SUnit);
                    this.SetTargetPressure(pressure);
                } catch (Exception e ) { 
                   // An exception from SetTargetPressure is logged on this worker thread; the
                   // finally block still restores the flag.
                   Cal2Logger.Instance.Exception(e);
                }
                finally
                {
                    // Restoring the flag in finally means a failed SetTargetPressure does not
                    // block later manual commands.
                    this.IsManualControlCommandSended = true;
                }
            }).Start();
        }


        /// <summary>
        /// 把压力控制器设为测量模式，以降低控制器的温度
        /// </summary>
        protected void SetMeasurePressureMode()
        {
            // Switching to measure mode runs through StartCommunicateAction. It is skipped in
            // system test mode and for a virtual controller.
            this.StartCommunicateAction(() =>
            {
                if (SystemTestDevice.IsTestMode) return;

                if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                {
                    try
                    {
                        // In low-speed control the controller is paused rather than put into
                        // measure mode, so SetControlPressureMode can resume it with
                        // ContinueLowSpeedControl. Both results are discarded.
                        if (this._CurrentSlewRateMode == SlewRateMode.LowSpeedControl)
                        {
                            bool result = PauseLowSpeedControl(this.WorkingPressureController.CommInstance as IPressureController);
                        }
                        else
                        {
                            bool result = (this.WorkingPressureController.CommInstance as IPressureController).SetMeasureMode();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are logged and not rethrown. This includes the
                        // NullReferenceException raised when CommInstance is not an
                        // IPressureController and the cast yields null.
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            });
        }



        /// <summary>
        /// Mirrors SetMeasurePressureMode but runs directly on the caller's thread, without
        /// StartCommunicateAction.
        /// </summary>
        protected void SetControlPressureMode()
        {
            if (SystemTestDevice.IsTestMode) return;

            if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
            {
                try
                {
                    if (this._CurrentSlewRateMode == SlewRateMode.LowSpeedControl)
                    {
                        // Low-speed control is resumed rather than switched to plain control mode,
                        // matching the pause done in SetMeasurePressureMode.
                        bool result = ContinueLowSpeedControl(this.WorkingPressureController.CommInstance as IPressureController);
                    }
                    else
                    {
                        bool result = (this.WorkingPressureController.CommInstance as IPressureController).SetControlMode();
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        #endregion

        #region 释压

        private void ExecuteVentPressure()
        {
            // Vent runs asynchronously through the delegate's BeginInvoke. Because EndInvoke is
            // never called, its return value and any exception are not observed here.
            Func<bool> asyncFunc = this.Vent;
            asyncFunc.BeginInvoke(null, null);
        }


        /// <summary>
        /// 泄放压力控制器的压力.
        /// </summary>
        protected bool VentPressureController()
        {
            // Starts as true, so a missing or virtual controller is reported as vented.
            bool result = true;
            if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
            {
                // The lambda writes to the captured result. The value returned below is whatever
                // result holds when this method reaches its return.
                this.UIThreadAsyncCommunicate(() =>
                {
                    try
                    {
                        // Low-speed control is paused first, and then Vent is called in every
                        // slew-rate mode. If an exception occurs, result keeps its previous value.
                        if (this._CurrentSlewRateMode == SlewRateMode.LowSpeedControl)
                        {
                            bool result1 = PauseLowSpeedControl(this.WorkingPressureController.CommInstance as IPressureController);
                        }
                        result = (this.WorkingPressureController.CommInstance as IPressureController).Vent();
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                });
            }

            return result;
        }

        #endregion

        #region 读取泄压配置信息


        private void ReadVentConfig()
        {
            // Without the file, all vent fields keep their current values. Each key in the
            // "Liquid" section overwrites its field only when the key is present and parses, so a
            // line like "CheckPeriod=abc" leaves _CheckPeriod unchanged.
            if (System.IO.File.Exists(Cal2FileSystem.Instance.VentConfigFile))
            {
                string readString = INIFile.ReadINIValue(Cal2FileSystem.Instance.VentConfigFile, "Liquid", "MinimumPressure");
                double val;
                // double.TryParse uses the current culture, so the decimal separator in the file
                // must match it.
                if (!string.IsNullOrEmpty(readString) && double.TryParse(readString, out val))
                { _MinimumPressure = val; }
                readString = INIFile.ReadINIValue(Cal2FileSystem.Instance.VentConfigFile, "Liquid", "DescentPressure");
                if (!string.IsNullOrEmpty(readString) && double.TryParse(readString, out val))
                { _DescentPressure = val; }
                readString = INIFile.ReadINIValue(Cal2FileSystem.Instance.VentConfigFile, "Liquid", "CheckPeriod");
                int ival;
                if (!string.IsNullOrEmpty(readString) && int.TryParse(readString, out ival))
                { _CheckPeriod = ival; }
                readString = INIFile.ReadINIValue(Cal2FileSystem.Instance.VentConfigFile, "Liquid", "CheckTimeout");
                if (!string.IsNullOrEmpty(readString) && int.TryParse(readString, out ival))
                { _CheckTimeout = ival; }
                readString = INIFile.ReadINIValue(Cal2FileSystem.Instance.VentConfigFile, "Liquid", "MinimumSettlingTime");
                if (!string.IsNullOrEmpty(readString) && int.TryParse(readString, out ival))
                { _MinimumSettlingTime = ival; }
                readString = INIFile.ReadINIValue(Cal2FileSystem.Instance.VentConfigFile, "Liquid", "InConditionCount");
                if (!string.IsNullOrEmpty(readString) && int.TryParse(readString, out ival))
                { _InConditionCount = ival; }
                readString = INIFile.ReadINIValue(Cal2FileSystem.Instance.VentConfigFile, "Liquid", "VentTimeout");
                if (!string.IsNullOrEmpty(readString) && int.TryParse(readString, out ival))
                { _VentTimeout = ival; }

                // Only the integer 1 enables system venting; any other integer, such as 0 or 2,
                // disables it, and a value that does not parse leaves the flag as it was.
                readString = INIFile.ReadINIValue(Cal2FileSystem.Instance.VentConfigFile, "Liquid", "IsSystemVentEnable");
                if (!string.IsNullOrEmpty(readString) && int.TryParse(readString, out ival))
                { _IsSystemVentEnable = ival == 1; }
            }
        }

        #endregion
    }
}
