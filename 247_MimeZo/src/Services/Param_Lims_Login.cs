/*
 * Carries host, analytical model, user name and password as plain settable strings.
 */
namespace MimeZo.Services
{
    public class Param_Lims_Login
    {
        public string Host { get; set; }
        public string AnalyticalModel { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
