// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using Cal2.Core.Interfaces;

namespace Cal2.Core.Services
{
    /// <summary>
    /// Delivers messages by key to the [MessageMediatorTarget] methods of registered objects, on
    /// the sender's thread. Objects are held weakly, so registering does not keep them alive.
    /// </summary>
    [Export(typeof(IMessageMediator))]
    public class MessageMediator : IMessageMediator
    {
        /// <summary>
        /// One lock guards both dictionaries, and GetTargetMethods is only ever called while it is
        /// held.
        /// </summary>
        private readonly object _sync = new object();
        private readonly Dictionary<string, List<Target>> _targets = new Dictionary<string, List<Target>>();
        /// <summary>
        /// Caches the marked methods of each concrete type, filled on the first Register of that
        /// type and reused afterwards.
        /// </summary>
        private readonly Dictionary<Type, KeyValuePair<string, MethodInfo>[]> _methodsByType = new Dictionary<Type, KeyValuePair<string, MethodInfo>[]>();

        public void Register(object view)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            lock (_sync)
            {
                foreach (var keyAndMethod in GetTargetMethods(view.GetType()))
                {
                    List<Target> targets;
                    if (!_targets.TryGetValue(keyAndMethod.Key, out targets))
                        _targets[keyAndMethod.Key] = targets = new List<Target>();
                    // Dead targets are pruned here only for the keys the registering type uses.
                    // Other keys are cleaned by SendMessage or Unregister.
                    targets.RemoveAll(t => !t.Owner.IsAlive);
                    // Registering the same object twice adds no second entry, so it still receives
                    // each message once.
                    if (!targets.Any(t => t.Owner.Target == view && t.Method == keyAndMethod.Value))
                        targets.Add(new Target(view, keyAndMethod.Value));
                }
            }
        }

        public void Unregister(object view)
        {
            lock (_sync)
            {
                foreach (var targets in _targets.Values)
                    targets.RemoveAll(t => !t.Owner.IsAlive || t.Owner.Target == view);
            }
        }

        public bool SendMessage<T>(string key, T message)
        {
            Target[] targets;
            lock (_sync)
            {
                List<Target> registered;
                if (!_targets.TryGetValue(key, out registered))
                    return false;
                registered.RemoveAll(t => !t.Owner.IsAlive);
                // The snapshot is taken under the lock and invoked outside it, so a handler can
                // register, unregister or send without deadlocking or changing the list being
                // walked.
                targets = registered.ToArray();
            }
            bool delivered = false;
            foreach (var target in targets)
            {
                object owner = target.Owner.Target;
                Type parameterType = target.Method.GetParameters()[0].ParameterType;
                // A null message reaches only parameters that are not value types, and Nullable<T>
                // counts as a value type here. Otherwise the parameter type must accept the
                // message's runtime type. Example: a string message reaches a method taking object
                // but skips one taking int.
                if (owner == null || !(message == null ? !parameterType.IsValueType : parameterType.IsInstanceOfType(message)))
                    continue;
                // An exception from a handler leaves both Invoke and this method, so the remaining
                // targets in the snapshot receive nothing.
                target.Method.Invoke(owner, new object[] { message });
                delivered = true;
            }
            return delivered;
        }

        /// <summary>
        /// The marked one-parameter methods of the type and its bases; an override and the method
        /// it overrides count once.
        /// </summary>
        private KeyValuePair<string, MethodInfo>[] GetTargetMethods(Type type)
        {
            KeyValuePair<string, MethodInfo>[] methods;
            if (_methodsByType.TryGetValue(type, out methods))
                return methods;
            var found = new List<KeyValuePair<string, MethodInfo>>();
            var seen = new HashSet<MethodInfo>();
            // Walks the type and then each base in turn with DeclaredOnly, so private marked
            // methods of base types are found too.
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (var method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var attribute = (MessageMediatorTargetAttribute)Attribute.GetCustomAttribute(method, typeof(MessageMediatorTargetAttribute));
                    // Derived types are visited first. When an override and its base method are
                    // both marked, the override's key and method are the ones kept.
                    if (attribute == null || method.GetParameters().Length != 1 || !seen.Add(method.GetBaseDefinition()))
                        continue;
                    found.Add(new KeyValuePair<string, MethodInfo>(attribute.Key, method));
                }
            }
            methods = found.ToArray();
            _methodsByType[type] = methods;
            return methods;
        }

        private class Target
        {
            public Target(object owner, MethodInfo method)
            {
                Owner = new WeakReference(owner);
                Method = method;
            }

            public WeakReference Owner { get; private set; }

            public MethodInfo Method { get; private set; }
        }
    }
}
