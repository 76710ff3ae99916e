using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;

namespace Cal2.DomainModel.Multimeter
{
    /// <summary>
    /// The multimeter models the program can talk to: every device class that is a solution device
    /// and names its ports (IMultimeterPortLine), which is what the callers create from
    /// <see cref="CommunicableModelInfo.CommunicationLibrary"/>.
    /// </summary>
    public static class CommunicableDeviceHelper
    {
        /// <summary>
        /// One entry a concrete device class with a public parameterless constructor, in name order.
        /// </summary>
        public static List<CommunicableModelInfo> DigitalMultimeter
        {
            get
            {
                Type[] types;
                try
                {
                    types = typeof(CommunicableDeviceHelper).Assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                return types
                    .Where(t => t.IsClass && !t.IsAbstract
                        && typeof(ISolutionDevice).IsAssignableFrom(t)
                        && typeof(IMultimeterPortLine).IsAssignableFrom(t)
                        && t.GetConstructor(Type.EmptyTypes) != null)
                    .OrderBy(t => t.FullName)
                    .Select(t => new CommunicableModelInfo { CommunicationLibrary = t.AssemblyQualifiedName })
                    .ToList();
            }
        }
    }
}
