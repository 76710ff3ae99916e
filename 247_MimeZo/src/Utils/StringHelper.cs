/*
 * Declares an empty helper class with only a parameterless constructor.
 */
namespace MimeZo.Utils
{

    public class StringHelper
    {
        public StringHelper()
        {
        }
    }
}
