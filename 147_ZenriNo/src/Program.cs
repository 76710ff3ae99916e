/*
 * Starts the WPF app with the main window and opens a file first when exactly one argument is
 * given.
 */
using
System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace ZenriNo
{
    class Program
    {
        [STAThread]
        static void Main(params string[] args)
        {
            Application app = new Application();

            Window window = null;

            if (args.Length == 1)
            {
                var wnd = new ZenriNoMainWindow();

                window = wnd;
                // The file loads before Run shows the window, so the page already holds the data
                // when the window navigates to it.
                wnd.Open(args[0]);
            }
            else
            {
                window = new ZenriNoMainWindow();
            }

            app.Run(window);
        }
    }
}
