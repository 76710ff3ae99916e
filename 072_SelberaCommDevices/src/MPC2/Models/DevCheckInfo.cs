/*
 * Carries a check result as an integer Code plus ErrorStr and Info text.
 */
namespace Selbera.Comm.Devices.MPC2.Models
{
    public class DevCheckInfo
    {
        public string ErrorStr { get; set; }

        public int Code { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string Info { get; set; }
    }
}
