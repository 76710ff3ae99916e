/*
 * Backs a window for keeping a list of named server entries: each has an application service
 * address and database connection details, stored in a management file. One entry can be marked as
 * the login target, which is also written to a separate DB config file and loaded into
 * Cal2Context. Picking an entry copies it into ServerConfig for editing. Save, delete and
 * set-login write to the files and then call GetServerList, which rebuilds the list and the
 * selection from them. The static helpers read the section list and probe a service on the local
 * machine.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel.DataAnnotations;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows;
using Cal2.DataAccess;
using System.IO;
using Cal2.Wpf.ModuleBase;
using System.Runtime.InteropServices;
using Cal2.ServiceRef;
using Cal2.Util;
using System.Linq;
using System.Diagnostics;
using BaseServiceReference = Cal2.ServiceRef.BaseServiceReference;

namespace Cal2.Wpf.Modules.Users.ViewModels
{
  public class DBManagementViewModel : ViewModel
  {
    /// <summary>
    /// Points to ACalServer.exe in an ACalServer folder beside the application's bin folder. The
    /// constructor and ManageLocalServer check that this file exists before using it.
    /// </summary>
    private string acalServerFileName = Cal2FileSystem.Instance.AppBinPath + "\\..\\ACalServer\\ACalServer.exe";

    #region Variables
    private bool _IsShowHelp;
    public bool IsShowHelp
    {
      get { return _IsShowHelp; }
      set { SetPropertyValue(ref _IsShowHelp, value, () => IsShowHelp); }
    }

    /// <summary>
    /// Fixed view key, set once in the constructor and exposed with no setter.
    /// </summary>
    private string _View;
    public string View
    {
      get { return this._View; }
    }

    private ServerConfiguration _ServerConfig;
    public ServerConfiguration ServerConfig
    {
      get { return this._ServerConfig; }
      set { SetPropertyValue(ref _ServerConfig, value, () => ServerConfig); }
    }

    private List<ServerConfiguration> _ServerConfigList;
    public List<ServerConfiguration> ServerConfigList
    {
      get { return this._ServerConfigList; }
      set { SetPropertyValue(ref _ServerConfigList, value, () => ServerConfigList); }
    }

    /// <summary>
    /// Setting this copies the chosen entry into a new ServerConfig object, so edits in the form
    /// leave the list item alone until saved. A null value loads ServerConfiguration.Empty, which
    /// is how AddConfigServer starts a blank form.
    /// </summary>
    private ServerConfiguration _ServerConfigSelectedItem;
    public ServerConfiguration ServerConfigSelectedItem
    {
      get { return this._ServerConfigSelectedItem; }
      set
      {
        SetPropertyValue(ref _ServerConfigSelectedItem, value, () => ServerConfigSelectedItem);
        if (value != null)
          ServerConfig = new ServerConfiguration(value.ServerName, value.ServerUri, value.DbServer, value.Database, value.UserID, value.Password);
        else
          ServerConfig = ServerConfiguration.Empty;
      }
    }

    /// <summary>
    /// True only for a real, non-empty entry. SelectCommand uses the same check.
    /// </summary>
    public bool CanDelete
    {
      get
      {
        if (ServerConfigSelectedItem != null && !ServerConfigSelectedItem.IsEmpty())
          return true;
        else
          return false;
      }
    }

    /// <summary>
    /// All six fields of the edited entry must be filled in before it can be saved.
    /// </summary>
    public bool CanSave
    {
      get
      {
        if (ServerConfig != null && !string.IsNullOrEmpty(ServerConfig.ServerUri) && !string.IsNullOrEmpty(ServerConfig.ServerName)
          && !string.IsNullOrEmpty(ServerConfig.DbServer) && !string.IsNullOrEmpty(ServerConfig.Database) && !string.IsNullOrEmpty(ServerConfig.UserID)
          && !string.IsNullOrEmpty(ServerConfig.Password))
          return true;
        else
          return false;
      }
    }

    /// <summary>
    /// Needs only the four database fields; the service address and name are not used by the
    /// database test.
    /// </summary>
    public bool CanTest
    {
      get
      {
        if (ServerConfig != null && !string.IsNullOrEmpty(ServerConfig.DbServer) && !string.IsNullOrEmpty(ServerConfig.Database)
          && !string.IsNullOrEmpty(ServerConfig.UserID) && !string.IsNullOrEmpty(ServerConfig.Password))
          return true;
        else
          return false;
      }
    }

    public bool CanSetLogIn
    {
      get
      {
        if (ServerConfigSelectedItem != null && !ServerConfigSelectedItem.IsEmpty())
          return true;
        else
          return false;
      }
    }

    /// <summary>
    /// Also gates ReadDbConnString, since both need the service address.
    /// </summary>
    public bool CanTestAppServer
    {
      get
      {
        if (ServerConfig != null && !string.IsNullOrEmpty(ServerConfig.ServerUri))
          return true;
        else
          return false;
      }
    }

    private bool _IsShowManageLocalServerButton = false;
    public bool IsShowManageLocalServerButton
    {
      get { return _IsShowManageLocalServerButton; }
      set { SetPropertyValue(ref _IsShowManageLocalServerButton, value, () => IsShowManageLocalServerButton); }
    }

    private bool _IsShowSelectButton = false;
    public bool IsShowSelectButton
    {
      get { return _IsShowSelectButton; }
      set { SetPropertyValue(ref _IsShowSelectButton, value, () => IsShowSelectButton); }
    }

    /// <summary>
    /// Copy of the entry currently written to the DB config file as the login target. Delete and
    /// save compare it by ServerName to decide whether that file must change too.
    /// </summary>
    private ServerConfiguration _ServerConfigingLogIn;

    /// <summary>
    /// Win32 INI reader, used by ReadServerProfile. With a null section it returns the names of all
    /// sections, each ending in a null character.
    /// </summary>
    [DllImport("kernel32", CharSet = CharSet.Unicode)]
    private static extern int GetPrivateProfileString(string section, string key, string def, byte[] retVal, int size, string filePath);

    #endregion

    #region Commands

    public IDelegateCommand TestDbConnStringCommand { get; private set; }
    public IDelegateCommand TestAppServerCommand { get; private set; }
    public IDelegateCommand AddServerCommand { get; private set; }
    public IDelegateCommand DeleteServerCommand { get; private set; }
    public IDelegateCommand SaveConfigCommand { get; private set; }
    public IDelegateCommand OkCommand { get; private set; }
    public IDelegateCommand SetasDeflaut { get; private set; }
    public IDelegateCommand ReadDbConnStringCommand { get; private set; }
    public IDelegateCommand WriteACalServerAddrHelpCommand { get; private set; }
    public IDelegateCommand HelpCloseCommand { get; private set; }
    public IDelegateCommand ManageLocalServerCommand { get; private set; }
    public IDelegateCommand SelectCommand { get; private set; }
    #endregion

    /// <summary>
    /// Commands are wired first, then the list is loaded, so the initial selection goes through the
    /// normal setter and fills ServerConfig.
    /// </summary>
    public DBManagementViewModel()
    {
      this._View = "Cal2UI_Users_UserLoginDBManagementView";

      this.TestAppServerCommand = new DelegateCommand(TestAppServer, () => CanTestAppServer);
      this.AddServerCommand = new DelegateCommand(AddConfigServer);
      this.DeleteServerCommand = new DelegateCommand(DeleteConfigServer, () => CanDelete);
      this.SaveConfigCommand = new DelegateCommand(SaveConfigServer, () => CanSave);
      this.TestDbConnStringCommand = new DelegateCommand(TestConfigServer, () => CanTest);
      this.SetasDeflaut = new DelegateCommand(SetLogIn, () => CanSetLogIn);
      this.OkCommand = new DelegateCommand(OkConfigServer);
      this.ReadDbConnStringCommand = new DelegateCommand(ReadDbConnString, () => CanTestAppServer);
      this.WriteACalServerAddrHelpCommand = new DelegateCommand(WriteACalServerAddrHelp);
      this.HelpCloseCommand = new DelegateCommand(CloseHelpPanel);
      this.ManageLocalServerCommand = new DelegateCommand(ManageLocalServer);
      this.SelectCommand = new DelegateCommand(SelectServer, () => CanDelete);

      // The manage-local-server button is shown only when the executable is present on disk.
      if (File.Exists(acalServerFileName))
      {
        IsShowManageLocalServerButton = true;
      }

      GetServerList();
    }
    
    /// <summary>
    /// Runs the default constructor first, so the list is already loaded when the select button
    /// flag is set.
    /// </summary>
    public DBManagementViewModel(bool showSelect) : this()
    {
      IsShowSelectButton = showSelect;
    }


    private void AddConfigServer()
    {
      ServerConfigSelectedItem = null;
    }

    /// <summary>
    /// If the entry being deleted is the login target, the DB config file is cleared and
    /// Cal2Context is reloaded from it before the entry is removed from the management file. The
    /// list is then rebuilt, which also resets the selection.
    /// </summary>
    private void DeleteConfigServer()
    {
      if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_TODELETESERVER")) != MessageBoxResult.Yes)
        return;

      if (_ServerConfigingLogIn != null && (ServerConfigSelectedItem.ServerName == _ServerConfigingLogIn.ServerName))
      {
        ServerConfigurationManager.DeleteServerConfigurationFromDBConfigFile();
        Cal2Context.ServerConfiguration = ServerConfigurationManager.GetServerConfigurationFromDBConfigFile();
      }

      ServerConfigurationManager.DeleteServerConfigurationFromDBManagementFile(ServerConfigSelectedItem.ServerName);

      GetServerList();
    }

    /// <summary>
    /// The name is trimmed before the duplicate check, so "Lab " and "Lab" count as the same name.
    /// </summary>
    private void SaveConfigServer()
    {
      ServerConfig.ServerName = ServerConfig.ServerName.Trim();

      // The duplicate check runs only for a new entry or a renamed one. Saving an entry under its
      // own name must not find itself as a clash.
      if (ServerConfigSelectedItem == null || ServerConfigSelectedItem.IsEmpty() || ServerConfigSelectedItem.ServerName != ServerConfig.ServerName)
      {
        if (ServerConfigList.FirstOrDefault(t => t.ServerName == ServerConfig.ServerName) != null)
        {
          ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_EXISTSTAYAGAIN"));
          return;
        }
      }

      // If the edited entry is the login target, the new values go to the DB config file too, so
      // the login settings follow the edit.
      if (ServerConfigSelectedItem != null && !ServerConfigSelectedItem.IsEmpty() && _ServerConfigingLogIn != null && (ServerConfigSelectedItem.ServerName == _ServerConfigingLogIn.ServerName))
      {
        _ServerConfigingLogIn = new ServerConfiguration(ServerConfig.ServerName, ServerConfig.ServerUri, ServerConfig.DbServer, ServerConfig.Database, ServerConfig.UserID, ServerConfig.Password);
        ServerConfigurationManager.SetServerConfigurationToDBConfigFile(_ServerConfigingLogIn);
      }

      // A rename is done as delete-then-write, because entries are keyed by name in the management
      // file.
      if (ServerConfigSelectedItem != null && !ServerConfigSelectedItem.IsEmpty() && ServerConfigSelectedItem.ServerName != ServerConfig.ServerName)
      {
        ServerConfigurationManager.DeleteServerConfigurationFromDBManagementFile(ServerConfigSelectedItem.ServerName);
      }

      ServerConfigurationManager.SetServerConfigurationToDBManagementFile(ServerConfig);

      // GetServerList replaces ServerConfig through the selection setter, so the saved name is
      // kept here and used to select the saved entry again afterwards.
      ServerConfiguration sConfig = ServerConfig;
      GetServerList();
      foreach (var item in ServerConfigList)
      {
        if (item.ServerName == sConfig.ServerName)
        {
          ServerConfigSelectedItem = item;
          break;
        }
      }
    }

    /// <summary>
    /// Asks the application service at ServerUri for its database connection details and fills the
    /// four database fields from the reply. Any failure leaves the form as it was up to the point
    /// of failure, with no message shown.
    /// </summary>
    private void ReadDbConnString()
    {
      try
      {
        BaseServiceHelper helper = new BaseServiceHelper(ServerConfig.ServerUri);
        var response = helper.GetDbConnectionString();
        ServerConfig.DbServer = response.Server;

        string serverIP = GetServerUriIPAddress(ServerConfig.ServerUri);
        if (serverIP.Equals("127.0.0.1"))
        {//将原有的“.”表示的类似.\SQLEXPRESS改为localhost\SQLEXPRESS
          serverIP = "localhost";
        }
        if (!string.IsNullOrEmpty(serverIP))
        {//如果Url是一个IP地址，那需要将当前服务器上的.这个连接替换成那个IP地址，否则远程客户端没法访问
          if (ServerConfig.DbServer.StartsWith(@".\"))
          {
            ServerConfig.DbServer = serverIP + ServerConfig.DbServer.Substring(1);
          }
          else if (ServerConfig.DbServer.Equals("."))
          {
            ServerConfig.DbServer = serverIP;
          }
        }
        ServerConfig.Database = response.Database;
        ServerConfig.UserID = response.UserID;
        ServerConfig.Password = response.Password;
      }
      catch { }
    }

    /// <summary>
    /// 从一个WCF 服务的URI网址里解析出主机的IP地址
    /// </summary>
    private string GetServerUriIPAddress(string serviceUri)
    {
      if (serviceUri.StartsWith(@"http:\") || serviceUri.StartsWith(@"https:\") || serviceUri.StartsWith(@"http://") || serviceUri.StartsWith(@"https://"))
      {
        string serverIP = serviceUri.Replace(@"http://", "").Replace(@"https://", "").Replace(@"http:\", "").Replace(@"https:\", "");
        int index = serverIP.LastIndexOf(":");
        if (index > 0)
        {
          serverIP = serverIP.Substring(0, index);
          return serverIP;
        }
      }
      return "";
    }

    private void TestAppServer()
    {
      bool result = true;
      string serverUri = ServerConfig.ServerUri;
      try
      {
        if (serverUri.StartsWith(@"http://") || serverUri.StartsWith(@"https://"))
        {
          string s = serverUri.Replace(@"http://", "").Replace(@"https://", "");
          // Only the absence of a colon after the scheme matters; an address that already has a
          // port is left as it is.
          int index = s.LastIndexOf(":");
          if (index > 0)
          {

          }
          else
          {
            serverUri += ":" + GetDefaultACalServerPort();
          }
        }

        BaseServiceHelper helper = new BaseServiceHelper(serverUri);
        DateTime dt = helper.GetServerDateTime();
      }
      catch
      {
        result = false;
      }

      if (result)
      {
        // The address with the added port is written back only when the call succeeded, so a
        // failed test leaves the user's text unchanged.
        ServerConfig.ServerUri = serverUri;
        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_CONNECTION"));
      }
      else
      {
        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_NOTCONNECTION"));
      }
    }

    /// <summary>
    /// Reads ACalServicePort from the Settings section of the user config INI file. If that value
    /// is empty, it returns one of two fixed ports, chosen by ACalProductInfo.Company. The port
    /// stays a string because it is joined into URIs.
    /// </summary>
    public static string GetDefaultACalServerPort()
    {
      string filename = Cal2FileSystem.Instance.UserConfigFile;
      string portNumber = INIFile.ReadINIValue(filename, "Settings", "ACalServicePort");
      if (string.IsNullOrEmpty(portNumber))
      {//默认
        if (ACalProductInfo.Company == CompanyName.Mandala)
          return "8400";
        else
          return "8500";
      }
      else
        return portNumber;
    }

    /// <summary>
    /// Tests the database settings on the form, not the saved ones. The finally block puts the
    /// earlier Cal2Context.ServerConfiguration back on every path, including the early returns.
    /// </summary>
    private void TestConfigServer()
    {
      ServerConfiguration previousConfig = Cal2Context.ServerConfiguration;
      try
      {
        // Cal2Context.Test checks whatever Cal2Context.ServerConfiguration holds, so this
        // assignment has to come before the test. The previous value is put back after the
        // test.
        Cal2Context.ServerConfiguration = ServerConfig;

        bool result = true;
        string message = string.Empty;
        if (result)
        {
          result = Cal2Context.Test(ref message);
        }
        
        if (result)
        {
          ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_CONNECTION"));
        }
        else
        {
          // Lower-cased so that "LOCALHOST" and "Localhost" also count as local. Only
          // "localhost…", "." and "127…" servers lead to the offer to start the database service.
          string localDBServer = ServerConfig.DbServer.ToLower();
          if (localDBServer.StartsWith("localhost") || localDBServer.Equals(".") || localDBServer.StartsWith("127."))
          {//如果是本地数据库服务器，则尝试恢复
            string appPath = SystemInfo.GetAppPath(ACalProductInfo.Company.ToString(), "ACalServer");
            if (Directory.Exists(appPath))
            {
              string exefile = appPath + "\\ACalServer.exe";
              if (File.Exists(exefile))
              {//If the acal are install on the local machine.
                // Example: "localhost\sqlexpress" has its last backslash at 9, so the instance is
                // "sqlexpress". "." or "localhost" has no backslash, so the default instance name
                // is kept. A trailing backslash with nothing after it also keeps the default.
                string instance = "MSSQLSERVER";
                int index = localDBServer.LastIndexOf('\\');
                if (index > 0 && (index + 1) < localDBServer.Length)
                {
                  instance = localDBServer.Substring(index + 1);
                }

                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_TRYREPAIRDBSERVICE")) != MessageBoxResult.Yes)
                  return;       

                try
                {
                  // Quotes are removed from the instance name and it is wrapped in quotes, so it
                  // reaches the executable as a single argument. If the start throws, the method
                  // returns without a message.
                  RunExternalExe(exefile, String.Join(" ", new[] { "SQLSERVER_START", "\"" + instance.Replace("\"", "") + "\"" }));//start sqlserver instance.
                }
                catch
                {
                  return;
                }

                // Tested again only after RunExternalExe returns. That method waits for the
                // process to exit, so the service start has finished by then.
                result = Cal2Context.Test(ref message);
                if (result)
                {
                  ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_CONNECTION"));
                  return;
                }
              }
            }
          }

          // The text filled in by Cal2Context.Test is added below the failure line.
          ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_NOTCONNECTION") + "\r\n" + message);
        }
      }
      catch (Exception e)
      {
        ExceptionHelper.HandleException(e);
      }
      finally
      {
        Cal2Context.ServerConfiguration = previousConfig;
      }
    }

    /// <summary>
    /// Blocks the calling thread until the started process exits. Callers that need the result of
    /// the process rely on this.
    /// </summary>
    public static void RunExternalExe(string filename, string arguments = "")
    {
      var process = new Process();
      process.StartInfo.FileName = filename;
      if (!String.IsNullOrEmpty(arguments))
      {
        process.StartInfo.Arguments = arguments;
      }
      process.Start();
      process.WaitForExit();
    }

    /// <summary>
    /// Makes the selected entry the login target. It writes a copy to the DB config file and moves
    /// the IsDefault flag to this item from any other item in the list. It then reloads Cal2Context
    /// from the file instead of using the copy.
    /// </summary>
    private void SetLogIn()
    {
      _ServerConfigingLogIn = new ServerConfiguration(ServerConfigSelectedItem.ServerName, ServerConfigSelectedItem.ServerUri, ServerConfigSelectedItem.DbServer, ServerConfigSelectedItem.Database, ServerConfigSelectedItem.UserID, ServerConfigSelectedItem.Password);
      ServerConfigurationManager.SetServerConfigurationToDBConfigFile(_ServerConfigingLogIn);
      var tmp = ServerConfigList.Find(t => t.IsDefault);
      if (tmp != null)
        tmp.IsDefault = false;
      ServerConfigSelectedItem.IsDefault = true;
      Cal2Context.ServerConfiguration = ServerConfigurationManager.GetServerConfigurationFromDBConfigFile();
    }

    private void OkConfigServer()
    {
      RaiseCloseRequest(true);
    }

    /// <summary>
    /// Closes the window only when a real entry is selected; otherwise it shows a prompt and stays
    /// open.
    /// </summary>
    private void SelectServer()
    {
      if (ServerConfigSelectedItem == null || ServerConfigSelectedItem.IsEmpty())
      {
        MessageBox.Show(LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SYNCTOOL_CHOOSELABSERVER"));
      }
      else
        RaiseCloseRequest(true);
    }

    /// <summary>
    /// Starts the executable without waiting for it, unlike RunExternalExe. Start errors are
    /// ignored.
    /// </summary>
    private void ManageLocalServer()
    {
      if (File.Exists(acalServerFileName))
      {
        try
        {
          Process pro = new Process();
          pro.StartInfo = new ProcessStartInfo(acalServerFileName);
          pro.Start();
        }
        catch { }
      }
    }

    /// <summary>
    /// Probes the service on localhost at the default port. If the service answers and returns its
    /// connection details with an OK status, a new entry is added. It is added only when no saved
    /// entry has exactly that URI string; a differently written address for the same host does not
    /// count as a match.
    /// </summary>
    public static void CheckLocalServer()
    {
      List<ServerConfiguration> configList = ReadServerProfile();

      bool result = true;
      string srvUri = string.Format("http://localhost:{0}", GetDefaultACalServerPort());
      BaseServiceHelper helper = new BaseServiceHelper(srvUri);
      try
      {
        DateTime dt = helper.GetServerDateTime();
      }
      catch 
      {
        result = false;
      }

      if (result)
      {//本机上的WCF服务是启动的
        try
        {
          var response = helper.GetDbConnectionString();
          if (response.Status == BaseServiceReference.CoreServiceResponseStatus.OK)
          {
            ServerConfiguration find = configList.FirstOrDefault(t => t.ServerUri.Equals(srvUri));
            if (find==null)
            {
              // The new entry is named with a localized label. It becomes the login target and is
              // also added to the management file.
              ServerConfiguration s = new ServerConfiguration(LanguageHelper.Instance.GetString("LANG_MODULE_USER_LOCALSERVER"), srvUri, response.Server, response.Database, response.UserID, response.Password);
              ServerConfigurationManager.SetServerConfigurationToDBConfigFile(s);
              ServerConfigurationManager.SetServerConfigurationToDBManagementFile(s);
            }
          }
        }
        catch { }
      }
    }

    /// <summary>
    /// Rebuilds the list from the management file and reloads the login target. It selects the
    /// login entry (flagging it IsDefault) when its name is found, and the first entry otherwise.
    /// An empty list leaves ServerConfig as Empty.
    /// </summary>
    private void GetServerList()
    {
      ServerConfigList = new List<ServerConfiguration>();
      ServerConfigSelectedItem = ServerConfiguration.Empty;

      ServerConfigList = ReadServerProfile();
      _ServerConfigingLogIn = ServerConfigurationManager.GetServerConfigurationFromDBConfigFile();

      if (ServerConfigList != null && ServerConfigList.Count > 0)
      {
        ServerConfiguration item = null;
        if (!_ServerConfigingLogIn.IsEmpty())
          item = ServerConfigList.FirstOrDefault(t => t.ServerName == _ServerConfigingLogIn.ServerName);

        if (item != null)
        {
          ServerConfigSelectedItem = item;
          ServerConfigSelectedItem.IsDefault = true;
        }
        else
        {
          ServerConfigSelectedItem = ServerConfigList[0];
        }
      }

      // With exactly one saved entry, that entry is made the login target automatically.
      if (ServerConfigList != null && ServerConfigList.Count == 1)
      {
        SetLogIn();
      }
    }

    /// <summary>
    /// Loads every entry from the management file, one per section name. Any failure of the native
    /// call, or zero characters read, gives an empty list.
    /// </summary>
    public static List<ServerConfiguration> ReadServerProfile()
    {
      List<ServerConfiguration> list = new List<ServerConfiguration>();
      byte[] buffer = new byte[2048];
      int reads = 0;

      try
      {
        // The size is given in characters, and each UTF-16 character takes two bytes, so 2048
        // bytes hold 1024 characters.
        reads = GetPrivateProfileString(null, null, null, buffer, buffer.Length / 2, Cal2FileSystem.Instance.DBConfigManagementFile);
      }
      catch (Exception e)//not in file
      {
        ExceptionHelper.HandleException(e);
        return list;//empty list
      }

      if (reads <= 0)
      {
        return list;//empty list
      }
      else
      {
        string result = string.Empty;

        // The buffer is walked two bytes at a time, reads * 2 bytes in all. Each pair is read as
        // one UTF-16 code unit. Each "\0" ends a section name, and that name is
        // used to load one entry.
        for (int i = 0; i < reads * 2; i = i + 2)
        {
          // Stops before reading past the last full byte pair of the buffer.
          if (i >= buffer.GetUpperBound(0))
          {
            break;
          }

          string s = string.Empty;
          s = BitConverter.ToChar(buffer, i).ToString();

          if (s != "\0")
          {
            result += s;
          }
          else
          {
            // Section names are read in file order, so the list keeps the order of the file.
            list.Add(ServerConfigurationManager.GetServerConfigurationFromDBManagementFile(result));
            result = string.Empty;
          }
        }

        return list;
      }
    }
    
    /// <summary>
    /// Shows the help panel about the service address; CloseHelpPanel hides it again.
    /// </summary>
    private void WriteACalServerAddrHelp()
    {
      this.IsShowHelp = true;
    }

    private void CloseHelpPanel()
    {
      this.IsShowHelp = false;
    }
  }
}
