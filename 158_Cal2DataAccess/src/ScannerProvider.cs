using Cal2.Core.Interfaces;
using Cal2.Core.Services;
using Cal2.Device.Interfaces.BarCodeScanner;
using Cal2.DomainModel;
using Cal2.MetrologyBase.Scanner;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Messaging;

namespace Cal2.DataAccess
{
    /// <summary>
    /// The barcode scanner the program reads with. A registered scanner's codes go to the
    /// program as barcode messages for the active view. One instance serves the whole program.
    /// </summary>
    public class ScannerProvider
    {
        private static readonly ScannerProvider _ScannerInstance = new ScannerProvider();

        /// <summary>
        /// The program's scanner.
        /// </summary>
        public static ScannerProvider ScannerInstance
        {
            get { return _ScannerInstance; }
        }

        /// <summary>
        /// The scanner device; null while none is configured.
        /// </summary>
        public IScanner Scanner { get; set; }

        /// <summary>
        /// The kind of scanner configured (Unknown until one is chosen).
        /// </summary>
        public ScannerType ScannerType { get; set; }

        /// <summary>
        /// The webcam scanner's preview, shared by every view that opens it.
        /// </summary>
        public object ScannerPreviewViewModel { get; set; }

        private IScanner _RegisteredScanner;

        /// <summary>
        /// Makes the scanner the program's scanner and starts passing its codes on.
        /// </summary>
        public void RegisterScanner(IScanner scanner)
        {
            UnRegisterScanner();
            Scanner = scanner;
            if (scanner == null)
            {
                return;
            }
            scanner.OnInstrumentComm += Scanner_OnInstrumentComm;
            scanner.RegisterAsyncReceivedHandler();
            _RegisteredScanner = scanner;
        }

        /// <summary>
        /// Stops passing the registered scanner's codes on.
        /// </summary>
        public void UnRegisterScanner()
        {
            if (_RegisteredScanner == null)
            {
                return;
            }
            _RegisteredScanner.OnInstrumentComm -= Scanner_OnInstrumentComm;
            _RegisteredScanner.UnRegisiterAsyncReceivedHandler();
            _RegisteredScanner = null;
        }

        /// <summary>
        /// Closes the scanner device.
        /// </summary>
        public void CloseScanner()
        {
            if (Scanner != null)
            {
                Scanner.Close();
            }
        }

        /// <summary>
        /// Whether a scanner is configured and connected.
        /// </summary>
        public bool Online()
        {
            return Scanner != null && Scanner.Online;
        }

        private void Scanner_OnInstrumentComm(BarCodeData data)
        {
            var message = new BarCodeMessage(ModuleManager.Instance.CurrentModuleActivatedViewKey, data);
            ServiceLocator.Instance.Resolve<IMessageMediator>().SendMessage(message.Key, message);
        }
    }
}
