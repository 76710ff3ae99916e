/*
 * Resolves type name strings to Type objects once and remembers both hits and misses in static
 * collections shared by all callers.
 */
using System;
using System.Collections.Generic;

namespace Cal2.Util
{
    public class TypeLoader
    {
        private static Dictionary<string, Type> cacheTypes = new Dictionary<string, Type>();
        /// <summary>
        /// Holds names that Type.GetType could not resolve; once listed, a name is never looked up
        /// again for the life of the process, even if its assembly is loaded later.
        /// </summary>
        private static List<string> loadExceptionTypes = new List<string>();

        public static Type GetTypeWithCache(string typeString)
        {
            // Null, empty or whitespace names return null and are not recorded.
            if (string.IsNullOrWhiteSpace(typeString))
                return null;

            if (!cacheTypes.ContainsKey(typeString))
            {
                if (loadExceptionTypes.Contains(typeString))
                    return null;

                var type = Type.GetType(typeString);
                if (type == null)
                {
                    loadExceptionTypes.Add(typeString);
                    return null;
                }

                cacheTypes.Add(typeString, type);
                return cacheTypes[typeString];
            }
            else
            {
                return cacheTypes[typeString];
            }
        }
    }
}
