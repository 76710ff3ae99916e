// Stand-in for System.Windows.Interactivity: triggers with their actions and behaviours attached
// to elements through Interaction.Triggers and Interaction.Behaviors. An attached object gets its
// AssociatedObject when attached; an event trigger runs its actions when the named event of its
// element is raised.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// An object that can be attached to one element.
    /// </summary>
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }

        void Attach(DependencyObject dependencyObject);

        void Detach();
    }

    /// <summary>
    /// The triggers and behaviours of elements.
    /// </summary>
    public static class Interaction
    {
        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction),
                new FrameworkPropertyMetadata(null, OnCollectionChanged));

        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction),
                new FrameworkPropertyMetadata(null, OnCollectionChanged));

        /// <summary>
        /// The triggers of the element, attached to it.
        /// </summary>
        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            var triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection();
                obj.SetValue(TriggersProperty, triggers);
            }
            return triggers;
        }

        /// <summary>
        /// The behaviours of the element, attached to it.
        /// </summary>
        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }

        private static void OnCollectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var oldCollection = e.OldValue as IAttachedObject;
            if (oldCollection != null)
                oldCollection.Detach();
            var newCollection = e.NewValue as IAttachedObject;
            if (newCollection != null)
                newCollection.Attach(d);
        }
    }

    /// <summary>
    /// A collection whose items are attached to the element the collection is attached to.
    /// </summary>
    public abstract class AttachableCollection<T> : FreezableCollection<T>, IAttachedObject
        where T : DependencyObject, IAttachedObject
    {
        private DependencyObject _associatedObject;

        protected AttachableCollection()
        {
            ((System.Collections.Specialized.INotifyCollectionChanged)this).CollectionChanged += (s, e) =>
            {
                if (_associatedObject == null)
                    return;
                if (e.OldItems != null)
                    foreach (T item in e.OldItems)
                        item.Detach();
                if (e.NewItems != null)
                    foreach (T item in e.NewItems)
                        item.Attach(_associatedObject);
            };
        }

        public DependencyObject AssociatedObject
        {
            get { return _associatedObject; }
        }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == _associatedObject)
                return;
            if (_associatedObject != null)
                throw new InvalidOperationException("The collection is already attached to another object.");
            _associatedObject = dependencyObject;
            foreach (T item in this)
                item.Attach(dependencyObject);
        }

        public void Detach()
        {
            foreach (T item in this)
                item.Detach();
            _associatedObject = null;
        }
    }

    /// <summary>
    /// The triggers of an element.
    /// </summary>
    public sealed class TriggerCollection : AttachableCollection<TriggerBase>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new TriggerCollection();
        }
    }

    /// <summary>
    /// The behaviours of an element.
    /// </summary>
    public sealed class BehaviorCollection : AttachableCollection<Behavior>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }
    }

    /// <summary>
    /// The actions of a trigger.
    /// </summary>
    public sealed class TriggerActionCollection : AttachableCollection<TriggerAction>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new TriggerActionCollection();
        }
    }

    /// <summary>
    /// Something that runs when a trigger fires.
    /// </summary>
    public abstract class TriggerAction : Animatable, IAttachedObject
    {
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register("IsEnabled", typeof(bool), typeof(TriggerAction), new FrameworkPropertyMetadata(true));

        private DependencyObject _associatedObject;

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public DependencyObject AssociatedObject
        {
            get { return _associatedObject; }
        }

        /// <summary>
        /// Attaching to the element it is already on is a no-op in System.Windows.Interactivity,
        /// and attaching to a second element or to an element of the wrong type throws
        /// InvalidOperationException there. This stub does neither check: it replaces
        /// AssociatedObject and runs OnAttached again.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            _associatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            _associatedObject = null;
        }

        /// <summary>
        /// Runs the action if it is enabled.
        /// </summary>
        internal void CallInvoke(object parameter)
        {
            if (IsEnabled)
            {
                Invoke(parameter);
            }
        }

        protected abstract void Invoke(object parameter);

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>
    /// An action for elements of type T.
    /// </summary>
    public abstract class TriggerAction<T> : TriggerAction
        where T : DependencyObject
    {
        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }

    /// <summary>
    /// Something that runs its actions when a condition on its element is met.
    /// </summary>
    [ContentProperty("Actions")]
    public abstract class TriggerBase : Animatable, IAttachedObject
    {
        private static readonly DependencyPropertyKey ActionsPropertyKey =
            DependencyProperty.RegisterReadOnly("Actions", typeof(TriggerActionCollection), typeof(TriggerBase), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ActionsProperty = ActionsPropertyKey.DependencyProperty;

        private DependencyObject _associatedObject;

        protected TriggerBase()
        {
            SetValue(ActionsPropertyKey, new TriggerActionCollection());
        }

        public TriggerActionCollection Actions
        {
            get { return (TriggerActionCollection)GetValue(ActionsProperty); }
        }

        public DependencyObject AssociatedObject
        {
            get { return _associatedObject; }
        }

        /// <summary>
        /// System.Windows.Interactivity throws InvalidOperationException when a trigger already on
        /// one element is attached to another, and skips re-attaching to the same element. Here the
        /// trigger is re-pointed, its actions are attached again and OnAttached runs again, so an
        /// EventTrigger subscribes a second time.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            _associatedObject = dependencyObject;
            Actions.Attach(dependencyObject);
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            Actions.Detach();
            _associatedObject = null;
        }

        /// <summary>
        /// Runs every action with the parameter.
        /// </summary>
        protected void InvokeActions(object parameter)
        {
            foreach (TriggerAction action in Actions)
            {
                action.CallInvoke(parameter);
            }
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>
    /// Runs its actions when the element raises the event named EventName; the event arguments
    /// are the actions' parameter.
    /// </summary>
    public class EventTrigger : TriggerBase
    {
        public static readonly DependencyProperty EventNameProperty =
            DependencyProperty.Register("EventName", typeof(string), typeof(EventTrigger),
                new FrameworkPropertyMetadata("Loaded", OnEventNameChanged));

        private Delegate _handler;
        private EventInfo _event;
        private RoutedEvent _routedEvent;

        public EventTrigger()
        {
        }

        public EventTrigger(string eventName)
        {
            EventName = eventName;
        }

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            Subscribe();
        }

        protected override void OnDetaching()
        {
            Unsubscribe();
            base.OnDetaching();
        }

        private static void OnEventNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trigger = (EventTrigger)d;
            if (trigger.AssociatedObject != null)
            {
                trigger.Unsubscribe();
                trigger.Subscribe();
            }
        }

        private void Subscribe()
        {
            object source = AssociatedObject;
            string name = EventName;
            if (source == null || string.IsNullOrEmpty(name))
                return;
            var element = source as UIElement;
            if (element != null)
            {
                _routedEvent = FindRoutedEvent(source.GetType(), name);
                if (_routedEvent != null)
                {
                    _handler = new RoutedEventHandler((s, args) => InvokeActions(args));
                    element.AddHandler(_routedEvent, _handler);
                    return;
                }
            }
            _event = source.GetType().GetEvent(name);
            if (_event == null)
                throw new ArgumentException("The object has no event named " + name + ".");
            MethodInfo invoke = typeof(EventTrigger).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            _handler = Delegate.CreateDelegate(_event.EventHandlerType, this, invoke, false);
            if (_handler == null)
                throw new ArgumentException("The event " + name + " does not have a (sender, args) signature.");
            _event.AddEventHandler(source, _handler);
        }

        private void Unsubscribe()
        {
            object source = AssociatedObject;
            if (source != null && _handler != null)
            {
                if (_routedEvent != null)
                    ((UIElement)source).RemoveHandler(_routedEvent, _handler);
                else if (_event != null)
                    _event.RemoveEventHandler(source, _handler);
            }
            _handler = null;
            _event = null;
            _routedEvent = null;
        }

        private static RoutedEvent FindRoutedEvent(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                RoutedEvent[] events = EventManager.GetRoutedEventsForOwner(t);
                if (events == null)
                    continue;
                foreach (RoutedEvent routedEvent in events)
                {
                    if (routedEvent.Name == name)
                        return routedEvent;
                }
            }
            return null;
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }
    }

    /// <summary>
    /// Adds behaviour to the element it is attached to.
    /// </summary>
    public abstract class Behavior : Animatable, IAttachedObject
    {
        private DependencyObject _associatedObject;

        public DependencyObject AssociatedObject
        {
            get { return _associatedObject; }
        }

        /// <summary>
        /// Unlike System.Windows.Interactivity, this stub does not refuse a second element or an
        /// element that is not the Behavior&lt;T&gt;'s T. It overwrites AssociatedObject and calls
        /// OnAttached each time, even for the element it already has.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            _associatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            _associatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>
    /// A behaviour for elements of type T.
    /// </summary>
    public abstract class Behavior<T> : Behavior
        where T : DependencyObject
    {
        protected new T AssociatedObject
        {
            // The library checks the element's type at Attach, but this stub does not. An element
            // that is not a T therefore fails only here, with an InvalidCastException, when the
            // property is read.
            get { return (T)base.AssociatedObject; }
        }
    }

    /// <summary>
    /// Names the trigger (and its parameter, such as an event name) that a design tool puts
    /// around an action when it is dropped on an element of the given type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class DefaultTriggerAttribute : Attribute
    {
        public DefaultTriggerAttribute(Type targetType, Type triggerType, object parameter)
        {
            TargetType = targetType;
            TriggerType = triggerType;
            Parameters = new[] { parameter };
        }

        public Type TargetType { get; private set; }

        public Type TriggerType { get; private set; }

        public object[] Parameters { get; private set; }
    }
}
