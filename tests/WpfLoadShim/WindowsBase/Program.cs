// Writes a copy of Mono's WindowsBase whose dispatcher runs each call at once on the calling thread
// (see the project file). Usage: mono WindowsBasePatch.exe <folder to write WindowsBase.dll into>
using System;
using System.IO;
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;

namespace WindowsBasePatch
{
    /// <summary>
    /// Rewrites Mono's WindowsBase in memory (Dispatcher and DispatcherObject) and writes the
    /// changed module as WindowsBase.dll into the folder given on the command line.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // The only argument is the output folder; any other count prints the usage and returns
            // exit code 1 before anything is read.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: mono WindowsBasePatch.exe <output folder>");
                return 1;
            }
            // Mono's WindowsBase stands beside its mscorlib (the 4.5 profile).
            string source = Path.Combine(Path.GetDirectoryName(typeof(object).Assembly.Location), "WindowsBase.dll");
            string target = Path.Combine(args[0], "WindowsBase.dll");
            using (ModuleDefinition module = ModuleDefinition.ReadModule(source))
            {
                TypeDefinition dispatcher = module.GetType("System.Windows.Threading.Dispatcher");
                // The added Invoke overloads build no NotImplementedException, so the rewrite
                // would pass them over whichever step ran first.
                RunDelegateOverloadsAtOnce(module, dispatcher);
                AddInvokeAction(module, dispatcher);
                AddInvokeFunc(module, dispatcher);
                SerializableDispatcherObject(module);
                // The write stays inside the using block, before the module is disposed at its
                // end.
                module.Write(target);
            }
            return 0;
        }

        /// <summary>
        /// Invoke and BeginInvoke with a Delegate and its arguments (object[]), which Mono leaves
        /// unimplemented: they call the delegate with those arguments (Delegate.DynamicInvoke), and
        /// Invoke returns its result; BeginInvoke returns no operation.
        /// </summary>
        private static void RunDelegateOverloadsAtOnce(ModuleDefinition module, TypeDefinition dispatcher)
        {
            TypeReference delegateType = new TypeReference("System", "Delegate", module, module.TypeSystem.CoreLibrary);
            // A hand-built reference to the instance method Delegate.DynamicInvoke(object[]) in
            // the core library; HasThis marks it as called on a delegate instance.
            MethodReference dynamicInvoke = new MethodReference("DynamicInvoke", module.TypeSystem.Object, delegateType) { HasThis = true };
            dynamicInvoke.Parameters.Add(new ParameterDefinition(new ArrayType(module.TypeSystem.Object)));
            foreach (MethodDefinition method in dispatcher.Methods.Where(m => m.Name == "Invoke" || m.Name == "BeginInvoke"))
            {
                // A method counts as unimplemented when its body constructs a
                // NotImplementedException anywhere, matched by the type's simple name only.
                bool unimplemented = method.HasBody && method.Body.Instructions.Any(i => i.OpCode == OpCodes.Newobj
                    && ((MethodReference)i.Operand).DeclaringType.Name == "NotImplementedException");
                ParameterDefinition callback = method.Parameters.FirstOrDefault(p => p.ParameterType.FullName == "System.Delegate");
                ParameterDefinition arguments = method.Parameters.FirstOrDefault(p => p.ParameterType.FullName == "System.Object[]");
                // Invoke(Delegate, object[]) is rewritten, BeginInvoke(DispatcherPriority,
                // Delegate) is rewritten with a null argument array, and any overload with a
                // single object argument or without a Delegate parameter is left as it was.
                bool singleArgument = method.Parameters.Any(p => p.ParameterType.FullName == "System.Object");
                if (!unimplemented || callback == null || singleArgument)
                    continue;
                method.Body.Instructions.Clear();
                // The old handlers point at the cleared instructions, so they go too.
                method.Body.ExceptionHandlers.Clear();
                ILProcessor il = method.Body.GetILProcessor();
                // Ldarg with the parameter itself lets Cecil work out the argument index, counting
                // the instance argument.
                il.Emit(OpCodes.Ldarg, callback);
                if (arguments != null)
                    il.Emit(OpCodes.Ldarg, arguments);
                else
                    il.Emit(OpCodes.Ldnull);
                il.Emit(OpCodes.Callvirt, dynamicInvoke);
                // When the method returns object, DynamicInvoke's result is passed back; otherwise
                // it is dropped and null returned, so a rewritten BeginInvoke hands back no
                // DispatcherOperation.
                if (method.ReturnType.FullName != "System.Object")
                {
                    il.Emit(OpCodes.Pop);
                    il.Emit(OpCodes.Ldnull);
                }
                il.Emit(OpCodes.Ret);
            }
        }

        /// <summary>WPF's void Invoke(Action callback): here, callback().</summary>
        private static void AddInvokeAction(ModuleDefinition module, TypeDefinition dispatcher)
        {
            TypeReference action = new TypeReference("System", "Action", module, module.TypeSystem.CoreLibrary);
            MethodDefinition invoke = new MethodDefinition("Invoke", MethodAttributes.Public | MethodAttributes.HideBySig, module.TypeSystem.Void);
            invoke.Parameters.Add(new ParameterDefinition("callback", ParameterAttributes.None, action));
            ILProcessor il = invoke.Body.GetILProcessor();
            // Argument 0 is the dispatcher itself, so the callback is argument 1; it runs on the
            // calling thread and its exceptions reach the caller.
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Callvirt, new MethodReference("Invoke", module.TypeSystem.Void, action) { HasThis = true });
            il.Emit(OpCodes.Ret);
            dispatcher.Methods.Add(invoke);
        }

        /// <summary>
        /// DispatcherObject marked serializable, its creating thread not serialized: Mono's
        /// BinaryFormatter refuses a class with a field declared of a type whose bases are not
        /// (SimpleViewModel.MyViewWindow, of the shim's Window, a DispatcherObject as in WPF).
        /// </summary>
        private static void SerializableDispatcherObject(ModuleDefinition module)
        {
            TypeDefinition dispatcherObject = module.GetType("System.Windows.Threading.DispatcherObject");
            // Each of the type's fields is marked not serialized, so a serialized DispatcherObject
            // carries no dispatcher or thread, and those fields take their defaults when it is
            // read back.
            dispatcherObject.IsSerializable = true;
            foreach (FieldDefinition field in dispatcherObject.Fields)
                field.IsNotSerialized = true;
        }

        /// <summary>WPF's TResult Invoke&lt;TResult&gt;(Func&lt;TResult&gt; callback): here, callback().</summary>
        private static void AddInvokeFunc(ModuleDefinition module, TypeDefinition dispatcher)
        {
            // Void is a placeholder: the generic parameter needs the method as its owner, so the
            // return type is set once TResult exists.
            MethodDefinition invoke = new MethodDefinition("Invoke", MethodAttributes.Public | MethodAttributes.HideBySig, module.TypeSystem.Void);
            GenericParameter result = new GenericParameter("TResult", invoke);
            invoke.GenericParameters.Add(result);
            invoke.ReturnType = result;
            // The open Func`1 gets its own parameter so that the Invoke reference below can
            // declare its return as that parameter, resolved through the instance Func<TResult>.
            TypeReference func = new TypeReference("System", "Func`1", module, module.TypeSystem.CoreLibrary);
            func.GenericParameters.Add(new GenericParameter("TResult", func));
            GenericInstanceType funcOfResult = new GenericInstanceType(func);
            funcOfResult.GenericArguments.Add(result);
            invoke.Parameters.Add(new ParameterDefinition("callback", ParameterAttributes.None, funcOfResult));
            ILProcessor il = invoke.Body.GetILProcessor();
            il.Emit(OpCodes.Ldarg_1);
            // The return type is Func's own parameter, not the method's TResult, as IL expects for
            // a member of a generic instance.
            il.Emit(OpCodes.Callvirt, new MethodReference("Invoke", func.GenericParameters[0], funcOfResult) { HasThis = true });
            il.Emit(OpCodes.Ret);
            dispatcher.Methods.Add(invoke);
        }
    }
}
