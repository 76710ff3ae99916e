/*
 * Edits a script file in an AvalonEdit editor with a search panel and runs it through a script
 * engine, showing the run's output in a text box. The two-argument constructor loads the file and
 * records the device model. Save-as writes the editor text to a .py file the user picks. Debug
 * first writes the text back to the file that was opened, then restarts the engine and tests the
 * module for that device model.
 */
using System;
using System.IO;
using ICSharpCode.AvalonEdit;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Scripts;
using ICSharpCode.AvalonEdit.Search;

namespace Cal2.Wpf.Business.Base
{
    /// <summary>
    /// ScriptEditor.xaml 的交互逻辑
    /// </summary>
    public partial class ScriptEditor : Window
    {
        /// <summary>
        /// Fixed to Python; debugClick uses it to ask ScriptEngineProvider for the engine.
        /// </summary>
        private ScriptEngineType engineType = ScriptEngineType.Python;
        private string _ScriptFile;
        private string _DeviceModel;

        public ScriptEditor()
        {
            InitializeComponent();
            
            // Display mode is set on the window itself, so child text such as the editor inherits
            // it.
            this.SetValue(TextOptions.TextFormattingModeProperty, TextFormattingMode.Display);

            // enable search panel
            SearchPanel.Install(textEditor);
        }

        public ScriptEditor(string scriptFilePath, string deviceModel)
            : this()
        {
            _ScriptFile = scriptFilePath;
            _DeviceModel = deviceModel;
            // The whole file is read at once, and any read error leaves the constructor as an
            // exception.
            textEditor.Text = File.ReadAllText(_ScriptFile);
            // display line number
            textEditor.ShowLineNumbers = true;
        }

        //方法，另存为 
        private void saveFileClick(object sender, EventArgs e)
        {
            string script_path;
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.Filter = "Script File|*.py";
            sfd.DefaultExt = ".py";
            // ShowDialog returns a nullable bool, and only true means a path was chosen; on cancel
            // nothing is saved.
            if (sfd.ShowDialog() == true)
            {
                script_path = sfd.FileName;
            }
            else
            {
                return;
            }
            // Only the chosen copy is written here, while debugClick still saves to the file given
            // to the constructor.
            textEditor.Save(script_path);
        }

        private void debugClick(object sender, RoutedEventArgs e)
        {
            ScriptHelper.SyncACalCommScriptFile();
            var engine = ScriptEngineProvider.GetEngine(engineType);
            txtOutput.Text = "";
            try
            {
                // An engine left running is closed so that InitEngine always starts a fresh one.
                if (engine.IsInitialized) engine.CloseEngine();
                engine.InitEngine();

                // save the editor
                File.WriteAllText(this._ScriptFile, this.textEditor.Text);
                
                // The file is saved first, so the file on disk matches the editor when the module
                // is tested.
                engine.TestModule("Devices", this._DeviceModel, this.txtOutput);
            }
            catch (Exception ex)
            {
                // An error ends the run, and its message is appended after any output already
                // written.
                txtOutput.AppendText(ex.Message);
            }
            finally
            {
                engine.CloseEngine();
            }
        }
    }
}
