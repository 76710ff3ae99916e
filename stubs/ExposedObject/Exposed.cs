// Stand-in for the ExposedObject library: a dynamic object through which the non-public static
// methods of a type are called by name, found by reflection.
using System;
using System.Dynamic;
using System.Linq;
using System.Reflection;

namespace ExposedObject
{
    /// <summary>
    /// Dynamic access to the members of a type that are not public.
    /// </summary>
    public class Exposed : DynamicObject
    {
        private const BindingFlags StaticMembers = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly Type _Type;

        private Exposed(Type type)
        {
            _Type = type;
        }

        /// <summary>
        /// Exposes the static members of the given type.
        /// </summary>
        public static dynamic From(Type type)
        {
            return new Exposed(type);
        }

        /// <summary>
        /// Calls the static method of that name whose parameters take the given arguments.
        /// </summary>
        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            var method = _Type.GetMethods(StaticMembers)
                .Where(m => m.Name == binder.Name && !m.IsGenericMethodDefinition)
                .FirstOrDefault(m => Fits(m.GetParameters(), args));
            if (method == null)
            {
                result = null;
                return false;
            }
            result = method.Invoke(null, args);
            return true;
        }

        private static bool Fits(ParameterInfo[] parameters, object[] args)
        {
            if (parameters.Length != args.Length)
                return false;
            for (int i = 0; i < args.Length; i++)
            {
                Type parameterType = parameters[i].ParameterType;
                if (args[i] == null)
                {
                    if (parameterType.IsValueType && Nullable.GetUnderlyingType(parameterType) == null)
                        return false;
                }
                else if (!parameterType.IsInstanceOfType(args[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
