/*
 * Loads the barometric-pressure readings whose DeviceID equals the given SN, newest Time first,
 * through a context from Cal2Context.CreateInstance(false). It returns that context's Local
 * collection of them. An SN that matches no reading gives an empty collection.
 */
using System.Linq;
using System.Data.Entity;
using System.Collections.ObjectModel;

using Cal2.Core;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess;

namespace Cal2.DataAccess.Config
{
    /// <summary>
    /// 環控大氣壓力數據 (Environment_BarometricPressure) 資料存取物件
    /// </summary>
    public class Environment_BarometricPressureDAO
    {
        /// <summary>
        /// 取出指定 SN的環控大氣壓力數據
        /// </summary>
        /// <param name="SN">環控設備代碼</param>
        /// <returns>環控大氣壓力數據</returns>
        public static ObservableCollection<Environment_BarometricPressure> GetDataBySN(string SN)
        {
            using (Cal2Context dbCtx = Cal2Context.CreateInstance(false))
            {
                dbCtx.Environment_BarometricPressures.Where(t => t.DeviceID == SN).OrderByDescending(t => t.Time)
                    .Load();
                return dbCtx.Environment_BarometricPressures.Local;
            }//end using
        }
    }
}
