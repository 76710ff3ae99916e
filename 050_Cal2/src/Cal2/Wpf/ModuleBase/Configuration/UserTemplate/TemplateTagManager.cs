/*
 * Turns raw tag values read from the database into one of the predefined template-tag instances.
 * It does this by passing them to the lookup method of whichever tag class is requested. The
 * generic overload only casts the result of the non-generic one. Both therefore return null when
 * the type is not recognised, when no fields are given, or when the tag class finds no match.
 */
using System;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    /// <summary>
    /// 用来处理TemplateTag动态实例化的过程，可以通过这里来获取TemplateTag的对象实例
    /// </summary>
    public class TemplateTagManager
    {

        /// <summary>
        /// 根据DB的Tag字段，选择合适的Tag实例化。
        /// 一个单字段可以对应一个TemplateTag，例如PrinterModel类型
        /// 多个字段可以对应一个TemplateTag，例如SubType、Culture类型
        /// </summary>
        /// <typeparam name="T">预返回类型</typeparam>
        /// <returns>返回合适的模板Tag</returns>
        public static T FitTagForDBFields<T>(params object[] dbFields) where T : TemplateTagBase
        {
            T tag = default(T);
            Type type = typeof(T);
            // The as cast yields null instead of throwing when the returned tag is not a T.
            tag = FitTagForDBFields(type, dbFields) as T;
            return tag;
        }

        /// <summary>
        /// 根据DB的Tag字段，选择合适的Tag实例化。
        /// 一个单字段可以对应一个TemplateTag，例如PrinterModel类型
        /// 多个字段可以对应一个TemplateTag，例如SubType、Culture类型
        /// </summary>
        /// <returns>返回合适的模板Tag</returns>
        public static TemplateTagBase FitTagForDBFields(Type templateTagType, params object[] dbFields)
        {
            TemplateTagBase tag = null;
            // A null or empty field array skips every branch and the method returns null.
            if (dbFields != null && dbFields.Length > 0)
            {
                // Types are compared with ==, so a subclass of a listed tag type matches none of
                // the branches and gets null. The single-field classes receive only dbFields[0]
                // and ignore any further values. The category and sub-type classes receive the
                // whole array because they match on more than one column.
                if (templateTagType == typeof(TemplateTagBusiness))
                {
                    tag = TemplateTagBusiness.FitTagForField(dbFields[0]);
                }
                else if (templateTagType == typeof(TemplateTagCalibration))
                {
                    tag = TemplateTagCalibration.FitTagForField(dbFields[0]);
                }
                else if (templateTagType == typeof(TemplateTagCategory))
                {
                    tag = TemplateTagCategory.FitTagForFields(dbFields);
                }
                else if (templateTagType == typeof(TemplateTagCertificateElement))
                {
                    tag = TemplateTagCertificateElement.FitTagForField(dbFields[0]);
                }
                else if (templateTagType == typeof(TemplateTagCulture))
                {
                    tag = TemplateTagCulture.FitTagForField(dbFields[0]);
                }
                else if (templateTagType == typeof(TemplateTagSubType))
                {
                    tag = TemplateTagSubType.FitTagForFields(dbFields);
                }
                else if (templateTagType == typeof(TemplateTagPrinterModel))
                {
                    tag = TemplateTagPrinterModel.FitTagForField(dbFields[0]);
                }
            }
            return tag;
        }
    }
}
