using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// Restarts the program (after a database, licence or account change).
    /// </summary>
    public static class ACalApplicationHelper
    {
        /// <summary>
        /// The argument a restarted program gets, so that its single-instance guard lets it start
        /// while the old one is still closing.
        /// </summary>
        public const string RestartArguments = "-restart";

        /// <summary>
        /// Starts the program again with the same arguments and <see cref="RestartArguments"/>,
        /// then ends this one: at once when <paramref name="isExitImmediately"/> is true, else by
        /// shutting the application down (its windows close as usual).
        /// </summary>
        public static void Restart(bool isExitImmediately)
        {
            string[] args = System.Environment.GetCommandLineArgs().Skip(1).Where(a => a != RestartArguments).ToArray();
            string arguments = RestartArguments + (args.Length > 0 ? " " + string.Join(" ", args.Select(a => "\"" + a + "\"")) : string.Empty);
            Process.Start(Process.GetCurrentProcess().MainModule.FileName, arguments);

            if (isExitImmediately || Application.Current == null)
            {
                System.Environment.Exit(0);
            }
            else
            {
                Application.Current.Shutdown();
            }
        }
    }
}
