using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using Xunit;

namespace Cal2.Tests.CommTool
{
    /// <summary>
    /// The device-communication tool's views as its view models reach into them, without their
    /// XAML (InitializeComponent needs WPF): a view is made bare, its WPF base constructor run (the
    /// load shim's, so it takes its thread's dispatcher), and the named elements the view models
    /// use set to plain shim elements. Waits and the message box's refusal, too.
    /// </summary>
    internal static class CommToolViews
    {
        public static T View<T>(params (string Name, object Element)[] elements)
        {
            object view = FormatterServices.GetUninitializedObject(typeof(T));
            typeof(UserControl).GetConstructor(Type.EmptyTypes).Invoke(view, null);
            foreach ((string name, object element) in elements)
                typeof(T).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, element);
            return (T)view;
        }

        /// <summary>Whether the condition comes true within 10 s.</summary>
        public static bool Until(Func<bool> condition)
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(10);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline)
                    return false;
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>The next <paramref name="count"/> bytes, or those that come within 10 s.</summary>
        public static byte[] Read(NetworkStream stream, int count)
        {
            byte[] data = new byte[count];
            int read = 0;
            stream.ReadTimeout = 10000;
            try
            {
                for (int n = 1; read < count && n > 0; read += n)
                    n = stream.Read(data, read, count - read);
            }
            catch (IOException)
            {
            }
            return data.Take(read).ToArray();
        }

        /// <summary>
        /// What a command that refuses with a WinForms message box throws: under Mono without a
        /// display (test.sh runs no X server), MessageBox.Show throws at once. With a display the
        /// box would wait for a click, so the command runs on a thread of its own, waited for 10 s.
        /// </summary>
        public static Exception Refusal(ICommand command)
        {
            Exception thrown = null;
            Thread thread = new Thread(() => thrown = Record.Exception(() => command.Execute(null))) { IsBackground = true };
            thread.Start();
            Assert.True(thread.Join(10000), "A message box waits for a click (is DISPLAY set?).");
            return thrown;
        }
    }
}
