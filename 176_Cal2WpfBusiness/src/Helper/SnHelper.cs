/*
 * Fills in an empty record number or certificate number on a calibration record, and never
 * overwrites a value that is already set. A record number comes from a priority chain: the unit's
 * own user record number, then one of several global modes (order number, a chosen field, or the
 * serial-number tables queried by business type), and finally a user plugin. Certificate numbers
 * either copy the record number or come from a separate serial field, with a timestamp fallback so
 * they are never left empty. The CalibrationRecord and Certificate overloads wrap their input in
 * CertificateExcelInfo and delegate. SetRecordNo must run before SetCertNo when the record number
 * is used as the certificate number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Cal2.Core;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Selbera.Domain.Thermology;

namespace Cal2.Wpf.Business.Helper
{
    public class SnHelper
    {
        /// <summary>
        /// 根据设置给手动添加的记录号赋值，送修编号优先级>领用单编号优先级>序列号自动生成类优先级
        /// </summary>
        /// <param name="calibrationRecord">送修数据</param>
        public static void SetRecordNoForManualNewRecord(CalibrationRecord calibrationRecord)
        {
            // Used for records added by hand. Unlike SetRecordNo, it takes no prefix and has a
            // different serial-number fallback.
            var calibrationInfo = calibrationRecord.CalibrationInfo;
            //判断是否已经有编号，有则不需要赋值
            if (!string.IsNullOrEmpty(calibrationInfo.RecordNo))
            {
                return;
            }


            var uutBaseInfo = calibrationRecord.UUTInfo;
            // A user-supplied record number on the unit always wins over every generated one.
            if (!string.IsNullOrEmpty(uutBaseInfo.UserRecordNo))
            {
                calibrationInfo.RecordNo = uutBaseInfo.UserRecordNo;
            }
            else
            {
                if (GlobalParam.Instance.IsEnableOrderNoAsRecordNo)
                {
                }
                else if (GlobalParam.Instance.IsUseSpecificFieldAsRecordNo)
                {
                    // A null selected field leaves RecordNo null.
                    var selectedField = GlobalParam.Instance.SelectedRecordNoField;
                    calibrationInfo.RecordNo = selectedField?.GetDutBaseInfoPropertyValue<string>(uutBaseInfo);
                }
                else if (!Cal2.UserPlugs.UserPlugsBase.UserPluginProfile.EnabledGetRecordNo)
                {
                    /* 根据业务类型，获取记录号的自定义字段 */
                    List<int> serialFieldIDs = null;
                    // Maps business type to serial field IDs: 200 gives {500200}, an unknown ID
                    // such as 150 gives {500}. A null CalibrationInfo or BusinessType throws
                    // inside the try and also falls back to {500}.
                    try
                    {
                        switch (calibrationRecord.CalibrationInfo.BusinessType.TypeID)
                        {
                            case 100: serialFieldIDs = new List<int> { 500100 }; break;
                            case 200: serialFieldIDs = new List<int> { 500200 }; break;
                            case 300: serialFieldIDs = new List<int> { 500300 }; break;
                            default: serialFieldIDs = new List<int> { 500 }; break;
                        }
                    }
                    catch { serialFieldIDs = new List<int> { 500 }; }

                    // The record itself is the data source for text functions in the serial-number
                    // template. Only the first returned number is used.
                    var dutSerialNumberQueryArgs = new DutSerialNumberQueryArgs { ClassID = uutBaseInfo.UUTType.ClassID, DutTypeID = uutBaseInfo.UUTType.UUTTypeID, DutName = uutBaseInfo.UUTName, IsUpdate = true, SerialFieldIDs = serialFieldIDs,
                        Handlers = new SerialNumberHandlers{ TextFunctionDataSource = calibrationRecord } };
                    var snAssignToDUT = SerialNumberDAO.GetSerialNumber(dutSerialNumberQueryArgs).FirstOrDefault();

                    /* 如果Consignation号被用完了，应该要继续获取UUT对应的SN */
                    if (snAssignToDUT == null)
                    {
                        // If the business-specific query gives nothing, a second lookup by class,
                        // type and unit name is tried before giving up.
                        snAssignToDUT = SerialNumberDAO.GetUUTRecordNo(uutBaseInfo.UUTType.ClassID, uutBaseInfo.UUTType.UUTTypeID, uutBaseInfo.UUTName);
                    }
                  
                    if (null != snAssignToDUT)
                    {
                        // The stored string is taken from PreviousSerialNumber and run through
                        // text-function evaluation against the record before it becomes the record
                        // number.
                        var snIntnal = TextFunctionAssist.EvaluateTextFunction(calibrationRecord, snAssignToDUT.PreviousSerialNumber.CurrentSerialNumberString);
                        calibrationInfo.RecordNo = snIntnal;
                    }
                    else
                        calibrationInfo.RecordNo = string.Empty;
                }
                else
                {
                    // Reached only when the plugin profile enables record-number retrieval, so the
                    // plugin supplies the value for this unit type.
                    calibrationInfo.RecordNo = Cal2.Wpf.Business.Base.UserPlugin.UserPluginHelper.GetRecordNo(uutBaseInfo.UUTType);
                }
            }
        }


        /// <summary>
        /// 设置记录号，送修编号优先级>领用单编号优先级>序列号自动生成类优先级
        /// </summary>
        /// <param name="calibrationRecord">送修数据</param>
        /// <param name="prefix">记录号前缀</param>
        public static void SetRecordNo(CalibrationRecord calibrationRecord, string prefix = null)
        {
            // Returns at once if a record number exists. Otherwise it wraps the record and passes
            // the prefix on.
            var calibrationInfo = calibrationRecord.CalibrationInfo;
            if (string.IsNullOrEmpty(calibrationInfo.RecordNo))
            {
                CertificateExcelInfo certificateExcelInfo = new CertificateExcelInfo(calibrationRecord);
                SetRecordNo(certificateExcelInfo, prefix);
            }
        }

        /// <summary>
        /// 设置记录号，送修编号优先级>领用单编号优先级>序列号自动生成类优先级
        /// </summary>
        /// <param name="certificateExcelInfo">包含送修单和当前证书数据的包裹类型</param>
        /// <param name="prefix">记录号前缀</param>
        public static void SetRecordNo(CertificateExcelInfo certificateExcelInfo,string prefix = null)
        {
            // Uses the same priority chain as the manual variant. The differences are that
            // order-number mode is handled, a failed lookup is retried with field IDs {500}, and
            // the prefix is applied.
            var calibrationInfo = certificateExcelInfo.Record.CalibrationInfo;
            if (string.IsNullOrEmpty(calibrationInfo.RecordNo))
            {
                var uutBaseInfo = certificateExcelInfo.Record.UUTInfo;
                if (!string.IsNullOrEmpty(uutBaseInfo.UserRecordNo))
                {
                    calibrationInfo.RecordNo = uutBaseInfo.UserRecordNo;
                }
                else
                {
                    if (GlobalParam.Instance.IsEnableOrderNoAsRecordNo)
                    {
                        // Generates from the consignation number. If the unit has none, RecordNo
                        // stays empty and no prefix is added.
                        if (!string.IsNullOrEmpty(uutBaseInfo.ConsignationNo))
                            calibrationInfo.RecordNo = SnGeneratorDAO.Generate(SnGeneratorType.CalRecord, uutBaseInfo.ConsignationNo);
                    }
                    else if (GlobalParam.Instance.IsUseSpecificFieldAsRecordNo)
                    {
                        var selectedField = GlobalParam.Instance.SelectedRecordNoField;
                        calibrationInfo.RecordNo = selectedField?.GetDutBaseInfoPropertyValue<string>(uutBaseInfo);
                    }
                    else if (!Cal2.UserPlugs.UserPlugsBase.UserPluginProfile.EnabledGetRecordNo)
                    {
                        /* 根据业务类型，获取记录号的自定义字段 */
                        List<int> serialFieldIDs = null;
                        try
                        {
                            switch (certificateExcelInfo.Record.CalibrationInfo.BusinessType.TypeID)
                            {                                     
                                case 100: serialFieldIDs = new List<int> { 500100 }; break;
                                case 200: serialFieldIDs = new List<int> { 500200 }; break;
                                case 300: serialFieldIDs = new List<int> { 500300 }; break;
                                default: serialFieldIDs = new List<int> { 500 }; break;
                            }
                        }
                        catch { serialFieldIDs = new List<int> { 500 }; }

                        var dutSerialNumberQueryArgs = new DutSerialNumberQueryArgs
                        {
                            ClassID = uutBaseInfo.UUTType.ClassID, DutTypeID = uutBaseInfo.UUTType.UUTTypeID, DutName = uutBaseInfo.UUTName, IsUpdate = true, SerialFieldIDs = serialFieldIDs,
                            Handlers = new SerialNumberHandlers { TextFunctionDataSource = certificateExcelInfo }
                        };
                        var snAssignToDUT = SerialNumberDAO.GetSerialNumber(dutSerialNumberQueryArgs).FirstOrDefault();
                        // Retries with the generic field list. When the first list was already
                        // {500}, the same query simply runs again.
                        if (null == snAssignToDUT) 
                        {
                            dutSerialNumberQueryArgs.SerialFieldIDs = new List<int>() { 500 };
                            snAssignToDUT = SerialNumberDAO.GetSerialNumber(dutSerialNumberQueryArgs).FirstOrDefault();
                        }
                        if (null != snAssignToDUT)
                        {
                            // Unlike the manual variant, the string is used as stored, without
                            // text-function evaluation here.
                            calibrationInfo.RecordNo = snAssignToDUT.PreviousSerialNumber.CurrentSerialNumberString;
                        }
                        else
                            calibrationInfo.RecordNo = string.Empty;
                    }
                    else
                    {
                        calibrationInfo.RecordNo = Cal2.Wpf.Business.Base.UserPlugin.UserPluginHelper.GetRecordNo(uutBaseInfo.UUTType);
                    }
                }

                // Applied after whichever branch produced the value, including the user record
                // number. Example: "R001" with prefix "A-" becomes "A-R001". An empty result gets
                // no prefix.
                if (!string.IsNullOrEmpty(calibrationInfo.RecordNo) && !string.IsNullOrEmpty(prefix)) calibrationInfo.RecordNo = prefix + calibrationInfo.RecordNo;
            }
        }

        /// <summary>
        /// Skips work if the record already has a certificate number. Otherwise it wraps the record
        /// and delegates.
        /// </summary>
        public static void SetCertNo(CalibrationRecord calibrationRecord)
        {
            var calibrationInfo = calibrationRecord.CalibrationInfo;
            if (string.IsNullOrEmpty(calibrationInfo.CertificateNo))
            {
                CertificateExcelInfo certificateExcelInfo = new CertificateExcelInfo(calibrationRecord);
                SetCertNo(certificateExcelInfo);
            }
        }
        /// <summary>
        /// 证书号自动生成
        /// </summary>
        public static void SetCertNo(Certificate certificate)
        {
                // Same guard as the record overload, but the wrapper is built from the certificate
                // and its calibration record.
                var calibrationInfo = certificate.CalRecord.CalibrationInfo;
                if (string.IsNullOrEmpty(calibrationInfo.CertificateNo))
                {
                    CertificateExcelInfo certificateExcelInfo = new CertificateExcelInfo(certificate);
                    SetCertNo(certificateExcelInfo);
                }
        }
        /// <summary>
        /// 证书号自动生成
        /// </summary>
        public static void SetCertNo(CertificateExcelInfo certificateExcelInfo)
        {
             // The number is written to the Certificate first and then copied to the calibration
             // info and the source calibration data, so all three agree.
             var calibrationInfo = certificateExcelInfo.Record.CalibrationInfo;
            if (string.IsNullOrEmpty(calibrationInfo.CertificateNo))
            {
                Certificate certificate = certificateExcelInfo.Certificate;
                if (GlobalParam.Instance.IsUseRecordNoAsCertNo)
                {

                    // Copies the record number only if one exists. An empty RecordNo falls through
                    // to the timestamp fallback below unless the certificate already has a CertNo.
                    if (!string.IsNullOrEmpty(calibrationInfo.RecordNo))
                        certificate.CertNo = calibrationInfo.RecordNo;

                }
                else
                {
                    // Uses serial field 600 and, unlike the record-number path, the current serial
                    // string rather than the previous one.
                    List<int> serialFieldIDs = new List<int> { 600 };
                    var uutBaseInfo = certificateExcelInfo.Record.UUTInfo;
                    var dutSerialNumberQueryArgs = new DutSerialNumberQueryArgs { ClassID = uutBaseInfo.UUTType.ClassID, DutTypeID = uutBaseInfo.UUTType.UUTTypeID, DutName = uutBaseInfo.UUTName, IsUpdate = true, SerialFieldIDs = serialFieldIDs,
                        Handlers = new SerialNumberHandlers { TextFunctionDataSource = certificateExcelInfo } };
                    var snAssignToDUT = SerialNumberDAO.GetSerialNumber(dutSerialNumberQueryArgs).FirstOrDefault();
                    if (null != snAssignToDUT)
                    {
                        certificate.CertNo = snAssignToDUT.CurrentSerialNumberString;
                    }
                }
                // Guarantees a non-empty number: "N/A" followed by the local time as
                // yyyyMMddHHmmssfff, 17 digits down to milliseconds.
                if (string.IsNullOrEmpty(certificate.CertNo))
                {
                    certificate.CertNo = "N/A" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
                }
                    calibrationInfo.CertificateNo = certificate.CertNo;

                
                //溯源的校准数据SourceCalData的CertNo也使用该证书号
                var calSourceData = certificateExcelInfo.Record.SourceCalData;
                if (null != calSourceData)
                {
                    calSourceData.CertNo = certificate.CertNo;
                }
            }
        }

    }
}
