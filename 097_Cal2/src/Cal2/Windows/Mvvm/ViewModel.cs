// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;
using System.Windows;
using Cal2.Core.Interfaces;
using Cal2.Core.Services;

namespace Cal2.Windows.Mvvm
{
    /// <summary>
    /// View model base that a view (shown by the UI visualizer or by hand) can close through
    /// CloseRequest. A view model registers with the message mediator when it is created (unless
    /// told not to), so its [MessageMediatorTarget] methods receive the messages sent under their
    /// keys, until it is disposed.
    /// </summary>
    [Serializable]
    public class ViewModel : SimpleViewModel, IDisposable
    {
        /// <summary>
        /// Raised when the view model asks its view to close; the view closes with e.Result.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<CloseRequestEventArgs> CloseRequest;

        public ViewModel()
            : this(true, false)
        {
        }

        public ViewModel(bool registerWithMessageMediator)
            : this(registerWithMessageMediator, false)
        {
        }

        /// <summary>
        /// registerWithMessageMediator: whether the [MessageMediatorTarget] methods receive
        /// messages; composeImports: whether the [Import] members are filled here, as MEF does for
        /// a view model created through the locator.
        /// </summary>
        public ViewModel(bool registerWithMessageMediator, bool composeImports)
        {
            if (composeImports)
                ServiceLocator.Instance.SatisfyImports(this);
            if (registerWithMessageMediator)
                Resolve<IMessageMediator>().Register(this);
        }

        /// <summary>
        /// Asks the view to close without a dialog result.
        /// </summary>
        public void RaiseCloseRequest()
        {
            RaiseCloseRequest(null);
        }

        /// <summary>
        /// Asks the view to close with the given dialog result.
        /// </summary>
        public virtual void RaiseCloseRequest(bool? dialogResult)
        {
            var handler = CloseRequest;
            if (handler != null)
                handler(this, new CloseRequestEventArgs(dialogResult));
        }

        /// <summary>
        /// Raised when the view model asks its view to move the keyboard focus to its input.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler SetFocusRequest;

        /// <summary>
        /// Asks the view to set the focus.
        /// </summary>
        public void RaiseSetFocusRequest()
        {
            var handler = SetFocusRequest;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Resolves a service exported to the service locator.
        /// </summary>
        public T Resolve<T>()
        {
            return ServiceLocator.Instance.Resolve<T>();
        }

        /// <summary>
        /// Sends a message to every registered target of the key; true when one received it.
        /// </summary>
        protected bool SendMessage<T>(string key, T message)
        {
            return Resolve<IMessageMediator>().SendMessage(key, message);
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it; it runs directly when called on
        /// the UI thread or when there is no application.
        /// </summary>
        protected void DispatcherInvoke(Action action)
        {
            var dispatcher = Application.Current != null ? Application.Current.Dispatcher : null;
            if (dispatcher == null || dispatcher.CheckAccess())
                action();
            else
                dispatcher.Invoke(action);
        }

        /// <summary>
        /// Runs the function on the UI thread, waits for it and returns its result; it runs
        /// directly when called on the UI thread or when there is no application.
        /// </summary>
        protected T DispatcherInvoke<T>(Func<T> func)
        {
            var dispatcher = Application.Current != null ? Application.Current.Dispatcher : null;
            if (dispatcher == null || dispatcher.CheckAccess())
                return func();
            return dispatcher.Invoke(func);
        }

        /// <summary>
        /// Queues the action on the UI thread without waiting; it runs directly when there is no
        /// application.
        /// </summary>
        protected void DispatcherBeginInvoke(Action action)
        {
            var dispatcher = Application.Current != null ? Application.Current.Dispatcher : null;
            if (dispatcher == null)
                action();
            else
                dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Unregisters the view model from the message mediator.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
                Resolve<IMessageMediator>().Unregister(this);
        }
    }
}
