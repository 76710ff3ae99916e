/*
 * Base user control for a module view that reaches its view model through DataContext. Initialize
 * needs DataContext to already hold a ModuleViewModel; it hands over the app and module info, and
 * registers the view model with the app's messager when the module handles messages.
 */
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase.Messaging;
using System.Windows;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.ModuleBase
{
    public class ModuleViewBase : UserControl
    {
        private ModuleViewModel _ViewModel;

        /// <summary>
        /// The first ModuleViewModel found in DataContext is cached, so a later DataContext change
        /// is not picked up; while DataContext is not a ModuleViewModel the getter returns null and
        /// tries again on the next read.
        /// </summary>
        public ModuleViewModel ViewModel
        {
            get
            {
                if (_ViewModel == null)
                {
                    _ViewModel = DataContext as ModuleViewModel;
                }

                return _ViewModel;
            }
        }

        public void Initialize(IApp app, ModuleInfo moduleInfo)
        {
            ViewModel.Initialize(app, moduleInfo);
            //如果是处理消息的，然后进行消息注册
            if (moduleInfo.IsHandleMessage)
                app.Messager.Register(ViewModel);
        }
    }
}
