// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Windows;
using Cal2.Core.Services;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Windows.UI;

namespace Cal2.Windows.Services
{
    /// <summary>
    /// Shows the windows marked [ExportUIVisualizer], found by scanning the assemblies the
    /// service locator covers. Each show creates a new window with the state as DataContext;
    /// a SimpleViewModel state gets the window in MyViewWindow, and a ViewModel state closes the
    /// window through CloseRequest (with its result as the dialog result). An unknown key shows
    /// nothing: Show gives false and ShowDialog null.
    /// </summary>
    [Export(typeof(IUIVisualizer))]
    public class UIVisualizer : IUIVisualizer
    {
        private readonly object _sync = new object();
        private readonly Dictionary<string, Type> _views = new Dictionary<string, Type>();
        private readonly HashSet<Assembly> _scanned = new HashSet<Assembly>();

        public bool Show(string key, object state)
        {
            return Show(key, state, true, null);
        }

        public bool Show(string key, object state, bool setOwner, EventHandler<UICompletedEventArgs> completedProc)
        {
            return Show(key, state, setOwner, completedProc, null);
        }

        public bool Show(string key, object state, bool setOwner, EventHandler<UICompletedEventArgs> completedProc, string windowId)
        {
            Window window = CreateWindow(key, state, setOwner ? FindOwner(null) : null, false, completedProc);
            if (window == null)
                return false;
            if (windowId != null)
                window.Tag = windowId;
            window.Show();
            return true;
        }

        public bool Show(string key, object state, object owner, EventHandler<UICompletedEventArgs> completedProc)
        {
            Window window = CreateWindow(key, state, FindOwner(owner), false, completedProc);
            if (window == null)
                return false;
            window.Show();
            return true;
        }

        public bool? ShowDialog(string key, object state)
        {
            return ShowDialog(key, state, null);
        }

        public bool? ShowDialog(string key, object state, object owner)
        {
            Window window = CreateWindow(key, state, FindOwner(owner), true, null);
            if (window == null)
                return null;
            return window.ShowDialog();
        }

        private Window CreateWindow(string key, object state, Window owner, bool modal, EventHandler<UICompletedEventArgs> completedProc)
        {
            Type viewType = FindView(key);
            if (viewType == null)
                return null;
            var window = (Window)Activator.CreateInstance(viewType);
            window.DataContext = state;
            if (owner != null && owner != window)
                window.Owner = owner;
            var simpleViewModel = state as SimpleViewModel;
            if (simpleViewModel != null)
                simpleViewModel.MyViewWindow = window;

            var viewModel = state as ViewModel;
            EventHandler<CloseRequestEventArgs> onCloseRequest = (sender, e) =>
            {
                if (modal && e.Result.HasValue)
                    window.DialogResult = e.Result;
                else
                    window.Close();
            };
            if (viewModel != null)
                viewModel.CloseRequest += onCloseRequest;
            window.Closed += (sender, e) =>
            {
                if (viewModel != null)
                    viewModel.CloseRequest -= onCloseRequest;
                if (completedProc != null)
                    completedProc(this, new UICompletedEventArgs(state, window.DialogResult));
            };
            return window;
        }

        /// <summary>
        /// The owner given (a window, an element inside one, or a view model shown in one), else
        /// the active window, else the main window; only a shown window can own another.
        /// </summary>
        private static Window FindOwner(object owner)
        {
            Window window = null;
            var element = owner as DependencyObject;
            if (element != null)
                window = Window.GetWindow(element);
            else if (owner != null)
            {
                var simpleViewModel = owner as SimpleViewModel;
                if (simpleViewModel != null)
                    window = simpleViewModel.MyViewWindow;
                if (window == null && Application.Current != null)
                    window = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.DataContext == owner);
            }
            if (window == null && Application.Current != null)
                window = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? Application.Current.MainWindow;
            return window != null && window.IsVisible ? window : null;
        }

        private Type FindView(string key)
        {
            lock (_sync)
            {
                foreach (Assembly assembly in ServiceLocator.Instance.Assemblies)
                {
                    if (!_scanned.Add(assembly))
                        continue;
                    foreach (Type type in ServiceLocator.GetLoadableTypes(assembly))
                    {
                        var attribute = (ExportUIVisualizerAttribute)Attribute.GetCustomAttribute(type, typeof(ExportUIVisualizerAttribute), false);
                        if (attribute != null && attribute.UIType != null)
                            _views[attribute.UIType] = type;
                    }
                }
                Type viewType;
                return key != null && _views.TryGetValue(key, out viewType) ? viewType : null;
            }
        }
    }
}
