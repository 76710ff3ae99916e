/*
 * Declares an empty converter class with no members or behavior.
 */
using MimeZo.Copilot;


namespace MimeZo.Dto.ContractConverters
{
    public class DUTQueryRequestByConditionConverter
    {
    }
}
