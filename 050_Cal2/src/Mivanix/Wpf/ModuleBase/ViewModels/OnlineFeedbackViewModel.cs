/*
 * Runs a feedback dialog in which the user picks a feedback type, enters contact details and a
 * description, and attaches up to five files of at most 50 MB each. Feedback.AttachmentPaths is
 * kept equal to the file paths in AttachmentItems, and the submit step uploads from those paths.
 * On submit, the fields are checked on the UI thread. A background task then reads two addresses
 * from the service-address INI file, asks one for a presigned upload URL per file, PUTs each file,
 * and posts the feedback JSON with the returned keys. After a successful submit the contact
 * details are saved per login user in a JSON history file, and the next dialog fills them in when
 * it is built. Every close request deletes the feedback temp directory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Newtonsoft.Json;
using Cal2.Util;
using Cal2.UserPlugs.UserPlugsBase;
using HttpHelper = Cal2.UserPlugs.UserPlugsBase.HttpHelper;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.ModuleBase.ViewModels
{
    public class OnlineFeedbackViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        /// <summary>
        /// 50 × 1024 × 1024 = 52,428,800 bytes. SelectFile checks this limit when files are picked,
        /// and the upload step checks it again; the warning shows it as 52,428,800 / 1024 / 1024 =
        /// 50.
        /// </summary>
        private const long MaxFileSize = 50L * 1024L * 1024L;
        /// <summary>
        /// AddSelectedAttachments enforces this by keeping only the first files that fit; the
        /// upload step instead fails the whole submit if more paths reach it.
        /// </summary>
        private const int MaxFileCount = 5;
        /// <summary>
        /// Sent in both the presign request and the final submit request.
        /// </summary>
        private const string FeedbackSpaceCode = "ACal";
        /// <summary>
        /// Sent under FeedbackApiKeyHeader on the presign and submit posts, but not on the PUT
        /// uploads to the presigned URLs.
        /// </summary>
        private const string FeedbackApiKey = "YOUR_FEEDBACK_API_KEY";
        private const string FeedbackApiKeyHeader = "X-Feedback-ApiKey";
        /// <summary>
        /// Sent only in the final submit request body.
        /// </summary>
        private const string ProductKey = "YOUR_PRODUCT_KEY";
        /// <summary>
        /// Only the decode width is set, so WPF scales the height to keep the image's aspect ratio.
        /// </summary>
        private const int ThumbnailDecodePixelWidth = 96;

        private OnlineFeedbackInfo _Feedback;
        private ObservableCollection<AttachmentItem> _AttachmentItems;
        private string _AttachmentSelectionSummary;
        private bool _IsWaittingStatus;
        /// <summary>
        /// Set by Cancel or by window closing. Once true, the completion callback of a pending
        /// submit does nothing: no message, no history write, no close.
        /// </summary>
        private bool _IsSubmitCancelled;
        private string _UploadingFileName;
        /// <summary>
        /// _UploadingFileIndex and _UploadingFileCount are plain fields behind
        /// UploadingFileProgress, so any code that changes them must raise the change for
        /// UploadingFileProgress by hand.
        /// </summary>
        private int _UploadingFileIndex;
        private int _UploadingFileCount;

        public OnlineFeedbackInfo Feedback
        {
            get { return _Feedback; }
            set { SetPropertyValue(ref _Feedback, value, () => Feedback); }
        }

        public ObservableCollection<AttachmentItem> AttachmentItems
        {
            get { return _AttachmentItems; }
            set { SetPropertyValue(ref _AttachmentItems, value, () => AttachmentItems); }
        }

        public string AttachmentSelectionSummary
        {
            get { return _AttachmentSelectionSummary; }
            set { SetPropertyValue(ref _AttachmentSelectionSummary, value, () => AttachmentSelectionSummary); }
        }

        public bool IsWaittingStatus
        {
            get { return _IsWaittingStatus; }
            set { SetPropertyValue(ref _IsWaittingStatus, value, () => IsWaittingStatus); }
        }

        public string UploadingFileName
        {
            get { return _UploadingFileName; }
            set { SetPropertyValue(ref _UploadingFileName, value, () => UploadingFileName); }
        }

        public string UploadingFileProgress
        {
            get
            {
                // A count of 0 means no upload is running; otherwise the text is the 1-based index
                // over the total, e.g. "2/3" while the second of three files uploads.
                if (_UploadingFileCount <= 0) return string.Empty;
                return string.Format("{0}/{1}", _UploadingFileIndex, _UploadingFileCount);
            }
        }

        public ObservableCollection<FeedbackTypeOption> FeedbackTypeOptions { get; private set; }

        /// <summary>
        /// Parsed once from the client INI and reused; if the INI value is empty this stays null,
        /// and the next get reads the INI again.
        /// </summary>
        private System.Version verClient;
        public string Version
        {
            get
            {
                if (verClient == null)
                {
                    var autoVersion = INIFile.ReadINIValue(Cal2FileSystem.Instance.ClientFile, "Version", "ClientVersion");
                    if (!string.IsNullOrEmpty(autoVersion))
                    {
                        verClient = new System.Version(autoVersion);
                    }
                }
                if (verClient != null)
                {
                    // Major.Minor.Build only; a fourth, revision part of the INI value is dropped.
                    return string.Format("{0}.{1}.{2}", verClient.Major,verClient.Minor,verClient.Build);
                }
                // Used when the INI has no ClientVersion value.
                return "1.0.0";
            }
        }

        public string LicenseNumber
        {
            get
            {
                try
                {
                    // Any exception while reading the license yields an empty number rather than
                    // blocking the submit.
                    return ACalProductInfo.SoftLicense.LicenseNumber;
                }
                catch { }
                return "";
            }
        }

        /// <summary>
        /// Sent as the Model field. It is the demo label, the trial label with remaining days, or
        /// the software version name, and it falls back to "" on any exception.
        /// </summary>
        public string RegistrationVersion
        {
            get
            {
                try
                {
                    var tmp = string.Empty;
                    if (ACalProductInfo.IsSalesDemoVersion)
                    {
                        tmp = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_DEMOVERSIONLABEL");
                    }
                    else if (ACalProductInfo.IsTrialVersion)
                    {
                        tmp = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_TRIALVERSIONLABEL");
                        if (!ACalProductInfo.TrialData.IsEmpty())
                        {
                            // Only the date parts are subtracted, so the time of day does not
                            // change the count. An end 15 days after the last update gives 15.
                            var day = ACalProductInfo.TrialData.TrialEndDate.Date - ACalProductInfo.TrialData.TrialUpdateDate.Date;
                            // A trial whose end lies before its last update gives a negative span,
                            // which is shown as 0 days.
                            tmp += " - " + string.Format(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_TRIALVERSION_REMAININGDAYS"), (int)day.TotalDays>=0?(int)day.TotalDays:0);

                        }
                    }
                    else
                    {
                        tmp = ACalProductInfo.GetSoftwareVersionName();
                    }
                    return tmp;
                }
                catch { }
                return "";
            }
        }

        /// <summary>
        /// Sent as LicenseOwner. The license bytes are decoded as UTF-8, and the offline-user label
        /// is appended when BoolProperties2 is set.
        /// </summary>
        public string LicenseCustomer
        {
            get
            {
                try
                {
                    if (ACalProductInfo.SoftLicense.LicensedTo == null) return "";
                    // Removes any NUL characters from the decoded bytes so that they do not appear
                    // in the owner text.
                    var tmp = Encoding.UTF8.GetString(ACalProductInfo.SoftLicense.GetLicenseTo()).Replace("\0", "");
                    if (ACalProductInfo.SoftLicense.BoolProperties2)
                    {
                        tmp += "-" + LanguageHelper.Instance.GetString("LANG_COMMON_OFFLINEUSER");
                    }
                    return tmp;
                }
                catch { }
                return "";
            }
        }

        public Cal2.Windows.Interfaces.IDelegateCommand SelectFileCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand ClearFileCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand RemoveFileCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand SubmitCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand CancelCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand OnClosingWindowCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand SelectFeedbackTypeCommand { get; private set; }

        public OnlineFeedbackViewModel()
            : base(false, false)
        {
            // Feedback must exist before ClearSelectedAttachments runs, because that method writes
            // the attachment list into Feedback.
            Feedback = new OnlineFeedbackInfo { FeedbackType = FeedbackType.FeatureRequest };
            FeedbackTypeOptions = CreateFeedbackTypeOptions();
            // Creates the empty attachment collection and the "no attachment" summary that the
            // later steps and the bindings expect.
            ClearSelectedAttachments();
            SelectFileCommand = new Cal2.Windows.Mvvm.DelegateCommand(SelectFile);
            ClearFileCommand = new Cal2.Windows.Mvvm.DelegateCommand(ClearFile);
            RemoveFileCommand = new Cal2.Windows.Mvvm.DelegateCommand(RemoveFile);
            SubmitCommand = new Cal2.Windows.Mvvm.DelegateCommand(Submit);
            CancelCommand = new Cal2.Windows.Mvvm.DelegateCommand(Cancel);
            OnClosingWindowCommand = new Cal2.Windows.Mvvm.DelegateCommand(OnClosingWindow);
            SelectFeedbackTypeCommand = new Cal2.Windows.Mvvm.DelegateCommand(SelectFeedbackType);
            // Runs last so the contact fields saved for the current login user fill the fresh
            // Feedback.
            ApplyHistoryFeedbackToUi();
        }

        /// <summary>
        /// Pre-fills the dialog for a given type and extra info. Paths that do not exist are
        /// dropped silently, and the rest go through AddSelectedAttachments, so its duplicate and
        /// count limits apply.
        /// </summary>
        public OnlineFeedbackViewModel(List<string> attachmentPaths, FeedbackType feedbackType, string extraInfo = "")
            : this()
        {
            if (Feedback != null)
            {
                Feedback.ExtraInfo = extraInfo;
                Feedback.FeedbackType = feedbackType;
            }

            if (attachmentPaths != null)
            {
                var selectedFiles = attachmentPaths
                    .Where(filePath => File.Exists(filePath))
                    .Select(filePath => new FileInfo(filePath))
                    .ToArray();
                if (selectedFiles.Length > 0)
                {
                    // The size limit is not checked on this path; an oversized file here makes the
                    // upload step return null, and the submit fails.
                    AddSelectedAttachments(selectedFiles);
                }
            }
        }

        /// <summary>
        /// The parameter is the FeedbackTypeOption bound in the view. Choosing the type that is
        /// already set does nothing.
        /// </summary>
        private void SelectFeedbackType(object parameter)
        {
            var option = parameter as FeedbackTypeOption;
            if (option == null || Feedback == null) return;
            if (Feedback.FeedbackType == option.Value) return;
            Feedback.FeedbackType = option.Value;
            // Feedback is mutated in place and keeps the same reference, so a change is raised
            // explicitly to make bindings re-read FeedbackType.
            RaisePropertyChanged(() => Feedback);
        }

        private void SelectFile()
        {
            var dialog = new OpenFileDialog();
            dialog.Title = LanguageHelper.Instance.GetString("LANG_MODULE_FEEDBACK_SELECT_ATTACHMENT");
            dialog.Filter = "All Files|*.*";
            dialog.Multiselect = true;
            var result = dialog.ShowDialog();
            if (result != null && result.Value == true)
            {
                var selectedFiles = dialog.FileNames
                    .Select(fileName => new FileInfo(fileName))
                    .ToArray();
                // If any picked file is over the limit, the whole selection is rejected, not only
                // the oversized files.
                var oversizedFiles = selectedFiles
                    .Where(fileInfo => fileInfo.Length > MaxFileSize)
                    .ToArray();
                if (oversizedFiles.Length > 0)
                {
                    ACalMessageBox.ShowWarning(
                        LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_FEEDBACK_OVERSIZED_ATTACHMENT"), MaxFileSize / 1024 / 1024) + Environment.NewLine + string.Join(Environment.NewLine, oversizedFiles.Select(fileInfo => fileInfo.Name).ToArray())
                    );

                    return;
                }

                AddSelectedAttachments(selectedFiles);
            }
        }

        private void ClearFile()
        {
            ClearSelectedAttachments();
        }

        /// <summary>
        /// The parameter is the AttachmentItem bound to the clicked row; anything else is ignored.
        /// </summary>
        private void RemoveFile(object parameter)
        {
            var attachmentItem = parameter as AttachmentItem;
            if (attachmentItem == null) return;
            AttachmentItems.Remove(attachmentItem);
            // Keeps Feedback.AttachmentPaths and the summary text in step with the collection.
            RefreshSelectedAttachmentInfo();
        }

        /// <summary>
        /// Merges picked files into AttachmentItems. It skips any file whose full path already
        /// appears there, compared without case, and caps the total at MaxFileCount.
        /// </summary>
        private void AddSelectedAttachments(IEnumerable<FileInfo> selectedFiles)
        {
            if (selectedFiles == null) return;
            if (AttachmentItems == null)
            {
                AttachmentItems = new ObservableCollection<AttachmentItem>();
            }
            var newFiles = selectedFiles
                .Where(fileInfo => AttachmentItems.Any(item => string.Equals(item.FilePath, fileInfo.FullName, StringComparison.OrdinalIgnoreCase)) == false)
                .ToArray();
            // Example: 3 items already listed plus 4 new ones is 7 > 5, so a warning is shown and
            // only the first 5 − 3 = 2 new files are added.
            if (AttachmentItems.Count + newFiles.Length > MaxFileCount)
            {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                    string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_FEEDBACK_MAX_ATTACHMENT"), MaxFileCount));
                newFiles = newFiles.Take(MaxFileCount - AttachmentItems.Count).ToArray();
            }
            foreach (var fileInfo in newFiles)
            {
                AttachmentItems.Add(CreateAttachmentItem(fileInfo));
            }
            // Must follow any change to AttachmentItems, because the upload step reads
            // Feedback.AttachmentPaths, not the collection.
            RefreshSelectedAttachmentInfo();
        }

        /// <summary>
        /// Replaces the collection instead of clearing it, so the property setter notifies any view
        /// bound to AttachmentItems.
        /// </summary>
        private void ClearSelectedAttachments()
        {
            Feedback.SetAttachmentPaths(new List<string>());
            AttachmentItems = new ObservableCollection<AttachmentItem>();
            AttachmentSelectionSummary = LanguageHelper.Instance.GetString("LANG_MODULE_FEEDBACK_NO_ATTACHMENT_SELECTED");
        }

        /// <summary>
        /// Copies the current item paths into Feedback and sets the summary to "none selected" or
        /// to the formatted count.
        /// </summary>
        private void RefreshSelectedAttachmentInfo()
        {
            Feedback.SetAttachmentPaths(AttachmentItems.Select(item => item.FilePath));
            AttachmentSelectionSummary = AttachmentItems.Count == 0
                ? LanguageHelper.Instance.GetString("LANG_MODULE_FEEDBACK_NO_ATTACHMENT_SELECTED")
                : string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_FEEDBACK_SELECTED_ATTACHMENT"), AttachmentItems.Count);
        }

        private AttachmentItem CreateAttachmentItem(FileInfo fileInfo)
        {
            // Matched by extension against ImageExtensions, without case, so ".PNG" counts as an
            // image.
            var isImage = ImageExtensions.Contains(fileInfo.Extension);
            return new AttachmentItem
            {
                FileName = fileInfo.Name,
                FilePath = fileInfo.FullName,
                IsImage = isImage,
                Image = isImage ? CreateThumbnail(fileInfo.FullName) : null,
            };
        }

        /// <summary>
        /// Returns null on any failure, such as a missing or undecodable file, so the item is still
        /// listed but has no preview.
        /// </summary>
        private ImageSource CreateThumbnail(string imagePath)
        {
            try
            {
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.UriSource = new Uri(imagePath, UriKind.Absolute);
                bitmapImage.DecodePixelWidth = ThumbnailDecodePixelWidth;
                // OnLoad reads the pixels during EndInit, so the bitmap does not keep reading the
                // file after this method returns.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                // A frozen bitmap can be used from threads other than the one that built it.
                bitmapImage.Freeze();
                return bitmapImage;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Checks description, reporter, email presence and email format in that order; the first
        /// failure shows its own warning and stops the submit.
        /// </summary>
        private void Submit()
        {
            if (string.IsNullOrWhiteSpace(Feedback.Description))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_FEEDBACK_ISSUE_AND_OPINION_EMPTY"));
                return;
            }
            if (string.IsNullOrWhiteSpace(Feedback.Reporter))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_FEEDBACK_CONTACTS_EMPTY"));
                return;
            }
            if (string.IsNullOrWhiteSpace(Feedback.Email))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_FEEDBACK_EMAIL_EMPTY"));
                return;
            }
            if (!IsEmailFormat(Feedback.Email))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_FEEDBACK_EMAIL_INVALID"));
                return;
            }

            // The background task works on the Feedback object as it is at click time.
            var currentFeedback = Feedback;
            // Network and file work runs off the UI thread. IsWaittingStatus is true while it
            // runs, so the view can show a busy state.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    IsWaittingStatus = true;
                    var isSuccess = SubmitFeedback(currentFeedback);
                    // The result is handled on the dispatcher, so message boxes, history writes
                    // and closing happen on the UI thread.
                    DispatcherBeginInvoke(() =>
                    {
                        if (_IsSubmitCancelled) return;
                        if (isSuccess)
                        {
                            // History is written only after a successful submit, so failed
                            // attempts do not change the saved contact details.
                            UpsertHistoryFeedback(currentFeedback);
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_FEEDBACK_SUBMIT_SUCCESS1") + Environment.NewLine + LanguageHelper.Instance.GetString("LANG_MODULE_FEEDBACK_SUBMIT_SUCCESS2"));
                            // Closing with true also triggers ClearCache through the
                            // RaiseCloseRequest override.
                            RaiseCloseRequest(true);
                        }
                        else
                        {
                            ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_FEEDBACK_SUBMIT_FAIL"));
                        }
                    });
                }
                finally
                {
                    // BeginInvoke only queues the callback, so this cleanup can run before or
                    // after the result dialog appears.
                    ClearUploadingProgress();
                    IsWaittingStatus = false;
                }
            });
        }

        /// <summary>
        /// Returns false without any request if either address is missing from the INI. Attachments
        /// are uploaded first, and the feedback is posted only if every upload succeeded.
        /// </summary>
        private bool SubmitFeedback(OnlineFeedbackInfo feedback)
        {
            var url = INIFile.ReadINIValue(Cal2FileSystem.Instance.ServiceAddressFile, "Feedback", "FeedbackAddress");
            var urlOss = INIFile.ReadINIValue(Cal2FileSystem.Instance.ServiceAddressFile, "Feedback", "OSSFileAddress");
            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(urlOss)) return false;
            var headers = new Dictionary<string, string>() { { FeedbackApiKeyHeader, FeedbackApiKey } };
            var httpHelper = new HttpHelper();
            var attachmentKeys = UploadAttachmentsByPresignedUrls(urlOss, feedback, httpHelper, headers);
            // null means an upload step failed; an empty list means there was nothing to upload,
            // and the submit goes ahead.
            if (attachmentKeys == null) return false;

            var submitRequest = CreateSubmitRequest(feedback, attachmentKeys);
            // Uses the same helper and API-key headers as the presign request; success needs both
            // a 2xx status and Code 0 in the body.
            var result = httpHelper.PostJson<FeedbackApiResult<object>>(url, submitRequest, null, headers);
            return IsSuccessResult(result);
        }

        /// <summary>
        /// Contact, email and mobile are trimmed, while Content and ExtraInfo keep their exact
        /// text. Type is the enum's numeric value, and SN is always empty.
        /// </summary>
        private FeedbackSubmitRequest CreateSubmitRequest(OnlineFeedbackInfo feedback, List<string> attachmentKeys)
        {
            return new FeedbackSubmitRequest
            {
                FeedbackSpaceCode = FeedbackSpaceCode,
                ProductKey = ProductKey,
                Type = (int)feedback.FeedbackType,
                Version = Version,
                Model = RegistrationVersion,
                SN = string.Empty,
                License = LicenseNumber,
                LicenseOwner = LicenseCustomer,
                Contact = NormalizeText(feedback.Reporter),
                Email = NormalizeText(feedback.Email),
                Mobile = NormalizeText(feedback.Mobile),
                Content = feedback.Description ?? string.Empty,
                ExtraInfo = feedback.ExtraInfo ?? string.Empty,
                AttachmentKeys = attachmentKeys ?? new List<string>()
            };
        }

        /// <summary>
        /// Returns an empty list when no attachment file exists, null on any failure, or one key
        /// per file in file order.
        /// </summary>
        private List<string> UploadAttachmentsByPresignedUrls(string url, OnlineFeedbackInfo feedback, HttpHelper httpHelper, Dictionary<string, string> headers)
        {
            // Paths are re-checked on disk at submit time, so files deleted since they were picked
            // are skipped rather than failing.
            var files = GetExistingAttachmentFiles(feedback);
            if (files.Count == 0) return new List<string>();
            // Guards both limits again because the constructor path and file changes after picking
            // can bypass the checks made at pick time.
            if (files.Count > MaxFileCount || files.Any(file => file.Length > MaxFileSize)) return null;

            var presignRequest = new PresignedUploadRequest
            {
                FeedbackSpaceCode = FeedbackSpaceCode,
                Files = files.Select(file => new PresignedUploadFile
                {
                    FileName = file.Name,
                    Size = file.Length
                }).ToList()
            };
            var presignResult = httpHelper.PostJson<FeedbackApiResult<List<PresignedUploadInfo>>>(url, presignRequest, null, headers);
            if (IsSuccessResult(presignResult) == false || presignResult.ResponseData.Content == null) return null;
            // Upload info is matched to files by position, not by FileName, so the response must
            // have exactly one entry per requested file.
            if (presignResult.ResponseData.Content.Count != files.Count) return null;

            var uploadedKeys = new List<string>();
            for (var i = 0; i < files.Count; i++)
            {
                // Progress is 1-based, so the first of three files shows "1/3".
                SetUploadingProgress(i + 1, files.Count, files[i].Name);
                var uploadInfo = presignResult.ResponseData.Content[i];
                if (uploadInfo == null || string.IsNullOrEmpty(uploadInfo.UploadUrl) || string.IsNullOrEmpty(uploadInfo.Key))
                {
                    return null;
                }

                // Each file is read fully into memory before its PUT; the size limit keeps this to
                // at most 50 MB per file.
                var fileBytes = File.ReadAllBytes(files[i].FullName);
                // The presigned URL is used as given, without the API-key headers; the body is
                // sent as raw octet-stream bytes.
                var uploadResult = httpHelper.SendRequest<object>(uploadInfo.UploadUrl, HttpMethod.Put, null, null, fileBytes, "application/octet-stream");
                if (IsHttpSuccess(uploadResult.StatusCode) == false)
                {
                    return null;
                }

                // The first missing field or failed PUT aborts the loop, so a partial key list is
                // never returned.
                uploadedKeys.Add(uploadInfo.Key);
            }

            return uploadedKeys;
        }

        /// <summary>
        /// Sets the name through its property, which notifies, then sets the two backing fields and
        /// raises the computed progress text.
        /// </summary>
        private void SetUploadingProgress(int index, int total, string fileName)
        {
            UploadingFileName = fileName;
            _UploadingFileIndex = index;
            _UploadingFileCount = total;
            RaisePropertyChanged(() => UploadingFileProgress);
        }

        /// <summary>
        /// Zeroing the count makes UploadingFileProgress return an empty string.
        /// </summary>
        private void ClearUploadingProgress()
        {
            UploadingFileName = string.Empty;
            _UploadingFileIndex = 0;
            _UploadingFileCount = 0;
            RaisePropertyChanged(() => UploadingFileProgress);
        }

        private static List<FileInfo> GetExistingAttachmentFiles(OnlineFeedbackInfo feedback)
        {
            if (feedback == null || feedback.AttachmentPaths == null) return new List<FileInfo>();
            return feedback.AttachmentPaths
                .Where(File.Exists)
                .Select(filePath => new FileInfo(filePath))
                .ToList();
        }

        /// <summary>
        /// Success needs a response, a 2xx status, a parsed body and an API Code of 0; a 200 reply
        /// with Code 1 counts as failure.
        /// </summary>
        private static bool IsSuccessResult<T>(HttpResult<FeedbackApiResult<T>> result)
        {
            if (result == null || IsHttpSuccess(result.StatusCode) == false || result.ResponseData == null) return false;
            return result.ResponseData.Code == 0;
        }

        /// <summary>
        /// Only the 2xx range counts: 204 is success, while 304 and 400 are not.
        /// </summary>
        private static bool IsHttpSuccess(HttpStatusCode statusCode)
        {
            var httpStatusCode = (int)statusCode;
            return httpStatusCode >= 200 && httpStatusCode < 300;
        }

        /// <summary>
        /// Marks any pending submit as cancelled before closing, so its later callback does
        /// nothing.
        /// </summary>
        private void Cancel()
        {
            MarkSubmitCancelled();
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Also reached when the window closes by other means than the Cancel command.
        /// </summary>
        private void OnClosingWindow(object obj)
        {
            MarkSubmitCancelled();
        }

        private void MarkSubmitCancelled()
        {
            _IsSubmitCancelled = true;
        }

        /// <summary>
        /// Every close request, whether after a successful submit or on cancel, first deletes the
        /// feedback temp directory.
        /// </summary>
        public override void RaiseCloseRequest(bool? dialogResult)
        {
            ClearCache();
            
            base.RaiseCloseRequest(dialogResult);
        }

        /// <summary>
        /// Deletes the temp directory and its contents, ignores deletion errors, and returns true
        /// in every case.
        /// </summary>
        public bool ClearCache()
        {
            var filesPath = Cal2FileSystem.Instance.FeedbackInfoTempFilePath;
            try
            {
                if (Directory.Exists(filesPath))
                {
                    Directory.Delete(filesPath, true);
                }
            }
            catch { }
            return true;
        }

        private static readonly HashSet<string> ImageExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".jpg", ".jpeg", ".png", ".bmp", ".gif" };

        /// <summary>
        /// One record per login user in the history JSON file; Reporter is stored as typed, while
        /// the other fields are trimmed.
        /// </summary>
        private sealed class HistoryFeedbackInfo
        {
            public string LoginUser { get; set; }

            public string Reporter { get; set; }

            public string Mobile { get; set; }

            public string Email { get; set; }

            public static HistoryFeedbackInfo FromFeedback(string loginUser, OnlineFeedbackInfo feedback)
            {
                return new HistoryFeedbackInfo
                {
                    LoginUser = NormalizeText(loginUser),
                    Reporter = feedback.Reporter ?? string.Empty,
                    Mobile = NormalizeText(feedback.Mobile),
                    Email = NormalizeText(feedback.Email)
                };
            }
        }

        /// <summary>
        /// The API's reply envelope for both the presign and submit calls; IsSuccessResult treats
        /// Code 0 as success.
        /// </summary>
        private sealed class FeedbackApiResult<T>
        {
            public int Code { get; set; }

            public string Message { get; set; }

            public T Content { get; set; }
        }

        /// <summary>
        /// Lists each file's name and byte size so the server can issue one upload URL per file, in
        /// the same order.
        /// </summary>
        private sealed class PresignedUploadRequest
        {
            public PresignedUploadRequest()
            {
                Files = new List<PresignedUploadFile>();
            }

            public string FeedbackSpaceCode { get; set; }

            public List<PresignedUploadFile> Files { get; set; }
        }

        private sealed class PresignedUploadFile
        {
            public string FileName { get; set; }

            public long Size { get; set; }
        }

        /// <summary>
        /// FileName is not used; each entry is matched to a file by its index in the list.
        /// </summary>
        private sealed class PresignedUploadInfo
        {
            public string FileName { get; set; }

            public string UploadUrl { get; set; }

            public string Key { get; set; }
        }

        /// <summary>
        /// The JSON body of the final feedback post; AttachmentKeys holds the keys returned by the
        /// presign step.
        /// </summary>
        private sealed class FeedbackSubmitRequest
        {
            public FeedbackSubmitRequest()
            {
                AttachmentKeys = new List<string>();
            }

            public string FeedbackSpaceCode { get; set; }

            public string ProductKey { get; set; }

            public int Type { get; set; }

            public string Version { get; set; }

            public string Model { get; set; }

            public string SN { get; set; }

            public string License { get; set; }

            public string LicenseOwner { get; set; }

            public string Contact { get; set; }

            public string Email { get; set; }

            public string Mobile { get; set; }

            public string Content { get; set; }

            public string ExtraInfo { get; set; }

            public List<string> AttachmentKeys { get; set; }
        }

        private static bool IsEmailFormat(string contact)
        {
            if (string.IsNullOrWhiteSpace(contact)) return false;
            return Regex.IsMatch(contact.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// Turns null into an empty string and strips surrounding whitespace.
        /// </summary>
        private static string NormalizeText(string value)
        {
            return (value ?? string.Empty).Trim();
        }

        /// <summary>
        /// Builds one option per feedback type, each with its localized label, in a fixed list
        /// order.
        /// </summary>
        private static ObservableCollection<FeedbackTypeOption> CreateFeedbackTypeOptions()
        {
            return new ObservableCollection<FeedbackTypeOption>
            {
                new FeedbackTypeOption(FeedbackType.FeatureRequest, LanguageHelper.Instance.GetString("LANG_MODULE_FEEDBACK_TYPE_FEATURE_REQUEST")),
                new FeedbackTypeOption(FeedbackType.ProductIssue, LanguageHelper.Instance.GetString("LANG_MODULE_FEEDBACK_TYPE_PRODUCT_ISSUE")),
                new FeedbackTypeOption(FeedbackType.ImprovementSuggestion, LanguageHelper.Instance.GetString("LANG_MODULE_FEEDBACK_TYPE_IMPROVEMENT_SUGGESTION")),
                new FeedbackTypeOption(FeedbackType.RecognitionIssue, LanguageHelper.Instance.GetString("LANG_MODULE_FEEDBACK_TYPE_RECOGNITION_ISSUE")),
                new FeedbackTypeOption(FeedbackType.Other, LanguageHelper.Instance.GetString("LANG_MODULE_FEEDBACK_TYPE_OTHER"))
            };
        }

        /// <summary>
        /// Returns an empty string when the application is not an IApp or when reading the login
        /// user throws; history is then neither read nor written.
        /// </summary>
        private static string GetCurrentLoginUser()
        {
            try
            {
                var app = Application.Current as IApp;
                if (app == null) return string.Empty;
                return (app.LoginUser ?? string.Empty).Trim();
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Fills reporter, mobile and email from the first history record whose login matches the
        /// current user, without case; it does nothing without a login or a match.
        /// </summary>
        private void ApplyHistoryFeedbackToUi()
        {
            if (Feedback == null) return;
            var login = GetCurrentLoginUser();
            if (string.IsNullOrEmpty(login))
            {
                return;
            }

            var historyList = ReadHistoryFeedbackList();
            var historyInfo = historyList.FirstOrDefault(x => string.Equals((x.LoginUser ?? string.Empty).Trim(), login, StringComparison.OrdinalIgnoreCase));
            if (historyInfo == null)
            {
                return;
            }

            Feedback.ApplyContact(historyInfo.Reporter, historyInfo.Mobile, historyInfo.Email);
            RaisePropertyChanged(() => Feedback);
        }

        /// <summary>
        /// A missing file, an empty file, unparsable JSON or a JSON null all yield an empty list,
        /// so callers never get null.
        /// </summary>
        private static List<HistoryFeedbackInfo> ReadHistoryFeedbackList()
        {
            var fileFullName = Cal2FileSystem.Instance.HistoryFeedbackDataFile;
            if (!File.Exists(fileFullName))
            {
                return new List<HistoryFeedbackInfo>();
            }

            try
            {
                var json = File.ReadAllText(fileFullName, Encoding.UTF8);
                if (string.IsNullOrWhiteSpace(json))
                {
                    return new List<HistoryFeedbackInfo>();
                }

                var list = JsonConvert.DeserializeObject<List<HistoryFeedbackInfo>>(json);
                return list ?? new List<HistoryFeedbackInfo>();
            }
            catch
            {
                return new List<HistoryFeedbackInfo>();
            }
        }

        /// <summary>
        /// Creates the folder if needed and replaces the whole file with the indented JSON of the
        /// list.
        /// </summary>
        private static void WriteHistoryFeedbackList(List<HistoryFeedbackInfo> list)
        {
            if (list == null) return;

            var fileFullName = Cal2FileSystem.Instance.HistoryFeedbackDataFile;
            var dir = Path.GetDirectoryName(fileFullName);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            var json = JsonConvert.SerializeObject(list, Formatting.Indented);
            File.WriteAllText(fileFullName, json, Encoding.UTF8);
        }

        /// <summary>
        /// Replaces the record for the current login user, matched without case after trimming, or
        /// appends a new one, then rewrites the whole history file.
        /// </summary>
        private static void UpsertHistoryFeedback(OnlineFeedbackInfo feedback)
        {
            var loginUser = GetCurrentLoginUser();
            if (feedback == null || string.IsNullOrWhiteSpace(loginUser)) return;
            loginUser = loginUser.Trim();

            var historyList = ReadHistoryFeedbackList();
            var existIndex = historyList.FindIndex(x => string.Equals((x.LoginUser ?? string.Empty).Trim(), loginUser, StringComparison.OrdinalIgnoreCase));
            var newItem = HistoryFeedbackInfo.FromFeedback(loginUser, feedback);
            if (existIndex >= 0)
            {
                historyList[existIndex] = newItem;
            }
            else
            {
                historyList.Add(newItem);
            }
            WriteHistoryFeedbackList(historyList);
        }
    }
}
