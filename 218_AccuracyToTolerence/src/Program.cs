/*
 * Entry point. It reads optional KEY=value command-line arguments for language and company,
 * applies them to a MyApplication instance, then runs the main window.
 */
using System;
using System.Windows;

namespace AccuracyToTolerence
{
    class Program
    {
        /// <summary>   
        /// 应用程序的主入口点。    
        /// </summary>   
        [STAThread]
        private static void Main(params string[] args)
        {
            // Both default to "", which selects language detection from the system culture and the
            // non-ConST lists.
            string language = "";
            string companyName = "";
            //[FULL_PATH, ACAL_TOOL_RUN_MODE=, ACAL_TOOL_LANGUAGE=, ACAL_TOOL_COMPANY=]

            for (int i = 0; i < args.Length; i++)
            {
                // Matches on the prefix; if a key appears more than once, the last one wins.
                // Replace removes every occurrence of the prefix text, not only the leading one.
                if (args[i].StartsWith("ACAL_TOOL_LANGUAGE="))
                {
                    language = args[i].Replace("ACAL_TOOL_LANGUAGE=", "");
                }
                if (args[i].StartsWith("ACAL_TOOL_COMPANY="))
                {
                    companyName = args[i].Replace("ACAL_TOOL_COMPANY=", "");
                }
            }

            MyApplication application = new MyApplication();

            // Must run before SetAuthority, because SetAuthority first touches Gauge, whose static
            // constructor reads names from the dictionary loaded here.
            application.SetCulture(language);
            application.SetAuthority(companyName);
            application.Run(new AccuracyToTolerenceView());
        }
    }
}
