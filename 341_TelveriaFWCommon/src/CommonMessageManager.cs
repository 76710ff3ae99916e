/*
 * Supplies the text that CommonMessage's static fields hold, via GetMessage.
 */
using System.Resources;

namespace Telveria.FW.Common
{
    public class CommonMessageManager
    {
        public static string GetMessage(string messageID)
        {
            return "";
        }
    }
}
