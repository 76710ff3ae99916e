/*
 * Collects a certificate's common calibration values as NPOIValue entries for the BaseInfo sheet,
 * each with a fixed row and column, and appends them to profile.Data. It reads the calibration
 * record's environment readings, calibration and due dates, fee, restriction text, business type
 * and non-pass summary. The method writes no workbook itself; it only adds to the profile's list.
 */
#region Usings

using System.Windows.Controls;
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel;
using Cal2.MetrologyBase;

using Cal2.SpreadSheet;
using Cal2.SpreadSheet.CertificateTemplate;
using NPOI.SS.UserModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Helpers;
using Cal2.Util;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows;
using Cal2.Wpf.ModuleBase.Configuration;
using System.Linq.Expressions;
using Cal2.Metro;

#endregion

namespace Cal2.Wpf.Business
{
    public partial class CertificateFileHelper
    {
        #region 证书共用的内部原子方法

        /// <summary>
        /// 证书的共同的基础数据
        /// </summary>
        private void WriteCommunalBaseInfo(Certificate cert, ref CertificateExportProfile profile)
        {
            string sheetName = "BaseInfo";
            // Custom DateTime formats: "yyyy" gives the four-digit year, while "MM" and "dd" give
            // a zero-padded two-digit month and day.
            string year = "yyyy";
            string aux = "MM";
            string day = "dd";
            // Reused for all three environment cells; each branch reassigns it before its add, so
            // no earlier reading carries over.
            string content = string.Empty;

            //环境温度
            if (!cert.CalRecord.CalibrationInfo.IsEnvironmentRange)
                content = cert.CalRecord.CalibrationInfo.Temperature + cert.CalRecord.CalibrationInfo.TemperatureUnit;
            else
                content = cert.CalRecord.CalibrationInfo.EnvitonmentTemperatureRange + cert.CalRecord.CalibrationInfo.TemperatureUnit;
            // IsEnvironmentRange selects the range text over the single reading. The unit is
            // appended with no space, so a reading of 20 with unit "℃" becomes "20℃".
            profile.Data.Add(new NPOIValue(sheetName, 45, 6, content));

            //环境湿度
            if (!cert.CalRecord.CalibrationInfo.IsEnvironmentRange)
                content = cert.CalRecord.CalibrationInfo.Humidity + "%RH";
            else
                content = cert.CalRecord.CalibrationInfo.EnvitonmentHumidityRange + "%RH";

            // Humidity always gets the literal "%RH" suffix rather than a stored unit.
            profile.Data.Add(new NPOIValue(sheetName, 46, 6, content));

            //环境大气压
            if (!cert.CalRecord.CalibrationInfo.IsEnvironmentRange)
                content = cert.CalRecord.CalibrationInfo.Atmosphere + cert.CalRecord.CalibrationInfo.AtmosphereUnit;
            else
                content = cert.CalRecord.CalibrationInfo.EnvitonmentAtmosphereRange + cert.CalRecord.CalibrationInfo.AtmosphereUnit;

            profile.Data.Add(new NPOIValue(sheetName, 47, 6, content));

            //检定日期
            profile.Data.Add(new NPOIValue(sheetName, 49, 6, cert.CalRecord.CalibrationInfo.CalibrationDate.ToString(year)));
            // The calibration date is split into separate year, month and day cells in consecutive
            // rows.
            profile.Data.Add(new NPOIValue(sheetName, 50, 6, cert.CalRecord.CalibrationInfo.CalibrationDate.ToString(aux)));
            profile.Data.Add(new NPOIValue(sheetName, 51, 6, cert.CalRecord.CalibrationInfo.CalibrationDate.ToString(day)));

            //有效日期
            if (cert.CalRecord.CalibrationInfo.DueDate.HasValue)
            {
                // Only queued when a due date exists; otherwise no entries are added for rows 53
                // to 55.
                profile.Data.Add(new NPOIValue(sheetName, 53, 6, cert.CalRecord.CalibrationInfo.DueDate.Value.ToString(year)));
                profile.Data.Add(new NPOIValue(sheetName, 54, 6, cert.CalRecord.CalibrationInfo.DueDate.Value.ToString(aux)));
                profile.Data.Add(new NPOIValue(sheetName, 55, 6, cert.CalRecord.CalibrationInfo.DueDate.Value.ToString(day)));
            }

            // Fee and restriction text are queued as they are, without formatting.
            profile.Data.Add(new NPOIValue(sheetName, 56, 6, cert.CalRecord.CalibrationInfo.CalFee));
            profile.Data.Add(new NPOIValue(sheetName, 57, 6, cert.CalRecord.CalibrationInfo.RestrictedCondition));

            //检定类型
            if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                // The business type name is written only for JJG-standard configurations.
                profile.Data.Add(new NPOIValue(sheetName, 3, 20, cert.BusinessType.TypeName));
            }
            //不符合项目
            if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SENSOR)
            {
                // P_SENSOR types put the non-pass summary at row 35; all other types use row 32,
                // same column 19.
                profile.Data.Add(new NPOIValue(sheetName, 35, 19, cert.CalRecord.CalibrationInfo.GetExpotNoPassContent()));

            }
            else {
                profile.Data.Add(new NPOIValue(sheetName, 32, 19, cert.CalRecord.CalibrationInfo.GetExpotNoPassContent()));
            }
        }
        #endregion
    }
}
