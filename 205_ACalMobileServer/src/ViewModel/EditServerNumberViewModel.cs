/*
 * Backs the add/edit dialog for one MultiServiceNumber entry of App.MapServiceInfoConfig. The
 * parameterless constructor prepares a new entry with the first free API port from 8601 and the
 * current database connection. Save then adds it only if LicenseHelper accepts the extended
 * server-number list. The other constructor edits the live entry in place and keeps a reflective
 * snapshot so Cancel can restore it. Both paths persist the whole config and close through
 * CloseAction.
 */
using ACalMobileServer.Helper;
using Cal2.DomainModel.Common;
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace ACalMobileServer.ViewModel
{
    public class EditServerNumberViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        #region Properties

        public Action CloseAction { get; set; }

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        private MultiServiceNumber _MultiServiceNumber;

        /// <summary>
        /// Snapshot of the edited entry's properties, taken only in edit mode; it stays null when
        /// adding.
        /// </summary>
        private MultiServiceNumber _originalValues;

        private bool _isDbPasswordVisible;
        /// <summary>
        /// 数据库连接地址
        /// </summary>
        public MultiServiceNumber MultiServiceNumber
        {
            get => _MultiServiceNumber;
            set
            {
                this.SetPropertyValue(ref _MultiServiceNumber, value);
                // IsACalAPIServiceLocked is derived from the current item, so it is re-announced
                // whenever the item is replaced.
                RaisePropertyChanged(nameof(IsACalAPIServiceLocked));
            }
        }
        /// <summary>Whether the current item is the immutable HTTP API host (<c>ACalAPIService</c>).</summary>
        public bool IsACalAPIServiceLocked => string.Equals(_MultiServiceNumber?.ServiceName, "ACalAPIService", StringComparison.Ordinal);

        public bool IsDbPasswordVisible
        {
            get => _isDbPasswordVisible;
            set => this.SetPropertyValue(ref _isDbPasswordVisible, value);
        }

        /// <summary>
        /// Both titles read _IsAdd when fetched, switching between the add and edit captions.
        /// </summary>
        public string WindowTitle => Localization.GetString(_IsAdd ? "Btn_Add" : "Btn_Edit") + Localization.GetString("Win_EditServerNumber_Title");
        public string HeaderTitle => Localization.GetString(_IsAdd ? "Btn_Add" : "Btn_Edit");
        #endregion

        public string version = "1.0.0.1";
        bool _IsAdd = false;

        public string LicenseServer = "https://license.example/";


        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public EditServerNumberViewModel() : base(false, false)
        {
            OKCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
            MultiServiceNumber = new MultiServiceNumber();
            // Example: existing ports 8601 and 8603 give 8602; an empty list gives 8601.
            MultiServiceNumber.ApiPort = GetFirstUnusedApiPortFrom8601(App.MapServiceInfoConfig.MultiServiceNumbers).ToString();
            _IsAdd = true;
            // New entries start with the database connection of the current server configuration.
            MultiServiceNumber.DbDatabase = Cal2Context.ServerConfiguration.Database;
            MultiServiceNumber.DbServer = Cal2Context.ServerConfiguration.DbServer;
            MultiServiceNumber.DbUserID = Cal2Context.ServerConfiguration.UserID;
            MultiServiceNumber.DbPassword = Cal2Context.ServerConfiguration.Password;

        }

        /// <summary>
        /// The model is the entry already in the config list, so bindings change it directly, and
        /// Save only persists. With a null model no snapshot is taken.
        /// </summary>
        public EditServerNumberViewModel(MultiServiceNumber model) : base(false, false)
        {
            OKCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
            MultiServiceNumber = model;
            if (model != null)
            {
                _originalValues = new MultiServiceNumber();
                CopyProperties(model, _originalValues);
            }
            _IsAdd = false;
        }
        #endregion

        /// <summary>
        /// Name and DbDatabase are required. A missing one shows a message and leaves the dialog
        /// open without saving.
        /// </summary>
        public void Save()
        {
            if (string.IsNullOrEmpty(MultiServiceNumber.Name))
            {
                CustomMessageBox.Show(Localization.GetString("Msg_NameEmpty"));
                return;
            }

            if (string.IsNullOrEmpty(MultiServiceNumber.DbDatabase))
            {
                CustomMessageBox.Show(Localization.GetString("Msg_DbNameEmpty"));
                return;
            }

            if (_IsAdd)
            {
                // Create a new server number
                if (App.MapServiceInfoConfig.MultiServiceNumbers == null)
                {
                    App.MapServiceInfoConfig.MultiServiceNumbers = new List<MultiServiceNumber>();
                }
                // 创建一个新sn
                string serverNumber = Cal2Guid.GuidTo16String().ToUpper();
                // The new list is the existing numbers plus the new one: "A,B" with new "C" gives
                // "A,B,C". An empty list yields ",C", because Join returns an empty string.
                string sn = string.Join(",", App.MapServiceInfoConfig.MultiServiceNumbers.Select(x => x.ServerNumber)) + "," + serverNumber;
                //更新授权设备信息
                bool updatedLicense = LicenseHelper.UpdateLicenseTerminal(sn);
                if (updatedLicense)
                {
                    MultiServiceNumber.ServerNumber = serverNumber;
                    // The "ACalAPIService_" prefix plus the number keeps added services distinct
                    // from the locked "ACalAPIService" name.
                    MultiServiceNumber.ServiceName = "ACalAPIService_" + MultiServiceNumber.ServerNumber;
                    App.MapServiceInfoConfig.MultiServiceNumbers.Add(MultiServiceNumber);
                    App.SaveMapServiceInfoConfig(-1);
                    CloseAction?.Invoke();
                }
                else
                {
                    // Nothing is added or saved, and the dialog stays open for another try.
                    CustomMessageBox.ShowNoCloseButton(Localization.GetString("Msg_AddFailed"));
                    return;
                }
            }
            else
            {
                // Edits were applied to the shared entry as they were made, so saving the config
                // is all that remains.
                App.SaveMapServiceInfoConfig(-1);
                CloseAction?.Invoke();
            }
        }

        private void Cancel()
        {
            // Restores the snapshot only when editing; in add mode the new entry was never put in
            // the list.
            if (!_IsAdd && _originalValues != null && MultiServiceNumber != null)
            {
                CopyProperties(_originalValues, MultiServiceNumber);
            }
            CloseAction?.Invoke();
        }

        /// <summary>
        /// Copies every public instance property that is readable, writable and not an indexer.
        /// Reference-typed values are assigned, not cloned, so both objects then share them.
        /// </summary>
        private static void CopyProperties(MultiServiceNumber from, MultiServiceNumber to)
        {
            foreach (PropertyInfo p in typeof(MultiServiceNumber).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                {
                    p.SetValue(to, p.GetValue(from));
                }
            }
        }

        /// <summary>
        /// Smallest unused HTTP port starting at 8601, excluding ports already used by <paramref name="existing"/> rows.
        /// </summary>
        private static int GetFirstUnusedApiPortFrom8601(IEnumerable<MultiServiceNumber> existing)
        {
            // Null rows, ports that don't parse and ports of zero or less are skipped; whitespace
            // around a port is trimmed. The search has no upper limit and simply counts up from
            // 8601.
            HashSet<int> used = new HashSet<int>();
            if (existing != null)
            {
                foreach (MultiServiceNumber row in existing)
                {
                    if (row == null)
                    {
                        continue;
                    }

                    if (int.TryParse(row.ApiPort?.Trim(), out int p) && p > 0)
                    {
                        used.Add(p);
                    }
                }
            }

            int candidate = 8601;
            while (used.Contains(candidate))
            {
                candidate++;
            }

            return candidate;
        }
    }
}
