/*
 * Reads and writes the certificate numbering record in the tb_CertNumber table. The dictionary
 * overload of UpdateCertNo maps fixed keys to SQLite parameters and hands them to the array
 * overload, which updates the row named by @ID. GetCertificateNo and UpdateCertificateNumber work
 * only on the fixed row ID=1. The first loads the prefix, next number, postfix and length into a
 * CertificateNumber, and the second adds one to the next number. UpdateCertNo rethrows errors and
 * UpdateCertificateNumber reports them as false, while the reader swallows them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Data.SQLite;
using Telveria.FW.Common;
using Telveria.FW.DAO;
using Telveria.FW.BaseDAO;

namespace Telveria.FW.Controller
{
    /// <summary>
    /// 功能描述:此类主要是用来更新证书编号
    /// </summary>
    public class CertificateController
    {
        /// <summary>
        /// 更新证书编号
        /// </summary>
        /// <param name="paraList"></param>
        /// <returns></returns>
        public bool UpdateCertNo(Dictionary<string,object> paraList)
        {
            // RetValue is the constant true; a null dictionary returns its negation, false,
            // without touching the database.
            const bool RetValue = true;
            try
            {
                if (paraList == null)
                {
                    //if null, return false
                    return !RetValue;
                }
             
                List<SQLiteParameter> paralist=new List<SQLiteParameter>();
          
                SQLiteParameter para = new SQLiteParameter("@Prefix", DbType.String);
                // Each value is read by a fixed lowercase key (prefix, postfix, certnextno,
                // certlength, id); a missing key throws KeyNotFoundException, which the catch
                // rethrows.
                para.Value = paraList["prefix"];
                paralist.Add(para);

                para = new SQLiteParameter("@Postfix", DbType.String);
                para.Value = paraList["postfix"];
                paralist.Add(para);

                para = new SQLiteParameter("@NextCertificateNo", DbType.Int32);
                para.Value = paraList["certnextno"];
                paralist.Add(para);

                para = new SQLiteParameter("@CertLength", DbType.Int32);
                para.Value = paraList["certlength"];
                paralist.Add(para);

                para = new SQLiteParameter("@ID", DbType.Int32);
                // Only id is cast to int, which unboxes and throws InvalidCastException unless the
                // stored object is a boxed int; the other values go to their parameters as given.
                para.Value = (int)paraList["id"];

                paralist.Add(para);

                // Delegates to the array overload, which builds and runs the UPDATE.
                return UpdateCertNo(paralist.ToArray());
            }
                
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// 修改证书编号
        /// </summary>
        /// <param name="paramArray">参数字典值</param>
        /// <returns></returns>
        public bool UpdateCertNo(SQLiteParameter[] paramArray)
        {
            try
            {
                StringBuilder sqlString = new StringBuilder();
                sqlString.AppendLine(" UPDATE  tb_CertNumber  SET  ");
                sqlString.AppendLine(" Prefix =  @Prefix,  ");
                sqlString.AppendLine(" Postfix =  @Postfix,  ");
                sqlString.AppendLine(" NextCertificateNo =  @NextCertificateNo,  ");
                sqlString.AppendLine(" CertLength =  @CertLength ");
                sqlString.AppendLine(" WHERE  ID = @ID   ");

                int intRetValue = SQLiteDataHelper.ExecuteSql(sqlString.ToString(), paramArray);

                // Only a return value of exactly 1 counts as success; 0 or any other count gives
                // false.
                if (intRetValue == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// 获得当前的证书
        /// </summary>
        /// <returns></returns>
        public CertificateNumber GetCertificateNo()
        {
            // The result object is created before the try, so if a query throws, the exception is
            // dropped and the object is returned with the fields read so far and defaults for the
            // rest.
            CertificateNumber certificateNo = new CertificateNumber();
            try
            {
                //获得当前的证书编号
                Object objCertNo = SQLiteDataHelper.GetSingle("select NextCertificateNo from tb_CertNumber where ID=1");

                // All four reads target the fixed row ID=1, each as a separate single-value query.
                certificateNo.CertNumber = SQLiteDataHelper.GetCurrectIntValue(objCertNo);

                Object objPreFix = SQLiteDataHelper.GetSingle("select Prefix from tb_CertNumber where ID=1");

                certificateNo.Prefix = SQLiteDataHelper.GetCurrectStringValue(objPreFix);

                Object objPostFix = SQLiteDataHelper.GetSingle("select Postfix from tb_CertNumber where ID=1");

                certificateNo.PostFix = SQLiteDataHelper.GetCurrectStringValue(objPostFix);

                Object objCertLength = SQLiteDataHelper.GetSingle("select CertLength from tb_CertNumber where ID=1");

                certificateNo.CertLength = SQLiteDataHelper.GetCurrectIntValue(objCertLength);

            }
            catch
            {
            }
            return certificateNo;
        }

        /// <summary>
        /// 更新当前的证书编号，当保存到数据库的时候要更新当前的证书编号，数据加1，前缀和后缀不变
        /// </summary>
        /// <returns></returns>
        public bool UpdateCertificateNumber()
        {
            try
            {
                //获得当前的证书编号
                Object objCertNo = SQLiteDataHelper.GetSingle("select NextCertificateNo from tb_CertNumber where ID=1");

                int iCertNo = SQLiteDataHelper.GetCurrectIntValue(objCertNo);

                //加1后更新
                iCertNo = iCertNo + 1;

                // The incremented value, e.g. 41 becoming 42, is built into the SQL text, and
                // prefix, postfix and length stay untouched; the ExecuteSql result is not checked,
                // so true is returned whenever no exception occurs.
                SQLiteDataHelper.ExecuteSql("update tb_CertNumber set NextCertificateNo=" + iCertNo.ToString() + " where ID=1");
            }
            catch 
            {
                // Any exception from the read or the write ends in false rather than propagating.
                return false;
                
            }

            return true;
        }
    }
}
