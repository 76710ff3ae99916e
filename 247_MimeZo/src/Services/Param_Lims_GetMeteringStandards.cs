/*
 * Groups paging, ordering, certificate-number, name and code filters into one parameter object;
 * every field is nullable, so each may be left unset.
 */
namespace MimeZo.Services
{
    public class Param_Lims_GetMeteringStandards
    {
        public long? PageNum { get; set; }
        public long? PageSize { get; set; }
        public string OrderBy { get; set; }
        public string StandardCerNo { get; set; }
        public string SocCerNo { get; set; }
        public string StandardName { get; set; }
        public string StandardNameE { get; set; }
        public string Code { get; set; }
    }
}
