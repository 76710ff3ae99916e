/*
 * Hosts the chart plotter as a page and opens .acd files in it as binary data, so the main window
 * can route those files here.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.IO;

using ZenriNo.Interfaces;
using Cal2.DynamicDataDisplay.Cal2Chart2D;

namespace ZenriNo.Pages
{
    /// <summary>
    /// Interaction logic for Cal2Chart2DPlotterPage.xaml
    /// </summary>
    public partial class Cal2Chart2DPlotterPage : Page, IOpenFile
    {

        public Cal2Chart2DPlotterPage()
        {
            InitializeComponent();


            // Points the plotter at the application's base directory, once the XAML parts exist.
            this.PART_PLOTTER.ViewerApplicationBaseDirectory = AppDomain.CurrentDomain.BaseDirectory;


        }


        /// <summary>
        /// Entries are lowercase because the main window matches them against a lowercased
        /// extension.
        /// </summary>
        List<string> _SupportedExtensions = new List<string>() { ".acd" };
        public List<string> SupportedExtensions
        {
            get { return _SupportedExtensions; }
        }


        public bool OpenFile(string fullFilePath)
        {
            // Lowercased so that, for example, "Run.ACD" still reaches the .acd case; other
            // extensions do nothing.
            switch (System.IO.Path.GetExtension(fullFilePath).ToLower())
            {
                case ".acd":
                    {
                        this.PART_PLOTTER.OpenBinaryFile(fullFilePath);
                    }
                    break;
            }

            return true;
        }
    }
}
