/*
 * Copies property values from one object to another by reflection. It works either between objects
 * of the identical type or by matching property names and type names across different types.
 */
using System;
using System.Reflection;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// 工具类
    /// </summary>
    internal class Serialize
    {
        #region 序列化

        public Serialize()
        {
        }

        /// <summary>
        /// 拷贝所有属性值
        /// </summary>
        /// <param name="srcObj"></param>
        /// <param name="destObj"></param>
        /// <param name="isTypeEqual"></param>
        /// <returns></returns>
        public static bool CopyPropertyValue(object srcObj, object destObj, bool isTypeEqual)
        {
            try
            {
                Type srcType = srcObj.GetType();
                Type destType = destObj.GetType();
                // In same-type mode, objects of different types are left untouched and the method
                // still returns true.
                if (isTypeEqual)//两个Object的字段架构相同
                {
                    if (srcType.Equals(destType))
                    {
                        PropertyInfo[] srcPIs = srcType.GetProperties(); //获取类型成员。
                        for (int i = 0; i < srcPIs.Length; i++)   //这里是根据属性个数来循环取得属性的信息。
                        {
                            if (srcPIs[i].CanRead && srcPIs[i].CanWrite)
                            {
                                object[] index = null;
                                object srcValue = srcPIs[i].GetValue(srcObj, index);
                                srcPIs[i].SetValue(destObj, srcValue, null);
                            }
                        }
                    }
                }
                else
                {
                    PropertyInfo[] infoForSource = srcType.GetProperties();
                    PropertyInfo[] infoForDest = destType.GetProperties();
                    for (int i = 0; i < infoForSource.Length; i++)
                    {
                        string propertyName = infoForSource[i].Name;
                        // Every source property is compared with every destination property. A
                        // copy needs the same name, the same full type name, a readable source and
                        // a writable destination, so a property missing on either side is skipped.
                        for (int j = 0; j < infoForDest.Length; j++)
                        {
                            //以原对象为主
                            if (infoForDest[j].Name == propertyName && infoForDest[j].CanWrite && infoForSource[i].CanRead
                                 && infoForSource[i].PropertyType.FullName == infoForDest[j].PropertyType.FullName)
                            {
                                infoForDest[j].SetValue(destObj, infoForSource[i].GetValue(srcObj, null), null);
                            }
                        }
                    }
                }
                return true;
            }
            catch
            {
                // Any exception, such as one from an indexed property or a throwing setter, ends
                // the copy and returns false. Values already written stay written.
                return false;
            }
        }
        #endregion
    }
}
