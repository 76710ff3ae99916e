/*
 * Builds the embedded-tools page when the view is constructed, and does nothing more if the
 * embed-tools directory does not exist. Otherwise it loads every tool config, takes the distinct
 * category IDs, and adds one block per category to toolPanel. Each block is a header with a left
 * accent bar, followed by a wrap panel of fixed-size tool tiles ordered by ToolIndex. Each tile
 * keeps its config in Tag and shows an image read from the tool's own directory when that file
 * exists.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using System.IO;
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.Linq;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using System.Security.Cryptography;
using System.IO.Compression;

namespace Cal2.Wpf.Modules.HomePage.Views
{
    /// <summary>
    /// Interaction logic for ACalToolsView.xaml
    /// </summary>
    public partial class ACalToolsView: ModuleViewBase
    {
        public ACalToolsView()
        {
            InitializeComponent();
            // When the directory is missing, toolPanel keeps only what the XAML declares.
            if (!Directory.Exists(Cal2FileSystem.Instance.EmbedToolsPath))
            {
                return;
            }

            List<EmbedToolInfo> embedToolInfos = EmbedToolManager.Instance.LoadConfigs();
            IEnumerable<string> categoryIDList = embedToolInfos.Select(t => t.CatagoryID).Distinct();
            for (int categoryIndex = 0; categoryIndex < categoryIDList.Count(); categoryIndex++)
            {
                // The header text comes from the first config carrying this category ID, so when
                // tools in one category disagree on CatagoryName, the earliest one in the list
                // wins.
                EmbedToolInfo categoryToolInfo = embedToolInfos.FirstOrDefault(t => t.CatagoryID == categoryIDList.ElementAt(categoryIndex));

                StackPanel stackPanel = new StackPanel();
                stackPanel.Margin = new Thickness(10, 10, 10, 10);

                Border border = new Border();
                // Only the left edge has thickness, which draws a 4-pixel blue bar beside the
                // header text.
                border.BorderThickness = new Thickness(4, 0, 0, 0);
                border.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 17, 156, 222));

                TextBlock categoryTextBlock = new TextBlock();
                categoryTextBlock.FontSize = 18;
                categoryTextBlock.FontWeight = FontWeights.UltraBold;
                categoryTextBlock.Foreground = Brushes.Black;
                categoryTextBlock.Margin = new Thickness(6, 0, 0, 0);
                categoryTextBlock.Text = categoryToolInfo.CatagoryName;
                border.Child = categoryTextBlock;
                stackPanel.Children.Add(border);

                WrapPanel wrapPanel = new WrapPanel();
                wrapPanel.Margin = new Thickness(0, 10, 0, 10);

                // OrderBy is stable, so tools with equal ToolIndex keep their order from the
                // config list.
                var toolList = embedToolInfos.Where(t => t.CatagoryID == categoryIDList.ElementAt(categoryIndex)).OrderBy(t => t.ToolIndex);
                foreach (EmbedToolInfo tool in toolList)
                {
                    UcTool ucTool = new UcTool();
                    ucTool.Margin = new Thickness(10);
                    ucTool.Title = tool.ToolName;
                    ucTool.Width = 150;
                    ucTool.Height = 120;
                    // The tile carries the whole EmbedToolInfo, not just its name, so the config
                    // can be recovered from the tile.
                    ucTool.Tag = tool;

                    // Example: Dir "tools\calc" with key "icon.png" gives "tools\calc\icon.png".
                    // If the key is a rooted path, Path.Combine returns the key alone.
                    string toolImageFilePath = Path.Combine(tool.Dir, tool.ToolImageKey);
                    if (File.Exists(toolImageFilePath))
                    {
                        // The whole file is read first, so the bitmap decodes from memory and no
                        // file stream is left behind. A missing file simply leaves the tile
                        // without an image.
                        var imageBytes = File.ReadAllBytes(toolImageFilePath);
                        var image = new BitmapImage();
                        image.BeginInit();
                        image.StreamSource = new MemoryStream(imageBytes);
                        image.EndInit();
                        ucTool.SetImage(image);
                    }

                    wrapPanel.Children.Add(ucTool);
                }

                stackPanel.Children.Add(wrapPanel);
                toolPanel.Children.Add(stackPanel);
            }
        }

        private void toolPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
