/*
 * Holds the main window, which shows the plotter page in its frame and routes a file to the first
 * page whose extension list matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.IO;


using ZenriNo.Pages;
using ZenriNo.Interfaces;

namespace ZenriNo
{
    /// <summary>
    /// Interaction logic for ZenriNoMainWindow.xaml
    /// </summary>
    public partial class ZenriNoMainWindow : Window
    {
        List<System.Windows.Controls.Page> _Pages;

        Cal2Chart2DPlotterPage _Cal2Chart2DPlotterPage;

        public ZenriNoMainWindow()
        {
            InitializeComponent();


            _Cal2Chart2DPlotterPage = new Cal2Chart2DPlotterPage();


            // List order decides which page wins when several list the same extension, and every
            // entry must implement IOpenFile for the cast in Open.
            _Pages = new List<Page>() { _Cal2Chart2DPlotterPage };

        }

        public void Open(string fullFilePath)
        {
            // A missing file, like an unmatched extension, is ignored without any message.
            if (!File.Exists(fullFilePath)) return;

            string extension = System.IO.Path.GetExtension(fullFilePath).ToLower();

            IOpenFile openFile = null;

            foreach (IOpenFile page in _Pages)
            {
                List<string> extsList = page.SupportedExtensions;

                if (extsList.Contains(extension))
                {
                    openFile = page;

                    break;
                }
            }

            if (openFile != null) openFile.OpenFile(fullFilePath);
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Shows the same instance that Open loaded, so data opened earlier appears here.
            PART_Frame.Navigate(this._Cal2Chart2DPlotterPage);
        }
    }
}
