/*
 * Counts stored instrument records that share one property value with a given record, reading that
 * value by reflection and then applying one of seven fixed equality filters chosen by the property
 * name.
 */
using Cal2;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using System;
using System.Data.Entity;
using System.Linq;
using System.Windows;

namespace Cal2.DataAccess.DataClass
{
    public partial class UUTDAO
    {
        /// <summary>
        /// 计量器具属性
        /// </summary>
        /// <param name="u"></param>
        /// <param name="PorpertyName"></param>
        /// <returns></returns>
        public static int CalTool_GetMatchItemCountByOneProperty(UUT u, string PorpertyName)
        {
            int nCount = 0;

            //获取属性值
            object propertyValue = u.GetType().GetProperty(PorpertyName).GetValue(u, null);
            // A null value returns 0 at once, so no query is run.
            if (propertyValue == null)
            {
                return nCount;
            }

            using (Cal2Context db = Cal2Context.CreateInstance(false))
            {
                // Rows whose IsDelete is true are excluded, and the given record counts itself if
                // it is stored and not deleted.
                var uuts = db.UUTs.Where(t => t.IsDelete != true);
                // A name other than these seven adds no filter, so the result is then the count of
                // every record not marked deleted.
                if (PorpertyName.Equals("FactoryNo"))
                {
                    uuts = uuts.Where(t => t.FactoryNo == u.FactoryNo);
                }

                if (PorpertyName.Equals("SampleNo"))
                {
                    uuts = uuts.Where(t => t.SampleNo == u.SampleNo);
                }

                if (PorpertyName.Equals("ConsignationNo"))
                {
                    uuts = uuts.Where(t => t.ConsignationNo == u.ConsignationNo);
                }

                if (PorpertyName.Equals("Name"))
                {
                    uuts = uuts.Where(t => t.Name == u.Name);
                }

                if (PorpertyName.Equals("ReserveNoOne"))
                {
                    uuts = uuts.Where(t => t.ReserveNoOne == u.ReserveNoOne);
                }

                if (PorpertyName.Equals("ReserveNoTwo"))
                {
                    uuts = uuts.Where(t => t.ReserveNoTwo == u.ReserveNoTwo);
                }

                if (PorpertyName.Equals("Remark"))
                {
                    uuts = uuts.Where(t => t.Remark == u.Remark);
                }

                uuts.Load();
                // The context is new, so Local holds just the rows loaded here and its Count is
                // the match count.
                nCount = db.UUTs.Local.Count;
            }

            return nCount;
        }

        /// <summary>
        /// Null when there is no current application or it does not implement IApp.
        /// </summary>
        private static IApp _App = Application.Current as IApp;

        private static bool _SynchronizeDicData = false;
    }
}
