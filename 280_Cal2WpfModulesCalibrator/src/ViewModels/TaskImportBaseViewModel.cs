/*
 * Base view model for task import assistants, giving derived classes four bindable display strings
 * and overridable hooks. Each setter goes through SetPropertyValue with its own property name so
 * bound views refresh. Derived classes turn on calibrator querying by overriding
 * SupportQueryCalibratorData and QueryCalibratorData. They also supply the record-number prefix
 * that SetRecordNo passes on. FillInSerialNumbers binds serial numbers to a text-function helper
 * resolved from the service locator.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Proxies;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Helper;
using Cal2.Device.Interfaces;
using Cal2.MetrologyBase;
using Cal2.DataAccess;
using Cal2.Core.Services;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels
{
    public class TaskImportBaseViewModel : ViewModel
    {
        public String SoftwarePicture
        {
            get { return _SoftwarePicture; }
            set { SetPropertyValue(ref _SoftwarePicture, value, "SoftwarePicture"); }
        }

        public String Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, "Name"); }
        }

        public String SN
        {
            get { return _SN; }
            set { SetPropertyValue(ref _SN, value, "SN"); }
        }

        public String Version
        {
            get { return _Version; }
            set { SetPropertyValue(ref _Version, value, "Version"); }
        }

        /// <summary>
        /// Starts as the global logo path, so the picture binding has an image before a derived
        /// class assigns one.
        /// </summary>
        private String _SoftwarePicture = GlobalParam.ACalLogoPath;
        private String _Name;
        private String _SN;
        private String _Version;


        public TaskImportBaseViewModel()
        { }

        /// <summary>
        /// Defaults to false with an empty QueryCalibratorData, so a derived class must override
        /// both to support querying.
        /// </summary>
        public virtual bool SupportQueryCalibratorData
        {
            get { return false; }
        }

        public virtual void QueryCalibratorData()
        {
        }

        //对于从ATC/APC/TAU导出, 这个值一定为空
        public virtual string RecordNoPrefix
        {
            get { return ""; }
        }

        public virtual void SetRecordNo(CalibrationRecord calibrationRecord)
        {
            var calibrationInfo = calibrationRecord.CalibrationInfo;
            // SnHelper is called with the prefix only when the record number is null or empty; an
            // existing number is left as it is.
            if (string.IsNullOrEmpty(calibrationInfo.RecordNo))
            {
                var certificate = new CertificateExcelInfo(calibrationRecord);
                SnHelper.SetRecordNo(certificate, RecordNoPrefix);
            }
        }


        /// <summary>
        /// 根据文本函数替换表达式中的文本函数
        /// </summary>
        /// <param name="serialNumbers"></param>
        /// <param name="textFunctionDataSource"></param>
        public virtual void FillInSerialNumbers(IEnumerable<SerialNumber> serialNumbers, object textFunctionDataSource)
        {
            ITextFunctionAssist textFunctionAssist = ServiceLocator.Instance.Resolve<ITextFunctionAssist>();
            // The data source is set before the helper is handed to the serial numbers, which all
            // receive this one resolved instance.
            textFunctionAssist.SetDataSource(textFunctionDataSource);
            SerialNumber.SetTextFunctionHandler(serialNumbers, textFunctionAssist);
        }



    }
}
