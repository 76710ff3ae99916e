/*
 * Base view model for a module, holding the app and module info passed to Initialize plus two
 * bindable flags. Initialize stores both before calling SetAuthoritys, so overrides of that hook
 * can already read App and ModuleInfo. HandleMessage, SetAuthoritys and DisposeResources are
 * virtual hooks for subclasses.
 */
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.ModuleBase.Interfaces;

namespace Cal2.Wpf.ModuleBase
{
    public class ModuleViewModel : ViewModel, IAuthority
    {
        private ModuleInfo _ModuleInfo;
        private bool _IsWaittingStatus;
        private IApp _App;

        public ModuleInfo ModuleInfo
        {
            get
            {
                return _ModuleInfo;
            }
        }

        public bool IsWaittingStatus
        {
            get
            {
                return _IsWaittingStatus;
            }
            set
            {
                // Change notification goes through the base ViewModel's SetPropertyValue, here
                // naming the property by an expression and below by a string.
                SetPropertyValue(ref _IsWaittingStatus, value, () => IsWaittingStatus);
            }
        }

        private bool _IsHideInstrumentTypes = false;
        public bool IsHideInstrumentTypes
        {
            get { return _IsHideInstrumentTypes; }
            set
            {
                SetPropertyValue(ref _IsHideInstrumentTypes, value, "IsHideInstrumentTypes");
            }
        }

        public IApp App
        {
            get { return _App; }
        }

        /// <summary>
        /// ModuleViewBase.Initialize calls this before any messager registration.
        /// </summary>
        public virtual void Initialize(IApp app, ModuleInfo moduleInfo)
        {
            _App = app;
            _ModuleInfo = moduleInfo;
            SetAuthoritys();
        }


        public virtual void SetAuthoritys()
        {
        }

        public virtual void HandleMessage(MessageBase message)
        {
            message = null;
        }

        public virtual void DisposeResources(DisposeResourcesMessage msg)
        {
        }
    }        
}
